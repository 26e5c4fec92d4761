using UnityEngine;
using CydaFen;

/// <summary>
/// Adds the weapon animation events from WeaponCfg to the clips of each weapon's in-game prefab
/// (Resources/InGameWeapons/&lt;WeaponID&gt;). Every event calls OnAnimEvent(string) on the
/// Animator's object, so the AnimEventListener must sit beside the Animator, on the avatar's root.
///
/// Clips expected in the prefab Animator's controller, each named as its state:
///   every weapon:   Show, Hide, Shoot, Reload
///   MiniGun:        also ShootBoost (trigger StartShoot) and ShootStop (trigger EndShoot)
///   Benelli:        also LoadBullet (trigger LoadBullet)
/// Percent events are placed at percent/100 of the length in WeaponCfg (showAnimLen, hideAnimLen,
/// shootAnimLen, reloadAnimLen, shootBoostAnimLen, shootStopAnimLen), so each clip's length should
/// equal that value; end events are placed at the clip's own end.
///   Show:       LoadUp at loadUpOnShowPerc; EndShow at the end
///   Hide:       EndHide at eventHidePercent (at the end when -1)
///   Shoot:      StartShoot at each multipleShootPercent, else at eventShootPercent; LoadUp at
///               loadUpAfterShootPerc; EndShoot at the end
///   Reload:     EjectClip, InjectClip, DeployMagazine, LoadUp at ejectClipPercent,
///               injectClipPercent, deployMagazinePerc, loadUpPerc; BulletToMagazine at each
///               listReloadEventPercent, else at bulletToMagazinePerc; EndReload at the end
///   ShootBoost: MiniGunShootBoost at the start
///   ShootStop:  MiniGunShootStop at the start; FinishedAnimShootStop at the end
///   LoadBullet: LoadBullet at the end
/// A percent of -1 means the weapon has no such event. Running it again adds nothing twice.
/// </summary>
public static class AnimClipEventSetter
{
    private const string EventFunctionName = "OnAnimEvent";

    public static void AutoSetAnimClipEvent()
    {
        foreach (WeaponCfg cfg in Config.GetListWeaponCfg())
        {
            GameObject prefab = ResLoader.Ins.Load<Object>(cfg.GetInGameResPath(), true, ResGroup.InGame.ToString()) as GameObject;
            if (prefab == null)
            {
                continue;
            }

            Animator animator = prefab.GetComponentInChildren<Animator>();
            if (animator == null || animator.runtimeAnimatorController == null)
            {
                continue;
            }

            foreach (AnimationClip clip in animator.runtimeAnimatorController.animationClips)
            {
                SetClipEvents(cfg, clip);
            }
        }
    }

    private static void SetClipEvents(WeaponCfg cfg, AnimationClip clip)
    {
        if (clip.name == Const.AnimState_Show)
        {
            AddAtPercent(clip, cfg.loadUpOnShowPerc, cfg.showAnimLen, Const.AnimEvent_Sound_LoadUp);
            AddEvent(clip, clip.length, Const.AnimEvent_EndShow);
        }
        else if (clip.name == Const.AnimState_Hide)
        {
            if (cfg.eventHidePercent != -1)
            {
                AddAtPercent(clip, cfg.eventHidePercent, cfg.hideAnimLen, Const.AnimEvent_EndHide);
            }
            else
            {
                AddEvent(clip, clip.length, Const.AnimEvent_EndHide);
            }
        }
        else if (clip.name == Const.AnimState_Shoot)
        {
            if (cfg.multipleShootPercent != null)
            {
                foreach (float perc in cfg.multipleShootPercent)
                {
                    AddAtPercent(clip, perc, cfg.shootAnimLen, Const.AnimEvent_StartShoot);
                }
            }
            else
            {
                AddAtPercent(clip, cfg.eventShootPercent, cfg.shootAnimLen, Const.AnimEvent_StartShoot);
            }
            AddAtPercent(clip, cfg.loadUpAfterShootPerc, cfg.shootAnimLen, Const.AnimEvent_Sound_LoadUp);
            AddEvent(clip, clip.length, Const.AnimEvent_EndShoot);
        }
        else if (clip.name == Const.AnimState_Reload)
        {
            AddAtPercent(clip, cfg.ejectClipPercent, cfg.reloadAnimLen, Const.AnimEvent_Sound_EjectClip);
            AddAtPercent(clip, cfg.injectClipPercent, cfg.reloadAnimLen, Const.AnimEvent_Sound_InjectClip);
            AddAtPercent(clip, cfg.deployMagazinePerc, cfg.reloadAnimLen, Const.AnimEvent_Sound_DeployMagazine);
            AddAtPercent(clip, cfg.loadUpPerc, cfg.reloadAnimLen, Const.AnimEvent_Sound_LoadUp);
            if (cfg.listReloadEventPercent != null)
            {
                foreach (float perc in cfg.listReloadEventPercent)
                {
                    AddAtPercent(clip, perc, cfg.reloadAnimLen, Const.AnimEvent_BulletToReceiver);
                }
            }
            else
            {
                AddAtPercent(clip, cfg.bulletToMagazinePerc, cfg.reloadAnimLen, Const.AnimEvent_BulletToReceiver);
            }
            AddEvent(clip, clip.length, Const.AnimEvent_EndReload);
        }
        else if (clip.name == "ShootBoost")
        {
            AddEvent(clip, 0, Const.AnimEvent_BeginAnimShootStart);
        }
        else if (clip.name == "ShootStop")
        {
            AddEvent(clip, 0, Const.AnimEvent_BeginAnimShootStop);
            AddEvent(clip, clip.length, Const.AnimEvent_EndAnimShootStop);
        }
        else if (clip.name == "LoadBullet")
        {
            AddEvent(clip, clip.length, Const.AnimEvent_FinishLoadBullet);
        }
    }

    /// <summary>
    /// A percent of -1 is skipped; otherwise the event goes at percent/100 of len.
    /// </summary>
    private static void AddAtPercent(AnimationClip clip, float percent, float len, string evtName)
    {
        if (percent == -1)
        {
            return;
        }
        AddEvent(clip, percent / 100f * len, evtName);
    }

    private static void AddEvent(AnimationClip clip, float time, string evtName)
    {
        // Clips are shared assets, so an event already set by an earlier call is kept as is.
        foreach (AnimationEvent existing in clip.events)
        {
            if (existing.functionName == EventFunctionName && existing.stringParameter == evtName && existing.time == time)
            {
                return;
            }
        }

        AnimationEvent evt = new AnimationEvent();
        evt.time = time;
        evt.functionName = EventFunctionName;
        evt.stringParameter = evtName;
        clip.AddEvent(evt);
    }
}
