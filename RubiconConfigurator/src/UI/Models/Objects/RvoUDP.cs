/*
 * Represents the single UDP server settings record as a tree node. Building from a record first
 * runs the parent-only constructor, which sets the `NEW` state, then `Init`, which loads the
 * record and icon. The display name is registered in `AllDevicesNames` under a fixed constant
 * OR-ed with `ComplexID`.
 */
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using SolsaRio.Configurations;
using SolsaRio.Configurations.UDP;
using SolsaRio.Enums;

namespace RubiconConfigurator.UI.Models.Objects
{
    internal sealed class RvoUDP: RubiconVisualObject, IConfig, IGetCFG
    {
        public UDPServerSettings CFG
        {
            get => _cfg;
            set => SetProperty(ref _cfg, value);
        }
        private UDPServerSettings _cfg;

        /// <summary>
        /// Unlike a property with an expression body, this resource is looked up once, when the
        /// object is constructed.
        /// </summary>
        public override ContextMenu ContextMenu { get; } = (ContextMenu)System.Windows.Application.Current.Resources["UDPMenu"];

        public override Request Request => Request.GET_UDP_SETTINGS;

        public ushort FileID => 5664;

        public override string Name => Notifications.UdpServer;

        /// <summary>
        /// Still starts in the `NEW` state, because the state comes from the chained constructor.
        /// </summary>
        public RvoUDP(UDPServerSettings cfg, RvoPPK parent): this(parent)
        {
            Init(cfg);
            UpdateNameInDictionary();
        }

        public RvoUDP(RvoPPK parent) : base(parent, ObjectState.NEW)
        { }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            CFG = GetInitCFG<UDPServerSettings>(cfg);

            ImgUri = new Uri("..\\Images\\UdpServer.png", UriKind.Relative);
        }

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return new UDPServerSettings[] { CFG };
        }

        /// <summary>
        /// Replaces the record through the same `GetInitCFG` path that `Init` uses.
        /// </summary>
        public void Update(ConfigObjectBase cfg)
        {
            CFG = GetInitCFG<UDPServerSettings>(cfg);
        }

        internal override void UpdateNameInDictionary()
        {
            AllDevicesNames[0x1620000000000000ul | PPK.ComplexID] = Name;
        }
    }
}
