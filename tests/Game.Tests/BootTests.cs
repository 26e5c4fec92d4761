/*
 * Drives a fresh game through Host's command script and checks level select as it is first shown,
 * and that quitting asks before it ends the run.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void StartsAtLevelSelectWithAFreshSave()
    {
        using (var host = new Host())
        {
            // Level 2 is tapped first to show it is locked on a fresh save; tapping level 1 then
            // selects it, so the last screen shows City Act 1.
            string screen = host.Run("wait 2", "screen", "tap LevelInfo(Clone)#2", "tap LevelInfo(Clone)#1", "screen");
            Assert.Contains("TopMenu/cashAmount: 10\n", screen);
            Assert.Contains("Middle/LevelTxt: City Act 1", screen);
            Assert.Contains("Middle/Desciption: Your mission", screen);
            Assert.Contains("MainWeapon/WeaponName: M 9", screen);
            Assert.Contains("buttons: btnSettings btnDaily btnTreasury btnFreeGold btnQuit LevelInfo(Clone) btnWeapon btnPlay\n", screen);
            Assert.Contains("error: LevelInfo(Clone)#2 is not interactable", screen);
        }
    }

    [Fact]
    public void QuitAsksFirstAndEndsTheRunOnYes()
    {
        using (var host = new Host())
        {
            string screen = host.Run("wait 2", "tap btnQuit", "wait 1", "tap btnNo", "wait 1", "screen",
                "tap btnQuit", "wait 1", "tap btnYes", "screen");
            Assert.Contains("buttons: btnSettings btnDaily btnTreasury btnFreeGold btnQuit LevelInfo(Clone) btnWeapon btnPlay\n", screen);
            Assert.DoesNotContain("DialogYesNo", screen);
            // Only the screen taken after No prints a buttons line; the screen taken after Yes
            // prints none, as the run has ended.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "buttons:"));
        }
    }
}
