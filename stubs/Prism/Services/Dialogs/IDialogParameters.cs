// Stand-in for Prism (not served by the package registry here): named values passed to and from a dialog.
namespace Prism.Services.Dialogs
{
    public interface IDialogParameters
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>
        /// The value under <paramref name="key"/> as T, or default(T) when there is none.
        /// </summary>
        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }
}
