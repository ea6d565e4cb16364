using System;

namespace SolsaRio.Configurations.AccessLevels
{
    /// <summary>
    /// Правило уровня доступа. Four bytes: u16 object ID, time zone number, reserved byte.
    /// </summary>
    public abstract class AccessRule
    {
        public const int DATALENGTH = 4;

        protected AccessRule(byte[] data)
        {
            Data = data;
        }

        protected byte[] Data { get; }

        /// <summary>
        /// Идентификатор объекта правила.
        /// </summary>
        public ushort ID
        {
            get => BitConverter.ToUInt16(Data, 0);
            set => BitConverter.GetBytes(value).CopyTo(Data, 0);
        }

        /// <summary>
        /// Номер временной зоны правила; 0 means always.
        /// </summary>
        public byte TimeZone
        {
            get => Data[2];
            set => Data[2] = value;
        }

        /// <summary>
        /// Имя объекта правила для отображения; not stored.
        /// </summary>
        public string ObjectName { get; set; }

        public byte[] GetData() => Data;
    }
}
