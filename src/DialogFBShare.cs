using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// Share-reward dialog built on SmartBehaviour. It publishes itself through the static Ins in Start
/// and sets the share button's state from GlobalController each time it is enabled. It also shows
/// progress and reward text. Setters called before isStarted also save a closure that repeats the
/// call.
/// </summary>
public class DialogFBShare : SmartBehaviour {
    public Button btnQuit;

    public Button btnShare;

    public Text currentReward;
    public Text nextReward;

    public Text process;

    public Slider slider;

    public static DialogFBShare Ins;

    void OnEnable()
    {
        btnShare.interactable = GlobalController.Ins.IsShareFBButtonAvailable();
    }

    protected override void Start()
    {
        base.Start();

        // Ins is assigned in Start, so it stays null until the dialog's first Start.
        Ins = GetComponent<DialogFBShare> ();

        StartSavedAction (true);
    }

    internal void SetQuitAction(Action action)
    {
        btnQuit.onClick.RemoveAllListeners();
        btnQuit.onClick.AddListener(() => {
            action();
        });
    }

    public void SetShareAction(Action action)
    {
        btnShare.onClick.RemoveAllListeners();
        btnShare.onClick.AddListener(() => {
            action();
        });
    }

    public void SetProcess(int current, int total)
    {
        if (!isStarted)
        {
            // Unlike DialogFreeGold, no return follows, so the text and slider are also set right
            // away.
            SaveAction("SetProcess", () =>
            {
                SetProcess(current, total);
            });
        }
        process.text = current + " / " + total;

        // e.g. 3 of 5 gives 0.6; the division is in floats, so a total of 0 gives infinity or NaN
        // rather than an exception.
        slider.value = current * 1f / total;
    }

    public void SetNextReward(int current, int next)
    {
        if (!isStarted)
        {
            SaveAction("SetReward", () => {
                SetNextReward(current, next);
                });
        }
        currentReward.text = string.Format("current : {0}", current);

        // A next value of -1 hides the next-reward label.
        if (next != -1)
        {
            nextReward.gameObject.SetActive(true);
            nextReward.text = string.Format("next : {0}", next);
        }
        else
        {
            nextReward.gameObject.SetActive(false);
        }
    }
    
    public void DisableShareBtn(bool disable)
    {
        btnShare.interactable = !disable;   
    }
}
