/*
 * Data for one player attack: the weapon ID and transform, the raycast hits and the impact points.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAtkData
{
    public CydaFen.WeaponID weaponID;
    public Transform weaponTrans;
    public List<RaycastHit> listRaycastHit;
    public List<Vector3> listImpacPoint;
}
