/*
 * Presents the controller's common settings as a leaf node in the configuration tree and holds one
 * CommonSettings object in CFG. The constructors and Update install that object through the CFG
 * setter, so bindings are notified whenever it is replaced. GetConfigs, GetFile and Clone pass the
 * object on as a one-item list, as a file wrapper, or as a byte-level copy. The node also builds a
 * reader list for a combo box on first use, decides from the parent controller's type whether
 * display settings are shown, and registers its name under a key derived from the PPK id.
 */
using Prism.Commands;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.CommonSettings;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using Shared;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static RubiconConfigurator.UI.Helpers.Utils;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class RvoCommonSettings : RubiconVisualObject, IConfig, IGetCFG
    {
        private CommonSettings _cfg;

        #region Properties

        public CommonSettings CFG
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

        public ushort FileID => (ushort)FilesID.CommonSettingsID;

        /// <summary>
        /// Список считывателей
        /// </summary>
        public IEnumerable<Shared.Helpers.ComboBoxItem<SNIDs.SNID>> Readers
        {
            get
            {
                // The list is built once and then cached. The "Нет" entry with SNID(0,0) comes
                // first so the combo box can express "no reader", and whatever GetReaders returns
                // for this PPK follows it.
                if (_readers == null)
                {
                    _readers = new List<Shared.Helpers.ComboBoxItem<SNIDs.SNID>>
                    {
                        new Shared.Helpers.ComboBoxItem<SNIDs.SNID>(new SNIDs.SNID(0, 0), "Нет"),
                    };
                    var readersFromPpk = GetReaders(PPK);
                    _readers.AddRange(readersFromPpk);
                }
                return _readers;
            }

            set
            {
                // The incoming value is ignored. Any assignment resets the cache to null, so the
                // next read rebuilds the list from the PPK's current readers.
                SetProperty(ref _readers, null, nameof(Readers));
            }
        }

        /// <summary>
        /// Видимость настроек дисплея
        /// </summary>
        public Visibility DisplayVisibility
        {
            get
            {
                // Parent must be an RvoPPK here; a parent of any other type makes this cast throw
                // InvalidCastException.
                var ppkType = ((RvoPPK)Parent).CFG.PPKVersion;
                // Only RUBICON1 and RUBICON_RADIO controllers show the display block; every other
                // PPKType collapses it.
                switch (ppkType)
                {
                    case PPKType.RUBICON1:
                    case PPKType.RUBICON_RADIO:
                        return Visibility.Visible;
                    default:
                        return Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Контекстное меню элемента общих настроек
        /// </summary>
        public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["CommonSettingsMenu"];

        public override Request Request => Request.SET_PPK_COMMON_REQUEST;

        #endregion

        #region Constructors
        public RvoCommonSettings(RubiconVisualObject parent) : this(new CommonSettings(), parent)
        {
        }

        /// <summary>
        /// Создаёт визуальный объект общих настроек КШ
        /// </summary>
        /// <param name="cfg">Объект конфигурации общих настроек КШ</param>
        /// <param name="parent">Родительский визуальный объект</param>
        public RvoCommonSettings(CommonSettings cfg, RubiconVisualObject parent) : base(parent, ObjectState.NEW)
        {
            // A null configuration is replaced by a default CommonSettings, so CFG is set to a
            // real object by the end of construction.
            CFG = cfg ?? new CommonSettings();

            ImgUri = new Uri("..\\Images\\PpkSettings.png", UriKind.Relative);
            Name = Notifications.PPKSettings;
            HasChildren = false;
            // This call comes after Name is assigned because it copies Name into the global names
            // dictionary.
            UpdateNameInDictionary();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Обновляет объект конфигурации общих настроек КШ
        /// </summary>
        /// <param name="cfg">Входной объект конфигурации</param>
        public void Update(ConfigObjectBase cfg)
        {
            // The incoming object is converted through the IGetCFG helper and then assigned via
            // the CFG setter, which raises the change notification.
            CFG = (this as IGetCFG).GetInitCFG<CommonSettings>(cfg);
        }

        public override object Clone()
        {
            // The serialized bytes are copied into a fresh array and a new CommonSettings is
            // rebuilt from them. The result is a configuration object, not another visual node.
            var source = CFG.GetData();
            byte[] array = new byte[source.Length];
            source.CopyTo(array, 0);

            return new CommonSettings(array);
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return new List<ConfigObjectBase> { CFG };
        }

        internal override IFilepackable GetFile()
        {
            return new SolsaRio.ConfigFiles.CommonSettingsFile(CFG);
        }

        /// <summary>
        /// Обновляет имя объекта в глобальном словаре имён объектов
        /// </summary>
        internal override void UpdateNameInDictionary()
        {
            // The key ORs the PPK's ComplexID with the General container code, which gives each
            // controller its own entry for this node.
            var id = PPK.ComplexID | (ulong)RequestContainers.General;
            AllDevicesNames[id] = Name;
        }

        /// <summary>
        /// Список считывателей
        /// </summary>
        private List<Shared.Helpers.ComboBoxItem<SNIDs.SNID>> _readers = null;
        #endregion
    }
}
