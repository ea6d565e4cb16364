/*
 * Presents one script configuration as a tree node whose instruction list can be edited, reordered
 * and saved. The Instructions collection is built lazily from CFG.Instructions. Each instruction
 * first gets display names for its object, operator and argument. Later changes are applied to
 * both the displayed collection and CFG.Instructions so their order stays identical. Names are
 * resolved against the parent PPK's areas, scripts, address wires and RS485 devices. The
 * instruction dialog opens for a new or an existing instruction and reports back through onClose,
 * which adds or refreshes the instruction and saves the script data.
 */
using Prism.Commands;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Helpers.Extentions;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.UI.Models.Objects.SU;
using SolsaRio.ConfigFiles;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Enums.Script;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRio.SNIDs;
using Shared.Helpers;
using Shared.Properties;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Application = System.Windows.Application;
using ContextMenu = System.Windows.Controls.ContextMenu;
using Script = SolsaRio.Configurations.Scripts.Script;

namespace RubiconConfigurator.UI.Models.Children
{
    sealed class RvoScript : RubiconVisualObject, IConfig, IGetCFG
    {
        public override ContextMenu ContextMenu => (ContextMenu)Application.Current.Resources["ScriptMenu"];

        private DelegateCommand<Instruction> _editInstructionCommand;
        public DelegateCommand<Instruction> EditInstructionCommand =>
            _editInstructionCommand ?? (_editInstructionCommand = new DelegateCommand<Instruction>(editInstructionCommand));

        private DelegateCommand _showInstructionCreationWindow;
        public DelegateCommand ShowInstructionCreationWindow =>
            _showInstructionCreationWindow ?? (_showInstructionCreationWindow = new DelegateCommand(showInstructionCreationWindow));

        private DelegateCommand<InstructionView> _removeInstructionCommand;
        public DelegateCommand<InstructionView> RemoveInstructionCommand =>
            _removeInstructionCommand ?? (_removeInstructionCommand = new DelegateCommand<InstructionView>(removeInstruction));

        private DelegateCommand<string> _moveScriptCommand;
        public DelegateCommand<string> MoveScriptCommand =>
            _moveScriptCommand ?? (_moveScriptCommand = new DelegateCommand<string>(moveScript));

        private ObservableCollection<InstructionView> _instructions;
        public ObservableCollection<InstructionView> Instructions
        {
            get
            {
                // Built on first access and reset to null by Update; because _instructions is
                // assigned before the loop, the Instructions calls inside it return this same
                // collection rather than starting another build.
                if (_instructions == null)
                {
                    _instructions = new ObservableCollection<InstructionView>();

                    // Display names are filled in before wrapping, so each InstructionView starts
                    // with ObjectName, OperatorName and ArgumentName already set.
                    foreach (var instruction in CFG.Instructions)
                    {
                        initInstruction(instruction);
                        Instructions.Add(new InstructionView(instruction));
                    }
                }

                return _instructions;
            }
        }

        private Script _cfg;
        public Script CFG
        {
            get { return _cfg; }
            set
            {
                SetProperty(ref _cfg, value);
                // Name is read from CFG, so replacing CFG also needs a Name notification.
                RaisePropertyChanged(nameof(Name));
            }
        }

        public ushort FileID { get => CFG.FileID; }
        /// <summary>
        /// Setting Name writes through to CFG and refreshes the shared name dictionary entry;
        /// reading it yields null while CFG is null.
        /// </summary>
        public override string Name { get => CFG?.Name; set { CFG.Name = value; RaisePropertyChanged(nameof(Name)); UpdateNameInDictionary(); } }
        public override Request Request { get => Request.RQ_CONFIG_SQ | Request.RQ_SCRIPT; }


        private InstructionView _selectedInstruction;
        public InstructionView SelectedInstruction
        {
            get { return _selectedInstruction; }
            set { SetProperty(ref _selectedInstruction, value); }
        }

        /// <summary>
        /// Starts in the NEW state; the script's name is registered in the dictionary as soon as
        /// CFG is set.
        /// </summary>
        public RvoScript(Script script, RubiconVisualObject parent) : base(parent, ObjectState.NEW)
        {
            HasChildren = false;
            ImgUri = new Uri(@"..\Images\script.png", UriKind.Relative);

            CFG = script;
            UpdateNameInDictionary();
        }

        public RvoScript(ushort id, RubiconVisualObject parent, bool isLink = false) : this(new Script(id), parent)
        { }

        /// <summary>
        /// A non-Script argument leaves CFG null and skips reloading; otherwise LoadData runs and
        /// the cached views are dropped so the next read of Instructions rebuilds them from the new
        /// data.
        /// </summary>
        public void Update(ConfigObjectBase cfg)
        {
            CFG = cfg as Script;

            if (CFG != null)
            {
                CFG.LoadData();
                _instructions = null;
                RaisePropertyChanged(nameof(Instructions));
            }

            RaisePropertyChanged(nameof(Name));
        }

        public override object Clone()
        {
            // The copy takes a free ID from the parent RvoScripts and this script's data, is
            // reloaded from that data and gets a blank name; it is given this node's Parent.
            var sctipt = new Script(GetParent<RvoScripts>().GetEmptyID(), CFG.GetData());
            sctipt.LoadData();
            sctipt.Name = string.Empty;

            return new RvoScript(sctipt, Parent);
        }

        internal override IFilepackable GetFile() => new ScriptFile(CFG);

        internal override void Apply() => CFG.SaveData();

        protected override void CreateClone()
        {
            var clone = Clone() as RvoScript;
            // The clone is attached to the same parent, making it a sibling of this script.
            Parent.AddChild(clone);
        }

        protected override bool OnDelete()
        {
            // Stays true unless the confirmation callback runs and reports something other than
            // Yes.
            bool result = true;
            DialogWindowService.ShowConfirmDialog(string.Format(Notifications.DeleteLocalPattern, Name), (res) =>
            {
                result = res.Result == ButtonResult.Yes;
            }, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

            return result;
        }

        /// <summary>
        /// Gathers the owning PPK's area, script and device configurations for the dialog's
        /// selectors; instruction is the one to edit, or null when creating, and the result arrives
        /// in onClose.
        /// </summary>
        private void editInstructionCommand(Instruction instruction)
        {
            var ppk = PPK;
            var areas = ppk.Areas.CFGs;
            var scripts = ppk.Scripts.CFGs;
            var devices = ppk.GetDevices().Select(d => d.CFG).ToList();

            DialogWindowService.ShowInstructionCreationDialog(areas, scripts, devices, onClose, instruction);
        }

        private void showInstructionCreationWindow()
        {
            editInstructionCommand(null);
        }


        private void onClose(IDialogResult res)
        {
            if (res.Result == ButtonResult.OK)
            {
                var instruction = res.Parameters.GetValue<Instruction>(nameof(Instruction));
                initInstruction(instruction);

                // Contains uses Instruction's equality, so a result matching a listed instruction
                // is treated as an edit; a new one is appended to both the view list and
                // CFG.Instructions, keeping their indexes aligned.
                if (!Instructions.Select(i => i.Instruction).Contains(instruction))
                {
                    Instructions.Add(new InstructionView(instruction));
                    CFG.Instructions.Add(instruction);
                }

                else
                {
                    var i = Instructions.First(v => v.Instruction == instruction);
                    i.Instruction = instruction;

                    var inst = CFG.Instructions.First(x => x == instruction);
                    inst = instruction;
                }

                // Every accepted result, new or edited, saves the script data and raises the
                // change notification.
                CFG.SaveData();
                RaisedChanges();
            }
        }

        /// <summary>
        /// Command and Condition entries take their object name from Ndid and their operator name
        /// from Evcode read as a CMDCODE, with a fixed placeholder when Evcode is 0; Label entries
        /// show the label number. ArgumentName is set for every type and is null where
        /// getArgumentName handles no case.
        /// </summary>
        private void initInstruction(Instruction instruction)
        {
            switch (instruction.Type)
            {
                case InstructionType.Command:
                    instruction.ObjectName = getObjectName(instruction.Ndid);
                    instruction.OperatorName = instruction.Evcode != 0 ? ((CMDCODE)instruction.Evcode).GetString() : "нет";
                    break;

                case InstructionType.Condition:
                    instruction.ObjectName = getObjectName(instruction.Ndid);
                    instruction.OperatorName = instruction.Evcode != 0 ? ((CMDCODE)instruction.Evcode).GetString() : "нет";
                    break;

                case InstructionType.Label:
                    instruction.ObjectName = instruction.Label.ToString();
                    instruction.OperatorName = "-";
                    break;
            }

            instruction.ArgumentName = getArgumentName(instruction);
        }

        private string getArgumentName(Instruction instruction)
        {
            // The argument text depends on instruction type, argument type and the high byte of
            // the target's ID.
            var fileId = instruction.Ndid.ID;

            switch (instruction.Type)
            {
                //Command
                case InstructionType.Command:
                    switch (instruction.ArgType)
                    {
                        //Value
                        case ArgumentType.VALUE:
                        {
                            // For a Command VALUE: Argument 5 with ID 0x2a05 gives "5" here;
                            // Argument 0 with ID 0x2a05 gives "0" because the high byte is 0x2a;
                            // Argument 0 with another non-zero ID gives "-"; any Argument with ID
                            // 0 gives the argument itself.
                            if (instruction.Argument > 0 && instruction.Ndid.ID != 0)
                                return instruction.Argument.ToString();

                            if ((fileId >> 0x8) == 0x2a
                                || (fileId >> 0x8) == 0x2f
                                || (fileId >> 0x8) == 0x38)
                                return instruction.Argument.ToString();

                            return instruction.Ndid.ID != 0 ? "-" : instruction.Argument.ToString();
                        }

                        //Usecase
                        case ArgumentType.USECASE:
                            return $"Техн. средство: {instruction.Usecase.GetString()}";

                        //Operator
                        case ArgumentType.OPERATOR:
                            return getObjectName(instruction.NdidOper);
                    }

                    break;

                //Condition
                case InstructionType.Condition:
                    switch (instruction.ArgType)
                    {
                        //Value
                        case ArgumentType.VALUE:
                        //Usecase
                        case ArgumentType.USECASE:
                            // VALUE and USECASE share one branch for conditions: an area target
                            // (high byte 0x40) shows its AreaStatus, a flag, telemetry or
                            // calculated-value target shows the raw Argument, and any other target
                            // shows its TCOStatus.
                            if ((fileId >> 0x8) == 0x40)
                                return getAreaStatus(instruction.AreaStatus);

                            else if ((fileId >> 0x8) == 0x2a ||
                                (fileId >> 0x8) == 0x2f ||
                                (fileId >> 0x8) == 0x38)
                                return instruction.Argument.ToString();

                            else
                                return getTcoStatus(instruction.TcoStatus);

                        //Operator
                        case ArgumentType.OPERATOR:
                            return getObjectName(instruction.NdidOper);
                    }
                    break;

                //Label
                case InstructionType.Label:
                    return "-";
            }

            // Reached for combinations no case handles; yields null.
            return default;
        }

        private string getObjectName(NDID ndid)
        {
            var fileId = ndid.ID;

            // The high byte of the ID selects how the target is named.
            switch (fileId >> 0x8)
            {
                case 0x40: //Areas
                    // 0x4000 is the script's own area and gets fixed text; other area IDs use the
                    // configured area's name, or the name of a new Area built from the ID when
                    // none matches.
                    if (fileId == 0x4000)
                        return "Своя область";

                    var area = PPK.Areas.CFGs.FirstOrDefault(a => a.AreaID == fileId);
                    return area != null ? area.Name : new Area(fileId).Name;

                case 0x2a: //Flags
                case 0x2f: //Telemetry
                case 0x38: //Calculated values
                    // Example: 0x2a05 shifts to 0x2a; a VarTypes entry with that Value gives its
                    // Name followed by 5, the low byte; with no match the result is "[2a05]".
                    foreach (var item in ItemSources.VarTypes)
                        if (item.Value == fileId >> 8)
                            return $"{item.Name} {(byte)fileId}";

                    return getDefaultName(fileId);

                default:
                    if (fileId == 0x0000)
                        return "Нет";

                    // IDs 12289 to 14335 are looked up among the PPK's scripts by FileID, falling
                    // back to the hex form; every other ID is named as a TCO.
                    if (fileId >= 12289 && fileId <= 14335)
                    {
                        var script = PPK.Scripts.CFGs.FirstOrDefault(s => s.FileID == fileId);
                        return script != null ? script.Name : getDefaultName(fileId);
                    }

                    return getTcoName(ndid);
            }
        }

        /// <summary>
        /// Hex without a prefix: 0x3001 becomes "[3001]".
        /// </summary>
        private string getDefaultName(ushort id) => $"[{id:x}]";

        private string getAreaStatus(AreaStatus status) => AreaStatus.GetDescription(status);

        private string getTcoStatus(TCOStatus status) => TCOStatus.GetDescription(status);

        private string getTcoName(NDID ndid)
        {
            // A temporary TCO is built from the ID, the owning device's HID and the analog type so
            // that its ToString can serve as the name.
            var tco = new TCO
            {
                ID = ndid.ID,
                DeviceID = GetHID(ndid),
                AUType = GetAUType(ndid.ID, ndid.ND)
            };

            return tco.ToString();
        }

        private AUType GetAUType(ushort id, ushort nd)
        {
            var address = id;
            var line = address.AddrGetLineNumber();
            if (line > 2) return AUType.UNDEFINED;

            var tscoAddr = address.GetAddressFromSNID();
            var wires = PPK.AddressWires;

            //ППК
            if (nd == PPK.IPCFG.FileID)
            {                
                if (line == 1) return wires.Wire1.CFG.GetAddressAnalogTCOType(tscoAddr);
                else return wires.Wire2.CFG.GetAddressAnalogTCOType(tscoAddr);
            }

            else
            {
                var devices = PPK.RS485.GetChildrenCFGs();
                
                foreach (var dev in devices)
                    if (dev.FileID == nd && dev is KA2)
                    {
                        var device = dev as KA2;
                        if (line == 1) return device.WireSetting1.GetAddressAnalogTCOType(tscoAddr);
                        else return device.WireSetting2.GetAddressAnalogTCOType(tscoAddr);
                    }
            }

            return AUType.UNDEFINED;
        }

        private HID GetHID(NDID ndid)
        {
            var netID = ndid.ND;

            // The PPK's own network ID maps to its IPCFG ID, an SU under RS485 with a matching
            // FileID to that SU's ID, and anything else to HID(0).
            if (PPK.IPCFG.FileID == netID) return PPK.IPCFG.ID;

            var su = PPK.GetChild<RvoRS485>().GetChildren<RvoSU>()
                .Select(rvo => rvo.CFG)
                .FirstOrDefault(d => d.FileID == netID);

            if (su != null) return su.ID;
            return new HID(0);
        }

        private void removeInstruction(InstructionView instruction)
        {
            // Null and views not in this list are ignored; otherwise the instruction leaves both
            // the view list and CFG.Instructions.
            if (instruction == null || !Instructions.Contains(instruction))
                return;

            Instructions.Remove(instruction);
            CFG.Instructions.Remove(instruction.Instruction);
            RaisedChanges();
        }

        private void moveScript(string direction)
        {
            if (SelectedInstruction == null)
                return;

            // The displayed collection and CFG.Instructions are reordered in step.
            var ind = Instructions.IndexOf(SelectedInstruction);
            var moved = SelectedInstruction.Instruction;

            // Only "Up" and "Down" move anything; another string still raises the change
            // notification.
            switch (direction)
            {
                case "Up":
                    if (ind == 0)
                        return;
                    Instructions.Move(ind, ind - 1);
                    // Example: moving index 2 up moves the view to 1, then removes the instruction
                    // from CFG.Instructions and reinserts it at 1, which lands in the matching
                    // place only while both lists share the same order.
                    CFG.Instructions.Remove(moved);
                    CFG.Instructions.Insert(ind - 1, moved);
                    break;

                case "Down":
                    // The last item cannot move down, just as the first cannot move up.
                    if (ind == Instructions.Count - 1)
                        return;
                    Instructions.Move(ind, ind + 1);
                    CFG.Instructions.Remove(moved);
                    CFG.Instructions.Insert(ind + 1, moved);
                    break;
            }

            RaisedChanges();
        }

        internal override void UpdateNameInDictionary() =>
            AllDevicesNames[(ulong)CFG.FileID << 48 | PPK.ComplexID] = Name;

        public override IEnumerable<ConfigObjectBase> GetConfigs()
        {
            return new ConfigObjectBase[] { CFG };
        }
    }
}
