/*
 * Default gun behaviour shared by subclasses. HandleStart builds the receiver, tracer, accuracy
 * processor and an idle cool-down, and registers end-of-shot and end-of-reload callbacks with the
 * avatar. Holding the action button pulls the trigger so the receiver calls OnBulletOutTime, which
 * spends ammo, traces the shot, schedules delayed hits and asks the avatar to play the shot. When
 * a shot or reload ends, CountDownToIdle arms the cool-down that sends Idle, and a new shot or
 * reload cancels it.
 */
using UnityEngine;

public class GenericGun : Gun
{
	protected bool processEndReload;
    protected Receiver receiver;
    protected BulletTracer bulletTracer;


    protected override void HandleStart() {
        receiver = Utils.Create<Receiver>();
        receiver.transform.SetParent(transform);

        receiver.Init(avatar, fireRate);

        bulletTracer = Utils.Create<BulletTracer>();
        bulletTracer.transform.SetParent(transform);
        bulletTracer.Init(pierceCount);

        accProcessor = Utils.Create<AccuracyProcessor>();
        accProcessor.transform.SetParent(transform);
        accProcessor.Init(heatTimePerShot, maxHeatTime, coolDownSpeed);

        coolDownToIdle = Utils.Create<CoolDown2>("coolDownToIdle");
        coolDownToIdle.transform.SetParent(transform);
        coolDownToIdle.Init(1, 1, ()=> { avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_Idle.ToString()); });
        
		avatar.NotifyEvent(CydaFen.GameEvent.REQ_Gun_EndSingleShoot.ToString(), null, OnEndShoot);
		avatar.NotifyEvent(CydaFen.GameEvent.REQ_Gun_EndReload.ToString(), null, HandleEndReload);
    }

    public override void OnHoldActionBtn() {
        // All input is ignored for the whole reload, and isReloading is cleared only in
        // HandleEndReload.
        if (IsReloading()) {
            return;
        }

        if (HaveEnoughAmmoInMagazine()) {
            CancelCountDownToIdle();
            receiver.OnPullTrigger(OnBulletOutTime);
        }
        // auto reload
        else {
            Reload();
        }
    }

    protected virtual void OnBulletOutTime() {
        DecreaseAmmoInMag();
        Vector3 shootDir = accProcessor.GetShootDir(Camera.main.transform.forward);
        accProcessor.Heat();
		
        RayCastData rcd = bulletTracer.Trace(Camera.main.transform.position, shootDir);
        DelayToCallProjectileHit(rcd);

        if (IsShotAccurate(rcd)) {
            EventManager.fire(CydaFen.GameEvent.Statictics_BulletHit.ToString());
        }

        // Releasing the trigger on the last round ends the held fire; the reload itself starts
        // later from OnEndShoot.
        if (!HaveEnoughAmmoInMagazine()) {
            receiver.OnReleaseTrigger();
        }
		
		avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_BulletOut.ToString());
    }

    public override void Reload() {
        if (IsMagazineFull() || !IsHaveEnoughAmmoToReload()) {
            CountDownToIdle();
            return;
        }

        CancelCountDownToIdle();
        processEndReload = true;
        isReloading = true;
        avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_Reload.ToString());
    }

    protected virtual void HandleEndReload(object data) {
        // processEndReload makes the refill happen once per Reload, even if the end-of-reload
        // callback runs without a pending reload.
        if (processEndReload) {
            processEndReload = false;
            isReloading = false;
            RefillMagazine(GetBulletToLoadToMag());
        }
		
		CountDownToIdle();
    }
	
	protected virtual void OnEndShoot(object data) {
		if (!HaveEnoughAmmoInMagazine()) {
			Reload();
		}
		else {
			CountDownToIdle();
		}
    }

	protected void CountDownToIdle() {
		coolDownToIdle.Heat(delayTimeToIdle);
		coolDownToIdle.Resume();
	}

	float delayTimeToIdle = 1.0f;
    protected CoolDown2 coolDownToIdle;
    protected override void Update() {
        base.Update();

		accumTime += Time.deltaTime;
		// Saves are throttled to at most one per saveInterval (0.5 s by default), and only happen
		// when saveGunProp has been set.
		if(accumTime >= saveInterval) {
			accumTime = 0;
			if (saveGunProp) {
				saveGunProp = false;
				InGameController.Ins.SaveGun(this);
			}
		}
    }

    public override void OnRealeaseActionBtn() {
        if (receiver.IsPullingTrigger()) {
            receiver.OnReleaseTrigger();
        }
    }

    protected void CancelCountDownToIdle() {
        if (coolDownToIdle != null) {
            // Pausing stops the pending Idle countdown; CountDownToIdle later re-arms it with
            // delayTimeToIdle and resumes it.
            coolDownToIdle.Heat(coolDownToIdle.GetMaxValue());
            coolDownToIdle.Pause();
        }
    }
}
