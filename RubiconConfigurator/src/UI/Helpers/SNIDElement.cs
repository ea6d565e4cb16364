/*
 * A bindable, selectable list entry for one SNID that works out the device type, display name and
 * serial number once, in the constructor. Only IsSelected raises change notifications; the other
 * properties are plain.
 */
using System;
using System.Text;
using Prism.Interactivity.InteractionRequest;
using Prism.Mvvm;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Objects.Children;
using SolsaRio;
using SolsaRio.Configurations.Areas;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.SNIDs;
using SolsaRio.Utils;

namespace RubiconConfigurator.UI.Helpers
{
    public class SNIDElement : BindableBase
    {
        private bool _isSelected;

        public SNID Snid { get; set; }
        public AUType Type { get; set; }
        public string AUName { get; private set; }
        public uint SerialNumber { get; private set; }

        public bool IsSelected
        {
            get => _isSelected;
            set { SetProperty(ref _isSelected, value); }
        }

        public SNIDElement(SNID snid, bool isSelected = false)
        {
            IsSelected = isSelected;
            // Snid must be set before init runs, since init reads it; assigning Snid later does
            // not recompute Type, AUName or SerialNumber.
            Snid = snid;
            init();

        }

        private void init()
        {
            var tco = new TCO { AUType = SolsaRio.Utils.Utils.GetSisType(Snid.SerialNumber) };
            Type = tco.AUType;
            // A SNID with a non-zero address gets the TCO's own first name; otherwise the name
            // falls back to the type's string.
            if (Snid.ID.GetAddressFromSNID() != 0)
            {
                tco.ID = Snid.ID;
                AUName = tco.GetFirstName();
            }
            else
                AUName = tco.AUType.GetString();
            SerialNumber = SolsaRio.Utils.Utils.GetSerialNumber(Snid.SerialNumber);
        }

    }
}
