/*
 * RvoArea turns one Area configuration into a node of the configurator tree and keeps its child
 * RvoTCO nodes in step with the Area's TCO list. Init (from the constructors) and Update both
 * build one child per TCO, and fill in AU types for addressable analog TCOs from the matching
 * wire's device list. The dialog callbacks and AddTCO append to CFG.TCOs and to Children together,
 * because GetFile packs the TCOs from Children while the counts read CFG.TCOs. Extra data
 * (Description, AssignIDAuto) lives in AdditionalParamsManager, keyed by the full AreaID. Status
 * display and device commands go through PPK.
 */
using Prism.Commands;
using Prism.Services.Dialogs;

using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Helpers.Extentions;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects.SU;
using RubiconConfigurator.UI.Models.Statuses;
using RubiconConfigurator.UI.Statuses;

using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRio.SNIDs;

using Shared.Properties;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models.Children
{
	/// <summary>
	/// Tree node for a single area. CFG holds its configuration, and every child is an RvoTCO that
	/// wraps one entry of CFG.TCOs.
	/// </summary>
	internal sealed class RvoArea : RubiconVisualObject, IConfig, IGetCFG, IStatus
	{
		/// <summary>
		/// Версия конфигурационного файла шлейфа
		/// </summary>
		private const byte AREA_VERSION = 2;
		/// <summary>
		/// FileID конфигурационного файла шлейфа
		/// </summary>
		private const ushort AREA_FILEID = 0x4000;

		/// <summary>
		/// Image shown by default; Init sets it and ResetStatuses restores it.
		/// </summary>
		private static readonly Uri _defaultUri = new Uri(@"..\Images\AreaDefault.png", UriKind.Relative);
		private Area _cfg;

		private DelegateCommand _showAddTCODialog;
		private DelegateCommand<string> _addTCO;
		private bool _assignIDAuto;
		private DelegateCommand<Area> _areaLinkDoubleClickCommand;

		/// <summary>
		/// Areas in PPK that this area references through AreaLink entries. Intersect keeps PPK's
		/// order and drops duplicates, so a link counts only if its Area equals an item in
		/// PPK.Areas.CFGs.
		/// </summary>
		public IEnumerable<Area> ChildAreaLinks => 
			PPK.Areas.CFGs.Intersect(CFG.TCOs.OfType<AreaLink>().Select(al => al.Area).ToList());

		/// <summary>
		/// Other areas that hold a TCO whose ID equals this area's full AreaID, including the
		/// 0x4000 offset.
		/// </summary>
		public IEnumerable<Area> ParentsLinkAreas =>
			PPK.Areas.CFGs.Except(new[] { CFG })
				.Where(a => a.TCOs.Exists(t => t.ID == CFG.AreaID));

		/// <summary>
		/// Отслеживает статусы элементов шлейфа и определяет статус шлейфа исходя из того, какие статусы были отосланы
		/// </summary>
		public StatusTrackerBase<RvoArea> StatusTracker { get; set; }

		/// <summary>
		/// The command is created on first access and reused after that; the other command
		/// properties work the same way.
		/// </summary>
		public DelegateCommand<Area> AreaLinkDoubleClickCommand =>
			_areaLinkDoubleClickCommand ?? (_areaLinkDoubleClickCommand = new DelegateCommand<Area>(childLinkDoubleClick));

		/// <summary>
		/// Counts every entry, including area and script links.
		/// </summary>
		public int TCOCount => CFG.TCOs.Count;

		public int ScriptsCount => CFG.TCOs.Count(t => t is ScriptLink);

		/// <summary>
		/// Описание шлейфа
		/// </summary>
		public string Description
		{
			// Stored outside the configuration and keyed by the full AreaID, so a value saved
			// before AreaID changes stays under the old key.
			get => (string) AdditionalParamsManager.GetParam(CFG.AreaID, "Description");
			set => AdditionalParamsManager.SaveParam(CFG.AreaID, value, "Description");
		}

		/// <summary>
		/// Получить FileID шлейфа
		/// </summary>
		public ushort FileID => CFG.AreaID;

		/// <summary>
		/// Находится ли обьект в состоянии, когда его можно удалить?
		/// В случае с шлейфами - всегда
		/// </summary>
		public override bool CanDelete => true;

		/// <summary>
		/// Команда для отправки шлейфу запроса на выполнение команды
		/// </summary>
		public DelegateCommand<string> SendCommand =>
			_executeAreaCommand ?? (_executeAreaCommand = new DelegateCommand<string>(sendCommand));

		public DelegateCommand ShowAddTCODialog =>
			_showAddTCODialog ?? (_showAddTCODialog = new DelegateCommand(showAddTCODialog));

		public DelegateCommand<string> AddTCOCommand =>
			_addTCO ?? (_addTCO = new DelegateCommand<string>(addTCO));

		/// <summary>
		/// Адрес шлейфа
		/// </summary>
		public ushort AreaID
		{
			// The getter strips the offset and the setter adds it back. For example, CFG.AreaID
			// 0x4005 reads as 5, and setting 5 stores 0x4005. A value of 0x1000 would store
			// 0x5000, which then reads back as 0.
			get => (ushort) (CFG.AreaID & 0xFFF);
			set
			{
				CFG.AreaID = (ushort) (value + 0x4000);
				RaisePropertyChanged(nameof(AreaID));
			}
		}

		/// <summary>
		/// Автоматически задавать шлейфу ID
		/// </summary>
		public bool AssignIDAuto
		{
			get
			{
				// A missing parameter reads as false.
				object val = AdditionalParamsManager.GetParam(CFG.AreaID, nameof(AssignIDAuto));
				return val != null && (bool) val;
			}
			set
			{
				AdditionalParamsManager.SaveParam(CFG.AreaID, value, nameof(AssignIDAuto));
				// SetProperty is used for change notification only; the getter never reads
				// _assignIDAuto.
				SetProperty(ref _assignIDAuto, value);
			}
		}

		/// <inheritdoc cref="RubiconVisualObject.Name"/>
		public override string Name
		{
			get => CFG?.Name;
			set
			{
				// The setter writes NameEditable but the getter reads Name. UpdateNameInDictionary
				// runs afterwards so the shared name table gets the new value.
				CFG.NameEditable = value;
				RaisePropertyChanged(nameof(Name));
				UpdateNameInDictionary();
			}
		}

		public override ContextMenu ContextMenu => (ContextMenu) Application.Current.Resources["AreaMenu"];

		/// <summary>
		/// Конфигурация шлейфа
		/// </summary>
		public Area CFG
		{
			get => _cfg;
			set => SetProperty(ref _cfg, value);
		}

		public override Request Request => Request.REQ_AREA;

		/// <summary>
		/// Создание шлейфа
		/// </summary>
		/// <param name="areaId">ID шлейфа</param>
		/// <param name="parent">Родительский обьект</param>
		public RvoArea(int areaId, RubiconVisualObject parent)
			: this(new Area((ushort) (areaId + 0x4000)), parent) { }

		/// <inheritdoc cref="RubiconVisualObject()"/>
		public RvoArea(Area cfg, RubiconVisualObject parent)
			: base(parent, ObjectState.NEW)
		{
			// Init has to run first, because UpdateNameInDictionary reads CFG.AreaID and Name, and
			// both depend on CFG.
			Init(cfg);
			UpdateNameInDictionary();
		}

		/// <summary>
		/// Возвращает дочерний ТКО из шлейфа по ID TCO. Если нет, возвращает <c>null</c>.
		/// </summary>
		/// <param name="id">ID ТКО</param>
		public RvoTCO this[ushort id]
		{
			get
			{
				List<RvoTCO> result = GetChildren<RvoTCO>().ToList();
				// Returns null when no child has the ID; when IDs repeat, the first match wins.
				return !result.Select(t => t.CFG.ID).Contains(id) ? null : result.First(c => c.CFG.ID == id);
			}
		}

		/// <inheritdoc cref="RubiconVisualObject.Init"/>
		protected override void Init(ConfigObjectBase cfg = null)
		{
			// With a null cfg nothing is set up: no CFG, no tracker and no children.
			if (cfg == null)
				return;

			StatusTracker = new AreaStatusTrackerBase(this);

			ImgUri = _defaultUri;
			// cfg must be an Area, because the loop below reads CFG.TCOs.
			CFG = cfg as Area;
			HasChildren = true;
			AllowMultiSelect = true;

			foreach (var tco in CFG.TCOs)
			{
				// For addressable analog TCOs, the line number from the ID selects a wire. The
				// device at the TCO's address on that wire then supplies AUType.
				if (tco.ID.IsAddrAnalogTCO())
				{
					byte line = tco.ID.AddrGetLineNumber();
					WireSettings wire = null;
					switch (tco.DeviceID.DeviceType)
					{
						case NetDevType.KAC1:
							// KAC1 wires come from PPK's address-wire branch and are matched on
							// the wire configuration's WireNumber.
							wire = PPK.AddressWires.GetChildren<RvoWire>().FirstOrDefault(w => w.CFG.WireNumber == line)?.CFG;
							break;
						case NetDevType.KA2:
							// Without an RS485 branch there is no KA2 wire to look up; the TCO
							// keeps its AU type and is still added.
							if (PPK.RS485 == null)
								break;

							// KA2 wires belong to the RvoKA2 whose ComplexID matches the TCO's
							// device ID.
							var ka2 = PPK.RS485.GetChildren<RvoKA2>()?.FirstOrDefault(su => su.CFG.ID.ComplexID == tco.DeviceID.ComplexID);
							if (ka2 != null)
								wire = ka2.GetChildren<RvoWire>().FirstOrDefault(w => w.WireNumber == line)?.CFG;
							break;
					}

					if (wire != null)
					{
						byte addr = tco.ID.GetAddressFromSNID();
						// When several devices share the address, the first one supplies the type.
						SNElement elem = wire.AUDevices.FirstOrDefault(a => a.Address == addr);
						if (elem != null)
							tco.AUType = elem.Type;
					}
				}
				// A child node is added for every TCO, whether or not a wire or device was found.
				AddChild(new RvoTCO(tco, this));

			}

			RaisePropertyChanged(nameof(TCOCount));
			RaisePropertyChanged(nameof(ScriptsCount));
		}

		protected override object GetValueFromCFG(string propName) => CFG.GetType().GetProperty(propName)?.GetValue(CFG);

		protected override bool OnDelete()
		{
			bool result = true;
			// result starts as true, and the dialog callback overwrites it. The check below reads
			// it after ShowConfirmDialog returns.
			DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteLocalPattern, Name), res => result = res.Result == ButtonResult.Yes,
													System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Warning);
			if (!result)
				return result;
			// Nested RvoArea children are removed from the SD card before this area itself.
			foreach (var area in GetChildren<RvoArea>())
				PPK.DeleteCfgFromSd(area);

			PPK.DeleteCfgFromSd(this);
			AdditionalParamsManager.DeleteParam(CFG.AreaID, "Description");
			return result;
		}

		/// <summary>
		/// Добавить ТКО к этому шлейфу (логическому обьекту и конфигурации)
		/// </summary>
		/// <param name="tco">ТКО</param>
		internal void AddTCO(RvoTCO tco)
		{
			// The configuration and the node are updated together. Skipping either step would put
			// the counts (read from CFG.TCOs) out of step with GetFile (read from Children).
			CFG.TCOs.Add(tco.CFG);
			AddChild(tco);

			RaisePropertyChanged(nameof(TCOCount));
			RaisePropertyChanged(nameof(ScriptsCount));

			RaisedChanges();
		}

		internal override void RemoveChild(RubiconVisualObject child)
		{
			// The configuration entry is removed only when it is present; the node is always
			// removed.
			if (child is RvoTCO slaveTCO && CFG.TCOs.Contains(slaveTCO.CFG))
				CFG.TCOs.Remove(slaveTCO.CFG);
			base.RemoveChild(child);

			RaisedChanges();
		}

		private void showAddTCODialog()
		{
			// Collects every device, area and TCO configuration for the dialog; onTCOWindowClosed
			// receives the result.
			List<RvoSU> devices = PPK.GetDevices();
			IEnumerable<RvoArea> areas = PPK.Areas.GetChildren<RvoArea>();
			IEnumerable<TCO> tcoConfigs = PPK.Areas.GetAllTCOConfigs();

			DialogWindowService.ShowAddTcoWindow(areas, devices, tcoConfigs, onTCOWindowClosed);
		}

		private void onTCOWindowClosed(IDialogResult res)
		{
			if (res.Result != ButtonResult.OK)
				return;

			var tcos = res.Parameters.GetValue<IEnumerable<RvoTCO>>("TCO");
			foreach (var tco in tcos)
			{
				// Nodes the area already holds, by Contains equality, are skipped so no TCO is
				// added twice.
				if (!GetChildren<RvoTCO>().Contains(tco))
					AddTCO(tco);
			}

			PPK.CommonSettings.Readers = null;
		}

		private void addTCO(string prm)
		{
			// The parameter "area" offers every other area as a link. Any other non-null value
			// offers the scripts whose FileID is not already a child TCO ID.
			if (prm == null)
				return;

			switch (prm)
			{
				case "area":
					DialogWindowService.ShowAddAreaDialog(PPK.Areas.CFGs.Except(new[] { CFG }), onAddTCODialogClosed);
					break;
				default:
					var existScripts = GetChildren<RvoTCO>().Select(t => t.CFG.ID);
					DialogWindowService.ShowAddAreaDialog(PPK.Scripts.CFGs.Where(s => !existScripts.Contains(s.FileID)), onAddTCODialogClosed);
					break;
			}
		}

		/// <summary>
		/// Pushes pending edits from every child down into its configuration.
		/// </summary>
		internal override void Apply()
		{
			foreach (var child in Children)
				child.Apply();
		}

		/// <inheritdoc cref="RubiconVisualObject.GetFile()"/>
		internal override IFilepackable GetFile() =>
			new AreaFile(CFG, Children.OfType<RvoTCO>().Select(t => t.CFG).ToList());

		public override object Clone() => null;

		#region Process Response

		private void onAddTCODialogClosed(IDialogResult res)
		{
			if (res.Result != ButtonResult.OK)
				return;

			if (res.Parameters.ContainsKey("Areas"))
			{
				foreach (ushort areaID in res.Parameters.GetValue<IEnumerable<ushort>>("Areas"))
				{
					// The link's SNID is built from the link data, with a serial number made from
					// a KAC1 HID over PPK.SerialNumber cut to 16 bits.
					AreaLink area = new AreaLink(PPK.Areas[areaID].CFG);
					area.ObjSNID = new SNID(area.GetData(), 0)
						{ SerialNumber = new HID(NetDevType.KAC1, (ushort) PPK.SerialNumber).ComplexID };
					CFG.TCOs.Add(area);
					AddChild(new RvoTCO(area, this));
				}
				// Only TCOCount is raised here; the script branch raises ScriptsCount.
				RaisePropertyChanged(nameof(TCOCount));
			}
			else if (res.Parameters.ContainsKey("Scripts"))
			{
				foreach (ushort scriptID in res.Parameters.GetValue<IEnumerable<ushort>>("Scripts"))
				{
					// Script IDs that no longer resolve in PPK.Scripts are skipped.
					Script script = PPK.Scripts[scriptID]?.CFG;
					if (script == null)
						continue;

					ScriptLink script1 = new ScriptLink(script.FileID, new HID(NetDevType.KAC1, (ushort) PPK.SerialNumber).ComplexID, "");
					CFG.TCOs.Add(script1);
					AddChild(new RvoTCO(script1, this));
				}
				RaisePropertyChanged(nameof(ScriptsCount));
			}

			RaisedChanges();
		}

		#endregion

		/// <inheritdoc cref="IConfig.Update(ConfigObjectBase)"/>
		public void Update(ConfigObjectBase cfg)
		{
			// Rebuilds every child from scratch from the new configuration, so any existing child
			// nodes are discarded.
			ClearChilds();

			CFG = cfg as Area;

			foreach (var tco in CFG.TCOs)
			{
				switch (tco)
				{
					case AreaLink pm:
						// Each link is re-pointed at the area instance with the same AreaID held
						// by the parent RvoAreas. This lets ChildAreaLinks find it through
						// Intersect.
						var area = GetParent<RvoAreas>().CFGs.FirstOrDefault(a => a.AreaID == pm.Area.AreaID);
						if (area != null)
							pm.Area = area;

						AddChild(new RvoTCO(pm, this));
						break;
					case ScriptLink script:
						AddChild(new RvoTCO(script, this));
						break;
					default:
						if (tco.ID.IsAddrAnalogTCO())
						{
							byte line = tco.ID.AddrGetLineNumber();
							WireSettings wire = null;
							switch (tco.DeviceID.DeviceType)
							{
								case NetDevType.KAC1:
									// Unlike Init, this branch matches on the RvoWire node's
									// WireNumber instead of its CFG's.
									wire = PPK.AddressWires.GetChildren<RvoWire>().FirstOrDefault(w => w.WireNumber == line)?.CFG;
									break;
								case NetDevType.KA2:
									// Without an RS485 branch there is no KA2 wire to look up; the
									// TCO keeps its AU type and is still added.
									if (PPK.RS485 == null)
										break;

									var ka2 = PPK.RS485.GetChildren<RvoKA2>()?.FirstOrDefault(su => su.CFG.ID.ComplexID == tco.DeviceID.ComplexID);
									if (ka2 != null)
										wire = ka2.GetChildren<RvoWire>().FirstOrDefault(w => w.WireNumber == line)?.CFG;
									break;
							}

							if (wire != null)
							{
								byte addr = tco.ID.GetAddressFromSNID();
								SNElement elem = wire.AUDevices.FirstOrDefault(a => a.Address == addr);
								if (elem != null)
									tco.AUType = elem.Type;
							}
						}

						// Non-link TCOs get the same AU-type lookup that Init performs.
						AddChild(new RvoTCO(tco, this));
						break;
				}
			}

			RaisePropertyChanged(nameof(TCOCount));
			RaisePropertyChanged(nameof(ScriptsCount));
		}

		/// <inheritdoc cref="IConfig.GetConfigs()"/>
		public override IEnumerable<ConfigObjectBase> GetConfigs()
		{
			// Apply runs first so the returned CFG carries the children's latest edits.
			Apply();
			return new List<ConfigObjectBase> { CFG };
		}

		/// <summary>
		/// The key puts the full AreaID in the top 16 bits and ORs in PPK.ComplexID. For example,
		/// AreaID 0x4005 gives 0x4005000000000000 | ComplexID, and the two stay separate only while
		/// ComplexID fits in 48 bits.
		/// </summary>
		internal override void UpdateNameInDictionary() => AllDevicesNames[((ulong) CFG.AreaID << 48) | PPK.ComplexID] = Name;

		private void childLinkDoubleClick(Area area)
		{
			if (area == null)
				return;

			// The target area is looked up by its full AreaID and selected in the tree when found.
			RvoArea childArea = PPK.Areas[area.AreaID];
			if (childArea != null)
				childArea.IsSelected = true;
		}

		private DelegateCommand<string> _executeAreaCommand;

		/// <summary>
		/// Отображает статусы элементов шлейфа, а также этого шлейфа
		/// </summary>
		/// <param name="statusesCollection">Список запрошенных статусов</param>
		public void ShowStatuses(IEnumerable<RequestStructs.RequestedStatus> statusesCollection)
		{
			var stts = statusesCollection.ToList();
			// The area's own status is an entry with AreaSNID.ID 0 and ObjSNID.ID equal to the
			// full AreaID. If several match, the last one wins, because each assignment overwrites
			// the previous one.
			foreach (var status in stts
				.Where(s => s.AreaSNID.ID == 0 && s.ObjSNID.ID == CFG.AreaID))
				StatusTracker.Status = status.Status;
			// Each child receives the whole list and picks out its own entries.
			foreach (var child in Children.OfType<RvoTCO>())
				child.ShowStatuses(stts);
		}

		public void ResetStatuses()
		{
			// Clears the text and image only; StatusTracker keeps its last value.
			StatusInfo = Hint = string.Empty;
			ImgUri = _defaultUri;
			foreach (RvoTCO child in Children.OfType<RvoTCO>())
				child.ResetStatuses();
		}

		private void sendCommand(string cmd)
		{
			// Unrecognised command strings leave code at 0, so nothing is sent.
			CMDCODE code = 0;
			switch (cmd)
			{
				case "Reset":
					code = CMDCODE.CMD_RESET;
					break;
				case "Arm":
					code = CMDCODE.CMD_POST;
					break;
				case "Disarm":
					code = CMDCODE.CMD_UNPOST;
					break;
				case "Bypass":
					code = CMDCODE.CMD_UNIT;
					break;
				case "Onduty":
					code = CMDCODE.CMD_UNIT2;
					break;
			}

			if (code != 0)
			{
				// The serial number is stamped with PPK's ComplexID before the configuration is
				// sent as the command's target.
				CFG.ObjSNID.SerialNumber = PPK.ComplexID;
				PPK.RubiconConnection.Device.SendCommand(CFG, 0, code);
			}
		}
	}
}
