/*
 * The state for unsaved changes: dirty, not written, shown with the new_add icon, and bold unless
 * the node is a panel or areas node.
 */
using System;
using System.Windows;
using RubiconConfigurator.UI.Models.Objects;

namespace RubiconConfigurator.UI.Models.State
{
    class DirtyState : ObjectStateBase, IObjectState
    {
        public ObjectState StateValue => ObjectState.NOTSAVED;

        public Uri IconUri { get; } = new Uri("/ResourceLibrary;component/Images/new_add.png", UriKind.RelativeOrAbsolute);

        public bool Dirty => true;

        public bool Writed => false;

        public FontWeight FontWeight
        {
            get
            {
                FontWeight fontWeight;
                // Type patterns: PPKVM and AreasVM keep the normal weight. Any other object,
                // including a null one, falls to default and gets bold.
                switch (AssociatedObjectBase)
                {
                    case PPKVM _:
                    case AreasVM _:
                        fontWeight = FontWeights.Normal;
                        break;
                    default:
                        fontWeight = FontWeights.Bold;
                        break;
                }

                return fontWeight;
            }
        }

        public Visibility ImgVisibility => Visibility.Collapsed;
    }
}
