/*
 * Keeps a static, process-wide cache of 4-byte parameter blocks keyed by usecase. AddUsecaseParams
 * fills a slot and GetUsecaseParams reads it back. Once DisableCache is called, reads fall back to
 * a fresh zeroed block.
 */
using SolsaRio.Enums;
using SolsaRio.Utils;
using System.Collections.Generic;

namespace CalnoBex
{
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
            byte[] param = new byte[4];
            // Disabling affects only reads, so AddUsecaseParams keeps writing. A hit returns the
            // cached array itself, which the caller then shares.
            if (!_disableCache && m_UsecasesCache.ContainsKey(usecase))
                return m_UsecasesCache[usecase];
            return param;
        }
        public static void AddUsecaseParams(TCUsecase usecase, byte[] param)
        {
            if (!m_UsecasesCache.ContainsKey(usecase))
                m_UsecasesCache.Add(usecase, new byte[4]);
            SolsaRioUtils.CopyArray(param, m_UsecasesCache[usecase]);
        }
    }
}
