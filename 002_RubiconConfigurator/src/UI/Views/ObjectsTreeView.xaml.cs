using System.Windows;
using System.Windows.Controls;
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
    }
}
