/*
 * View model for the panel's periphery settings. It cannot be deleted, loads its CFG from the
 * device through RubiconConnection, and wraps that CFG in a PeripheryConfFile for packing.
 */
using RubiconConfigurator.UI.Helpers;
using SolsaRio;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations.Periphery;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models
{
    /// <summary>
    /// Настройки "Периферия".
    /// </summary>
    internal sealed class PeripheryVM : RubiconObject<PeripheryConf>
    {
        public override bool CanDelete => false;
        public override FileIDS FileID => FileIDS.PERIPHERY_CONF;

        public PeripheryVM(Guid ppkid) : base(new PeripheryConf(), ppkid)
        {
            init();
        }

        private void init()
        {
            // Replaces a null CFG with fresh settings, so GetFile has settings to wrap.
            if (CFG is null) CFG = new PeripheryConf();
            Img = "periphery.png";
            Name = ResourceLibrary.Properties.Notifications.PeripheryConf;
            ContextMenu = (ContextMenu)System.Windows.Application.Current.Resources["PeripheryMenu"];
        }

        #region Read CFG

        protected override Task<ICmdResponce<PeripheryConf>> readConfiguration() => RubiconConnection.Read.Periphery();

        #endregion

        #region IFilepackiable

        public override IFilepackable GetFile() => new PeripheryConfFile(CFG);

        #endregion

        #region Names in dictionary

        public override void UpdateNameInDictionary()
        {
            // Uses the same key scheme as the address wires node but its own high tag, so both
            // names can sit in AllDevicesNames for one panel.
            AllDevicesNames[0x1050000000000000ul | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }

        #endregion
    }
}
