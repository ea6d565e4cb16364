/*
 * Presents a panel's areas as one tree node whose children are AreaVM objects, one per Area config
 * in Configs. The constructor builds the children from the loaded configs and registers the
 * add-TCO command with the shared SelectTCO command. CreateChild and OnRemoveChild keep Configs
 * and the children in step. Status calls go down to every child, and the TCO dialog's result is
 * spread over the areas it was chosen for.
 */
using SolsaRio.Enums;
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using ResourceLibrary.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Interfaces;
using RubiconConfigurator.UI.Statuses;
using SolsaRio.Configurations.Areas;
using SolsaRio.Extensions;
using RequestStructs;
using SolsaRio.SNIDs;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models
{
	/// <summary>
	/// Класс, для представления областей устройства
	/// </summary>
	internal sealed class AreasVM : RubiconVirtualObject<Area, AreaVM>, IStatus
	{
		private DelegateCommand _addTCO;
		private bool _assignIDAuto;

		public override FileIDS FileID => FileIDS.AREAS;

		public override bool CanDelete => false;

		public DelegateCommand AddTCOCommand => _addTCO ?? (_addTCO = new DelegateCommand(addTCO));

		public bool AssignIDAuto
		{
			get => _assignIDAuto;
			set => SetProperty(ref _assignIDAuto, value);
		}

		/// <summary>
		/// Finds a child by its area ID; gives null when no child has that ID, and the first one if
		/// several do.
		/// </summary>
		public AreaVM this[ushort id] =>
			InternalChildren.FirstOrDefault(a => a.CFG.AreaID == id);

		public override string Name { get; set; }

		public AreasVM(Guid ppkid) : base(ppkid)
		{
			init();

			ApplicationCommands.SelectTCO.RegisterCommand(AddTCOCommand);
		}

		protected override void OnUpdate()
		{
			foreach (var area in Configs) AddChild(new AreaVM(area, PPKId));
		}

		/// <summary>
		/// Builds new Area objects from Configs. Each gets a copy of the config data, its SNID
		/// rebuilt with serial number 0 and the same area ID, its name, and copies of its TCOs. The
		/// result is an IEnumerable&lt;Area&gt; returned as object.
		/// </summary>
		public object Clone()
		{
			var result = new List<Area>();
			foreach (var visObject in Configs)
			{
				var clone = visObject.CloneData();
				var area = new Area(clone)
				{
					ObjSNID = new SNID(0, visObject.AreaID),
					Name = visObject.Name
				};

				foreach (var tcO in visObject.TCOs)
				{
					var cloneTco = tcO.CloneData();
					// Keeps the TCO kind: an area link still points at the same area, a script
					// link is rebuilt with an empty second argument, and anything else becomes a
					// plain TCO.
					TCO tco = tcO switch
					{
						AreaLink link => new AreaLink(link.Area, cloneTco),
						ScriptLink _ => new ScriptLink(cloneTco, ""),
						_ => new TCO(cloneTco)
					};
					area.AddTCO(tco);
				}
				result.Add(area);
			}
			return result.AsEnumerable();
		}

		public void ShowStatuses(IEnumerable<RequestedStatus> statusesCollection)
		{
			// Materialised once, so every child walks the same list instead of re-enumerating the
			// caller's sequence.
			var list = statusesCollection.ToList();
			foreach (var child in InternalChildren)
				child.ShowStatuses(list);
		}

		public void ResetStatuses()
		{
			foreach (var child in InternalChildren)
				child.ResetStatuses();
		}

		public override void CreateChild()
		{
			// Only the low 12 bits are compared, so area ID 0x4005 counts as number 5, in line
			// with Area numbering from FIRST_AREA_ID.
			var ids = Configs.Select(a => a.AreaID & 0xfff);
			var id = AssignIDAuto ? ids.FindEmptyId() : DialogWindowService.ShowAreaIdDialog(ids); //Автоматическая генерация Id или окно ввода Id

			// A null id, from FindEmptyId or from the dialog, stops here, so nothing is added or
			// saved.
			if (!id.HasValue) 
				return;

			var newAreaVm = new AreaVM(id.Value, PPKId);
			Configs.Add(newAreaVm.CFG);
			AddChild(newAreaVm);
			ConfigManager.Save(PPKId, newAreaVm.CFG);
		}

		public void OnAreaDataChanged(AreaVM areaVm)
		{

		}

		protected override Task<IEnumerable<Area>> readChildrenConfigurations() => RubiconConnection.Read.Areas();

		protected override void OnRemoveChild(AreaVM child) => Configs.Remove(child.CFG);

		private void init()
		{
			Name = Notifications.Areas;
			Img = "Areas.png";
			ContextMenu = (ContextMenu)Application.Current.Resources["AreasMenu"];

			foreach (var area in Configs)
				AddChild(new AreaVM(area, PPKId));

			Utils.RefreshAreaLinkNames(InternalChildren);
		}

		private void onTCOWindowClosed(IDialogResult res)
		{
			if (res.Result != ButtonResult.OK)
				return;

			var tcoList = res.Parameters.GetValue<IEnumerable<TCOVM>>("TCO").ToList();
			// Each chosen TCO goes to the area it was checked for; the grouping also keeps TCOs
			// removed again in the dialog, so only those still in the list are added.
			var areaTCOs = res.Parameters.GetValue<Dictionary<AreaVM, List<TCOVM>>>("AreaTCOs");
			// Skipping TCOs that are already children of the area keeps a repeated choice from
			// adding the same TCO twice.
			foreach (var pair in areaTCOs)
				foreach (var tco in pair.Value.Where(t => tcoList.Contains(t) && !pair.Key.Children.Contains(t)))
					pair.Key.AddTCO(tco);
		}

		private void addTCO()
		{
			// With no areas there is nowhere to put TCOs, so the user is told to add one.
			// Otherwise the dialog allows picking for several areas and reports back to
			// onTCOWindowClosed.
			if(!InternalChildren.Any())
				MessageBox.Show("В устройстве нет ни одной области, для добавления ТС добавьте область", "Рубикон Конфигуратор", MessageBoxButton.OK,
					        MessageBoxImage.Exclamation);
			else TreeHelper.AddTCO(PPKId, onTCOWindowClosed, TCOSelectMode.MultiArea);
		}
	}
}
