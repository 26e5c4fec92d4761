/*
 * Acts as the app-wide singleton that ties the game's saved progress to its dialogs, ads, in-app
 * purchases, social sharing and scene events. Awake loads the config and registers the scene hook,
 * and Start registers event handlers and products. After that, the dialog setup methods read the
 * player save, often after fetching network time, and attach button actions that later change
 * gold, streaks or targets and schedule a save. The reward paths share state held in fields: the
 * pending ad type and callback, the last mission reward, and the playing level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CydaFen;
using UnityEngine.Events;
using UnityEngine.Purchasing.Security;
using UnityEngine.Advertisements;
using StartApp;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using Security;
using UnityEngine.Purchasing;

public class GlobalController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; every other class reaches this component through Ins.
    /// </summary>
    private static GlobalController ins;

	private int playingLevel = 1;
    /// <summary>
    /// Stored by ShowAd so that OnAdFinished, which only receives a ShowResult, knows which reward
    /// to grant; a second ShowAd call before the first finishes overwrites it.
    /// </summary>
    private VideoAdRewardType watchingAdRewardType;
    private Action<int> showAdFinishCB;
    /// <summary>
    /// Set by OnLevelSectionEnable and read again by the X2Reward ad path, which grants the same
    /// amount a second time.
    /// </summary>
    private ACValue currentMissionRewardGold;
    private StartAppWrapper.VideoListener videoListener;

	/// <summary>
	/// Holds the fraction of a second left over between frames so Update can fire one OneSecond
	/// event per whole second.
	/// </summary>
	private float accumTime = 0f;

    public static GlobalController Ins
    {
        get
        {
            return ins;
        }
    }

    private void Awake()
    {
        // Must be assigned before Config or any other call so that code running in later callbacks
        // finds the instance.
        ins = GetComponent<GlobalController>();

        Config.InitCfg();

        // Facebook is only initialised when the network is reachable at startup, so FB calls made
        // later depend on that check having passed.
        if (Utils.IsInternetReachable())
        {
            FB.Init(OnFBInited);
        }

        // Forwards every scene load as a GameEvent.OnSceneLoaded event so listeners need not
        // subscribe to SceneManager themselves.
        SceneManager.sceneLoaded += OnSceneLoaded;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    public void ShowAd(VideoAdRewardType rewardType, Action<int> finishCB = null)
    {
        // Saved before the readiness check, so a failed attempt still replaces any earlier pending
        // type and callback.
        watchingAdRewardType = rewardType;
        showAdFinishCB = finishCB;
        if (Advertisement.IsReady ())
        {
            var options = new ShowOptions();
            options.resultCallback = OnAdFinished;
            // OnAdFinished runs through options.resultCallback once the unskippable placement
            // closes.
            Advertisement.Show(Const.Placement_UnskipableVid, options);
        }
        else
        {
            DialogCreator.Ins.CreateDialogOK("Error", "Ad not ready yet. Please come back later.");
        }
    }


    /// <summary>
    /// Returns the weapon of the current daily rotation; the daily, sale-off and challenge code all
    /// key off this value.
    /// </summary>
    internal CydaFen.WeaponID GetDailyWeaponID()
    {	
    	// With -1 the call is used as a read; a negative stored index is clamped to 0, the first
    	// entry of listDailyWeaponID.
    	int idx = PlayerSave.Ins.GetSetDailyRotatingWpIdx(-1);
    	if (idx < 0)
    		idx = 0;
    	return Config.listDailyWeaponID[idx];
    }

    private void OnAdFinished(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            int rewardAmount = 0;
        	// A Reward ad increments the watched count, pays the per-video value and starts the
        	// cooldown, all inside the network-time callback.
        	if (watchingAdRewardType == VideoAdRewardType.Reward)
            {
                GameUtil.Ins.GetNetworkTime((DateTime dt) => {
                    int watchedVideoCount = PlayerSave.Ins.GetWatchedVidCount().GetSecureValue<int>();
                    watchedVideoCount ++;
                    PlayerSave.Ins.GetWatchedVidCount().SetValue(watchedVideoCount);

                    rewardAmount = PlayerSave.Ins.GetRewardWatchVidValue();
                    int goldNum = PlayerSave.Ins.GetGold().GetSecureValue<int>();
                    PlayerSave.Ins.GetGold().SetValue(goldNum + rewardAmount);

                    // The next ad becomes available NEXT_SEC_TO_NEXT_AD seconds after the network
                    // time, not the device clock.
                    PlayerSave.Ins.GetSetNextAdAvailableSec(dt.TotalSeconds() + Config.NEXT_SEC_TO_NEXT_AD);

                    DialogCreator.Ins.CreateDialogOK ("Successfully", String.Format("You have received {0} ", rewardAmount));
                    PlayerSave.Ins.ScheduleSave ();
                    TopMenu.Ins.UpdateView();

                });
            }
            else if (watchingAdRewardType == VideoAdRewardType.X2Reward)
            {
                // X2Reward pays the amount already granted by OnLevelSectionEnable once more, so
                // the mission reward ends up doubled.
                rewardAmount = currentMissionRewardGold.GetSecureValue<int>();
                int goldNum = PlayerSave.Ins.GetGold().GetSecureValue<int>();
                PlayerSave.Ins.GetGold().SetValue(goldNum + rewardAmount);
                PlayerSave.Ins.ScheduleSave();
            }
            // The callback only runs for a Finished result; skipped or failed ads never invoke it.
            if (showAdFinishCB != null)
            {
            	showAdFinishCB(rewardAmount);
            }
        }
        else if (result == ShowResult.Skipped)
        {
            DialogCreator.Ins.CreateDialogOK ("Error", "Please watch full video to get your reward");
        }
    }

    public void SetInfoForFBShareDialog(DialogFBShare shareDialog)
    {
        // The progress bar measures the share count against the threshold (x) of the first target;
        // y is that target's gold.
        int nShared = PlayerSave.Ins.GetShareFBCount().GetUnsecureValue<int>();
        Vector2AC target1, target2;
        GetShareFBTarget(nShared, out target1, out target2);


        // The button is disabled when a share has already happened on the current day of the year.
        shareDialog.DisableShareBtn(!IsShareFBButtonAvailable());
        shareDialog.SetProcess(nShared, target1.x.GetUnsecureValue<int>());
        shareDialog.SetShareAction(() => {
            FB.ShareLink(new Uri("https://news.zing.vn/"), string.Empty, string.Empty, null, ShareCallback);

        });

        int currentReward = target1.y.GetUnsecureValue<int>();
        // -1 signals to the dialog that no further target exists, which is the case when
        // GetShareFBTarget returns a null second target.
        int nextReward = -1;
        if (target2 != null)
        {
        	nextReward = target2.y.GetUnsecureValue<int>();
        }
        shareDialog.SetNextReward(currentReward, nextReward);
    }

    internal void SetInfoForDailyDialog(DialogDaily dialogDaily, Action onFinish)
    {
        dialogDaily.SetRewardAmount(Config.DAILY_PLAY_REWARD.GetUnsecureValue<int>());

        // Read before the network time is fetched and compared to its DayOfYear; only the day
        // number is compared, so the same date in different years counts as the same day.
        int lastDayOpenDialogDaily = PlayerSave.Ins.GetSetLastDayOpenDialogDaily(-1);

        GameUtil.Ins.GetNetworkTime((DateTime dt) => {
            int curDay = dt.DayOfYear;
            bool isNewDay = curDay != lastDayOpenDialogDaily;

            //change weapon
            int curWpIdx = PlayerSave.Ins.GetSetDailyRotatingWpIdx(-1);
            List<bool> listTargetArchStat = PlayerSave.Ins.GetListDailyTargetArchieveStat();
            // On the first open of a new day, the save stores the day, the rotation moves to the
            // next weapon and all target flags are cleared.
            if (isNewDay)
            {
                //set again day when open dailly dialog
                PlayerSave.Ins.GetSetLastDayOpenDialogDaily(curDay);

                // Wraps the rotation. With 4 weapons and a stored index of 3, the next index is 0.
                curWpIdx = Utils.GetWrapIndex(curWpIdx + 1 ,Config.listDailyWeaponID.Count);
                PlayerSave.Ins.GetSetDailyRotatingWpIdx(curWpIdx);

                for (int i = 0; i < listTargetArchStat.Count; i ++)
                {
                    listTargetArchStat[i] = false;
                }
            }

            CydaFen.WeaponID dailyWpID = this.GetDailyWeaponID();
            GameObject goDailyWp = Instantiate(Mapping.GetResWeapon(dailyWpID)) as GameObject;
            dialogDaily.SetDailyWeapon(goDailyWp);


            //set daily targets
            List<Vector2AC> listDailyTargets = Config.dicDailyTarget[dailyWpID];
            // Only as many targets are shown as there are saved flags. An achieved target is
            // passed a reward of -1 to mark that it is already claimed.
            for (int i = 0; i < listTargetArchStat.Count; i++)
            {
                Vector2AC target = listDailyTargets[i];
                bool isArchieved = listTargetArchStat[i];
                if (isArchieved)
                {
                	dialogDaily.SetTarget(i + 1, target.x.GetUnsecureValue<int>(), -1);
                }
                else
                {
                	dialogDaily.SetTarget(i + 1, target.x.GetUnsecureValue<int>(), target.y.GetUnsecureValue<int>());
                }
            }

            //set count try
            int currentPlayDayStreak = PlayerSave.Ins.GetDailyPlayStreak();

            dialogDaily.SetCheckMarkCount(currentPlayDayStreak);
            dialogDaily.SetPlayNowAction(() => {
                //if first watching
                if (isNewDay)
                {
                    //after first watching, set Sale Off time
                    if (PlayerSave.Ins.GetWeaponSave(GetDailyWeaponID()) == null)
                    {
                        long saleOffTime = DateTime.Now.TotalSeconds() + Config.SALE_OFF_SECONDS;
                        PlayerSave.Ins.GetSetNextSaleOffTime(saleOffTime);
                        PlayerSave.Ins.ScheduleSave();
                    }
                }

                int lastDayPlayDaily = PlayerSave.Ins.GetLastDayPlayDaily();
                // The streak grows at most once per day number, however many times Play Now is
                // pressed.
                if (lastDayPlayDaily != curDay)
                {
                    PlayerSave.Ins.SetLastDayPlayDaily(curDay);
                    currentPlayDayStreak++;
                    int maxDayStreak = Config.DAILY_MAX_STREAK.GetSecureValue<int>();
                    // Reaching DAILY_MAX_STREAK resets the streak to 0 and pays DAILY_PLAY_REWARD.
                    // With a max of 7, the seventh day's play pays out and the count starts over.
                    if (currentPlayDayStreak >= maxDayStreak)
                    {
                        currentPlayDayStreak = 0;
                        PlayerSave.Ins.AddGold(Config.DAILY_PLAY_REWARD.GetSecureValue<int>());

                        var dialog =DialogCreator.Ins.CreateDialogOK("Congratulation", "You have received " + Config.DAILY_PLAY_REWARD.GetUnsecureValue<int>());
                        // The congratulation dialog is pushed onto the dialog queue, and its OK
                        // action takes the next queued dialog.
                        DialogCreator.Ins.PushDialog(dialog.transform);
                        dialog.AddOKAction(() =>
                        {
                            TopMenu.Ins.UpdateView();
                            DialogCreator.Ins.TakeNextDialog();
                        });
                    }
                    PlayerSave.Ins.SetDailyPlayStreak(currentPlayDayStreak);
                    PlayerSave.Ins.ScheduleSave();
                }

                DialogCreator.Ins.HideDialog(dialogDaily.transform);
                SceneTrans.Ins.TransitionToLoading(() => {
                    SceneManager.LoadScene("DailyChallenge");
                });
            });

            dialogDaily.SetDescription(Config.GetWeaponCfg(dailyWpID).description);

            PlayerSave.Ins.ScheduleSave ();
            // onFinish runs only after the network time has been fetched and the dialog has been
            // filled, so callers should not show the dialog before then.
            onFinish();
        });
    }

    public void SetInfoForSaleOffDialog(DialogSaleOff dialogSaleOff)
    {
    	CydaFen.WeaponID saleOffWeaponID = GetDailyWeaponID();
        WeaponCfg wpCfg = Config.GetWeaponCfg(saleOffWeaponID);
        // Several weapons may share one store product ID, which is why InitIAP removes duplicates
        // from this table.
        string priceID = Config.dicSaleOffInfo[saleOffWeaponID];
        GameObject goWeapon = Instantiate(ResLoader.Ins.Load<UnityEngine.Object>("UI/3DWeapons/" + saleOffWeaponID.ToString())) as GameObject;
        dialogSaleOff.SetInfo(goWeapon, wpCfg.description, Purchaser.Ins.GetLocalizePrice(priceID));

        // The remaining time is measured against the device clock (DateTime.Now), in the same way
        // as IsShowSaleOff.
        dialogSaleOff.SetSaleOffRemainSec(PlayerSave.Ins.GetSetNextSaleOffTime(-1) - DateTime.Now.TotalSeconds());
        dialogSaleOff.AddBuyNowAction(() => {
            Purchaser.Ins.BuyProductID(priceID, (Product pro) => {
                WeaponSave newWpSave = PlayerSave.Ins.AddNewWeapon(saleOffWeaponID);
                // The bought weapon is equipped into slot 2 only if that slot is empty; listeners
                // learn of the change through OnEquipWeaponChange.
                if (PlayerSave.Ins.GetWeaponAtlSlot(2) == null)
                {
                    newWpSave.equipSlot = 2;
                    DialogCreator.Ins.CreateDialogOK("Info", "You have successfully bought item.");
                    EventManager.fire(GameEvent.OnEquipWeaponChange.ToString(), null);
                }
                else
                {
                    DialogCreator.Ins.CreateDialogOK("Info", "You have successfully bought item. Go to shop to equip newly bought weapon");
                }

                PlayerSave.Ins.ScheduleSave();
            });
            // The dialog is hidden as soon as the purchase starts; the grant happens later in the
            // purchase callback.
            DialogCreator.Ins.HideDialog(dialogSaleOff.transform);
        });
    }

    public void SetInfoForFreeGoldDialog(DialogFreeGold dialogFreeGold, System.Action onFinish)
    {
        GameUtil.Ins.GetNetworkTime((DateTime nwTime) => {
            //set time
            long curTime = nwTime.TotalSeconds();
            // A stored time later than curTime means the next free-gold video is still on
            // cooldown.
            long nextFreeGoldTime = PlayerSave.Ins.GetSetNextAdAvailableSec(-1);
            dialogFreeGold.SetTimeInfo(curTime, nextFreeGoldTime);

            //set rewarding
            List<WatchVidCfg> listRewardInfo = Config.GetListWatchedVidCfg();
            int curWatchVidLevelIdx = PlayerSave.Ins.GetWatchWidLevIdx();
            int goldGetNext = listRewardInfo[curWatchVidLevelIdx].reward.GetUnsecureValue<int>();
            dialogFreeGold.SetGoldAboutToReceive(goldGetNext);

            int watchedCount = PlayerSave.Ins.GetWatchedVidCount().GetSecureValue<int>();
            int totalTarget = listRewardInfo[curWatchVidLevelIdx].require.GetUnsecureValue<int>();
            // Progress counts from the previous level's requirement. With requirements [5, 15],
            // level index 1 and 8 videos watched, the bar shows 3 of 10.
            var preRewardInfo =  curWatchVidLevelIdx == 0 ? null : listRewardInfo[curWatchVidLevelIdx - 1];
            int previousBreakPoint = preRewardInfo == null? 0: preRewardInfo.require.GetUnsecureValue<int>();
            int totalForThisBreakPoint = (totalTarget - previousBreakPoint);
            int watchedCountForThisBreakPoint = (watchedCount - previousBreakPoint);
            dialogFreeGold.SetProcess(watchedCountForThisBreakPoint, totalForThisBreakPoint);

            // -1 tells the dialog that this is the last reward level and no next reward exists.
            int nextLevelRewardGold = -1;
            if (curWatchVidLevelIdx < listRewardInfo.Count - 1)
                nextLevelRewardGold = listRewardInfo[curWatchVidLevelIdx + 1].reward.GetUnsecureValue<int>();
            dialogFreeGold.SetReward(nextLevelRewardGold);

            dialogFreeGold.AddWatchAction(() => {
                // ShowAd is called without a callback, so the dialog only reflects the reward the
                // next time it is filled.
                ShowAd(VideoAdRewardType.Reward);
                DialogCreator.Ins.HideDialog(dialogFreeGold.transform);
            }); 

            onFinish();
        });
    }

	private void OnFBInited()
	{
		if (FB.IsInitialized) {
			FB.ActivateApp ();
		}
	}

    void OnSceneLoaded(UnityEngine.SceneManagement.Scene scene, LoadSceneMode sceneMode)
    {
        EventManager.fire(GameEvent.OnSceneLoaded.ToString(), scene);
    }


    /// <summary>
    /// Ranks are indexes in the weapon config list. The method returns the higher rank of the
    /// primary and secondary weapons and writes that weapon's ID. A missing secondary keeps rank 0,
    /// and on a tie the secondary's entry is returned.
    /// </summary>
    internal int GetMaxRankWeapon(out WeaponID maxRankWID)
    {
        WeaponSave wpSave1 = PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Primary);
        WeaponSave wpSave2 = PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Secondary);

        List<WeaponCfg> listWeaponCfg = Config.GetListWeaponCfg();

        int rankWID1 = 0;
        int rankWID2 = 0;

        for (int i = 0; i < listWeaponCfg.Count; i ++)
        {
            if (listWeaponCfg[i].weaponID == wpSave1.id)
            {
                rankWID1 = i;
            }

            if (wpSave2 != null && listWeaponCfg[i].weaponID == wpSave2.id)
            {
                rankWID2 = i;
            }
        }

        if (rankWID1 > rankWID2)
        {
            maxRankWID = listWeaponCfg[rankWID1].weaponID;
            return rankWID1;
        }
        else 
        {
            maxRankWID = listWeaponCfg[rankWID2].weaponID;
            return rankWID2;
        }
    }

    public bool IsTimeToShowShareFB()
    {
        // True once at least 86400 seconds have passed since the stored start of play.
        int secondInADay = 3600 * 24;
        if (Utils.GetSecondSineEpoch() - PlayerSave.Ins.GetBeginPlaySec() >= secondInADay)
        {
            return true;
        }
        return false;
    }

    public bool IsShowSaleOff()
    {
    	CydaFen.WeaponID dailyWpId = GetDailyWeaponID();

        // The sale-off is offered only while the daily weapon is unowned and the device time is
        // still before the stored deadline.
        if (PlayerSave.Ins.GetWeaponSave(dailyWpId) == null
            && DateTime.Now.TotalSeconds() < PlayerSave.Ins.GetSetNextSaleOffTime(-1))
        {
            return true;
        }

        return false;
    }

    internal int GetSaleOffRemainSec()
    {
        // Clamped so that an expired or unset deadline reports 0 and never a negative number.
        long time = (long)(PlayerSave.Ins.GetSetNextSaleOffTime(-1) - DateTime.Now.TotalSeconds());
        if (time < 0)
        {
        	time = 0;
        }
        return (int)time;
    }

	void Start ()
	{
		// registerIfNotRegister keeps handlers from piling up if Start runs again. Finished
		// particles are returned to the pool instead of being destroyed.
		EventManager.registerIfNotRegister (GameEvent.ParticleEnd.ToString (), (object data) => {
			GameObject particleObj = data as GameObject;
			Pool.putBackInPool(particleObj);
		});
		// Settings are applied again when combat starts, because the aim input only exists in
		// combat and needs the saved sensitivity.
		EventManager.registerIfNotRegister (GameEvent.OnStartCombat.ToString (), (object data) => ApplyPlayerSettings ());

		InitIAP ();
		ApplyPlayerSettings ();
	}

	private void ApplyPlayerSettings()
	{
		SoundPlayer.Ins.muteMusic (!PlayerSave.Ins.GetIsMusicOn());
		SoundPlayer.Ins.muteSound (!PlayerSave.Ins.GetIsSoundOn());

		// FPSAimInput.Ins is null outside scenes that contain the aim input, hence the check.
		if (FPSAimInput.Ins != null)
		{
			FPSAimInput.Ins.SetSensitive(PlayerSave.Ins.GetSensitive());
		}
	}

    public void OnLevelSectionEnable()
    {
        // Runs when the level section is shown; it pops the next queued dialog and fills it only
        // if that dialog is a mission result.
        GameObject.Find("Camera2D").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;

        Transform transDialog = DialogCreator.Ins.TakeNextDialog();
        if (transDialog != null)
        {
        	DialogMissionResult dr = transDialog.GetComponent<DialogMissionResult>();
        	if (dr != null)
        	{
				// Health lost as a whole percent of max HP. With 50 of 200 lost, this gives 25.
				int healthLostPercent = (int)((float)Statictics.Ins.healthLost / Config.maxPlayerHP * 100);
				int starCount = CalStarFor(Statictics.Ins.healthLost);
				int accuracy = 0;
		
				if (Statictics.Ins.shootCountInMatch > 0)
				{
					// Accuracy as a whole percent of hits over shots. It stays 0 when nothing was
					// fired, which avoids dividing by zero.
					accuracy = (int)((float)Statictics.Ins.shootHitInMatch / (float)Statictics.Ins.shootCountInMatch * 100);
				}

				// CalculateReward must run before AdvanceNextLevel below, because it picks its
				// multiplier by whether this level is already in the save.
				currentMissionRewardGold = ACValue.Create<int> (this.CalculateReward (Statictics.Ins.isMatchWon));
				int rewardGold = currentMissionRewardGold.GetSecureValue<int>();
                PlayerSave.Ins.AddGold(rewardGold);

                dr.SetValue(starCount, Statictics.Ins.infectedKillInMatch, healthLostPercent
                    , accuracy, rewardGold);

				int playingLevel = GetPlayingLevel();
				bool isPlayed = PlayerSave.Ins.GetPlayerLevel(playingLevel) != null;
				if (Statictics.Ins.isMatchWon)
				{
					// Only the first win of a level records stars through AdvanceNextLevel and
					// unlocks the next level in the selection view; replays only refresh the stars
					// shown.
					if (!isPlayed)
					{
						PlayerSave.Ins.AdvanceNextLevel(playingLevel, starCount);
                        LevelSelection.Ins.UpdateLevelInfo(playingLevel + 1, false, 0);
					}

                    LevelSelection.Ins.UpdateLevelInfo(playingLevel, true, starCount);
				}

				PlayerSave.Ins.ScheduleSave ();
        	}
        }
    }

    private void OnIAPCB(bool isSuccess, object data)
    {
    	Debug.Log ("isSuccess : " + isSuccess);
    }

    void ShareCallback(IShareResult result)
    {
        // A cancelled share or one with an error message is reported as failed and grants nothing.
        if (result.Cancelled || !String.IsNullOrEmpty(result.Error))
        {
            DialogCreator.Ins.CreateDialogOK ("Error", "Share failed");
        }
        else if (!String.IsNullOrEmpty(result.PostId))
        {
            DialogCreator.Ins.CreateDialogOK ("Error", "Share error. Please try again later");
        }
        else
        {
            // On success, the count rises, today is stamped so the button locks until the next
            // day, and the gold of the target for the new count is added.
            int curCount = PlayerSave.Ins.GetShareFBCount().GetSecureValue<int>();
            curCount ++;
            PlayerSave.Ins.GetShareFBCount().SetValue(curCount);
            PlayerSave.Ins.SetLastShareFBDay(Utils.GetCurrentDayOfYear());

            int goldNum = PlayerSave.Ins.GetGold().GetSecureValue<int>();

            Vector2AC target1, target2;
            GetShareFBTarget(curCount, out target1, out target2);
            goldNum += target1.y.GetSecureValue<int>();
            PlayerSave.Ins.GetGold().SetValue(goldNum);

            PlayerSave.Ins.ScheduleSave ();
            TopMenu.Ins.UpdateView ();
            // Refreshes the open share dialog with the new count and targets.
            SetInfoForFBShareDialog(DialogFBShare.Ins);
        }
    }

    public bool IsShareFBButtonAvailable()
    {
        int curDayOfYear = Utils.GetCurrentDayOfYear();
        if (PlayerSave.Ins.GetLastShareFBDay() != curDayOfYear)
        {
            return true;
        }
        return false;
    }

    private void InitIAP()
    {
        Purchaser.Ins.SetBundleID("com.example.zmc");

        List<InAppCfg> listInAppCfg = Config.GetListInAppCfg();
        // Every configured in-app item is registered as a consumable product before
        // initialisation.
        foreach (InAppCfg iapCfg in listInAppCfg)
        {
            Purchaser.Ins.AddProduct(UnityEngine.Purchasing.ProductType.Consumable, iapCfg.storeProductID, string.Empty, String.Empty);
        }

        var dicTempSaleOffPrice = new Dictionary<string, object>();
        foreach (KeyValuePair<WeaponID, string> kvp in Config.dicSaleOffInfo)
        {
            string storeID = kvp.Value;
            // Skips store IDs already added, since several sale-off weapons may map to the same
            // product.
            if (dicTempSaleOffPrice.ContainsKey(storeID))
                continue;
            dicTempSaleOffPrice.Add(storeID, null);
            Purchaser.Ins.AddProduct(UnityEngine.Purchasing.ProductType.Consumable, kvp.Value, String.Empty, String.Empty);
        }

        // Products are only initialised when the network is reachable at startup; otherwise
        // Purchaser is left with products added but not initialised.
        if (Utils.IsInternetReachable())
        {
            Purchaser.Ins.InitAddedProduct (OnIAPCB);
        }
    }

    //settings
    public void OnFinishSettings(bool audioOn, bool musicOn, float sensitive)
    {
        // The values are written first so that ApplyPlayerSettings, which reads them back from the
        // save, applies the new ones.
        PlayerSave.Ins.SetIsSoundOn(audioOn);
        PlayerSave.Ins.SetIsMusicOn(musicOn);
        PlayerSave.Ins.SetSensitive(sensitive);

        ApplyPlayerSettings();

        PlayerSave.Ins.ScheduleSave();

        // Listeners get the new audio and music flags as event data.
        EventManager.fire(GameEvent.Setting_AudioChange.ToString(), audioOn);
        EventManager.fire(GameEvent.Setting_MusicChange.ToString(), musicOn);
    }

    public int GetPlayingLevel()
    {
        return playingLevel;
    }

    public void SetPlayingLevel(int level)
    {
        playingLevel = level;
    }

    public float GetCurrentDifficulty()
    {   
        return -15f;
    }

	/// <summary>
	/// The reward is the higher per-bullet ammo cost of the equipped weapons times hits, times a
	/// multiplier. The multiplier is 1.5 for a first win, 1.1 for a first loss or a replayed win,
	/// and 0.6 for a replayed loss.
	/// </summary>
	internal int CalculateReward(bool isWon)
	{
		float multiplier = 1;
		bool isPlayed = PlayerSave.Ins.GetPlayerLevel(playingLevel) != null;
		if (isPlayed)
		{
			multiplier = 1.1f;
			if (!isWon)
			{
				multiplier = 0.6f;
			}
		}
		else
		{
			multiplier = 1.5f;
			if (!isWon)
			{
				multiplier = 1.1f;
			}
		}

        // The primary slot is read without a null check, so a primary weapon must be equipped.
        WeaponCfg wpCfg = Config.GetWeaponCfg(PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Primary).id);
        // For example, an ammo price of 300 and a magazine of 30 give 10 per bullet. With 20 hits
        // and a first win this yields 10 × 20 × 1.5 = 300.
        float rewardByCost = (float)wpCfg.ammoPrice.GetSecureValue<int>() / wpCfg.techData.magazineSize;

		float selectedRewardByCost = rewardByCost;
		int selectedMagazineSize = wpCfg.techData.magazineSize;

		if (PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Secondary) != null)
		{
			WeaponCfg wpCfg2 = Config.GetWeaponCfg(PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Secondary).id);

			float rewardByCost2 = (float)wpCfg2.ammoPrice.GetSecureValue<int>() / wpCfg2.techData.magazineSize;

			if (rewardByCost2 > rewardByCost)
			{
				selectedRewardByCost = rewardByCost2;
				selectedMagazineSize = wpCfg2.techData.magazineSize;
			}
		}

		return (int)(selectedRewardByCost * Statictics.Ins.shootHitInMatch * multiplier);
	}

	/// <summary>
	/// Each star stands for a third of max HP left, rounded up. Half the HP left gives a ratio of
	/// 1.5 and a non-zero remainder, so 2 stars. No loss gives 3, and a full loss gives 0.
	/// </summary>
	public int CalStarFor(int healthLost)
	{
		float maxStar = 3f;
		float remain = 1f - (float)healthLost / Config.maxPlayerHP;

		float remainForEachStar = 1f/maxStar;

		float ratio = remain / remainForEachStar;

		// Caps the result at 3 when no health was lost.
		if (ratio >= maxStar)
		{
			return (int)maxStar;
		}

		if (remain % remainForEachStar > 0)
		{
			return (int)ratio + 1;	
		}
		else
		{
			return (int)ratio;	
		}
	}

    internal void OnTransitionToOutSide()
    {
        // Crossfades to the menu theme over 0.5 seconds; OnTransitionToLoading does the same with
        // the combat ambience.
        AudioClip clip = ResLoader.Ins.Load<AudioClip>("Sounds/ZMC_Theme1_Ready");
        SoundPlayer.Ins.TransitionToMusic(clip, 0.5f);
    }

    internal void OnTransitionToLoading()
    {
        AudioClip clip = ResLoader.Ins.Load<AudioClip>("Sounds/ZMC_CombatAmbient_Ready");
        SoundPlayer.Ins.TransitionToMusic(clip, 0.5f);
    }

    /// <summary>
    /// Each entry holds a share-count threshold in x and a gold reward in y, in rising order. A
    /// count at or past the last threshold gets the last entry and a null second target. With
    /// thresholds [3, 10] and a count of 1, the first two entries are returned.
    /// </summary>
    public void GetShareFBTarget(int curShareCount, out Vector2AC target1, out Vector2AC target2)
    {
        List<Vector2AC> listShare = Config.GetListShareFBCfg();
        if (curShareCount >= listShare[listShare.Count - 1].x.GetSecureValue<int>())
        {
            target1 = listShare[listShare.Count - 1];
            target2 = null;
        }
        else
        {
            for (int i = 0; i < listShare.Count - 1; i ++)
            {
                var firstTarget = listShare[i];
                var nextTarget = listShare[i + 1];
                if (curShareCount < firstTarget.x.GetSecureValue<int>())
                {
                    target1 = firstTarget;
                    target2 = nextTarget;
                    return;
                }
            }

            //if not belong any target -> select last target
            target1 = listShare[listShare.Count - 1];
            target2 = null;
        }
    }

    public void Update()
    {
		accumTime += Time.deltaTime;

		// A loop rather than an if, so a long frame fires every missed second. A 2.3-second frame
		// fires twice and keeps 0.3.
		while (accumTime >= 1) {
			accumTime -= 1;
			EventManager.fire(GameEvent.OneSecond.ToString(), null);
		}
    }

    /// <summary>
    /// Returns the 1-based index of the highest daily target whose kill threshold was reached, or 0
    /// if none. With thresholds [10, 20, 30] and 25 kills, it returns 2.
    /// </summary>
    int GetDailyChallengeTargetArchieveID()
    {
        int ret = 0;
        WeaponID dailyWpId = GetDailyWeaponID();
        var listTarget = Config.dicDailyTarget[dailyWpId];
        int killCount = Statictics.Ins.infectedKillInMatch;
        for (int i = listTarget.Count - 1; i >= 0; i--)
        {
            Vector2AC target = listTarget[i];
            if (killCount >= target.x.GetSecureValue<int>())
            {
                ret = i + 1;
                return ret;
            }
        }
        return ret;
    }

    public void SetInfoForDialogChallengeResult(DialogChallengeResult dialog, int rewardAmount)
    {
        int star = GetDailyChallengeTargetArchieveID();
        dialog.SetStar(star);
        float accuracy = 0f;
        if (Statictics.Ins.shootCountInMatch > 0)
        {
            // Accuracy is passed as a fraction from 0 to 1 here, unlike the percent given to the
            // mission result dialog.
            accuracy = (float)Statictics.Ins.shootHitInMatch / Statictics.Ins.shootCountInMatch;
        }
        dialog.SetInfo(Statictics.Ins.infectedKillInMatch, rewardAmount, accuracy);
        dialog.AddQuitAction(() => 
        {
            TopMenu.Ins.UpdateView();
            DialogCreator.Ins.TakeNextDialog();
        });
    }

    /// <summary>
    /// Rewards the daily target challenge. return gold number that was reward
    /// </summary>
    /// <returns>The daily target challenge.The gold number that was reward.</returns>
    internal int RewardDailyTargetChallenge()
    {
        int archieveTargetID = GetDailyChallengeTargetArchieveID();
        int rewardingGoldMount = 0;
        if (archieveTargetID != 0)
        {
            List<bool> listTargetStat = PlayerSave.Ins.GetListDailyTargetArchieveStat();
            // Every target up to the highest one reached is marked achieved, but only targets not
            // flagged before add their gold, so replaying on the same day never pays twice. The
            // flags are cleared when the daily dialog opens on a new day.
            for (int i = 0; i < archieveTargetID; i++)
            {
                var targetArchData = Config.dicDailyTarget[GetDailyWeaponID()][i];
                if (listTargetStat[i] == false)
                {
                    listTargetStat[i] = true;
                    rewardingGoldMount += targetArchData.y.GetSecureValue<int>();
                }
            }
            // Gold is added and a save scheduled only when at least one target was reached;
            // otherwise 0 is returned with no change.
            PlayerSave.Ins.AddGold(rewardingGoldMount);

            PlayerSave.Ins.ScheduleSave();
        }
        return rewardingGoldMount;
    }
}
