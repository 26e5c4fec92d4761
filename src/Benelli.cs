/*
 * Shotgun logic. HandleStart builds and parents its receiver, tracer, spread and idle-timer
 * helpers, then hands callbacks to the avatar, whose animation events drive shell-by-shell
 * loading. Each shot spends one round and fires several traced pellets that share one spread
 * sample. It then heats the spread once and tells the avatar to play the shot.
 */
using System.Collections.Generic;
using UnityEngine;
using CydaFen;

public class Benelli : GenericGun
{
    private int numOfRayPerBullet = 5;

    protected override void HandleStart()
    {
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
        coolDownToIdle.Init(1f, 1f, () =>
        {
            avatar.NotifyEvent(GameEvent.NOTIF_Gun_Idle.ToString());
        });

        // These requests only store the callbacks in the avatar; the avatar invokes them later
        // from its animation events.
        avatar.NotifyEvent(GameEvent.REQ_Gun_EndSingleShoot.ToString(), null, this.OnEndShoot);
        avatar.NotifyEvent(GameEvent.REQ_ShotGun_BulletInReceiver.ToString(), null, this.OnBulletInReceiver);
    }

    /// <summary>
    /// Runs once per inserted shell and adds one round. Once the magazine count reaches its size,
    /// or ammo is finite and the size is zero or less, it requests the closing load animation and
    /// keeps isReloading true until OnEndPerformLoadBullet.
    /// </summary>
    private void OnBulletInReceiver(object data)
    {
        isReloading = false;
        RefillMagazine(1);

        if (ammoOnMagazine.GetSecureValue<int>() >= magazineSize.GetSecureValue<int>()
            || (!isInfiniteAmmo && magazineSize.GetSecureValue<int>() <= 0))
        {
            isReloading = true;
            avatar.NotifyEvent(GameEvent.REQ_Shotgun_LoadBullet.ToString(), null, this.OnEndPerformLoadBullet);
        }
    }

    private void OnEndPerformLoadBullet(object data)
    {
        isReloading = false;
        CountDownToIdle();
    }

    protected override void OnBulletOutTime()
    {
        DecreaseAmmoInMag();

        var listTraceDir = new List<Vector3>();
        // All directions are sampled before Heat, so every pellet of this shot uses the same
        // spread value.
        for (int i=0; i < numOfRayPerBullet; i++)
        {
            var newTraceDir = accProcessor.GetShootDir(Camera.main.transform.forward);
            listTraceDir.Add(newTraceDir);
        }
        accProcessor.Heat();
        var hitEnemy = false;

        foreach (var traceDir in listTraceDir)
        {
            var hit = bulletTracer.Trace(Camera.main.transform.position, traceDir);
            DelayToCallProjectileHit(hit, null);
            // A statistics hit is fired at most once per shot, however many pellets connect.
            if (hitEnemy == false && IsShotAccurate(hit))
            {
                hitEnemy = true;
            }
        }

        if (hitEnemy)
        {
            EventManager.fire(GameEvent.Statictics_BulletHit.ToString(), null);
        }

        if (!HaveEnoughAmmoInMagazine())
        {
            receiver.OnReleaseTrigger();
        }

        avatar.NotifyEvent(GameEvent.NOTIF_Gun_BulletOut.ToString());
    }


    public override void SetProperties(string propName, object value)
    {
        base.SetProperties(propName, value);
        if (propName == Const.PropName_ShootRayPerRound)
        {
            // Unboxing needs a boxed int; any other boxed type throws InvalidCastException.
            numOfRayPerBullet = (int) value;
        }
    }
}
