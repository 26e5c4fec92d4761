/*
 * Plain level record with an ID, name, description and an HP multiplier that defaults to 1.
 */
using CydaFen;

public class LevelData {
    public int levelID;
    public LevelName levelName;
    public string desc;
    public float hpMul = 1f;
}
