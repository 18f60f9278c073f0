/*
 * The minigame challenges (J23 to J28): levels and experience, the four challenge scenes, pause and
 * tutorials.
 */
using UnityEngine;
using Xunit;

public class ChallengeTests : GameTest
{
    [Fact]
    public void J23_level_rules_through_BallLevelManager()
    {
        var manager = new GameObject("Ball").AddComponent<BallLevelManager>();
        Assert.Equal(1, manager.Level);
        Assert.Equal(100, manager.Price);

        manager.AddExperience(900);
        Assert.Equal(2, manager.Level);
        Assert.Equal(150, manager.Price);
        Assert.Equal(1700, manager.ExpToNextLevel);

        PlayerPrefs.SetInt("CollectedCoin", 100);
        PlayerPrefs.SetInt("CoinCache", 49);
        Assert.False(manager.IsPlayable());
        PlayerPrefs.SetInt("CoinCache", 50);
        Assert.True(manager.IsPlayable());

        Assert.True(manager.IsNewRecord(30));
        Assert.False(manager.IsNewRecord(20));
        var reopened = new GameObject("Ball").AddComponent<BallLevelManager>();
        Assert.Equal(2, reopened.Level);
        Assert.Equal(30, reopened.Record);
    }
}
