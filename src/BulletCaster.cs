using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Older form of BulletTracer used by the WeaponHandler family: one piercing cast with the caller's
/// pierce count and layer mask. A miss is returned as a hit with no collider.
/// </summary>
public class BulletCaster : BulletTracer
{
    public List<RaycastHit> Cast(Vector3 origin, Vector3 dir, int pierceCount, int layerMask)
    {
        Init(pierceCount);
        SetTraceLayer(layerMask);
        return Trace(origin, dir).listRayCastHit;
    }
}
