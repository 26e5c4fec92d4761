/*
 * Daily challenge dialog. Start wires the play and quit buttons and starts a looping swing of the
 * weapon model. The setters fill the reward, description, per-target kill requirements and check
 * marks. The play action stored by SetPlayNowAction is read at click time, so it can be set before
 * or after Start.
 */
using UnityEngine;
using CydaFen;
using UnityEngine.UI;
using System;

public class DialogDaily : MonoBehaviour {
    public Button btnPlayNow;
    public Button btnQuit;

    public Transform weaponContainer;

    public Transform checkMarkContainer;

    public Text rewardAmount;
    public Text targetKill1;
    public Text targetKill2;
    public Text targetKill3;

    public Text rewardKill1;
    public Text rewardKill2;
    public Text rewardKill3;

    public Image checkMark1;
    public Image checkMark2;
    public Image checkMark3;

    public Text desc;

    Action onPlayNowTouch;

    int weaponAnimID;

    // Use this for initialization
    void Start () {
        btnPlayNow.onClick.AddListener(() => {
            if (onPlayNowTouch != null)
                onPlayNowTouch();
        });

        Vector3 iEulerRot = weaponContainer.rotation.eulerAngles;

        // Tweens the Y angle between -45 and 45 degrees over 10 seconds, ping-ponging without end;
        // X and Z keep the starting rotation captured in iEulerRot.
        weaponAnimID = LeanTween.value(-45, 45, 10).
            setOnUpdate((float newYRot) => {
                // Unity's overloaded == reports a destroyed component as null, so the tween
                // cancels itself once the dialog is gone instead of touching a destroyed
                // transform.
                if (this == null)
                {
                    LeanTween.cancel(weaponAnimID);
                    return;
                }
                iEulerRot.y = newYRot;
                weaponContainer.rotation = Quaternion.Euler (iEulerRot);
            }).
            setLoopPingPong().uniqueId;

        // Clears runtime listeners before adding the hide action, so the quit button hides the
        // dialog once per click.
        btnQuit.onClick.RemoveAllListeners();

        btnQuit.onClick.AddListener(() => {
            DialogCreator.Ins.HideDialog(transform);
        });
    }

    internal void SetPlayNowAction(Action onPlayNowTouch)
    {
        this.onPlayNowTouch = onPlayNowTouch;
    }

    public void SetDailyWeapon(GameObject dailyWpGO)
    {
        Utils.SetParentSaveState(dailyWpGO.transform, weaponContainer);
    }

    public void SetCheckMarkCount(int count)
    {
        // Only hides marks from index count onward and never reactivates earlier ones; with three
        // children, count 1 hides the marks under children 1 and 2.
        for(int i=count; i < checkMarkContainer.childCount; i++)
        {
            Transform iCheckMark = Utils.FindDeepChild(checkMarkContainer.GetChild(i), "checkMark");

            iCheckMark.gameObject.SetActive(false);
        }
    }

    public void SetRewardAmount(int reward)
    {
        rewardAmount.text = "+ " + reward;
    }

    public void SetDescription(string desc)
    {
        this.desc.text = desc;
    }

    public void SetTarget(int targetID, int killReq, int reward)
    {
        // A reward of -1 shows the target's check mark in place of its reward text; that text is
        // still written, as "+ -1", but stays hidden. IDs other than 1 to 3 are ignored.
        if (targetID == 1)
        {
            checkMark1.gameObject.SetActive(reward == -1);
            rewardKill1.gameObject.SetActive(!(reward == -1));

            targetKill1.text = killReq + "\n" + "Kills";
            rewardKill1.text = "+ " + reward;
        }
        else if (targetID == 2)
        {

            checkMark2.gameObject.SetActive(reward == -1);
            rewardKill2.gameObject.SetActive(!(reward == -1));

            targetKill2.text = killReq + "\n" + "Kills";
            rewardKill2.text = "+ " + reward;
        }
        else if(targetID == 3)
        {

            checkMark3.gameObject.SetActive(reward == -1);
            rewardKill3.gameObject.SetActive(!(reward == -1));

            targetKill3.text = killReq + "\n" + "Kills";
            rewardKill3.text = "+ " + reward;
        }
    }
}
