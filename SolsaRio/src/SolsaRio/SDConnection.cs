/*
 * Implements the ConnectionBase file operations against a directory instead of a device, using
 * CFG.SDCardPath as the root. Reading, listing and deleting name each file by its numeric
 * identifier in lowercase hex plus the .rcf extension. Writing takes its file name from
 * SolsaRioUtils.GetFileData. Failures come back as Russian message strings or a null buffer rather
 * than as exceptions.
 */
using CalnoBex;
using SolsaRio.Configurations;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using SolsaRio.Utils;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SolsaRio
{
    public class SDConnection : ConnectionBase
    {
        public const string FILEEXTENTION = ".rcf";
        public SDConnection(PPKSettings cfg) : base(cfg)
        {

        }
        protected override byte[] ReadData(FileIDS fileID, out string error)
        {
            error = string.Empty;
            // Example: an identifier with value 26 maps to "1a.rcf" inside the SD card directory.
            string path = Path.Combine(CFG.SDCardPath, ((ushort)fileID).ToString("x") + FILEEXTENTION);
            if (!File.Exists(path))
            {
                error = "Файл конфигурации отсутствует";
                return null;
            }
            try
            {
                // Reads the whole file in a single call, with its length cast to int.
                BinaryReader reader = new BinaryReader(new FileStream(path, FileMode.Open));
                byte[] buff = reader.ReadBytes((int)reader.BaseStream.Length);
                reader.Close();
                return buff;
            }
            catch
            {
                error = "Ошибка чтения данных";
                return null;
            }
        }

        protected override List<RubiconFileInfo> GetFilesList(ushort from, ushort to)
        {
            List<RubiconFileInfo> res = new List<RubiconFileInfo>();
            // A missing directory yields an empty list, not an error.
            if (!Directory.Exists(CFG.SDCardPath)) return res;
            var files = Directory.GetFiles(CFG.SDCardPath);
            for (int i = 0; i < files.Length; i++)
            {
                ushort fid;
                // Keeps only files whose path contains ".rcf" and whose name stem parses as a hex
                // ushort within the inclusive range from..to. For example, "1a.rcf" gives 26 and
                // is kept when from ≤ 26 ≤ to. A stem such as "cfg" fails to parse and is skipped.
                if (files[i].Contains(FILEEXTENTION) && ushort.TryParse(Path.GetFileNameWithoutExtension(files[i]), NumberStyles.HexNumber, null, out fid) && fid >= from && fid <= to)
                {
                    // Only the identifier and the file size are taken from disk; the other two
                    // values are passed as zero.
                    res.Add(new RubiconFileInfo(
                        fid,
                        0,
                        (ushort)new FileInfo(files[i]).Length,
                        0
                    ));
                }
            }
            return res;
        }

        protected override string WriteConfiguration(IFilepackable filepack)
        {
            byte[] buff;
            string fileName;
            buff = SolsaRioUtils.GetFileData(filepack, out fileName);
            // A null buffer from GetFileData skips the write and returns the error message.
            if(buff != null)
            {
                try
                {
                    // File.Create replaces any existing file with the same name.
                    FileStream fw = File.Create(Path.Combine(CFG.SDCardPath, fileName));
                    fw.Write(buff, 0, buff.Length);
                    fw.Flush();
                    fw.Close();
                    return "Файл " + fileName + " записан";
                }
                catch (System.Exception) { }
            }
            return "Ошибка при записи файла: " + fileName; 
        }

        protected override string RemoveConfiguration(FileIDS fileID)
        {
            string fileName = ((ushort)fileID).ToString("x") + FILEEXTENTION;
            try
            {
                // A file that does not exist falls through to the "not found" message; an
                // exception during the check or the delete returns its own message text instead.
                if (File.Exists(Path.Combine(CFG.SDCardPath, fileName)))
                {
                    File.Delete(Path.Combine(CFG.SDCardPath, fileName));
                    return "Файл " + fileName + " удалён";
                }
            }
            catch (System.Exception ex)
            {
                return ex.Message;
            }
            return "Файл " + fileName + " не найден";
        }
    }
}
