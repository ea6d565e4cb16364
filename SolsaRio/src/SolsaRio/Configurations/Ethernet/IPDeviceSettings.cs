/*
 * Keeps the device's Ethernet settings in one byte array: three IPv4 addresses first, then three
 * settings blocks placed back to back and built over Data at their offsets. Each block offset is
 * the previous offset plus that block's length, so DATALENGTH is the total of all parts. Whenever
 * Data is set, by either constructor or by SetData, createViews must run so the blocks refer to
 * the current array. The default constructor then writes the defaults through those blocks.
 */
using System;
using System.Net;

namespace SolsaRio.Configurations.Ethernet
{
    /// <summary>
    /// Настройки Ethernet прибора. Layout: IP address (0-3), mask (4-7), gateway (8-11), then the
    /// PC-connection server block, the remote-server client block and the web block, each a view
    /// over the same Data.
    /// </summary>
    public sealed class IPDeviceSettings : ConfigObjectBase
    {
        #region Constants

        /// <summary>
        /// The blocks start at 12 because the IP address, mask and gateway take bytes 0-3, 4-7 and
        /// 8-11.
        /// </summary>
        private const int SERVER_OFFSET = 12;
        private const int CLIENT_OFFSET = SERVER_OFFSET + EthernetSettings.DATALENGTH;
        private const int WEB_OFFSET = CLIENT_OFFSET + RemoteServerSettings.DATALENGTH;
        public const int DATALENGTH = WEB_OFFSET + WebSettings.DATALENGTH;

        #endregion

        #region Constructors

        public IPDeviceSettings() : base(new byte[DATALENGTH])
        {
            // This must run before setDefaultProperties, which writes through Server, Client and
            // WebSettings; those are null until createViews builds them.
            createViews();
            setDefaultProperties();
        }

        public IPDeviceSettings(byte[] data) : base(data)
        {
            createViews();
        }

        #endregion

        #region Properties

        public IPAddress Ip { get => getAddress(0); set => setAddress(0, value); }

        public IPAddress Mask { get => getAddress(4); set => setAddress(4, value); }

        public IPAddress Gateway { get => getAddress(8); set => setAddress(8, value); }

        /// <summary>
        /// Сервер для подключения ПК.
        /// </summary>
        public EthernetSettings Server { get; private set; }

        /// <summary>
        /// Подключение к удалённому серверу.
        /// </summary>
        public RemoteServerSettings Client { get; private set; }

        public WebSettings WebSettings { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// The block views are rebuilt over the new array.
        /// </summary>
        public override void SetData(byte[] data)
        {
            // Data must be replaced first, because createViews builds the blocks from Data; in the
            // other order they would still use the old array.
            base.SetData(data);
            createViews();
        }

        private void createViews()
        {
            Server = new EthernetSettings(Data, SERVER_OFFSET);
            Client = new RemoteServerSettings(Data, CLIENT_OFFSET);
            WebSettings = new WebSettings(Data, WEB_OFFSET);
        }

        private void setDefaultProperties()
        {
            Ip = IPAddress.Parse("192.168.0.199");
            Mask = IPAddress.Parse("255.255.255.0");
            Gateway = IPAddress.Parse("0.0.0.0");

            Server.Port = EthernetSettings.SERVER_DEFAULT_PORT;
            Server.Timeout = EthernetSettings.SERVER_DEFAULT_TIMEOUT;
            Server.Interval = EthernetSettings.SERVER_DEFAULT_INTERVAL;
            Server.MaxSession = EthernetSettings.SERVER_DEFAULT_MAXSESSIONS;

            Client.Port = RemoteServerSettings.CLIENT_DEFAULT_PORT;
            Client.Timeout = RemoteServerSettings.CLIENT_DEFAULT_TIMEOUT;
            Client.Interval = RemoteServerSettings.CLIENT_DEFAULT_INTERVAL;
            Client.DNS1 = IPAddress.Parse(RemoteServerSettings.CLIENT_DEFAULT_DNS);
            // Both DNS servers get the same default address.
            Client.DNS2 = IPAddress.Parse(RemoteServerSettings.CLIENT_DEFAULT_DNS);

            WebSettings.Port = WebSettings.WEB_DEFAULT_PORT;
        }

        /// <summary>
        /// Reads four bytes starting at the offset; for example, Mask reads bytes 4-7.
        /// </summary>
        private IPAddress getAddress(int offset)
        {
            var address = new byte[4];
            Array.Copy(Data, offset, address, 0, address.Length);
            return new IPAddress(address);
        }

        /// <summary>
        /// Only the first four address bytes are stored.
        /// </summary>
        private void setAddress(int offset, IPAddress value)
        {
            Array.Copy(value.GetAddressBytes(), 0, Data, offset, 4);
        }

        #endregion
    }
}
