/*
 * Zombie health values. Both hp and preHP start at 100.
 */
using UnityEngine;

public class ZomStatus
{
    public int hp = 100;
    public int preHP = 100;
}
