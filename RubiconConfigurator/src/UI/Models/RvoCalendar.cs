/*
 * Presents the device's calendar settings as a tree node whose children are time-zone nodes, one
 * per entry in the calendar's TimeZones list. The constructors and Update build these children
 * from that list, and CreateChild adds to the list and the tree together so the two stay in step.
 * GetConfigs and GetFile then read from the same Calendar object, so any zone in the list is
 * included in the exported configs and in the device file.
 */
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.RVOEx;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Properties;
using SolsaRio.Configurations;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.ConfigFiles;
using SolsaRio.Enums;
using SolsaRio.Enums.Flags.Constants;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Calendar = SolsaRio.Configurations.CalendarAndTimeZones.Calendar;

namespace RubiconConfigurator.UI.Models
{
	internal sealed class RvoCalendar : RubiconVisualObject, IConfig, IGetCFG
	{

		#region Fields

		private Calendar _cfg;

		#endregion Fields



		#region Properties

		public Calendar CFG { get => _cfg; set => SetProperty(ref _cfg, value); }

		/// <summary>
		/// ID файла зон времени и календаря.
		/// </summary>
		public ushort FileID => 25088;
		public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["TimeZonesMenu"];
		public override Request Request => Request.TIME_ZONES_CALENDAR;
		public override string Name => Shared.Properties.Notifications.TimeAreas;
		public override bool HasChildren => true;

		#endregion Properties



		#region Constructors

		public RvoCalendar(RvoPPK parent)
			: this(new Calendar(), parent) { }
		public RvoCalendar(Calendar cfg, RvoPPK parent)
			: base(parent, ObjectState.NEW) {
			// A null calendar is replaced by an empty one, so the loop below always has a list to
			// walk.
			CFG = cfg ?? new Calendar();
			UpdateNameInDictionary();

			ImgUri = new Uri("..\\Images\\TimeZone.png", UriKind.Relative);
			foreach (var child in CFG.TimeZones)
				AddChild(new RvoTimeZone(child, this));
		}

		#endregion Constructors



		#region Methods

		internal override void CreateChild() {
			// The new zone's number comes from FindEmptyId over the numbers of the existing zone
			// children, so it does not reuse one already in the tree.
			var child = new RvoTimeZone(Shared.Utils.FindEmptyId(GetChildren<RvoTimeZone>().Select(ch => ch.CFG.Number)), this);
			PPK.SaveToSd(child.CFG);
			// The zone's config must also go into CFG.TimeZones, because GetConfigs and GetFile
			// read that list and not the child nodes.
			CFG.TimeZones.Add(child.CFG);
			AddChild(child);
		}

		public void Update(ConfigObjectBase cfg) {
			ClearChilds();
			// Existing children are cleared first; if GetInitCFG yields null, the node is left
			// with no zones.
			CFG = this.GetInitCFG<Calendar>(cfg);
			if (CFG != null)
				foreach (var child in CFG.TimeZones)
					AddChild(new RvoTimeZone(child, this));
		}

		public override object Clone() {
			return new Calendar(Utils.CloneData(CFG));
		}

		public override IEnumerable<ConfigObjectBase> GetConfigs() {
			// The zones' configs come first and the calendar's own config is appended last.
			var cfgs = GetChildren<RvoTimeZone>().OfType<IConfig>().SelectMany(c => c.GetConfigs()).ToList();
			cfgs.Add(CFG);
			return cfgs;
		}

		internal override IFilepackable GetFile() {
			return new CalendarFile(CFG);
		}

		internal override void UpdateNameInDictionary() {
			// The tag is OR-ed with the device's ComplexID, so each device gets its own name
			// entry.
			AllDevicesNames[(ulong)DeviceProfilesTag.CALENDAR | PPK.ComplexID] = "Календарь";
		}
		#endregion Methods
	}
}
