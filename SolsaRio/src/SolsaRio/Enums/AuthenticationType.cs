/*
 * Declares no members; a value of it carries only a number, 0 by default.
 */
namespace SolsaRio.Enums
{
    public enum AuthenticationType
    {

    }
}
