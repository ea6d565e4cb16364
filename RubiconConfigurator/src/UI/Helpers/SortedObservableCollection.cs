using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RubiconConfigurator.UI.Helpers
{
	/// <summary>
	/// Observable collection that keeps its items in ascending order: every added item goes in
	/// before the first item greater than it, so First() is always the smallest.
	/// </summary>
	public class SortedObservableCollection<T> : ObservableCollection<T>
	{
		private readonly IComparer<T> _comparer = Comparer<T>.Default;

		public SortedObservableCollection()
		{
		}

		public SortedObservableCollection(IEnumerable<T> items)
		{
			foreach (T item in items)
				Add(item);
		}

		protected override void InsertItem(int index, T item)
		{
			int sortedIndex = 0;
			while (sortedIndex < Count && _comparer.Compare(this[sortedIndex], item) <= 0)
				sortedIndex++;
			base.InsertItem(sortedIndex, item);
		}
	}
}
