namespace SolsaRio.Enums
{
    public enum ArgumentType
    {

    }
}
