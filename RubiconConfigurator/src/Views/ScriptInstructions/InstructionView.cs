/*
 * Edits one script instruction through bindable properties and writes the edits back into it. Init
 * takes an Instruction, classifies its Ndid.ID with getObjectType and unpacks the fields that
 * object type uses into properties. Validate runs the matching validator against this view and
 * packs the properties back into the same Instruction object; VAR and SYSTEMCLOCK/SCRIPT store
 * their parsed values only when valid. Setting ObjectType or InstructionType calls onChange, which
 * replaces some fields with defaults, so Init sets both first and loads the instruction's own
 * values afterward. An Instruction must exist before InstructionType is ever set.
 */
using System.Collections.Generic;
using FluentValidation.Results;
using Prism.Mvvm;
using ResourceLibrary.Utils;
using RubiconConfigurator.Views.ScriptInstructions.Validators;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Data;
using SolsaRio.Enums;
using SolsaRio.Enums.Script;
using System;


namespace RubiconConfigurator.Views.ScriptInstructions
{
    public class InstructionView : BindableBase
    {
        /// <summary>
        /// Created once in the constructor and reused by each Validate call, which passes this
        /// whole view, not the Instruction, to them.
        /// </summary>
        private readonly VARValidator _varValidator;
        private readonly ScriptValidator _scriptValidator;
        private readonly TCOValidator _tcoValidator;
        /// <summary>
        /// Members of this instance are assigned through the property, so Instruction is a
        /// reference type and Validate writes into the very object given to Init.
        /// </summary>
        private Instruction _instruction;
        private ArgumentType _argumentType;
        private InstructionType _instructionType;
        private ConfigType _objectType;
        private TCUsecase _usecase;
        private ushort _action;
        private ushort _varID;
        private ushort _argumentVarType;
        private ushort _script;
        private ushort _evcode;
        private ushort _area;
        private string _label;
        private string _var1;
        private string _argumentValue;
        private string _tcoName;

        public Instruction InstructionInstance
        {
            get => _instruction;
            set => SetProperty(ref _instruction, value);
        }

        public InstructionType InstructionType
        {
            get => _instructionType;
            set
            {
                // Written before SetProperty and on every set, even an unchanged one; it throws if
                // InstructionInstance is null, which is why the constructor creates one first.
                InstructionInstance.Type = value;
                SetProperty(ref _instructionType, value);
                // onChange runs even when the value did not change, so reassigning the same type
                // still resets the defaults. ObjectType is then announced as changed, though its
                // value is the same, so bindings that depend on both re-read it.
                onChange();
                RaisePropertyChanged(nameof(ObjectType));
            }
        }

        public ConfigType ObjectType
        {
            get => _objectType;
            set
            {
                // As with InstructionType, onChange runs on every assignment, equal value or not.
                SetProperty(ref _objectType, value);
                onChange();
            }
        }

        /// <summary>
        /// Resets the editable fields to the defaults for the current object type, overwriting
        /// whatever was entered or loaded. SCRIPT gets no defaults.
        /// </summary>
        private void onChange()
        {
            // Only fields tied to the object type are reset; Label, Script, ArgType,
            // ArgumentValue, VAR1, TCOName and Usecase keep their values.
            switch (ObjectType)
            {
                case ConfigType.SYSTEMCLOCK:
                    Action = 0x520;
                    break;
                case ConfigType.ZONE:
                    Action = InstructionType == InstructionType.Condition ? (ushort) 0x561 : (ushort) 0x1;
                    // 0x4000 is the lowest id that getObjectType maps to ZONE.
                    Area = 0x4000;
                    break;
                case ConfigType.TCO:
                    // TCO keeps its code in Evcode rather than Action, and Validate reads it from
                    // there.
                    Evcode = InstructionType == InstructionType.Condition ? (ushort) 0x561 : (ushort) 0x1;
                    break;
                case ConfigType.VAR:
                    VarID = 0;
                    ArgumentVarType = 0;
                    Action = InstructionType == InstructionType.Condition ? (ushort) 0x561 : (ushort) 0x571;
                    break;
            }
        }

        public ArgumentType ArgType
        {
            get => _argumentType;
            set => SetProperty(ref _argumentType, value);
        }

        public TCUsecase Usecase
        {
            get => _usecase;
            set => SetProperty(ref _usecase, value);
        }

        public string ArgumentValue
        {
            get => _argumentValue;
            set => SetProperty(ref _argumentValue, value);
        }

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        public ushort ArgumentVarType
        {
            get => _argumentVarType;
            set => SetProperty(ref _argumentVarType, value);
        }

        public ushort Action
        {
            get => _action;
            set => SetProperty(ref _action, value);
        }

        public ushort Script
        {
            get => _script;
            set => SetProperty(ref _script, value);
        }

        public ushort Area
        {
            get => _area;
            set => SetProperty(ref _area, value);
        }

        public ushort VarID
        {
            get => _varID;
            set => SetProperty(ref _varID, value);
        }

        public string VAR1
        {
            get => _var1;
            set => SetProperty(ref _var1, value);
        }
        public ushort Evcode
        {
            get => _evcode;
            set => SetProperty(ref _evcode, value);
        }

        public string TCOName
        {
            get => _tcoName;
            set => SetProperty(ref _tcoName, value);
        }

        /// <summary>
        /// Supplied by the constructor for the view's selection lists; the class itself never reads
        /// them.
        /// </summary>
        public IEnumerable<ComboBoxItem<ushort>> Areas { get; protected set; }
        public IEnumerable<ComboBoxItem<ushort>> Scripts { get; protected set; }
        public IEnumerable<NetDevice> NetDevices { get; protected set; }

        public InstructionView(IEnumerable<ComboBoxItem<ushort>> areas, IEnumerable<ComboBoxItem<ushort>> scripts)
        {
            Areas = areas;
            Scripts = scripts;
            _varValidator = new VARValidator();
            _scriptValidator = new ScriptValidator();
            _tcoValidator = new TCOValidator();
            // Created before any setter runs, so a later InstructionType assignment has an object
            // to write into.
            InstructionInstance = new Instruction();
            // This runs onChange, so a new view starts with the SYSTEMCLOCK default Action.
            ObjectType = ConfigType.SYSTEMCLOCK;
        }

        /// <summary>
        /// Call before editing an existing instruction; it keeps a reference to the instruction
        /// rather than a copy.
        /// </summary>
        public void Init(Instruction instruction)
        {
            InstructionInstance = instruction;
            // ObjectType and InstructionType each trigger onChange, whose defaults the switch
            // below overwrites. ObjectType's onChange sees the previous InstructionType, which
            // does not matter because every field it resets is reloaded below.
            ObjectType = getObjectType(instruction.Ndid.ID);
            InstructionType = instruction.Type;
            switch (ObjectType)
            {
                case ConfigType.ZONE:
                    Area = InstructionInstance.Ndid.ID;
                    Usecase = InstructionInstance.Usecase;
                    Action = InstructionInstance.Evcode;
                    if (InstructionInstance.Type == InstructionType.Command)
                        Usecase = InstructionInstance.Usecase;
                    break;
                case ConfigType.TCO:
                    TCOName = InstructionInstance.ObjectName;
                    Evcode = InstructionInstance.Evcode;
                    break;
                case ConfigType.VAR:
                    Action = InstructionInstance.Evcode;
                    // Ndid.ID packs two bytes: for 0x2F10, VarID becomes 0x2F and VAR1 becomes
                    // "16", the decimal text of the low byte. NdidOper.ID splits the same way into
                    // ArgumentVarType and the argument text.
                    VarID = (ushort) (InstructionInstance.Ndid.ID >> 8);
                    ArgType = InstructionInstance.ArgType;
                    ArgumentVarType = (ushort) (InstructionInstance.NdidOper.ID >> 8);
                    VAR1 = ((byte) InstructionInstance.Ndid.ID).ToString();
                    // A variable argument shows the low byte of NdidOper.ID as text; a constant
                    // one shows the numeric Argument.
                    ArgumentValue = ArgType == ArgumentType.Variable
                        ? ((byte) InstructionInstance.NdidOper.ID).ToString()
                        : InstructionInstance.Argument.ToString();
                    break;
                case ConfigType.SYSTEMCLOCK:
                case ConfigType.SCRIPT:
                    Action = InstructionInstance.Evcode;
                    Script = InstructionInstance.Ndid.ID;
                    ArgType = InstructionInstance.ArgType;
                    // Label carries the text for a timer value or a script argument, depending on
                    // Action, as Validate shows.
                    Label = InstructionInstance.Label.ToString();
                    // A variable argument of ExecuteScript is packed into NdidOper as in the VAR case.
                    if ((CMDCODE) Action == CMDCODE.ExecuteScript && ArgType == ArgumentType.Variable)
                    {
                        ArgumentVarType = (ushort) (InstructionInstance.NdidOper.ID >> 8);
                        Label = ((byte) InstructionInstance.NdidOper.ID).ToString();
                    }
                    break;
            }
        }

        /// <summary>
        /// ZONE is tested first. Ids 0x3001 to 0x37FF are SCRIPT, and 0 is SYSTEMCLOCK. High bytes
        /// 0x2A, 0x2F and 0x38 mean VAR, so 0x2F10 is VAR. Every other id, such as 0x3000, falls to
        /// TCO.
        /// </summary>
        private ConfigType getObjectType(ushort id)
        {
            if (id >= 0x4000 && id <= 0x4FFF)
                return ConfigType.ZONE;

            if (id >= 0x3001 && id <= 0x37FF)
                return ConfigType.SCRIPT;

            if (id == 0)
                return ConfigType.SYSTEMCLOCK;

            var i = id >> 8;
            if (i == 0x2A || i == 0x2F ||  i == 0x38)
                return ConfigType.VAR;
            return ConfigType.TCO;
        }

        /// <summary>
        /// Copies the edited properties into InstructionInstance and returns the validator's
        /// verdict. ZONE and TCO write some fields whatever the outcome.
        /// </summary>
        public ValidationResult Validate()
        {
            ValidationResult result = null;
            // Every type gets Action as Evcode first; TCO then replaces it with its own Evcode
            // property.
            InstructionInstance.Evcode = Action;
            switch (ObjectType)
            {
                case ConfigType.ZONE:
                    InstructionInstance.Ndid.ID = Area;
                    if (InstructionInstance.Type == InstructionType.Command)
                    {
                        InstructionInstance.Usecase = Usecase;
                        // Toggled gets a constant argument, and every other use case gets a
                        // variable one. Condition instructions keep their previous Usecase and
                        // ArgType.
                        InstructionInstance.ArgType = InstructionInstance.Usecase != TCUsecase.Toggled
                            ? ArgumentType.Variable
                            : ArgumentType.Constant;
                    }
                    // ZONE has no validator, so it returns an empty result, which FluentValidation
                    // reports as valid.
                    result = new ValidationResult();
                    break;
                case ConfigType.TCO:
                    InstructionInstance.Evcode = Evcode;
                    result = _tcoValidator.Validate(this);
                    break;
                case ConfigType.VAR:
                    InstructionInstance.ArgType = ArgType;
                    result = _varValidator.Validate(this);
                    // Parsing happens only after the validator passes; byte.Parse throws for text
                    // outside 0 to 255, and uint.Parse throws for text that is not a number.
                    if (result.IsValid)
                    {
                        // Inverse of Init: VarID 0x2F and VAR1 "16" give 0x2F10. The constant
                        // branch leaves NdidOper untouched, and the variable branch leaves
                        // Argument untouched.
                        InstructionInstance.Ndid.ID = (ushort) ((VarID << 8) | byte.Parse(VAR1));
                        if (ArgType == ArgumentType.Constant)
                            InstructionInstance.Argument = uint.Parse(ArgumentValue);
                        else
                            InstructionInstance.NdidOper.ID = (ushort) ((ArgumentVarType << 8) | byte.Parse(ArgumentValue));
                    }
                    break;
                case ConfigType.SYSTEMCLOCK:
                case ConfigType.SCRIPT:
                    result = _scriptValidator.Validate(this);
                    if (result.IsValid)
                    {
                        // Any other Action writes only Evcode, so edits to Script and Label are
                        // not stored.
                        switch ((CMDCODE) Action)
                        {
                            case CMDCODE.SetSimTimer:
                                InstructionInstance.Label = uint.Parse(Label);
                                InstructionInstance.Ndid.ID = (ushort) Script;
                                break;
                            case CMDCODE.SetScriptTimer:
                                // Label is a count of seconds: "90" gives 1 minute 30 seconds.
                                InstructionInstance.Time = TimeSpan.FromSeconds(uint.Parse(Label));
                                break;
                            case CMDCODE.ExecuteScript:
                                InstructionInstance.ArgType = ArgType;
                                if (InstructionInstance.ArgType == ArgumentType.Constant)
                                {
                                    var arg = uint.Parse(Label);
                                    InstructionInstance.Argument = arg;
                                }
                                else
                                {
                                    // Packed like the VAR argument: ArgumentVarType 0x2A and Label
                                    // "5" give 0x2A05.
                                    InstructionInstance.NdidOper.ID = (ushort) ((ArgumentVarType << 8) | byte.Parse(Label));
                                }

                                break;
                        }
                    }
                    break;
            }

            // Object types outside the switch get an empty, valid result instead of null.
            return result ?? new ValidationResult();
        }
    }
}
