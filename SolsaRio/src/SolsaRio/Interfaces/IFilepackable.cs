using SolsaRio.Data;
using SolsaRio.Enums;

namespace SolsaRio.Interfaces
{
    /// <summary>
    /// A configuration file as it is saved to the card image or written to the panel: its header
    /// values and its data bytes.
    /// </summary>
    public interface IFilepackable
    {
        FileIDS FileID { get; }

        ushort FileVersion { get; }

        ushort FileHID { get; }

        FileType FileType { get; }

        string Description { get; }

        ushort FileDataSize { get; }

        byte[] FileData { get; }

        /// <summary>
        /// CRC16 of FileData, as the panel reports it in its file list.
        /// </summary>
        ushort CRC { get; }
    }
}
