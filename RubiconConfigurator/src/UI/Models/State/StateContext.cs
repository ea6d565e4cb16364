/*
 * Tracks the state of one tree object by switching among four state instances owned by this
 * context, starting in the default state. ChangeState maps an ObjectState value to one of them,
 * and the State and IsDirty notifications refresh bindings.
 */
using Prism.Mvvm;

namespace RubiconConfigurator.UI.Models.State
{
    class StateContext : BindableBase
    {
        private IObjectState _state;

        private readonly IObjectState _default = new DefaultState();
        private readonly IObjectState _savedState = new SavedState();
        private readonly IObjectState _dirtyState = new DirtyState();
        private readonly IObjectState _savedNotWritedState = new SavedNotWritedState();

        public IObjectState State
        {
            get => _state;
            private set => SetProperty(ref _state, value);
        }

        /// <summary>
        /// Both are derived from State, but ChangeState re-raises only IsDirty.
        /// </summary>
        public bool IsDirty => State.Dirty;
        public bool NotWrited => !State.Writed;

        public RubiconVisualObjectBase VisualObjectBase { get; }

        public StateContext(RubiconVisualObjectBase visualObjectBase)
        {
            VisualObjectBase = visualObjectBase;
            State = _default;
        }

        internal void ChangeState(ObjectState stateValue)
        {
            // Asking for the current state does nothing and raises no notifications.
            if (State?.StateValue == stateValue)
            {
                return;
            }
            IObjectState state;
            switch (stateValue)
            {
                case ObjectState.NOTSAVED:
                    state = _dirtyState;
                    break;
                case ObjectState.SAVED_WRITED:
                    state = _savedState;
                    break;
                case ObjectState.SAVEDNOTWRITED:
                    state = _savedNotWritedState;
                    break;
                // Any other value, DEFAULT included, keeps the current state, so this method never
                // leads back to the default instance.
                default:
                    state = State;
                    break;
            }

            if (state == null)
                return;
            State = state;
            RaisePropertyChanged(nameof(IsDirty));
        }
    }
}
