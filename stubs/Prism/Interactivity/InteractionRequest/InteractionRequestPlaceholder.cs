// Stand-in for Prism (not served by the package registry here). The app imports
// Prism.Interactivity.InteractionRequest but uses nothing from it; a namespace exists only through a
// type, so this smallest placeholder lets that `using` line compile.
namespace Prism.Interactivity.InteractionRequest
{
    internal static class InteractionRequestPlaceholder
    {
    }
}
