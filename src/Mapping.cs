/*
 * Builds resource paths and display names from enum names. GetSceneNameBy turns every underscore
 * into a space, so a name like A_B becomes A B.
 */
using UnityEngine;
using CydaFen;

public class Mapping
{
    public static Sprite GetSpriteByLevelName(LevelName levelName)
    {
        return ResLoader.Ins.Load<Sprite>("UI/MapThump/" + levelName.ToString());
    }

    public static Sprite GetSpriteByWeaponID(WeaponID id)
    {
        return ResLoader.Ins.Load<Sprite>("UI/WeaponThump/" + id.ToString());
    }

    internal static Object GetResWeapon(WeaponID weaponID)
    {
        return ResLoader.Ins.Load<Object>("UI/3DWeapons/" + weaponID.ToString());
    }

    public static string GetSceneNameBy(LevelName sceneName)
    {
        var stringName = sceneName.ToString();
        return stringName.Replace("_", " ");
    }
}
