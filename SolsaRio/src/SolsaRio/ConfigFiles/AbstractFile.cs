using System;
using System.Linq;
using SolsaRio.Configurations;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Interfaces;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// Файл конфигурации: заголовок (см. <see cref="Utils.Utils.FileHeaderSize"/>) и данные
    /// объекта конфигурации. Образ на карте и в приборе один и тот же.
    /// </summary>
    public abstract class AbstractFile<T> : IFilepackable, IConfigFile<T> where T : ConfigObjectBase
    {
        #region Fields

        private byte[] _fileData;
        private ushort? _fileDataSize;

        #endregion

        #region Properties

        public T ConfigObject { get; set; }

        public virtual FileType FileType { get; set; }

        public virtual ushort FileVersion { get; set; }

        public virtual FileIDS FileID { get; set; }

        public virtual ushort FileHID { get; set; }

        /// <summary>
        /// Размер из заголовка или заданный; иначе - длина данных.
        /// </summary>
        public virtual ushort FileDataSize
        {
            get => _fileDataSize ?? (ushort)(FileData?.Length ?? 0);
            set => _fileDataSize = value;
        }

        /// <summary>
        /// Данные берутся у объекта конфигурации; присвоенные байты создают объект заново.
        /// </summary>
        public virtual byte[] FileData
        {
            get => ConfigObject != null ? ConfigObject.GetData() : _fileData;
            set
            {
                _fileData = value;
                // An abstract object type cannot be built here; such a file builds it itself.
                if (!typeof(T).IsAbstract)
                    ConfigObject = (T)Activator.CreateInstance(typeof(T), new object[] { value });
            }
        }

        public virtual string Description => Utils.Utils.GetNameFromFileId(FileID);

        public virtual ushort CRC => RunModule.Utils.CalcCrc(FileData);

        #endregion

        #region Constructors

        protected AbstractFile()
        {
        }

        protected AbstractFile(T configObject)
        {
            ConfigObject = configObject;
        }

        /// <summary>
        /// Образ файла целиком, с заголовком.
        /// </summary>
        protected AbstractFile(byte[] raw)
        {
            ParseRawData(raw);
        }

        #endregion

        /// <summary>
        /// Разбирает заголовок и передаёт данные в FileData; ID задаётся раньше данных.
        /// </summary>
        protected void ParseRawData(byte[] raw)
        {
            if (raw == null || raw.Length < Utils.Utils.FileHeaderSize)
                return;

            FileID = (FileIDS)BitConverter.ToUInt16(raw, 0);
            FileVersion = BitConverter.ToUInt16(raw, 2);
            FileHID = BitConverter.ToUInt16(raw, 4);
            FileType = (FileType)raw[6];
            var size = BitConverter.ToUInt16(raw, 8);
            FileDataSize = size;
            FileData = raw.Skip(Utils.Utils.FileHeaderSize).Take(size).ToArray();
        }
    }
}
