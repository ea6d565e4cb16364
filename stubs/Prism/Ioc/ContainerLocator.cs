// Stand-in for Prism (not served by the package registry here): the application's container,
// for code that has no way to get it injected (XAML attached properties).
namespace Prism.Ioc
{
    internal static class ContainerLocator
    {
        /// <summary>
        /// Set by PrismApplication on start-up.
        /// </summary>
        public static IContainerProvider Current { get; set; }
    }
}
