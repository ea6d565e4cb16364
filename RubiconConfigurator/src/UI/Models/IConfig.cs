/*
 * Interfaces for model objects that expose their configurations. IConfig updates from one config
 * and has a file ID, while IVirtConfig updates from many.
 */
using SolsaRio.Configurations;
using System.Collections.Generic;

namespace RubiconConfigurator.UI.Models
{
    interface IConfig : IGetCFG
    {
        void Update(ConfigObjectBase cfg);
        ushort FileID { get; }
    }

    interface IVirtConfig : IGetCFG
    {
        void Update(IEnumerable<ConfigObjectBase> cfgs);
    }


    interface IGetCFG
    {
        IEnumerable<ConfigObjectBase> GetConfigs();
    }
}
