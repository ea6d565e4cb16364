/*
 * Holds a device's user database as a virtual tree node with UserVM children. Users are read from
 * the connection and kept in Configs, and the whole collection is saved in one ConfigManager.Save
 * call. On update, each config gets its own UserVM subscribed to the device. Creating or removing
 * a user saves the full list at once.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Prism.Services.Dialogs;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using RubiconConfigurator.UI.Models.Objects;
using SolsaRio;
using SolsaRio.Configurations.Users;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using System.Collections.Generic;
using ResourceLibrary.Properties;

namespace RubiconConfigurator.UI.Models
{
    internal class UsersVM : RubiconVirtualObject<User, UserVM>
    {
        #region Свойства
        public override FileIDS FileID => FileIDS.USERDB_FILE;
        public override bool CanDelete => false;
        #endregion

        #region .ctor
        public UsersVM(System.Guid ppkid) : base(ppkid)
        {
            init();
        }
        #endregion

        #region Методы
        private void init()
        {
            Img = "Users.png";
            ContextMenu = (System.Windows.Controls.ContextMenu)Application.Current.Resources["UsersMenu"];
            Name = Notifications.UserDB;
        }

        public void UpdateUser(User user)
        {
            // Matches by Number and copies the incoming data into the existing config; if no user
            // has that number, nothing changes.
            var data = Configs.FirstOrDefault(c => c.Number.Equals(user.Number));
            data?.SetData(user.GetData());
        }

        protected override Task<IEnumerable<User>> readChildrenConfigurations()
        {
            return RubiconConnection.Read.Users();
        }

        protected override void OnUpdate()
        {
            var ppk = TreeHelper.GetPPK(PPKId);
            // Children go straight into InternalChildren instead of through AddChild, because
            // OnAddChild would append each config to Configs again while Configs is being
            // iterated.
            foreach (var child in Configs.Select(u => new UserVM(u, PPKId)))
            {
                // The returned unsubscriber is kept on the child so its subscription can be ended
                // later.
                child.UnSubscriber = ppk.Subscribe(child);
                InternalChildren.Add(child);
            }
        }

        public override void CreateChild()
        {
            ushort id = Helper.FindEmptyId(Configs.Select(u => u.Number));
            var childVM = new UserVM(id, PPKId);
            AddChild(childVM);
            Save();
        }

        protected override void OnAddChild(UserVM child)
        {
            base.OnAddChild(child);
            Configs.Add(child.CFG);
            // A new user inherits the node's current Connected value.
            child.Connected = Connected;
        }

        public override void Save(bool changeState = true)
        {
            // The changeState argument is not used; the whole Configs collection is saved every
            // time.
            ConfigManager.Save(PPKId, Configs);
        }
        internal void ClrearCfgs()
        {
            Configs.Clear();
        }

        protected override void OnRemoveChild(UserVM child)
        {
            Configs.Remove(child.CFG);
            Save();
        }
        #endregion
    }
}
