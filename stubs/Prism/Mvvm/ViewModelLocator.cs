// Stand-in for Prism (not served by the package registry here): the AutoWireViewModel attached
// property that gives a view its view model as DataContext.
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    public static class ViewModelLocator
    {
        /// <summary>
        /// Nullable so that "not set" (null) can be told apart from an explicit false.
        /// </summary>
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool?), typeof(ViewModelLocator),
                new PropertyMetadata(null, onAutoWireViewModelChanged));

        public static bool? GetAutoWireViewModel(DependencyObject obj) => (bool?)obj.GetValue(AutoWireViewModelProperty);

        public static void SetAutoWireViewModel(DependencyObject obj, bool? value) => obj.SetValue(AutoWireViewModelProperty, value);

        private static void onAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(d))
                return;
            if ((bool?)e.NewValue == true)
                Wire(d);
        }

        /// <summary>
        /// Sets the DataContext of a FrameworkElement to its located view model.
        /// </summary>
        internal static void Wire(object view)
        {
            if (view is FrameworkElement)
                ViewModelLocationProvider.AutoWireViewModelChanged(view, (v, vm) => ((FrameworkElement)v).DataContext = vm);
        }
    }
}
