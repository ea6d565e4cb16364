// Stand-in for Prism (not served by the package registry here): IContainerRegistry and
// IContainerProvider over the real Unity container.
using System;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Unity;
using Unity.Lifetime;

namespace Prism.Unity
{
    internal sealed class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        #region Fields
        private readonly IUnityContainer _container;
        #endregion

        #region Constructors
        public UnityContainerExtension(IUnityContainer container)
        {
            _container = container;
        }
        #endregion

        #region IContainerRegistry
        public IContainerRegistry RegisterSingleton<T>()
        {
            _container.RegisterType<T>(new ContainerControlledLifetimeManager());
            return this;
        }

        /// <summary>
        /// The view is registered as a named object (what DialogService resolves by name) and paired
        /// with its view model in ViewModelLocationProvider.
        /// </summary>
        public IContainerRegistry RegisterDialog<TView, TViewModel>(string name = null) where TViewModel : IDialogAware
        {
            _container.RegisterType(typeof(object), typeof(TView), name ?? typeof(TView).Name);
            ViewModelLocationProvider.Register<TView, TViewModel>();
            return this;
        }
        #endregion

        #region IContainerProvider
        public T Resolve<T>() => _container.Resolve<T>();

        public object Resolve(Type type) => _container.Resolve(type);
        #endregion
    }
}
