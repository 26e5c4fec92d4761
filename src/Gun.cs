/*
 * Base gun state and helpers. SetProperties fills in ammo counts, magazine size, accuracy and
 * fire-rate settings, and HandleStart lets subclasses build their parts. Ammo is kept in ACValue
 * wrappers: decisions read GetSecureValue, while Update polls GetUnsecureValue each frame to push
 * changed counts and the accuracy angle to InGameController. Ammo changes are saved at once, and
 * the shot helpers turn trace results into hit reports, impact effects and hit statistics.
 */
using System.Collections.Generic;
using UnityEngine;

public class Gun : Weapon
{
    protected bool isInfiniteAmmo;
    protected AccuracyProcessor accProcessor;

    protected float heatTimePerShot;
    protected float maxHeatTime;
    protected float coolDownSpeed;
    protected float fireRate;
    protected int pierceCount;

    public ACValue ammoOnMagazine = ACValue.Create<int>(value: 0);
    public ACValue ammoTotal = ACValue.Create<int>(value:0);
	protected ACValue magazineSize = ACValue.Create<int>(value: 0);
    protected bool saveGunProp;

    /// <summary>
    /// Starting at -1 makes the first Update report the starting counts.
    /// </summary>
    private int morAmmoOnMag = -1;
    private int morAmmoTotal = -1;

    protected float saveInterval = 0.5f;
    protected float accumTime = 0;

	protected override void Start() {
		// HandleStart reads fireRate, pierceCount and the heat settings, so SetProperties must run
		// before Start for them to take effect.
		HandleStart();
	}
	
	public override bool IsReloading() {
        return isReloading;
    }

    protected virtual void HandleCheckForAmmo(object data) {

    }

    protected bool isReloading = false;
	
	public override void SetProperties(string propName, object value) {
		if (propName == CydaFen.Const.PropName_GunAmmoOnMagazine) {
            ammoOnMagazine.SetValue<int>((int)value);
        }
        else if (propName == CydaFen.Const.PropName_GunAmmoTotal) {
            ammoTotal.SetValue<int>((int)value);
        }
        else if (propName == CydaFen.Const.PropName_GunMagazineSize) {
            magazineSize.SetValue<int>((int)value);
        }
        else if (propName == CydaFen.Const.PropName_InfiniteAmmo) {
            isInfiniteAmmo = (bool)value;
        }
        else if (propName == CydaFen.Const.PropName_HeatTimePerShot) { 
            heatTimePerShot = (float)value;
        }
        else if (propName == CydaFen.Const.PropName_MaxHeat) { 
            maxHeatTime = (float)value;
        }
        else if (propName == CydaFen.Const.PropName_AccuracyCoolDownSpeed) {
            coolDownSpeed = (float)value;
        }
        else if (propName == CydaFen.Const.PropName_FireRate) {
            // The fire-rate value is a pair of the interval between shots and an animation value,
            // e.g. {0.1, 0.5} gives a 0.1 s interval and a shoot animation speed of 0.5 / 0.1 = 5.
            float[] rates = (float[])value;
            fireRate = rates[0];
            float animRate = rates[1];
            GunAvatar ga = avatar as GunAvatar;
            ga.SetShootAnimSpeed(animRate / fireRate);
        }
        else if (propName == CydaFen.Const.PropName_ReloadSpeed) {
            GunAvatar ga = avatar as GunAvatar;
            ga.SetReloadSpeed((float)value);
        }
        else if (propName == CydaFen.Const.PropName_PierceCount) {
            pierceCount = (int)value;
        }
	}

    protected virtual void HandleStart()
    {
    }

    protected bool HaveEnoughAmmoInMagazine() {
        return ammoOnMagazine.GetSecureValue<int>() > 0;
    }

    protected void ScheduleSaveGun() {
        InGameController.Ins.SaveGun(this);
    }

    protected List<Vector3> GetEndPointFrom(List<RayCastData> listRayCastData) {
        List<Vector3> points = new List<Vector3>();
        foreach (RayCastData rcd in listRayCastData) {
            points.Add(rcd.endPoint);
        }
        return points;
    }

    protected bool IsMagazineFull() {
        return ammoOnMagazine.GetSecureValue<int>() >= magazineSize.GetSecureValue<int>();
    }

    protected bool IsHaveEnoughAmmoToReload() {
        // Infinite ammo always allows a reload; otherwise an empty reserve refuses it.
        if (ammoTotal.GetSecureValue<int>() <= 0 && !isInfiniteAmmo) {
            // send notify
            InGameController.Ins.OnGunOutOfAmmo(this);
            return false;
        }
        return true;
    }

    protected int GetBulletToLoadToMag() {
        int ammoOnMagValue = ammoOnMagazine.GetSecureValue<int>();
        int ammoValue = ammoTotal.GetSecureValue<int>();
        int magazineSizeValue = magazineSize.GetSecureValue<int>();
        // The load is the free space capped by the reserve, e.g. size 30, 12 in the magazine and
        // 10 in reserve loads min(18, 10) = 10; with infinite ammo the full 18 is loaded.
        int bulletToLoadToMag = Mathf.Min((magazineSizeValue - ammoOnMagValue), ammoValue);
        if (isInfiniteAmmo) bulletToLoadToMag = magazineSizeValue - ammoOnMagValue;
        return bulletToLoadToMag;
    }

    protected void RefillMagazine(int bulletToLoadToMag) {
        int tempNewAmmoOnMag = ammoOnMagazine.GetSecureValue<int>() + bulletToLoadToMag;
        int tempNewAmmo;
        // With infinite ammo the reserve count is left as it is.
        if (!isInfiniteAmmo) {
            tempNewAmmo = ammoTotal.GetSecureValue<int>() - bulletToLoadToMag;
            ammoTotal.SetValue<int>(tempNewAmmo);
        }
        else {
            tempNewAmmo = int.MaxValue;
        }

        ammoOnMagazine.SetValue<int>(tempNewAmmoOnMag);
        ScheduleSaveGun();
    }

    protected virtual void Update() {
        // Comparing against the last sent value means InGameController hears about a count only
        // when it changes, at most once per frame.
        if (morAmmoOnMag != ammoOnMagazine.GetUnsecureValue<int>()) {
            morAmmoOnMag = ammoOnMagazine.GetUnsecureValue<int>();
            InGameController.Ins.OnAmmoOnMagazineChange(this, morAmmoOnMag);
        }

        if (morAmmoTotal != ammoTotal.GetUnsecureValue<int>()) {
            morAmmoTotal = ammoTotal.GetUnsecureValue<int>();
            InGameController.Ins.OnAmmoTotalChange(this, morAmmoTotal);
        }

        // The accuracy angle is pushed every frame, not only when it changes.
        if (accProcessor != null) {
            float newAccCrosshairAngle = accProcessor.GetCurrentAngle(); 
            InGameController.Ins.UpdateWeaponAccuracy(this, newAccCrosshairAngle);
        }
    }

    protected void OnBulletHit(RaycastHit rayCastHit, Vector3 endPoint) {
        InGameController.Ins.OnBulletHit(this, rayCastHit, endPoint);
    }

    protected void NotifyRenderBulletHitWall(List<RayCastData> listRayCastData) {
        foreach (RayCastData rcd in listRayCastData) {
            foreach (RaycastHit hit in rcd.listRayCastHit) {
                // Only hits on the Default layer get impact effects, with the point and normal
                // sent as a two-element list.
                if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer(CydaFen.Const.Layer_Default)) { // wall
                    List<Vector3> infos = new List<Vector3>();
                    infos.Add(hit.point);
                    infos.Add(hit.normal);
                    avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_RenderBulletImpactFx.ToString(), infos);
                }
            }
        }
    }

    protected void NotifyRenderRocketExposion(RayCastData rayCastData) {
        // Only the first hit with a collider is reported, with its point alone as data.
        foreach (RaycastHit hit in rayCastData.listRayCastHit) {
            if (hit.collider != null) {
                avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_RenderBulletImpactFx.ToString(), hit.point);
                return;
            }
        }
    }

    protected void DecreaseAmmoInMag() {
        int tempNewAmmoOnMag = ammoOnMagazine.GetSecureValue<int>() - 1;
        ammoOnMagazine.SetValue<int>(tempNewAmmoOnMag);
        ScheduleSaveGun();

        // Each spent round also adds to the match shot counter.
        Statictics.Ins.shootCountInMatch++;
    }

    protected void DelayToCallProjectileHit(RayCastData rayCastData, System.Action onBulletHit = null) {
        Transform bulletTransform = (Transform)avatar.GetProperties(CydaFen.Const.PropName_GunAvatar_Barrel);
        Vector3 bulletPosition = bulletTransform.position;

        // Invoke OnBulletHit at some certain time
        foreach (RaycastHit rch in rayCastData.listRayCastHit) {
            Vector3 hitPos = rayCastData.endPoint;
            if (rch.collider != null) hitPos = rch.point;

            float delay = (bulletPosition - hitPos).magnitude / CydaFen.Const.bulletFlySpeed;

            Invoker.invoke(()=> {
                // The callback gets the trace's end point for every hit, not that hit's own point.
                OnBulletHit(rch, rayCastData.endPoint);
                if (onBulletHit != null) {
                    onBulletHit();
                }
            }, delay);
        }

        // The visible bullet is drawn at once, ahead of the delayed hit reports.
        avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_RenderBullet.ToString(), rayCastData.endPoint);
    }

    protected bool IsShotAccurate(RayCastData rcd) {
        foreach (RaycastHit hit in rcd.listRayCastHit) {
            // A shot counts as accurate when any traced hit is on the Zombie layer.
            if (hit.collider != null && hit.collider.gameObject.layer == LayerMask.NameToLayer(CydaFen.Const.Layer_Zombie)) {
                return true;
            }
        }
        return false;
    }
}
