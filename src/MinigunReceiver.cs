/*
 * Minigun trigger timing, with a spin-up before sustained fire. A trigger pull stores the bullet
 * callback and runs the start-shoot callback. While the trigger is held, Update heats a one-second
 * cooldown, and it cools that cooldown while the trigger is released. Once the cooldown completes,
 * Update calls onBulletOut every fireRate seconds. A release clears both flags and runs the
 * end-shoot callback, so both setters must be called before the first pull or release.
 */
using UnityEngine;

public class MinigunReceiver : Receiver
{
    private CoolDown startShootCD;
    private bool isReadyToFire = false;

    private System.Action onStartShootCB;
    private System.Action onEndShootCB;

    void Start()
    {
        startShootCD = new CoolDown(1F);
    }

    /// <summary>
    /// Call start shoot, no contin
    /// </summary>
    /// <param name="onBulletOutTime"></param>
    public override void OnPullTrigger(System.Action onBulletOutTime)
    {
        // Unlike the base receiver, a pull never fires at once. The first shot waits for the
        // spin-up in Update.
        isPullTrigger = true;
        onBulletOut = onBulletOutTime;
        onStartShootCB();
    }

    protected override void OverrideOnReleaseTrigger()
    {
        isPullTrigger = false;
        // Clearing this means the next pull has to spin up again from the cooldown's current heat.
        isReadyToFire = false;
        onEndShootCB();
    }

    public override void Update()
    {

        if (!isReadyToFire)
        {
            if (isPullTrigger)
            {
                // The callback given to Heat is what moves the receiver into the firing phase.
                startShootCD.Heat(Time.deltaTime, false, () =>
                {
                    isReadyToFire = true;
                });
            }
            else
            {
                startShootCD.Cool(Time.deltaTime);
            }
        }
        else
        {
            // The firing phase does not read isPullTrigger. It stops only when a release clears
            // isReadyToFire. Example: with fireRate 0.1, a shot sets hotTime to 0.1, and the
            // frames count it down to 0 before the next shot.
            if (hotTime <= 0)
            {
                onBulletOut();
                hotTime += fireRate;
            }
            else
            {
                hotTime -= Time.deltaTime;
                if (hotTime <= 0)
                {
                    hotTime = 0;
                }
            }
        }
    }

    public void SetOnStartShootCB(System.Action cb)
    {
        onStartShootCB = cb;
    }
    public void SetOnEndShootCB(System.Action cb)
    {
        onEndShootCB = cb;
    }
}
