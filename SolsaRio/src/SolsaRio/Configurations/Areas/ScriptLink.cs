using SolsaRio.Enums;
using SolsaRio.SNIDs;

namespace SolsaRio.Configurations.Areas
{
    /// <summary>
    /// Ссылка на скрипт внутри области: a 12-byte TCO record whose SNID ID is the script ID
    /// (0x3001..0x37FF) and whose serial is the owner's ComplexID.
    /// </summary>
    public sealed class ScriptLink : TCO
    {
        public ScriptLink(ushort scriptID, uint complexID, string name) : base(TCOType.TCO_SCRIPT)
        {
            ObjSNID.SerialNumber = complexID;
            ID = scriptID;
            Name = name;
        }

        public ScriptLink(byte[] data, string name) : base(TCOType.TCO_SCRIPT)
        {
            ObjSNID = new SNID(data, 0);
            Name = name;
        }
    }
}
