/*
 * Dialog offering gold for watching a video, with progress, current and next reward, and a
 * cooldown timer. Calls made before isStarted are saved as closures under a name and return
 * without touching the UI; Start then calls StartSavedAction. SetTimeInfo seeds the countdown from
 * two second counts, and Update advances it once per accumulated second. UpdateTimer switches the
 * watch button, its glow and the timer label between the waiting and ready states.
 */
using UnityEngine;
using UnityEngine.UI;
using CydaFen;
using System;

public class DialogFreeGold : SmartBehaviour {

    public Text content;

    public Text process;

    public Text current;
    public Text next;

    public Slider slider;

    public Button btnQuit;
    public Button btnWatch;

    public Text timeRemain;
    public GameObject timerIcon;

    /// <summary>
    /// updateTimer gates the counting and accum holds fractional seconds. curSec and nextSec are
    /// second counts whose difference is the time left; both are -1 until SetTimeInfo.
    /// </summary>
    bool updateTimer;
    float accum;
    long curSec = -1;
    long nextSec = -1;

    protected override void Start()
    {
        base.Start();

        StartSavedAction(true);

    }

    public void AddQuitAction(Action action)
    {
        if (!isStarted)
        {
            SaveAction("AddQuitAction", () =>
            {
                AddQuitAction(action);
            });
            return;
        }
        btnQuit.onClick.AddListener(() =>
        {
            action();
        });
    }

    public void AddWatchAction(Action act)
    {
        if (!isStarted)
        {
            SaveAction("AddWatchAction", () =>
            {
                AddWatchAction(act);
            });
            return;
        }
        btnWatch.onClick.AddListener(() =>
        {
            act();
        });
    }

    public void SetGoldAboutToReceive(int gold)
    {
        if (!isStarted)
        {
            SaveAction("SetGoldAboutToReceive", () =>
            {
                SetGoldAboutToReceive(gold);
            });
            return;
        }
            content.text = "Watch a short video to receive : " + gold;
            current.text = string.Format("current : {0}", gold);
    }

    public void SetProcess(int cur, int total)
    {
        if (!isStarted)
        {
            SaveAction("SetProcess", () =>
            {
                SetProcess(cur, total);
            });
            return;
        }

        process.text = cur + " / " + total;
        slider.value = cur * 1f / total;
    }

    public void SetReward(int nextReward)
    {
        if (!isStarted)
        {
            SaveAction("SetReward", () =>
            {
                SetReward(nextReward);
            });
            return;
        }

        if (nextReward == -1)
        {
            next.gameObject.SetActive(false);
        }
        else
        {
            next.gameObject.SetActive(true);
            next.text = string.Format("next : {0}", nextReward);
        }
    }

    /// <summary>
    /// Not deferred by isStarted. e.g. curSec 100 and nextSec 130 shows "0m 30s" and starts
    /// counting; a gap of 0 or less shows the ready state and leaves updateTimer as it was.
    /// </summary>
    public void SetTimeInfo(long curSec, long nextSec)
    {
        this.curSec = curSec;
        this.nextSec = nextSec;
        long remainSec = nextSec - curSec;
        UpdateTimer(remainSec);
        if (remainSec > 0)
        {
            updateTimer = true;
        }
    }

    void SetBtnWatchGlow(bool glow)
    {
        Image imgGlow = Utils.FindDeepChild(btnWatch.transform, "Glow").
            GetComponent<Image>();

        Color iColor = imgGlow.color;
        if (glow)
        {
            // The glow alpha is 90 out of 255, about 0.35, when ready and fully transparent
            // otherwise.
            iColor.a = 90f / 255;
        }
        else
        {
            iColor.a = 0;
        }
        imgGlow.color = iColor;
    }

    void Update()
    {
        if (updateTimer)
        {
            accum += Time.deltaTime;
            // Subtracting 1 keeps the leftover fraction, so the count doesn't drift; at most one
            // second is counted per frame.
            if (accum >= 1)
            {
                accum--;
                curSec++;
                long remainSec = nextSec - curSec;
                UpdateTimer(remainSec);

                // Counting stops at 0; the UpdateTimer call just above has already switched to the
                // ready state.
                if (remainSec <= 0)
                {
                    updateTimer = false;
                }
            }
        }
    }

    void UpdateTimer(long remainSec)
    {
        if (remainSec <= 0)
        {
            btnWatch.interactable = true;
            SetBtnWatchGlow(true);
            timeRemain.gameObject.SetActive(false);

            timerIcon.SetActive(false);
        }
        else
        {
            btnWatch.interactable = false;
            SetBtnWatchGlow(false);
            timeRemain.gameObject.SetActive(true);
            timerIcon.SetActive(true);

            TimeSpan ts = TimeSpan.FromSeconds(remainSec);
            // Uses only the Minutes and Seconds parts, so hours are dropped: 3725 seconds shows
            // "2m 5s".
            timeRemain.text = ts.Minutes + "m " + ts.Seconds + "s";
        }
    }
}
