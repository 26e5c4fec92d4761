/*
 * Result of one ray trace: the hits, the direction, and the begin and end points. Create only
 * assigns its arguments. originalPostion becomes beginPoint, and the hit list is stored as the
 * same list reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class RayCastData
{
    public List<RaycastHit> listRayCastHit;
    public Vector3 dir;
    public Vector3 beginPoint;
    public Vector3 endPoint;

    public static RayCastData Create(List<RaycastHit> listRayCastHit, Vector3 dir, Vector3 originalPostion, Vector3 endPoint)
    {
        return new RayCastData
        {
            listRayCastHit = listRayCastHit,
            dir = dir,
            beginPoint = originalPostion,
            endPoint = endPoint
        };
    }
}
