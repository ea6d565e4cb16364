using SolsaRio.Enums;
using SolsaRio.Enums.Ladoga;
using SolsaRio.Extensions;

namespace SolsaRio.Configurations.RkLadoga
{
    /// <summary>
    /// Радиоустройство КР-Ладога. An instance views its 4-byte entry in the RkLadoga data in
    /// place: flags (bit 0 present, bit 1 bound), device type, polling interval, retry count.
    /// The static helpers decode TCO IDs of radio devices: 0xC000 | object (bits 10-12) |
    /// device type (bits 5-9) | address (bits 0-4).
    /// </summary>
    public sealed class RkDevice
    {
        #region Constants

        public const int DATALENGTH = 4;

        private const int PRESENT_BIT = 0;
        private const int BINDED_BIT = 1;

        #endregion

        #region Private Fields

        private readonly byte[] _data;
        private readonly int _index;

        #endregion

        #region Constructors

        public RkDevice(byte address, byte[] data, int index)
        {
            Address = address;
            _data = data;
            _index = index;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Адрес устройства (1..31).
        /// </summary>
        public byte Address { get; }

        public RieltaType Type
        {
            get => (RieltaType)_data[_index + 1];
            set => _data[_index + 1] = (byte)value;
        }

        /// <summary>
        /// Интервал опроса.
        /// </summary>
        public TimingInterval Interval
        {
            get => (TimingInterval)_data[_index + 2];
            set => _data[_index + 2] = (byte)value;
        }

        /// <summary>
        /// Количество повторов.
        /// </summary>
        public byte Retry
        {
            get => _data[_index + 3];
            set => _data[_index + 3] = value;
        }

        /// <summary>
        /// Устройство связано с КР-Ладога.
        /// </summary>
        public bool Binded
        {
            get => Utils.Utils.GetBit(_data[_index], BINDED_BIT);
            set => _data[_index] = Utils.Utils.SetBit(_data[_index], BINDED_BIT, value);
        }

        /// <summary>
        /// Запись занята устройством.
        /// </summary>
        internal bool IsPresent
        {
            get => Utils.Utils.GetBit(_data[_index], PRESENT_BIT);
            set => _data[_index] = Utils.Utils.SetBit(_data[_index], PRESENT_BIT, value);
        }

        #endregion

        #region Methods

        public override string ToString() => $"{Type.GetString()} ({Address})";

        /// <summary>
        /// Является ли идентификатор ТС идентификатором радиоустройства (0xC000..0xDFFF).
        /// </summary>
        public static bool IsRiletaId(ushort id) => (id & 0xE000) == 0xC000;

        public static RieltaType GetRieltaType(ushort id) => (RieltaType)((id >> 5) & 0x1F);

        /// <summary>
        /// Имя ТС радиоустройства, e.g. "ИПР-РК 5" or "ИПР-РК 5.1" for object 1.
        /// </summary>
        public static string GetTCOName(ushort id)
        {
            var address = id & 0x1F;
            var obj = (id >> 10) & 0x07;
            var name = $"{GetRieltaType(id).GetString()} {address}";
            return obj > 0 ? $"{name}.{obj}" : name;
        }

        #endregion
    }
}
