/*
 * Spawn list for one level ID, stored as pairs of zombie ID and count, with Clone making an
 * independent copy.
 */
using UnityEngine;
using CydaFen;
using System.Collections.Generic;
using System;

public class LevelSpawnData : ICloneable {
    public int levelID;
    public List<Spawn> listSpawn = new List<Spawn>();

    public LevelSpawnData(int levelID)
    {
        this.levelID = levelID;
    }

    public object Clone()
    {
        // MemberwiseClone alone would share listSpawn, so a new list of cloned Spawn entries
        // replaces it; changing counts on the copy leaves the original untouched.
        LevelSpawnData copy = this.MemberwiseClone() as LevelSpawnData;

        List<Spawn> newList = new List<Spawn>();

        foreach(Spawn iSpawn in listSpawn)
        {
            newList.Add(iSpawn.Clone() as Spawn);
        }

        copy.listSpawn = newList;

        return copy;
    }

    public class Spawn : ICloneable {
        public ZombieID id;
        public int count;

        public Spawn(ZombieID id, int count)
        {
            this.id = id;
            this.count = count;
        }

        /// <summary>
        /// Copies id and count field by field.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
