/*
 * Base trigger timing for guns. hotTime counts down in seconds to the next allowed shot, and each
 * shot adds fireRate to it. A pull fires at once if the gun has cooled. Otherwise Update fires
 * when the countdown reaches zero while the trigger is held. A release is a no-op unless the
 * trigger is pulled, and it then calls the subclass hook once.
 */
using UnityEngine;

public class Receiver : MonoBehaviour
{
    protected System.Action onBulletOut;

    protected float fireRate;
    protected float hotTime;
    protected bool isPullTrigger = false;

    private WeaponAvatar wpAvatar;

    public void Init(WeaponAvatar avatar, float fireRate)
    {
        this.fireRate = fireRate;
        wpAvatar = avatar;
    }
    public virtual void OnPullTrigger(System.Action onBulletOutTime)
    {
        onBulletOut = onBulletOutTime;
        isPullTrigger = true;

        // Pressing the trigger when hotTime is zero fires immediately, with no wait for Update.
        if (hotTime <= 0)
        {
            onBulletOut();
            hotTime += fireRate;
        }
    }

    protected virtual void OverrideOnReleaseTrigger()
    {

    }

    public virtual void OnReleaseTrigger()
    {
        // Repeated releases return here, so OverrideOnReleaseTrigger runs only once per pull.
        if (!isPullTrigger)
        {
            return;
        }
        isPullTrigger = false;
        OverrideOnReleaseTrigger();
    }

    public virtual void Update()
    {
        // Example: with fireRate 0.1, a held trigger fires and hotTime becomes 0.1. When the
        // frames have counted it down past zero, it is clamped to 0, another shot fires and
        // hotTime returns to 0.1. Any time left over in that frame is dropped.
        if (hotTime > 0)
        {
            hotTime -= Time.deltaTime;
            if (hotTime <= 0)
            {
                hotTime = 0;
            }
            if (isPullTrigger)
            {
                if (hotTime == 0)
                {
                    hotTime += fireRate;
                    onBulletOut();
                }
            }
        }
    }

    public bool IsPullingTrigger()
    {
        return isPullTrigger;
    }
}
