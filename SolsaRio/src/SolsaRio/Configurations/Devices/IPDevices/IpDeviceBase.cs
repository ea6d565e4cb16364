namespace SolsaRio.Configurations.Devices.IPDevices
{
    /// <summary>
    /// Базовый класс сетевого IP устройства.
    /// </summary>
    public abstract class IpDeviceBase : ConfigObjectBase
    {
        protected IpDeviceBase(byte[] data) : base(data)
        {
        }

        /// <summary>
        /// Идентификатор файла устройства (0x7001..0x7FFF).
        /// </summary>
        public ushort FileID { get; set; }
    }
}
