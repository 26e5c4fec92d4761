/*
 * Gold shop dialog. On start it fills grid cells with gold-pack offers from the in-app config, and
 * a completed purchase credits gold, saves and closes the dialog.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using CydaFen;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class DialogTreasury : MonoBehaviour
{
	public Transform grid;
	public Button btnQuit;

	// Use this for initialization
	void Start()
	{
		//init content
		if (!Utils.IsInternetReachable())
		{
			// Without a connection, a no-connection dialog is shown instead and this one destroys
			// itself.
			GameUtil.Ins.CreateDialogNoInterConnection();
			Destroy(gameObject);
			return;
		}
		var cfgs = Config.GetListInAppCfg();
		var childIter = 0;
		// Gold packs fill grid children in config order, so the grid needs at least as many
		// children as there are gold packs.
		for (var i = 0; i < cfgs.Count; i++)
		{
			var cfg = cfgs[i];
			if (cfg.isGoldPack)
			{
				SetInAppCfg(grid.GetChild(childIter), cfg);
				childIter++;
			}
		}
	}

	public void AddQuitAction(Action action)
	{
		btnQuit.onClick.AddListener(() => {
			action();
		});
	}

	void SetInAppCfg(Transform trans, InAppCfg cfg)
	{
		//數量表示
		Utils.FindDeepChild(trans, "Text").GetComponent<Text>().text = "+ " + cfg.goldValue.GetUnsecureValue<int>();
		//價格表示
		Utils.FindDeepChild(trans, "TxtPrice").GetComponent<Text>().text = Purchaser.Ins.GetLocalizePrice(cfg.storeProductID);
		var btn = trans.GetComponent<Button>();
		btn.onClick.AddListener(() => {
			if (Purchaser.Ins.IsInited())
			{
				// Taps made before Purchaser has initialised do nothing.
				Purchaser.Ins.BuyProductID(cfg.storeProductID, OnPurchase);
			}
		});

	}

	void OnPurchase(Product purchasedProduct)
	{
		InAppCfg cfg = Config.GetInAppCfg(purchasedProduct.definition.id);
		int finalGold = cfg.goldValue.GetSecureValue<int>(-1f);
		// The first purchase doubles the gold, so 500 becomes 1000, and the flag is then cleared.
		if (PlayerSave.Ins.GetSetFirstTimeCharge(-1)) // first time charge
		{
			PlayerSave.Ins.GetSetFirstTimeCharge(0); // set to 0, only charge once.
			finalGold *= 2;
		}
		PlayerSave.Ins.AddGold(finalGold);
		GameUtil.Ins.CreateDialogChargedGold(finalGold);
		TopMenu.Ins.UpdateView();
		PlayerSave.Ins.ScheduleSave();
		DialogCreator.Ins.HideDialog(transform);
	}
}
