/*
 * Base gun view. Start finds the Barrel child, builds the muzzle and bullet-line renderers through
 * overridable factory methods, creates a speaker that follows the sound setting, and applies the
 * shoot and reload animation speeds. Helpers give sound paths, the muzzle, camera shake and pooled
 * explosion and bullet-hole effects, and GetProperties exposes the barrel to the gun logic.
 */
using UnityEngine;

public class GunAvatar : WeaponAvatar
{
    protected Transform barrel;

    protected MuzzleRenderer muzzle;
    protected BulletLineRenderer bulletRenderer;
    protected Speaker mainSpeaker;

    protected float toIdleDelay = 1f;
    protected float shootAnimSpeed = 1.0f;
    protected float reloadAnimSpeed = 1.0f;

	protected override void Start() {
		base.Start();
         // The barrel has to be found before CreateMuzzle and CreateBulletLineRenderer, which both
         // attach to it.
         barrel = Utils.FindDeepChild(transform, "Barrel");
        CreateMuzzle();
        CreateBulletLineRenderer();

        mainSpeaker = Utils.Create<Speaker>("MainSpeaker");
        mainSpeaker.transform.SetParent(transform);
        mainSpeaker.Mute(!PlayerSave.Ins.GetIsSoundOn());

        EventManager.registerIfNotRegister(CydaFen.GameEvent.Setting_AudioChange.ToString(), (audioOn) => { 
            // The listener can outlive this avatar, so the null check skips it once the object is
            // destroyed.
            if(this != null) {
                bool on = (bool)audioOn;
				mainSpeaker.Mute(!on);
			}
		});
		
		// The speeds are copied into the animator only here, so SetShootAnimSpeed and
		// SetReloadSpeed only take effect if they are called before Start.
		animator.SetFloat("ShootSpeed", shootAnimSpeed);
		animator.SetFloat("ReloadSpeed", reloadAnimSpeed);

        Debug.Log("+ this.GetHashCode() : " + this.GetHashCode());
	}

    protected virtual void CreateBulletLineRenderer() {
        bulletRenderer = gameObject.AddComponent<BulletLineRenderer>();
        bulletRenderer.Init(barrel);

        Debug.Log("+ bulletRenderer.GetHashCode()" + bulletRenderer.GetHashCode());
    }

    protected virtual void CreateMuzzle() {
        muzzle = gameObject.AddComponent<MuzzleRenderer>();
        muzzle.Init(barrel);
    }

    public override void NotifyEvent(string evtName, object data = null, params System.Action<object>[] cb) {
    }

	protected string GetSoundPath(string soundName)
	{
		// For example, an ID that prints as AK47 with sound BeginShoot gives
		// Sounds/AK47_Sound_BeginShoot.
		return "Sounds/" + GetID().ToString() + "_Sound_" + soundName;
	}
	
    protected void RenderMuzzle() {
        muzzle.Render();
    }

    protected void ShakeCam() {
        InGameController.Ins.ShakeCam(GetID());
    }

    protected void RenderExplosion(Vector3 pos) {
        GameObject fx = Pool.getGameObject(ResLoader.Ins.Load<Object>("Others/WFXM_Explosion"));
        fx.transform.position = pos;
        SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Explosion"));
    }

    protected void RenderBulletHole(Vector3 position, Vector3 normal) {
        GameObject impact = Pool.getGameObject(ResLoader.Ins.Load<Object>("Others/WFXM_BImpact Concrete"));
        impact.transform.position = position;
        impact.transform.LookAt(position + normal);

        GameObject impactHole = Pool.getGameObject(ResLoader.Ins.Load<Object>("Others/BulletHole"));
        // The hole sits 0.1 units off the surface along the normal, and both objects are turned to
        // face along the normal.
        impactHole.transform.position = position + normal * 0.1f;
        impactHole.transform.LookAt(position + normal);

        // Both pooled objects go back to the pool after 2.5 seconds.
        Invoker.invoke(() => {
            Pool.putBackInPool(impact);
            Pool.putBackInPool(impactHole);
        }, 2.5f);
    }

    public void SetShootAnimSpeed(float animSpeed) {
        shootAnimSpeed = animSpeed;
    }

    public void SetReloadSpeed(float reloadSpeed) {
        reloadAnimSpeed = reloadSpeed;
    }

    public override object GetProperties(string propName) {
		if (propName == CydaFen.Const.PropName_GunAvatar_Barrel) {
			return barrel;
		}
		return null;
	}
}
