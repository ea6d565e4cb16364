/*
 * Wraps a KA2 device as a version-2 data file. Reading FileData calls SaveWireSettings before
 * GetData serializes the object. Assigning FileData replaces the wrapped object with a new KA2
 * parsed from the bytes.
 */
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;

namespace SolsaRio.ConfigFiles
{
    sealed class KA2File : AbstractFile<KA2>
    {
        public override ushort FileVersion => 2;
        public override FileType FileType => FileType.FILE_TYPE_DATA;
        public override ushort FileHID => ConfigObject.HandlerID;

        public override byte[] FileData 
        {
            get
            {
                ConfigObject.SaveWireSettings();
                return ConfigObject.GetData();
            }

            set
            {
                ConfigObject = new KA2(value);
            }
        }

        public KA2File(KA2 ka2) : base (ka2)
        {
            // The file ID is taken from the device once, here.
            FileID = (FileIDS)ConfigObject.FileID;
        }

        public KA2File(byte[] data) : base (data)
        {
        }
    }
}
