using SolsaRio.Enums;
using Xunit;

namespace SolsaRio.Tests
{
    /// <summary>
    /// The panel statistic shown in the panel editor.
    /// </summary>
    public class StatisticTests
    {
        [Fact]
        public void LimitsAreThoseOfThePanelVersion()
        {
            var statistic = new Statistic(PPKType.PPK_E);

            Assert.Equal(RubiconManager.GetMax(PPKType.PPK_E, CompareCondition.CfgSize), statistic.Cfg.Max);
            Assert.Equal(RubiconManager.GetMax(PPKType.PPK_E, CompareCondition.UserCount), statistic.User.Max);
            Assert.NotEqual(0, statistic.Area.Max);
        }
    }
}
