/*
 * Keeps a process-wide cache of 4-byte parameter blocks keyed by TCUsecase: AddUsecaseParams
 * writes param into a per-usecase array through Utils.CopyArray, GetUsecaseParams hands that array
 * back, and after DisableCache every lookup returns zeros.
 */
using System.Collections.Generic;
using SolsaRio.Enums;
using SolsaRio.Utils;

namespace SolsaRio
{
    // Класс для хранения сведений по параметрам Сигнала.
    public static class TCOManager
    {
        private static readonly Dictionary<TCUsecase, byte[]> m_UsecasesCache = new Dictionary<TCUsecase, byte[]>();
        private static bool _disableCache = false;

        public static void DisableCache()
        {
            _disableCache = true;
        }

        public static bool isCacheDisabled()
        {
            return _disableCache;
        }

        public static byte[] GetUsecaseParams(TCUsecase usecase)
        {
            // A new zero-filled array on each call, so callers may change it; the cached array, by
            // contrast, is returned by reference and edits to it persist.
            var noParams = new byte[4];
            if (_disableCache)
                return noParams;
            if (m_UsecasesCache.ContainsKey(usecase))
            {
                return m_UsecasesCache[usecase];
            }

            return noParams;
        }

        public static void AddUsecaseParams(TCUsecase usecase, byte[] param)
        {
            if (!m_UsecasesCache.ContainsKey(usecase))
            {
                // Each usecase gets one 4-byte array on its first add; later adds reuse it rather
                // than replacing it.
                m_UsecasesCache.Add(usecase, new byte[4]);
            }
            Utils.Utils.CopyArray(param, m_UsecasesCache[usecase]);
        }
    }
}
