/*
 * Contracts for view models holding configuration objects: IVirtConfig replaces and exposes a
 * collection, IConfig joins a typed CFG with untyped Config access and single-object Update, and
 * contravariant IUpdateCFG lets a base-config updater accept derived configs.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using RubiconConfigurator.UI.Models.Children;
using SolsaRio.Configurations;

namespace RubiconConfigurator.UI.Models
{
    internal interface IVirtConfig<T> where T : ConfigObjectBase
    {
        void Update(IEnumerable<T> cfgs);
        IEnumerable<T> Configs { get; }
    }

    internal interface IUpdateCFG<in T> where T : ConfigObjectBase
    {
        void Update(T cfg);
    }

    internal interface IGetConfig
    {
        ConfigObjectBase Config { get; set; }
    }

    internal interface IConfig<T> : IGetConfig, IUpdateCFG<T> where T: ConfigObjectBase
    {
        T CFG { get; }
    }
}
