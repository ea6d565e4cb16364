// Stand-in for Prism (not served by the package registry here): what a closed dialog hands back.
namespace Prism.Services.Dialogs
{
    public class DialogResult : IDialogResult
    {
        /// <summary>
        /// A dialog closed without a button (its window's X).
        /// </summary>
        public DialogResult() : this(ButtonResult.None)
        {
        }

        public DialogResult(ButtonResult result) : this(result, null)
        {
        }

        /// <summary>
        /// Without parameters the result carries an empty set, so Parameters is never null.
        /// </summary>
        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters ?? new DialogParameters();
        }

        public ButtonResult Result { get; }

        public IDialogParameters Parameters { get; }
    }
}
