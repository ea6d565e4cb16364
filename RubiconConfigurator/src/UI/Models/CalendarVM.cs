/*
 * Shows a device's calendar as a tree node whose children are time-zone view models. Children are
 * rebuilt from CFG.TimeZones on update, and OnAddChild copies each child's config into Configs.
 * Creating or removing a child keeps CFG.TimeZones, Configs and the child's saved file in step.
 * The node's save state comes only from whether any child is dirty.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ResourceLibrary.Utils;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Models.Children;
using SolsaRio;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Enums;
using SolsaRio.Interfaces;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class CalendarVM : RubiconObject<Calendar, SolsaRio.Configurations.CalendarAndTimeZones.TimeZone, TimeZoneVM>
    {
        #region Свойства
        public override FileIDS FileID => FileIDS.CALENDAR_FILE;
        public override bool CanDelete => false;
        #endregion
        #region .ctor
        public CalendarVM(Guid ppkid) : base(new RubiconObject<Calendar>(new Calendar(), ppkid), ppkid)
        {
            init();
        }
        #endregion;
        #region Методы
        private void init()
        {
            Name = Notifications.TimeAreas;
            Img = "calendar.png";
            ContextMenu = (System.Windows.Controls.ContextMenu)Application.Current.Resources["TimeZonesMenu"];
            // Guarantees a calendar object exists before CFG.TimeZones is touched by child
            // creation or removal.
            if (CFG == null)
                Update(new SolsaRio.Configurations.CalendarAndTimeZones.Calendar());
        }

        protected override Task<ICmdResponce<Calendar>> readConfiguration()
        {
            return RubiconConnection.Read.Calendar();
        }

        protected override void OnRemoveChild(TimeZoneVM child)
        {
            // Removal undoes all three places a time zone lives: the calendar list, Configs and
            // its stored file.
            CFG.TimeZones.Remove(child.CFG);
            Configs.Remove(child.CFG);
            ConfigManager.Delete(PPKId, child.CFG.FileID);
        }

        public override void CreateChild()
        {
            var ids = Configs.Select(ch => ch.Number);
            byte id = Helper.FindEmptyId(ids);
            var childVM = new TimeZoneVM(id, PPKId);
            // The config goes into CFG.TimeZones here; AddChild adds it to Configs through
            // OnAddChild, so this order leaves both lists holding it before it is saved.
            CFG.TimeZones.Add(childVM.CFG);
            AddChild(childVM);
            ConfigManager.Save(PPKId, childVM.CFG);
        }

        protected override void OnUpdate()
        {
            // Clearing first stops a repeated update from listing each time zone twice.
            ClearChildren();
            CFG.TimeZones.ForEach(tz => AddChild(new TimeZoneVM(tz, PPKId)));
        }

        protected override void OnAddChild(TimeZoneVM child)
        {
            base.OnAddChild(child);
            Configs.Add(child.CFG);
        }

        public override void ApplyChanges()
        {
            // Only children are checked: if one child out of three is dirty the state becomes
            // NOTSAVED, otherwise SAVED_WRITED.
            StateContext.ChangeState(Children.Any(c => c.StateContext.IsDirty) ? ObjectState.NOTSAVED : ObjectState.SAVED_WRITED);
        }

        public object Clone()
        {
            return new Calendar(Utils.CloneData(CFG));
        }

        public override IFilepackable GetFile()
        {
            return new SolsaRio.ConfigFiles.CalendarFile(CFG);
        }

        public override void UpdateNameInDictionary()
        {
            // The dictionary key ORs a fixed high-byte constant onto the device's complex ID.
            AllDevicesNames[0x6200000000000000UL | TreeHelper.GetPPKComplexID(PPKId)] = "Календарь";
        }
        #endregion
    }
}
