using System;
using System.Collections.Generic;

namespace SolsaRio.Configurations.SMS
{
    /// <summary>
    /// SMS команды прибора. Data layout: u16 command count, then per command its
    /// SMSCommand.DATALENGTH-byte record followed by the key word with its length byte. LoadData
    /// reads Commands from Data; SaveData writes them back.
    /// </summary>
    public sealed class SMSCommands : ConfigObjectBase
    {
        public const int DATALENGTH = 2;

        public SMSCommands() : base(new byte[DATALENGTH])
        {
        }

        public SMSCommands(byte[] data) : base(data)
        {
            LoadData();
        }

        /// <summary>
        /// Команды.
        /// </summary>
        public List<SMSCommand> Commands { get; } = new List<SMSCommand>();

        /// <summary>
        /// A truncated record ends the list.
        /// </summary>
        public void LoadData()
        {
            Commands.Clear();
            if (Data == null || Data.Length < DATALENGTH)
                return;

            var count = BitConverter.ToUInt16(Data, 0);
            var i = DATALENGTH;
            for (var n = 0; n < count && i + SMSCommand.DATALENGTH < Data.Length; n++)
            {
                var record = new byte[SMSCommand.DATALENGTH];
                Array.Copy(Data, i, record, 0, record.Length);
                i += SMSCommand.DATALENGTH;
                var patternLength = Data[i];
                i++;
                if (i + patternLength > Data.Length)
                    break;
                var pattern = patternLength > 0 ? Utils.Utils.GetName(Data, i, patternLength) : string.Empty;
                i += patternLength;
                Commands.Add(new SMSCommand(record, pattern));
            }
        }

        public void SaveData()
        {
            var data = new List<byte>();
            data.AddRange(BitConverter.GetBytes((ushort)Commands.Count));
            foreach (var command in Commands)
            {
                data.AddRange(command.GetData());
                data.AddRange(Utils.Utils.SetName(command.Pattern ?? string.Empty, true));
            }
            Data = data.ToArray();
        }
    }
}
