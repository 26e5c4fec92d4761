/*
 * Minigun setup. HandleStart follows GenericGun's, but uses a MinigunReceiver whose start and end
 * shooting callbacks send boost and stop events to the avatar. Instead of the end-of-single-shot
 * callback, it registers for the end of the stop animation, then reloads if the magazine is empty
 * or counts down to Idle.
 */
using UnityEngine;

public class MiniGun : GenericGun
{
	protected override void HandleStart() {
        receiver = Utils.Create<MinigunReceiver>();
        receiver.transform.SetParent(transform);

        receiver.Init(avatar, fireRate);
        MinigunReceiver minigunReceiver = this.receiver as MinigunReceiver;
        minigunReceiver.SetOnStartShootCB(()=> {
            // Boost effects
            avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Minigun_ShootBoost.ToString());
        });
        minigunReceiver.SetOnEndShootCB(()=> {
            // Boost effects finish
            avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Minigun_ShootStop.ToString());
        });

        bulletTracer = Utils.Create<BulletTracer>();
        bulletTracer.transform.SetParent(transform);
        bulletTracer.Init(pierceCount);

        accProcessor = Utils.Create<AccuracyProcessor>();
        accProcessor.transform.SetParent(transform);
        accProcessor.Init(heatTimePerShot, maxHeatTime, coolDownSpeed);

        coolDownToIdle = Utils.Create<CoolDown2>("coolDownToIdle");
        coolDownToIdle.transform.SetParent(transform);
        coolDownToIdle.Init(1, 1, () => { avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_Idle.ToString()); });
        
		avatar.NotifyEvent(CydaFen.GameEvent.REQ_Gun_EndReload.ToString(), null, HandleEndReload);
        // Reload or idle waits for the stop animation to finish instead of following each shot.
        avatar.NotifyEvent(CydaFen.GameEvent.REQ_Minigun_EndShootStop.ToString(), null, OnMinigunEndShootStopAnim);
    }

    private void OnMinigunEndShootStopAnim(object data) {
        if (!HaveEnoughAmmoInMagazine()) {
            Reload();
        }
		else {
			CountDownToIdle();
		}
    }
}
