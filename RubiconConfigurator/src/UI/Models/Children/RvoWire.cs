/*
 * Presents one address wire's WireSettings as a tree node with an editable list of address units.
 * AUDevices is the UI copy; add, remove and search results write to both it and CFG.AUDevices, and
 * Apply copies AUDevices back into CFG before writing or returning configs. The search dialog
 * receives the connection, the known serial numbers and an HID chosen by the owner's type, and
 * units it reports that are not yet present get added. The wire number picks the request, the file
 * ID and the status SNID. Duplicate-address marking runs only when the changed control is bound to
 * Address.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RequestStructs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Converters;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.Base;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.UI.Models.Statuses;
using RubiconConfigurator.UI.Statuses;
using SolsaRio;
using SolsaRio.AUSettings;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRio.Utils;
using Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models.Children
{
	internal sealed class RvoWire : RubiconVisualObject, IConfig, IGetCFG, IStatus
	{
		private static readonly Uri _defaultUri = new Uri("..\\Images\\AddressWire.png", UriKind.Relative);

		private ObservableCollection<SNElement> _auDevices;
		private DelegateCommand _addAUCommand;
		private DelegateCommand _startFindCommand;
		private DelegateCommand<SNElement> _removeAU;
		private DelegateCommand<SNElement> _showSettingsCommand;
		private WireSettings _cfg;
		private SNElement _selectedAU;

		public StatusTrackerBase<RvoWire> StatusTracker { get; private set; }

		/// <summary>
		/// The owning device is the grandparent node; ContextMenu and startFind both rely on that.
		/// </summary>
		public RubiconVisualObject OwnerDevice => Parent.Parent;

		public override string Name => $"Шлейф {WireNumber}";

		/// <summary>
		/// Only wire 1 maps to the first request; any other number maps to the second.
		/// </summary>
		public override Request Request => WireNumber == 1 ? Request.CMD_GET_WIRE_CFG1 : Request.CMD_GET_WIRE_CFG2;

		public byte WireNumber => CFG.WireNumber;

		public DelegateCommand StartFindCommand
		{
			// ObservesProperty re-queries canStartFind whenever Connected changes, so the command
			// enables and disables with the connection.
			get { return _startFindCommand ?? (_startFindCommand = new DelegateCommand(startFind, canStartFind).ObservesProperty(() => Connected)); }
		}

		public DelegateCommand<SNElement> RemoveAUCommand
		{
			get { return _removeAU ?? (_removeAU = new DelegateCommand<SNElement>(removeAU)); }
		}

		public DelegateCommand<SNElement> ShowSettingsCommand
		{
			get { return _showSettingsCommand ?? (_showSettingsCommand = new DelegateCommand<SNElement>(showSettings)); }
		}

		public DelegateCommand AddAUCommand
		{
			get { return _addAUCommand ?? (_addAUCommand = new DelegateCommand(addAU)); }
		}

		public ObservableCollection<SNElement> AUDevices
		{
			get { return _auDevices; }
			set { SetProperty(ref _auDevices, value); }
		}

		public WireSettings CFG
		{
			get { return _cfg; }
			set { SetProperty(ref _cfg, value); }
		}

		public override ContextMenu ContextMenu
		{
			get
			{
				if (!(Parent.Parent is RvoKA2)) return (ContextMenu)Application.Current.Resources["BaseContextMenu"];

				var menu = (ContextMenu)Application.Current.Resources["KA2WireMenu"];
				// The menu is a shared application resource, so the items disabled here stay
				// disabled for everything that uses that resource.
				foreach (MenuItem item in menu.Items) item.IsEnabled = false;
				return menu;
			}
		}

		public SNElement SelectedAU
		{
			get { return _selectedAU; }
			set { SetProperty(ref _selectedAU, value); }
		}

		public RvoWire(byte wireNumber, RubiconVisualObject parent) : base(parent)
		{
			Init();
			// Setting the number after Init overrides whatever wire number the supplied config
			// carried.
			CFG.WireNumber = wireNumber;
		}

		public RvoWire(byte wireNumber, WireSettings cfg, RubiconVisualObject parent) : base(parent)
		{
			Init(cfg);
			CFG.WireNumber = wireNumber;
		}

		protected override void Init(ConfigObjectBase cfg = null)
		{
			// A null or non-WireSettings argument yields fresh default settings.
			CFG = (cfg as WireSettings) ?? new WireSettings();
			StatusTracker = new WireStatusTracker(this);


			ImgUri = _defaultUri;

			HasChildren = false;

			// The new collection holds the same element objects as CFG.AUDevices, so edits to one
			// element show in both.
			AUDevices = new ObservableCollection<SNElement>(CFG.AUDevices);
		}

		private void addAU()
		{
			// Adding is refused once the list already holds 256 or more units.
			if (AUDevices.Count > 255) return;

			// The new unit gets an address from FindEmptyId over the addresses already in use.
			var address = AUDevices.Select(a => a.Address).FindEmptyId();
			var auElement = new SNElement
			{
				Address = address,
				Description = "name",
				SerialNumber = 1,
				Type = AUType.AddressUnit
			};

			AUDevices.Add(auElement);
			CFG.AUDevices.Add(auElement);
		}

		private void removeAU(SNElement au)
		{
			if (AUDevices.Contains(au))
			{
				AUDevices.Remove(au);
				CFG.AUDevices.Remove(au);
			}
		}

		private bool canStartFind()
		{
			return Connected;
		}

		private void startFind()
		{
			var @params = new AUSearchingParams
			{
				Connection = GetParent<RvoPPK>().RubiconConnection.Device,
				ExistAUs = AUDevices.Select(au => au.SerialNumber),
				DeviceName = Parent.Parent.Name,
				WireNumber = WireNumber
			};
			switch (OwnerDevice)
			{
				case RvoPPK owner:
					// A PPK owner's serial number is cast to ushort, a KA2 owner uses its config
					// serial, and any other owner leaves HID unset.
					@params.HID = new HID(NetDevType.PPK_CLOUD_MAIN, (ushort)owner.SerialNumber);
					break;

				case RvoKA2 owner:
					@params.HID = new HID(NetDevType.KA2, owner.CFG.SerialNumber);
					break;

				default:
					break;
			}


			DialogWindowService.ShowFindAUSerialsDialog(@params, onFindDialogClosed);
		}

		private void showSettings(SNElement snElement)
		{
			if (snElement == null) return;

			DialogWindowService.ShowAddAUWireSettings(snElement.DeviceConfig, snElement.Type, res =>
			{
				if (res.Result != ButtonResult.OK) return;

				var cfg = res.Parameters.GetValue<AW2DeviceConfig>("AUSettings");

				snElement.DeviceConfig = cfg;
				RaisedChanges();
			});
		}

		private void onFindDialogClosed(IDialogResult res)
		{
			if (res.Result == ButtonResult.OK)
			{
				var newAUDevices = res.Parameters.GetValue<IEnumerable<SNIDElement>>("NewAUDevices").ToList();
				foreach (var newAUDevice in newAUDevices)
				{
					// A reported unit is skipped if one with the same serial and type already
					// exists; otherwise its address is derived from its SNID.
					if (!AUDevices.Any(au => au.SerialNumber == newAUDevice.SerialNumber && au.Type == newAUDevice.Type))
					{
						var auElement = new SNElement
						{
							Type = newAUDevice.Type,
							SerialNumber = newAUDevice.SerialNumber,
							Description = newAUDevice.AUName,
							Address = newAUDevice.Snid.ID.GetAddressFromSNID()
						};
						AUDevices.Add(auElement);
						CFG.AUDevices.Add(auElement);
					}
				}
				// RaisedChanges fires whenever the dialog returned any units, even if every one
				// was skipped as a duplicate.
				if (newAUDevices.Count() > 0) RaisedChanges();
			}
		}

		public void Update(ConfigObjectBase cfg)
		{
			// Replaces both CFG and the UI list, so unsaved edits to the previous AUDevices
			// collection are dropped.
			CFG = this.GetInitCFG<WireSettings>(cfg);
			AUDevices = new ObservableCollection<SNElement>(CFG.AUDevices);
		}

		public ushort FileID
		{
			// Wire 1 uses file ID 4609; every other wire number uses 4610.
			get => WireNumber == 1 ? (ushort)4609 : (ushort)4610;
		}


		internal override void WriteConfiguration()
		{
			// Apply runs first so the written configuration carries the current unit list.
			Apply();
			base.WriteConfiguration();
		}


		internal override void RaisedChanges(object property = null)
		{
			base.RaisedChanges(property);

			var propName = GetPropertyName(property as FrameworkElement);
			// The duplicate check runs only when the changed control's property name is exactly
			// "Address".
			if (string.IsNullOrEmpty(propName) || !(propName.Equals("Address"))) return;

			var doublers = SolsaRioUtils.GetDublicates(AUDevices).ToList();

			// When GetDublicates returns more than one unit, all of them are flagged; otherwise
			// every previously flagged unit is cleared.
			if (doublers.Count() > 1)
			{
				foreach (var d in doublers) d.IsDoubler = true;
			}
			else
			{
				foreach (var d in AUDevices.Where(au => au.IsDoubler)) d.IsDoubler = false;
			}

		}


		internal override void Apply()
		{
			CFG.Save();
			CFG.AUDevices = AUDevices.ToList();
		}

		public override IEnumerable<ConfigObjectBase> GetConfigs()
		{
			Apply();
			return new ConfigObjectBase[] { CFG };
		}

		internal override IFilepackable GetFile()
		{
			return new WireSettingsFile((int)WireNumber, this.CFG);
		}



		#region Statuses

		public void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection)
		{
			var statuses = statusesCollection.ToList();

			if (WireNumber == 1)
			{
				// Wire 1 looks for SNID ID 0xA000 and other wires for 0xB000, both requiring the
				// serial to equal PPK.ComplexID; with no match the status is left unchanged.
				var tmp = statuses.FirstOrDefault(s => s.ObjSNID.ID.Equals(0xA000) && PPK.ComplexID.Equals(s.ObjSNID.SerialNumber));
				if (tmp == null) return;

				StatusTracker.ErrorCode = tmp.ErrorCode;
				StatusTracker.Status = tmp.Status;
			}
			else
			{
				var tmp = statuses.FirstOrDefault(s => s.ObjSNID.ID.Equals(0xB000) && PPK.ComplexID.Equals(s.ObjSNID.SerialNumber));
				if (tmp == null) return;

				StatusTracker.ErrorCode = tmp.ErrorCode;
				StatusTracker.Status = tmp.Status;
			}

			// Raising ImgUri lets bindings re-read the icon after the status changes.
			RaisePropertyChanged("ImgUri");
		}

		public void ResetStatuses()
		{
			// Clears the status texts and restores the default icon; the StatusTracker values are
			// left as they are.
			StatusInfo = Hint = string.Empty;
			ImgUri = _defaultUri;
		}

		#endregion
	}
}
