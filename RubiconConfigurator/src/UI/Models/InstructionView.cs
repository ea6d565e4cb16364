/*
 * Bindable wrapper around a script Instruction, used to display and edit it. The name properties
 * read and write straight through to the wrapped instruction and raise change notifications.
 * Replacing the instruction announces all of them again.
 */
using Prism.Mvvm;
using SolsaRio.Configurations.Scripts;
using SolsaRio.Extensions;
using System;

namespace RubiconConfigurator.UI.Models
{
    /// <summary>
    /// Инструкция сценария.
    /// </summary>
    internal class InstructionView : BindableBase
    {
        #region Properties

        private Instruction _instruction;
        private string _typeName;

        /// <summary>
        /// The getters below all dereference Instruction, so it must be non-null before any of them
        /// is read; the constructor sets it first.
        /// </summary>
        public Instruction Instruction
        {
            get => _instruction;
            set
            {
                SetProperty(ref _instruction, value);
                RaisePropertyChanged(nameof(TypeName));
                RaisePropertyChanged(nameof(ArgumentName));
                RaisePropertyChanged(nameof(ObjectName));
                RaisePropertyChanged(nameof(OperatorName));
            }
        }

        public string TypeName
        {
            // The text comes from Instruction.Type through GetString, so it changes only when the
            // instruction or its type changes.
            get => Instruction.Type.GetString();
            set => SetProperty(ref _typeName, value);
        }

        public string ArgumentName
        {
            get => Instruction.ArgumentName;
            set
            {
                // Written into the wrapped Instruction object, so any other holder of the same
                // reference sees the change.
                Instruction.ArgumentName = value;
                RaisePropertyChanged(nameof(ArgumentName));
            }
        }

        public string ObjectName
        {
            get => Instruction.ObjectName;
            set
            {
                Instruction.ObjectName = value;
                RaisePropertyChanged(nameof(ObjectName));
            }
        }

        public string OperatorName
        {
            get => Instruction.OperatorName;
            set
            {
                Instruction.OperatorName = value;
                RaisePropertyChanged(nameof(OperatorName));
            }
        }

        #endregion

        #region Methods

        public InstructionView(Instruction instruction)
        {
            Instruction = instruction;
        }

        #endregion
    }
}
