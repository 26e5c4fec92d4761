/*
 * Holds the player's weapon models under weaponContainer and gives access to the avatar through a
 * static property.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAvatar : MonoBehaviour
{
    private static PlayerAvatar ins;
    public Transform weaponContainer;

    private List<WeaponAvatar> listWeaponAvatars = new List<WeaponAvatar>();

    public static PlayerAvatar Ins
    {
        get { return ins; }
    }
    void Awake()
    {
        // Ins stays null until Awake runs. It takes the first PlayerAvatar found on this object or
        // its children.
        ins = GetComponentInChildren<PlayerAvatar>();
    }

    void Start()
    {
    }

    internal void HoldWeapon(CydaFen.WeaponID wID, string path)
    {
        // Each weapon is loaded in the in-game resource group, instantiated, given its ID and
        // hidden until it is shown.
        GameObject wpAvatarObj = Instantiate(ResLoader.Ins.Load<Object>(path, true, CydaFen.ResGroup.InGame.ToString())) as GameObject;
        WeaponAvatar wpAvatar = wpAvatarObj.GetComponent<WeaponAvatar>();
        wpAvatar.SetID(wID);
        wpAvatar.SetRender(false);
        listWeaponAvatars.Add(wpAvatar);

        // The prefab's own position becomes the local offset after parenting, so its placement is
        // relative to the container. Its rotation is kept and its scale is reset to one.
        Quaternion oriRot = wpAvatar.transform.localRotation;
        Vector3 oriPos = wpAvatar.transform.position;
        wpAvatar.transform.SetParent(weaponContainer);
        wpAvatar.transform.localPosition = oriPos;
        wpAvatar.transform.localScale = Vector3.one;
        wpAvatar.transform.localRotation = oriRot;
    }
}
