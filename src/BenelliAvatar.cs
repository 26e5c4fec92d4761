/*
 * Routes gun notifications by event name to animation triggers, sounds and effects, and keeps the
 * callbacks that the gun hands over through request events. Animation events later fire those
 * stored callbacks: one per inserted shell and one when the load animation ends. This keeps the
 * gun's reload in step with the animation.
 */
using System;
using UnityEngine;
using CydaFen;

public class BenelliAvatar : GenericGunAvatar
{
    private Action<object> onBuletInMagazine;
    private Action<object> onFinishedAnimLoadBullet;

    public override void NotifyEvent(string evtName, object data = null, params Action<object>[] cb)
    {
        if (evtName == GameEvent.NOTIF_Gun_RenderBullet.ToString())
        {
            // A destroyed Unity object compares equal to null, so rendering is skipped once this
            // avatar is gone.
            if (this == null)
            {
                return;
            }
            bulletRenderer.RenderBullet((Vector3)data);
        }
        else if (evtName == GameEvent.NOTIF_Gun_BulletOut.ToString())
        {
            animator.SetTrigger("Shoot");
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("BeginShoot")));
            RenderMuzzle();
            ShakeCam();
        }
        else if (evtName == GameEvent.NOTIF_Gun_Reload.ToString())
        {
            animator.SetTrigger("Reload");
        }
        else if (evtName == GameEvent.NOTIF_Gun_Idle.ToString())
        {
            animator.SetTrigger("Idle");
        }
        else if (evtName == GameEvent.REQ_Gun_EndSingleShoot.ToString())
        {
            // Request events need at least one callback; only cb[0] is kept, and a later request
            // replaces it.
            onEndShoot = cb[0];
        }
        else if(evtName == GameEvent.REQ_Shotgun_LoadBullet.ToString())
        {
            this.onFinishedAnimLoadBullet = cb[0];
            animator.SetTrigger("LoadBullet");
        }
        else if(evtName == GameEvent.REQ_ShotGun_BulletInReceiver.ToString())
        {
            this.onBuletInMagazine = cb[0];
        }
    }

    /// <summary>
    /// Returns true when the event was handled here; other names fall through to the base handler.
    /// </summary>
    protected override bool HandleAnimEvent(string evtName)
    {
        if(evtName == Const.AnimEvent_FinishLoadBullet)
        {
            if (this.onFinishedAnimLoadBullet != null)
            {
                this.onFinishedAnimLoadBullet.Invoke(null);
            }
            return true;
        }

        if (evtName == Const.AnimEvent_BulletToReceiver)
        {
            if (this.onBuletInMagazine != null)
            {
                this.onBuletInMagazine.Invoke(null);
            }
            // The shell insertion sound plays even when no callback is stored.
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("Inject1Bullet")));
            return true;
        }

        if (evtName == Const.AnimEvent_Sound_LoadUp)
        {
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("LoadUp")));
            return true;
        }

        return base.HandleAnimEvent(evtName);
    }
}
