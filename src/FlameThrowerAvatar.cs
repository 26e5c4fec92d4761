/*
 * Flame thrower view. On pull, NotifyEvent starts the Shoot trigger, a looping start sound and the
 * muzzle flame, and on release it stops them. It also keeps the end-of-reload callback, which
 * HandleAnimEvent fires when the reload animation ends.
 */
using UnityEngine;

public class FlameThrowerAvatar : GenericGunAvatar
{
    public override void NotifyEvent(string evtName, object data = null, params System.Action<object>[] cb) {
        if (evtName == CydaFen.GameEvent.NOTIF_Gun_RenderBullet.ToString()) {
            if (this == null) {
                return;
            }
            bulletRenderer.RenderBullet((Vector3)data);
        }
        else if (evtName == CydaFen.GameEvent.NOTIF_Gun_Idle.ToString()) {
            animator.SetTrigger("Idle");
        }
        else if (evtName == CydaFen.GameEvent.NOTIF_FlameThrower_PullTrigger.ToString()) {
            // The state check stops a pull that arrives while Shoot is already playing from
            // restarting the animation, looping sound and flame.
            if (!Utils.IsAnimatorInState(animator, "Shoot")) {
				animator.SetTrigger("Shoot");
                mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("BeginShoot")), true);
                muzzle.Render();
            }
        }
        else if (evtName == CydaFen.GameEvent.NOTIF_FlameThrower_ReleaseTrigger.ToString()) {
            muzzle.StopRender();
            mainSpeaker.Stop();
        }
        else if (evtName == CydaFen.GameEvent.NOTIF_Gun_Reload.ToString()) {
            animator.SetTrigger("Reload");
            muzzle.StopRender();
        }
        else if (evtName == CydaFen.GameEvent.REQ_Gun_EndReload.ToString()) {
            onEndReload = cb[0];
        }
    }

    protected override bool HandleAnimEvent(string evtName) {
        if (evtName == CydaFen.Const.AnimEvent_EndReload) {
            if (onEndReload != null) {
                onEndReload(null);
            }
            // Returning true marks the animation event as handled.
            return true;
        }
		else if (evtName == CydaFen.Const.AnimEvent_Sound_InjectClip || evtName == CydaFen.Const.AnimEvent_Sound_EjectClip) {
			string soundPath = GetSoundPath(evtName);
			// Clip sounds reuse another weapon's files by swapping this weapon's ID in the path
			// for the AK47 ID, e.g. Sounds/<id>_Sound_<event> becomes Sounds/AK47_Sound_<event>.
			soundPath = soundPath.Replace(GetID().ToString(), CydaFen.WeaponID.AK47.ToString());
			mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(soundPath));
			return true;
		}
        return false;
    }

    protected override void CreateMuzzle() {
        muzzle = gameObject.AddComponent<FlameMuzzleRenderer>();
        muzzle.Init(barrel);
    }
}
