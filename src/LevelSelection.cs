/*
 * Level selection screen. Start rebuilds the level list from saved progress and level config:
 * finished levels first, then the next playable level, then locked ones, and it wires the buttons.
 * Touching a level stores it as the playing level and fills the middle panel, and Play reads that
 * level to load its scene. The screen also shows the equipped weapons and a sale-off countdown,
 * kept current through event subscriptions registered in Start and removed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using CydaFen;

public class LevelSelection : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so Ins stays null until this screen has been enabled once.
    /// </summary>
    private static LevelSelection ins;

    public Button btnWeapon;
    public Button btnPlay;
    public Button btnSwitchWeapon;
    public Button btnSaleOff;
    public Text saleOffTimeRemain;
    public ScrollRect levelScrollRect;

    private Image levelThump;
    private Text levelDesc;
    private Text levelName;

    /// <summary>
    /// Makes the sale-off button setup run once, not on every one-second tick.
    /// </summary>
    private bool haveSetActionForSaleOffBtn;

    /// <summary>
    /// Entry buttons in display order; UpdateLevelInfo reads entry levelID - 1, so entry i must
    /// belong to level i + 1.
    /// </summary>
    private List<Transform> listLevelInfo = new List<Transform>();

    public static LevelSelection Ins
    {
        get
        {
            return ins;
        }
    }

    void Start()
    {
        ResLoader.SetResourceGroupName(ResGroup.OutGame.ToString());

        var levelInfoContainer = Utils.FindDeepChild(this.transform, "LevelInfoContainer");
        var objRes = ResLoader.Ins.Load<UnityEngine.Object>("UI/LevelInfo");
        var listPlayerLevel = PlayerSave.Ins.GetListPlayerLevels();
        var listLevelData = Config.GetListLevelData();
        var finishedLevelCount = listPlayerLevel.Count;

        listLevelInfo.Clear();

        // Old entries are removed first; Destroy takes effect at the end of the frame, so the loop
        // still visits every child.
        foreach (Transform go in levelInfoContainer)
        {
            Destroy(go.gameObject);
        }

        // Saved levels count as finished and are shown with their stored stars and a check mark.
        // Copying into loop-body locals gives each click listener its own level rather than the
        // last one.
        for (int i = 0; i < listPlayerLevel.Count; i++)
        {
            var curPlayerLev = listPlayerLevel[i];
            var levData = Config.GetLevelData(curPlayerLev.levelID);
            var levInfoGO = Instantiate(objRes) as GameObject;
            levInfoGO.transform.SetParent(levelInfoContainer);
            levInfoGO.transform.localScale = Vector3.one;
            levInfoGO.transform.localPosition = Vector3.zero;
            levInfoGO.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnTouchLevel(levData.levelName, curPlayerLev.levelID);
            });

            SetLevelInfo(levInfoGO.transform, levData.levelName, curPlayerLev.levelID, true, curPlayerLev.stars);

            listLevelInfo.Add(levInfoGO.transform);
        }

        // The remaining configured levels start at the saved count, so config order must match
        // level order. With 3 saved levels out of 10, index 3 becomes the next playable level with
        // starCount 0 (unlocked, no stars), and indices 4 to 9 get -1 (locked). If every level is
        // saved, this loop does not run and nothing is auto-selected.
        for (int i = listPlayerLevel.Count; i < listLevelData.Count; i++)
        {
            var curLevDat = listLevelData[i];
            var levInfoGO = Instantiate(objRes) as GameObject;
            levInfoGO.transform.SetParent(levelInfoContainer);
            levInfoGO.transform.localScale = Vector3.one;
            levInfoGO.transform.localPosition = Vector3.zero;
            levInfoGO.GetComponent<Button>().onClick.AddListener(() =>
            {
                OnTouchLevel(curLevDat.levelName, curLevDat.levelID);
            });

            listLevelInfo.Add(levInfoGO.transform);
            if (i == listPlayerLevel.Count)
            {
                SetLevelInfo(levInfoGO.transform, curLevDat.levelName, curLevDat.levelID, false, 0);

                // Deferred to a later frame because OnTouchLevel writes to the middle panel
                // fields, which are only assigned further down in Start.
                Invoker.invokeLaterFrame(() =>
                {
                    levInfoGO.GetComponent<Button>().Select();
                    AutoScrollToLatest();
                    OnTouchLevel(curLevDat.levelName, curLevDat.levelID);
                });
            }
            else
            {
                SetLevelInfo(levInfoGO.transform, curLevDat.levelName, curLevDat.levelID, false, -1);
            }
        }

        var middle = Utils.FindDeepChild(this.transform, "Middle");
        levelThump = Utils.FindDeepChild(middle, "LevelThump").GetComponent<Image>();
        levelName = Utils.FindDeepChild(middle, "LevelTxt").GetComponent<Text>();
        levelDesc = Utils.FindDeepChild(middle, "Desciption").GetComponent<Text>();

        // Removing before adding keeps one listener per button if this setup runs again.
        btnWeapon.onClick.RemoveListener(OnClickWeapons);
        btnWeapon.onClick.AddListener(OnClickWeapons);

        btnPlay.onClick.RemoveListener(OnClickPlay);
        btnPlay.onClick.AddListener(OnClickPlay);

        btnSwitchWeapon.onClick.RemoveListener(OnClickSwitchWp);
        btnSwitchWeapon.onClick.AddListener(OnClickSwitchWp);

        GlobalController.Ins.OnTransitionToOutSide();

        // registerIfNotRegister avoids double subscription; the matching removals are in
        // OnDestroy.
        EventManager.registerIfNotRegister(GameEvent.OneSecond.ToString(), OnOneSecond);
        EventManager.registerIfNotRegister(GameEvent.OnEquipWeaponChange.ToString(), OnEquipWeaponChange);
    }

    private void OnDestroy()
    {
        EventManager.removeListener(GameEvent.OneSecond.ToString(), OnOneSecond);
        EventManager.removeListener(GameEvent.OnEquipWeaponChange.ToString(), OnEquipWeaponChange);
    }

    private void OnEquipWeaponChange(object obj)
    {
        // A destroyed Unity object compares equal to null, so an event that arrives after
        // destruction is ignored.
        if (this == null)
        {
            return;
        }
        UpdateWeaponView();
    }

    private void OnOneSecond(object obj)
    {
        if (this == null)
        {
            return;
        }
        if (GlobalController.Ins.IsShowSaleOff())
        {
            // TimeSpan.Hours leaves out whole days: 3725 seconds shows 1h 2m 5s, while 90000
            // seconds (one day and one hour) shows 1h 0m 0s.
            var ts = TimeSpan.FromSeconds(GlobalController.Ins.GetSaleOffRemainSec());
            saleOffTimeRemain.text = ts.Hours + "h " + ts.Minutes + "m " + ts.Seconds + "s";
            if (!haveSetActionForSaleOffBtn)
            {
                haveSetActionForSaleOffBtn = true;
                btnSaleOff.gameObject.SetActive(true);

                var glowImg = Utils.FindDeepChild(btnSaleOff.transform, "Glow").GetComponent<Image>();
                // Color is a struct, so this copy keeps the glow's RGB, and the tween changes only
                // alpha before writing the whole color back.
                var changeColor = glowImg.color;

                // Tied to the glow, so the tween ends when the screen is destroyed.
                LeanTween.value(glowImg.gameObject, 0f, 0.8f, 0.8f).setOnUpdate((float newAlpha) =>
                {
                    changeColor.a = newAlpha;
                    glowImg.color = changeColor;
                }).setLoopPingPong();

                // Clears any earlier listeners so one press opens a single dialog.
                btnSaleOff.onClick.RemoveAllListeners();                
                btnSaleOff.onClick.AddListener(() =>
                {
                    var dialog = DialogCreator.Ins.CreateDialogSaleOff();
                    GlobalController.Ins.SetInfoForSaleOffDialog(dialog);
                });
            }
        }
        else
        {
            btnSaleOff.gameObject.SetActive(false);
        }
    }

    private void AutoScrollToLatest()
    {
        Invoker.invoke(() =>
        {
            // A value of 1 is the top of the list; with 5 saved levels and a MAX_LEVEL of 20, the
            // position is 0.75.
            var ratio = (float) 1 - (float) PlayerSave.Ins.GetListPlayerLevels().Count / (float) Const.MAX_LEVEL;
            levelScrollRect.verticalNormalizedPosition = ratio;
        }, 1);
    }

    /// <summary>
    /// Cập nhật thông tin level khi đánh xong mỗi màn game
    /// </summary>
    /// <param name="playingLevelID"></param>
    /// <param name="isFinished"></param>
    /// <param name="starCount"></param>
    public void UpdateLevelInfo(int playingLevelID, bool isFinished, int starCount)
    {
        var curLevelData = Config.GetLevelData(playingLevelID);
        // Level IDs are 1-based, so level 1 updates the first entry.
        SetLevelInfo(listLevelInfo[playingLevelID - 1], curLevelData.levelName, playingLevelID, isFinished, starCount);
    }

    #region Button events

    /// <summary>
    /// Swaps the slot numbers stored in the two saves, then saves and redraws. The switch button is
    /// only shown while a secondary weapon exists, and this method relies on that.
    /// </summary>
    private void OnClickSwitchWp()
    {
        var saveMainWp = PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Primary);
        var saveSubWp = PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Secondary);

        saveSubWp.equipSlot = (int) WeaponEquipSlot.Primary;
        saveMainWp.equipSlot = (int) WeaponEquipSlot.Secondary;

        PlayerSave.Ins.ScheduleSave();

        UpdateWeaponView();
    }

    #endregion

    private void OnEnable()
    {
        // Without GlobalController nothing else runs here; the weapon view then waits for another
        // enable or an equip-change event.
        ins = GetComponent<LevelSelection>();
        if(GlobalController.Ins == null)
        {
            return;
        }
        GlobalController.Ins.OnLevelSectionEnable();

        UpdateWeaponView();
    }

    private void UpdateWeaponView()
    {
        SetWeaponAtSlot(Utils.FindDeepChild(transform, "MainWeapon"),
            PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Primary));

        SetWeaponAtSlot(Utils.FindDeepChild(transform, "SubWeapon"),
            PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Secondary));

        btnSwitchWeapon.gameObject.SetActive(PlayerSave.Ins.GetWeaponAtlSlot((int) WeaponEquipSlot.Secondary) != null);
    }

    private void OnClickPlay()
    {

        SceneTrans.Ins.TransitionToLoading(() =>
        {
            var level = GlobalController.Ins.GetPlayingLevel();
            // The stored playing level is 1-based, so it indexes the config list at level - 1.
            var levelData = Config.GetListLevelData()[level - 1];

            SceneManager.LoadScene(Mapping.GetSceneNameBy(levelData.levelName));
        });
    }


    private void OnClickWeapons()
    {
        SceneTrans.Ins.TransitionToWeaponShop(gameObject);
    }

    private void SetWeaponAtSlot(Transform transform, WeaponSave weaponSave)
    {
        var itemThump = Utils.FindDeepChild(transform, "WeaponThump").GetComponent<Image>();
        var itemName = Utils.FindDeepChild(transform, "WeaponName").GetComponent<Text>();
        var lockImg = Utils.FindDeepChild(transform, "LockIcon");

        // Thumb and name start hidden and are shown only for an existing weapon, so an empty slot
        // shows neither.
        itemThump.gameObject.SetActive(false);
        itemName.gameObject.SetActive(false);

        if (weaponSave != null)
        {
            itemThump.gameObject.SetActive(true);
            itemName.gameObject.SetActive(true);
            if (lockImg != null)
            {
                lockImg.gameObject.SetActive(false);
            }

            itemThump.sprite = Mapping.GetSpriteByWeaponID(weaponSave.id);
            itemName.text = Utils.formatText(weaponSave.id.ToString());
        }

        var stars = Utils.FindDeepChild(transform, "Stars");
        if (weaponSave != null)
        {
            stars.gameObject.SetActive(true);
            // A missing value reads as -1. The first intStar of the three star images turn white
            // and the rest black, so 2 gives white, white, black and -1 gives all black.
            var intStar = weaponSave.upgradeStar.GetSecureValue<int>(-1);
            for (int i = 0; i < 3; i++)
            {
                if (i < intStar)
                {
                    stars.GetChild(i).GetComponent<Image>().color = Color.white;
                }
                else
                {
                    stars.GetChild(i).GetComponent<Image>().color = Color.black;
                }
            }
        }
        else
        {
            stars.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Xử lý khi nhấn vào thông tin level
    /// </summary>
    /// <param name="levelName"></param>
    /// <param name="levelID"></param>
    private void OnTouchLevel(LevelName levelName, int levelID)
    {
        // Stores the level for OnClickPlay, then fills the panel with its thumbnail, display name
        // and description.
        GlobalController.Ins.SetPlayingLevel(levelID);

        var levelcfg = Config.GetLevelCfg(levelName);

        // Load thump.
        levelThump.sprite = Mapping.GetSpriteByLevelName(levelName);
        // Set name.
        this.levelName.text = Mapping.GetSceneNameBy(levelName);
        // Set desc.
        levelDesc.text = levelcfg.description;
    }

    /// <summary>
    /// Set thông tin về level vào bảng
    /// </summary>
    /// <param name="trans"></param>
    /// <param name="levelName"></param>
    /// <param name="level"></param>
    /// <param name="isFinished"></param>
    /// <param name="starCount"></param>
    private void SetLevelInfo(Transform trans, CydaFen.LevelName levelName, int level, bool isFinished,
        int starCount = -1)
    {
        // -1 means locked; 0 means unlocked with no stars, as for the next playable level.
        var isLocked = starCount == -1;

        Utils.FindDeepChild(trans, "LevelTxt").GetComponent<Text>().text = "Level " + level;

        var btn = trans.GetComponent<Button>();
        if (!isLocked)
        {
            // The lock icon is only ever hidden here; locked entries keep whatever the prefab
            // shows.
            Utils.FindDeepChild(trans, "LockIcon").gameObject.SetActive(false);
            btn.interactable = true;
        }
        else
        {
            btn.interactable = false;
        }

        var checkMark = Utils.FindDeepChild(trans, "CheckMark");
        checkMark.gameObject.SetActive(isFinished);

        if (starCount > 0)
        {
            var stars = Utils.FindDeepChild(trans, "Stars");
            // Only the first starCount star images are painted white; the others keep their prefab
            // color.
            for (int i = 0; i < starCount; i++)
            {
                stars.GetChild(i).GetComponent<Image>().color = Color.white;
            }
        }
    }
}
