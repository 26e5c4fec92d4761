/*
 * Receiver for continuous fire. While the trigger is held, Update adds up frame time and calls the
 * stored bullet-out action once every fireRate seconds, and pull or release also run callbacks set
 * by the owning gun.
 */
using UnityEngine;

public class GasReceiver : Receiver
{
	float accumTime = 0;

    System.Action onReleaseTriggerCB;
    System.Action onPullTriggerCB;

    public override void OnPullTrigger(System.Action onBulletOutTime) {
        onBulletOut = onBulletOutTime;
        isPullTrigger = true;

        if (onPullTriggerCB != null)
        {
            onPullTriggerCB();
        }
    }

    public override void OnReleaseTrigger() {
        base.OnReleaseTrigger();
        if (onReleaseTriggerCB != null) {
            onReleaseTriggerCB();
        }
    }

    public override void Update() {
        if (isPullTrigger) {
			accumTime += Time.deltaTime;
			if (accumTime >= fireRate) {
				// Subtracting instead of zeroing carries leftover time forward, e.g. with fireRate
				// 0.1, an accumulated 0.13 fires once and keeps 0.03.
				accumTime -= fireRate;
				onBulletOut();
			}
        }
    }

    internal void SetOnReleaseTrigger(System.Action onReleaseTrigger)
    {
        onReleaseTriggerCB = onReleaseTrigger;
    }

    internal void SetOnPullTrigger(System.Action onPullTrigger)
    {
        onPullTriggerCB = onPullTrigger;
    }
}
