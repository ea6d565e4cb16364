using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Prism.Services.Dialogs;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers.Extensions;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.Children;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.AddressWires;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.RS485;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;
using SolsaRio.SNIDs;
using TimeZone = SolsaRio.Configurations.CalendarAndTimeZones.TimeZone;

namespace RubiconConfigurator.UI.Helpers
{
	/// <summary>
	/// Static registry of the loaded controllers, keyed by controller ID, plus the flat list of
	/// top-level objects the tree binds to. Both are shared process-wide and must be kept in step.
	/// </summary>
	internal static class TreeHelper
	{
		/// <summary>
		/// Many accessors below index this dictionary directly and throw KeyNotFoundException for
		/// an unknown ID; only the methods that check ContainsKey return an empty or null result
		/// instead.
		/// </summary>
		private static readonly Dictionary<Guid, PPKVM> _ppks = new Dictionary<Guid, PPKVM>();

		public static ObservableCollection<RubiconVisualObjectBase> RubiconObjects { get; } = new ObservableCollection<RubiconVisualObjectBase>();

		public static uint GetPPKComplexID(Guid ppkid)
			=> _ppks[ppkid].ComplexID;
		/// <summary>
		/// Replaces any entry with the same ID in the dictionary, but appends to RubiconObjects
		/// every time, so adding the same controller twice shows it twice in the tree.
		/// </summary>
		public static void Add(PPKVM ppk)
		{
			_ppks[ppk.ID] = ppk;
			RubiconObjects.Add(ppk);
		}

		/// <summary>
		/// This kind of device only goes into the visible list, so none of the controller lookups
		/// here can find it.
		/// </summary>
		public static void Add(KD2StdVM kd2)
		{
			RubiconObjects.Add(kd2);
		}

		public static string GetPPKName(Guid ppkid)
		{
			return _ppks.ContainsKey(ppkid) ? _ppks[ppkid].Name : string.Empty;
		}

		public static AreaVM GetArea(Guid ppkid, ushort areaid)
		{
			PPKVM ppk = _ppks[ppkid];
			return ppk.AreasVm.Children.FirstOrDefault(a => a.CFG.AreaID.Equals(areaid));
		}

		/// <summary>
		/// Only scripts have a free-ID lookup; any other file ID, or an unknown controller,
		/// gives null.
		/// </summary>
		public static ushort? GetEmptyID(Guid ppkid, FileIDS fileId)
		{
			if (!_ppks.ContainsKey(ppkid))
				return null;
			PPKVM ppk = _ppks[ppkid];
			switch (fileId)
			{
				case FileIDS.SCRIPTS:
					return ppk.Scripts.GetEmptyID();

				default:
					return null;
			}
		}

		public static void SetPPKPin(Guid ppkId, uint password)
		{
			if (_ppks.ContainsKey(ppkId))
			{
				_ppks[ppkId].CFG.RootPin = password;
			}
		}

		/// <summary>
		/// Collects the reader nodes from every area of the controller. An unknown controller
		/// gives an empty list rather than an exception.
		/// </summary>
		public static IEnumerable<ComboBoxItem<SNID>> GetReaders(Guid ppkid)
		{
			List<ComboBoxItem<SNID>> items = new List<ComboBoxItem<SNID>>();
			if (!_ppks.ContainsKey(ppkid))
				return items;
			PPKVM sourcePpk = _ppks[ppkid];
			List<Area> cfgs = sourcePpk.AreasVm.Configs;
			foreach (Area cfg in cfgs)
			{
				IEnumerable<TCO> readers = cfg.TCOs.Where(tco => tco.TCOType == TCOType.READER);
				foreach (TCO item in readers)
				{
					items.Add(new ComboBoxItem<SNID>(item.ObjSNID, item.ToString()));
				}
			}

			return items;
		}

		public static PPKVM GetPPK(Guid ppkid) => _ppks[ppkid];

		public static IEnumerable<NetDeviceVM> GetNetDevices(Guid ppkid)
		{
			List<NetDeviceVM> devices = new List<NetDeviceVM>();
			return !_ppks.ContainsKey(ppkid) ? devices : _ppks[ppkid].GetDevices();
		}

		public static IEnumerable<Area> GetAreasConfigs(Guid ppkid)
		{
			List<Area> areas = new List<Area>();
			return !_ppks.ContainsKey(ppkid) ? areas : _ppks[ppkid].AreasVm.Configs;
		}

		public static KA2VM GetKA2ByWireID(Guid ppkId, Guid wireId)
		{
			PPKVM ppk = _ppks[ppkId];
			return ppk.RS485.Children.OfType<KA2VM>().FirstOrDefault(ka => ka.ContainsChild(wireId));
		}

		/// <summary>
		/// Depth-first search for the object that directly holds the child with this ID; it returns
		/// the first match and null if none is found.
		/// </summary>
		private static RubiconObjectBase findParent(IEnumerable<RubiconObjectBase> items, Guid id)
		{
			foreach (RubiconObjectBase item in items.Where(i => i.HasChildren))
			{
				if (item.ContainsChild(id)) return item;
				// The null-conditional cast means an item that reports children but isn't
				// IChildren passes null on, and Where on null would throw.
				RubiconObjectBase finded = findParent((item as IChildren)?.Children, id);
				if (finded != null)
					return finded;
			}

			return null;
		}

		public static IEnumerable<AreaVM> GetAreas(Guid ppkId) => _ppks[ppkId].AreasVm.Children;

		/// <summary>
		/// The area holding a technical means; it is read, written and saved in that area's file.
		/// </summary>
		public static AreaVM GetAreaByTCOID(Guid ppkId, Guid tcoId) => GetAreas(ppkId).FirstOrDefault(a => a.ContainsChild(tcoId));

		public static Script GetScript(Guid ppkId, ushort scriptId)
		{
			PPKVM ppk = _ppks[ppkId];
			return ppk.Scripts.Configs.Find(s => s.ID.Equals(scriptId));
		}

		public static IEnumerable<Script> GetScriptsConfigs(Guid ppkId) => _ppks[ppkId].Scripts.Configs;

		public static IDeviceConnection GetConnection(Guid ppkId) => _ppks[ppkId].RubiconConnection;

		public static PPKVM GetPPKBySerialNumber(ushort sn)
		{
			return _ppks.Values.FirstOrDefault(p => p.SerialNumber.Equals(sn));
		}

		public static IEnumerable<NetDevice> GetNetDeviceConfigs(Guid ppkId) => _ppks[ppkId].RS485.Configs;

		public static PPKType GetPPKType(Guid ppkId) => _ppks[ppkId].Version;

		public static IDisposable SubscribeToPPK(Guid ppkId, RubiconVisualObjectBase deviceVm)
			=> _ppks[ppkId].Subscribe((IObserver<bool>)deviceVm);

		public static IEnumerable<TimeZone> GetTimeZoneConfigs(Guid ppkId)
		{
			PPKVM ppk = _ppks[ppkId];
			return ppk.CalendarVm.Configs;
		}

		public static IEnumerable<uint> GetPPKSerialNumbers() => _ppks.Values.Select(p => p.SerialNumber).ToList();

		public static IEnumerable<AccessLevel> GetAccessLevelsConfigs(Guid ppkId)
		{
			PPKVM ppk = _ppks[ppkId];
			return ppk.AccessLevelsVm.Configs;
		}

		/// <summary>
		/// Only the IButton and Wiegand reader types map to a stored reader; any other value gives
		/// null.
		/// </summary>
		public static SNID GetReaderSnid(Guid ppkId, ReaderType readerInterface)
		{
			PPKVM ppk = _ppks[ppkId];
			switch (readerInterface)
			{
				case ReaderType.IButton:
					return ppk.CommonSettingsVm.CFG.IButtonReader;
				case ReaderType.Wiegand:
					return ppk.CommonSettingsVm.CFG.WiegandReader;
			}

			return null;
		}

		public static IEnumerable<User> GetUserConfigs(Guid ppkid)
		{
			PPKVM ppk = _ppks[ppkid];
			return ppk.Users.Configs;
		}

		/// <summary>
		/// Only the IButton and Wiegand reader types have a stored reader; any other value stores
		/// nothing.
		/// </summary>
		public static void SetReader(Guid ppkId, ReaderType readerInterface, SNID elemReader)
		{
			PPKVM ppk = _ppks[ppkId];
			switch (readerInterface)
			{
				case ReaderType.IButton:
					ppk.CommonSettingsVm.CFG.IButtonReader = elemReader;
					break;
				case ReaderType.Wiegand:
					ppk.CommonSettingsVm.CFG.WiegandReader = elemReader;
					break;
			}
		}

		public static IEnumerable<AccessLevel> GetAccessLevels(Guid ppkId)
		{
			PPKVM ppk = _ppks[ppkId];
			return ppk.AccessLevelsVm.Configs;
		}

		/// <summary>
		/// Removes the object from whichever parent holds it; an ID that isn't found is ignored.
		/// </summary>
		public static void Remove(Guid ppkId, Guid id)
		{
			PPKVM ppk = _ppks[ppkId];
			RubiconObjectBase parent = findParent(ppk.Children, id);
			parent?.RemoveChild(id);
		}

		/// <summary>
		/// The parent of a node read alone from the panel takes the node's new config into its list.
		/// </summary>
		public static void ReplaceConfig(Guid ppkId, Guid id, ConfigObjectBase old, ConfigObjectBase cfg)
		{
			findParent(_ppks[ppkId].Children, id)?.ReplaceConfig(old, cfg);
		}

		public static IEnumerable<PPKVM> GetPPKs() => _ppks.Values;
		/// <summary>
		/// Every controller except the given one, for example as targets for copying.
		/// </summary>
		public static IEnumerable<PPKVM> GetPPKs(Guid ppkid)
		{
			return _ppks.Values.Where(ppk => !ppk.ID.Equals(ppkid));
		}

		/// <summary>
		/// Empties both collections together so the dictionary and the tree stay in step; the
		/// panels taken out close their open connections and stop handling EventService events.
		/// </summary>
		public static void Clear()
		{
			foreach (PPKVM ppk in _ppks.Values) ppk.LeaveTree();
			_ppks.Clear();
			RubiconObjects.Clear();
		}

		/// <summary>
		/// The script is added to the tree before its config is saved for the same controller.
		/// </summary>
		public static void AddScript(Guid ppkId, ScriptVM clone)
		{
			PPKVM ppk = _ppks[ppkId];
			ppk.Scripts.AddChild(clone);
			ConfigManager.Save(ppkId, clone.CFG);
		}

		public static RS485Settings GetRS485CFG(Guid ppkId)
		{
			PPKVM ppk = _ppks[ppkId];
			return ppk.RS485.CFG;
		}

		/// <summary>
		/// A wire on the panel (PPK) belongs to the controller itself, so the controller's HID is returned.
		/// A wire on a KA2 belongs to the KA2 that holds it, and gives null if no KA2 holds it.
		/// </summary>
		public static HID GetHID(Guid ppkid, RubiconVisualObjectBase selectedSu)
		{
			PPKVM ppk = _ppks[ppkid];

			if (selectedSu is NetDeviceVM netDevice)
				return netDevice.CFG.HID;
			if (selectedSu is WireVM wire)
			{
				switch (wire.ParentType)
				{
					case NetDevType.PPK:
						return ppk.IPCFG.HID;
					case NetDevType.KA2:
						NetDeviceVM parentDevice = ppk.RS485.Children.FirstOrDefault(ch => (ch as KA2VM)?.Children.Contains(wire) == true);
						return parentDevice?.CFG.HID;
				}
			}

			return null;
		}

		/// <summary>
		/// Removes from the tree first, while the dictionary entry is still there to look it up; an
		/// unknown ID throws. The panel taken out closes its open connection and stops handling
		/// EventService events.
		/// </summary>
		public static void Remove(Guid ppkId)
		{
			_ppks[ppkId].LeaveTree();
			RubiconObjects.Remove(_ppks[ppkId]);
			_ppks.Remove(ppkId);
		}

		public static void AddTCO(Guid ppkId, Action<IDialogResult> onTcoWindowClosed, TCOSelectMode tcoSelectMode)
		{
			DialogWindowService.ShowAddTcoWindow(ppkId, onTcoWindowClosed, tcoSelectMode);
		}

		/// <summary>
		/// Finds an addressable device by line and address. On the panel (PPK) only lines 1 and 2 are valid,
		/// but on a KA2 any line other than 1 means wire 2. An unknown device type or a KA2 not in the tree gives
		/// null.
		/// </summary>
		public static SNElement GetAU(Guid ppkId, HID deviceId, byte line, byte addr)
		{
			PPKVM ppk = _ppks[ppkId];
			WireSettings cfg = null;
			switch (deviceId.DeviceType)
			{
				case NetDevType.PPK:
					if (line == 1)
						cfg = ppk.AddressWiresVm.Wire1.CFG;
					else if (line == 2)
						cfg = ppk.AddressWiresVm.Wire2.CFG;
					break;
				case NetDevType.KA2:
					KA2VM ka2 = _ppks[ppkId].RS485.Children.OfType<KA2VM>().FirstOrDefault(d => d.CFG.HID.Equals(deviceId));
					if (ka2 != null)
						cfg = line == 1 ? ka2.AddressWires.Wire1.CFG : ka2.AddressWires.Wire2.CFG;
					break;
			}

			return cfg?.AUDevices.Find(a => a.Address == addr);
		}
	}
}
