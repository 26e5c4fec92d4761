/*
 * Default gun view. NotifyEvent maps gun events to animator triggers, the shot sound, muzzle,
 * camera shake and impact effects. It also stores the end-of-shot and end-of-reload callbacks,
 * which HandleAnimEvent later invokes from animation events.
 */
using System.Collections.Generic;
using UnityEngine;

public class GenericGunAvatar : GunAvatar
{
    protected System.Action<object> onEndShoot;
    protected System.Action<object> onEndReload;
    protected System.Action<object> onBulletHitObj;
	
	protected override void Start() {
		base.Start();
		Debug.Log("- this.GetHashCode() : " + this.GetHashCode());
	}
	
	
	public override void NotifyEvent(string evtName, object data = null, params System.Action<object>[] cb)
	{
        if (evtName == CydaFen.GameEvent.NOTIF_Gun_RenderBullet.ToString()) {
            // A destroyed Unity object compares equal to null, so rendering is skipped once the
            // avatar is gone.
            if (this == null) {
                return;
            }
            bulletRenderer.RenderBullet((Vector3)data);
        }
		else if (evtName == CydaFen.GameEvent.NOTIF_Gun_Idle.ToString()) {
			animator.SetTrigger("Idle");
		}
		else if (evtName == CydaFen.GameEvent.NOTIF_Gun_BulletOut.ToString()) {
			animator.SetTrigger("Shoot");
			mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath("BeginShoot")));
            RenderMuzzle();
            ShakeCam();
		}
		else if (evtName == CydaFen.GameEvent.REQ_Gun_EndSingleShoot.ToString()) {
			// Each REQ event stores a single callback from cb[0], replacing any earlier one, so
			// the request must pass at least one callback.
			onEndShoot = cb[0];
        }
        else if (evtName == CydaFen.GameEvent.NOTIF_Gun_Reload.ToString()) {
            animator.SetTrigger("Reload");
        }  

		if (evtName == CydaFen.GameEvent.REQ_Gun_EndReload.ToString()) {
			onEndReload = cb[0];
		}
        else if (evtName == CydaFen.GameEvent.NOTIF_RenderBulletImpactFx.ToString()) {
            // data must hold the hit point at index 0 and the surface normal at index 1, as
            // NotifyRenderBulletHitWall builds it.
            List<Vector3> impactInfo = data as List<Vector3>;
            RenderBulletHole(impactInfo[0], impactInfo[1]);
        }
		
	}

	protected override bool HandleAnimEvent(string evtName)
	{
		if (evtName == CydaFen.Const.AnimEvent_EndReload) {
			if (onEndReload != null) {
				onEndReload(null);
			}
		}
		else if (evtName == CydaFen.Const.AnimEvent_EndShoot) {
			if(onEndShoot != null) {
                onEndShoot(null);
			}
		}
		
		if (evtName == CydaFen.Const.AnimEvent_Sound_EjectClip ||
			evtName == CydaFen.Const.AnimEvent_Sound_InjectClip ||
            evtName == CydaFen.Const.AnimEvent_Sound_DeployMagazine ||
            evtName == CydaFen.Const.AnimEvent_Sound_LoadUp) {
			mainSpeaker.Play(ResLoader.Ins.Load<AudioClip>(GetSoundPath(evtName)));
		}
		
		// The result is false for every event, including the ones acted on above.
		return false; // It means I didnt handle this event
	}
}
