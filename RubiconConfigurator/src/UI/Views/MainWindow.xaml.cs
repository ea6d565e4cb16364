using System;
using System.ComponentModel;
using System.Windows;
using RubiconConfigurator.UI.ViewModels;

namespace RubiconConfigurator.UI.Views
{
    /// <summary>
    /// Главное окно: панель инструментов, дерево объектов с редактором, журнал событий и строка состояния.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// GetCanClose returns true when the user cancels the unsaved-objects prompt, which keeps the
        /// window open; otherwise it has already run OnAppExit with the user's choice and the window closes.
        /// </summary>
        private void MainWindow_OnClosing(object sender, CancelEventArgs e)
        {
            e.Cancel = ((MainWindowViewModel)DataContext).GetCanClose();
        }

        private void MainWindow_OnClosed(object sender, EventArgs e)
        {
            ((MainWindowViewModel)DataContext).OnWindowClosed.Execute();
        }
    }
}
