/*
 * Base for the state classes. It links a state to the tree object it describes and holds a
 * bindable icon visibility that starts collapsed.
 */
using Prism.Mvvm;
using System.Windows;

namespace RubiconConfigurator.UI.Models.State
{
    class ObjectStateBase : BindableBase
    {
        public RubiconVisualObjectBase AssociatedObjectBase { get; set; }

        public Visibility IconVisibility
        {
            get => _iconVisibility;
            set => SetProperty(ref _iconVisibility, value);
        }

        private Visibility _iconVisibility = Visibility.Collapsed;
    }
}
