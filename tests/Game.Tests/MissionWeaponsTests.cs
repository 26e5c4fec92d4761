/*
 * Starts a mission through Host and checks the magazine and reserve counts on the combat HUD as
 * the script fires, reloads, switches weapons and buys ammo. Some tests first add a second weapon
 * in slot 2 to the save. Each screen dump ends with its buttons line, so splitting the output on
 * "buttons:" gives one piece per screen; each piece after the first begins with the previous
 * screen's button list. Two tests drive Gun and BulletTracer directly on new GameObjects, without
 * a game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Starting a mission and using the weapons.</summary>
public class MissionWeaponsTests
{
    static readonly string[] Start = { "wait 2", "tap btnPlay", "wait 3", "tap btnAnyKey", "wait 1" };
    /// <summary>
    /// Mag and Total are whole line prefixes, so asserting Mag + n + Total + m checks both counts
    /// on consecutive lines.
    /// </summary>
    const string Hud = "Canvas(Clone)/InGameLayer/CombatHUD(Clone)/", Mag = Hud + "Ammo/txtAmmoInMagazine: ", Total = Hud + "Ammo/txtAmmoInTotal: ";

    /// <summary>
    /// Puts Start before the commands, so every script begins inside a running mission.
    /// </summary>
    static string Play(Host host, params string[] commands)
    {
        var all = new List<string>(Start);
        all.AddRange(commands);
        return host.Run(all.ToArray());
    }


    [Fact]
    public void AMissionStartsWithTheM9Loaded()
    {
        using (var host = new Host())
        {
            // The first screen is taken on the loading scene, before any key is pressed.
            string screen = host.Run("wait 2", "tap btnPlay", "wait 3", "screen", "tap btnAnyKey", "wait 1", "screen");
            Assert.Contains("LoadingScene/Txt: Press anykey to start.", screen);
            Assert.Contains(Mag + "7\n", screen);
            Assert.Contains(Total + "2000\n", screen);
            // With one weapon there is no btnChangeWeapon.
            Assert.Contains("buttons: btnReload btnBuyAmmo\n", screen);
        }
    }

    [Fact]
    public void HoldingFireShootsUntilTheMagazineIsEmptyThenItReloadsByItself()
    {
        using (var host = new Host())
        {
            // Holding fire for 0.5 s fires two rounds; holding F for 3 s empties the magazine, and
            // 3.5 s later the gun has reloaded itself, taking 7 from 2000.
            string screen = Play(host, "hold btnFire", "wait 0.5", "release btnFire", "screen",
                "keydown F", "wait 3", "keyup F", "screen", "wait 3.5", "screen");
            string[] parts = screen.Split("buttons:");
            Assert.Contains(Mag + "5\n" + Total + "2000\n", parts[0]);
            Assert.Contains(Mag + "0\n" + Total + "2000\n", parts[1]);
            Assert.Contains(Mag + "7\n" + Total + "1993\n", parts[2]);
        }
    }

    [Fact]
    public void ReloadRefillsTheMagazineAfterTheAnimation()
    {
        using (var host = new Host())
        {
            // After 3 s the reload is still running; by 3.5 s it has loaded the 2 spent rounds.
            string screen = Play(host, "tap btnFire", "wait 0.5", "tap btnFire", "wait 0.5", "tap btnReload", "wait 3", "screen",
                "wait 0.5", "screen");
            Assert.Contains(Mag + "5\n" + Total + "2000\n", screen);
            Assert.Contains(Mag + "7\n" + Total + "1998\n", screen);
        }
    }

    [Fact]
    public void SwitchShowsTheOtherWeaponAfterTheHideAndShowAnimations()
    {
        using (var host = new Host())
        {
            host.Run("wait 1");
            // Runs the game once so a save is written, then adds an MP5 in slot 2 with 30 loaded
            // and 90 in reserve.
            host.Save(s => s.listPlayerWeapons.Add(WeaponSave.Create(CydaFen.WeaponID.MP5, 30, 90, 2)), host.Load());
            string screen = Play(host, "screen", "tap btnChangeWeapon", "wait 1", "screen", "wait 1", "screen",
                "keydown S", "wait 2", "screen");
            string[] parts = screen.Split("buttons:");
            Assert.Contains(Mag + "7\n" + Total + "2000\n", parts[0]);
            // With two weapons btnChangeWeapon is offered; 1 s after the tap the M9 still shows,
            // and by 2 s the MP5 has replaced it.
            Assert.StartsWith(" btnReload btnChangeWeapon btnBuyAmmo\n", parts[1]);
            Assert.Contains(Mag + "7\n", parts[1]);
            Assert.Contains(Mag + "30\n" + Total + "90\n", parts[2]);
            Assert.Contains(Mag + "7\n" + Total + "2000\n", parts[3]);
        }
    }

    [Fact]
    public void AReloadStartedWhileFireIsHeldPlaysToItsEndAndFireWorksAfterIt()
    {
        using (var host = new Host())
        {
            // Fire is still held when R starts the reload and is released during it; after the
            // reload the magazine is full, and one more shot leaves 6.
            string screen = Play(host, "drag AimArea 3000 0", "hold btnFire", "wait 0.5", "keydown R", "wait 1", "release btnFire",
                "wait 5", "screen", "keydown F", "keyup F", "wait 1", "screen");
            string[] parts = screen.Split("buttons:");
            Assert.Contains(Mag + "7\n" + Total + "1995\n", parts[0]);
            Assert.Contains(Mag + "6\n" + Total + "1995\n", parts[1]);
        }
    }

    [Fact]
    public void ASwitchASecondAfterAShotEndsOnTheOtherWeaponAndSwitchesBack()
    {
        using (var host = new Host())
        {
            host.Run("wait 1");
            host.Save(s => s.listPlayerWeapons.Add(WeaponSave.Create(CydaFen.WeaponID.MP5, 30, 90, 2)), host.Load());
            // One M9 shot leaves 6; 1.1 s later S switches to the MP5, and a second S brings back
            // the M9 with its 6 kept.
            string screen = Play(host, "keydown F", "keyup F", "wait 1.1", "keydown S", "wait 3", "screen", "keydown S", "wait 3", "screen");
            string[] parts = screen.Split("buttons:");
            Assert.Contains(Mag + "30\n" + Total + "90\n", parts[0]);
            Assert.Contains(Mag + "6\n" + Total + "2000\n", parts[1]);
        }
    }

    [Fact]
    public void SwitchWithOneWeaponLeavesItReadyToFire()
    {
        using (var host = new Host())
        {
            // S with no second weapon must not block the next shot, which leaves 6.
            string screen = Play(host, "keydown S", "wait 1", "keydown F", "keyup F", "wait 1", "screen");
            Assert.Contains(Mag + "6\n", screen);
        }
    }

    [Fact]
    public void TheShotgunLoadsShellsByItselfOnceItsMagazineIsEmpty()
    {
        using (var host = new Host())
        {
            host.Run("wait 1");
            // A Benelli with 2 loaded and 20 in reserve; once the 2 are fired it loads 7 shells
            // from the 20 by itself, leaving 13.
            host.Save(s => s.listPlayerWeapons.Add(WeaponSave.Create(CydaFen.WeaponID.Benelli, 2, 20, 2)), host.Load());
            string screen = Play(host, "tap btnChangeWeapon", "wait 2", "keydown F", "wait 1.5", "keyup F", "wait 5", "screen");
            Assert.Contains(Mag + "7\n" + Total + "13\n", screen);
        }
    }

    [Fact]
    public void BuyAmmoAddsAMagazineForItsPriceOrTellsOfTooLittleGold()
    {
        using (var host = new Host())
        {
            // The first buy adds a magazine of 7 for 7 gold, taking gold from 10 to 3; the second
            // buy finds 3 too little.
            string screen = Play(host, "tap btnBuyAmmo", "screen", "wait 2", "tap btnBuyAmmo", "screen");
            Assert.Contains(Total + "2007\n" + Hud + "Ammo/txtAmmoCost: -7\n", screen);
            Assert.Contains("Notification/txtNotification: Insufficient gold", screen);
            PlayerSaveVersion1 save = host.Load();
            Assert.Equal(3, save.coin.GetSecureValue<int>());
            Assert.Equal(2007, save.listPlayerWeapons[0].bulletTotal.GetSecureValue<int>());
        }
    }

    [Fact]
    public void AmmoBoughtBeforeTheFirstShotIsLoadedByTheNextReload()
    {
        using (var host = new Host())
        {
            // The shot leaves 6 in the magazine, so the reload takes 1 from the 2007 reserve.
            string screen = Play(host, "tap btnBuyAmmo", "keydown F", "keyup F", "wait 2", "tap btnReload", "wait 4", "screen");
            Assert.Contains(Mag + "7\n" + Total + "2006\n", screen);
        }
    }

    [Fact]
    public void AReloadTakesOnlyWhatTheReserveHoldsAndNoneWhenItIsEmpty()
    {
        using (var host = new Host())
        {
            host.Run("wait 1");
            // 2 loaded and 3 in reserve: a reload takes all 3, giving 5 and 0, and once those are
            // fired there is nothing left to load.
            host.Save(s => { s.listPlayerWeapons[0].bulletInMagazine.SetValue(2); s.listPlayerWeapons[0].bulletTotal.SetValue(3); }, host.Load());
            string screen = Play(host, "tap btnReload", "wait 4", "screen", "hold btnFire", "wait 3", "release btnFire", "wait 4", "screen");
            string[] parts = screen.Split("buttons:");
            Assert.Contains(Mag + "5\n" + Total + "0\n", parts[0]);
            Assert.Contains(Mag + "0\n" + Total + "0\n", parts[1]);
        }
    }

    /// <summary>
    /// Exposes two non-public Gun members, so the reload rules can be called without a running
    /// mission.
    /// </summary>
    class LoadingGun : Gun
    {
        public int ToLoad() { return GetBulletToLoadToMag(); }
        public bool CanReload() { return IsHaveEnoughAmmoToReload(); }
    }

    [Fact]
    public void InfiniteAmmoFillsTheMagazineWithAnEmptyReserve()
    {
        var gun = new GameObject("Gun").AddComponent<LoadingGun>();
        gun.SetProperties(CydaFen.Const.PropName_GunMagazineSize, 7);
        gun.SetProperties(CydaFen.Const.PropName_GunAmmoOnMagazine, 2);
        // With infinite ammo on, a reserve of -1 still allows a reload.
        gun.SetProperties(CydaFen.Const.PropName_GunAmmoTotal, -1);
        gun.SetProperties(CydaFen.Const.PropName_InfiniteAmmo, true);
        Assert.True(gun.CanReload());
        // Loads the 5 rounds the magazine lacks, 7 - 2.
        Assert.Equal(5, gun.ToLoad());
        UnityEngine.Object.DestroyImmediate(gun.gameObject);
    }

    [Fact]
    public void ARayHitsAsManyTargetsAsItsPierceCountAndStopsAtAWall()
    {
        var targets = new List<GameObject>();
        // Two zombies at z 5 and 7, a Default-layer wall at 9 and a zombie behind it at 11; a
        // default BoxCollider is a unit cube, so each is hit at its near face, z - 0.5.
        foreach (var (layer, z) in new[] { ("Zombie", 5f), ("Zombie", 7f), ("Default", 9f), ("Zombie", 11f) })
        {
            var go = new GameObject("Target") { layer = LayerMask.NameToLayer(layer) };
            go.transform.position = new Vector3(0, 0, z);
            go.AddComponent<BoxCollider>();
            targets.Add(go);
        }
        var tracer = new GameObject("Tracer").AddComponent<BulletTracer>();
        // Added to the list so that it is destroyed along with the targets.
        targets.Add(tracer.gameObject);
        // Start is non-public, so it is invoked through reflection before Init and Trace are used.
        typeof(BulletTracer).GetMethod("Start", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(tracer, null);
        Func<int, float[]> hits = pierce =>
        {
            tracer.Init(pierce);
            return tracer.Trace(Vector3.zero, Vector3.forward).listRayCastHit.ConvertAll(h => h.point.z).ToArray();
        };
        Assert.Equal(new[] { 4.5f }, hits(1));
        Assert.Equal(new[] { 4.5f, 6.5f }, hits(2));
        // A pierce of 5 records the wall at 8.5 and goes no further, so the zombie at 11 is never
        // hit.
        Assert.Equal(new[] { 4.5f, 6.5f, 8.5f }, hits(5));
        targets.ForEach(UnityEngine.Object.DestroyImmediate);
    }
}
