/*
 * Runs a Unity weapon shop screen: Start builds one list item per configured weapon, caches the
 * detail-panel nodes and works out the maximum stat values that scale the bars. Clicking an item
 * goes through SelectWeaponItem to OnTouchWeaponItem, which stores selectedWeaponID and redraws
 * stars, ammo, the spinning 3D preview, stat sliders, the equip button and the single function
 * button (buy, upgrade or maxed). The buy, upgrade, ammo and equip handlers act on
 * selectedWeaponID, change gold and weapon saves in PlayerSave, schedule a save, then redraw the
 * list and the detail panel. Both item lists are filled in config order, and UpdateWeaponItem
 * relies on that index match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponsShop : MonoBehaviour {
    /// <summary>
    /// These four maxima are worked out once in Start from every weapon config and serve as the
    /// divisors for the stat sliders in OnTouchWeaponItem.
    /// </summary>
    float maxDmg;
    float maxFireRate;
    float maxReloadTime;
    float maxAcc;

    Transform middle;
    Text selectedWeaponName;
    Transform weaponContainer;
    List<Image> listStars;

    Transform dmgPropBar;
    Transform fireRatePropBar;
    Transform reloadPropBar;
    Transform accPropBar;

    Transform btnFunc;
    Button btnEquip;
    /// <summary>
    /// Unlike the other nodes, these two are not looked up in Start, so they must already be set on
    /// the component before Start attaches the ammo listener.
    /// </summary>
    public Button btnBuyAmmo;
    public Text ablityTxt;

    /// <summary>
    /// Both lists get one entry per config in config order, so index i in either list matches
    /// listWeaponCfg[i].
    /// </summary>
    List<Transform> listWeaponItemHightLight;
    List<Transform> listWeaponItem;


    /// <summary>
    /// The weapon shown in the detail panel; the buy, upgrade, ammo and equip handlers all act on
    /// this ID rather than taking a parameter.
    /// </summary>
    CydaFen.WeaponID selectedWeaponID;
    // Use this for initialization
    void Start () {

        Transform weaponItemContainer = Utils.FindDeepChild(this.transform, "WeaponItemContainer");

        //Clear all 
        foreach (Transform child in weaponItemContainer) {
            // Existing children of the container are removed so that only the generated items
            // remain.
            Destroy(child.gameObject);
        }

        listWeaponItemHightLight = new List<Transform>();
        listWeaponItem = new List<Transform>();

        //Instantiate WeaponItemPrefab
        Object weaponItemPrefab = ResLoader.Ins.Load<Object>("UI/WeaponItem");
        List<WeaponCfg> listWeaponCfg = Config.GetListWeaponCfg();
        foreach (WeaponCfg wCfg in listWeaponCfg) {
            GameObject wItemGameObject = Instantiate(weaponItemPrefab) as GameObject;
            SetWeaponItem(wItemGameObject.transform, wCfg.weaponID);
            listWeaponItem.Add(wItemGameObject.transform);
            // After parenting, local position is zeroed and scale forced to one so each item sits
            // at the container origin at its natural size.
            wItemGameObject.transform.SetParent(weaponItemContainer);
            wItemGameObject.transform.localPosition = Vector3.zero;
            wItemGameObject.transform.localScale = Vector3.one;


            Transform hightLightTrans = Utils.FindDeepChild(wItemGameObject.transform, "HightLight");

            // Each foreach iteration has its own wCfg and hightLightTrans, so each button's lambda
            // selects its own weapon and highlight.
            wItemGameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                SelectWeaponItem(hightLightTrans, wCfg.weaponID);
            });

            // Only the first config's item is auto-selected, and the call is deferred because
            // OnTouchWeaponItem reads selectedWeaponName, listStars, weaponContainer, the bars and
            // the max values, all of which are assigned further down in Start.
            if (wCfg == listWeaponCfg[0])
            {
                Transform firstHL = hightLightTrans;
                CydaFen.WeaponID firstWID = wCfg.weaponID;
                if (wCfg == listWeaponCfg[0])
                {
                    // auto press button
                    firstWID = wCfg.weaponID;
                }
                Invoker.invokeLaterFrame(() =>
                {
                    SelectWeaponItem(firstHL, firstWID);
                });
            }
            
            // Added in the same iteration as listWeaponItem, so highlight i belongs to item i.
            listWeaponItemHightLight.Add(hightLightTrans);
        }

        middle = Utils.FindDeepChild(this.transform, "Middle");

        selectedWeaponName = Utils.FindDeepChild(this.middle, "WeaponName").GetComponent<Text>();
        Transform starsTrans = Utils.FindDeepChild(this.middle, "Stars");
        weaponContainer = Utils.FindDeepChild(this.middle, "3DContain");

         listStars = new List<Image>();
        // Stars are collected in child order, and OnTouchWeaponItem lights the first N of them, so
        // the hierarchy order sets the fill order.
        foreach (Transform tran in starsTrans) {
            listStars.Add(tran.GetComponent<Image>());
        }

        // Spins the preview container 360 degrees around Y every 5 seconds; a loop count of -1
        // repeats it endlessly.
        LeanTween.rotateAround(weaponContainer.gameObject, Vector3.up, 360, 5).setLoopCount(-1);

        dmgPropBar = Utils.FindDeepChild(this.transform, "DmgPropBar");
        fireRatePropBar = Utils.FindDeepChild(this.transform, "FireRatePropBar");
        reloadPropBar = Utils.FindDeepChild(this.transform, "ReloadPropBar");
        accPropBar = Utils.FindDeepChild(this.transform, "AccuracyPropBar");


        // Damage is maxed at MAX_UPGRADE_STAR, while fire rate, reload and accuracy are maxed at
        // star 0; the sliders for those three are inverted.
        maxDmg = GetMaxGunDmg();
        maxFireRate = GetMaxGunFireRate();
        maxReloadTime = GetMaxGunReload();
        maxAcc = GetMaxAccuracy();

        btnFunc = Utils.FindDeepChild(this.transform, "btnFunc");

        btnEquip = Utils.FindDeepChild(this.transform, "btnEquip").GetComponent<Button>();
        btnEquip.onClick.AddListener(OnTouchEquip);

        btnBuyAmmo.onClick.AddListener(OnTouchBuyAmmo);
    }

    void OnTouchBuyAmmo()
    {
        // Reached only for owned weapons, because UpdateAmmoInfo hides the ammo button when there
        // is no save. With gold 500, price 120, magazineSize 30 and bulletTotal 60, gold becomes
        // 380 and bulletTotal 90.
        WeaponCfg wCfg = Config.GetWeaponCfg(this.selectedWeaponID);

        WeaponSave wSave = PlayerSave.Ins.GetWeaponSave(this.selectedWeaponID);

        //Check buy condition
        int price = wCfg.ammoPrice.GetSecureValue<int>();
        int gold = PlayerSave.Ins.GetGold().GetSecureValue<int>();


        if (gold >= price)
        {
            gold -= price;

            int bullettotal = wSave.bulletTotal.GetSecureValue<int>();
            bullettotal += wCfg.techData.magazineSize;
            wSave.bulletTotal.SetValue(bullettotal);

            PlayerSave.Ins.GetGold().SetValue(gold);
            PlayerSave.Ins.ScheduleSave();

            TopMenu.Ins.UpdateView();

            UpdateAmmoInfo(this.selectedWeaponID);
        }
        else
        {
            ShowNotHaveEnouMoney();
        }
    }


    void OnTouchEquip()
    {
        // Shows the current primary and secondary weapons. The change callback swaps the selected
        // weapon into a slot using the captured locals, and only OK writes equipSlot values.
        DialogEquipGun dialogEquip = DialogCreator.Ins.CreateDialogEquipGun();

        List<WeaponSave> listWeaponSave = PlayerSave.Ins.GetEquipedWeapons() ;

        WeaponSave w1 = PlayerSave.Ins.GetWeaponAtlSlot((int) CydaFen.WeaponEquipSlot.Primary);
        WeaponSave w2 = PlayerSave.Ins.GetWeaponAtlSlot((int) CydaFen.WeaponEquipSlot.Secondary);

        WeaponSave wSelected = PlayerSave.Ins.GetWeaponSave(this.selectedWeaponID);

        // Example: primary A, secondary B, selected C. Tapping slot 1 makes w1 = C and wSelected =
        // A, so OK equips C as primary, keeps B secondary and sets A to -1. Tapping slot 1 again
        // swaps them back.
        dialogEquip.AddOnClickOK(() =>
        {

            if (w1 != null) {
                w1.equipSlot = (int) CydaFen.WeaponEquipSlot.Primary;
            }

            if (w2 != null) {
                w2.equipSlot = (int) CydaFen.WeaponEquipSlot.Secondary;
            }

            wSelected.equipSlot = -1;

            // Redraws list statuses, then the detail panel so the equip button hides for the newly
            // equipped weapon.
            UpdateWeaponItem();

            OnTouchWeaponItem(this.selectedWeaponID);

            PlayerSave.Ins.ScheduleSave();
        });

        dialogEquip.SetOnClickChange((int slot) =>
        {
            // A tap on an empty slot does nothing, because both branches need an existing weapon
            // there to swap out.
            if(slot == 1 && w1 != null)
            {
                dialogEquip.SetSpriteGun1(Mapping.GetSpriteByWeaponID(wSelected.id));
                WeaponSave t = w1;
                w1 = wSelected;
                wSelected = t;
            }else if(slot == 2 && w2 != null)
            {
                dialogEquip.SetSpriteGun2(Mapping.GetSpriteByWeaponID(wSelected.id));
                WeaponSave t = w2;
                w2 = wSelected;
                wSelected = t;
            }
        });


        if(w1 != null)
        {
            dialogEquip.SetSpriteGun1(Mapping.GetSpriteByWeaponID(w1.id));
        }
        else
        {
            dialogEquip.SetSpriteGun1(null);
        }

        if(w2 != null)
        {
            dialogEquip.SetSpriteGun2(Mapping.GetSpriteByWeaponID(w2.id));
        }
        else
        {
            dialogEquip.SetSpriteGun2(null);
        }
    }

    /// <summary>
    /// Relies on listWeaponItem having been built from the same config list in the same order, with
    /// the same count.
    /// </summary>
    void UpdateWeaponItem()
    {
        List<WeaponCfg> listWeaponCfg = Config.GetListWeaponCfg();
        for(int i = 0; i < listWeaponCfg.Count; i++)
        {
            SetWeaponItem(listWeaponItem[i], listWeaponCfg[i].weaponID);
        }
    }

    /// <summary>
    /// Details are redrawn first; then every highlight is hidden and only the clicked one shown, so
    /// at most one highlight is visible.
    /// </summary>
    void SelectWeaponItem(Transform hightlightTrans, CydaFen.WeaponID wID)
    {
        //Update weaponSelected info
        OnTouchWeaponItem(wID);

        foreach (Transform tHL in this.listWeaponItemHightLight)
        {
            tHL.gameObject.SetActive(false);
        }
        hightlightTrans.gameObject.SetActive(true);
    }

    void OnTouchWeaponItem(CydaFen.WeaponID weaponID)
    {
        WeaponCfg wCfg = Config.GetWeaponCfg(weaponID);
        this.selectedWeaponID = weaponID;
        this.selectedWeaponName.text = Utils.formatText(weaponID.ToString(), false, true);

        //Reset upgrade stars
        foreach (Image iStar in listStars)
        {
            // All stars are reset before the owned count is relit. For example, upgradeStar 2
            // lights listStars[0] and [1]; the star count must not exceed the number of star
            // images.
            iStar.color = Color.black;
        }

        WeaponSave wSave = PlayerSave.Ins.GetWeaponSave(weaponID);
        if(wSave != null)
        {
            //Has WeaponSave
            for(int i = 0; i < wSave.upgradeStar.GetSecureValue<int>(); i++)
            {
                listStars[i].color = Color.white;
            }
        }

        UpdateAmmoInfo(weaponID);

        //WeaponPreview
        Transform oldWeapon = weaponContainer.GetChild(0);
        if(oldWeapon != null)
        {
            Destroy(oldWeapon.gameObject);
        }

        Object weaponPrefab = Mapping.GetResWeapon(weaponID);
        GameObject newWeapon = Instantiate(weaponPrefab) as GameObject;

        // The prefab's local position, scale and rotation are saved before SetParent and restored
        // after it, so the preview keeps its own offset relative to the rotating container instead
        // of its world pose.
        Vector3 localPos = newWeapon.transform.localPosition;
        Vector3 localScale = newWeapon.transform.localScale;
        Quaternion localRotation = newWeapon.transform.localRotation;

        newWeapon.transform.SetParent(weaponContainer);

        newWeapon.transform.localPosition = localPos;
        newWeapon.transform.localScale = localScale;
        newWeapon.transform.localRotation = localRotation;

        //UI Update
        int upgradeStar = wSave == null ? 0 : wSave.upgradeStar.GetSecureValue<int>();

        // Damage fills in proportion to the maximum: dmg 40 with maxDmg 80 gives 0.5. valDmg adds
        // nothing.
        float dmg = Config.GetWeaponCfg(weaponID).GetDmg(upgradeStar);
        Slider slideDmg = Utils.FindDeepChild(this.dmgPropBar, "Slider").GetComponent<Slider>();
        float sValDmg = dmg / maxDmg;
        float valDmg = 0f;
        slideDmg.value = sValDmg + valDmg;

        float fireRate = Config.GetWeaponCfg(weaponID).GetFireRate(upgradeStar);
        Slider slideFireRate = Utils.FindDeepChild(this.fireRatePropBar, "Slider").GetComponent<Slider>();
        // Inverted, so a smaller value fills more: fireRate 0.2 with max 0.5 gives 1 - 0.4 = 0.6.
        // The reload bar below works the same way.
        slideFireRate.value = 1f - fireRate / maxFireRate;

        float reload = Config.GetWeaponCfg(weaponID).GetReload(upgradeStar);
        Slider slideReload = Utils.FindDeepChild(this.reloadPropBar, "Slider").GetComponent<Slider>();
        slideReload.value = 1f - reload / maxReloadTime;

        float acc = Config.GetWeaponCfg(weaponID).GetAccuracy(upgradeStar);
        Slider slideAcc = Utils.FindDeepChild(this.accPropBar, "Slider").GetComponent<Slider>();
        // Inverted, then lifted by 0.2 of the remaining gap, so the bar never drops below 0.2: acc
        // equal to max gives 0 + 0.2 = 0.2, and acc at half of max gives 0.5 + 0.1 = 0.6.
        float sValAcc = 1f - acc / maxAcc;
        float valAcc = 0.2f * (1f - sValAcc);
        slideAcc.value = sValAcc + valAcc;

        // An unowned weapon shows its buy price and hides Equip. An owned one offers the next
        // level, priced by listUpgradeData at the current star, until star reaches
        // MAX_UPGRADE_STAR; for example, star 0 shows "Level 1" with the price from
        // listUpgradeData[0].
        if(wSave == null)
        {
            int buyPrice = wCfg.buyPrice.GetUnsecureValue<int>();
            SetFuncBtnBuy(buyPrice);
            btnEquip.gameObject.SetActive(false);
        }
        else
        {
            int star = wSave.upgradeStar.GetSecureValue<int>();
            if(star < CydaFen.Const.MAX_UPGRADE_STAR)
            {
                SetFuncBtnUpgrade(star + 1, wCfg.listUpgradeData[star].upgradePrice.GetUnsecureValue<int>());
            }
            else
            {
                SetFuncBtnMaxed();
            }

            // Equip is offered only for owned weapons that are in no slot (equipSlot -1).
            if(wSave.equipSlot == -1)
            {
                btnEquip.gameObject.SetActive(true);
            }
            else
            {
                btnEquip.gameObject.SetActive(false);
            }

        }

        // The ability line appears only when a shot pierces more than one target.
        if(wCfg.techData.pierceCount > 1)
        {
            this.ablityTxt.gameObject.SetActive(true);
            this.ablityTxt.text = string.Format("<color=green> Ability : </color>Piercing ammo (up to {0} zombie(s))", wCfg.techData.pierceCount);
        }
        else
        {
            this.ablityTxt.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows magazine / total bullets and the ammo price for owned weapons, and hides both the ammo
    /// info and the buy-ammo button otherwise.
    /// </summary>
    void UpdateAmmoInfo(CydaFen.WeaponID wID)
    {

        WeaponSave wSave = PlayerSave.Ins.GetWeaponSave(wID);
        WeaponCfg wCfg = Config.GetWeaponCfg(wID);

        Text txtAmmoAmount = Utils.FindDeepChild(this.transform, "AmmoAmount").GetComponent<Text>();
        Transform ammoInfo = Utils.FindDeepChild(this.transform, "AmmoInfo");
        if (wSave != null)
        {
            ammoInfo.gameObject.SetActive(true);
            btnBuyAmmo.gameObject.SetActive(true);
            (Utils.FindDeepChild(btnBuyAmmo.transform, "Amount").GetComponent<Text>()).text = wCfg.ammoPrice.GetUnsecureValue<int>() + string.Empty;
            txtAmmoAmount.text = wSave.bulletInMagazine.GetUnsecureValue<int>() + " / " + wSave.bulletTotal.GetUnsecureValue<int>();
        }
        else
        {
            btnBuyAmmo.gameObject.SetActive(false);
            ammoInfo.gameObject.SetActive(false);
        }
    }

    void SetFuncBtnMaxed()
    {
        // The button is made non-interactable and its listeners are left in place, so neither buy
        // nor upgrade can fire.
        Button btn = btnFunc.GetComponent<Button>();
        btn.interactable = false;
        Utils.FindDeepChild(btnFunc, "Txt").GetComponent<Text>().text = "MAXED" ;
        Utils.FindDeepChild(btnFunc, "Price").gameObject.SetActive(false);
    }

    void SetFuncBtnBuy(int price)
    {
        Utils.FindDeepChild(btnFunc, "Txt").GetComponent<Text>().text = "BUY";
        Utils.FindDeepChild(btnFunc, "Price").gameObject.SetActive(true);
        Utils.FindDeepChild(btnFunc, "Amount").GetComponent<Text>().text = string.Empty + price;

        Button btn = btnFunc.GetComponent<Button>();
        btn.interactable = true;
        // Both handlers are removed before one is added, so the button holds exactly one handler
        // and repeated redraws don't stack listeners.
        btn.onClick.RemoveListener(OnTouchBuy);
        btn.onClick.RemoveListener(OnTouchUpgrade);
        btn.onClick.AddListener(OnTouchBuy);
    }

    void OnTouchBuy()
    {
        // Gold and price are read only when Yes is pressed, so they reflect the save at that
        // moment.
        DialogYesNo dialog = DialogCreator.Ins.CreateDialogYesNo("Confirm", "Are you sure want to buy this weapon ?");

        dialog.AddYesCB(() =>
        {
            WeaponCfg wCfg = Config.GetWeaponCfg(this.selectedWeaponID);

            //Check buy condition
            int gold = PlayerSave.Ins.GetGold().GetSecureValue<int>();
            int price = wCfg.buyPrice.GetSecureValue<int>();

            if (gold >= price)
            {
                gold -= price;  
                PlayerSave.Ins.GetGold().SetValue(gold);
                WeaponSave wSave = PlayerSave.Ins.AddNewWeapon(this.selectedWeaponID);

                // With the secondary slot free, the new weapon is auto-equipped there and the view
                // is redrawn at once. Otherwise the player is asked to equip; Yes opens the equip
                // dialog, whose OK does the redraw, and No redraws directly.
                if(PlayerSave.Ins.GetWeaponAtlSlot((int) CydaFen.WeaponEquipSlot.Secondary) == null)
                {
                    wSave.equipSlot = (int) CydaFen.WeaponEquipSlot.Secondary;
                    DialogCreator.Ins.CreateDialogOK("Info", "You have successfully bought item");
                    UpdateWeaponItem();
                    OnTouchWeaponItem(this.selectedWeaponID);

                }
                else
                {
                    DialogYesNo dialogEquipNow = DialogCreator.Ins.CreateDialogYesNo("Info", "You have successfully bought item. Do you want to equip now ?");
                    dialogEquipNow.AddYesCB(() =>
                    {
                        DialogCreator.Ins.HideDialog(dialogEquipNow.transform);
                        OnTouchEquip();
                    });

                    dialogEquipNow.AddNoCB(() =>
                    {
                        UpdateWeaponItem();
                        OnTouchWeaponItem(this.selectedWeaponID);

                    });
                }


                // The save and the top-menu refresh happen right after the purchase, before any
                // follow-up dialog is answered.
                PlayerSave.Ins.ScheduleSave();
                TopMenu.Ins.UpdateView();
            }
            else
            {
                ShowNotHaveEnouMoney();
            }

            // The confirmation dialog is closed whether or not the purchase succeeded.
            DialogCreator.Ins.HideDialog(dialog.transform);
        });

    }

    void ShowNotHaveEnouMoney()
    {
        // Yes closes this prompt and opens the treasury dialog; No only dismisses it.
        DialogYesNo dialogYN = DialogCreator.Ins.CreateDialogYesNo("Error", "You don't have enough cash. Go to shop now ?");
        dialogYN.AddYesCB(() =>
        {
            DialogCreator.Ins.HideDialog(dialogYN.transform);
            DialogTreasury dialogTreasury = DialogCreator.Ins.CreateTreasuryDialog();
        });
    }

    void SetFuncBtnUpgrade(int star, int price)
    {
        Utils.FindDeepChild(btnFunc, "Txt").GetComponent<Text>().text = string.Format("Ugrade [Level {0}]", star);
        Utils.FindDeepChild(btnFunc, "Price").gameObject.SetActive(true);
        Utils.FindDeepChild(btnFunc, "Amount").GetComponent<Text>().text = string.Empty + price;

        Button btn = btnFunc.GetComponent<Button>();
        btn.interactable = true;
        // Same pattern as SetFuncBtnBuy: both handlers are removed, then only the upgrade handler
        // is added.
        btn.onClick.RemoveListener(OnTouchUpgrade);
        btn.onClick.RemoveListener(OnTouchBuy);
        btn.onClick.AddListener(OnTouchUpgrade);
    }

    void OnTouchUpgrade()
    {
        // Runs only while the button is in upgrade mode, so star is below MAX_UPGRADE_STAR and
        // listUpgradeData[star] is the cost of going from star to star + 1. For example, star 1,
        // price 300 and gold 1000 give star 2 and gold 700.
        WeaponSave wSave = PlayerSave.Ins.GetWeaponSave(this.selectedWeaponID);
        WeaponCfg wCfg = Config.GetWeaponCfg(this.selectedWeaponID);

        int star = wSave.upgradeStar.GetSecureValue<int>();

        int price = wCfg.listUpgradeData[star].upgradePrice.GetSecureValue<int>();

        //Check buy condition
        int gold = PlayerSave.Ins.GetGold().GetSecureValue<int>();


        if (gold >= price)
        {
            gold -= price;
            star += 1;
            PlayerSave.Ins.GetGold().SetValue(gold);

            wSave.upgradeStar.SetValue(star);

            PlayerSave.Ins.ScheduleSave();

            UpdateWeaponItem();
            OnTouchWeaponItem(this.selectedWeaponID);

            TopMenu.Ins.UpdateView();
        }
        else
        {
            ShowNotHaveEnouMoney();
        }
    }
    /// <summary>
    /// Scans every config at star 0 for the highest accuracy value; starting from float.MinValue
    /// means an empty config list returns float.MinValue. The reload, damage and fire-rate scans
    /// below follow the same pattern.
    /// </summary>
    float GetMaxAccuracy()
    {
        float max = float.MinValue;
        List<WeaponCfg> listWeaponCFG = Config.GetListWeaponCfg();
        foreach (WeaponCfg cfg in listWeaponCFG)
        {
            float val = cfg.GetAccuracy(0 /* -> min acc*/);
            if (val > max)
            {
                max = val;
            }
        }
        return max;
    }

    float GetMaxGunReload()
    {
        float max = float.MinValue;
        List<WeaponCfg> listWeaponCFG = Config.GetListWeaponCfg();
        foreach (WeaponCfg cfg in listWeaponCFG)
        {
            float val = cfg.GetReload(0);
            if (val > max)
            {
                max = val;
            }
        }
        return max;
    }

    float GetMaxGunDmg()
    {
        float max = float.MinValue;
        List<WeaponCfg> listWeaponCFG = Config.GetListWeaponCfg();
        foreach (WeaponCfg cfg in listWeaponCFG)
        {
            float val = cfg.GetDmg(CydaFen.Const.MAX_UPGRADE_STAR /* -> max dmg*/);
            if (val > max)
            {
                max = val;
            }
        }
        return max;
    }

    float GetMaxGunFireRate()
    {
        float max = float.MinValue;
        List<WeaponCfg> listWeaponCFG = Config.GetListWeaponCfg();
        foreach (WeaponCfg cfg in listWeaponCFG)
        {
            float val = cfg.GetFireRate(0);
            if (val > max)
            {
                max = val;
            }
        }
        return max;
    }

    /// <summary>
    /// Fills an item's icon, name and status: "Equiped" in green when the weapon is in a slot,
    /// "Owned" in yellow when owned but not equipped, and empty text when it is not owned.
    /// </summary>
    void SetWeaponItem(Transform transform, CydaFen.WeaponID weaponID)
    {
        WeaponSave wSave = PlayerSave.Ins.GetWeaponSave(weaponID);

        //Image
        Utils.FindDeepChild(transform, "Icon").GetComponent<Image>().sprite = Mapping.GetSpriteByWeaponID(weaponID);

        //Name
        Utils.FindDeepChild(transform, "Name").GetComponent<Text>().text = Utils.formatText(weaponID.ToString(), false, true);

        Text status = Utils.FindDeepChild(transform, "Status").GetComponent<Text>();

        if (wSave != null)
        {
            //Has weapon
            if(wSave.equipSlot != -1)
            {
                //equiped
                status.color = Color.green;
                status.text = "Equiped";
            }
            else
            {
                //owned
                status.color = Color.yellow;
                status.text = "Owned";
            }
        }
        else
        {
            status.text = string.Empty;
        }
    }
}
