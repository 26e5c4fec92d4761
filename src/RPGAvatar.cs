/*
 * Animation and sound for the RPG, including a visible rocket object. NotifyEvent turns gun
 * notices into animator triggers, sounds, the muzzle flash, camera shake and explosions. The REQ_
 * events store the callbacks that HandleAnimEvent runs when the shoot and reload animations end.
 * The rocket object is hidden when a shot fires and shown again when a reload starts.
 */
using UnityEngine;

public class RPGAvatar : GunAvatar
{
    public GameObject rpgBullet;

    private System.Action<object> onEndShoot;
    private System.Action<object> onEndReload;

    /// <summary>
    /// End-of-reload and end-of-shoot return true, so base handling is skipped. The clip sounds
    /// play and then return false, so the base class still checks those events.
    /// </summary>
    protected override bool HandleAnimEvent(string evtName)
    {
        if (evtName == CydaFen.Const.AnimEvent_EndReload)
        {
            if (onEndReload != null)
            {
                onEndReload(null);
            }
            return true;
        }
        else if (evtName == CydaFen.Const.AnimEvent_EndShoot)
        {
            if (onEndShoot != null)
            {
                onEndShoot(null);
            }
            return true;
        }

        else if (evtName == CydaFen.Const.AnimEvent_Sound_EjectClip
            || evtName == CydaFen.Const.AnimEvent_Sound_InjectClip
            || evtName == CydaFen.Const.AnimEvent_Sound_DeployMagazine
            || evtName == CydaFen.Const.AnimEvent_Sound_LoadUp
            )
        {
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath(evtName)));
        }

        return false;
    }

    /// <summary>
    /// The render-bullet, idle and bullet-out checks are separate ifs. The else-if chain starts at
    /// REQ_Gun_EndSingleShoot. For REQ_ events, cb must hold at least one callback.
    /// </summary>
    public override void NotifyEvent(string evtName, object data = null, params System.Action<object>[] cb)
    {
        if (evtName == CydaFen.GameEvent.NOTIF_Gun_RenderBullet.ToString())
        {
            // Unity's overloaded equality makes a destroyed avatar compare equal to null, so
            // nothing renders on it.
            if (this == null)
            {
                return;
            }
            // data must be a boxed Vector3, or the cast throws.
            bulletRenderer.RenderBullet((Vector3)data);
        }

        if (evtName == CydaFen.GameEvent.NOTIF_Gun_Idle.ToString())
        {
            animator.SetTrigger("Idle");
        }

        if (evtName == CydaFen.GameEvent.NOTIF_Gun_BulletOut.ToString())
        {
            animator.SetTrigger("Shoot");
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("BeginShoot")));
            RenderMuzzle();
            // Hides the loaded rocket once it has been fired. The reload branch shows it again.
            rpgBullet.gameObject.SetActive(false);
            ShakeCam();
        }

        if (evtName == CydaFen.GameEvent.REQ_Gun_EndSingleShoot.ToString())
        {
            onEndShoot = cb[0];
        }

        else if (evtName == CydaFen.GameEvent.NOTIF_Gun_Reload.ToString())
        {
            animator.SetTrigger("Reload");
            rpgBullet.gameObject.SetActive(true);
        }

        else if (evtName == CydaFen.GameEvent.REQ_Gun_EndReload.ToString())
        {
            onEndReload = cb[0];
        }

        else if (evtName == CydaFen.GameEvent.NOTIF_RenderBulletImpactFx.ToString())
        {
            // The impact point comes in as a boxed Vector3, and the explosion is drawn there.
            Vector3 impactPoint = (Vector3)data;
            RenderExplosion(impactPoint);
        }
    }
}
