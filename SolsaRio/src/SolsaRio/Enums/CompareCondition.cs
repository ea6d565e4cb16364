/*
 * Names of the compared quantities, numbered 0 (AreaCount) to 8 (UserCount) in declaration order.
 */
namespace SolsaRio.Enums
{
    public enum CompareCondition
    {
        AreaCount,
        AUCount,
        CfgSize,
        FileCount,
        Ka2Count,
        NetDeviceCount,
        NodeCount,
        ScriptInstrCount,
        UserCount
    }
}
