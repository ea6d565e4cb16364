// Stand-in for Prism (not served by the package registry here): registers types with the container.
using Prism.Services.Dialogs;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>
        /// One T for the whole application.
        /// </summary>
        IContainerRegistry RegisterSingleton<T>();

        /// <summary>
        /// Makes TView showable by IDialogService under <paramref name="name"/> (default: the view's
        /// class name), with TViewModel as its view model.
        /// </summary>
        IContainerRegistry RegisterDialog<TView, TViewModel>(string name = null) where TViewModel : IDialogAware;
    }
}
