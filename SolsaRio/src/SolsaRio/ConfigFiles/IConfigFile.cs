using SolsaRio.Configurations;

namespace SolsaRio.ConfigFiles
{
    /// <summary>
    /// A configuration file that yields the configuration object it holds.
    /// </summary>
    public interface IConfigFile<out T> where T : ConfigObjectBase
    {
        T ConfigObject { get; }
    }
}
