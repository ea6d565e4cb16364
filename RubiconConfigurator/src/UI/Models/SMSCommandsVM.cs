/*
 * Turns a device's SMS command configuration into a bindable list of SmsCommandView rows, built
 * from CFG.Commands when the object is created and again on each update. Adding and editing open
 * the same properties dialog, with adding passing null. When the dialog returns OK, a command not
 * yet in CFG.Commands is appended to both CFG.Commands and SmsCommands. Removal deletes from both
 * lists. CFG.Commands and SmsCommands are kept matching by hand. ApplyChanges writes the command
 * data with SaveData before the base class records the change.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using Prism.Commands;
using Prism.Services.Dialogs;
using ResourceLibrary.Properties;
using RubiconConfigurator.UI.Helpers;
using SolsaRio;
using SolsaRio.Configurations.SMS;
using SolsaRio.Enums;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRioControls.Helpers;

namespace RubiconConfigurator.UI.Models
{
    internal sealed class SMSCommandsVM : RubiconObject<SMSCommands>
    {
        #region Свойства
        public override FileIDS FileID => FileIDS.SMS_FILE;
        public override bool CanDelete => false;

        #region SMSCommands
        private DelegateCommand _addSmsCommand;
        /// <summary>
        /// Each command object is created on first access and reused after that.
        /// </summary>
        public DelegateCommand AddSMSCommand => _addSmsCommand ?? (
                                                    _addSmsCommand = new DelegateCommand(addSmsCmd));
        private DelegateCommand<SmsCommandView> _editSMSCommand;
        public DelegateCommand<SmsCommandView> EditSMSCommand => _editSMSCommand ??
                                                                 (_editSMSCommand = new DelegateCommand<SmsCommandView>(editSMSCommand));
        private DelegateCommand<SmsCommandView> _removeSmsCommand;
        public DelegateCommand<SmsCommandView> RemoveSmsCommand => _removeSmsCommand ?? (
                                                                       _removeSmsCommand = new DelegateCommand<SmsCommandView>(removeSmsCommand));
        private ObservableCollection<SmsCommandView> _smsCommands;
        public ObservableCollection<SmsCommandView> SmsCommands
        {
            get => _smsCommands;
            set => SetProperty(ref _smsCommands, value);
        }
        #endregion
        #endregion

        #region .ctor
        public SMSCommandsVM(Guid ppkid) : base(new SMSCommands(), ppkid)
        {
            init();
        }
        #endregion
        #region Methods
        private void init()
        {
            if (CFG == null)
                CFG = new SMSCommands();
            Img = "Sms.png";
            ContextMenu = (System.Windows.Controls.ContextMenu)Application.Current.Resources["BaseContextMenu"];
            Name = Notifications.Sms;
            initSmsCommands();
        }

        private void initSmsCommands()
        {
            // LoadData runs before CFG.Commands is read, so the rows reflect the freshly loaded
            // data.
            CFG.LoadData();
            SmsCommands = new ObservableCollection<SmsCommandView>(
                CFG.Commands.Select(c =>
                {
                    SmsCommandView vm = new SmsCommandView
                    {
                        KeyWord = c.Pattern,
                        CommandName = c.EvCode.GetString(),
                        SmsCommand = c
                    };
                    // Area ID 0x4000 is not looked up in the tree; the row is labelled as any
                    // area, with no TC.
                    if (c.Area.ID.Equals((ushort)0x4000))
                    {
                        vm.AreaName = "Любая область";
                        vm.TcoName = "Нет";
                    }
                    else
                    {
                        var area = TreeHelper.GetArea(PPKId, c.Area.ID);
                        if (area == null)
                        {
                            // An area ID missing from the tree is shown in hex, so ID 26 appears
                            // with the suffix 1A.
                            vm.AreaName = string.Format("Неизвестная область{0:X}", c.Area.ID);
                            vm.TcoName = "Нет";
                        }
                        else
                        {
                            vm.AreaName = area.Name;
                            // The TC name is found by matching the command's TC ID among the
                            // area's children; if none matches, the row shows no TC.
                            var tco = area.Children.FirstOrDefault(t => t.CFG.ID == c.TC.ID);
                            vm.TcoName = tco != null ? tco.CFG.Name + " / " + tco.CFG.DeviceName : "Нет";
                        }
                    }
                    return vm;
                })
            );
        }

        private void addSmsCmd()
        {
            // Passing null tells the shared dialog that no existing row is being edited.
            editSMSCommand(null);
        }

        private void editSMSCommand(SmsCommandView smsCmd)
        {
            var areaConfigs = TreeHelper.GetAreasConfigs(PPKId);
            DialogWindowService.ShowSMSCommandPropsDialog(areaConfigs, smsCmd, onSmsCommandDialogClosed);
        }

        private void onSmsCommandDialogClosed(IDialogResult res)
        {
            // A cancelled or otherwise non-OK dialog leaves both lists and the change state
            // untouched.
            if (res.Result != ButtonResult.OK)
                return;
            SmsCommandView item = res.Parameters.GetValue<SmsCommandView>("SMSCommand");
            // If the returned command is already in CFG.Commands, nothing is appended and only
            // RaiseChanges runs, so each command appears once in each list.
            if (!CFG.Commands.Contains(item.SmsCommand))
            {
                CFG.Commands.Add(item.SmsCommand);
                SmsCommands.Add(item);
            }

            RaiseChanges();
        }

        private void removeSmsCommand(SmsCommandView smsCmdView)
        {
            // A null row, or one whose command is no longer in the configuration, is ignored
            // without raising changes.
            if (smsCmdView == null || !CFG.Commands.Contains(smsCmdView.SmsCommand))
                return;
            CFG.Commands.Remove(smsCmdView.SmsCommand);
            SmsCommands.Remove(smsCmdView);
            RaiseChanges();
        }

        protected override System.Threading.Tasks.Task<ICmdResponce<SMSCommands>> readConfiguration()
        {
            return RubiconConnection.Read.SMSCommands();
        }
        public override void ApplyChanges()
        {
            // The command data is written before the base ApplyChanges runs.
            CFG.SaveData();
            base.ApplyChanges();
        }

        protected override void OnUpdate()
        {
            initSmsCommands();
        }

        public object Clone()
        {
            return new SMSCommands(Utils.CloneData(CFG));
        }

        public override IFilepackable GetFile()
        {
            return new SolsaRio.ConfigFiles.SMSCommandsFile(CFG);
        }

        public override void UpdateNameInDictionary()
        {
            // The dictionary key ORs a fixed high-byte constant onto the device's complex ID.
            AllDevicesNames[0x1300000000000000UL | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }
        #endregion
    }
}
