/*
 * Shows a pooled bullet flying from the barrel set by Init to a hit point, and returns it to the
 * pool when the tween finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BulletLineRenderer : MonoBehaviour
{
    protected Transform barrel;
    protected Vector3 flyPoint;

    internal void RenderBullet(Vector3 flyPoint)
    {
        var resBullet = ResLoader.Ins.Load<UnityEngine.Object>("Others/Bullet");
        var bulletGO = Pool.getGameObject(resBullet);
        bulletGO.transform.position = barrel.position;
        bulletGO.transform.LookAt(flyPoint);

        var time = GetBulletFlyTime(bulletGO.transform.position, flyPoint);
        LeanTween.move(bulletGO, flyPoint, time).setOnComplete(() =>
        {
            Pool.putBackInPool(resBullet, bulletGO);
        });
    }

    public void Init(Transform barrel)
    {
        this.barrel = barrel;
    }

    private float GetBulletFlyTime(Vector3 start, Vector3 end)
    {
        // Time is distance over a fixed speed, so travel speed stays constant: 30 units at a speed
        // of 60 takes 0.5 seconds.
        var distance = (start - end).magnitude;
        return distance / CydaFen.Const.bulletFlySpeed;
    }
}
