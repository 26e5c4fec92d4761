/*
 * Pairs a LevelName with its description text.
 */
using UnityEngine;
using CydaFen;
public class LevelCfg {
    public LevelName levelName;
    public string description;

    public LevelCfg(LevelName levelEnumName, string desc)
    {
        this.levelName = levelEnumName;
        this.description = desc;
    }
}
