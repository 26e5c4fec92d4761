/*
 * Checks the level-select side features against the saved state. Most tests seed the save with
 * host.Save, run a command script with host.Run, and read the printed screen or the reloaded save
 * from host.Load. Times in the save are seconds set relative to Now, and day checks compare with
 * Today's day of year. PurchaseGrantTests instead boots one game inside the test process and calls
 * the purchase callback directly, so grants can be checked without a paying store. Its tests share
 * that game and its save, so each one closes the dialogs it opened.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Security;
using Stubs;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Daily challenge, free gold, share, sale-off, treasury, and their rules, through the console host.</summary>
public class DailyAdsShareStoreTests
{
    /// <summary>
    /// Save times such as nextAdAvailableSec and nextSaleOffSec are set relative to this value, in
    /// seconds.
    /// </summary>
    static long Now { get { return DateTime.Now.TotalSeconds(); } }
    /// <summary>
    /// Day of year, 1 to 366, the unit the save uses for lastDayOpenDialogDaily and
    /// lastPlayDailyDay.
    /// </summary>
    static int Today { get { return DateTime.Now.DayOfYear; } }


    /// <summary>Opens the daily dialog, plays, and fights until bitten to death: bursts of a magazine swept over the three
    /// spawn bearings (100 px is 14 degrees at the saved sensitivity), then a reload.</summary>
    static string[] PlayDaily()
    {
        // Each sweep drags +100, -200 and +100 px, so the aim visits right, then left, and ends
        // where it began. A sweep takes 1.5 s, and a burst takes 6 s of fire plus a 5 s reload
        // wait, so twelve bursts give about 132 s of fighting before the result dialog is read and
        // quit.
        var c = new List<string> { "wait 2", "tap btnDaily", "wait 2", "screen", "tap btnPlayNow", "wait 3", "tap btnAnyKey", "wait 1", "screen" };
        for (int burst = 0; burst < 12; burst++)
        {
            c.Add("hold btnFire");
            for (int sweep = 0; sweep < 4; sweep++)
                c.AddRange(new[] { "drag AimArea 100 0", "wait 0.5", "drag AimArea -200 0", "wait 0.5", "drag AimArea 100 0", "wait 0.5" });
            c.AddRange(new[] { "release btnFire", "tap btnReload", "wait 5" });
        }
        c.AddRange(new[] { "screen", "tap DialogChallengeResult(Clone)/btnQuit", "wait 2", "screen" });
        return c.ToArray();
    }

    [Fact]
    public void DailyChallengeFightsWithTheDailyWeaponAndPaysAReachedTargetOnce()
    {
        using (var host = new Host())
        {
            host.Save(save => save.dailyRotatingWpIdx = 2); // a new day turns it to 0: the MiniGun
            // Both runs share one Host and its save on the same day, so the second run sees the
            // first run's streak mark and its finished target.
            string first = host.Run(PlayDaily()), second = host.Run(PlayDaily());
            Assert.Contains("DialogDailyPlay(Clone)/Desc: A devastating 6-barrel machine gun", first);
            Assert.Contains("DialogDailyPlay(Clone)/Target1/Reward: + 100\n", first);
            Assert.Contains("CombatHUD(Clone)/Ammo/txtAmmoInMagazine: 50\n", first);
            Assert.Contains("CombatHUD(Clone)/Ammo/txtAmmoInTotal: ∞\n", first);
            // Any kill count from 5 to 9 passes, which is enough for Target1's 5 kills without
            // tying the test to how many sweeps land.
            Assert.Matches("DialogChallengeResult\\(Clone\\)/Kills: [5-9]\n", first);
            Assert.Contains("DialogChallengeResult(Clone)/Reward: 100\n", first);
            // 10 starting gold plus the 100 target reward.
            Assert.Contains("TopMenu/cashAmount: 110\n", first);
            Assert.Contains("btnSaleOff/saleOffTimeRemain: ", first); // the daily weapon is not owned: its sale-off starts
            Assert.Contains("DialogDailyPlay(Clone)/StreakDays/Day1/checkMark: played\n", second);
            Assert.Contains("DialogDailyPlay(Clone)/Target1/checkMark: done\n", second);
            Assert.Matches("DialogChallengeResult\\(Clone\\)/Kills: [5-9]\n", second);
            // Target1 was already done today, so the same kills pay nothing.
            Assert.Contains("DialogChallengeResult(Clone)/Reward: 0\n", second);
            Assert.Equal(110, host.Load().coin.GetSecureValue<int>());
        }
    }

    [Fact]
    public void X2AfterAFinishedMissionPaysTheMissionGoldAgain()
    {
        using (var host = new Host())
        {
            // Two F presses 0.5 s apart kill level 1's zombie; the 15 s wait lets the result
            // dialog appear before btnX2 is tapped.
            string s = host.Run("wait 2", "tap btnPlay", "wait 3", "tap btnAnyKey", "wait 2", "keydown F", "keyup F", "wait 0.5", "keydown F",
                "keyup F", "wait 15", "screen", "tap btnX2", "wait 1", "tap DialogMissionResult(Clone)/btnQuit", "wait 2", "screen");
            Assert.Contains("DialogMissionResult(Clone)/Reward: Reward 3\n", s);
            // 10 starting gold, plus 3 for the win, plus 3 again from X2.
            Assert.Contains("TopMenu/cashAmount: 16\n", s);
            Assert.Equal(16, host.Load().coin.GetSecureValue<int>());
        }
    }

    [Fact]
    public void FreeGoldPaysTheTierAndTheCooldownRefusesASecondWatch()
    {
        using (var host = new Host())
        {
            // The second watch is tried after reopening the dialog, while the cooldown from the
            // first watch is still running.
            string s = host.Run("wait 2", "tap btnFreeGold", "wait 2", "screen", "tap btnWatch", "wait 2", "screen",
                "tap btnOK", "wait 1", "tap btnFreeGold", "wait 2", "tap btnWatch", "screen");
            Assert.Contains("DialogFreeGold(Clone)/Content: Watch a short video to receive : 10\n", s);
            Assert.Contains("DialogFreeGold(Clone)/Process: 0 / 10\n", s);
            Assert.Contains("DialogOK(Clone)/Content: You have received 10 \n", s);
            Assert.Contains("TopMenu/cashAmount: 20\n", s);
            Assert.Contains("DialogFreeGold(Clone)/Process: 1 / 10\n", s);
            // Between 1m 50s and 1m 59s remain after the 2 s wait that follows the watch.
            Assert.Matches("btnWatch/TimeRemain: 1m 5\\ds\n", s);
            Assert.Contains("error: btnWatch is not interactable", s);
        }
    }

    [Fact]
    public void FreeGoldCooldownEndsAtTheSavedTime()
    {
        using (var host = new Host())
        {
            // With the cooldown ending 30 s ahead, the first screen, about 4 s in, shows 20 to 29
            // s left; after the 30 s wait the cooldown has passed and the watch pays.
            host.Save(save => save.nextAdAvailableSec = Now + 30);
            string s = host.Run("wait 2", "tap btnFreeGold", "wait 2", "screen", "wait 30", "screen", "tap btnWatch", "wait 2", "screen");
            Assert.Matches("btnWatch/TimeRemain: 0m 2\\ds\n", s);
            string[] buttons = s.Split('\n').Where(l => l.StartsWith("buttons:")).ToArray();
            // The buttons line leaves out btnWatch while the cooldown runs and lists it once the
            // cooldown ends.
            Assert.DoesNotContain("btnWatch", buttons[0]);
            Assert.Contains("btnWatch", buttons[1]);
            Assert.Contains("DialogOK(Clone)/Content: You have received 10 \n", s);
        }
    }

    [Fact]
    public void FreeGoldStillOpensWhenTheTimeRequestFails()
    {
        // Nothing serves port 1 of localhost, so the time request cannot succeed.
        using (var host = new Host { TimeUrl = "http://localhost:1/" })
        {
            string s = host.Run("wait 2", "tap btnFreeGold", "wait 2", "screen");
            Assert.Contains("DialogFreeGold(Clone)/Content: Watch a short video to receive : 10\n", s);
            Assert.Contains("buttons: btnQuit\n", s); // the loading dialog is gone
        }
    }

    [Fact]
    public void FreeGoldAndShareShowTheTierOfTheSavedCount()
    {
        var shown = new List<string>();
        // Each step uses its own fresh Host, so the counts set in one step never reach the other
        // step's save.
        foreach (int step in new[] { 0, 1 })
            using (var host = new Host())
            {
                host.Save(save =>
                {
                    // Moves the first play two days (2 × 86400 s) into the past, beyond the day
                    // that sharing waits for.
                    save.firstTimePlaySec -= 2 * 86400;
                    // Step 0 sets counts inside tiers that still have a next tier; step 1 sets
                    // counts in the last tier, so no Next line is shown.
                    save.watchedVidCount = ACValue.Create(step == 0 ? 10 : 90);
                    save.shareFBCount = ACValue.Create(step == 0 ? 2 : 30);
                });
                shown.Add(host.Run("wait 2", "tap btnFreeGold", "wait 2", "screen", "tap DialogFreeGold(Clone)/btnQuit", "wait 1",
                    "tap btnShareFB", "wait 1", "screen"));
            }
        // With 10 watches, a video pays 14 and counts 0 of 10 toward the next tier's 20; with 2
        // shares, the count is 2 of 5 toward 100, above the current 70.
        Assert.Contains("Content: Watch a short video to receive : 14\n", shown[0]);
        Assert.Contains("DialogFreeGold(Clone)/Process: 0 / 10\n", shown[0]);
        Assert.Contains("DialogFreeGold(Clone)/Next: next : 20\n", shown[0]);
        Assert.Contains("DialogFBShare(Clone)/Process: 2 / 5\n", shown[0]);
        Assert.Contains("DialogFBShare(Clone)/CurrentReward: current : 70\n", shown[0]);
        Assert.Contains("DialogFBShare(Clone)/NextReward: next : 100\n", shown[0]);
        // 90 watches pay 34 and 30 shares pay 170, and neither has a further tier.
        Assert.Contains("Content: Watch a short video to receive : 34\n", shown[1]);
        Assert.DoesNotContain("DialogFreeGold(Clone)/Next:", shown[1]);
        Assert.Contains("DialogFBShare(Clone)/CurrentReward: current : 170\n", shown[1]);
        Assert.DoesNotContain("NextReward", shown[1]);
    }

    [Fact]
    public void ShareADayAfterTheFirstPlayPaysTheFirstTierOnceADay()
    {
        using (var host = new Host())
        {
            host.Save(save => save.firstTimePlaySec -= 2 * 86400);
            // The screen is printed once before btnShare is tapped and once after.
            string s = host.Run("wait 2", "tap btnShareFB", "wait 1", "screen", "tap btnShare", "wait 2", "screen");
            Assert.Contains("DialogFBShare(Clone)/Process: 0 / 2\n", s);
            Assert.Contains("DialogFBShare(Clone)/CurrentReward: current : 50\n", s);
            // 10 starting gold plus the first tier's 50.
            Assert.Contains("TopMenu/cashAmount: 60\n", s);
            Assert.Contains("DialogFBShare(Clone)/Process: 1 / 2\n", s);
            Assert.Contains("buttons: btnShare btnQuit\n", s);
            // After one share the last screen offers only btnQuit, so a second share on the same
            // day cannot be made.
            Assert.EndsWith("buttons: btnQuit\n", s);
        }
    }

    [Fact]
    public void TreasuryShowsTheStorePricesAndAnUnpaidPurchaseGrantsNothing()
    {
        using (var host = new Host())
        {
            // The store does not pay for this tap, so the purchase never completes.
            string s = host.Run("wait 2", "tap btnTreasury", "wait 1", "tap GoldPack1", "wait 2", "screen");
            Assert.Contains("Grid/GoldPack1/Text: + 45\n", s);
            Assert.Contains("Grid/GoldPack1/TxtPrice: $0.99\n", s);
            Assert.Contains("Grid/GoldPack6/Text: + 7600\n", s);
            Assert.Contains("Grid/GoldPack6/TxtPrice: $49.99\n", s);
            // Gold stays at 10 and isFirstTimeCharge is still true, so the first-time bonus is not
            // used up.
            Assert.Contains("TopMenu/cashAmount: 10\n", s);
            Assert.DoesNotContain("DialogOK", s);
            Assert.True(host.Load().isFirstTimeCharge);
        }
    }

    [Fact]
    public void SaleOffShowsTheDailyWeaponAtTheStorePriceAndAnUnpaidPurchaseGrantsNothing()
    {
        using (var host = new Host())
        {
            // Index 1 is the FlameThrower, and the sale-off is set to end two hours from now.
            host.Save(save => { save.dailyRotatingWpIdx = 1; save.nextSaleOffSec = Now + 7200; });
            string s = host.Run("wait 2", "screen", "tap btnSaleOff", "wait 1", "screen", "tap btnBuyNow", "wait 1", "screen");
            // After the 2 s wait the countdown shows from 1h 59m 50s to 1h 59m 59s; 2h 0m 0s is
            // accepted too.
            Assert.Matches("btnSaleOff/saleOffTimeRemain: (1h 59m 5\\d|2h 0m 0)s\n", s);
            Assert.Contains("DialogSaleOff(Clone)/TxtWeaponDesc: When bullets, shells, and explosives won't get the job done, burn it down!", s);
            Assert.Contains("DialogSaleOff(Clone)/btnBuyNow/TxtPrice: $4.99\n", s);
            Assert.DoesNotContain("DialogOK", s);
            // Only the starting weapon is still owned.
            Assert.Single(host.Load().listPlayerWeapons);
        }
    }

    [Fact]
    public void DailyDialogRotatesTheWeaponAndResetsTargetsOnlyOnANewDay()
    {
        var shown = new List<string>();
        // No DayOfYear is 0, since it starts at 1, so the first run always counts as a new day;
        // Today makes the second run the same day.
        foreach (int lastDay in new[] { 0, Today })
            using (var host = new Host())
            {
                host.Save(save =>
                {
                    save.lastDayOpenDialogDaily = lastDay;
                    save.dailyRotatingWpIdx = 2;
                    // Target1 is marked as reached; only the same-day run keeps that mark.
                    save.listDailyTargetArchieve = new List<bool> { true, false, false };
                });
                shown.Add(host.Run("wait 2", "tap btnDaily", "wait 2", "screen"));
            }
        // On a new day the MiniGun shows and all targets reset; on the same day the RPG stays and
        // Target1 keeps its done mark, so the next reward shown is Target2's 250.
        Assert.Contains("Desc: A devastating 6-barrel machine gun", shown[0]);
        Assert.Contains("Target1/Kills: 5 | Kills\n", shown[0]);
        Assert.Contains("Target1/Reward: + 100\n", shown[0]);
        Assert.DoesNotContain("checkMark: done", shown[0]);
        Assert.Contains("Desc: A portable, shoulder-launched, anti-tank weapon", shown[1]);
        Assert.Contains("Target1/checkMark: done\n", shown[1]);
        Assert.DoesNotContain("Target1/Reward", shown[1]);
        Assert.Contains("Target2/Reward: + 250\n", shown[1]);
    }

    [Fact]
    public void PlayingTheDailyCountsTheStreakAndPaysAtTheMaxStreak()
    {
        var saves = new List<PlayerSaveVersion1>();
        // Streak 1 is an ordinary count; streak 5 is one short of the play that pays and resets
        // the streak.
        foreach (int streak in new[] { 1, 5 })
            using (var host = new Host())
            {
                host.Save(save => save.dailyPlayStreak = streak);
                // The run stops 3 s after btnPlayNow, so the streak is counted when play starts,
                // not when the fight ends.
                string s = host.Run("wait 2", "tap btnDaily", "wait 2", "screen", "tap btnPlayNow", "wait 3");
                // The number of split pieces, less one, is how many days show a played mark, and
                // it must equal the saved streak.
                Assert.Equal(streak, s.Split("checkMark: played").Length - 1);
                saves.Add(host.Load());
            }
        // From 1 the streak goes to 2, and no gold is paid.
        Assert.Equal(2, saves[0].dailyPlayStreak);
        Assert.Equal(10, saves[0].coin.GetSecureValue<int>());
        // From 5 the play pays 300 (10 to 310) and the streak restarts at 0, with today saved as
        // the last play day.
        Assert.Equal(0, saves[1].dailyPlayStreak);
        Assert.Equal(310, saves[1].coin.GetSecureValue<int>());
        Assert.Equal(Today, saves[1].lastPlayDailyDay);
    }
}

/// <summary>
/// What a purchase grants, behind the receipt validator: the game's own callback given to Purchaser.BuyProductID is
/// called with the store's product. One game runs in this process for these tests, after the tests run in parallel.
/// </summary>
[CollectionDefinition("in-process game", DisableParallelization = true)]
public class InProcessGame { }

/// <summary>
/// These tests share one game booted inside this process, with no Host, so they run one at a time
/// in the collection defined above, and each closes the dialogs it opened before it ends.
/// </summary>
[Collection("in-process game")]
public class PurchaseGrantTests
{
    /// <summary>
    /// Runtime.errors count taken after boot; every Run asserts that the count has not grown.
    /// </summary>
    static int errorsBefore;
    /// <summary>
    /// Boot runs once, when the class is first used; every test asserts its result, so the boot
    /// happens before any test acts.
    /// </summary>
    static readonly bool booted = Boot();

    static bool Boot()
    {
        // A new temp file for the prefs, so this game never reads a save left by an earlier run.
        Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", Path.Combine(Path.GetTempPath(), "zs-test-" + Guid.NewGuid().ToString("N") + ".json"));
        // The scene builder is installed before Main is loaded.
        SceneManager.sceneBuilder = Scenes.Build;
        SceneManager.LoadScene("Main");
        errorsBefore = Runtime.errors.Count; // what other tests of this process left behind
        // Lets level select come up before any test taps.
        Run("wait 2");
        return true;
    }

    static string Run(params string[] lines)
    {
        var output = new StringWriter();
        // The command lines are fed to the console device as one newline-joined script, and its
        // printed output is returned.
        ConsoleDevice.Run(new StringReader(string.Join("\n", lines)), output);
        // Any error logged while the script ran fails the test.
        Assert.Equal(errorsBefore, Runtime.errors.Count);
        return output.ToString();
    }

    /// <summary>
    /// Read from the live save in memory, not from a file.
    /// </summary>
    static int Gold { get { return PlayerSave.Ins.GetGold().GetSecureValue<int>(); } }

    static void GrantBehindTheValidator(string productID)
    {
        // Starting a purchase stores the game's grant callback in Purchaser's private purchaseCB,
        // so a purchase must be started first or there is no callback to call.
        var grant = (Action<Product>)typeof(Purchaser).GetField("purchaseCB", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Purchaser.Ins);
        // The store controller is a private static field, so it is read with a null target.
        var store = (IStoreController)typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        // Passing the store's product with this ID runs the grant as a completed purchase would,
        // without the receipt check.
        grant(store.products.WithID(productID));
    }

    [Fact]
    public void TreasuryPurchaseAddsThePackGoldDoubledTheFirstTime()
    {
        Assert.True(booted);
        // Sets the first-time charge so that the first grant is doubled.
        PlayerSave.Ins.GetSetFirstTimeCharge(1);
        int gold = Gold;
        Run("tap btnTreasury", "wait 1", "tap GoldPack2");
        // Tapping the pack alone pays nothing.
        Assert.Equal(gold, Gold);
        GrantBehindTheValidator("gold_2dollar");
        // GoldPack2 grants 200, doubled to 400 on the first charge.
        Assert.Equal(gold + 400, Gold);
        Assert.Contains("DialogOK(Clone)/Content: Transaction completed.", Run("wait 1", "screen", "tap btnOK", "wait 1"));
        Run("tap btnTreasury", "wait 1", "tap GoldPack2");
        GrantBehindTheValidator("gold_2dollar");
        // The second grant adds 200 more, not doubled: 400 + 200 = 600.
        Assert.Equal(gold + 600, Gold);
        Run("wait 1", "tap btnOK", "wait 1");
    }

    [Fact]
    public void SaleOffPurchaseEquipsTheDailyWeaponInSlot2OnlyWhenSlot2IsFree()
    {
        Assert.True(booted);
        // Index 1 is the FlameThrower; the sale-off is kept running for two hours.
        PlayerSave.Ins.GetSetDailyRotatingWpIdx(1);
        PlayerSave.Ins.GetSetNextSaleOffTime(Now() + 7200);
        Run("wait 2", "tap btnSaleOff", "wait 1", "tap btnBuyNow");
        Assert.Null(PlayerSave.Ins.GetWeaponSave(CydaFen.WeaponID.FlameThrower));
        GrantBehindTheValidator(CydaFen.Const.SALEOFF_5DOLLAR);
        // Slot 2 is free, so the bought weapon is equipped there.
        Assert.Equal(2, PlayerSave.Ins.GetWeaponSave(CydaFen.WeaponID.FlameThrower).equipSlot);
        Assert.Contains("Content: You have successfully bought item.\n", Run("wait 1", "screen", "tap btnOK", "wait 1"));

        PlayerSave.Ins.GetSetDailyRotatingWpIdx(2);
        // Invokes the button's listener directly to reopen the dialog, with the RPG now the daily
        // weapon.
        LevelSelection.Ins.btnSaleOff.onClick.Invoke();
        Run("wait 1", "tap btnBuyNow");
        GrantBehindTheValidator(CydaFen.Const.SALEOFF_10DOLLAR);
        // Slot 2 is held by the FlameThrower, so the RPG is owned but not equipped, at slot -1.
        Assert.Equal(-1, PlayerSave.Ins.GetWeaponSave(CydaFen.WeaponID.RPG).equipSlot);
        Assert.Equal(2, PlayerSave.Ins.GetWeaponSave(CydaFen.WeaponID.FlameThrower).equipSlot);
        Assert.Contains("Go to shop to equip newly bought weapon", Run("wait 1", "screen", "tap btnOK", "wait 1"));
    }

    [Fact]
    public void APaidPurchaseTheValidatorRefusesGrantsNothing()
    {
        Assert.True(booted);
        int gold = Gold;
        // The store pays for the next purchase; the flag is cleared once that purchase is taken.
        FakeStore.PayNextPurchase = true;
        Run("tap btnTreasury", "wait 1", "tap GoldPack6", "wait 1");
        Assert.False(FakeStore.PayNextPurchase);
        // The gold is unchanged despite the payment, because the purchase is refused.
        Assert.Equal(gold, Gold);
        Run("tap DialogTreasury(Clone)/btnQuit", "wait 1");
    }

    static long Now() { return DateTime.Now.TotalSeconds(); }
}
