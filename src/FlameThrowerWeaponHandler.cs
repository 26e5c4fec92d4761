/*
 * Drives a continuous flame weapon from trigger input, animation events and per-frame updates.
 * With ammo, pulling the trigger sets the animator's pull-trigger state, and its StartShoot event
 * casts from the main camera, draws the flame and broadcasts the hit data; Base_Update meanwhile
 * drains the magazine per held second and loops the shoot sound. An empty magazine stops the flame
 * and goes to OnPressReload, which starts the reload animation or plays the out-of-ammo sound; the
 * InjectClip event refills the magazine.
 */
using UnityEngine;

using System.Collections.Generic;

using CydaFen;


public class FlameThrowerWeaponHandler : WeaponHandler
{
	private BulletRenderer bulletRenderer;


	private BulletCaster bulletCaster;

	private Transform barrelPos;

	// Use this for initialization
    public override void Base_Init(GameObject createdWeaponGO, WeaponID wID)
    {
    	base.Base_Init(createdWeaponGO, wID);


		animator.SetFloat(Const.AnimStateParam_ShootSpeed, GetShootAnimSpeed());

		bulletRenderer = createdWeaponGO.GetComponentInChildren<BulletRenderer>();

		bulletCaster = GO.AddComponent<BulletCaster>();

		// Takes the first object tagged as gun barrel under the weapon; the flame is drawn from
		// it.
		barrelPos = Utils.FindGameObjectsWithTag(createdWeaponGO , Const.Tag_GunBarrel)[0].transform;

	}


	private void HandleStartShoot(AnimEventListener.CallBackData eventData){
		

		if(!IsShufficientAmmoInMagazine())
			return;


		Transform fireAtCameraTrans = Camera.main.transform;


		var atkData = new PlayerAtkData();
		
		atkData.weaponID = GetWeaponID();
		atkData.weaponTrans = GO.transform;


		atkData.listImpacPoint = new List<Vector3>();
		

			
		Vector3 startPos = fireAtCameraTrans.position;

			

		Vector3 direction = fireAtCameraTrans.forward;


		List<RaycastHit> listRaycastHit = bulletCaster.Cast(startPos, direction, weaponCfg.techData.pierceCount, zombieLayer);

		atkData.listRaycastHit = listRaycastHit;
	
		foreach(var hit in listRaycastHit)
		{
			if(hit.collider != null)
			{
				atkData.listImpacPoint.Add(hit.point);
			}
			else
			{
				// A cast result with no collider still gets an impact point 5 units along the
				// camera ray, so the flame has an endpoint to draw to.
				atkData.listImpacPoint.Add(startPos + direction * 5);
			}
		}


		bulletRenderer.RenderFlame(barrelPos, atkData.listImpacPoint);


		EventManager.fire(GameEvent.OnBulletFire.ToString(), atkData);

	
	}

		
	bool pullTrigger = false;
	bool playShootSound = false;
	

	public override void OnReleaseTrigger(){
		pullTrigger = false;
		animator.SetBool(Const.AnimStateParam_PullTrigger, false);


		bulletRenderer.Stop();
	}


	public override void OnPullTrigger(){

		if(IsShufficientAmmoInMagazine())
		{
			animator.SetBool(Const.AnimStateParam_PullTrigger, true);
			pullTrigger = true;
		}
		else
		{
			OnPressReload();
		}
		
	}

	public override void OnPressReload(){
		
		if(Utils.IsAnimatorInState(animator , Const.AnimState_Reload)){
			return;
		}
		
		if(IsMagazineFull()){
			return;
		}


		

		
		// With no reserve ammo, the firing animation is cleared and only the out-of-ammo sound
		// plays; no reload starts.
		if(!IsShufficientAmmoInTotal()){
			animator.SetBool(Const.AnimStateParam_PullTrigger, false);
			PlayOutOfAmmoSound();
			return;
		}



		pullTrigger = false;
		animator.SetTrigger(Const.AnimStateParam_Reload);


		bulletRenderer.Stop();
	}


	float pullTriggerTime = 0;

    public override void Base_OnAnimEvent(AnimEventListener.CallBackData cbData)
    {
        
		if(cbData.eventName == Const.AnimEvent_StartShoot){
			
			HandleStartShoot(cbData);
		}
		else if (cbData.eventName == Const.AnimEvent_EjectClip){
			SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.ejectClipSoundPath));
		}
		else if(cbData.eventName == Const.AnimEvent_InjectClip){
			SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.injectClipSoundPath));
			
			ReloadMagazine();

		}
		else if(cbData.eventName == Const.AnimEvent_EndHide)
		{
			if(!pressChangeWeapon)
				return;
			pressChangeWeapon = false;
			SetRender(false);
			if(onEndHide != null)
				onEndHide(this);
		}
		

		base.Base_OnAnimEvent(cbData);
    }

	private void HandleFillMagazine()
	{
		if(IsShufficientAmmoInTotal())
		{
			animator.SetTrigger(Const.AnimStateParam_Reload);

		}
		else
		{

			animator.SetBool(Const.AnimStateParam_PullTrigger, false);

			bulletRenderer.Stop();

			PlayOutOfAmmoSound();
		}
	}
    public override void Base_Update(float deltaTime){
		base.Base_Update(deltaTime);

		if(pullTrigger){

			pullTriggerTime += deltaTime;

			// Ammo drops by one magazine step per accumulated second and the remainder carries
			// over: with 0.4 s frames the time runs 0.4, 0.8, 1.2, takes one step and keeps 0.2.
			// Nothing resets it on release, so partial time carries into the next pull.
			if(pullTriggerTime >= 1)
			{
				pullTriggerTime -= 1;

				DecreaseAmmoInMagazine();
				

				if(!IsShufficientAmmoInMagazine())
				{
					pullTrigger = false;
					bulletRenderer.Stop();
					OnPressReload();
				}
				
			}

			// playShootSound makes the looped sound start once per pull and stop once after
			// release, instead of every frame.
			if(!playShootSound)
			{
				playShootSound = true;
				SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.shootSoundPath), true);
			}
			
		}
		else
		{
			if(playShootSound)
			{
				playShootSound = false;
				SoundPlayer.Ins.StopSound(ResLoader.Ins.Load<AudioClip>(weaponCfg.shootSoundPath));
			}
		}
    }

    protected override float GetCrossHairAmount()
    {
    	return 0;
    }
}
