// Stand-in for Prism (not served by the package registry here): registers types with the container.
using Prism.Services.Dialogs;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>
        /// A new T on every resolve.
        /// </summary>
        IContainerRegistry Register<T>();

        /// <summary>
        /// A new TTo on every resolve of TFrom.
        /// </summary>
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        /// <summary>
        /// One T for the whole application.
        /// </summary>
        IContainerRegistry RegisterSingleton<T>();

        /// <summary>
        /// One TTo for the whole application, resolved as TFrom.
        /// </summary>
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        IContainerRegistry RegisterInstance<T>(T instance);

        /// <summary>
        /// Makes TView showable by IDialogService under <paramref name="name"/> (default: the view's
        /// class name), with TViewModel as its view model.
        /// </summary>
        IContainerRegistry RegisterDialog<TView, TViewModel>(string name = null) where TViewModel : IDialogAware;
    }
}
