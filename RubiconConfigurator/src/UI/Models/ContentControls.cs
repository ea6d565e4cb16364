/*
 * Picks the editor control for the selected object by testing the object's runtime type. Most
 * types map to a control that is created on first request and kept in its property, so later
 * selections of the same type get the same instance. Line device view models go through
 * getSUContent. Those and KD2StdVM use initCtrl, which returns the property's control when one has
 * been set and otherwise builds a new one without storing it. Unknown types yield null.
 */
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.Children;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.Views;
using RubiconConfigurator.Views.IPDeviceCtrls;
using RubiconConfigurator.Views.NetDevicesCtrls;
using System.Windows.Controls;
using Area = RubiconConfigurator.UI.Models.Children.AreaVM;
using User = RubiconConfigurator.UI.Models.Children.UserVM;
using Script = RubiconConfigurator.UI.Models.Children.ScriptVM;
using AccessLevelVM = RubiconConfigurator.UI.Models.Children.AccessLevelVM;
using TimeZoneVM = RubiconConfigurator.UI.Models.Children.TimeZoneVM;
using WireVM = RubiconConfigurator.UI.Models.Children.WireVM;

namespace RubiconConfigurator.UI.Models
{
    internal class ContentControls
    {
        internal AccessLevelsCtrl AccessLevelsCtrl { get; private set; }
        internal AccessLevelCtrl AccessLevelCtrl { get; private set; }
        internal AISettingsCtrl AddressWiresCtrl { get; private set; }
        internal AreasCtrl AreasCtrl { get; private set; }
        internal AreaCtrl AreaCtrl { get; private set; }
        internal CalendarCtrl CalendarCtrl { get; private set; }
        internal CommonSettingsCtrl CommonSettingsCtrl { get; private set; }
        internal EthertnetSettingsCtrl EthertnetSettingsCtrl { get; private set; }
        internal PeripheryCtrl PeripheryCtrl { get; private set; }
        internal PPKSettingsCtrl PPKSettingsCtrl { get; private set; }
        internal RS232Ctrl RS232Ctrl { get; private set; }
        internal RS485Ctrl RS485Ctrl { get; private set; }
        internal ScriptsCtrl ScriptsCtrl { get; private set; }
        internal ScriptCtrl ScriptCtrl { get; private set; }
        internal SMSCommandsCtrl SMSCommandsCtrl { get; private set; }
        internal TCOCtrl TCOCtrl { get; private set; }
        internal UsersCtrl UsersCtrl { get; private set; }
        internal UserCtrl UserCtrl { get; private set; }
        internal TimeZoneCtrl TimeZoneCtrl { get; private set; }
        internal WireCtrl WireCtrl { get; private set; }
        internal UDPSettingsCtrl UdpSettingsCtrl { get; private set; }
        internal IpPPKSettingsCtrl IpPpkSettingsCtrl { get; private set; }
        /// <summary>
        /// These properties are the ones initCtrl reads; they stay null unless they are assigned
        /// elsewhere in the assembly.
        /// </summary>
        internal KA2Ctrl KA2Ctrl { get; set; }
        internal SKSHSCtrl SKSHSCtrl { get; set; }
        internal BISCtrl BISCtrl { get; set; }
        internal IBPCtrl IBPCtrl { get; set; }
        internal KD2Ctrl KD2Ctrl { get; set; }
        internal PPD01Ctrl PPD01Ctrl { get; set; }
        internal PPOCtrl PPOCtrl { get; set; }
        internal PUO03Ctrl PUO03Ctrl { get; set; }
        internal SKIUCtrl SKIUCtrl { get; set; }
        internal TICtrl TICtrl { get; set; }
        internal SKUPCtrl SKUPCtrl { get; set; }
        internal RKLadogaCtrl RKLadogaCtrl { get; set; }

        /// <summary>
        /// Cases are tested from top to bottom and the first type match wins, so a derived view
        /// model must be listed before any base type it inherits from.
        /// </summary>
        internal UserControl GetContent(RubiconVisualObjectBase obj)
        {
            switch (obj)
            {
                case PPKVM ppk:
                    // The ?? with assignment creates the control once and caches it in the
                    // property for later calls.
                    return PPKSettingsCtrl ?? (PPKSettingsCtrl = new PPKSettingsCtrl());
                case CommonSettingsVM csvm:
                    return CommonSettingsCtrl ?? (CommonSettingsCtrl = new CommonSettingsCtrl());
                case RS485VM rs485:
                    return RS485Ctrl ?? (RS485Ctrl = new RS485Ctrl());
                case RS232VM rs232:
                    return RS232Ctrl ?? (RS232Ctrl = new RS232Ctrl());
                case EthernetVM eth:
                    return EthertnetSettingsCtrl ?? (EthertnetSettingsCtrl = new EthertnetSettingsCtrl());
                case AddressWiresVM addr:
                    return AddressWiresCtrl ?? (AddressWiresCtrl = new AISettingsCtrl());
                case AreasVM areas:
                    return AreasCtrl ?? (AreasCtrl = new AreasCtrl());
                case UsersVM u:
                    return UsersCtrl ?? (UsersCtrl = new UsersCtrl());
                case UDPVM udp:
                    return UdpSettingsCtrl ?? (UdpSettingsCtrl = new UDPSettingsCtrl());
                case AccessLevelsVM al:
                    return AccessLevelsCtrl ?? (AccessLevelsCtrl = new AccessLevelsCtrl());
                case CalendarVM calendar:
                    return CalendarCtrl ?? (CalendarCtrl = new CalendarCtrl());
                case ScriptsVM scripts:
                    return ScriptsCtrl ?? (ScriptsCtrl = new ScriptsCtrl());
                case SMSCommandsVM sms:
                    return SMSCommandsCtrl ?? (SMSCommandsCtrl = new SMSCommandsCtrl());
                case Area area:
                    return AreaCtrl ?? (AreaCtrl = new AreaCtrl());
                case TCOVM tco:
                    return TCOCtrl ?? (TCOCtrl = new TCOCtrl());
                case Script script:
                    return ScriptCtrl ?? (ScriptCtrl = new ScriptCtrl());
                case TimeZoneVM tz:
                    return TimeZoneCtrl ?? (TimeZoneCtrl = new TimeZoneCtrl());
                case User user:
                    return UserCtrl ?? (UserCtrl = new UserCtrl());
                case WireVM wire:
                    return WireCtrl ?? (WireCtrl = new WireCtrl());
                case AccessLevelVM access:
                    return AccessLevelCtrl ?? (AccessLevelCtrl = new AccessLevelCtrl());
                case PeripheryVM periph:
                    return PeripheryCtrl ?? (PeripheryCtrl = new PeripheryCtrl());
                case IpDeviceVM ip:
                    return IpPpkSettingsCtrl ?? (IpPpkSettingsCtrl = new IpPPKSettingsCtrl());
                case NetDeviceVM netdev:
                    // Every NetDeviceVM is routed here, and getSUContent returns null for types it
                    // does not list.
                    return getSUContent(netdev);
                case KD2StdVM kd2:
                    return initCtrl(KD2Ctrl);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Several view models share one control: the four SKSHS variants, both BIS kinds, both
        /// PUO03 kinds and the three SKIU variants. NetKD2VM and KD2VM both use the KD2 control.
        /// </summary>
        private UserControl getSUContent(NetDeviceVM su)
        {
            switch (su)
            {
                case KA2VM ka2:
                    return initCtrl(KA2Ctrl);
                case SKSHS01VM skshs01:
                case SKSHS02VM skshs02:
                case SKSHS04VM skshs04:
                case SKSHS16VM skshs16:
                    return initCtrl(SKSHSCtrl);
                case BIS01VM bis1:
                case BISRVM bis2:
                    return initCtrl(BISCtrl);
                case IBPVM ibp:
                    return initCtrl(IBPCtrl);
                case NetKD2VM kd2:
                    return initCtrl(KD2Ctrl);
                case PPD01VM ppd1:
                    return initCtrl(PPD01Ctrl);
                case PPOVM ppovm:
                    return initCtrl(PPOCtrl);
                case PU03rVM pu03_2:
                case PUO03VM pu03_1:
                    return initCtrl(PUO03Ctrl);
                case SKIU01VM skiu01:
                case SKIU02VM skiu02:
                case SKIU06VM skiu06:
                    return initCtrl(SKIUCtrl);
                case TIVM ti:
                    return initCtrl(TICtrl);
                case RvoSKUP skup:
                    return initCtrl(SKUPCtrl);
                case RkLadogaVM ladoga:
                    return initCtrl(RKLadogaCtrl);
                case KD2VM kd2Device:
                    return initCtrl(KD2Ctrl);
                // The panel as a line device: its own data and its two address wires; KA2Ctrl hides the
                // wires' settings, which only a KA2 holds.
                case NetPPKVM netPpk:
                    return initCtrl(KA2Ctrl);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns ctrl when it is not null, otherwise a freshly built T; the caller's property is
        /// not updated.
        /// </summary>
        private static UserControl initCtrl<T>(T ctrl) where T : UserControl, new() => ctrl ?? new T();
    }
}
