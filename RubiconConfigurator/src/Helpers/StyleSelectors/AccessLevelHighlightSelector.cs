/*
 * Picks one of two styles for an item by its AccessLevel's IsDeny flag: denied levels get
 * AccesDenyStyle and all others get AccesAllowStyle.
 */
using SolsaRio.Configurations.AccessLevels;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.Helpers.StyleSelectors
{
    public class AccessLevelHighlightSelector : StyleSelector
    {
        public Style AccesAllowStyle { get; set; }
        public Style AccesDenyStyle { get; set; }
        public override Style SelectStyle(object item, DependencyObject container)
        {
            var AccessLevel = item as AccessLevel;

            // Items that are not an AccessLevel get no style from this selector.
            if (AccessLevel == null)
                return null;

            if(!AccessLevel.IsDeny)
                return AccesAllowStyle;
            else
                return AccesDenyStyle;            
        }
    }
}
