/*
 * Three selection modes: several areas, a single area, or a script.
 */
namespace RubiconConfigurator.UI.Helpers
{
    enum TCOSelectMode
    {
        MultiArea,
        OneArea,
        Script
    }

}
