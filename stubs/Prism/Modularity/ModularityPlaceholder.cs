// Stand-in for Prism (not served by the package registry here). The app imports Prism.Modularity
// but uses nothing from it; a namespace exists only through a type, so this smallest placeholder
// lets those `using` lines compile.
namespace Prism.Modularity
{
    internal static class ModularityPlaceholder
    {
    }
}
