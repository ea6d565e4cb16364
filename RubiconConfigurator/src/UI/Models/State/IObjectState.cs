/*
 * One object state's presentation: its ObjectState value, icon, icon visibility, font weight, and
 * dirty and written flags.
 */
using System.Windows;

namespace RubiconConfigurator.UI.Models.State
{
    internal interface IObjectState
    {
        ObjectState StateValue { get; }
        System.Uri IconUri { get; }
        Visibility IconVisibility { get; set; }
        bool Dirty { get; }
        bool Writed { get; }
        FontWeight FontWeight { get; }
    }
}
