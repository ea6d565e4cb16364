/*
 * Defines three command kinds, binding, remove request and reset request; Binding is the default.
 */
namespace RubiconConfigurator.Helpers
{
    public enum RkBindingCmdType
    {
        Binding,
        RemoveRequest,
        ResetRequest
    }
}
