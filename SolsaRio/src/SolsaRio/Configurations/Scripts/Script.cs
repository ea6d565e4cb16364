using System;
using System.Collections.Generic;
using SolsaRio.Enums;

namespace SolsaRio.Configurations.Scripts
{
    /// <summary>
    /// Скрипт. Data layout: u16 instruction count, name length byte, a reserved byte, then
    /// Instruction.DATALENGTH bytes per instruction, then the name. LoadData reads Name and
    /// Instructions from Data; SaveData writes them back.
    /// </summary>
    public sealed class Script : ConfigObjectBase
    {
        #region Constants

        public const int DATALENGTH = 4;

        #endregion

        #region Private Fields

        private string _name;

        #endregion

        #region Constructors

        public Script(ushort id) : base(new byte[DATALENGTH])
        {
            ID = id;
        }

        public Script(ushort id, byte[] data) : base(data)
        {
            ID = id;
            LoadData();
        }

        public Script(byte[] data) : base(data)
        {
            LoadData();
        }

        #endregion

        #region Properties

        protected override ConfigType ConfigType => ConfigType.SCRIPT;

        /// <summary>
        /// Идентификатор скрипта (0x3001..0x37FF), он же идентификатор файла.
        /// </summary>
        public ushort ID { get; set; }

        public ushort FileID
        {
            get => ID;
            set => ID = value;
        }

        /// <summary>
        /// Имя скрипта; an empty name reads as the default "Скрипт N".
        /// </summary>
        public string Name
        {
            get => string.IsNullOrEmpty(_name) ? "Скрипт " + (ID & 0xFFF) : _name;
            set => _name = value;
        }

        /// <summary>
        /// Инструкции скрипта.
        /// </summary>
        public List<Instruction> Instructions { get; } = new List<Instruction>();

        #endregion

        #region Methods

        public override string ToString() => Name;

        /// <summary>
        /// Reads the name and the instructions from Data. A truncated instruction record ends the
        /// list.
        /// </summary>
        public void LoadData()
        {
            Instructions.Clear();
            if (Data == null || Data.Length < DATALENGTH)
                return;

            var count = BitConverter.ToUInt16(Data, 0);
            var nameLength = Data[2];
            var i = DATALENGTH;
            for (var n = 0; n < count && i + Instruction.DATALENGTH <= Data.Length; n++)
            {
                var instruction = new byte[Instruction.DATALENGTH];
                Array.Copy(Data, i, instruction, 0, instruction.Length);
                Instructions.Add(new Instruction(instruction));
                i += Instruction.DATALENGTH;
            }

            _name = nameLength > 0 && i + nameLength <= Data.Length ? Utils.Utils.GetName(Data, i, nameLength) : null;
        }

        /// <summary>
        /// Writes the name and the instructions into a new Data array.
        /// </summary>
        public void SaveData()
        {
            var name = Utils.Utils.SetName(Name, false);
            var data = new byte[DATALENGTH + Instructions.Count * Instruction.DATALENGTH + name.Length];
            BitConverter.GetBytes((ushort)Instructions.Count).CopyTo(data, 0);
            data[2] = (byte)name.Length;
            var i = DATALENGTH;
            foreach (var instruction in Instructions)
            {
                instruction.GetData().CopyTo(data, i);
                i += Instruction.DATALENGTH;
            }
            name.CopyTo(data, i);
            Data = data;
        }

        #endregion
    }
}
