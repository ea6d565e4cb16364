/*
 * Presents one time zone of a calendar as a tree node whose time intervals can be added and
 * removed. TimeIntervals is a copy of CFG.TimeIntervals. Its CollectionChanged handler repeats
 * each add or remove on the CFG list and marks the node NOTSAVED, so the commands only touch the
 * displayed collection. Init and Update rebuild the copy whenever CFG is replaced, and the time
 * zone's Number sets its key in the shared name dictionary.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.Enums;
using SolsaRio.Interfaces;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using TimeZone = SolsaRio.Configurations.CalendarAndTimeZones.TimeZone;

namespace RubiconConfigurator.UI.Models.Children
{
    sealed class RvoTimeZone : RubiconVisualObject, IConfig, IGetCFG
    {
        private TimeZone _cfg;
        private ObservableCollection<TimeInterval> _timeIntervals;

        public ObservableCollection<TimeInterval> TimeIntervals { get => _timeIntervals; set => SetProperty(ref _timeIntervals, value); }

        private DelegateCommand _addTimeZone;
        public DelegateCommand AddTimeZoneCommand => _addTimeZone ?? (_addTimeZone = new DelegateCommand(addTimeZone));

        private DelegateCommand<TimeInterval> _removeTimeInterval;
        public DelegateCommand<TimeInterval> RemoveTimeZoneCommand => _removeTimeInterval ?? (_removeTimeInterval = new DelegateCommand<TimeInterval>(removeTimeZone));

        public ushort FileID => (ushort)CFG.FileID;
        public override bool CanDelete => true;
        public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["TimeZoneMenu"];

        public override string Name { get => CFG?.Name; set { CFG.Name = value; RaisePropertyChanged(nameof(Name)); UpdateNameInDictionary(); } }
        public TimeZone CFG { get => _cfg; set => SetProperty(ref _cfg, value); }
        public override Request Request => Request.RQ_CONFIG_SQ | Request.RQ_TIME_ZONES;

        public RvoTimeZone(byte number, RvoCalendar parent) : this(new TimeZone(number), parent) { }

        public RvoTimeZone(TimeZone timeZone, RvoCalendar parent) : base(parent, ObjectState.NEW)
        {
            // Init must run first because UpdateNameInDictionary reads CFG.
            Init(timeZone);
            UpdateNameInDictionary();
        }

        protected override void Init(ConfigObjectBase cfg = null)
        {
            ImgUri = new Uri(@"..\Images\TimeZone.png", UriKind.Relative);
            HasChildren = false;

            // A missing or non-TimeZone cfg falls back to a new TimeZone.
            CFG = cfg as TimeZone ?? new TimeZone();
            initTimeIntervalCollection();
        }

        private void initTimeIntervalCollection()
        {
            // The handler is attached only after the copy is filled, so the initial items are not
            // added to CFG a second time.
            TimeIntervals = new ObservableCollection<TimeInterval>(CFG.TimeIntervals);
            TimeIntervals.CollectionChanged += TimeIntervals_CollectionChanged;
        }

        private void TimeIntervals_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only the first new or old item is mirrored, which covers the single-item Add and
            // Remove the commands cause; other actions change no CFG data but still mark the node
            // NOTSAVED.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    CFG.TimeIntervals.Add(e.NewItems[0] as TimeInterval);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    CFG.TimeIntervals.Remove(e.OldItems[0] as TimeInterval);
                    break;
            }

            ChangeState(ObjectState.NOTSAVED);
        }

        private void addTimeZone() => TimeIntervals.Add(new TimeInterval());

        private void removeTimeZone(TimeInterval timeInterval) => TimeIntervals.Remove(timeInterval);

        public void Update(ConfigObjectBase cfg)
        {
            // A new collection is built and assigned through SetProperty, so bindings switch to
            // it.
            CFG = cfg as TimeZone;
            initTimeIntervalCollection();
        }

        protected override bool OnDelete()
        {
            bool result = true;
            DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteLocalPattern, Name), (res) =>
            {
                result = res.Result == ButtonResult.Yes;
            }, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            return result;
        }

        internal override IFilepackable GetFile() => new TimeZoneFile(CFG);

        public override IEnumerable<ConfigObjectBase> GetConfigs() =>
            new ConfigObjectBase[] { CFG };

        internal override void UpdateNameInDictionary() =>
            AllDevicesNames[(ulong)(CFG.Number + 0x6201 - 1) << 48 | PPK.ComplexID] = Name;
    }
}
