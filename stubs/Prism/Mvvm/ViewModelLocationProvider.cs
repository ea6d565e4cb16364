// Stand-in for Prism (not served by the package registry here): finds the view model for a view,
// first among the explicit registrations, then by the Views -> ViewModels naming convention.
using System;
using System.Collections.Generic;

namespace Prism.Mvvm
{
    public static class ViewModelLocationProvider
    {
        private static readonly Dictionary<string, Type> _registrations = new Dictionary<string, Type>();

        /// <summary>
        /// Creates view models; PrismApplication points it at the container.
        /// </summary>
        internal static Func<Type, object> ViewModelFactory { get; set; } = Activator.CreateInstance;

        public static void Register<TView, TViewModel>() => Register(typeof(TView).ToString(), typeof(TViewModel));

        public static void Register(string viewTypeName, Type viewModelType)
        {
            _registrations[viewTypeName] = viewModelType;
        }

        /// <summary>
        /// Creates the view model for <paramref name="view"/> and hands both to <paramref name="setDataContext"/>.
        /// Does nothing when no view model is found.
        /// </summary>
        public static void AutoWireViewModelChanged(object view, Action<object, object> setDataContext)
        {
            Type viewModelType = GetViewModelType(view.GetType());
            if (viewModelType == null)
                return;
            setDataContext(view, ViewModelFactory(viewModelType));
        }

        internal static Type GetViewModelType(Type viewType)
        {
            if (_registrations.TryGetValue(viewType.ToString(), out Type registered))
                return registered;
            return viewType.Assembly.GetType(conventionName(viewType.FullName), false);
        }

        /// <summary>
        /// "X.Views.Y" -> "X.ViewModels.YViewModel"; a view name already ending in "View" only gets "Model".
        /// </summary>
        private static string conventionName(string viewFullName)
        {
            string name = viewFullName.Replace(".Views.", ".ViewModels.");
            return name + (name.EndsWith("View") ? "Model" : "ViewModel");
        }
    }
}
