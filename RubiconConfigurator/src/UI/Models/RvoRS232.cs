/*
 * Models the RS232 settings node of a controller as a leaf that holds one RS232Settings block in
 * CFG. The port type is exposed as RS232Type, which passes through to CFG.Type. A command copies
 * the modem password from a PasswordBox into the settings. Update replaces CFG, and GetConfigs,
 * GetFile and Clone hand it out as a one-item list, a file wrapper and a data copy. The node
 * registers its display name under a key derived from the PPK id.
 */
using Prism.Commands;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio.Configurations;
using SolsaRio.Configurations.RS232;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static RubiconConfigurator.UI.Helpers.Utils;

namespace RubiconConfigurator.UI.Models
{
    /// <summary>
    /// Визуальный объект конфигурации RS232
    /// </summary>
    internal sealed class RvoRS232 : RubiconVisualObject, IConfig, IGetCFG
    {
        private RS232Settings _cfg;

        private DelegateCommand<PasswordBox> _setPassword;

        public ushort FileID => (ushort)FilesID.RS232SettingsID;

        public RS232TYPE RS232Type
        {
            get
            {
                return CFG.Type;
            }

            set
            {
                // Type is changed inside the existing CFG, so the CFG notification is raised by
                // hand; no RS232Type notification is raised from this setter.
                CFG.Type = value;
                RaisePropertyChanged(nameof(CFG));
            }
        }

        /// <summary>
        /// The command is created on first use and cached.
        /// </summary>
        public DelegateCommand<PasswordBox> SetPassword => _setPassword ?? (_setPassword = new DelegateCommand<PasswordBox>(ExecuteCommandName));

        private void ExecuteCommandName(PasswordBox passwordBox)
        {
            // The password is read from the control when the command runs, because
            // PasswordBox.Password is not a dependency property and cannot be bound.
            CFG.Modem.Password = passwordBox.Password;
        }

        #region Properties
        public RS232Settings CFG
        {
            get
            {
                return _cfg;
            }
            set
            {
                SetProperty(ref _cfg, value, nameof(CFG));
            }
        }

        /// <summary>
        /// Контекстное меню элемента RS232
        /// </summary>
        public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["RS232Menu"];

        public override Request Request => (Request)0x9002;
        #endregion

        #region Constructors
        /// <summary>
        /// Создаёт объект RS232 по указанному объекту конфигурации
        /// </summary>
        /// <param name="cfg">Объект конфигурации RS232</param>
        /// <param name="parent">Родительский визуальный объект</param>
        public RvoRS232(RS232Settings cfg, RubiconVisualObject parent) : base(parent, ObjectState.NEW)
        {
            // A null configuration is replaced by a default RS232Settings.
            CFG = cfg ?? new RS232Settings();

            ImgUri = new Uri("..\\Images\\Rs232.png", UriKind.Relative);
            Name = Notifications.RS232Device;
            HasChildren = false;
            // This call comes after Name is assigned because it copies Name into the global names
            // dictionary.
            UpdateNameInDictionary();
        }

        public RvoRS232(RubiconVisualObject parent) : this(new RS232Settings(), parent)
        {
        }
        #endregion

        #region Methods
        /// <summary>
        /// Обновляет объект конфигурации RS232
        /// </summary>
        /// <param name="cfg">Входной объект конфигурации</param>
        public void Update(ConfigObjectBase cfg)
        {
            CFG = (this as IGetCFG).GetInitCFG<RS232Settings>(cfg);
            // RS232Type reads from CFG, and CFG has just been replaced, so its notification is
            // raised as well; the CFG setter only signals CFG.
            RaisePropertyChanged(nameof(RS232Type));
        }

        public override object Clone()
        {
            // Builds a new RS232Settings from CloneData's output for CFG.
            return new RS232Settings(CloneData(CFG));
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return new List<ConfigObjectBase> { CFG };
        }

        internal override IFilepackable GetFile()
        {
            return new SolsaRio.ConfigFiles.RS232SettingsFile(CFG);
        }

        /// <summary>
        /// Обновляет имя объекта в глобальном словаре имён объектов
        /// </summary>
        internal override void UpdateNameInDictionary()
        {
            // The key ORs the PPK's ComplexID with the RS232 container code. The stored name gets
            // the "Настройки " prefix.
            var id = PPK.ComplexID | (ulong)RequestContainers.RS232;
            AllDevicesNames[id] = $"Настройки {Name}";
        }
        #endregion
    }
}
