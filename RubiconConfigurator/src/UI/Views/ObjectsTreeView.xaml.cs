using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.ViewModels;

namespace RubiconConfigurator.UI.Views
{
    /// <summary>
    /// Дерево объектов (TreeHelper.RubiconObjects) и редактор выбранного объекта; DataContext —
    /// ObjectsTreeViewModel (один на приложение).
    /// </summary>
    public partial class ObjectsTreeView : UserControl
    {
        public ObjectsTreeView()
        {
            InitializeComponent();
        }

        private void Tree_OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((ObjectsTreeViewModel)DataContext).SelectionChanged.Execute(e.NewValue as RubiconVisualObjectBase);
        }

        /// <summary>
        /// An edit an editor writes back to its node (bindings with NotifyOnSourceUpdated) marks the node changed; the
        /// edited element goes along.
        /// </summary>
        private void Editor_OnSourceUpdated(object sender, DataTransferEventArgs e)
        {
            ((((ContentControl)sender).Content as FrameworkElement)?.DataContext as RubiconVisualObjectBase)?.RaiseChangesCommand.Execute(e.TargetObject);
        }
    }
}
