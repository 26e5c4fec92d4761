using System.Collections.Generic;
using UnityEngine;
using CydaFen;

public class BulletTracer : MonoBehaviour
{
    private int traceLayer;
    private int wallLayer;
    private int pierceCount = 1;

    private const float nextHitOffset = 0.02f;

    void Start()
    {
        // Zombies and the default layer are hit; the default layer also acts as a wall that stops
        // piercing.
        traceLayer = 1 << LayerMask.NameToLayer(Const.Layer_Zombie) | 1 << LayerMask.NameToLayer(Const.Layer_Default);
        wallLayer = 1 << LayerMask.NameToLayer(Const.Layer_Default);
    }

    public void Init(int pierceCount)
    {
        this.pierceCount = pierceCount;
    }

    public void SetTraceLayer(int layer)
    {
        traceLayer = layer;
    }

    /// <summary>
    /// Hàm tính toán collider bắn vô khi dùng tia trace.
    /// </summary>
    public RayCastData Trace(Vector3 or, Vector3 dir)
    {
        int hitTimes = 0;

        // Create the Ray, by default the Ray look forward from the eye.
        var ray = new Ray(or, dir); ;
        var listRayCastHit = new List<RaycastHit>();

        while (true)
        {
            // Do the raycast to detect object in front of us
            var hit = new RaycastHit();
            // Each pass casts again from just past the last hit, until pierceCount hits or a wall
            // is reached.
            if (Physics.Raycast(ray, out hit, 1000f, traceLayer))
            {
                listRayCastHit.Add(hit);
                hitTimes++;

                // With pierceCount 0 or below, the first hit still ends the trace, since hitTimes
                // is then already >= pierceCount.
                if (hitTimes >= pierceCount || (1 << hit.collider.gameObject.layer) == wallLayer)
                {
                    return RayCastData.Create(listRayCastHit, dir, or, hit.point);
                }
                else
                {
                    // Steps 0.02 past the surface, against its normal, so the next cast does not
                    // hit the same collider again.
                    ray.origin = hit.point + (-hit.normal) * nextHitOffset;
                }
            }
            else
            {
                listRayCastHit.Add(hit); // Still add the "miss" ray, which has no collider.
                // A miss ends at a fixed point 5 units along dir, which is 5 world units only when
                // dir is normalized.
                return RayCastData.Create(listRayCastHit, dir, or, or + 5f * dir);
            }
        }
    }

    /// <summary>
    /// Là mẫu súng tiến công listDir đại diện cho các vết rạn đạn bắn.
    /// </summary>
    public List<RayCastData> MultiTrace(Vector3 or, List<Vector3> listDir)
    {
        var result = new List<RayCastData>();
        foreach (var dir in listDir)
        {
            result.Add(Trace(or, dir));
        }
        return result;
    }
}
