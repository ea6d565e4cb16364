/*
 * The state after a successful write: written, not dirty, normal font, and no icon because IconUri
 * is never set.
 */
using System;
using System.Windows;

namespace RubiconConfigurator.UI.Models.State
{
    class SavedState : ObjectStateBase, IObjectState
    {
        public ObjectState StateValue => ObjectState.SAVED_WRITED;

        public Uri IconUri { get; }

        public bool Dirty => false;

        public bool Writed => true;

        public FontWeight FontWeight => FontWeights.Normal;
    }
}
