/*
 * Mission result dialog showing stars, infections, health lost, accuracy and reward. One button
 * plays a video ad for a doubled reward, and the quit button refreshes TopMenu and runs any added
 * quit actions.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using CydaFen;
using System;

public class DialogMissionResult : MonoBehaviour
{
    public Button btnQuit;

    public Button btnX2;

    public Transform stars;

    public Text infectedCount;

    public Text healthLost;

    public Text fireAcc;

    public Text reward;

    bool viewAd;

    void Start()
    {
        // The x2 button is enabled only if Unity Ads reports an ad ready when the dialog starts;
        // this is not checked again later.
        if (Advertisement.IsReady())
        {
            btnX2.interactable = true;
        }
        else
        {
            btnX2.interactable = false;
        }

        btnX2.onClick.AddListener(() =>
        {
            // Hidden on the first tap, so the ad can be requested only once from this button.
            btnX2.gameObject.SetActive(false);
            GlobalController.Ins.ShowAd(VideoAdRewardType.X2Reward, (rewardedAmount) =>
            {
                // A rewardedAmount of -1 leaves the reward text unchanged; any other value is
                // shown twice, e.g. 50 gives "Reward 50 (+ 50)".
                if(rewardedAmount != -1)
                {
                    viewAd = true;
                    reward.text = string.Format("Reward {0} (+ {1})", rewardedAmount, rewardedAmount);
                }
            });
        });
        btnQuit.onClick.AddListener(() =>
        {
            TopMenu.Ins.UpdateView();
        });
    }

    internal void AddQuitAction(Action quitAction)
    {
        btnQuit.onClick.AddListener(() =>
        {
            quitAction();
        });
    }

    public void SetValue(int star, int zKill, int healthLostPer, int fireAcc, int reward)
    {
        // Lights the first star children white but never darkens the rest, so it relies on their
        // starting color; star must not exceed the child count.
        for(int i=0; i < star; i++)
        {
            Image imgStar = stars.GetChild(i).GetComponent<Image>();
            imgStar.color = Color.white;
        }

        infectedCount.text = string.Empty + zKill;
        healthLost.text = healthLostPer + " %";
        this.fireAcc.text = fireAcc + " %";
        this.reward.text = "Reward " + reward + string.Empty;

        // With no positive reward there is nothing to double, so the x2 button is hidden.
        if(reward <= 0)
        {
            btnX2.gameObject.SetActive(false);
        }
    }
}
