// Stand-in for Prism (not served by the package registry here): how a dialog was closed.
namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Numbers follow System.Windows.MessageBoxResult; None is a dialog closed by its window's X.
    /// </summary>
    public enum ButtonResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
