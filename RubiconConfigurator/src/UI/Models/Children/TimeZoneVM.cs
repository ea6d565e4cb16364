/*
 * Presents one time zone configuration as a tree node with an editable list of time intervals.
 * TimeIntervals is a separate collection copied from CFG.TimeIntervals. Add and remove therefore
 * change both lists and then raise changes, and OnUpdate copies the list again. The name is kept
 * in the shared name table under a key derived from the zone number.
 */
using Prism.Commands;


using RubiconConfigurator.UI.Helpers;

using SolsaRio;
using SolsaRio.Configurations.CalendarAndTimeZones;
using SolsaRio.ConfigFiles;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;

using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;

using TimeZone = SolsaRio.Configurations.CalendarAndTimeZones.TimeZone;

namespace RubiconConfigurator.UI.Models.Children
{
    /// <summary>
    /// Модель представления "Часового пояса"
    /// </summary>
    sealed class TimeZoneVM : RubiconObject<TimeZone>
    {
        #region Fields
        private ObservableCollection<TimeInterval> _timeIntervals;
        private DelegateCommand _addTimeZone;
        private DelegateCommand<TimeInterval> _removeTimeInterval;
        #endregion
        #region Properties
        public override FileIDS FileID => (FileIDS)CFG.FileID;

        public ObservableCollection<TimeInterval> TimeIntervals { get => _timeIntervals; set => SetProperty(ref _timeIntervals, value); }
        public DelegateCommand AddTimeZoneCommand => _addTimeZone ?? (_addTimeZone = new DelegateCommand(addTimeZone));
        public DelegateCommand<TimeInterval> RemoveTimeZoneCommand => _removeTimeInterval ?? (_removeTimeInterval = new DelegateCommand<TimeInterval>(removeTimeZone));
        public override string Name
        {
            get { return CFG?.Name; }
            set
            {
                CFG.Name = value;
                RaisePropertyChanged();
                UpdateNameInDictionary();
            }
        }
        #endregion
        #region Constructors
        public TimeZoneVM(byte number, Guid ppkid) : this(new TimeZone(number), ppkid) { }
        public TimeZoneVM(TimeZone cfg, Guid ppkid) : base(cfg, ppkid)
        {
            init();
        }
        #endregion
        #region Methods
        private void init()
        {
            // A null configuration is replaced with an empty TimeZone, so the steps below have one
            // to read.
            if (CFG == null)
                CFG = new TimeZone();
            Img = "TimeZone.png";
            ContextMenu = (System.Windows.Controls.ContextMenu)System.Windows.Application.Current.Resources["TimeZoneMenu"];
            initTimeIntervalCollection();
            UpdateNameInDictionary();
        }

        /// <summary>
        /// Copies the configuration's items into a new collection, so the two lists share items but
        /// not membership; going through the setter raises PropertyChanged for bindings.
        /// </summary>
        private void initTimeIntervalCollection() => TimeIntervals = new ObservableCollection<TimeInterval>(CFG.TimeIntervals);
        private void addTimeZone()
        {
            // A new default interval is appended to the end of both lists.
            var timeInterval = new TimeInterval();
            TimeIntervals.Add(timeInterval);
            CFG.TimeIntervals.Add(timeInterval);
            RaiseChanges();
        }
        
        private void removeTimeZone(TimeInterval timeInterval)
        {
            // The same item is removed from both lists; an item not in the view list leaves it
            // unchanged.
            TimeIntervals.Remove(timeInterval);
            CFG.TimeIntervals.Remove(timeInterval);
            RaiseChanges();
        }

        protected override void OnUpdate() => initTimeIntervalCollection();
        protected override Task<ICmdResponce<TimeZone>> readConfiguration() => RubiconConnection.Read.OneTimeZone((FileIDS)CFG.FileID);
        public override IFilepackable GetFile() => new TimeZoneFile(CFG);
        public override void UpdateNameInDictionary()
        {
            // The key is built from Number rather than the file ID: Number 1 gives 25089, which is
            // shifted into bits 48 and up and ORed with the PPK complex ID.
            RubiconVisualObjectBase.AllDevicesNames[((ulong)CFG.Number + 25089 - 1) << 48 | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }
        #endregion
    }
}
