/*
 * Contract for tree nodes that own observable child view models and a config list. TConfig is
 * covariant, but TView is invariant, so a cast to IHasChildren<ConfigObjectBase,
 * RubiconVisualObject> succeeds only when TView is exactly RubiconVisualObject.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Commands;
using SolsaRio.Configurations;

namespace RubiconConfigurator.UI.Models.Interfaces
{
    internal interface IHasChildren<out TConfig, TView>
        where TConfig : ConfigObjectBase
        where TView : RubiconVisualObject
    {
        DelegateCommand CreateChildCommand { get; }
        bool CanRemoveSelectedChild { get; }
        ObservableCollection<TView> Children { get; }
        IEnumerable<TConfig> Configs { get; }

        void AddChild(TView child);

        void RemoveChild(TView child);
        void CreateChild();

        void ClearChilds();
    }
}
