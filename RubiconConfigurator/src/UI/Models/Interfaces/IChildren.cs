/*
 * Lets a tree node expose child nodes; Utils.ShowConfigurationDifferences recurses through it to
 * reach every descendant.
 */
using System.Collections.Generic;
using RubiconConfigurator.UI.Models;
using RubiconConfigurator.UI.Models.State;

namespace RubiconConfigurator.UI.Models.Interfaces
{
    /// <summary>
    /// Коллекция элементов дерева
    /// </summary>
    internal interface IChildren
    {
        IEnumerable<RubiconObjectBase> Children { get; }
    }
}
