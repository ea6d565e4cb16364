/*
 * Keeps one shared, per-PPK list of visual objects with unsaved edits, and later applies and
 * persists them. SingleFileConfig.RaiseChanges adds entries, and its WriteConfiguration removes
 * single objects. The SaveChanges overloads apply each object's edits, save it, and drop the
 * finished entries. Add with no objects still creates an empty entry, and that entry alone makes
 * HasUnsavedObjects true.
 */
using System.Collections.Generic;
using System.Linq;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Objects;

namespace RubiconConfigurator.UI.Helpers
{
    internal static class ChangedObjects
    {
        /// <summary>
        /// Add does not check for duplicates, so callers such as RaiseChanges check Contains first.
        /// </summary>
        private static readonly Dictionary<PPKVM, List<RubiconVisualObject>> _objects =
            new Dictionary<PPKVM, List<RubiconVisualObject>>();

        public static bool HasUnsavedObjects
        {
            get { return _objects.Any(); }
        }
        public static IEnumerable<RubiconVisualObject> GetUnsavedObjects()
        {
            return _objects.SelectMany(p => p.Value);
        }

        public static void Remove(PPKVM ppk)
        {
            _objects.Remove(ppk);
        }

        public static void Add(PPKVM ppk, params RubiconVisualObject[] obj)
        {
            if (_objects.ContainsKey(ppk)) _objects[ppk].AddRange(obj);
            else _objects.Add(ppk, obj.ToList());
        }

        public static bool Contains(PPKVM ppk, RubiconVisualObject obj)
        {
            return _objects.ContainsKey(ppk) && _objects[ppk].Contains(obj);
        }

        /// <summary>
        /// Only objects whose own PPK equals the key are applied and saved, but the whole entry is
        /// dropped afterwards in either case.
        /// </summary>
        public static void SaveChanges(PPKVM ppk)
        {
            if (!_objects.ContainsKey(ppk)) return;
            foreach (var obj in _objects[ppk].Where(o => o.PPK == ppk))
            {
                obj.ApplyChanges();
                obj.Save();
            }

            _objects.Remove(ppk);
        }

        /// <summary>
        /// Every tracked object gets ApplyChanges, but only those implementing IGetConfig reach
        /// ConfigManager.Save, in one call per PPK. The dictionary is cleared only after the loop,
        /// because changing it while its keys are enumerated would throw.
        /// </summary>
        public static void SaveChanges()
        {
            foreach (var i in _objects.Select(pair => pair.Key))
            {
                foreach (var obj in _objects[i])
                {
                    obj.ApplyChanges();
                }
                ConfigManager.Save(i.CFG, _objects[i].OfType<IGetConfig>().Select(c => c.Config));
            }
            _objects.Clear();
            
        }
        public static void SaveChanges<T>(PPKVM ppk) where T : RubiconVisualObject
        {
            if (!_objects.ContainsKey(ppk)) return;
            // A snapshot is taken because the loop removes items from the same list, and removing
            // while enumerating it directly would throw.
            var objects = _objects[ppk].OfType<T>().ToList();
            foreach (var type in objects)
            {
                type.ApplyChanges();
                type.Save();
                _objects[ppk].Remove(type);
            }

            // The key is dropped once nothing of any type is left, keeping HasUnsavedObjects
            // accurate.
            if (!_objects[ppk].Any()) _objects.Remove(ppk);
        }

        public static void Remove(PPKVM ppk, RubiconVisualObject item)
        {
            if (!_objects.ContainsKey(ppk)) return;
            _objects[ppk].Remove(item);
            // Removing the last item drops the key, so HasUnsavedObjects can turn false.
            if (!_objects[ppk].Any()) _objects.Remove(ppk);
        }
    }
}
