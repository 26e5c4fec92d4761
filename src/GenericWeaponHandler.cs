/*
 * Fires and reloads a gun in step with its animator. Pulling the trigger sets an animator flag,
 * and the shoot animation's StartShoot event spends a round, casts a spread ray from the camera,
 * and draws the bullet. Hits are reported when drawing finishes. A reload press sets handleReload
 * and the reload trigger, and the later clip events refill the magazine once. cd_accuracy heats
 * with each shot and cools every update, and its value is both the shot spread and the crosshair
 * size. Base_Init must run before the other members, since it creates every field they use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class GenericWeaponHandler : WeaponHandler
{
    /// <summary>
    /// Current spread, used as the largest yaw and pitch offset in degrees for each shot.
    /// </summary>
    private CoolDown cd_accuracy;

    /// <summary>
    /// Set by OnPressReload and cleared by HandleReload. A reload animation can raise several
    /// refill events (InjectClip for the RPG, then PushClip and Deploy), but the magazine is
    /// refilled only once per press.
    /// </summary>
    private bool handleReload = false;
    BulletRenderer bulletRenderer;
    BulletCaster bulletCaster;
    Transform barrelPos;
    Transform bulletDumpOfRevolver;
    Transform rocketOfRPG;
    int shakeCamLeanID;

    public override void Base_Init(GameObject createdWeaponGO, CydaFen.WeaponID wID)
    {
        base.Base_Init(createdWeaponGO, wID);

        cd_accuracy = new CoolDown(GetMaxBulletAngle());
        animator.SetFloat(CydaFen.Const.AnimStateParam_ShootSpeed, GetShootAnimSpeed());
        bulletRenderer = createdWeaponGO.GetComponentInChildren<BulletRenderer>();
        bulletCaster = GO.AddComponent<BulletCaster>();
        // Takes the first object tagged as barrel, so the weapon prefab needs at least one.
        // BulletDump and rpg_rocket are used only when the weapon ID is Revolver or RPG.
        barrelPos = Utils.FindGameObjectsWithTag(createdWeaponGO, CydaFen.Const.Tag_GunBarrel)[0].transform;
        bulletDumpOfRevolver = Utils.FindDeepChild(GO.transform, "BulletDump");
        rocketOfRPG = Utils.FindDeepChild(GO.transform, "rpg_rocket");
    }

    private void HandleStartShoot(AnimEventListener.CallBackData eventData)
    {
        if (!IsShufficientAmmoInMagazine()) return;

        DecreaseAmmoInMagazine();

        float rndValueLeft = UnityEngine.Random.Range(0f, 1f);
        float rndValueUp = UnityEngine.Random.Range(0f, 1f);
        var camTransform = UnityEngine.Camera.main.transform;
        // Spread is read before Heat, so each shot uses the spread from before its own heat is
        // added.
        var spreadSize = cd_accuracy.GetValue();
        var heatUpValue = weaponCfg.GetHeatUpValue();
        cd_accuracy.Heat(heatUpValue);

        // Each random value in [0,1) picks a sign at 0.5; its distance from 0.5 scales the offset.
        var directionLeft = rndValueLeft >= 0.5f ? 1 : -1;
        var directionUp = rndValueUp >= 0.5f ? 1 : -1;

        var atkData = new PlayerAtkData();
        atkData.weaponID = GetWeaponID();
        atkData.weaponTrans = GO.transform;
        atkData.listImpacPoint = new List<Vector3>();

        var origin = camTransform.position;
        // Yaw is scaled by how far rndValueLeft lies from 0.5 and pitch by how far rndValueUp does,
        // so each axis gets its own offset between 0 and spreadSize.
        var direction = Quaternion.Euler(directionUp * spreadSize * Mathf.Abs(2 * rndValueUp - 1), directionLeft * spreadSize * Mathf.Abs(2 * rndValueLeft - 1), 0) * camTransform.forward;
        // The ray starts at the camera, not the barrel; the barrel is used only as the start of
        // the drawn bullet.
        var hitResult = bulletCaster.Cast(origin, direction, weaponCfg.techData.pierceCount, zombieLayer);
        atkData.listRaycastHit = hitResult;

        foreach (var rch in hitResult)
        {
            if (rch.collider != null)
            {
                atkData.listImpacPoint.Add(rch.point);
            }
            else // hit nohthing
            {
                // A result with no collider is drawn to a point 5 units along the shot direction.
                atkData.listImpacPoint.Add(origin + direction * 5);
            }
        }
        // The fire event and OnBulletHit wait for the renderer callback, so hits are applied when
        // the bullet visual completes.
        bulletRenderer.RenderBullet(barrelPos, atkData.listImpacPoint, () =>
        {
            EventManager.fire(CydaFen.GameEvent.OnBulletFire.ToString(), atkData, false);
            OnBulletHit(atkData);
        });

        // Cancelling the previous tween lets rapid shots restart the camera shake instead of
        // stacking rotations.
        LeanTween.cancel(shakeCamLeanID);
        shakeCamLeanID = LeanTween.rotateAroundLocal(UnityEngine.Camera.main.gameObject, Vector3.right, weaponCfg.techData.cameraShake, 0.07f).setEase(LeanTweenType.easeShake).uniqueId;

        SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.shootSoundPath, true), false);
        // The rocket stays hidden after firing until OnPressReload shows it again.
        if (GetWeaponID() == CydaFen.WeaponID.RPG)
            rocketOfRPG.gameObject.SetActive(false);
    }

    public override void OnReleaseTrigger()
    {
        animator.SetBool(CydaFen.Const.AnimStateParam_PullTrigger, false);
    }

    public override void OnPullTrigger()
    {
        if (IsShufficientAmmoInMagazine())
            animator.SetBool(CydaFen.Const.AnimStateParam_PullTrigger, true);
        else
            OnPressReload();
    }

    /// <summary>
    /// Refuses while the reload state is playing or the magazine is full. With no reserve ammo it
    /// releases the trigger flag and plays the empty sound instead of reloading.
    /// </summary>
    public override void OnPressReload()
    {
        if (Utils.IsAnimatorInState(animator, CydaFen.Const.AnimState_Reload))
            return;
        if (IsMagazineFull())
            return;
        if (!IsShufficientAmmoInTotal())
        {
            animator.SetBool(CydaFen.Const.AnimStateParam_PullTrigger, false);
            PlayOutOfAmmoSound();
            return;
        }

        if (GetWeaponID() == CydaFen.WeaponID.Revolver)
            bulletDumpOfRevolver.gameObject.SetActive(true);
        if (GetWeaponID() == CydaFen.WeaponID.RPG)
            rocketOfRPG.gameObject.SetActive(true);

        handleReload = true;
        animator.SetTrigger(CydaFen.Const.AnimStateParam_Reload);
    }

    public override void Base_OnAnimEvent(AnimEventListener.CallBackData cbData)
    {
        if (cbData.eventName == CydaFen.Const.AnimEvent_StartShoot)
        {
            HandleStartShoot(cbData);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_EndShoot)
        {
            HandleEndShoot(cbData);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_EjectClip)
        {
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.ejectClipSoundPath, true), false);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_InjectClip)
        {
            // The RPG refills on InjectClip and the other guns on PushClip or Deploy. Because of
            // handleReload, any later refill events in the same reload do nothing.
            if (GetWeaponID() == CydaFen.WeaponID.RPG)
                HandleReload();
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.injectClipSoundPath, true), false);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_PushClip)
        {
            HandleReload();
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.pushClipSoundPath, true), false);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_Deploy)
        {
            HandleReload();
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.deployClipSoundPath, true), false);
            if (GetWeaponID() == CydaFen.WeaponID.Revolver)
                bulletDumpOfRevolver.gameObject.SetActive(false);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_DeployOnShow)
        {
            if (weaponCfg.deployClipSoundPath != string.Empty)
                SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.deployClipSoundPath, true), false);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_BeginAnimShootStart)
        {
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.shootBoostClipSoundPath, true), false);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_BeginAnimShootStop)
        {
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.shootStopClipSoundPath, true), false);
        }
        else if (cbData.eventName == CydaFen.Const.AnimEvent_EndHide)
        {
            // Acts only after a weapon change was requested, and then returns before
            // base.Base_OnAnimEvent. It hides the weapon and notifies onEndHide.
            if (!pressChangeWeapon) return;
            pressChangeWeapon = false;
            SetRender(false);
            if (onEndHide != null) onEndHide(this);
        }

        base.Base_OnAnimEvent(cbData);
    }

    /// <summary>
    /// Starts a reload on its own once the last round in the magazine has been fired.
    /// </summary>
    private void HandleEndShoot(AnimEventListener.CallBackData cbData)
    {
        if (IsShufficientAmmoInMagazine() == false)
        {
            OnPressReload();
        }
    }

    private void HandleReload()
    {
        if (handleReload)
        {
            handleReload = false;
            ReloadMagazine();
        }
    }

    public override void Base_Update(float deltaTime)
    {
        base.Base_Update(deltaTime);

        // Cooling is skipped until Base_Init has created cd_accuracy.
        if (cd_accuracy != null)
        {
            var cdValue = weaponCfg.GetCoolDownValue(Time.deltaTime);
            cd_accuracy.Cool(cdValue);
        }
    }

    protected override float GetCrossHairAmount()
    {
        if (cd_accuracy != null)
            return cd_accuracy.GetValue();
        // -1 is returned before Base_Init has run.
        return -1;
    }
}
