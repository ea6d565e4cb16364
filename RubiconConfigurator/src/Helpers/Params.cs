/*
 * Shared string constants used as names or keys elsewhere in the configurator.
 */
namespace RubiconConfigurator.Helpers
{
    public class Params
    {
        public const string AreaIDs = "AreaIDs";
        public const string AreaID = "AreaID";

        public const string Ethernet = "Ethernet";
        public const string PCConnection = "PCConnection";
        public const string Web = "Web";
        public const string RemoteSever = "RemoteSever";
    }
}
