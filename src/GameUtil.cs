/*
 * Provides shared game helpers behind a scene singleton. It shows stock dialogs and notices,
 * copies a weapon's config and saved progress into its runtime properties and the combat HUD, and
 * supplies a network clock. SetGunProperties and SetCombatHUDInfoWith choose ammo by game mode in
 * the same way, so the two must change together. GetNetworkTime fetches a time once through the
 * EGetNissTime coroutine, then serves later calls from that stamp plus the real time elapsed since
 * it arrived.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Collections;
using Facebook.Unity;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public class Vector2AC
{
    public ACValue x;
    public ACValue y;

    public Vector2AC(ACValue x, ACValue y)
    {
        this.x = x;
        this.y = y;
    }
}

public class GameUtil : MonoBehaviour
{
    /// <summary>
    /// Set by Awake, so Ins is null until a GameUtil has woken; if several exist, the last one to
    /// wake wins.
    /// </summary>
    static GameUtil ins = null;
    public static GameUtil Ins { get { return ins; } }
    private void Awake()
    {
        ins = GetComponent<GameUtil>();
    }

    public Transform CreateDialogNoInterConnection()
    {
        return DialogCreator.Ins.CreateDialogOK("Error", "Please check your internet connection").transform;
    }

    public void CreateNotificationInSufficentGold()
    {
        CombatHUD.Ins.ShowNotification("Insufficient gold");
    }
    internal void CreateDialogChargedGold(int goldAdded)
    {
        DialogCreator.Ins.CreateDialogOK("Success", "Transaction completed.");
    }

    /// <summary>
    /// Daily mode gives a full magazine and infinite ammo, with a total of -1 as the marker.
    /// Campaign reads the saved ammo and upgrade star. Any other mode leaves ammo at 0 and applies
    /// no upgrade. A star above 0 selects listUpgradeData[star - 1], so the list needs at least
    /// that many entries.
    /// </summary>
    public void SetGunProperties(Weapon wp, CydaFen.GameMode gameMode = CydaFen.GameMode.Campaign)
    {
        bool infiniteAmmo = false;

        WeaponCfg weaponCfg = Config.GetWeaponCfg(wp.wID);

        int ammoMagazine = 0;
        int ammoTotal = 0;
        int upgradeStar = 0;

        if (gameMode == CydaFen.GameMode.Daily)
        {
            infiniteAmmo = true;
            ammoMagazine = weaponCfg.techData.magazineSize;
            ammoTotal = -1; //infinite
        }
        else if (gameMode == CydaFen.GameMode.Campaign)
        {
            WeaponSave weaponSave = PlayerSave.Ins.GetWeaponSave(wp.wID);
            ammoMagazine = weaponSave.bulletInMagazine.GetSecureValue<int>(-1f);
            ammoTotal = weaponSave.bulletTotal.GetSecureValue<int>(-1f);
            upgradeStar = weaponSave.upgradeStar.GetSecureValue<int>(-1f);
        }

        wp.SetProperties(CydaFen.Const.PropName_GunAmmoOnMagazine, ammoMagazine);
        wp.SetProperties(CydaFen.Const.PropName_GunAmmoTotal, ammoTotal);
        wp.SetProperties(CydaFen.Const.PropName_GunMagazineSize, weaponCfg.techData.magazineSize);
        wp.SetProperties(CydaFen.Const.PropName_InfiniteAmmo, infiniteAmmo);

        float firerate = weaponCfg.techData.fireRate;

        // Example: fireRate 0.1 with fireRatePercent 20 at star 1 gives 0.1 - 0.1 * 20 / 100 =
        // 0.08.
        if (upgradeStar > 0)
        {
            firerate -= firerate * weaponCfg.listUpgradeData[upgradeStar - 1].fireRatePercent / 100f;
        }

        float maxheat = weaponCfg.techData.maxBulletAngle;

        // The angle percent is added to 100, so -25 on a base of 4 gives 4 * 75 / 100 = 3.
        if (upgradeStar > 0)
        {
            maxheat = maxheat * (weaponCfg.listUpgradeData[upgradeStar - 1].maxBulletAnglePercent + 100f) / 100f;
        }

        wp.SetProperties(CydaFen.Const.PropName_MaxHeat, maxheat);

        // Heat per shot spreads maxheat over bulletFireUntilMaxAngle shots, for example 3 / 10 =
        // 0.3. Cooldown speed spreads it over coolDownAllTime, so both scale with the upgraded
        // angle.
        float heatTimePS = maxheat / weaponCfg.techData.bulletFireUntilMaxAngle;
        wp.SetProperties(CydaFen.Const.PropName_HeatTimePerShot, heatTimePS);
        wp.SetProperties(CydaFen.Const.PropName_AccuracyCoolDownSpeed, maxheat / weaponCfg.techData.coolDownAllTime);
        wp.SetProperties(CydaFen.Const.PropName_FireRate, new[] { firerate, weaponCfg.techData.fireRate });

        // The multiplier is 1 with no upgrade; a reloadPercent of 50 gives 1.5.
        float reloadSpeed = 1f;
        if (upgradeStar > 0)
        {
            reloadSpeed = (weaponCfg.listUpgradeData[upgradeStar - 1].reloadPercent + 100f) / 100f;
        }
        wp.SetProperties(CydaFen.Const.PropName_ReloadSpeed, reloadSpeed);

        wp.SetProperties(CydaFen.Const.PropName_PierceCount, Config.GetWeaponCfg(wp.wID).techData.pierceCount);
        wp.SetProperties(CydaFen.Const.PropName_ShootRayPerRound, Config.GetWeaponCfg(wp.wID).techData.shootRayPerRound);
    }

    /// <summary>
    /// Uses the same ammo choice as SetGunProperties but reads saved values through
    /// GetUnsecureValue; any other mode sets only the icon.
    /// </summary>
    public void SetCombatHUDInfoWith(CydaFen.WeaponID wID, CydaFen.GameMode gameMode)
    {
        var weaponCfg = Config.GetWeaponCfg(wID);
        CombatHUD.Ins.SetWeaponIcon(Mapping.GetSpriteByWeaponID(wID));

        if (gameMode == CydaFen.GameMode.Daily)
        {
            CombatHUD.Ins.SetAmmoInMagzine(weaponCfg.techData.magazineSize);
            CombatHUD.Ins.SetAmmoInTotal(-1);
        }
        else if (gameMode == CydaFen.GameMode.Campaign)
        {
            var weaponSave = PlayerSave.Ins.GetWeaponSave(wID);
            CombatHUD.Ins.SetAmmoInMagzine(weaponSave.bulletInMagazine.GetUnsecureValue<int>());
            CombatHUD.Ins.SetAmmoInTotal(weaponSave.bulletTotal.GetUnsecureValue<int>());
        }
    }

    /// <summary>
    /// -1 means no time has been fetched yet; otherwise it holds the realtimeSinceStartup at which
    /// networkTime arrived.
    /// </summary>
    private float startMarkTime = -1f;
    private DateTime networkTime;
    public void GetNetworkTime(Action<DateTime> onReturn)
    {
        // startMarkTime stays -1 until the first reply arrives, so each call in that window starts
        // its own request.
        if (startMarkTime == -1f)
        {
            StartCoroutine(EGetNissTime(dt =>
            {
                startMarkTime = Time.realtimeSinceStartup;
                networkTime = dt;
                // startMarkTime was set just above, so elapseSeconds is 0 and the first caller
                // gets the fetched time itself.
                int elapseSeconds = (int)(Time.realtimeSinceStartup - startMarkTime);
                var returnTime = networkTime.AddSeconds(elapseSeconds);
                // A failed request is not kept, so the next call asks again.
                if (dt == DateTime.MinValue) startMarkTime = -1f;
                onReturn(returnTime);
            }));
        }
        else
        {
            // time elapse since querry
            int elapseSeconds = (int)(Time.realtimeSinceStartup - startMarkTime);
            // Elapsed time is cut to whole seconds: fetched at 100.0 and asked for at 163.7, the
            // result is networkTime plus 63 seconds.
            var returnTime = networkTime.AddSeconds(elapseSeconds);
            onReturn(returnTime);
        }
    }

    private IEnumerator EGetNissTime(Action<DateTime> cb)
    {
        // The GAME_TIME_URL environment variable, when set, replaces the built-in address.
        string url = Environment.GetEnvironmentVariable("GAME_TIME_URL") ?? "http://nist.time.gov/actualtime.cgi?lzbc=siqm9b";

        using (WWW www = new WWW(url))
        {
            yield return www;
            DateTime dateTime = DateTime.MinValue;

            string html = www.text;
            // The lookbehind takes the text after time=" up to the next quote. With no such
            // attribute the match is an empty string, which TryParse rejects.
            string time = Regex.Match(html, @"(?<=\btime="")[^""]*").Value;
            // The value is treated as microseconds since 1970 UTC; dividing by 1000 gives
            // milliseconds. A failed request or a reply without a number returns DateTime.MinValue.
            long microseconds;
            if (long.TryParse(time, out microseconds))
                dateTime = new DateTime(1970, 1, 1).AddMilliseconds(microseconds / 1000.0).ToLocalTime();

            cb(dateTime);
        }
    }
}
