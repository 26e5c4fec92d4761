/*
 * Tracks the weapons the player carries and sends input to the active one. HoldWeapon parents each
 * weapon and makes the first one active. OnChangeWeapon cycles to the next weapon through hide and
 * show animations. While that cycle runs, isChangingWeapon blocks reloading, another change and
 * the action button. A reload in progress blocks a change and the action button.
 */
using UnityEngine;
using System.Collections.Generic;

public class Player_ : MonoBehaviour
{
    private Weapon activeWeapon;
    private bool isChangingWeapon = false;

    private List<Weapon> listHoldingWeapons = new List<Weapon>();

    /// <summary>
    /// Only the first weapon held becomes active. Later ones are stored, and SetUsingWeapon or
    /// OnChangeWeapon selects them. The methods that use activeWeapon need at least one held
    /// weapon.
    /// </summary>
    public void HoldWeapon(Weapon wp)
    {
        wp.transform.SetParent(transform);
        listHoldingWeapons.Add(wp);
        if (listHoldingWeapons.Count == 1)
        {
            activeWeapon = wp;
        }
    }

    /// <summary>
    /// If no held weapon has this ID, all of them are hidden and activeWeapon is left as it was.
    /// </summary>
    public void SetUsingWeapon(CydaFen.WeaponID id)
    {
        // The matching weapon is shown and every other one is hidden.
        foreach (Weapon wp in listHoldingWeapons)
        {
            if (wp.wID == id)
            {
                activeWeapon = wp;
                activeWeapon.Show();
            }
            else
            {
                wp.Hide();
            }
        }
    }

    public void Reload()
    {
        // Reloading applies only to range weapons, and it is skipped during a weapon change or a
        // reload already running.
        if (InGameController.Ins.GetWeaponType(activeWeapon.wID) != CydaFen.WeaponType.Range)
        {
            return;
        }

        if (isChangingWeapon)
        {
            return;
        }

        if (activeWeapon.IsReloading())
        {
            return;
        }

        activeWeapon.Reload();
    }

    public void OnChangeWeapon(System.Action<CydaFen.WeaponID> onFinishedChangeWeapon)
    {

        if (!CanChangeWeapon())
        {
            return;
        }
        // With one weapon there is nothing to switch to, so the flag is left clear.
        if (listHoldingWeapons.Count > 1)
        {
            isChangingWeapon = true;
            activeWeapon.Hide(() =>
            {
                int idx = FindActiveWeaponIdx();
                // If the active weapon is last, for example index 2 of 3, idx + 1 is 3, and it
                // goes to GetWrapIndex with Count 3.
                int idxNext = Utils.GetWrapIndex(idx + 1, listHoldingWeapons.Count);
                activeWeapon = listHoldingWeapons[idxNext];
                activeWeapon.Show(() =>
                {
                    // The flag clears only after the show animation ends, so input stays blocked
                    // through both the hide and the show animation.
                    isChangingWeapon = false;
                    onFinishedChangeWeapon(activeWeapon.wID);
                });
            });
        }
    }

    private bool CanChangeWeapon()
    {
        if (isChangingWeapon)
        {
            return false;
        }
        if (activeWeapon.IsReloading())
        {
            return false;
        }
        return true;
    }

    public Weapon GetActiveWeapon()
    {
        return activeWeapon;
    }

    /// <summary>
    /// Returns -1 and logs an error when activeWeapon is not in the list.
    /// </summary>
    private int FindActiveWeaponIdx()
    {
        for (int i = 0; i < listHoldingWeapons.Count; i++)
        {
            if (listHoldingWeapons[i] == activeWeapon)
            {
                return i;
            }
        }
        Debug.LogError("Can not find active weapon idx");
        return -1;
    }

    public void OnHoldActionBtn()
    {
        if (activeWeapon.IsReloading())
        {
            return;
        }
        if (isChangingWeapon)
        {
            return;
        }
        activeWeapon.OnHoldActionBtn();
    }

    /// <summary>
    /// A release is not gated, so it always reaches the weapon, even during a reload or a change.
    /// </summary>
    internal void OnReleaseActionBtn()
    {
        activeWeapon.OnRealeaseActionBtn();
    }
}
