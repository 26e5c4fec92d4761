/*
 * Zombie stats with defaults for HP, damage and average move speed; GetMoveSpeed returns the
 * average unchanged.
 */
using UnityEngine;
using CydaFen;

public class ZombieCfg {
    public ZombieID ID;
    public int HP = 100;
    public int dmg = 10;

    public float averageMoveSpeed = 0.369f;

    public ZombieCfg(ZombieID id)
    {
        this.ID = id;
    }
    #region calculating

    internal float GetMoveSpeed()
    {
        return averageMoveSpeed;
    }

    #endregion
}
