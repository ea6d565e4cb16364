namespace RubiconConfigurator.Helpers
{
    public enum RkBindingCmdType
    {
        Read,
        Delete,
        Erase
    }
}
