/*
 * Holds shared string constants: display names for the panel device variants and the error text
 * used when the configuration version and the device version conflict.
 */
namespace SolsaRio
{
    /// <summary>
    /// Константы.
    /// </summary>
    internal static class Consts
    {
        /// <summary>
        /// Названия приборов.
        /// </summary>
        public const string
            NAME_PPK = "ППК",
            NAME_PPKM = "ППК-М",
            NAME_PPKE = "ППК-E",
            NAME_PPKE9 = "ППК-Р",
            NAME_PPKTEBOX = "ППК-Т";


        public const string VERSION_CONFLICT_ERROR = "Конфликт версии конфигурации и версии прибора";
    }
}
