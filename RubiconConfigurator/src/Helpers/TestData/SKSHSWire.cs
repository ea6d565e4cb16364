/*
 * Plain sample wire data with a name, a list of type names and a selected type index.
 */
namespace RubiconConfigurator.Helpers.TestData
{
    public class SKSHSWire
    {
        public string[] WireTypes { get; set; }
        public string WireName { get; set; }
        public int WireType { get; set; }
    }
}
