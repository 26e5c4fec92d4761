/*
 * Runs a sale-offer dialog. It swings the weapon model back and forth, counts down the remaining
 * sale time once per second from a shared game event, and closes through DialogCreator on Not Now.
 * The countdown stays hidden until SetSaleOffRemainSec supplies a positive value.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CydaFen;


public class DialogSaleOff : MonoBehaviour
{
    public Transform modelContainer;
    public Text remainTime;
    public Text txtWeaponDesc;
    public Text txtPrice;
    public Button btnBuyNow;
    public Button btnNotNow;

    int uniqueID = -1;


    /// <summary>
    /// Stays at -1 until set, so the first tick gives -2 and keeps the timer text hidden.
    /// </summary>
    long remainSec = -1;
    // Use this for initialization
    void Start()
    {
        //模型旋轉
        Vector3 iEulerRot = modelContainer.rotation.eulerAngles;
        // Ping-pongs the model's Y rotation between -45 and 45 degrees, 10 s each way. The tween
        // cancels itself once this component is destroyed.
        this.uniqueID = LeanTween.value(-45, 45, 10).setOnUpdate((newYRot) => {
            if(this == null)
            {
                LeanTween.cancel(uniqueID);
                return;
            }
            iEulerRot.y = newYRot;
            modelContainer.rotation = Quaternion.Euler(iEulerRot);
        }).setLoopPingPong().uniqueId;
        // Drops any Not Now listeners set earlier, such as those in the prefab, before binding
        // HideDialog.
        btnNotNow.onClick.RemoveAllListeners();
        btnNotNow.onClick.AddListener(() => {
            DialogCreator.Ins.HideDialog(transform);
        });


        EventManager.registerIfNotRegister(CydaFen.GameEvent.OneSecond.ToString(), this.OnOneSecond);
    }

    void OnOneSecond(object obj)
    {
        if (this == null) return;
        remainSec -= 1;
        // Example: remainSec 3725 ticks to 3724, shown as "1h 2m 4s".
        if (remainSec > 0)
        {
            remainTime.gameObject.SetActive(true);
            TimeSpan t = TimeSpan.FromSeconds(remainSec);
            remainTime.text = t.Hours + "h " + t.Minutes + "m " + t.Seconds + "s";
        }
        else
        {
            remainTime.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Unregisters so the shared one-second event stops calling into a destroyed dialog.
        EventManager.removeListener(CydaFen.GameEvent.OneSecond.ToString(), this.OnOneSecond);
    }

    public void SetInfo(GameObject weaponGO,string desc,string localPrice)
    {
        // The weapon's world position is reused as its local position under modelContainer, while
        // its local scale and rotation carry over unchanged.
        Vector3 oriPos = weaponGO.transform.position;
        Vector3 oriScale = weaponGO.transform.localScale;
        Vector3 oriRot = weaponGO.transform.localRotation.eulerAngles;
        weaponGO.transform.SetParent(modelContainer);
        weaponGO.transform.localPosition = oriPos;
        weaponGO.transform.localScale = oriScale;
        weaponGO.transform.localRotation = Quaternion.Euler(oriRot);
        txtWeaponDesc.text = desc;
        txtPrice.text = localPrice;
    }

    public void AddBuyNowAction(Action act)
    {
        btnBuyNow.onClick.AddListener(()=> {
            act();
        });
    }

    public void SetSaleOffRemainSec(long remainSec)
    {
        this.remainSec = remainSec;
    }
}
