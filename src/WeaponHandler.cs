/*
 * Base class for a weapon's in-game behaviour; concrete handlers override the trigger, reload and
 * crosshair hooks. Base_Init must run first, because it stores the weapon ID, loads the config and
 * save entry, and caches the animator and skinned renderers that most other members read. Ammo
 * lives in the save entry as secure values, and each change requests a save. Show and Hide flip
 * the animator's Show parameter, upgrade stars scale magazine size and bullet spread, and
 * OnBulletHit spawns pooled hit effects.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public abstract class WeaponHandler {
    protected CydaFen.WeaponID wID;
    protected WeaponCfg weaponCfg;
    /// <summary>
    /// A layer index, not a mask, compared directly with a hit object's layer in OnBulletHit.
    /// </summary>
    int defaultLayer = LayerMask.NameToLayer("Default");
    protected int zombieLayer;
    protected Animator animator;
    protected GameObject GO;
    protected SkinnedMeshRenderer[] renderers;
    protected bool pressChangeWeapon;
    protected System.Action<WeaponHandler> onEndHide;
    private WeaponSave weaponSave;

    protected WeaponHandler() {

    }

    public virtual void Base_Init(GameObject createdWeaponGO, CydaFen.WeaponID wID) {
        this.wID = wID;
        weaponCfg = Config.GetWeaponCfg(wID);
        weaponSave = PlayerSave.Ins.GetWeaponSave(wID);

        // Builds a bitmask by shifting 1 to each layer's index. Because << binds tighter than |,
        // if Zombie were layer 9 and Default layer 0, the mask would be 512 | 1 = 513.
        zombieLayer = 1 << LayerMask.NameToLayer(CydaFen.Const.Layer_Zombie) | 1 << LayerMask.NameToLayer(CydaFen.Const.Layer_Default);

        GO = createdWeaponGO;
        // Only the first Animator found in the weapon's hierarchy is driven by Show, Hide and
        // Base_CanHide.
        animator = createdWeaponGO.GetComponentInChildren<Animator>();
        renderers = GO.GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    public void SetRender(bool render) {
        foreach (SkinnedMeshRenderer r in renderers) {
            r.enabled = render;
        }
    }

    public virtual CydaFen.WeaponHandlerID GetHandlerID() {
        return CydaFen.WeaponHandlerID.Generic;
    }

    public virtual void OnPullTrigger() {
    }

    protected void DecreaseAmmoInMagazine() {
        int curAmmo = weaponSave.bulletInMagazine.GetSecureValue<int>();
        curAmmo--;
        weaponSave.bulletInMagazine.SetValue<int>(curAmmo);
        // Every ammo change is written to the save entry and followed by a save request.
        PlayerSave.Ins.ScheduleSave();
    }

    protected bool IsShufficientAmmoInTotal() {
        return weaponSave.bulletTotal.GetSecureValue<int>() > 0;
    }

    protected virtual void PlayOutOfAmmoSound() {
        string path = "Sounds/OutOfAmmo";
        SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(path));
    }

    protected bool IsShufficientAmmoInMagazine() {
        // Unlike the total check, magazine ammo is judged by InGameController rather than read
        // from the save entry here.
        return InGameController.Ins.IsWeaponShufficientAmmo(GetWeaponID());
    }

    protected bool IsMagazineFull() {
        // Compares against the config's base magazine size, not the upgraded size from
        // GetMagazineSize.
        return weaponCfg.techData.magazineSize <= weaponSave.bulletInMagazine.GetSecureValue<int>();
    }

    protected bool ReloadMagazine(int bulletLoad = -1) {
        int bulletTotal = weaponSave.bulletTotal.GetSecureValue<int>();
        int bulletInMagazine = weaponSave.bulletInMagazine.GetSecureValue<int>();

        int bulletLoadVal = bulletLoad;
        // A value of -1 means fill: load what the magazine lacks, capped by the reserve. With size
        // 30, 12 loaded and 100 in reserve, 18 move and the reserve drops to 82. With only 10 in
        // reserve, 10 move and the magazine ends at 22.
        if (bulletLoad == -1) {
            bulletLoadVal = Mathf.Min(GetMagazineSize() - bulletInMagazine, bulletTotal);
        }
        bulletTotal -= bulletLoadVal;
        bulletInMagazine += bulletLoadVal;
        weaponSave.bulletTotal.SetValue<int>(bulletTotal);
        weaponSave.bulletInMagazine.SetValue<int>(bulletInMagazine);

        PlayerSave.Ins.ScheduleSave();
        // True when the magazine holds at least the config's base size, so the partial load in the
        // example above returns false.
        return bulletInMagazine >= weaponCfg.techData.magazineSize;
    }

    public virtual void OnReleaseTrigger() {
    }

    public virtual void OnPressReload() {
    }
    
    public virtual void Base_OnAnimEvent(AnimEventListener.CallBackData cbData) {
        if (cbData.eventName == CydaFen.Const.AnimEvent_StartShoot) {
            Debug.Log("start shoot");
        }

        if (IsAnimFinishedShow(cbData)) {
        }
    }

    protected virtual bool IsAnimFinishedShow(AnimEventListener.CallBackData cbData) {
        return cbData.eventName == CydaFen.Const.AnimEvent_DeployOnShow;
    }

    internal void SetActionWhenEndHide(Action<WeaponHandler> onWeaponHandlerEndHide) {
        this.onEndHide = onWeaponHandlerEndHide;
    }
    public void Show() {
        SetRender(true);
        // Rendering is switched on before the animation starts, so the weapon is visible while it
        // deploys.
        animator.SetBool(CydaFen.Const.AnimStateParam_Show, true);
    }
    public void Hide() {
        animator.SetBool(CydaFen.Const.AnimStateParam_Show, false);
    }
    public virtual bool Base_CanHide() {
        if (Utils.IsAnimatorInState(animator, CydaFen.Const.AnimState_Idle)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The press is recorded even when the weapon is busy; hiding happens at once only if the
    /// animator is in the idle state.
    /// </summary>
    internal void OnPressChangeWeapon() {
        pressChangeWeapon = true;
        if (Base_CanHide()) {
            Hide();
        }
    }
    public virtual void Base_Update(float deltaTime) {
        float crossHairAmount = GetCrossHairAmount();
        if (crossHairAmount != -1) {
        }
    }
    protected abstract float GetCrossHairAmount();
    public CydaFen.WeaponID GetWeaponID()
    {
        return wID;
    }
    public GameObject GetGameObject()
    {
        return GO;
    }
    protected void OnBulletHit(PlayerAtkData atkData) {
        if (weaponCfg.techData.explosionRadius != -1) {
            // Explosive weapons, marked by an explosion radius other than -1, spawn the explosion
            // and its sound at the first impact point, but only when the first ray hit a collider.
            if (atkData.listRaycastHit[0].collider == null) {
                return;
            }
            GameObject memGO = Pool.getGameObject(ResLoader.Ins.Load<UnityEngine.Object>("Others/WFXM_Explosion"));
            memGO.transform.position = atkData.listImpacPoint[0];
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Explosion"));
        } else {
            Collider col = atkData.listRaycastHit.Count > 0 ? atkData.listRaycastHit[0].collider : null;
            // Impact effects appear only on objects whose root is on the Default layer; no hit, or
            // any other layer, leaves nothing.
            if (atkData.listRaycastHit.Count > 0 && col != null && col.transform.root.gameObject.layer == defaultLayer) {
                GameObject impact = Pool.getGameObject(ResLoader.Ins.Load<UnityEngine.Object>("Others/WFXM_BImpact Concrete"));
                impact.transform.position = atkData.listRaycastHit[0].point;
                impact.transform.LookAt(atkData.listRaycastHit[0].point + atkData.listRaycastHit[0].normal);

                GameObject impactHole = Pool.getGameObject(ResLoader.Ins.Load<UnityEngine.Object>("Others/BulletHole"));
                // The hole is pushed 0.1 units out along the surface normal so it sits just in
                // front of the surface it marks.
                impactHole.transform.position = atkData.listRaycastHit[0].point + atkData.listRaycastHit[0].normal * 0.1f;
                impactHole.transform.LookAt(atkData.listRaycastHit[0].point + atkData.listRaycastHit[0].normal);

                // Both pooled effects go back to the pool after 2.5 seconds.
                Invoker.invoke(() => {
                    Pool.putBackInPool(impact);
                    Pool.putBackInPool(impactHole);
                }, 2.5f);
            }
        }
    }

    protected float GetShootAnimSpeed() {
        int curUpgradeStar = weaponSave.upgradeStar.GetSecureValue<int>();
        return weaponCfg.GetShootAnimSpeed(curUpgradeStar);
    }

    protected float GetMaxBulletAngle() {
        int curUpgradeStar = weaponSave.upgradeStar.GetSecureValue<int>();
        if (curUpgradeStar > 0) {
            WeaponUpgradeData upgradeData = weaponCfg.listUpgradeData[curUpgradeStar - 1]; // listUpgradeData[Star - 1] because star = index + 1
            // The upgrade's percent of the base angle is added to the base angle, so spread grows
            // with the star level; at star 0 the base angle is used unchanged.
            return upgradeData.maxBulletAnglePercent / 100 * weaponCfg.techData.maxBulletAngle + weaponCfg.techData.maxBulletAngle;
        }else {
            return weaponCfg.techData.maxBulletAngle;
        }
    }

    private int GetMagazineSize() {
        int curUpgradeStar = weaponSave.upgradeStar.GetSecureValue<int>();
        if (curUpgradeStar > 0) {
            WeaponUpgradeData upgradeData = weaponCfg.listUpgradeData[curUpgradeStar - 1];
            // Magazine size grows the same way from the upgrade's reload percent, and the sum is
            // truncated to an integer.
            return (int)(upgradeData.reloadPercent / 100 * weaponCfg.techData.magazineSize + weaponCfg.techData.magazineSize);
        } else {
            return weaponCfg.techData.magazineSize;
        }
    }

    protected void UpdateGunAmmo() {
    }
}
