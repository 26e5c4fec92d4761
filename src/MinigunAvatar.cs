/*
 * Drives the minigun's animations and sounds. Gun logic calls NotifyEvent. Idle, boost, stop,
 * bullet-out, reload and bullet-render notices map to animator triggers, sounds and rendering,
 * while the REQ_ events store callbacks. Animation events then reach HandleAnimEvent, which runs
 * those stored callbacks when the stop-shoot and reload animations end and plays the clip sounds.
 * A REQ_ call must come before its animation ends, or nothing is called back.
 */
using UnityEngine;

public class MinigunAvatar : GenericGunAvatar
{
    private System.Action<object> onFinishPerformStopShoot;

    /// <summary>
    /// Returns true when the event is handled here, so the base class skips its own hide and show
    /// handling for it. Returning false passes the event on.
    /// </summary>
    protected override bool HandleAnimEvent(string evtName)
    {
        if (evtName == CydaFen.Const.AnimEvent_EndAnimShootStop)
        {
            if (onFinishPerformStopShoot != null)
            {
                onFinishPerformStopShoot(null);
            }
            return true;
        }

        if (evtName == CydaFen.Const.AnimEvent_EndReload)
        {
            if (onEndReload != null)
            {
                onEndReload(null);
            }
            return true;
        }
        if (evtName == CydaFen.Const.AnimEvent_Sound_InjectClip
            || evtName == CydaFen.Const.AnimEvent_Sound_EjectClip)
        {
            string path = GetSoundPath(evtName);
            // Swaps this weapon's ID text in the sound path for the AK47 ID, so the clip sounds
            // load from the AK47's sound path.
            path = path.Replace(GetID().ToString(), CydaFen.WeaponID.AK47.ToString());
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(path));
            return true;
        }
        return false;
    }

    /// <summary>
    /// The render-bullet and idle checks are separate ifs, so those events still run through the
    /// else-if chain below. Every REQ_ event needs at least one callback in cb, or cb[0] throws.
    /// </summary>
    public override void NotifyEvent(string evtName, object data = null, params System.Action<object>[] cb)
    {
        if (evtName == CydaFen.GameEvent.NOTIF_Gun_RenderBullet.ToString())
        {
            // Unity's overloaded equality makes a destroyed component compare equal to null, which
            // stops rendering on a destroyed avatar.
            if (this == null)
            {
                return;
            }
            bulletRenderer.RenderBullet((Vector3)data);
        }

        if (evtName == CydaFen.GameEvent.NOTIF_Gun_Idle.ToString())
        {
            animator.SetTrigger("Idle");
        }

        if (evtName == CydaFen.GameEvent.NOTIF_Minigun_ShootBoost.ToString())
        {
            animator.SetTrigger("StartShoot");
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("ShootBoost")), true);
        }

        else if (evtName == CydaFen.GameEvent.NOTIF_Minigun_ShootStop.ToString())
        {
            animator.SetTrigger("EndShoot");
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("ShootStop")));
        }

        else if (evtName == CydaFen.GameEvent.REQ_Minigun_EndShootStop.ToString())
        {
            // Runs later, when the AnimEvent_EndAnimShootStop animation event arrives.
            onFinishPerformStopShoot = cb[0];
        }

        else if (evtName == CydaFen.GameEvent.NOTIF_Gun_BulletOut.ToString())
        {
            mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("BeginShoot")));
            // Sets the Shoot trigger only when the helper reports the animator is not already in
            // Shoot on layer 0, so the trigger is not set again while the avatar is in Shoot.
            if (!Utils.IsAnimatorInState(animator, "Shoot", 0))
            {
                animator.SetTrigger("Shoot");
            }
            RenderMuzzle();
            ShakeCam();
        }

        else if (evtName == CydaFen.GameEvent.NOTIF_Gun_Reload.ToString())
        {
            animator.SetTrigger("Reload");
        }

        else if (evtName == CydaFen.GameEvent.REQ_Gun_EndReload.ToString())
        {
            onEndReload = cb[0];
        }
    }
}
