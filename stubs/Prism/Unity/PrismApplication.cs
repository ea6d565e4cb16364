// Stand-in for Prism (not served by the package registry here): the application base that makes
// the Unity container, lets the application register its types and shows the shell.
using System.Windows;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Unity;
using Unity.Lifetime;

namespace Prism.Unity
{
    public abstract class PrismApplication : Application
    {
        #region Properties
        /// <summary>
        /// The application's container; set on start-up, before RegisterTypes and CreateShell.
        /// </summary>
        public IContainerProvider Container { get; private set; }
        #endregion

        #region Protected methods
        /// <summary>
        /// Makes the container (it resolves itself as IUnityContainer, IContainerProvider and
        /// IContainerRegistry, plus one IRegionManager and one IDialogService), configures the view
        /// model locator, registers the application's types, then creates and shows the shell.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            var unityContainer = new UnityContainer();
            var container = new UnityContainerExtension(unityContainer);
            Container = container;
            ContainerLocator.Current = container;

            unityContainer.RegisterInstance<IUnityContainer>(unityContainer);
            unityContainer.RegisterInstance<IContainerProvider>(container);
            unityContainer.RegisterInstance<IContainerRegistry>(container);
            unityContainer.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            unityContainer.RegisterType<IDialogService, DialogService>(new ContainerControlledLifetimeManager());

            ConfigureViewModelLocator();
            RegisterTypes(container);
            base.OnStartup(e);

            Window shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
                shell.Show();
            }
        }

        /// <summary>
        /// View models found by ViewModelLocationProvider are created through the container.
        /// </summary>
        protected virtual void ConfigureViewModelLocator() =>
            ViewModelLocationProvider.ViewModelFactory = type => Container.Resolve(type);

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract Window CreateShell();
        #endregion
    }
}
