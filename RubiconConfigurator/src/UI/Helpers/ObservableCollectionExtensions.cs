using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RubiconConfigurator.UI.Helpers
{
	/// <summary>
	/// Bulk add for the bound lists of the view models.
	/// </summary>
	static class ObservableCollectionExtensions
	{
		/// <summary>
		/// Adds the items one by one at the end, so every item raises its own change notification.
		/// </summary>
		public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
		{
			foreach (T item in items)
				collection.Add(item);
		}
	}
}
