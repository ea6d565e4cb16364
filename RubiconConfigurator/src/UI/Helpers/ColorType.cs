/*
 * Ten uint-backed enum values, COLOR_FIRE = 0 through COLOR_COMMAND = 9.
 */
namespace RubiconConfigurator.UI.Helpers
{
    public enum ColorType : uint
    {
        COLOR_FIRE, COLOR_ALARM, COLOR_NOT_READY, COLOR_FAULT, COLOR_BYPASS, COLOR_ON, COLOR_TECH, COLOR_ARMED,
        COLOR_DEFAULT, COLOR_COMMAND
    }
}
