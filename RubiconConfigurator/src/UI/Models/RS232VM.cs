/*
 * View model for a PPK's RS232 settings, held as RS232Settings in CFG, with the connection type
 * exposed separately for binding. After a reload, OnUpdate refreshes that type. The modem password
 * is copied from a PasswordBox when its command runs.
 */
using Prism.Commands;
using Prism.Modularity;
using Prism.Unity;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models;
using SolsaRio;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations.RS232;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class RS232VM : RubiconObject<RS232Settings>
    {
        public override FileIDS FileID => FileIDS.RS232CONF;

        public override bool CanDelete => false;

        /// <summary>
        /// Changing the type raises a notification for CFG, so every field bound through CFG
        /// refreshes.
        /// </summary>
        public RS232TYPE RS232Type { get => CFG.Type; set { CFG.Type = value; RaisePropertyChanged(nameof(CFG)); } }

        DelegateCommand<PasswordBox> _setPassword;

        public DelegateCommand<PasswordBox> SetPassword => _setPassword ?? (_setPassword = new DelegateCommand<PasswordBox>(passwordChanged));

        public RS232VM(Guid ppkid) : base(new RS232Settings(), ppkid)
        {
            Img = "Rs232.png";
            Name = ResourceLibrary.Properties.Notifications.RS232Device;
            ContextMenu = (ContextMenu)Application.Current.Resources["RS232Menu"];
        }

        protected override Task<ICmdResponce<RS232Settings>> readConfiguration() => RubiconConnection.Read.RS232();

        /// <summary>
        /// RS232Type reads CFG.Type, so its binding is refreshed whenever the configuration is
        /// updated.
        /// </summary>
        protected override void OnUpdate() => RaisePropertyChanged(nameof(RS232Type));

        public object Clone()
        {
            byte[] arr = Utils.CloneData(CFG);
            return new RS232Settings(arr);
        }

        public override IFilepackable GetFile() => new RS232SettingsFile(CFG);

        public override void UpdateNameInDictionary()

        {
            // The key combines a shifted constant with the PPK's complex ID.
            RubiconVisualObjectBase.AllDevicesNames[(0x1700UL << 48) | TreeHelper.GetPPKComplexID(PPKId)] = $"Настройки {Name}";
        }

        void passwordChanged(PasswordBox passwordBox)
        {
            // The box itself is passed in because WPF PasswordBox.Password cannot be data-bound.
            CFG.Modem.Password = passwordBox.Password;
        }

    }
}
