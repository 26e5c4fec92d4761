/*
 * Drives a shotgun from animation events: pulling the trigger sets an animator bool, and the
 * StartShoot event spends one shell and casts five pellet rays from the main camera, with spread
 * taken from a heat-based cooldown. The spread rises by the config heat value per shot, cools in
 * every Base_Update and also drives the crosshair size. Pellet hits are collected into one
 * PlayerAtkData and broadcast once as OnBulletFire when the bullet renderer reports a hit. Reload
 * is a looping animation that calls ReloadMagazine(1) per inject event until the magazine is full
 * or the reserve is empty, and Base_Init must run first because it creates the cooldown, renderer,
 * caster and barrel references.
 */
using System.Collections.Generic;
using UnityEngine;


public class ShotGunWeaponHandler : WeaponHandler {
	/// <summary>
	/// Animator state names on layer 0 that IsInReloadState checks to block a second reload.
	/// </summary>
	private const string reload_state_start = "Reload_Start";
	private const string reload_state_loop = "Reload_Loop";

	CoolDown cd_accuracy;
	BulletRenderer bulletRenderer;
	BulletCaster bulletCaster;

	Transform barrelPos;

	public override void Base_Init(GameObject createdWeaponGO,CydaFen.WeaponID wID)
	{ 
		base.Base_Init (createdWeaponGO, wID);

		//init cooldown
		cd_accuracy = new CoolDown (GetMaxBulletAngle());
		// The shoot animation speed is set only once, at init.
		animator.SetFloat (CydaFen.Const.AnimStateParam_ShootSpeed, GetShootAnimSpeed ());

		//setup renderer
		bulletRenderer = createdWeaponGO.GetComponentInChildren<BulletRenderer>();

		//setup caster
		bulletCaster = GO.AddComponent <BulletCaster>();

		//find barrel position
		barrelPos = Utils.FindGameObjectsWithTag (createdWeaponGO, CydaFen.Const.Tag_GunBarrel) [0].transform;
	}

	void HandleStartShoot(AnimEventListener.CallBackData eventData){
		// The event can fire after the magazine has emptied, so it fires nothing in that case.
		if (!IsShufficientAmmoInMagazine ()) {
			return;
		}

		DecreaseAmmoInMagazine ();

		//render bullet from barrel to targeted direction with gradually acc bullets
		var camTrans = Camera.main.transform;

		// Heating before reading means even the first shot already uses the heated spread.
		cd_accuracy.Heat(weaponCfg.GetHeatUpValue());

		var currAngle = cd_accuracy.GetValue ();

		//raycast for 5 pellets per shot

		PlayerAtkData atkData = new PlayerAtkData();
		atkData.listImpacPoint = new List<Vector3>();
		atkData.listRaycastHit = new List<RaycastHit>();
		atkData.weaponID = this.GetWeaponID();
		atkData.weaponTrans = this.GO.transform;
		var shootStartPos = camTrans.position;

		// Each of the 5 pellets turns the camera forward by up to currAngle on both axes; each seed
		// picks the sign of one axis at 0.5 and its distance from 0.5 scales that axis, so the
		// offset on each axis is between 0 and currAngle.
		for (int i = 0; i < 5; i++) {

			var randSeed = Random.Range (0.0f, 1.0f);
			var randRightSeed = Random.Range (0.0f, 1.0f);

			var xVar = randSeed >= 0.5f ? 1 : -1;
			var yVar = randRightSeed >= 0.5f ? 1 : -1;

			// Example: a seed of 0.75 gives sign +1 and factor |1.5 − 1| = 0.5, so that axis turns
			// by half of currAngle.
			var shootDir = Quaternion.Euler (yVar * currAngle * Mathf.Abs (2 * randRightSeed - 1), xVar*currAngle * Mathf.Abs (2 * randSeed - 1), 0) * camTrans.forward;

			var listGoHit = bulletCaster.Cast(shootStartPos,
				shootDir,1,zombieLayer);

			foreach (var ray in listGoHit) {
				if (ray.collider != null) {
					atkData.listImpacPoint.Add (ray.point);
				} else {
					// A ray with no collider gets a point 5 units along the pellet direction, so
					// the renderer still has an endpoint for it.
					atkData.listImpacPoint.Add (shootStartPos + shootDir * 5f);
				}
			}
			atkData.listRaycastHit.AddRange (listGoHit);
		}
        // Captured by the closure so the event fires only once, however many times the renderer
        // invokes the callback.
        bool calledBulletOnHit = false;
		bulletRenderer.RenderBullet (barrelPos, atkData.listImpacPoint, () => {
			//on hit callback 
			if(!calledBulletOnHit){
                calledBulletOnHit = true;
				EventManager.fire (CydaFen.GameEvent.OnBulletFire.ToString(), atkData,false);
			}
		});
		LeanTween.rotateAroundLocal (Camera.main.gameObject, Vector3.right, weaponCfg.techData.cameraShake, 0.07f).setEase (LeanTweenType.easeShake);
		//play sound
		SoundPlayer.Ins.playSound (ResLoader.Ins.Load <AudioClip> (weaponCfg.shootSoundPath, true, ""), false);
	}

	public override void OnReleaseTrigger ()
	{
		animator.SetBool(CydaFen.Const.AnimStateParam_PullTrigger,false);
	}

	public override void OnPullTrigger ()
	{

		// With an empty magazine, pulling the trigger starts a reload or plays the out-of-ammo
		// sound instead of firing.
		if (IsShufficientAmmoInMagazine ()) {
			//start animation
			animator.SetBool(CydaFen.Const.AnimStateParam_PullTrigger,true);
		} else {
			//hand output of ammo
			HandleFillMagazine();
		}
	}

	public override void OnPressReload ()
	{
		// A reload request is ignored while a reload state is playing, when the magazine is full
		// or when no reserve ammo is left.
		if (IsInReloadState ()) {
			return;
		}
		if (IsMagazineFull ()) {
			return;
		}
		if (!IsShufficientAmmoInTotal ()) {
			return;
		}

		animator.SetTrigger(CydaFen.Const.AnimStateParam_Reload);
	}

	bool IsInReloadState(){
		if (Utils.IsAnimatorInState (animator, reload_state_start, 0) ||
			Utils.IsAnimatorInState (animator, reload_state_loop, 0)) {
			return true;
		}
		return false;
	}

	public override void Base_OnAnimEvent(AnimEventListener.CallBackData cbData){
		if (cbData.eventName == CydaFen.Const.AnimEvent_StartShoot) {
			HandleStartShoot (cbData);

		} else if (cbData.eventName == CydaFen.Const.AnimEvent_EndShoot) {
			HandleEndShoot (cbData);

		} else if (cbData.eventName == CydaFen.Const.AnimEvent_DeployAfterShoot) {
			SoundPlayer.Ins.playSound (ResLoader.Ins.Load <AudioClip> (weaponCfg.deployClipSoundPath, true, ""), false);
		
		} else if (cbData.eventName == CydaFen.Const.AnimEvent_1BulletInClip) {
			// Each inject event adds a single shell, so a reload takes one loop per missing shell.
			HandleReload ();
			SoundPlayer.Ins.playSound (ResLoader.Ins.Load <AudioClip> (weaponCfg.injectClipSoundPath, true, ""), false);
		
		} else if (cbData.eventName == CydaFen.Const.AnimEvent_DeployOnShow) {
			if (weaponCfg.deployClipSoundPath == string.Empty) {
				return;
			}
			SoundPlayer.Ins.playSound (ResLoader.Ins.Load <AudioClip> (weaponCfg.deployClipSoundPath, true, ""), false);
		
		} else if (cbData.eventName == CydaFen.Const.AnimEvent_EndHide) {
			// EndHide only matters after a weapon change was pressed; it then hides the model and
			// notifies the listener.
			if (!pressChangeWeapon) {
				return; 
			}
			pressChangeWeapon = false;
			SetRender (false);
			if (onEndHide != null) {
				onEndHide (this);
			}
		}
		// The early returns for an empty deploy sound path and for EndHide without a pending
		// change skip this base call.
		base.Base_OnAnimEvent (cbData);
	}

	void HandleEndShoot(AnimEventListener.CallBackData cbData){
		// Reloading starts automatically once the last shell has been fired.
		if (!IsShufficientAmmoInMagazine ()) {
			HandleFillMagazine();
		}
	}

	void HandleFillMagazine(){
		if (IsShufficientAmmoInTotal ()) {
			animator.SetTrigger (CydaFen.Const.AnimStateParam_Reload);
		} else {
			//play out of ammo
			animator.SetBool (CydaFen.Const.AnimStateParam_PullTrigger, false);
			PlayOutOfAmmoSound ();
		}
	}

	void HandleReload(){
		bool isMagFilled = ReloadMagazine (1);

		// Leaving for Idle ends the reload loop once the magazine is full or the reserve is empty;
		// otherwise the loop plays again and the next event adds another shell.
		if (isMagFilled || (!IsShufficientAmmoInTotal())) {
			animator.SetTrigger ("Idle");
			return;
		}
	}

	public override void Base_Update (float deltaTime)
	{

		base.Base_Update (deltaTime);
		//update cd
		if (cd_accuracy != null) {
			// The cooling amount is computed from Time.deltaTime, not from the deltaTime
			// parameter.
			float coolVal = weaponCfg.GetCoolDownValue (Time.deltaTime);
			cd_accuracy.Cool (coolVal);
		}
	}

	protected override float GetCrossHairAmount ()
	{
		// Before Base_Init there is no cooldown, so -1 is returned.
		if (cd_accuracy != null) {
			return cd_accuracy.GetValue ();
		}
		return -1;
	}
}
