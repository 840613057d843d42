/*
 * Checks the reputation-to-level thresholds: 199 stays at level 1, 200 reaches level 2, and a huge
 * value gives 30.
 */
using Xunit;

public class LevelRulesTests
{
    [Fact]
    public void ReputationReachesALevelAtItsThresholdAndStopsAtTheTop()
    {
        Assert.Equal(1, LevelCalculators.ReputationToLevel(0));
        Assert.Equal(1, LevelCalculators.ReputationToLevel(199));
        Assert.Equal(2, LevelCalculators.ReputationToLevel(200));
        Assert.Equal(30, LevelCalculators.ReputationToLevel(10000000));
    }
}
