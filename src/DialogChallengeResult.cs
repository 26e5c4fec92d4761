/*
 * Fills a challenge result dialog with star images, kill count, reward text, accuracy text and
 * quit callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using CydaFen;


public class DialogChallengeResult : MonoBehaviour {

    public Transform starContainer;

    public Text killText;
    public Text rewardText;
    public Text accuracyText;
    public Button btnQuit;

    public void SetStar(int starCount)
    {
        // Always walks the first three children of starContainer, so it needs at least three; e.g.
        // starCount 2 makes children 0 and 1 white and child 2 black.
        for(int i = 0; i < 3; i++)
        {
            Image imgStar = starContainer.GetChild(i).GetComponent<Image>();
            if (i < starCount)
            {
                imgStar.color = Color.white;
            }
            else
            {
                imgStar.color = Color.black;
            }
        }
    }

    public void SetInfo(int killCount, int reward, float fireAcc)
    {
        killText.text = killCount + string.Empty;
        rewardText.text = reward + string.Empty;
        // fireAcc is a fraction; 0.876 becomes "87 %" because the cast truncates.
        accuracyText.text = ((int) (fireAcc*100)) + " %";
    }

    internal void AddQuitAction(Action act)
    {
        // Listeners accumulate, so each call adds another action to the button.
        btnQuit.onClick.AddListener(() => {
            act();
        });
    }
}
