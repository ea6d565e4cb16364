/*
 * Keeps named extra values for each device of one panel, grouped by a long device id, and stores
 * them as one binary file under the panel configuration's SD card path. The constructor loads that
 * file and falls back to an empty store on any failure. SaveParam, GetParam and the delete methods
 * change only the in-memory dictionary, and nothing reaches the file until Serialize is called. A
 * nested binder limits which types the formatter will bind while reading, and parameter names
 * default to the calling member's name.
 */
using RubiconConfigurator.UI.Models.Objects;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace RubiconConfigurator.UI.Models
{
    internal class AdditionalParamsManager
    {
        private readonly BinaryFormatter _binaryFormatter;
        /// <summary>
        /// The outer key is the device id and the inner key is the parameter name; an inner
        /// dictionary is created the first time a value is saved for its id.
        /// </summary>
        private readonly Dictionary<long, Dictionary<string, object>> _addParams;

        /// <summary>
        /// Recomputed on each access from _ppk, so _ppk must be assigned before this is read.
        /// </summary>
        private string path => Path.Combine(_ppk.CFG.SDCardPath, 
            string.Format(ResourceLibrary.Properties.Notifications.AddParamsFileNamePattern, _ppk.SerialNumber));

        private PPKVM _ppk { get; }

        /// <summary>
        /// Binds a type only when isAllowed accepts it. Any other type, or a name that cannot be
        /// resolved, throws SerializationException, which aborts the whole deserialization.
        /// </summary>
        private sealed class AddParamsBinder : SerializationBinder
        {
            /// <summary>
            /// The equality comparer definitions are listed because a serialized Dictionary also
            /// stores its comparer.
            /// </summary>
            private static readonly HashSet<string> _genericNames = new HashSet<string>
            {
                "System.Collections.Generic.Dictionary`2",
                "System.Collections.Generic.KeyValuePair`2",
                "System.Collections.Generic.List`1",
                "System.Collections.Generic.GenericEqualityComparer`1",
                "System.Collections.Generic.ObjectEqualityComparer`1",
                "System.Collections.Generic.EnumEqualityComparer`1",
            };

            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !isAllowed(type))
                    throw new SerializationException(typeName);
                return type;
            }

            /// <summary>
            /// Arrays are judged by their element type, and generics by their definition plus each
            /// type argument, recursively. For example, Dictionary&lt;long, Dictionary&lt;string,
            /// object&gt;&gt; passes: Dictionary`2 is listed and comes from Dictionary's own
            /// assembly, long is primitive, and the inner Dictionary's string and object are both
            /// accepted. Non-generic types pass if they are one of the listed basic types,
            /// SUVersion, or declared in this application's assembly.
            /// </summary>
            private static bool isAllowed(Type type)
            {
                if (type.IsArray)
                    return isAllowed(type.GetElementType());
                if (type.IsGenericType)
                {
                    var def = type.GetGenericTypeDefinition();
                    if (def.Assembly != typeof(Dictionary<,>).Assembly || !_genericNames.Contains(def.FullName))
                        return false;
                    foreach (var arg in type.GetGenericArguments())
                        if (!isAllowed(arg))
                            return false;
                    return true;
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(object) || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                    || type == typeof(SolsaRio.RequestStructs.SUVersion) || type.Assembly == typeof(AdditionalParamsManager).Assembly;
            }
        }

        public AdditionalParamsManager(PPKVM ppk)
        {
            _binaryFormatter = new BinaryFormatter { Binder = new AddParamsBinder() };
            // Assigned before path is read below, because path dereferences _ppk.
            _ppk = ppk;
            try
            {
                // OpenOrCreate leaves an empty file when none exists, and its zero length skips
                // deserialization.
                using (var fromSerial = new FileStream(path, FileMode.OpenOrCreate))
                {
                    if (fromSerial.Length > 0)
                        _addParams = _binaryFormatter.Deserialize(fromSerial) as Dictionary<long, Dictionary<string, object>>;
                    if (_addParams == null)
                        _addParams = new Dictionary<long, Dictionary<string, object>>();
                }
            }
            catch (Exception)
            {
                // Unreadable files, rejected types and path errors all end in an empty store, so
                // the manager can always be used after construction.
                _addParams = new Dictionary<long, Dictionary<string, object>>();
            }
        }

        public bool Contains(long id, string paramName) => 
            _addParams.ContainsKey(id) && _addParams[id].ContainsKey(paramName);

        /// <summary>
        /// When paramName is omitted, the caller's member name becomes the key, so a call from a
        /// property named Delay stores under "Delay". An existing value under that key is
        /// overwritten.
        /// </summary>
        internal void SaveParam(long id, object paramValue, [CallerMemberName] string paramName = null)
        {
            if (!_addParams.ContainsKey(id))
                _addParams.Add(id, new Dictionary<string, object>());
            var thisDevice = _addParams[id];
            if (!thisDevice.ContainsKey(paramName))
                thisDevice.Add(paramName, paramValue);
            else
                thisDevice[paramName] = paramValue;
        }

        /// <summary>
        /// Returns null both for an absent entry and for a stored null; use Contains to tell the
        /// two apart.
        /// </summary>
        internal object GetParam(long id, [CallerMemberName] string paramName = null)
        {
            if (!_addParams.ContainsKey(id))
                return null;
            var thisDevice = _addParams[id];
            return thisDevice.ContainsKey(paramName) ? thisDevice[paramName] : null;
        }

        /// <summary>
        /// Writes the whole store. Exceptions are caught and ignored, so after a failed write the
        /// values exist only in memory.
        /// </summary>
        internal void Serialize()
        {
            try
            {
                using (var fs = new FileStream(path, FileMode.OpenOrCreate))
                {
                    _binaryFormatter.Serialize(fs, _addParams);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The ushort id is widened to long for the lookup; unknown ids and names are ignored.
        /// </summary>
        internal void DeleteParam(ushort id, [CallerMemberName] string paramName = null)
        {
            if (!_addParams.ContainsKey(id))
                return;
            var thisDevice = _addParams[id];
            if (thisDevice.ContainsKey(paramName))
                thisDevice.Remove(paramName);
        }

        /// <summary>
        /// Each listed name is removed if present; names that are not stored are skipped.
        /// </summary>
        internal void DeleteParams(ushort id, params string[] paramNames)
        {
            if (!_addParams.ContainsKey(id))
                return;
            var thisDevice = _addParams[id];
            foreach (var name in paramNames)
            {
                if (thisDevice.ContainsKey(name))
                    thisDevice.Remove(name);
            }
        }
    }
}
