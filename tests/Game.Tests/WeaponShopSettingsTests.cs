/*
 * Drives the game with scripted taps, waits and screen dumps on a Host, and checks the weapon
 * shop, the settings dialog and what a second Run reads back from the save. Each test builds a
 * Host, sometimes seeded by WithSave, and passes command strings to Run. Run returns text with one
 * "path: value" line per element for each screen or look command, and the assertions match those
 * lines. The tests treat a second Run on the same host as a restart.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Weapon shop (browse, buy, upgrade, ammo, equip), settings, progress kept across runs.</summary>
public class WeaponShopSettingsTests
{
    /// <summary>
    /// A moved or renamed shop node breaks every Contains check built on this prefix.
    /// </summary>
    const string Shop = "Canvas(Clone)/OutSideLayer/WeaponsShop/";
    /// <summary>
    /// All list entries share this name, so scripts pick later ones with #2 or #3.
    /// </summary>
    const string Items = Shop + "WeaponItemContainer/WeaponItem(Clone)/";

    /// <summary>A host whose save is a new game's save with this gold and these weapons too, written as PlayerSave writes it.</summary>
    static Host WithSave(int gold, params WeaponSave[] weapons)
    {
        var host = new Host();
        // The save is edited before any Run, so the first script already sees this gold and these
        // weapons.
        host.Save(save =>
        {
            // Gold is replaced, not added to, so a gold of 5 or 0 makes purchases fail.
            save.coin = ACValue.Create(gold);
            // The weapons are appended to whatever the new-game save already lists.
            save.listPlayerWeapons.AddRange(weapons);
        });
        return host;
    }

    /// <summary>
    /// M9 starts equipped at level 1, with 7 loaded and 2000 in reserve. Its Star3 is black
    /// (0,0,0,1) until an upgrade lights it, and the unowned MP5 shows BUY at 50.
    /// </summary>
    [Fact]
    public void ShopShowsTheFirstWeaponAndSelectsAnother()
    {
        using (var host = new Host())
        {
            string screen = host.Run("wait 2", "tap btnWeapon", "wait 1", "screen", "look Middle/Stars",
                "tap WeaponItem(Clone)#2", "screen");
            Assert.Contains(Shop + "Middle/WeaponName: M9\n", screen);
            Assert.Contains(Shop + "Middle/Stars/Star3: image - 0,0,0,1\n", screen);
            Assert.Contains(Shop + "DmgPropBar/Slider: ", screen);
            Assert.Contains(Shop + "AccuracyPropBar/Slider: 0.82222223\n", screen);
            Assert.Contains(Shop + "btnFunc/Txt: Ugrade [Level 1]\n", screen);
            Assert.Contains(Shop + "AmmoInfo/AmmoAmount: 7 / 2000\n", screen);
            Assert.Contains(Items + "Status: Equiped\n", screen);
            Assert.Contains(Shop + "Middle/WeaponName: MP5\n", screen);
            Assert.Contains(Shop + "btnFunc/Txt: BUY\n" + Shop + "btnFunc/Price/Amount: 50\n", screen);
        }
    }

    /// <summary>
    /// Confirming takes 500 − 50 = 450. MP5 then offers an upgrade at 40 and shows 30 loaded over
    /// 100.
    /// </summary>
    [Fact]
    public void BuyingAWeaponAsksTakesThePriceAndEquipsItAsSecond()
    {
        using (var host = WithSave(500))
        {
            string screen = host.Run("wait 2", "tap btnWeapon", "wait 1", "tap WeaponItem(Clone)#2", "tap btnFunc", "wait 1",
                "screen", "tap btnYes", "wait 1", "screen");
            Assert.Contains("DialogYesNo(Clone)/Content: Are you sure want to buy this weapon ?", screen);
            Assert.Contains("DialogOK(Clone)/Content: You have successfully bought item", screen);
            Assert.Contains("TopMenu/cashAmount: 450\n", screen);
            Assert.Contains(Shop + "btnFunc/Txt: Ugrade [Level 1]\n" + Shop + "btnFunc/Price/Amount: 40\n", screen);
            Assert.Contains(Shop + "AmmoInfo/AmmoAmount: 30 / 100\n", screen);
        }
    }

    /// <summary>
    /// After two upgrades, Level 3 costs 30, and the third upgrade leaves 40 of 100, so the first
    /// two cost 30 together. At MAXED the button is disabled, and Run returns that as an error
    /// line.
    /// </summary>
    [Fact]
    public void UpgradingTakesThePriceAndAddsAStarUntilMaxed()
    {
        using (var host = WithSave(100))
        {
            string screen = host.Run("wait 2", "tap btnWeapon", "wait 1", "tap btnFunc", "tap btnFunc", "screen",
                "tap btnFunc", "wait 1", "screen", "look Middle/Stars", "tap btnFunc");
            Assert.Contains(Shop + "btnFunc/Txt: Ugrade [Level 3]\n" + Shop + "btnFunc/Price/Amount: 30\n", screen);
            Assert.Contains(Shop + "btnFunc/Txt: MAXED\n", screen);
            Assert.Contains("TopMenu/cashAmount: 40\n", screen);
            Assert.Contains(Shop + "Middle/Stars/Star3: image - 1,1,1,1\n", screen);
            Assert.Contains("error: btnFunc is not interactable", screen);
        }
    }

    /// <summary>
    /// On the default save, one magazine of 7 takes the reserve from 2000 to 2007 and leaves 3
    /// gold.
    /// </summary>
    [Fact]
    public void BuyingAmmoAddsOneMagazineToTheReserveForItsPrice()
    {
        using (var host = new Host())
        {
            string screen = host.Run("wait 2", "tap btnWeapon", "wait 1", "tap btnBuyAmmo", "wait 1", "screen");
            Assert.Contains(Shop + "AmmoInfo/AmmoAmount: 7 / 2007\n", screen);
            Assert.Contains("TopMenu/cashAmount: 3\n", screen);
        }
    }

    /// <summary>
    /// With 5 gold, the upgrade, the magazine and the MP5 buy each raise the go-to-shop dialog. All
    /// three dumps still read 5, M9 stays at level 1 with 2000, and nothing turns Owned.
    /// </summary>
    [Fact]
    public void NotEnoughGoldOffersTheGoldShopAndTakesNothing()
    {
        using (var host = WithSave(5))
        {
            string screen = host.Run("wait 2", "tap btnWeapon", "wait 1", "tap btnFunc", "wait 1", "screen", "tap btnNo", "wait 1",
                "tap btnBuyAmmo", "wait 1", "screen", "tap btnNo", "wait 1", "tap WeaponItem(Clone)#2", "tap btnFunc", "wait 1", "tap btnYes", "wait 1", "screen");
            Assert.Equal(3, Regex.Matches(screen, "DialogYesNo\\(Clone\\)/Content: You don't have enough cash. Go to shop now \\?").Count);
            Assert.Equal(3, Regex.Matches(screen, "TopMenu/cashAmount: 5\n").Count);
            Assert.Contains(Shop + "btnFunc/Txt: Ugrade [Level 1]\n", screen);
            Assert.Contains(Shop + "AmmoInfo/AmmoAmount: 7 / 2000\n", screen);
            Assert.DoesNotContain(Items + "Status: Owned", screen);
        }
    }

    /// <summary>
    /// Item #3 is Benelli, and btnChange1 moves it into the main slot with MP5 as sub. An item
    /// turning Owned shows a weapon left its slot, and btnSwitchWeapon swaps main and sub.
    /// </summary>
    [Fact]
    public void EquipDialogSwapsTheSelectedWeaponIntoASlot()
    {
        using (var host = WithSave(0, WeaponSave.Create(CydaFen.WeaponID.MP5, 30, 100, 2), WeaponSave.Create(CydaFen.WeaponID.Benelli, 7, 100)))
        {
            string screen = host.Run("wait 2", "tap btnWeapon", "wait 1", "tap WeaponItem(Clone)#3", "tap btnEquip", "wait 1", "screen",
                "tap btnChange1", "tap btnOK", "wait 1", "screen", "tap btnBack", "wait 2", "screen", "tap btnSwitchWeapon", "screen");
            Assert.Contains("buttons: btnChange1 btnChange2 btnOK\n", screen);
            Assert.Contains(Items + "Status: Owned\n", screen);
            Assert.Contains("LevelSelection/MainWeapon/WeaponName: Benelli\nCanvas(Clone)/OutSideLayer/LevelSelection/SubWeapon/WeaponName: MP 5\n", screen);
            Assert.Contains("LevelSelection/MainWeapon/WeaponName: MP 5\nCanvas(Clone)/OutSideLayer/LevelSelection/SubWeapon/WeaponName: Benelli\n", screen);
        }
    }

    /// <summary>
    /// The first Run turns audio off and sets sensitivity to 0.3. The second Run must show both
    /// from the save and aim with 0.3.
    /// </summary>
    [Fact]
    public void SettingsAreSavedAndShownAgainAfterARestart()
    {
        using (var host = new Host())
        {
            host.Run("wait 2", "tap btnSettings", "wait 1", "toggle toggleAudio", "slide sliderSensitive 0.3", "tap btnQuit", "wait 2");
            string screen = host.Run("wait 2", "tap btnSettings", "wait 1", "screen", "tap btnQuit", "wait 1",
                "tap btnPlay", "wait 3", "tap btnAnyKey", "wait 1", "drag AimArea 100 0", "look Player");
            Assert.Contains("DialogSettings(Clone)/toggleAudio: off\n", screen);
            Assert.Contains("DialogSettings(Clone)/toggleMusic: on\n", screen);
            Assert.Contains("DialogSettings(Clone)/sliderSensitive: 0.3\n", screen);
            // 100 px turn 2 * 0.3 * 180 / Screen.width degrees each: 8.44 (the default 0.5 gives 14.06).
            Assert.Contains("Player: rotation 0,8.44,0\n", screen);
        }
    }

    /// <summary>
    /// Buying MP5 for 50 leaves 433 of 500, so the M9 upgrade and the magazine cost 17 together.
    /// The second Run must show MP5 as sub, M9 at level 2 with 2007, and two Equiped items.
    /// </summary>
    [Fact]
    public void GoldWeaponsStarsAmmoAndSlotsAreReadBackAfterARestart()
    {
        using (var host = WithSave(500))
        {
            host.Run("wait 2", "tap btnWeapon", "wait 1", "tap btnFunc", "tap btnBuyAmmo", "tap WeaponItem(Clone)#2", "tap btnFunc", "wait 1",
                "tap btnYes", "wait 2");
            string screen = host.Run("wait 2", "screen", "tap btnWeapon", "wait 1", "screen");
            Assert.Contains("LevelSelection/SubWeapon/WeaponName: MP 5\n", screen);
            Assert.Contains("TopMenu/cashAmount: 433\n", screen);
            Assert.Contains(Shop + "btnFunc/Txt: Ugrade [Level 2]\n", screen);
            Assert.Contains(Shop + "AmmoInfo/AmmoAmount: 7 / 2007\n", screen);
            Assert.Equal(2, Regex.Matches(screen, "Status: Equiped").Count);
        }
    }
}
