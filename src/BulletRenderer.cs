using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Older renderer used by the WeaponHandler family; it forwards to BulletLineRenderer (bullets) and
/// FlameMuzzleRenderer (flame) on the same object.
/// </summary>
public class BulletRenderer : MonoBehaviour
{
    private BulletLineRenderer lineRenderer;
    private FlameMuzzleRenderer flameRenderer;

    /// <summary>
    /// Flies one bullet from the barrel to each point; onHit runs as each bullet arrives.
    /// </summary>
    public void RenderBullet(Transform barrel, List<Vector3> points, Action onHit)
    {
        if (lineRenderer == null)
        {
            lineRenderer = gameObject.AddComponent<BulletLineRenderer>();
        }
        lineRenderer.Init(barrel);

        foreach (Vector3 point in points)
        {
            lineRenderer.RenderBullet(point);
            // Same fly time as BulletLineRenderer: distance over bullet speed.
            Invoker.invoke(onHit, (barrel.position - point).magnitude / CydaFen.Const.bulletFlySpeed);
        }
    }

    /// <summary>
    /// Shows the looping flame at the barrel; the flame particles carry it toward the points.
    /// </summary>
    public void RenderFlame(Transform barrel, List<Vector3> points)
    {
        if (flameRenderer == null)
        {
            flameRenderer = gameObject.AddComponent<FlameMuzzleRenderer>();
        }
        flameRenderer.Init(barrel);
        flameRenderer.Render();
    }

    public void Stop()
    {
        if (flameRenderer != null)
        {
            flameRenderer.StopRender();
        }
    }
}
