/*
 * Pairs a zombie with the transform that an effect hit on it.
 */
using UnityEngine;

public class ZomAffectData
{
    public Zombies zombie;
    public Transform affectedTrans;
}
