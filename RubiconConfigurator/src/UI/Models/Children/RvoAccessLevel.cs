/*
 * Wraps one AccessLevel config as a tree node and exposes its rules as an observable list for
 * editing. The add and remove commands keep that list in step with CFG.AccessRules. Init fills the
 * list from CFG and names each rule after its matching area. It runs at construction if PPK.Areas
 * already exists, and otherwise later from PPK.OnInitChildren. Areas and TimeZones rebuild on
 * every read, keeping one fixed leading entry and appending the current items from PPK; selecting
 * the node raises their notifications so bound views re-read them.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Objects;
using Shared.Properties;
using SolsaRio.Configurations;
using SolsaRio.Configurations.AccessLevels;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.ConfigFiles;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using TimeZone = SolsaRio.Configurations.CalendarAndTimeZones.TimeZone;

namespace RubiconConfigurator.UI.Models.Children
{
	internal sealed class RvoAccessLevel : RubiconVisualObject, IConfig, IGetCFG
	{
		private static readonly Uri _defaultUri = new Uri("..\\Images\\AccessLevel.png", UriKind.Relative);
		/// <summary>
		/// Per-instance list whose first entry, with ID 0, is a fixed item kept ahead of the
		/// calendar's time zones on every read.
		/// </summary>
		private List<TimeZone> _timeZones = new List<TimeZone> { new TimeZone(0) { Name = "Всегда" } };
		/// <summary>
		/// Static, so shared by every access level; its fixed entry uses ID 16384, which equals
		/// 0x4000, the ID that addRule assigns and Init names specially.
		/// </summary>
		private static List<Area> _areas = new List<Area> { new Area(16384) { NameEditable = "Любая область" } };
		private DelegateCommand<Area> _areaChanged;
		private DelegateCommand _addRule;
		private DelegateCommand<AccessRule> _removeRule;

		public DelegateCommand<AccessRule> RemoveRuleCommand
		{
			get { return _removeRule ?? (_removeRule = new DelegateCommand<AccessRule>(removeRule)); }
		}

		public DelegateCommand AddRuleCommand
		{
			get { return _addRule ?? (_addRule = new DelegateCommand(addRule)); }
		}


		public DelegateCommand<Area> AreaChanged
		{
			get { return _areaChanged ?? (_areaChanged = new DelegateCommand<Area>(areaChanged)); }
		}



		public IEnumerable<Area> Areas
		{
			get
			{
				// Trimming back to the fixed first entry before appending stops repeated reads
				// from piling up duplicate areas; each read builds a new list.
				_areas = _areas.Take(1).ToList();
				_areas.AddRange(PPK.Areas.CFGs);
				return _areas;
			}
		}

		public ushort FileID => CFG.FullId;

		public IEnumerable<TimeZone> TimeZones
		{
			get
			{
				// Reading the time zones also clears the selected rule as a side effect.
				SelectedAccessRule = null;
				_timeZones = _timeZones.Take(1).ToList();
				_timeZones.AddRange(PPK.Calendar.GetChildren<RvoTimeZone>().Select(tz => tz.CFG));
				return _timeZones;
			}
		}

		private AccessRule _selectedAccessRule;
		public AccessRule SelectedAccessRule
		{
			get { return _selectedAccessRule; }
			set { SetProperty(ref _selectedAccessRule, value); }
		}


		private ObservableCollection<AccessRule> _alAccessRules;
		public ObservableCollection<AccessRule> ALAccessRules
		{
			get { return _alAccessRules ?? (_alAccessRules = new ObservableCollection<AccessRule>()); }
		}

		public override bool HasChildren => false;

		public override string Name
		{
			get => CFG?.Name;
			set
			{
				CFG.Name = value;
				RaisePropertyChanged();
				UpdateNameInDictionary();
			}
		}

		private AccessLevel _cfg;
		public AccessLevel CFG
		{
			get { return _cfg; }
			set { SetProperty(ref _cfg, value); }
		}

		/// <summary>
		/// The access level with ID 0 cannot be deleted; CanRemoveSelectedChild applies the same
		/// test.
		/// </summary>
		public override bool CanDelete => CFG.ID != 0;

		public override bool IsSelected
		{
			get => base.IsSelected;
			set
			{
				if (value)
				{
					// Raising these makes bindings re-read Areas and TimeZones, which rebuild from
					// the current PPK state, so selecting the node refreshes both lists.
					RaisePropertyChanged("TimeZones");
					RaisePropertyChanged("Areas");
				}
				base.IsSelected = value;
			}
		}

		public override Request Request => Request.CMD_GET_ACCESS_LEVEL;


		public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["AccessLevelMenu"];


		private RvoAccessLevel(RvoAccessLevels parent) : base(parent) { }

		public RvoAccessLevel(byte id, RvoAccessLevels parent) : this(new AccessLevel(id), parent)
		{
			CFG = new AccessLevel(id);
		}


		public RvoAccessLevel(AccessLevel al, RvoAccessLevels parent) : this(parent)
		{
			CFG = al;

			// Init reads PPK.Areas.CFGs, so while areas are not yet loaded it is deferred until
			// PPK raises OnInitChildren.
			if (PPK.Areas != null) Init();
			else PPK.OnInitChildren += PPK_OnInitChildren;

			UpdateNameInDictionary();
		}



		/// <summary>
		/// Adds to ALAccessRules without clearing it, which is why Update clears the list before
		/// calling Init.
		/// </summary>
		protected override void Init(ConfigObjectBase cfg = null)
		{
			var areas = PPK.Areas.CFGs.ToList();


			foreach (var rule in CFG.AccessRules)
			{
				// A rule with ID 0x4000 gets the fixed name; any other rule takes the name of the
				// area with the same AreaID, or null if none matches.
				var objName = rule.ID == 0x4000
					? "Любая область"
					: areas.Find(a => a.AreaID == rule.ID)?.Name;

				rule.ObjectName = objName;
				ALAccessRules.Add(rule);
			}


			ImgUri = _defaultUri;
		}

		private void PPK_OnInitChildren()
		{
			Init();
		}


		public override IEnumerable<ConfigObjectBase> GetConfigs()
		{
			return new ConfigObjectBase[] { CFG };
		}

		public void Update(ConfigObjectBase cfg)
		{
			CFG = cfg as AccessLevel;
			if (CFG == null) return;

			ALAccessRules.Clear();
			Init();
		}

		protected override bool OnDelete()
		{
			var isDeleted = true;
			// isDeleted starts true and only becomes false once the callback sees a result other
			// than Yes.
			DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteLocalPattern, Name), res =>
			{
				isDeleted = res.Result == ButtonResult.Yes;
			},
				MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
			return isDeleted;
		}

		internal override IFilepackable GetFile()
		{
			return new AccessLevelFile(CFG);
		}

		protected override bool CanRemoveSelectedChild()
		{
			return CFG.ID != 0;
		}

		internal override void UpdateNameInDictionary()
		{
			// Dictionary key puts ID + 0x6000 in the top 16 bits and ORs in PPK.ComplexID; for
			// example, ID 3 gives 0x6003 shifted left by 48, combined with the complex ID.
			AllDevicesNames[(CFG.ID + 0x6000ul) << 48 | PPK.ComplexID] = Name;
		}


		#region AccessRules

		/// <summary>
		/// A new rule starts with area ID 0x4000, is added to both the UI list and the config list,
		/// and becomes the selected rule.
		/// </summary>
		private void addRule()
		{
			var acRule = new AccessRule_Area { ID = 0x4000 };
			ALAccessRules.Add(acRule);
			CFG.AccessRules.Add(acRule);
			SelectedAccessRule = acRule;

			RaisedChanges();
		}

		private void removeRule(AccessRule accessRule)
		{
			if (accessRule == null) return;
			if (ALAccessRules.Contains(accessRule)) ALAccessRules.Remove(accessRule);

			// RaisedChanges runs only when the rule was actually present in the config's list.
			if (CFG.AccessRules.Contains(accessRule)) CFG.AccessRules.Remove(accessRule);
			else return;

			RaisedChanges();
		}

		private void areaChanged(Area area)
		{
			// Only the selected rule's display name changes here; its ID is left as it was.
			if (SelectedAccessRule == null || area == null) return;

			SelectedAccessRule.ObjectName = area.Name;

		}

		#endregion
	}
}
