/*
 * Serializable record of a level ID and the stars earned on it.
 */
using UnityEngine;

[System.Serializable]
public class PlayerLevel
{
    public int levelID;
    public int stars;

    public PlayerLevel()
    {

    }
}
