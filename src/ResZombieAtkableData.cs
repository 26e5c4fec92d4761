/*
 * Answer to whether a zombie can be attacked, with the reason when it cannot.
 */
using UnityEngine;

public class ResZombieAtkableData
{
    public bool canAtk;
    public CydaFen.Reason failedReason;
}
