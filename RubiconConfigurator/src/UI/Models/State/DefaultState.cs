/*
 * The initial state of every object: no icon, not dirty, not written, normal font.
 */
using System;
using System.Windows;

namespace RubiconConfigurator.UI.Models.State
{
    class DefaultState : ObjectStateBase, IObjectState
    {
        public ObjectState StateValue => ObjectState.DEFAULT;

        public Uri IconUri => null;

        public bool Dirty => false;

        public bool Writed => false;

        public FontWeight FontWeight { get; } = FontWeights.Normal;
    }
}
