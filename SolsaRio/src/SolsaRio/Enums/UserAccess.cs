/*
 * Int-backed levels: ACCESS_LEVEL_ADMINISTRATOR is 0 and ACCESS_LEVEL_OPERATOR is 1.
 */
namespace SolsaRio.Enums
{
    public enum UserAccess
    {
        ACCESS_LEVEL_ADMINISTRATOR,
        ACCESS_LEVEL_OPERATOR
    }
}
