/*
 * Plays level 1 through Host to a win or a loss, then checks the result dialog, the gold paid, the
 * unlocked level and the saved stars. A won match is replayed in the same Host to check that the
 * gold was kept and that a replay pays less. Star counts are also checked on GlobalController
 * directly.
 */
using UnityEngine;
using Xunit;

/// <summary>Zombies bite, a match is won or lost, and level select shows the result and the reward.</summary>
public class MissionEndTests
{
    // Level 1 spawns one Jill (10 HP) at the first spawn point, straight ahead; two M9 shots (8 each) kill her.
    static readonly string[] Start = { "wait 2", "tap LevelInfo(Clone)#1", "tap btnPlay", "wait 3", "tap btnAnyKey" };
    /// <summary>
    /// Two single shots 0.5 s apart, then 15 s for the result dialog to appear.
    /// </summary>
    static readonly string[] ShootJillDead = { "wait 2", "keydown F", "keyup F", "wait 0.5", "keydown F", "keyup F", "wait 15" };

    /// <summary>
    /// Joins the command arrays, in order, into one script.
    /// </summary>
    static string[] Join(params string[][] parts) { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.SelectMany(parts, p => p)); }

    [Fact]
    public void AWonMatchPaysGoldUnlocksTheNextLevelAndAReplayPaysLess()
    {
        using (var host = new Host())
        {
            // After the result dialog is quit, level 2 can be selected and shows its name.
            string screen = host.Run(Join(Start, ShootJillDead, new[] { "screen", "tap DialogMissionResult(Clone)/btnQuit", "wait 1", "tap LevelInfo(Clone)#2", "screen" }));
            Assert.Contains("DialogMissionResult(Clone)/Kills: 1\n", screen);
            Assert.Contains("DialogMissionResult(Clone)/HealthLost: 0 %\n", screen);
            Assert.Contains("DialogMissionResult(Clone)/Accuracy: 100 %\n", screen);
            Assert.Contains("DialogMissionResult(Clone)/Reward: Reward 3\n", screen); // 2 hits x 7 gold / 7 rounds x 1.5 on a first win
            Assert.Contains("TopMenu/cashAmount: 13\n", screen);
            Assert.Contains("Middle/LevelTxt: Hospital Act 1", screen);
            // The prefs file on disk records level 1 with 3 stars, from 0 % health lost.
            Assert.Contains(@"\""listPlayerLevel\"":[{\""levelID\"":1,\""stars\"":3}]", System.IO.File.ReadAllText(host.Prefs));

            // Same Host, so the second game starts from the first game's save; its reward is 14 /
            // 7 = 2, times 1.1 = 2.2, shown as 2.
            screen = host.Run(Join(Start, ShootJillDead, new[] { "screen" }));
            Assert.Contains("TopMenu/cashAmount: 13\n", screen); // the gold was saved
            Assert.Contains("DialogMissionResult(Clone)/Reward: Reward 2\n", screen); // x 1.1 on a replayed level
        }
    }

    [Fact]
    public void StandingStillTheZombieBitesTheMatchIsLostAndNothingUnlocks()
    {
        using (var host = new Host())
        {
            // At 7 s the HP bar is partly down; 14 s later the match is lost.
            string screen = host.Run(Join(Start, new[] { "wait 7", "screen", "wait 14", "screen", "tap DialogMissionResult(Clone)/btnQuit", "wait 1", "tap LevelInfo(Clone)#2" }));
            Assert.Matches(@"CombatHUD\(Clone\)/sliderHP: 0\.[1-9]\n", screen);
            Assert.Contains("DialogMissionResult(Clone)/Kills: 0\n", screen);
            Assert.Contains("DialogMissionResult(Clone)/HealthLost: 100 %\n", screen);
            Assert.Contains("DialogMissionResult(Clone)/Reward: Reward 0\n", screen);
            Assert.Contains("TopMenu/cashAmount: 10\n", screen);
            Assert.Contains("error: LevelInfo(Clone)#2 is not interactable", screen);
        }
    }

    [Fact]
    public void StarsFollowTheHealthLost()
    {
        GlobalController gc = new GameObject("GlobalController").AddComponent<GlobalController>();
        // Up to 30 % health lost keeps 3 stars, 40 % gives 2, 90 % gives 1, and 100 % gives none.
        Assert.Equal(3, gc.CalStarFor(0));
        Assert.Equal(3, gc.CalStarFor(30));
        Assert.Equal(2, gc.CalStarFor(40));
        Assert.Equal(1, gc.CalStarFor(90));
        Assert.Equal(0, gc.CalStarFor(100));
    }
}
