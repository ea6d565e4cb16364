using Xunit;

namespace SolsaRio.Tests
{
    /// <summary>
    /// Tests that talk to a panel stand-in run one after another: the library's EventService is one
    /// for the whole process.
    /// </summary>
    [CollectionDefinition(Name)]
    public class PanelCollection
    {
        public const string Name = "Panel stand-in";
    }
}
