/*
 * Wraps an 8-byte binary settings block whose first two bytes hold the wire topology and the
 * booster mode, read and written directly through the Data buffer of the base class. The default
 * constructor allocates a zeroed buffer and then writes the default topology and mode. The array
 * constructor keeps the given bytes as they are, so that buffer needs at least two bytes before
 * either property is used.
 */
namespace SolsaRio.Configurations.AddressWires {
    using System;
    using Enums;
    using Data;

    public sealed class AISettings : ConfigObjectBase {

        public const int DATALENGTH = 8;
        /// <summary>
        /// Идентификатор Файла настроек
        /// </summary>
        internal const FileIDS FILEID = FileIDS.AI_CONF;

        private readonly byte rzrv1 = 0;

        private readonly byte rzrv2 = 0;

        private readonly byte rzrv3 = 0;

        private readonly byte rzrv4 = 0;

        private readonly byte rzrv5 = 0;

        private readonly byte rzrv6 = 0;

        protected override ConfigType ConfigType => ConfigType.PPK;
        /// <summary>
        /// The type, ID and hardware ID getters return constants, and their setters discard the
        /// assigned value.
        /// </summary>
        public FileType FileType { get => FileType.FILE_TYPE_BIN; set { } }
        public FileIDS FileID { get => FileIDS.AI_CONF; set { } }
        public UInt16 FileHID { get => 65535; set { } }
        /// <summary>
        /// Assigning FileData swaps the buffer that Topology and BusterMode index into;
        /// FileDataSize is not changed with it.
        /// </summary>
        public Byte[] FileData {
            get => Data;
            set => Data = value;
        }
        public UInt16 FileDataSize { get; set; }

        public TOPOLOGY Topology {
            get => (TOPOLOGY) Data[0];
            set => Data[0] = (Byte)value;
        }

        public BusterMode BusterMode {
            get => (BusterMode) Data[1];
            set => Data[1] = (Byte)value;
        }

        /// <summary>
        /// Создание нового экземпляра класса AISettings (по умолчанию).
        /// </summary>
        public AISettings() : base(new Byte[DATALENGTH]) {
            SetDefaultProperties();
        }

        /// <summary>
        /// Создание нового экземпляра класса AISettings на основе, переданного массива данных.
        /// </summary>
        /// <param name="data">Массив, на основе которого необходимо создать экземпляр класса</param>
        public AISettings(Byte[] data) : base(data) { }


        private void SetDefaultProperties() {
            Topology = TOPOLOGY.RING_BY_VOLTAGE;
            BusterMode = BusterMode.POWER_20V40MA;
        }
    }
}
