/*
 * The state of a configuration that is saved but not written: not dirty, not written, marked with
 * the star icon.
 */
using System;
using System.Windows;

namespace RubiconConfigurator.UI.Models.State
{
    class SavedNotWritedState : ObjectStateBase, IObjectState
    {
        public ObjectState StateValue => ObjectState.SAVEDNOTWRITED;

        public bool Dirty => false;
        public bool Writed => false;

        public Uri IconUri { get; } = new Uri("/ResourceLibrary;component/Images/star.png", UriKind.Relative);
        public FontWeight FontWeight => FontWeights.Normal;

        public SavedNotWritedState()
        {
            // Among the shown states, only this one makes its icon visible.
            IconVisibility = Visibility.Visible;
        }
    }
}
