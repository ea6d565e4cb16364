/*
 * View model for a control panel's common settings, identified by its PPK id and holding a
 * CommonSettings configuration in CFG. It loads the configuration from the device through
 * readConfiguration and packs it for storage through GetFile. A password change updates the root
 * PIN both in CFG and through TreeHelper. It also lazily builds a list of readers for choosing a
 * parent object, and registers its display name under a key derived from the PPK.
 */
using Prism.Commands;
using Prism.Modularity;
using Prism.Unity;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models;
using SolsaRio;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System.Collections.Generic;
using System.Dynamic;
using System.Windows.Controls;
using System.Windows;
using ResourceLibrary.Properties;
using System;
using System.Threading.Tasks;
using ResourceLibrary.Utils;
using SolsaRio.SNIDs;
using RubiconConfigurator.UI.ViewModels;
using Application = System.Windows.Application;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class CommonSettingsVM : RubiconObject<CommonSettings>
    {
        public override bool CanDelete => false;

        public override FileIDS FileID => FileIDS.CommonSettings;

        /// <summary> Команда, вызываемая при изменении пароля </summary>
        DelegateCommand<string> _passwordChanged;
        List<ComboBoxItem<SNID>> _readers;

        /// <summary>
        /// Команда, вызываемая при изменении пароля
        /// </summary>
        public DelegateCommand<string> PasswordChanged => _passwordChanged ?? (_passwordChanged = new DelegateCommand<string>(onPasswordChanged));
        /// <summary>
        /// Список всех считывателей для выбора родительского объекта
        /// </summary>
        public IEnumerable<ComboBoxItem<SNID>> Readers
        {
            get
            {
                // The list is built on first read only and is never rebuilt here, so readers added
                // to the tree later do not appear.
                if (_readers == null)
                {
                    // The "Нет" entry always comes first, ahead of the readers TreeHelper returns
                    // for this PPK.
                    _readers = new List<ComboBoxItem<SNID>>() { new ComboBoxItem<SNID>(new SNID(0u, (ushort)0), "Нет") };
                    _readers.AddRange(TreeHelper.GetReaders(PPKId));
                }
                return _readers;
            }
        }

        public CommonSettingsVM(Guid ppkid) : base(new CommonSettings(), ppkid)
        {
            Img = "PpkSettings.png";
            Name = Notifications.PPKSettings;
            ContextMenu = (ContextMenu)Application.Current.Resources["CommonSettingsMenu"];
        }

        /// <summary>
        /// The file wraps the current CFG, so any edits made before this call are included.
        /// </summary>
        public override IFilepackable GetFile() => new CommonSettingsFile(CFG);

        public override void UpdateNameInDictionary()
        {
            // The key puts a shifted constant in the upper bits and ORs in the PPK's complex ID.
            RubiconVisualObjectBase.AllDevicesNames[(0x1010UL << 48) | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }

        private void onPasswordChanged(string password)
        {
            // Text that is not a valid unsigned 32-bit number (empty, negative, overflowing) is
            // ignored and leaves the PIN unchanged; "1234" sets both pins to 1234.
            if (!uint.TryParse(password, out uint pswd)) return;
            CFG.RootPin = pswd;
            TreeHelper.SetPPKPin(PPKId, pswd);
            RaisePropertyChanged(nameof(onPasswordChanged));
        }

        protected override Task<ICmdResponce<CommonSettings>> readConfiguration() => RubiconConnection.Read.CommonSettings();
    }
}
