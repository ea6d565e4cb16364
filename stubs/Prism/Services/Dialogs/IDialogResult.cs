// Stand-in for Prism (not served by the package registry here): what a closed dialog hands back.
namespace Prism.Services.Dialogs
{
    public interface IDialogResult
    {
        ButtonResult Result { get; }

        IDialogParameters Parameters { get; }
    }
}
