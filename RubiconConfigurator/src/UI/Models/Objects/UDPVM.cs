/*
 * View model for a PPK's UDP server settings node that cannot be deleted. It starts with a new
 * UDPServerSettings instance, reads its settings through RubiconConnection and sets its icon, name
 * and context menu from application resources.
 */
#region

using System.Threading.Tasks;
using System.Diagnostics.CodeAnalysis;
using SolsaRio;
using SolsaRio.Configurations.UDP;
using SolsaRio.Enums;
using Prism.Commands;
using ResourceLibrary.Utils;
using System.Windows;
using System.Windows.Controls;
using RubiconConfigurator.UI.Helpers;

#endregion

namespace RubiconConfigurator.UI.Models.Objects
{
    #region UDP
    internal sealed class UDPVM : RubiconObject<UDPServerSettings>
    {
        #region RubiconVisualObjectBase Implementation

        public override FileIDS FileID => FileIDS.UDP_CONF;
        public override bool CanDelete => false;

        public UDPVM(System.Guid ppkid) : base(new UDPServerSettings(), ppkid) => init();

        protected override Task<ICmdResponce<UDPServerSettings>> readConfiguration()
        {
            return RubiconConnection.Read.UDP();
        }

        private void init()
        {
            Img = "UdpServer.png";
            Name = ResourceLibrary.Properties.Notifications.UdpServer;
            ContextMenu = Application.Current.Resources["UDPMenu"] as ContextMenu;
        }

        /// <summary>
        /// The dictionary key is the fixed constant ORed with the PPK's complex ID, so each PPK
        /// gets its own entry when its complex ID leaves the constant's bits clear.
        /// </summary>
        public override void UpdateNameInDictionary() =>
            AllDevicesNames[0x1620000000000000UL | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        #endregion
    }
    #endregion
}
