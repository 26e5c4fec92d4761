/*
 * Fires one rocket each time the receiver reaches bullet-out time. It spends ammo and gets a shot
 * direction from the camera's forward vector before heating the accuracy processor, so this shot
 * uses the spread from before the heat. It then traces the ray and schedules the explosion render
 * for when the projectile hits.
 */
using UnityEngine;

public class RPG : GenericGun
{
    protected override void OnBulletOutTime()
    {
        DecreaseAmmoInMag();
        Vector3 shootDir = accProcessor.GetShootDir(Camera.main.transform.forward);
        accProcessor.Heat();

        RayCastData rayCastData = bulletTracer.Trace(Camera.main.transform.position, shootDir);
        DelayToCallProjectileHit(rayCastData, () =>
        {
            NotifyRenderRocketExposion(rayCastData);
        });

        if (IsShotAccurate(rayCastData))
        {
            EventManager.fire(CydaFen.GameEvent.Statictics_BulletHit.ToString());
        }

        // An empty magazine releases the trigger, so the receiver stops calling for shots.
        if (!HaveEnoughAmmoInMagazine())
        {
            receiver.OnReleaseTrigger();
        }

        avatar.NotifyEvent(CydaFen.GameEvent.NOTIF_Gun_BulletOut.ToString());
    }
}
