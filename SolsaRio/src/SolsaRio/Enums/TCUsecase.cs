/*
 * Ushort-backed use cases numbered upward from ACCESS_POINT = 1 in declaration order, so
 * UNIVERSAL_OUTPUT is 27; UNUSED takes 0 explicitly.
 */
namespace SolsaRio.Enums
{
    public enum TCUsecase : ushort
    {
        ACCESS_POINT = 1,
        ALARM_INPUT,
        ALARM_OUTPUT,
        ANNUNCIATOR,
        AREA_LINK,
        ARM_OUTPUT,
        BUTTON_ARM,
        BUTTON_DISARM,
        DIRECTION,
        DUTY_CONTROL_INPUT,
        EVACUATION_OUTPUT,
        EXTINGUISH_OUTPUT,
        FAILURE_INPUT,
        FAILURE_OUTPUT,
        FALSE_FIRE,
        FIRE,
        FIRE1_OUTPUT,
        FIRE2_OUTPUT,
        LAUNCH_CANCELED_INPUT,
        LAUNCH_ENDS_INPUT,
        MANUAL_FIRE,
        READER,
        REMOTE_CONTROL_INPUT,
        RESET_INPUT,
        SOUND_AND_LIGHT_OUTPUT,
        TECHNO_INPUT,
        UNIVERSAL_OUTPUT,
        UNUSED = 0,
        /// <summary>
        /// 28 is one past UNIVERSAL_OUTPUT, so it collides with no other member.
        /// </summary>
        Toggled = 28
    }
}
