/*
 * Helpers for the configurator tree: showing panel sections by panel type, mapping panel numbers
 * to and from folder names, copying config bytes, marking each node's saved or written state
 * against a supplied set of files, building status request lists, renaming area links after their
 * areas, and finding the source property a bound control edits. The state comparison recurses
 * through IChildren and shares one materialised file list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Text.RegularExpressions;
using System.IO;
using NLog;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.UI.Models.State;
using RubiconConfigurator.UI.Properties;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRio.RequestStructs;
using SolsaRio.SNIDs;
using static SolsaRio.Devices.Prefix;
using RequestStructs;

namespace RubiconConfigurator.UI.Helpers
{
    static class Utils
    {
        public static void ShowAndHideVisualTree(this PPKVM ppkvm, PPKType version)
        {
            var ss = ppkvm.Scripts;
            var ais = ppkvm.AddressWiresVm;
            var ip = ppkvm.EthernetVm;
            var rs232 = ppkvm.Rs232Vm;
            var smss = ppkvm.SmsCommandsVm;
            var perefery = ppkvm.PeripheryVm;
            var rs485 = ppkvm.RS485;
            // If any of the seven sections is null nothing changes; visibility is set only once
            // all seven exist.
            if (ss == null || ais == null || ip == null || rs232 == null || smss == null || perefery == null || rs485 == null) return;

            // Models not listed here leave visibility as it was.
            switch (version)
            {
                // Scripts are visible for all four types; PPK_E shows every section, PPK_M drops
                // RS232, Ethernet, SMS commands and periphery, PPK_T keeps only RS232, Ethernet
                // and scripts, and PPK_E_9 drops address wires and periphery.
                case PPKType.PPK_M:
                    ais.Visibility = Visibility.Visible;
                    rs232.Visibility = Visibility.Collapsed;
                    ip.Visibility = Visibility.Collapsed;
                    ss.Visibility = Visibility.Visible;
                    smss.Visibility = Visibility.Collapsed;
                    perefery.Visibility = Visibility.Collapsed;
                    rs485.Visibility = Visibility.Visible;
                    break;
                case PPKType.PPK_E:
                    ais.Visibility = Visibility.Visible;
                    rs232.Visibility = Visibility.Visible;
                    ip.Visibility = Visibility.Visible;
                    ss.Visibility = Visibility.Visible;
                    smss.Visibility = Visibility.Visible;
                    perefery.Visibility = Visibility.Visible;
                    rs485.Visibility = Visibility.Visible;
                    break;
                case PPKType.PPK_T:
                    ais.Visibility = Visibility.Collapsed;
                    rs232.Visibility = Visibility.Visible;
                    ip.Visibility = Visibility.Visible;
                    ss.Visibility = Visibility.Visible;
                    smss.Visibility = Visibility.Collapsed;
                    perefery.Visibility = Visibility.Collapsed;
                    rs485.Visibility = Visibility.Collapsed;
                    break;
                case PPKType.PPK_E_9:
                    ais.Visibility = Visibility.Collapsed;
                    rs232.Visibility = Visibility.Visible;
                    ip.Visibility = Visibility.Visible;
                    ss.Visibility = Visibility.Visible;
                    smss.Visibility = Visibility.Visible;
                    perefery.Visibility = Visibility.Collapsed;
                    rs485.Visibility = Visibility.Visible;
                    break;
            }
        }

        /// <summary>
        /// Folder for panel num under Settings.Default.Path, named FolderName with num appended,
        /// e.g. num 552 gives FolderName followed by 552.
        /// </summary>
        public static string GetRubiconDirectory(uint num) => Path.Combine(Settings.Default.Path, Notifications.FolderName + num);

        /// <summary>
        /// Lazily yields, in dirs order, the panel number of each folder named FolderName followed
        /// by one or more digits.
        /// </summary>
        public static IEnumerable<uint> GetConfigIds(string[] dirs)
        {
            var reg = new Regex("^" + Notifications.FolderName + "[0-9]{1,}$");
            foreach (var dir in dirs)
            {
                string shortName = Path.GetFileName(dir);
                if (shortName == null) continue;
                if (!reg.IsMatch(shortName)) continue;
                // The first three characters are dropped before parsing; digit runs too large for
                // uint fail TryParse, so that folder is skipped instead of throwing.
                if (uint.TryParse(shortName.Substring(3, shortName.Length - 3), out uint num)) yield return num;
            }
        }

        /// <summary>
        /// Returns a separate copy of GetData's bytes, so writing to the result never changes the
        /// array GetData returned.
        /// </summary>
        public static byte[] CloneData(this ConfigObjectBase cfg)
        {
            var source = cfg.GetData();
            var tmp = new byte[source.Length];
            source.CopyTo(tmp, 0);
            return tmp;
        }

        /// <summary>
        /// Marks rvo and, recursively, every descendant reached through IChildren by comparing its
        /// own config file with the file of the same FileID in files.
        /// </summary>
        public static void ShowConfigurationDifferences(RubiconVisualObjectBase rvo, IEnumerable<IFilepackable> files)
        {
            IFilepackable cfgFile = rvo.GetFile();
            List<IFilepackable> cfgs = files.ToList();
            // A node without a file keeps its state, yet its children are still checked; a file
            // whose FileID is absent from files counts as not written.
            if (cfgFile != null)
            {
                IFilepackable target = cfgs.FirstOrDefault(f => f.FileID == cfgFile.FileID);
                if (target == null) rvo.StateContext.ChangeState(ObjectState.SAVEDNOTWRITED);
                else
                {
                    // Both size and CRC must match: e.g. FileDataSize 128 against a 128-byte
                    // FileData with equal CRCs gives SAVED_WRITED, while 120 bytes or a differing
                    // CRC gives SAVEDNOTWRITED.
                    if (target.FileDataSize == cfgFile.FileData.Length && target.CRC == cfgFile.CRC) rvo.StateContext.ChangeState(ObjectState.SAVED_WRITED);
                    else rvo.StateContext.ChangeState(ObjectState.SAVEDNOTWRITED);
                }
            }

            if (!(rvo is IChildren children)) return;
            foreach (RubiconObjectBase child in children.Children)
            {
                ShowConfigurationDifferences(child, cfgs);
            }
        }

        public static void ShowConfigurationStatuses(PPKVM ppkvm, List<RequestedStatus> statuses)
        {

        }

        #region Приватные методы с использованием реф. типов 

        /// <summary>
        /// Appends, without clearing list, one request per TCO in area, each tagged with areaSnid,
        /// the TCO's ObjSNID and its ToString text as Name; an area with no TCOs adds nothing.
        /// </summary>
        internal static void FillTCORequests(this ICollection<RequestStruct> list, Area area, SNID areaSnid)
        {
            foreach (TCO tco in area.TCOs)
            {
                list.Add(new RequestStruct
                {
                    AreaSNID = areaSnid,
                    TcoSNID = tco.ObjSNID,
                    Name = tco.ToString()
                });
            }
        }
        /// <summary>
        /// Appends exactly two requests for serial sn, Wire_1 then Wire_2, both with a zero area
        /// SNID and no Name.
        /// </summary>
        internal static void FillWireRequest(this ICollection<RequestStruct> list, uint sn)
        {
            list.Add(new RequestStruct
            {
                AreaSNID = new SNID(0, 0),
                TcoSNID = new SNID(sn, (ushort)Prefix.Wire_1)
            });
            list.Add(new RequestStruct
            {
                AreaSNID = new SNID(0, 0),
                TcoSNID = new SNID(sn, (ushort)Prefix.Wire_2)
            });
        }

        /// <summary>
        /// Обновление имён привязок к областям
        /// </summary>
        /// <param name="rvoAreas">Визуальные объекты областей</param>
        internal static void RefreshAreaLinkNames(IEnumerable<AreaVM> rvoAreas)
        {
            var areaVms = rvoAreas.ToList();
            foreach (AreaVM areaVm in areaVms)
            {
                // Only AreaLink entries among an area's TCOs are renamed; other TCO kinds are left
                // untouched.
                foreach (AreaLink areaLink in areaVm.CFG.TCOs.OfType<AreaLink>())
                {
                    var areaConfig = areaVms.FirstOrDefault(a => a.CFG.AreaID == areaLink.Area.AreaID);
                    if (areaConfig == null) continue;
                    areaLink.Area.Name = areaConfig.CFG.Name;
                    // The area view model's indexer looks up the link's tree node by the target
                    // AreaID; when it returns null only the config name is updated.
                    TCOVM tcoVm = areaVm[areaConfig.CFG.AreaID];
                    if (tcoVm != null)
                    {
                        tcoVm.Name = areaConfig.CFG.Name;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the source property name bound to the control's main editable property: Text for
        /// TextBox, IsChecked for CheckBox, SelectedValue for ComboBox.
        /// </summary>
        public static string GetChangedPropertyName(FrameworkElement uiElement)
        {
            DependencyProperty boundProperty;
            switch (uiElement)
            {
                case TextBox _:
                    boundProperty = TextBox.TextProperty;
                    break;
                case CheckBox _:
                    boundProperty = ToggleButton.IsCheckedProperty;
                    break;
                case ComboBox _:
                    boundProperty = Selector.SelectedValueProperty;
                    break;
                default:
                    // Any other control type yields an empty string, whereas a supported control
                    // with no binding on that property yields null.
                    return string.Empty;
            }
            return uiElement.GetBindingExpression(boundProperty)?.ResolvedSourcePropertyName;
        }
    }
}
