/*
 * Declares no members, so its only value with a name is none; the default is 0.
 */
namespace SolsaRio.Enums
{
    public enum AUSTATE
    {

    }
}
