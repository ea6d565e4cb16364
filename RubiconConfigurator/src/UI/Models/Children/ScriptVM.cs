/*
 * Presents one script configuration as a tree node with an editable list of instructions. The
 * Instructions collection is built lazily from CFG.Instructions. Every add, remove or move changes
 * both lists together so their order matches. Before an instruction is shown, initInstruction
 * fills its object, operator and argument display names. It does this by classifying the high byte
 * of the NDID and looking up areas, scripts and network devices of the same PPK through
 * TreeHelper. OnUpdate reloads the data and drops the cached collection so it is rebuilt on the
 * next read.
 */
using Prism.Commands;
using Prism.Services.Dialogs;

using ResourceLibrary.Utils;


using RubiconConfigurator.UI.Helpers;

using SolsaRio;
using SolsaRio.Configurations;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Scripts;
using SolsaRio.ConfigFiles;
using SolsaRio.Data;
using SolsaRio.Devices;
using SolsaRio.Enums;
using SolsaRio.Enums.Script;
using SolsaRio.Extensions;
using SolsaRio.Interfaces;
using SolsaRio.SNIDs;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace RubiconConfigurator.UI.Models.Children
{
    /// <summary>
    /// Модель представления сценария
    /// </summary>
    sealed class ScriptVM : RubiconObject<Script>
    {
        #region Fields

        /// <summary>
        /// Each command is created by its property on first access and then reused.
        /// </summary>
        private DelegateCommand _showInstructionCreationWindow;
        private DelegateCommand<Instruction> _editInstructionCommand;
        private DelegateCommand<InstructionView> _removeInstructionCommand;
        private DelegateCommand<string> _moveScriptCommand;
        /// <summary>
        /// Cached view list; null means it is rebuilt from CFG.Instructions on the next read of
        /// Instructions.
        /// </summary>
        ObservableCollection<InstructionView> _instructions;
        private InstructionView _selectedInstruction;
        #endregion
        #region Properties
        public override FileIDS FileID => (FileIDS)CFG.FileID;

        public DelegateCommand<Instruction> EditInstructionCommand => _editInstructionCommand ?? (_editInstructionCommand = new DelegateCommand<Instruction>(editInstructionCommand));

        public DelegateCommand ShowInstructionCreationWindow
        {
            get { return _showInstructionCreationWindow ?? (_showInstructionCreationWindow = new DelegateCommand(showInstructionCreationWindow)); }
        }
        public DelegateCommand<InstructionView> RemoveInstructionCommand
        {
            get { return _removeInstructionCommand ?? (_removeInstructionCommand = new DelegateCommand<InstructionView>(removeInstruction)); }
        }
        public DelegateCommand<string> MoveScriptCommand => _moveScriptCommand ?? (_moveScriptCommand = new DelegateCommand<string>(moveScript));
        public override string Name
        {
            get { return CFG?.Name; }
            // Writes the name to the configuration, then refreshes this script's entry in the
            // shared name table so lookups by key return the new name.
            set
            {
                CFG.Name = value;
                RaisePropertyChanged();
                UpdateNameInDictionary();
            }
        }

        public ObservableCollection<InstructionView> Instructions
        {
            get
            {
                if (_instructions != null)
                    return _instructions;
                else
                {
                    // The field is assigned before the loop, so the Instructions calls inside the
                    // loop return this same collection instead of building a new one.
                    _instructions = new ObservableCollection<InstructionView>();
                    foreach (var instruction in CFG.Instructions)
                    {
                        // Display names are set on each instruction before it is wrapped in an
                        // InstructionView.
                        initInstruction(instruction);
                        Instructions.Add(new InstructionView(instruction));
                    }
                    return _instructions;
                }
            }
        }

        public InstructionView SelectedInstruction
        {
            get { return _selectedInstruction; }
            set => SetProperty(ref _selectedInstruction, value);
        }
        #endregion


        #region Constructors
        public ScriptVM(Script cfg, Guid ppkid) : base(cfg, ppkid)
        {
            Img = "script.png";
            // The context menu is taken from application resources under the ScriptMenu key.
            ContextMenu = (System.Windows.Controls.ContextMenu)System.Windows.Application.Current.Resources["ScriptMenu"];
            UpdateNameInDictionary();
        }

        /// <summary>
        /// Starts from a new Script built from the given ID.
        /// </summary>
        public ScriptVM(ushort id, Guid ppkid) : this(new Script(id), ppkid) { }
        #endregion

        #region Methods
        protected override void OnUpdate()
        {
            // Data is reloaded first, then the cache is cleared, so the next read of Instructions
            // rebuilds the view list from the reloaded configuration.
            CFG.LoadData();
            _instructions = null;
            RaisePropertyChanged("Instructions");
            RaisePropertyChanged("Name");
        }

        #region Clone
        public override object Clone()
        {
            // A free script ID for this PPK is needed; if none is left, no clone is made and null
            // is returned.
            var id = TreeHelper.GetEmptyID(PPKId, FileIDS.SCRIPTS);
            if (!id.HasValue)
                return null;
            // The copy is built from this script's data under the new ID, then loaded, and its
            // name is cleared.
            Script cfg = new Script(id.Value, CFG.GetData());
            cfg.LoadData();
            cfg.Name = string.Empty;
            return new ScriptVM(cfg, PPKId);
        }
        #endregion

        public override IFilepackable GetFile() => new ScriptFile(CFG);

        #region ApplyChanges
        public override void ApplyChanges()
        {
            CFG.SaveData();
        }
        #endregion
        
        protected override void CreateClone()
        {
            var scenario = Clone() as ScriptVM;
            TreeHelper.AddScript(PPKId, scenario);
        }

        #region Instructions

        private void editInstructionCommand(Instruction instruction)
        {
            // A null instruction opens the dialog to create a new one; onClose handles the result
            // in both cases.
            DialogWindowService.ShowInstructionCreationDialog(PPKId, onClose, instruction);
        }
        private void showInstructionCreationWindow() => editInstructionCommand(null);

        private void onClose(IDialogResult res)
        {
            // Only an OK result changes anything; the dialog returns the instruction in its
            // parameters under the Instruction key.
            if (res.Result == ButtonResult.OK)
            {
                var instruction = res.Parameters.GetValue<Instruction>("Instruction");
                initInstruction(instruction);
                // The check compares the underlying instructions, so an instruction already listed
                // is not added a second time; a new one is appended to the end of both lists.
                if (!Instructions.Select(i => i.Instruction).Contains(instruction))
                {
                    Instructions.Add(new InstructionView(instruction));
                    CFG.Instructions.Add(instruction);
                }
                else
                {
                    Instructions.First(i => i.Instruction == instruction).Instruction = instruction;
                    var existing = CFG.Instructions.First(i => i == instruction);
                    existing = instruction;
                }

                // The configuration is saved after every accepted dialog, for new and existing
                // instructions alike.
                CFG.SaveData();
                RaiseChanges();
            }
        }
        private void initInstruction(Instruction instruction)
        {
            // Types other than Command, Condition and Label keep their object and operator names;
            // only the argument name is recalculated for them.
            switch (instruction.Type)
            {
                case InstructionType.Command:
                case InstructionType.Condition:
                    instruction.ObjectName = getObjectName(instruction.Ndid);
                    // An event code of 0 shows as "нет"; any other value is cast to CMDCODE for
                    // its display string.
                    instruction.OperatorName = instruction.Evcode == 0 ? "нет" : ((CMDCODE)instruction.Evcode).GetString();
                    break;
                case InstructionType.Label:
                    // A label shows its label number as the object name.
                    instruction.ObjectName = instruction.Label.ToString();
                    instruction.OperatorName = "-";
                    break;
            }
            instruction.ArgumentName = getArgumentName(instruction);
        }
        /// <summary>
        /// Picks the argument text from the instruction type and argument kind, with the high byte
        /// of the NDID ID selecting further cases; any combination not listed returns null.
        /// </summary>
        private string getArgumentName(Instruction instruction)
        {
            var id = instruction.Ndid.ID;
            switch (instruction.Type)
            {
                case InstructionType.Command:
                    switch (instruction.ArgType)
                    {
                        case ArgumentType.Constant:
                            // Constant trace: Argument 5 with ID 0x1234 gives "5"; Argument 0 with
                            // ID 0x2A03 (high byte 42) gives "0"; Argument 0 with ID 0x1234 gives
                            // "-"; Argument 0 with ID 0 gives "0".
                            if (instruction.Argument > 0 && instruction.Ndid.ID != 0)
                                return instruction.Argument.ToString();
                            if (id >> 8 == 42 || id >> 8 == 47 || id >> 8 == 56)
                                return instruction.Argument.ToString();
                            if (instruction.Ndid.ID != 0)
                                return "-";
                            return instruction.Argument.ToString();
                        case ArgumentType.Variable:
                            return getObjectName(instruction.NdidOper);
                        case ArgumentType.Usecase:
                            return "Техн. средство: " + instruction.Usecase.GetString();
                    }
                    break;
                case InstructionType.Condition:
                    switch (instruction.ArgType)
                    {
                        case ArgumentType.Constant:
                        case ArgumentType.Usecase:
                            // For conditions, high byte 0x40 shows the area status, high bytes 42,
                            // 47 and 56 show the raw argument, and any other ID shows the TCO
                            // status description.
                            if (instruction.Ndid.ID >> 8 == 0x40)
                                return getAreaStatus(instruction.AreaStatus);
                            else
                            {
                                if (id >> 8 == 42 || id >> 8 == 47 || id >> 8 == 56)
                                    return instruction.Argument.ToString();
                                else
                                    return getTcoStatus(instruction.TcoStatus);
                            }
                        case ArgumentType.Variable:
                            return getObjectName(instruction.NdidOper);
                    }
                    break;
                case InstructionType.Label:
                    return "-";
            }
            return null;
        }


        /// <summary>
        /// Resolves a display name from the high byte of the NDID ID. 0x40 searches this PPK's
        /// areas, and 42, 47 and 56 search VarTypes. Any other ID is zero, a script in
        /// 0x3001..0x37FF, or a TCO.
        /// </summary>
        string getObjectName(NDID ndid)
        {
            var id = ndid.ID;
            string name;
            switch (id >> 8)
            {
                case 0x40:
                    // ID 0x4000 has a fixed name and skips the area lookup.
                    if (id == 0x4000)
                    {
                        name = "Своя область";
                        break;
                    }
                    var area = TreeHelper.GetAreasConfigs(PPKId).FirstOrDefault(a => a.AreaID == id);
                    // If no area config has this ID, a new Area built from the ID supplies the
                    // name.
                    name = area == null ? new Area(id).Name : area.Name;
                    break;
                case 42:
                case 47:
                case 56:
                    name = null;
                    foreach (ComboBoxItem<ushort> item in ItemSources.VarTypes)
                        if (item.Value == id >> 8)
                        {
                            // Example: ID 0x2A05 matches the VarTypes item with value 42 and gives
                            // that item's name followed by 5, the low byte.
                            name = $"{item.Name} {(byte)id}";
                            break;
                        }
                    if (name == null)
                        name = getDefaultName(id);
                    break;
                default:
                    if (id == 0)
                        name = "Нет";
                    else if (id >= 0x3001 && id <= 0x37FF)
                    {
                        var script = TreeHelper.GetScript(PPKId, id);
                        // A script ID with no script in the tree falls back to the hex name.
                        name = script == null ? getDefaultName(id) : script.Name;
                    }
                    else
                        name = this.getTcoName(ndid);
                    break;

            }
            return name;
        }
        /// <summary>
        /// Example: ID 0x3005 gives "[3005]"; format "x" yields lowercase hex without leading
        /// zeros.
        /// </summary>
        private string getDefaultName(ushort id) => "[" + id.ToString("x") + "]";

        private string getAreaStatus(AreaStatus status) => AreaStatus.GetDescription(status);
        private string getTcoStatus(TCOStatus status) => TCOStatus.GetDescription(status);
        private string getTcoName(NDID ndid)
        {
            // A temporary TCO is built only to use its ToString text.
            var tco = new TCO
            {
                ID = ndid.ID,
                DeviceID = getHID(ndid),
                AUType = getAUType(ndid.ID, ndid.ND)
            };
            return tco.ToString();
        }
        /// <summary>
        /// Lines above 2 always get AUType.NONE. For lines 1 and 2 the type comes from
        /// the matching KA2 device's wire settings; if no KA2 device matches, NONE is the
        /// fallback.
        /// </summary>
        private AUType getAUType(ushort id, ushort nd)
        {
            ushort snid = id;
            byte line = snid.AddrGetLineNumber();
            if (line > 2)
                return AUType.NONE;
            byte address = snid.GetAddressFromSNID();
            foreach(NetDevice dev in TreeHelper.GetNetDeviceConfigs(PPKId))
            {
                // Only a device whose FileID equals the NDID's ND counts; a matching device that
                // is not a KA2 is skipped and the search goes on.
                if (dev.FileID == nd)
                    if (dev is KA2 ca)
                        return line == 1
                            ? ca.WireSetting1.GetAddressAnalogTCOType(address)
                            : ca.WireSetting2.GetAddressAnalogTCOType(address);
                    else
                        continue;
            }
            return AUType.NONE;
        }
        private HID getHID(NDID ndid)
        {
            var netID = ndid.ND;
            // The first network device whose FileID equals the NDID's ND supplies the HID; with no
            // match, HID(0) is used.
            var device = TreeHelper.GetNetDeviceConfigs(PPKId).FirstOrDefault(d => d.FileID == netID);
            return device != null ? device.HID : new HID(0);
        }
        private void removeInstruction(InstructionView instruction)
        {
            // Null or unlisted items are ignored; otherwise the item leaves both lists so they
            // stay in step.
            if (instruction == null || !Instructions.Contains(instruction))
                return;
            Instructions.Remove(instruction);
            CFG.Instructions.Remove(instruction.Instruction);
            RaiseChanges();
        }

        /// <summary>
        /// Moves the instruction in the view list and in the configuration list alike. Moves past
        /// either end, and unknown directions, change nothing in the list. Changes are still raised
        /// for an unknown direction.
        /// </summary>
        private void moveScript(string direction)
        {
            if (SelectedInstruction == null)
                return;
            var index = Instructions.IndexOf(SelectedInstruction);
            switch (direction)
            {
                case "Up":
                    if (index == 0)
                        return;
                    Instructions.Move(index, index - 1);
                    break;
                case "Down":
                    if (index == Instructions.Count - 1)
                        return;
                    Instructions.Move(index, index + 1);
                    break;
            }
            // The configuration list is reordered to match: the instruction is removed and
            // reinserted at its new index in the view list.
            CFG.Instructions.Remove(SelectedInstruction.Instruction);
            CFG.Instructions.Insert(Instructions.IndexOf(SelectedInstruction), SelectedInstruction.Instruction);
            RaiseChanges();
        }
        #endregion

        /// <summary>
        /// Reads this script from the device by its file ID.
        /// </summary>
        protected override Task<ICmdResponce<Script>> readConfiguration() => RubiconConnection.Read.OneScript((FileIDS)CFG.FileID);

        public override void UpdateNameInDictionary()
        {
            // The key puts the file ID in bits 48 and up and ORs in the PPK complex ID; the
            // indexer adds the entry or overwrites an existing one.
            RubiconVisualObjectBase.AllDevicesNames[(ulong)CFG.FileID << 48 | TreeHelper.GetPPKComplexID(PPKId)] = Name;
        }
        #endregion
    }
}
