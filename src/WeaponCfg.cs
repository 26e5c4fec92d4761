/*
 * Weapon definitions. WeaponCfg holds animation timings, event percentages, sound paths and
 * prices, and refers to WeaponTechData base stats, per-star WeaponUpgradeData and WeaponHUDData.
 * Its getters derive combat values from the base stats. For a star count above 0 they apply the
 * upgrade entry at starCount - 1 as a percentage change, so starCount must be from 0 to the list's
 * length. Many fields default to -1, and GetReload treats a reloadLoopAnimLen of -1 as unset.
 */
using UnityEngine;
using CydaFen;
using System.Collections.Generic;

public class WeaponCfg {
    public WeaponID weaponID;
    public WeaponType weaponType;

    public string description;

    public WeaponHandlerID handlerID = WeaponHandlerID.Generic;
    public List<float> multipleShootPercent;
    public float eventShootPercent = 3;
    public float eventHidePercent = 82;
    public float ejectClipPercent = -1;
    public float injectClipPercent = -1;
    public float deployMagazinePerc = -1;
    public float loadUpPerc = -1;
    public float loadUpOnShowPerc = -1f;
    public float shootAnimLen = 0.333f;
    public float hideAnimLen = 0.333f;
    public float reloadAnimLen = 0.333f;
    public float showAnimLen = 0.333f;
    public float bulletToMagazinePerc = 0.7f;
    public float shootBoostAnimLen = -1;
    public float shootStopAnimLen = -1;
    public float reloadLoopAnimLen = -1;
    public float loadUpAfterShootPerc = -1;
    public string deployClipSoundPath = string.Empty;
    public string shootSoundPath;

    public string ejectClipSoundPath;
    public string injectClipSoundPath;
    public string pushClipSoundPath;
    public string shootBoostClipSoundPath;
    public string shootStopClipSoundPath;

    public List<float> listReloadEventPercent;

    public WeaponTechData techData;
    public List<WeaponUpgradeData> listUpgradeData;
    public WeaponHUDData hudData = WeaponHUDData.CreateDefault();

    public AffectType affecType = AffectType.Shot;

    float dps = 0.8f;

    /// <summary>
    /// Field initializers run for each instance, so every WeaponCfg gets its own ACValue objects;
    /// buyPrice starts at 0 and ammoPrice at 5.
    /// </summary>
    public ACValue buyPrice = ACValue.Create<int>(0);
    public ACValue ammoPrice = ACValue.Create<int>(5);


    private string resPath = "InGameWeapons/";

    public string GetInGameResPath()
    {
        // Gives "InGameWeapons/" followed by the WeaponID enum name.
        return resPath + weaponID.ToString();
    }

    public float GetHeatUpValue()
    {
        float shootAnimLen = this.shootAnimLen;

        // Heat from one round is maxBulletAngle spread over bulletFireUntilMaxAngle rounds. The
        // second term equals GetCoolDownValue(shootAnimLen), the cooling over one shot animation.
        // e.g. maxBulletAngle 5, 10 rounds, shootAnimLen 0.333 and coolDownAllTime 1 give 0.5 +
        // 1.665 = 2.165.
        float singleRoundHeatUp = (this.techData.maxBulletAngle / this.techData.bulletFireUntilMaxAngle);

        float timeToCoolDown = shootAnimLen * this.techData.maxBulletAngle / this.techData.coolDownAllTime;

        return singleRoundHeatUp + timeToCoolDown;
    }

    public float GetCoolDownValue(float deltaTime)
    {
        // Cools at maxBulletAngle per coolDownAllTime seconds; with 5 and 1, a 0.1 s frame gives
        // 0.5.
        return deltaTime * this.techData.maxBulletAngle / this.techData.coolDownAllTime;
    }

    public float GetDmg(int starCount = 0)
    {
        if (starCount == 0)
            return this.techData.dmgPerAtk;

        // e.g. dmgPerAtk 20 with a 25 percent upgrade gives 20 + 0.2 * 25 = 25.
        float upgradePercPerStar = this.listUpgradeData[starCount-1].dmgPercent;
        return this.techData.dmgPerAtk + (this.techData.dmgPerAtk / 100f) * upgradePercPerStar;
    }

    public float GetFireRate(int starCount = 0)
    {
        float upgradePercPerStat = 0;
        // A null list counts as one shot per animation; an empty non-null list gives 0 and a float
        // division by zero below.
        int multiple = multipleShootPercent == null ? 1 : multipleShootPercent.Count;

        if(starCount > 0)
            upgradePercPerStat = this.listUpgradeData[starCount-1].fireRatePercent / 100f;

        // Seconds per shot: shootAnimLen 0.333 at speed 1 with one shot gives 0.333, and a 20
        // percent upgrade cuts it to 0.2664.
        float shootSpeed = (this.shootAnimLen / this.techData.shootAnimSpeed) / multiple;

        return shootSpeed - (shootSpeed * upgradePercPerStat);
    }

    public float GetShootAnimSpeed(int starCount = 0)
    {
        float upgradePercPerStat = starCount == 0 ? 0 : this.listUpgradeData[starCount - 1].fireRatePercent / 100f;
        // Raised rather than cut: speed 1 with 20 percent gives 1.2.
        return this.techData.shootAnimSpeed + (this.techData.shootAnimSpeed * upgradePercPerStat);
    }

    public float GetReload (int starCount = 0)
    {
        float upgradePercPerStat = starCount == 0 ? 0 : this.listUpgradeData[starCount - 1].reloadPercent / 100f;

        // Uses the reload loop length when one is set, else the full reload animation; both shrink
        // by the upgrade percentage.
        if(reloadLoopAnimLen != -1)
        {
            return this.reloadLoopAnimLen - (this.reloadLoopAnimLen * upgradePercPerStat);
        }
        else{
            return this.reloadAnimLen - (this.reloadAnimLen * upgradePercPerStat);
        }
    }

    public float GetAccuracy(int starCount = 0)
    {
        float upgradePercPerStat = starCount == 0 ? 0 : this.listUpgradeData[starCount - 1].maxBulletAnglePercent / 100f;

        // The upgrade reduces the spread angle: 4 with 25 percent gives 3.
        return this.techData.maxBulletAngle - (this.techData.maxBulletAngle * upgradePercPerStat);
    }
}

public class WeaponHUDData
{
    public CrossHairIcon crossHairIcon;
    public List<WeaponButton> listButtons = new List<WeaponButton>();

    /// <summary>
    /// Default HUD: an X crosshair with the Fire, ChangeWeapon and Reload buttons, in that order.
    /// </summary>
    public static WeaponHUDData CreateDefault()
    {
        WeaponHUDData ret = new WeaponHUDData();

        ret.crossHairIcon = CrossHairIcon.X;
        ret.listButtons = new List<WeaponButton>(new WeaponButton[] {
            WeaponButton.Fire,
            WeaponButton.ChangeWeapon,
            WeaponButton.Reload
        });

        return ret;
    }
}

public class WeaponTechData {
    public int dmgPerAtk;
    public float shootAnimSpeed = 1;
    public int magazineSize;
    public int bulletFireUntilMaxAngle = 10;
    public float coolDownAllTime = 1;
    public float cameraShake;
    public float pushForceMag = -1;
    public int pierceCount = 1;
    public float maxBulletAngle;
    public float explosionRadius = -1;
    public float fireRate = 0.333f;
    public int shootRayPerRound = 1;

    /// <summary>
    /// Sets six stats; the rest keep their field defaults.
    /// </summary>
    public WeaponTechData(int dmgPerAtk, float shootAnimSpeed, int magSize, float camShake, float maxBulletAngle, float fireRate)
    {
        this.dmgPerAtk = dmgPerAtk;
        this.shootAnimSpeed = shootAnimSpeed;
        this.magazineSize = magSize;
        this.cameraShake = camShake;
        this.maxBulletAngle = maxBulletAngle;
        this.fireRate = fireRate;
    }
}

public class WeaponUpgradeData
{
    public float dmgPercent = -1;
    public float fireRatePercent = -1;
    public float reloadPercent = -1;
    public float maxBulletAnglePercent = -1;
    public ACValue upgradePrice = ACValue.Create<int>(0);

    public WeaponUpgradeData(float dmg, float fireRate, float reload, float maxBulletAngle, int upgradePrice)
    {
        this.dmgPercent = dmg;
        this.fireRatePercent = fireRate;
        this.reloadPercent = reload;
        this.maxBulletAnglePercent = maxBulletAngle;
        // Works on the Int-tagged ACValue created above; SetValue ignores values whose tag
        // differs, and an int matches.
        this.upgradePrice.SetValue<int>(upgradePrice);
    }
}
