using System.Collections.Generic;

namespace ResourceLibrary.Utils
{
    /// <summary>
    /// Fixed value lists for combo boxes.
    /// </summary>
    public static class ItemSources
    {
        /// <summary>
        /// RS-485 line speeds in bit/s. Panels other than RIO69 offer only the first two.
        /// </summary>
        public static IEnumerable<ComboBoxItem<ushort>> Speeds { get; } = new List<ComboBoxItem<ushort>>
        {
            new ComboBoxItem<ushort>(9600, "9600"),
            new ComboBoxItem<ushort>(19200, "19200"),
            new ComboBoxItem<ushort>(38400, "38400"),
            new ComboBoxItem<ushort>(57600, "57600")
        };

        /// <summary>
        /// Script variable types: the value is the high byte of a variable id (0x2A05 is area
        /// variable 5).
        /// </summary>
        public static IEnumerable<ComboBoxItem<ushort>> VarTypes { get; } = new List<ComboBoxItem<ushort>>
        {
            new ComboBoxItem<ushort>(0x2A, "Переменная области"),
            new ComboBoxItem<ushort>(0x2F, "Локальная переменная"),
            new ComboBoxItem<ushort>(0x38, "Глобальная переменная")
        };
    }
}
