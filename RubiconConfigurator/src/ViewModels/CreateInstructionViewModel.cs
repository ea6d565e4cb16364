/*
 * Holds the state of a dialog that creates or edits one script instruction for a device. On
 * opening, it loads the device by its Guid and builds the net device, area and script lists, which
 * feed an InstructionView. If an existing instruction is passed in, the view is filled from it.
 * Choosing a TCO opens a second dialog, and its callback writes the chosen device ids into the
 * instruction. Accept validates and returns the instruction together with the net devices. Cancel
 * returns no data.
 */
using FluentValidation.Results;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using RubiconConfigurator.UI.Helpers;
using RubiconConfigurator.UI.Helpers.Extensions;
using RubiconConfigurator.UI.Models.Objects;
using RubiconConfigurator.Views.ScriptInstructions;
using SolsaRio.Configurations.Areas;
using SolsaRio.Configurations.Devices.NetDevices;
using SolsaRio.Configurations.Scripts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ResourceLibrary.Properties;
using ResourceLibrary.Utils;
using RubiconConfigurator.UI.Models.Children;

namespace RubiconConfigurator.ViewModels
{
    public class CreateInstructionViewModel : BindableBase, IDialogAware
    {
        private List<ComboBoxItem<ushort>> _areas;

        private DelegateCommand _acceptCommand;

        private DelegateCommand _selectTCOCommand;

        private DelegateCommand _removeTCOCommand;

        private List<ComboBoxItem<ushort>> _scripts;

        private InstructionView _instruction;

        private DelegateCommand _cancelCommand;

        /// <summary>
        /// Device Guid stored on opening; the TCO selection dialog needs it later to find the same
        /// device.
        /// </summary>
        private Guid _ppk;

        public InstructionView Instruction
        {
            get => _instruction;
            set => SetProperty(ref _instruction, value);
        }

        /// <summary>
        /// Заголовок диалога.
        /// </summary>
        public string Title => "Настройка инструкции";

        /// <summary>
        /// Сетевые устройства исполнителя.
        /// </summary>
        public IEnumerable<NetDevice> NetDevices { get; set; }

        /// <summary>
        /// Области конфигурации.
        /// </summary>
        public List<ComboBoxItem<ushort>> Areas
        {
            get => _areas;
            set
            {
                // Inserts into the caller's list itself rather than a copy, so the fixed entry
                // 16384 always sits at index 0 ahead of the configured areas.
                value.Insert(0, new ComboBoxItem<ushort>(16384, "Своя область"));
                SetProperty(ref _areas, value);
            }
        }

        /// <summary>
        /// Скрипты из конфигурации.
        /// </summary>
        public List<ComboBoxItem<ushort>> Scripts
        {
            get => _scripts;
            set
            {
                // Entry 0 with the caption "Нет" comes first, so index 0 of the script list never
                // refers to a configured script.
                value.Insert(0, new ComboBoxItem<ushort>(0, "Нет"));
                SetProperty(ref _scripts, value);
            }
        }

        /// <summary>
        /// Команда выбора ТС.
        /// </summary>
        public DelegateCommand SelectTCOCommand => _selectTCOCommand ??
            (_selectTCOCommand = new DelegateCommand(selectTCO));

        /// <summary>
        /// Команда подтверждения изменений.
        /// </summary>
        public DelegateCommand AcceptCommand => _acceptCommand ??
            (_acceptCommand = new DelegateCommand(accept));

        /// <summary>
        /// Команда удаления ТС.
        /// </summary>
        public DelegateCommand RemoveTCOCommand => _removeTCOCommand ??
            (_removeTCOCommand = new DelegateCommand(removeTCO));

        /// <summary>
        /// Команда закрытия окна без подтверждения.
        /// </summary>
        public DelegateCommand CancelCommand => _cancelCommand ??
            (_cancelCommand = new DelegateCommand(cancel));

        /// <summary>
        /// Событие закрытия диалога.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        /// <summary>
        /// Событие закрытия диалога.
        /// </summary>
        public void OnDialogClosed() { }

        /// <summary>
        /// Событие открытия диалога.
        /// </summary>
        /// <param name="parameters">Параметры диалога.</param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            _ppk = parameters.GetValue<Guid>("PPKGuid");
            var ppk = TreeHelper.GetPPK(_ppk);
            // A deferred LINQ query, so it runs again over the device's devices each time it is
            // enumerated, including in getNdid and in the accept result.
            NetDevices = ppk.GetDevices().Select(d => d.CFG);
            Areas = ppk.AreasVm.Children.Select(a => new ComboBoxItem<ushort>(a.CFG.AreaID, a.Name)).ToList();
            Scripts = ppk.Scripts.Children.Select(s => new ComboBoxItem<ushort>(s.CFG.FileID, s.Name)).ToList();
            // Must come after Areas and Scripts are assigned, so the view receives the lists that
            // already hold their prepended entries.
            Instruction = new InstructionView(Areas, Scripts);
            // Without an "Instruction" parameter the dialog creates a new instruction and keeps
            // the view's defaults.
            if (!parameters.ContainsKey("Instruction"))
                return;
            var instruction = parameters.GetValue<Instruction>("Instruction");
            Instruction.Init(instruction);
        }

        /// <summary>
        /// Проверка возможности закрытия диалога.
        /// </summary>
        public bool CanCloseDialog()
        {
            return true;
        }

        private void selectTCO()
        {
            // The chosen TCO arrives asynchronously through onTCOWindowClosed rather than as a
            // return value.
            TreeHelper.AddTCO(_ppk, onTCOWindowClosed, TCOSelectMode.Script);
        }

        private void onTCOWindowClosed(IDialogResult res)
        {
            // Any result other than OK leaves the current TCO binding unchanged.
            if (res.Result != ButtonResult.OK)
                return;
            var tco = res.Parameters.GetValue<TCO>("TCO");
            Instruction.InstructionInstance.Ndid.ID = tco.ID;
            // Converts the TCO's device ComplexID into the FileID of the matching net device, so
            // ND holds a file id rather than the complex id.
            Instruction.InstructionInstance.Ndid.ND = getNdid(tco.DeviceID.ComplexID);
            Instruction.TCOName = tco.Name + "/" + tco.DeviceName;
        }

        private ushort getNdid(uint complexID)
        {
            // First throws InvalidOperationException if no net device has that ComplexID.
            return NetDevices.First(d => d.HID.ComplexID == complexID).FileID;
        }

        private void removeTCO()
        {
            // Zero in both ID and ND marks the instruction as having no TCO.
            Instruction.InstructionInstance.Ndid.ID = 0;
            Instruction.InstructionInstance.Ndid.ND = 0;
            Instruction.TCOName = string.Empty;
        }

        private void accept()
        {
            // Only the first error is shown, and the dialog stays open until validation passes.
            ValidationResult vr = Instruction.Validate();
            if (!vr.IsValid)
                MessageBox.Show(vr.Errors[0].ErrorMessage);
            else
            {
                // The net device list goes back with the instruction so the caller can resolve the
                // ND file id.
                var dp = new DialogParameters
                    {{"Instruction", Instruction.InstructionInstance}, {"Devices", NetDevices}};
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK, dp));
            }
        }

        private void cancel()
        {
            RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel));
        }
    }
}
