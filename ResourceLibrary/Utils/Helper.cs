using System;
using System.Collections.Generic;

namespace ResourceLibrary.Utils
{
    public static class Helper
    {
        /// <summary>
        /// Returns the smallest id from 1 up that is not in ids; 0 is never given out. For example,
        /// {1, 2, 4} gives 3.
        /// </summary>
        public static T FindEmptyId<T>(this IEnumerable<T> ids) where T : struct, IConvertible
        {
            var used = new HashSet<T>(ids);
            for (ulong i = 1; ; i++)
            {
                var id = (T)Convert.ChangeType(i, typeof(T));
                if (!used.Contains(id))
                    return id;
            }
        }
    }
}
