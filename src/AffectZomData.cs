/*
 * Data for one effect on a zombie: its affect type, a push force that defaults to zero, and the
 * affected part transforms and points.
 */
using System.Collections.Generic;
using UnityEngine;

public class AffectZomData
{
    public CydaFen.AffectType affectType;
    public Vector3 pushForce = Vector3.zero;
    public List<Transform> listAffectedPartTrans = new List<Transform>();
    public List<Vector3> listAffectedPoints = new List<Vector3>();
}
