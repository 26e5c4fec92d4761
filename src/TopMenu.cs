/*
 * Drives the top bar of the menu. It animates the gold counter and wires the settings, share,
 * daily, treasury, free gold, back and quit buttons to dialogs built through DialogCreator. Awake
 * publishes the instance through Ins, OnEnable toggles the share button from GlobalController, and
 * Start reads the gold value, draws it and registers the handlers. Dialogs that need online data
 * first check connectivity, then show a loading overlay and reveal the dialog only in the callback
 * GlobalController runs. Scene changes swap the back and quit buttons.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class TopMenu : MonoBehaviour {
    private static TopMenu ins;

    public Text cashAmount;
    public Button btnSettings, btnShareFB, btnDaily;
    private ACValue dollar;
    private int prevDollar, dollarAnimID;

    public Button btnTreasury, btnFreeGold, btnBack, btnQuit;

    public TopMenu() {

	}
	public static TopMenu Ins {
		get{return ins;}
	}

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		// Ins stays null until this Awake runs, so code reading it earlier gets null.
		ins = GetComponent<TopMenu>();
	}
  	
	void OnEnable() {
        // Without the global controller, the share button keeps whatever active state it already
        // had.
        if (GlobalController.Ins == null) {
            return;
        }

        if (GlobalController.Ins.IsTimeToShowShareFB()) {
            btnShareFB.gameObject.SetActive(true);
        } else {
            btnShareFB.gameObject.SetActive(false);
        }
    }

    // Use this for initialization
    void Start () {
        dollar = PlayerSave.Ins.GetGold();
        // Starting from zero makes the first UpdateView count the display up from 0 to the saved
        // gold.
        prevDollar = 0;
        UpdateView();

        // Removing before adding keeps exactly one registration of each handler on the button.
        btnTreasury.onClick.RemoveListener(OnClickTreasury);
		btnTreasury.onClick.AddListener(OnClickTreasury);

        btnFreeGold.onClick.RemoveListener(OnClickFreeGold);
		btnFreeGold.onClick.AddListener(OnClickFreeGold);

		btnBack.onClick.RemoveListener(OnClickBack);
		btnBack.onClick.AddListener(OnClickBack);

		btnSettings.onClick.RemoveListener(OnClickSettings);
        btnSettings.onClick.AddListener(OnClickSettings);

        btnQuit.onClick.RemoveAllListeners();
        btnQuit.onClick.AddListener(delegate() {
            DialogYesNo quitDialog = DialogCreator.Ins.CreateDialogYesNo("Confirm", "Are you sure want to quit ?");
            quitDialog.AddYesCB(delegate() 
            {
                Application.Quit();
            });
            quitDialog.AddNoCB(delegate() 
            {
                DialogCreator.Ins.HideDialog(quitDialog.transform);
            });
        });

        btnShareFB.onClick.AddListener(delegate() {
            DialogFBShare shareFBDialog = DialogCreator.Ins.CreateDialogShareFB();
            GlobalController.Ins.SetInfoForFBShareDialog(shareFBDialog);
		});

		btnDaily.onClick.AddListener(delegate() {
			if (!Utils.IsInternetReachable()) {
                GameUtil.Ins.CreateDialogNoInterConnection();
				return;
			}
			DialogDaily dialogDaily = DialogCreator.Ins.CreateDialogDaily(false);

			DialogCreator.Ins.ShowLoadingDialog(true);
            // The loading overlay stays up until this callback runs, which hides it and then shows
            // the filled dialog.
            GlobalController.Ins.SetInfoForDailyDialog(dialogDaily, delegate() {
				DialogCreator.Ins.ShowLoadingDialog(false);
				DialogCreator.Ins.Show(dialogDaily.transform);
			});
		});

        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnSceneChange.ToString(), OnSceneChange);
	}

    void OnDestroy() {
        EventManager.removeListener(CydaFen.GameEvent.OnSceneChange.ToString(), OnSceneChange);
    }

    void OnClickSettings() {
        DialogCreator.Ins.CreateSettingsDialog();
    }

	void OnSceneChange(object obj) {
		// Back appears only when SceneTrans has scene history to return to; otherwise quit takes
		// its place.
		ShowBackButton(SceneTrans.Ins.GetSceneHistoryCount() > 0);
	}

	void OnClickBack() {
        SceneTrans.Ins.Back();
	}

	void OnSceneEnable(object obj) {
		CydaFen.SceneName sn = (CydaFen.SceneName) obj;
		if (sn == CydaFen.SceneName.InGame) {
			ShowBackButton(false);
		}
	}

	void OnSceneDisable(object obj) {
		CydaFen.SceneName sn = (CydaFen.SceneName) obj;
		if (sn == CydaFen.SceneName.InGame) {
			ShowBackButton(true);
		}
	}

	void ShowBackButton(bool show) {
		btnBack.gameObject.SetActive(show);
        // Back and quit are always set opposite, so exactly one of them is visible.
        btnQuit.gameObject.SetActive(!show);
	}

	/*
	
		TopMenu's button
	*/
    void OnClickFreeGold() {
        if (!Utils.IsInternetReachable()) {
            GameUtil.Ins.CreateDialogNoInterConnection();
            return;
        }

        DialogFreeGold dialogFreeGold = DialogCreator.Ins.CreateFreeGoldDialog(-1, false);

        DialogCreator.Ins.ShowLoadingDialog(true);
        GlobalController.Ins.SetInfoForFreeGoldDialog(dialogFreeGold, delegate() {
            DialogCreator.Ins.Show(dialogFreeGold.transform);
            DialogCreator.Ins.ShowLoadingDialog(false);
        });
    }

    void OnClickTreasury() {
        if (!Utils.IsInternetReachable()) {
            GameUtil.Ins.CreateDialogNoInterConnection();
            return;
        }
        DialogCreator.Ins.CreateTreasuryDialog();
    }

    public void UpdateView() {
        // Cancelling first stops a running count from overwriting the text after the new one
        // starts.
        LeanTween.cancel(dollarAnimID);
        int value = dollar.GetUnsecureValue<int>();
        // Tweens from the last shown amount to the current one over one second and writes the
        // truncated integer on each update. For example, going from 100 to 250 shows values rising
        // from 100 to 250.
        dollarAnimID = LeanTween.value(cashAmount.gameObject, prevDollar, value, 1f).setOnUpdate((float newVal) => {
            cashAmount.text = "" + (int) newVal;
        }).uniqueId;

        // The next update starts its count from this value.
        prevDollar = value;
    }
}
