/*
 * Builds and animates the game's modal dialogs under a scene object named DialogLayer. Each Create
 * method loads a prefab through ResLoader and instantiates it. It then reparents the dialog under
 * the layer, keeping its prefab local position and resetting its scale, wires its close button to
 * HideDialog, and either shows it at once or leaves it inactive for Show or PushDialog. Showing
 * turns on a shared Black overlay and slides the dialog in from the NailUp marker while fading it
 * in. Hiding reverses the slide, fades the overlay only when no other dialog remains, then
 * destroys the dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using CydaFen;

public class DialogCreator : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so Ins stays null until this component's Awake has run.
    /// </summary>
    static DialogCreator ins;
    public static DialogCreator Ins
    {
        get
        {
            return ins;
        }
    }
    /// <summary>
    /// dialogLayer, nailUp and black are filled lazily by GetDialogLayer. A Create call must
    /// therefore run before ShowBlack, Show or HideDialog use them.
    /// </summary>
    Transform dialogLayer;
    Transform nailUp;
    Image black;

    void Awake()
    {
        ins = GetComponent<DialogCreator>();
    }

    public void ShowBlack()
    {
        black.gameObject.SetActive(true);
    }

    void HideBlack()
    {
        if (IsOutOfDialog())
        {
            black.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts the active direct children of dialogLayer. A total below three means no dialog is up
    /// beside the layer's fixed children.
    /// </summary>
    private bool IsOutOfDialog()
    {
        int showCount = 0;
        foreach (Transform t in dialogLayer)
        {
            if (t.gameObject.activeSelf)
                showCount += 1;
        }
        if (showCount < 3) // nail up + black + mouse move region
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// With showImmediate false, the dialog is left inactive so the caller can pass it to Show or
    /// PushDialog later.
    /// </summary>
    public DialogFreeGold CreateFreeGoldDialog(int reward = -1, bool showImmediate = false)
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogFreeGold", true, string.Empty);
        DialogFreeGold dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogFreeGold>();
        // SetParent keeps the world position by default, so the prefab's local position is
        // captured first and reapplied. This leaves the dialog at its authored offset inside the
        // layer; scale is forced to one for the same reason.
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        // The closure captures this instance, so the quit action animates out and destroys exactly
        // this dialog.
        dialog.AddQuitAction(() => {
            HideDialog(dialog.transform);
        });
        if (showImmediate == true)
        {
            Show(dialog.transform);
        }
        else
        {
            dialog.gameObject.SetActive(false);
        }
        return dialog;
    }

    /// <summary>
    /// Shown at once with the overlay and slide-in. No SetActive(true) is issued here, unlike in
    /// Show.
    /// </summary>
    public DialogTreasury CreateTreasuryDialog()
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogTreasury", true, string.Empty);
        DialogTreasury dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogTreasury>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        dialog.AddQuitAction(() => {
            HideDialog(dialog.transform);
        });
        ShowBlack();
        SetShowAnim(dialog.transform);
        return dialog;
    }

    /// <summary>
    /// No close action is attached here, so whoever receives the dialog has to call HideDialog to
    /// close it.
    /// </summary>
    internal DialogDaily CreateDialogDaily(bool showImmediately = false)
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogDailyPlay", true, string.Empty);
        DialogDaily dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogDaily>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        if(showImmediately == true)
        {
            Show(dialog.transform);
        }
        else
        {
            dialog.gameObject.SetActive(false);
        }
        return dialog;
    }

    /// <summary>
    /// Activates a dialog that was created hidden. GetDialogLayer must already have run through
    /// some Create call, because ShowBlack uses the lazily found overlay.
    /// </summary>
    public void Show(Transform dialog)
    {
        ShowBlack();
        dialog.gameObject.SetActive(true);
        SetShowAnim(dialog);
    }


    /// <summary>
    /// 武器改裝dialog
    /// </summary>
    /// <returns></returns>
    public DialogEquipGun CreateDialogEquipGun()
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogEquipGun", true, string.Empty);
        DialogEquipGun dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogEquipGun>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        // The close hook goes through AddOnClickOK rather than a quit action.
        dialog.AddOnClickOK(() => {
            HideDialog(dialog.transform); });
        ShowBlack();
        SetShowAnim(dialog.transform);
        return dialog;
    }

    internal DialogFBShare CreateDialogShareFB()
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogFBShare", true, string.Empty);
        DialogFBShare dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogFBShare>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        dialog.SetQuitAction(() => {
            HideDialog(dialog.transform);
        });
        ShowBlack();
        SetShowAnim(dialog.transform);
        return dialog;
    }

    /// <summary>
    /// Decides before animating whether this is the last dialog, and fades the overlay along with
    /// it only in that case. Otherwise the overlay stays for the dialogs beneath.
    /// </summary>
    public void HideDialog(Transform dialog)
    {
        // Evaluated while the closing dialog is still active, so its own child counts toward the
        // total.
        var outOfDialog = IsOutOfDialog();
        var oriColor = black.color;
        SetHideAnim(dialog, (process) =>
        {
            if (outOfDialog)
            {
                // process runs from 1 to 0, so the overlay's alpha scales down with it: an
                // original alpha of 0.8 at process 0.5 gives 0.4.
                Color newColor = new Color(oriColor.r, oriColor.g, oriColor.b, process * oriColor.a);
                black.color = newColor;
            }
        },
        () =>
        {
            if (outOfDialog)
            {
                HideBlack();
                // The original colour is restored after the overlay is deactivated, so the next
                // ShowBlack shows it at full strength.
                black.color = oriColor;
            }
            // The dialog is destroyed only after the tween completes, so the update callbacks can
            // still reach its CanvasGroup during the fade.
            Destroy(dialog.gameObject);
        });

    }

    public DialogOK CreateDialogOK(string title, string content)
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogOK", true, string.Empty);
        DialogOK dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogOK>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        // Children are found by name, so the DialogOK prefab must contain Content, TitleTxt and
        // btnOK. This listener is separate from any added through DialogOK.AddOKAction.
        Utils.FindDeepChild(dialog.transform, "Content").GetComponent<Text>().text = content;
        Utils.FindDeepChild(dialog.transform, "TitleTxt").GetComponent<Text>().text = title;
        Utils.FindDeepChild(dialog.transform, "btnOK").GetComponent<Button>().onClick.AddListener(() => {
            HideDialog(dialog.transform);
        });
        ShowBlack();
        SetShowAnim(dialog.transform);
        return dialog;
    }

    /// <summary>
    /// No close listener is wired here; DialogSaleOff binds its own Not Now button to HideDialog in
    /// its Start.
    /// </summary>
    internal DialogSaleOff CreateDialogSaleOff()
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogSaleOff", true, string.Empty);
        DialogSaleOff dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogSaleOff>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        ShowBlack();
        SetShowAnim(dialog.transform);
        return dialog;
    }

    public DialogSettings CreateSettingsDialog()
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogSettings", true, string.Empty);
        DialogSettings dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogSettings>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        dialog.AddQuitAction(() => {
            HideDialog(dialog.transform);
        });
        ShowBlack();
        SetShowAnim(dialog.transform);
        return dialog;
    }

    /// <summary>
    /// Snaps the dialog to the NailUp marker and tweens it back to its current local position over
    /// 0.15 s. At the same time it fades the dialog's CanvasGroup from 0 to 1, so the dialog needs
    /// that component. The fade ignores time scale.
    /// </summary>
    void SetShowAnim(Transform dialog)
    {
        CanvasGroup canvasGroup = dialog.GetComponent<CanvasGroup>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.localPosition = nailUp.localPosition;
        LeanTween.moveLocal(dialog.gameObject, oriPos, 0.15f);
        //dialog fade in anim
        LeanTween.value(dialog.gameObject, 0, 1, 0.15f).setOnUpdate(
            (float newAlpha) =>
            {
                canvasGroup.alpha = newAlpha;
            }
        ).setIgnoreTimeScale(true);
    }

    /// <summary>
    /// Reverse of SetShowAnim: slides to NailUp and fades from 1 to 0 in 0.15 s. Each alpha is
    /// forwarded to updateCB, and complete is called at the end.
    /// </summary>
    void SetHideAnim(Transform dialog, System.Action<float> updateCB, System.Action complete)
    {
        CanvasGroup canvasGroup = dialog.GetComponent<CanvasGroup>();
        LeanTween.moveLocal(dialog.gameObject, nailUp.localPosition, 0.15f);
        //dialog fade out anim
        LeanTween.value(dialog.gameObject, 1f, 0f, 0.15f).setOnUpdate(
            (float newAlpha) =>
            {
                canvasGroup.alpha = newAlpha;
                updateCB(newAlpha);
            }
        ).setOnComplete(()=> {
            complete();
        });

    }

    /// <summary>
    /// Finds the DialogLayer scene object and its Black and NailUp children once, then caches them.
    /// Every Create method goes through here, which is what makes black and nailUp usable
    /// afterwards.
    /// </summary>
    Transform GetDialogLayer()
    {
        if (dialogLayer == null)
        {
            dialogLayer = GameObject.Find("DialogLayer").transform;
            black = Utils.FindDeepChild(dialogLayer, "Black").GetComponent<Image>();
            nailUp = Utils.FindDeepChild(dialogLayer, "NailUp");
        }
        return dialogLayer;
    }

    public DialogYesNo CreateDialogYesNo(string title,string txt)
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogYesNo", true, string.Empty);
        DialogYesNo dialogYN = (Instantiate(prefab) as GameObject).GetComponent<DialogYesNo>();
        var oriPos = dialogYN.transform.localPosition;
        dialogYN.transform.SetParent(GetDialogLayer());
        dialogYN.transform.localPosition = oriPos;
        dialogYN.transform.localScale = Vector3.one;
        dialogYN.SetContent(txt);
        dialogYN.SetTitle(title);
        // Only No is bound to closing; a Yes handler added by the caller has to close the dialog
        // itself.
        dialogYN.AddNoCB(()=> {
            HideDialog(dialogYN.transform);
        });
        ShowBlack();
        SetShowAnim(dialogYN.transform);
        return dialogYN;
    }


    public DialogMissionResult CreateDialogMissionResult(bool showRightAway = false)
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogMissionResult", true, string.Empty);
        DialogMissionResult dialogMissRes = (Instantiate(prefab) as GameObject).GetComponent<DialogMissionResult>();
        var oriPos = dialogMissRes.transform.localPosition;
        dialogMissRes.transform.SetParent(GetDialogLayer());
        dialogMissRes.transform.localPosition = oriPos;
        dialogMissRes.transform.localScale = Vector3.one;
        dialogMissRes.AddQuitAction(() => {
            HideDialog(dialogMissRes.transform);
        });
        // When not shown right away, the dialog stays inactive until Show or PushDialog.
        if (showRightAway == true)
        {
            ShowBlack();
            SetShowAnim(dialogMissRes.transform);
        }
        else
        {
            dialogMissRes.gameObject.SetActive(false);
        }
        return dialogMissRes;
    }

    /// <summary>
    /// First-in, first-out queue of dialogs waiting to appear. PushDialog hides and appends;
    /// TakeNextDialog shows and removes the oldest.
    /// </summary>
    List<Transform> listWaitToShowDialogs = new List<Transform>();
    internal void PushDialog(Transform dialog)
    {
        dialog.gameObject.SetActive(false);
        listWaitToShowDialogs.Add(dialog.transform);
    }

    /// <summary>
    /// Returns null on an empty queue. Otherwise it activates the oldest dialog, shows the overlay
    /// and slide-in, and drops it from the queue.
    /// </summary>
    public Transform TakeNextDialog()
    {
        if (listWaitToShowDialogs.Count > 0)
        {
            var dialog = listWaitToShowDialogs[0];
            dialog.gameObject.SetActive(true);
            ShowBlack();
            SetShowAnim(dialog);
            listWaitToShowDialogs.RemoveAt(0);
            return dialog;
        }
        return null;
    }

    internal DialogChallengeResult CreateDialogChallengeResult()
    {
        var prefab = ResLoader.Ins.Load<UnityEngine.Object>("UI/DialogChallengeResult", true, string.Empty);
        DialogChallengeResult dialog = (Instantiate(prefab) as GameObject).GetComponent<DialogChallengeResult>();
        var oriPos = dialog.transform.localPosition;
        dialog.transform.SetParent(GetDialogLayer());
        dialog.transform.localPosition = oriPos;
        dialog.transform.localScale = Vector3.one;
        dialog.AddQuitAction(() => {
            HideDialog(dialog.transform);
        });
        // Always created inactive; the caller shows it through Show or PushDialog.
        dialog.gameObject.SetActive(false);
        return dialog;
    }

    /// <summary>
    /// Toggles the LoadingDialog child directly, without the overlay or any animation.
    /// </summary>
    public void ShowLoadingDialog(bool show)
    {
        Utils.FindDeepChild(GetDialogLayer(), "LoadingDialog").gameObject.SetActive(show);
    }
}
