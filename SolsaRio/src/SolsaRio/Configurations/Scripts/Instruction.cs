namespace SolsaRio.Configurations.Scripts {

    using System;
    using Enums;
    using SNIDs;
    using Enums.Script;

    /// <summary>
    /// Инструкция.
    /// </summary>
    public sealed class Instruction : ConfigObjectBase {
        /// <summary>
        /// A 12-byte record: NDID at 0, type at 4, argument type at 5, event code at 6, and a
        /// 4-byte argument at 8.
        /// </summary>
        public const int DATALENGTH = 6 * 2;

        public NDID Ndid { get; private set; }

        public String ObjectName { get; set; }

        public InstructionType Type { get => (InstructionType) Data[4]; set => Data[4] = (Byte) value; }

        public ArgumentType ArgType { get => (ArgumentType) Data[5]; set => Data[5] = (Byte) value; }

        public UInt16 Evcode { get => BitConverter.ToUInt16(Data, 6); set => BitConverter.GetBytes(value).CopyTo(Data, 6); }

        /// <summary>
        /// Константный тип аргумента
        /// </summary>
        public UInt32 Argument { get => BitConverter.ToUInt32(Data, 8); set => BitConverter.GetBytes(value).CopyTo(Data, 8); }

        /// <summary>
        /// Номер НДУ управляемого
        /// </summary>
        public NDID NdidOper { get; private set; }

        /// <summary>
        /// Константный тип аргумента
        /// Время Задержки / Изменения режима работы
        /// </summary>
        public TimeSpan Time {
            get => TimeSpan.FromSeconds(BitConverter.ToUInt32(Data, 8));
            // Fractional seconds are dropped. For example, 1.9 s is stored as 1.
            set => BitConverter.GetBytes((UInt32) value.TotalSeconds).CopyTo(Data, 8);
        }

        /// <summary>
        /// Метка
        /// </summary>
        public UInt32 Label {
            get => BitConverter.ToUInt32(Data, 8);
            set => BitConverter.GetBytes(value).CopyTo(Data, 8);
        }

        /// <summary>
        /// Назначение ТЦО
        /// </summary>
        public TCUsecase Usecase {
            get => (TCUsecase) (Byte) BitConverter.ToUInt16(Data, 8);
            // Only one byte of the use case is kept. It is written as a ushort, so byte 9 is
            // always set to zero.
            set => BitConverter.GetBytes((UInt16) (Byte) value).CopyTo(Data, 8);
        }

        public AreaStatus AreaStatus { get; private set; }

        public TCOStatus TcoStatus { get; private set; }

        /// <summary>
        /// Имя аргумента, как в списке линков (нужно для отображения в текстовом варианте)
        /// </summary>
        public String ArgumentName {
            get; set;
        }

        /// <summary>
        /// Имя оператора, как в списке операторов (нужно для отображения в текстовом варианте)
        /// </summary>
        public String OperatorName {
            get; set;
        }


        #region Конструкторы

        /// <summary>
        /// Создание нового экземпляра класса Instruction (по умолчанию).
        /// </summary>
        public Instruction() : this(new Byte[DATALENGTH]) { }

        public Instruction(Byte[] data) : base(data) {
            SetDefaultProperties();
        }
        #endregion


        /// <summary>
        /// These views are built over the Data array held at construction and read through it at
        /// their offsets.
        /// </summary>
        private void SetDefaultProperties() {
            Ndid = new NDID(Data, 0);
            NdidOper = new NDID(Data, 8);
            AreaStatus = new AreaStatus(Data, 8);
            TcoStatus = new TCOStatus(Data, 8);
        }
    }
}
