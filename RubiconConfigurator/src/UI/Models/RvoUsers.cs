/*
 * Keeps the user databases as a list of UserDB configs and shows each one as a user child node.
 * The constructor only stores the list and subscribes to the parent device's OnInitChildren event,
 * so the child nodes are built only when that event fires. addUser, RemoveChild and Update change
 * the list and the children together, which keeps CFGs matched to the tree.
 */
using Prism.Commands;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Users;
using SolsaRio.ConfigFiles;
using SolsaRio.Enums;
using SolsaRio.Enums.Flags.Constants;
using SolsaRio.Interfaces;
using Shared;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace RubiconConfigurator.UI.Models
{
	/// <summary>
	/// Представление объекта пользователей.
	/// </summary>
	internal class RvoUsers : RubiconVisualObject, IVirtConfig, IGetCFG
	{
		#region Fields

		private DelegateCommand _addUser;

		private List<UserDB> _cfgs;

		#endregion Fields



		#region Properties

		public override bool HasChildren => true;
		public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["UsersMenu"];
		public DelegateCommand AddUser => _addUser ?? (_addUser = new DelegateCommand(this.addUser));
		public IEnumerable<UserDB> CFGs => _cfgs;
		public override Request Request => Request.USERS_DBS;

		#endregion Properties



		#region Constructors

		public RvoUsers(RvoPPK parent)
			: this(new List<UserDB>(), parent) { }
		public RvoUsers(List<UserDB> cfg, RvoPPK parent)
			: base(parent, ObjectState.NEW) {
			// Until the parent raises this event, the node has its list but no child nodes.
			parent.OnInitChildren += ppk_OnInitChildren;
			_cfgs = cfg ?? new List<UserDB>();
		}

		#endregion Constructors



		#region Events

		private void ppk_OnInitChildren() {
			Init();
			// The stored list is passed back through InitCFGs, and the result replaces _cfgs
			// before the children are rebuilt.
			Update(_cfgs);
		}

		#endregion Events



		#region Methods

		protected sealed override void Init(ConfigObjectBase cfg = null) {
			ImgUri = new Uri("..\\Images\\Users.png", UriKind.Relative);
			Name = Notifications.UserDB;
		}

		internal void addUser() {
			var child = new RvoUser(Utils.FindEmptyId(CFGs.Select(u => u.Number)), this);
			_cfgs.Add(child.CFG);
			AddChild(child);
			// SaveToSD runs only after the config is in the list and the child is in the tree.
			SaveToSD();
		}

		internal override void RemoveChild(RubiconVisualObject child) {
			var c = child as RvoUser;
			// A child that is not a user node, or whose config is already gone from the list, is
			// only removed from the tree.
			if (c != null && _cfgs.Contains(c.CFG))
				_cfgs.Remove(c.CFG);
			base.RemoveChild(child);
		}

		public void Update(IEnumerable<ConfigObjectBase> cfgs) {
			ClearChilds();
			_cfgs = this.InitCFGs<UserDB>(cfgs).ToList();
			foreach (var child in CFGs)
				AddChild(new RvoUser(child, this));
		}

		public override IEnumerable<ConfigObjectBase> GetConfigs() {
			// The list is returned without a copy.
			return CFGs;
		}
		#endregion Methods
	}
}
