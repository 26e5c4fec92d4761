/*
 * Continuous-fire gun built on GenericGun. HandleStart swaps in a GasReceiver whose pull and
 * release callbacks drive the flame effects. Each receiver tick runs OnBulletOutTime, which spends
 * one unit of ammo, traces a ray and reports every hit at once. Reload and HandleEndReload share
 * processEndReload with the avatar's end-of-reload callback, and both end by sending Idle rather
 * than starting the idle cool-down.
 */
using UnityEngine;

public class FlameThrower : GenericGun
{
    protected override void HandleStart() {
        receiver = Utils.Create<GasReceiver>("");
        receiver.transform.SetParent(transform);

        receiver.Init(avatar, fireRate);
        GasReceiver gasReceiver = this.receiver as GasReceiver;
        // The gas receiver reports trigger changes through these callbacks, which forward them to
        // the avatar as flame start and stop events.
        gasReceiver.SetOnPullTrigger(OnPullTrigger);
        gasReceiver.SetOnReleaseTrigger(OnReleaseTrigger);

        bulletTracer = Utils.Create<BulletTracer>("");
        bulletTracer.transform.SetParent(transform);
        bulletTracer.Init(pierceCount);

        accProcessor = Utils.Create<AccuracyProcessor>("");
        accProcessor.transform.SetParent(transform);
        accProcessor.Init(heatTimePerShot, maxHeatTime, coolDownSpeed);

		avatar.NotifyEvent(CydaFen.GameEvent.REQ_Gun_EndReload.ToString(), null, HandleEndReload);
    }

    private void OnReleaseTrigger() {
        avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_FlameThrower_ReleaseTrigger.ToString());
        // Idle is sent only when no reload is pending, so a release during a reload does not
        // replace the Reload animation.
        if (!processEndReload) {
            avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_Idle.ToString());
        }
    }

    private void OnPullTrigger() {
        avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_FlameThrower_PullTrigger.ToString());
    }

    protected override void OnBulletOutTime() {
        DecreaseAmmoInMag();
        Vector3 shootDir = accProcessor.GetShootDir(Camera.main.transform.forward);
        accProcessor.Heat();

        RayCastData rcd = bulletTracer.Trace(Camera.main.transform.position, shootDir);
        // Hits are reported at once, without the travel-time delay that DelayToCallProjectileHit
        // applies in the base class.
        foreach (RaycastHit hit in rcd.listRayCastHit) {
            OnBulletHit(hit, rcd.endPoint);
        }

        if (IsShotAccurate(rcd)) {
            EventManager.fire(CydaFen.GameEvent.Statictics_BulletHit.ToString());
        }
    // An empty magazine starts a reload and then releases the trigger, which also stops the flame
    // through the release callback.
    if (!HaveEnoughAmmoInMagazine()) {
            Reload();
            receiver.OnReleaseTrigger();
        }
    }

    public override void Reload() {
        if (IsMagazineFull() || !IsHaveEnoughAmmoToReload()) {
            avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_Idle.ToString());
            return;
        }

        processEndReload = true;
        isReloading = true;
        avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_Reload.ToString());
    }

    protected override void HandleEndReload(object data) {
        if (processEndReload) {
            processEndReload = false;
            isReloading = false;
            RefillMagazine(GetBulletToLoadToMag());
        }
		
		avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_Idle.ToString());
    }
}
