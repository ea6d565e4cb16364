/*
 * Base for IP device files: data type, default handler 0x7000 and a fixed description, with either
 * the object or the whole headered image passed to AbstractFile.
 */
using SolsaRio.Configurations;
using SolsaRio.Data;

namespace SolsaRio.ConfigFiles
{
    public abstract partial class IpDeviceFile<T> : AbstractFile<T> where T : ConfigObjectBase
    {
        public override FileType FileType => FileType.FILE_TYPE_DATA;

        public override ushort FileHID { get; set; } = 0x7000;

        public override string Description => "Сетевое IP устройство";

        public IpDeviceFile(T hardware) : base(hardware)
        {

        }

        public IpDeviceFile(byte[] data) : base(data)
        {
        }
    }
}
