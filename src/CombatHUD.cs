using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// In-mission HUD on the prefab UI/CombatHUD: ammo, weapon icon, crosshair, notifications, the
/// result banner, and the phone's only input (fire, reload, change weapon, buy ammo, aim). The
/// buttons fire the same input events as the F/R/S keys in InGameController.Update.
/// notification, txtAmmoCost, getHitFlash and resultView start inactive in the prefab.
/// </summary>
public class CombatHUD : MonoBehaviour
{
    static CombatHUD ins;
    public static CombatHUD Ins { get { return ins; } }

    public Text txtAmmoInMagazine;
    public Text txtAmmoInTotal;
    public Image imgWeaponIcon;
    public Transform crossHair;
    public GameObject notification;
    public Text txtNotification;
    public Text txtAmmoCost;
    public Slider sliderHP;
    public GameObject getHitFlash;
    public GameObject resultView;
    public Text txtResult;

    public HoldDownableButton btnFire;
    public Button btnReload;
    public Button btnChangeWeapon;
    public Button btnBuyAmmo;
    public FPSAimInput aimInput;

    /// <summary>
    /// Crosshair scale added per degree of spread: 0.2 makes a 5 degree spread twice the size.
    /// </summary>
    public float crossHairScalePerDegree = 0.2f;
    public float notificationDuration = 2f;
    public float ammoCostDuration = 1f;
    public float getHitDuration = 0.3f;
    public float resultDelay = 2f;

    private bool inputLocked;
    private bool isHoldingTrigger;
    private float notificationRemain;
    private float ammoCostRemain;
    private float getHitRemain;

    private void Awake()
    {
        ins = GetComponent<CombatHUD>();

        btnFire.AddHoldDownAction(OnPressFire);
        btnFire.AddReleaseAction(OnReleaseFire);
        btnReload.onClick.AddListener(OnClickReload);
        btnChangeWeapon.onClick.AddListener(OnClickChangeWeapon);
        btnBuyAmmo.onClick.AddListener(OnClickBuyAmmo);
    }

    private void Update()
    {
        notificationRemain = HideWhenDue(notification, notificationRemain);
        ammoCostRemain = HideWhenDue(txtAmmoCost.gameObject, ammoCostRemain);
        getHitRemain = HideWhenDue(getHitFlash, getHitRemain);
    }

    private float HideWhenDue(GameObject view, float remain)
    {
        if (remain > 0)
        {
            remain -= Time.deltaTime;
            if (remain <= 0)
            {
                view.SetActive(false);
            }
        }
        return remain;
    }

    private void OnPressFire()
    {
        if (inputLocked)
        {
            return;
        }
        isHoldingTrigger = true;
        EventManager.fire(CydaFen.GameEvent.Input_PullTrigger.ToString());
    }

    private void OnReleaseFire()
    {
        // A held trigger is still released after a lock.
        if (!isHoldingTrigger)
        {
            return;
        }
        isHoldingTrigger = false;
        EventManager.fire(CydaFen.GameEvent.Input_ReleaseTrigger.ToString());
    }

    private void OnClickReload()
    {
        if (!inputLocked)
        {
            EventManager.fire(CydaFen.GameEvent.Input_Reload.ToString());
        }
    }

    private void OnClickChangeWeapon()
    {
        if (!inputLocked)
        {
            EventManager.fire(CydaFen.GameEvent.Input_ChangeWeapon.ToString());
        }
    }

    private void OnClickBuyAmmo()
    {
        if (!inputLocked)
        {
            InGameController.Ins.OnInputBuyAmmo();
        }
    }

    public void ShowNotification(string msg)
    {
        txtNotification.text = msg;
        notification.SetActive(true);
        notificationRemain = notificationDuration;
    }

    public void SetWeaponIcon(Sprite icon)
    {
        imgWeaponIcon.sprite = icon;
    }

    public void SetAmmoInMagzine(int ammo)
    {
        txtAmmoInMagazine.text = ammo.ToString();
    }

    /// <summary>
    /// -1 means infinite ammo.
    /// </summary>
    public void SetAmmoInTotal(int ammo)
    {
        txtAmmoInTotal.text = ammo == -1 ? "∞" : ammo.ToString();
    }

    public void UpdateCrossHair(float spreadAngle)
    {
        crossHair.localScale = Vector3.one * (1f + spreadAngle * crossHairScalePerDegree);
    }

    public void SetShowChangeWeaponButton(bool show)
    {
        btnChangeWeapon.gameObject.SetActive(show);
    }

    public void LockInput()
    {
        inputLocked = true;
        aimInput.Enable(false);
    }

    public void CancelAllInput()
    {
        OnReleaseFire();
    }

    public void ShowMissionResult(bool isWin, Action onDone)
    {
        txtResult.text = isWin ? "MISSION COMPLETE" : "MISSION FAILED";
        resultView.SetActive(true);
        Invoker.invoke(onDone, resultDelay);
    }

    /// <summary>
    /// hpPercent is the player's HP left, 0..1.
    /// </summary>
    public void DrawGetHit(float hpPercent)
    {
        sliderHP.value = hpPercent;
        getHitFlash.SetActive(true);
        getHitRemain = getHitDuration;
    }

    /// <summary>
    /// negCost is the gold spent as a negative number, shown as e.g. "-7".
    /// </summary>
    public void ShowAmmoCost(int negCost)
    {
        txtAmmoCost.text = negCost.ToString();
        txtAmmoCost.gameObject.SetActive(true);
        ammoCostRemain = ammoCostDuration;
    }
}
