/*
 * Keeps the set of unsaved objects, grouped per panel Guid in a static dictionary, so every
 * instance shares the same set. Add and AddRange register objects, the Remove overloads drop them,
 * and the SaveChanges overloads call ApplyChanges then Save(true) on entries before dropping them.
 * After most changes HasUnsavedObjects is set from whether any panel entry remains, and HasChanges
 * fires only when that value flips.
 */
using System;
using Prism.Mvvm;
using RubiconConfigurator.UI.Models;
using System.Collections.Generic;
using System.Linq;

namespace RubiconConfigurator.UI.Helpers
{
	internal class ChangedObjectsContainer : BindableBase
	{
		//элементы сгруппированы по ппк
		private static readonly Dictionary<Guid, List<RubiconObjectBase>> _objects =
			new Dictionary<Guid, List<RubiconObjectBase>>();

		/// <summary>
		/// Raised after the property notification, and only on a real true/false change.
		/// </summary>
		public event Action HasChanges;

		private bool _hasUnsavedObjects;
		public bool HasUnsavedObjects
		{
			get { return _hasUnsavedObjects; }
			// SetProperty runs in both branches, but only a flip raises HasChanges.
			private set
			{
				if(_hasUnsavedObjects != value)
				{
					SetProperty(ref _hasUnsavedObjects, value);
					HasChanges?.Invoke();
				}
				else
					SetProperty(ref _hasUnsavedObjects, value);
			}
		}

		public IEnumerable<RubiconObjectBase> GetUnsavedObjects()
		{
			// Lazy flattening over the live per-panel lists, so it reflects changes made before it
			// is enumerated.
			return _objects.SelectMany(p => p.Value);
		}

		public void Remove(Guid ppk)
		{
			_objects.Remove(ppk);
			HasUnsavedObjects = _objects.Any();
		}

		public void Add(Guid ppk, RubiconObjectBase obj)
		{
			// A duplicate of an object already listed for the panel is ignored, and the flag is
			// left as it is.
			if(_objects.ContainsKey(ppk))
			{
				if(!_objects[ppk].Contains(obj))
				{
					_objects[ppk].Add(obj);
					HasUnsavedObjects = true;
				}
			}
			else
			{
				_objects.Add(ppk, new List<RubiconObjectBase> { obj });
				HasUnsavedObjects = true;
			}
		}

		public void AddRange(Guid ppk, IEnumerable<RubiconObjectBase> objects)
		{
			if(_objects.ContainsKey(ppk))
			{
				// Except also drops duplicates inside the incoming sequence, while a new panel
				// entry copies the input with its duplicates; the flag becomes true even when
				// nothing was added.
				var toAdd = objects.Except(_objects[ppk]);
				_objects[ppk].AddRange(toAdd);
			}
			else
			{
				_objects.Add(ppk, objects.ToList());
			}

			HasUnsavedObjects = true;
		}

		public bool Contains(Guid ppk, RubiconVisualObjectBase obj)
		{
			return _objects.ContainsKey(ppk) && _objects[ppk].Contains(obj);
		}

		public void SaveChanges(Guid ppkid)
		{
			if(!_objects.ContainsKey(ppkid))
				return;
			
			// Only entries whose PPKId matches are saved, but the whole panel entry is removed
			// afterwards, so non-matching entries are dropped unsaved.
			foreach(var o in _objects[ppkid].Where(o => o.PPKId == ppkid))
			{
				o.ApplyChanges();
				o.Save(true);
			}
			_objects.Remove(ppkid);
			HasUnsavedObjects = _objects.Any();
		}

		public void SaveChanges()
		{
			// Enumerates the keys without modifying the dictionary; it is cleared only after every
			// panel is saved. HasUnsavedObjects is reset afterwards.
			foreach(var ppk in _objects.Select(pair => pair.Key))
			{
				foreach(var o in _objects[ppk])
				{
					o.ApplyChanges();
					o.Save(true);
				}
			}
			_objects.Clear();
			HasUnsavedObjects = false;
		}

		public void SaveChanges<T>(Guid ppk) where T : RubiconObjectBase
		{
			if(!_objects.ContainsKey(ppk))
				return;
			// Snapshot taken because the loop removes from the same list, and removing while
			// enumerating it would throw.
			var toSave = _objects[ppk].OfType<T>().ToList();
			foreach(var obj in toSave)
			{
				obj.ApplyChanges();
				obj.Save(true);
				_objects[ppk].Remove(obj);
			}
			// Empty panel entries are removed so that HasUnsavedObjects, computed with Any,
			// reflects real content.
			if(!_objects[ppk].Any())
				_objects.Remove(ppk);
			HasUnsavedObjects = _objects.Any();
		}

		public void Remove(Guid ppk, RubiconObjectBase item)
		{
			if(!_objects.ContainsKey(ppk))
				return;
			_objects[ppk].Remove(item);
			if(!_objects[ppk].Any())
				_objects.Remove(ppk);
			HasUnsavedObjects = _objects.Any();
		}

		public void Remove(Guid ppk, IEnumerable<RubiconObjectBase> objects)
		{
			if(!_objects.ContainsKey(ppk))
				return;

			// Rebuilding with Except also collapses duplicates that remain in the panel's list.
			_objects[ppk] = _objects[ppk].Except(objects).ToList();
			if(!_objects[ppk].Any())
				_objects.Remove(ppk);
			HasUnsavedObjects = _objects.Any();
		}
	}
}
