/*
 * Gun equip dialog with two slot icons. The change buttons report slot 1 or 2 to the callback set
 * by SetOnClickChange, and the OK button runs the callbacks added by AddOnClickOK.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CydaFen;

public class DialogEquipGun : MonoBehaviour {

    public Image imgGunIcon1;
    public Image imgGunIcon2;

    public Button btnChange1;
    public Button btnChange2;
    public Button btnOK;

    Action<int> OnClickChange;

    void Start()
    {
        // OnClickChange is read at click time, so while it is null the button does nothing.
        btnChange1.onClick.AddListener(() =>
        {
            if (OnClickChange != null)
                OnClickChange(1);
        });

        btnChange2.onClick.AddListener(() =>
        {
            if (OnClickChange != null)
                OnClickChange(2);
        });
    }

    public void SetSpriteGun1(Sprite sprite)
    {
        // A null sprite hides the icon; a later non-null sprite sets the image but doesn't
        // reactivate it.
        if (sprite != null)
        {
            imgGunIcon1.sprite = sprite;
        }
        else
        {
            imgGunIcon1.gameObject.SetActive(false);
        }
    }

    public void SetSpriteGun2(Sprite sprite)
    {
        if (sprite != null)
        {
            imgGunIcon2.sprite = sprite;
        }
        else
        {
            imgGunIcon2.gameObject.SetActive(false);
        }
    }

    public void SetOnClickChange(Action<int> OnClickChange)
    {
        this.OnClickChange = OnClickChange;
    }

    public void AddOnClickOK(Action OnClickOK)
    {
        // Each call adds one more listener, and earlier ones stay.
        btnOK.onClick.AddListener(() => {
                OnClickOK();
            });
    }
}
