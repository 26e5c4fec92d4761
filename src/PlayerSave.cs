/*
 * Keeps the player's persistent data as one JSON string in PlayerPrefs, with an integer format
 * version stored under a separate key. On Awake the singleton reads that version: a matching ID
 * deserializes the stored JSON, a missing key (-1) builds fresh defaults, and any other ID runs
 * the upgrade chain; the result is then written back at once. Every getter and setter goes through
 * the PlayerSaveVersion GetField/SetField switch keyed by SaveField, which returns boxed values
 * that callers cast to the exact stored type. Setters only change the in-memory object; it reaches
 * PlayerPrefs when Save runs, either at load or from Update after ScheduleSave.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerSave : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake; other scripts reach the save through Ins, so it is null until this
	/// component has awoken.
	/// </summary>
	static PlayerSave ins;
	public  static PlayerSave Ins{ get { return ins; } }

	/// <summary>
	/// PlayerPrefs key for the format version; when the key is missing, GetCurrentVersionID reads
	/// -1.
	/// </summary>
	const string headerStr = "ZMC1Ver";
	/// <summary>
	/// LoadOrCreatePlayerVersion recognizes only version 1, so this must match a version it can
	/// build.
	/// </summary>
	const int latestVerID = 1;

	/// <summary>
	/// PlayerPrefs key for the JSON of the whole version object.
	/// </summary>
	const string containStr = "ZMC1PlayerSave";

	/// <summary>
	/// The live data object that every getter and setter reads or mutates; it is replaced only in
	/// LoadPlayerData.
	/// </summary>
	PlayerSaveVersion lastestVersion;

	/// <summary>
	/// Set by ScheduleSave and cleared by Update after writing; elapsedTime keeps growing while no
	/// save is pending, so a save scheduled after a long idle is written on the next frame.
	/// </summary>
	bool save = false;
	float elapsedTime = 0f;

	void Awake(){
		ins = GetComponent<PlayerSave> ();
		// Loading in Awake means the data exists by the time other components' Start methods call
		// Ins.
		LoadPlayerData ();
	}

	void LoadPlayerData(){
		int currVer = GetCurrentVersionID ();
		//check current version saved in registry
		if (currVer == latestVerID) {
			// Same version: the stored JSON is deserialized and CheckForNewDataAdded fills
			// sentinel fields.
			lastestVersion = LoadOrCreatePlayerVersion (currVer);
		} else {
			//fresh start
			if (currVer == -1) {
				// No version key: a default-constructed object, then NewData fills starting
				// values.
				lastestVersion = LoadOrCreatePlayerVersion (latestVerID,true);
				lastestVersion.NewData ();
			} else {
				// Any other ID goes through the step-wise upgrade; if the stored ID is above
				// latestVerID the loop runs zero times and null is returned.
				lastestVersion = UpgradeSaveVersion (currVer, latestVerID);
			}
			// The version key is written only when it differed from latestVerID.
			SaveVersionID (latestVerID);
		}
		// Writing immediately persists a fresh or upgraded save even if ScheduleSave is never
		// called.
		Save ();
	}

    internal long GetStartSaleOffTime()
    {
        // GetField returns a boxed long here; unboxing requires the exact type, so this cast must
        // stay long.
        return (long)lastestVersion.GetField(CydaFen.SaveField.Long_StartSaleOffTime);
    }

    /// <summary>
    /// Each step builds the target version and upgrades it from the stored JSON read as version
    /// now-1, not from the previous step's result. For fromVerID 0 and toVerID 1 the loop runs
    /// once: a new PlayerSaveVersion1 is made, version 0 is unrecognized so null is logged and
    /// returned, and UpgradeFrom receives null.
    /// </summary>
    PlayerSaveVersion UpgradeSaveVersion(int fromVerID,int toVerID){
		PlayerSaveVersion retVer = null;
		for (int now = fromVerID + 1; now <= toVerID; now++) {
			retVer = LoadOrCreatePlayerVersion (now,true);
			var savedVer = LoadOrCreatePlayerVersion (now - 1, false); //get from saved
			retVer.UpgradeFrom (savedVer);
		}
		return retVer;
	}

	/// <summary>
	/// create=true returns a constructor-only object without NewData; create=false deserializes the
	/// stored JSON and runs CheckForNewDataAdded. Unknown versions log an error and return null.
	/// </summary>
	PlayerSaveVersion LoadOrCreatePlayerVersion(int ver,bool create = false){
		if (ver == 1) {
			if (create) {
				return new PlayerSaveVersion1 ();
			} else {
                var loadedVer = JsonUtility.FromJson<PlayerSaveVersion1>(PlayerPrefs.GetString(containStr));
                // Fills values that the stored data may lack, e.g. a startSaleOffTime of 0 becomes
                // the current epoch seconds.
                loadedVer.CheckForNewDataAdded();
                return loadedVer;
			}
		}
		Debug.LogError (string.Format("version {0} is not recognized : ",ver));
		return null;
	}

	int GetCurrentVersionID(){
		return  PlayerPrefs.GetInt (headerStr, -1);
	}
	void SaveVersionID(int id){
		PlayerPrefs.SetInt (headerStr, id);
	}

	/// <summary>
	/// Only flags the save; the actual write waits for Update and the save interval.
	/// </summary>
	public void ScheduleSave(){
		save = true;
	}

	void Update(){
		elapsedTime += Time.deltaTime;
		// Example with an interval of 5 seconds: if 2 seconds have passed, the flag waits three
		// more; if 20 have passed with nothing pending, a newly scheduled save is written on the
		// next frame.
		if (save && elapsedTime >= CydaFen.Const.PlayerSaveInterval) {
			elapsedTime = 0f;
			Save ();
			save = false;
		}
	}

	void Save(){
		// JsonUtility writes the public fields of the runtime PlayerSaveVersion1 object.
		var json = JsonUtility.ToJson(lastestVersion);
		PlayerPrefs.SetString (containStr, json);
	}

	public int GetLastShareFBDay(){
		return (int)lastestVersion.GetField (CydaFen.SaveField.LastShareFBDay);
	}

	public void SetLastShareFBDay(int day){
		lastestVersion.SetField (CydaFen.SaveField.LastShareFBDay, day);
	}

	public ACValue GetShareFBCount(){
		// The 'as' cast yields null, rather than throwing, if the field holds no ACValue.
		return lastestVersion.GetField (CydaFen.SaveField.ShareFBCount) as ACValue;
	}

	public List<PlayerLevel> GetListPlayerLevels(){
		return lastestVersion.GetField (CydaFen.SaveField.List_PlayerLevels) as List<PlayerLevel>;
	}

	/// <summary>
	/// Linear search by levelID; null means the level has no record yet, which AdvanceNextLevel
	/// treats as a first win.
	/// </summary>
	public PlayerLevel GetPlayerLevel(int levelID){
		var listLevels = lastestVersion.GetField (CydaFen.SaveField.List_PlayerLevels) as List<PlayerLevel>;
		foreach(PlayerLevel lev in listLevels){
			if (lev.levelID == levelID) {
				return lev;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the first entry with the given id, or null when the weapon is not owned;
	/// AddNewWeapon relies on the null case.
	/// </summary>
	public WeaponSave GetWeaponSave(CydaFen.WeaponID weaponID){
		var listWp = (List<WeaponSave>)lastestVersion.GetField (CydaFen.SaveField.List_PlayerWeapons);
		foreach (var wp in listWp) {
			if (wp.id == weaponID) {
				return wp;
			}
		}
		return null;
	}

	/// <summary>
	/// An equipSlot of -1 counts as unequipped. The returned list is new, but its entries are the
	/// stored objects, so changing them changes the save.
	/// </summary>
	public List<WeaponSave> GetEquipedWeapons(){
		var listWp = (List<WeaponSave>)lastestVersion.GetField (CydaFen.SaveField.List_PlayerWeapons);
		var list = new List<WeaponSave> ();
		foreach (var wp in listWp) {
			if (wp.equipSlot != -1) {
				list.Add (wp);
			};
		}
		return list;
	}
		
	internal void SetLastSaleOffDay(int currentSaleOffDay)
	{
        lastestVersion.SetField(CydaFen.SaveField.Int_LastSaleDay, currentSaleOffDay);
	}

    internal void SetStartSaleOffTime(long time)
    {
        lastestVersion.SetField(CydaFen.SaveField.Long_StartSaleOffTime, time);
    }

	internal int GetLastSaleOffDay(){
        return (int)lastestVersion.GetField(CydaFen.SaveField.Int_LastSaleDay);
	}

	/// <summary>
	/// A value of -1 means read only; any other value is stored and then returned, e.g. 3600 stores
	/// 3600 and returns 3600. Because of this, -1 itself cannot be written through this method.
	/// </summary>
	public long GetSetNextSaleOffTime(long nextSec = -1)
	{
        if (nextSec != -1)
        {
            lastestVersion.SetField(CydaFen.SaveField.Long_NextSallOffSec, nextSec);
        }
        return (long)lastestVersion.GetField(CydaFen.SaveField.Long_NextSallOffSec);
	}

	/// <summary>
	/// Returns the first weapon whose equipSlot equals slot, or null when that slot is empty.
	/// </summary>
	public WeaponSave GetWeaponAtlSlot(int slot){
		var listWp = (List<WeaponSave>)lastestVersion.GetField (CydaFen.SaveField.List_PlayerWeapons);
		foreach (var wp in listWp) {
			if (wp.equipSlot == slot) {
				return wp;
			};
		}
		return null;
	}

	public ACValue GetGold(){
		return lastestVersion.GetField (CydaFen.SaveField.Coin) as ACValue;
	}

	/// <summary>
	/// Reads the coin count, adds value and writes it back: 10 coins plus AddGold(5) gives 15, and
	/// a negative value subtracts. No save is scheduled here.
	/// </summary>
	public void AddGold(int value){
		var coinVal = GetGold ();
		int coin = coinVal.GetSecureValue<int> (-1);
		coinVal.SetValue<int> (coin+value);
	}

	public WeaponSave AddNewWeapon(CydaFen.WeaponID id){
		
		var cfg = Config.GetWeaponCfg (id);
		var listWp = lastestVersion.GetField (CydaFen.SaveField.List_PlayerWeapons) as List<WeaponSave>;
		// The new record is made before the ownership check: if the weapon is already owned, the
		// list is unchanged and the caller receives this unlisted object, not the stored entry. A
		// new weapon gets a full magazine from config, 100 total bullets and no slot.
		var newWeaponSave = WeaponSave.Create (id, cfg.techData.magazineSize, 100, -1);
		if (GetWeaponSave (id) == null) {
			listWp.Add (newWeaponSave);
		}
		return newWeaponSave;
	}

	public ACValue GetWatchedVidCount(){
		return lastestVersion.GetField (CydaFen.SaveField.WatchedVidCount) as ACValue;
	}

	/// <summary>
	/// Returns the index of the first tier whose requirement exceeds the watched count, or the last
	/// index at or above the final requirement. With requirements 1, 3, 5: count 0 gives 0, count 2
	/// gives 1, count 4 finds no tier in the loop and keeps 2, count 5 returns 2 directly.
	/// </summary>
	public int GetWatchWidLevIdx(){
		var listCfg = Config.GetListWatchedVidCfg ();
		var watchVidCount = GetWatchedVidCount ().GetUnsecureValue<int> ();

		// Needs at least one config entry; with zero, the index -1 throws.
		var lastLevelWatch = listCfg[listCfg.Count-1].require.GetSecureValue<int>(-1);
		//lastlevel
		if (watchVidCount >= lastLevelWatch) {
			return listCfg.Count - 1;
		}

		//find index in list
		int retIdx = listCfg.Count - 1;
		for (int i=0;i<listCfg.Count-1;i++) {
		
			if (watchVidCount < listCfg [i].require.GetSecureValue<int> (-1)) {
				retIdx = i;
				break;
			}
		}
		return retIdx;
	}

	public int GetRewardWatchVidValue(){
		int idx = GetWatchWidLevIdx ();
		// The reward of the tier chosen by GetWatchWidLevIdx.
		return Config.GetListWatchedVidCfg () [idx].reward.GetSecureValue<int> (-1);
	}

	/// <summary>
	/// Only a first win adds a record and schedules a save; later wins of the same level leave the
	/// stored stars unchanged.
	/// </summary>
	public void AdvanceNextLevel(int winLevelID,int stars){
		var listLevels = lastestVersion.GetField (CydaFen.SaveField.List_PlayerLevels) as List<PlayerLevel>;
		bool needSave = (GetPlayerLevel (winLevelID) == null);
		if (needSave) {
			//get stars if level win first time
			PlayerLevel newLevel = new PlayerLevel ();
			newLevel.levelID = winLevelID;
			newLevel.stars = stars;
			listLevels.Add (newLevel);
			ScheduleSave ();
		}
	}

	public void SetIsSoundOn(bool isOn){
		lastestVersion.SetField (CydaFen.SaveField.IsSoundOn, isOn);
	}
		
	public void SetIsMusicOn(bool isOn){
		lastestVersion.SetField (CydaFen.SaveField.IsMusicOn, isOn);
	}

	public void SetSensitive(float normValue){
		lastestVersion.SetField (CydaFen.SaveField.Sensitive, normValue);
	}
	internal float GetSensitive()
	{
		return (float)lastestVersion.GetField(CydaFen.SaveField.Sensitive);
	}

	internal bool GetIsSoundOn()
	{
		return (bool)lastestVersion.GetField(CydaFen.SaveField.IsSoundOn);
	}

	internal bool GetIsMusicOn()
	{
		return (bool)lastestVersion.GetField(CydaFen.SaveField.IsMusicOn);
	}

	public int GetBeginPlaySec()
	{
		return (int)lastestVersion.GetField(CydaFen.SaveField.FirstTimePlaySec);
	}

	/// <summary>
	/// Same -1 convention as GetSetNextSaleOffTime: -1 reads, any other value is stored and
	/// returned.
	/// </summary>
	public int GetSetLastDayOpenDialogDaily(int val = -1)
	{
		if (val != -1) {
			lastestVersion.SetField (CydaFen.SaveField.Int_LastDayOpenDialogDaily, val);
		}
		return (int)lastestVersion.GetField(CydaFen.SaveField.Int_LastDayOpenDialogDaily);
	}
	public int GetDailyPlayStreak(){
		return (int)lastestVersion.GetField(CydaFen.SaveField.Int_DailyPlayStreak);
	}
	public void SetDailyPlayStreak(int val){
		lastestVersion.SetField (CydaFen.SaveField.Int_DailyPlayStreak, val);
	}

	public int GetLastDayPlayDaily(){
		return (int)lastestVersion.GetField(CydaFen.SaveField.Int_LastDayPlayDaily);
	}

	public void SetLastDayPlayDaily(int val){
		lastestVersion.SetField (CydaFen.SaveField.Int_LastDayPlayDaily, val);
	}

	public List<bool> GetListDailyTargetArchieveStat(){
		return (List<bool>)lastestVersion.GetField (CydaFen.SaveField.List_DailyTargetArchieveStat);
	}

	/// <summary>
	/// Unlike the other combined accessors, a write returns -1 instead of the stored value.
	/// </summary>
	public int GetSetDailyRotatingWpIdx(int val = -1){
		if (val != -1) {
			lastestVersion.SetField (CydaFen.SaveField.Int_DailyRotatingWpIdx, val);
		} else {
			return (int)lastestVersion.GetField (CydaFen.SaveField.Int_DailyRotatingWpIdx);
		}

		return -1;
	}

	public long GetSetNextAdAvailableSec(long val = -1){
		if (val != -1) {
			lastestVersion.SetField (CydaFen.SaveField.Long_NextAdAvailable, val);
		} 
		return (long)lastestVersion.GetField(CydaFen.SaveField.Long_NextAdAvailable);
	}

	/// <summary>
	/// The int stands for a bool: -1 reads only, 1 stores true and any other value stores false,
	/// e.g. 0 stores and returns false.
	/// </summary>
	public bool GetSetFirstTimeCharge(int boolFirstTime = -1){
		if (boolFirstTime != -1) {
			var val = (boolFirstTime == 1);
			lastestVersion.SetField (CydaFen.SaveField.Bool_IsFirstTimeCharge, val);
		} 
		return (bool)lastestVersion.GetField(CydaFen.SaveField.Bool_IsFirstTimeCharge);
	}
}

#region save game
/// <summary>
/// Contract for one save format: each version class maps SaveField keys to its own fields and can
/// build defaults or upgrade from the previous format.
/// </summary>
public abstract class PlayerSaveVersion{
	public abstract void NewData ();
	public abstract void UpgradeFrom (PlayerSaveVersion preVer);

	public abstract object GetField (CydaFen.SaveField fieldName);
	public abstract void SetField (CydaFen.SaveField field,object value);

	//general schedule that call every init game, to check for newly added data that doesnt exist in load version
	public abstract void CheckForNewDataAdded ();
}

/// <summary>
/// Serializable so JsonUtility can write and read its public fields as the stored JSON.
/// </summary>
[System.Serializable]
public class PlayerSaveVersion1:PlayerSaveVersion{

	public List<WeaponSave> listPlayerWeapons;
	public List<PlayerLevel> listPlayerLevel;

	public ACValue coin;
	public ACValue watchedVidCount;

	public ACValue shareFBCount;
	public int lastShareFBDay;

	public float sensitive;
	public bool isSoundOn;
	public bool isMusicOn;
	public int firstTimePlaySec;
    public long startSaleOffTime;
	public int lastSaleDay;
	public long nextSaleOffSec;


	public long nextAdAvailableSec;

	public int lastDayOpenDialogDaily;
	public int dailyRotatingWpIdx;

	public List<bool> listDailyTargetArchieve;
	public int dailyPlayStreak;
	public int lastPlayDailyDay;

	public bool isFirstTimeCharge;

	/// <summary>
	/// -1 marks day and time values that are not set yet; CheckForNewDataAdded and the combined
	/// accessors rely on these sentinels.
	/// </summary>
	public PlayerSaveVersion1():base(){
		lastSaleDay = -1;
		nextSaleOffSec = -1;
		nextAdAvailableSec = -1;
		lastDayOpenDialogDaily = -1;
		listDailyTargetArchieve = new List<bool>() { false, false, false };
		lastPlayDailyDay = -1;
		isFirstTimeCharge = true;
	}

	/// <summary>
	/// Value fields come back boxed; an unlisted field returns null, and unboxing that null at a
	/// call site such as (int) throws.
	/// </summary>
	public override object GetField(CydaFen.SaveField field)
	{
        switch (field)
        {
            case CydaFen.SaveField.List_PlayerWeapons:
                return this.listPlayerWeapons;
            case CydaFen.SaveField.Coin:
                return this.coin;
            case CydaFen.SaveField.List_PlayerLevels:
                return this.listPlayerLevel;
            case CydaFen.SaveField.WatchedVidCount:
                return this.watchedVidCount;
            case CydaFen.SaveField.IsSoundOn:
                return this.isSoundOn;
            case CydaFen.SaveField.IsMusicOn:
                return this.isMusicOn;
            case CydaFen.SaveField.Sensitive:
                return this.sensitive;
            case CydaFen.SaveField.FirstTimePlaySec:
                return this.firstTimePlaySec;
            case CydaFen.SaveField.ShareFBCount:
                return this.shareFBCount;
            case CydaFen.SaveField.LastShareFBDay:
                return this.lastShareFBDay;
            case CydaFen.SaveField.Long_StartSaleOffTime:
                return this.startSaleOffTime;
            case CydaFen.SaveField.Int_LastSaleDay:
                return this.lastSaleDay;
            case CydaFen.SaveField.Int_DailyPlayStreak:
                return this.dailyPlayStreak;
            case CydaFen.SaveField.Int_LastDayPlayDaily:
                return this.lastPlayDailyDay;
            case CydaFen.SaveField.List_DailyTargetArchieveStat:
                return this.listDailyTargetArchieve;
            case CydaFen.SaveField.Int_DailyRotatingWpIdx:
                return this.dailyRotatingWpIdx;
            case CydaFen.SaveField.Int_LastDayOpenDialogDaily:
                return this.lastDayOpenDialogDaily;
            case CydaFen.SaveField.Long_NextAdAvailable:
                return this.nextAdAvailableSec;
            case CydaFen.SaveField.Long_NextSallOffSec:
                return this.nextSaleOffSec;
            case CydaFen.SaveField.Bool_IsFirstTimeCharge:
                return this.isFirstTimeCharge;
        }
		return null;
	}

	/// <summary>
	/// Only scalar fields can be set; lists and ACValue fields are changed through the references
	/// GetField returns, and unlisted fields are ignored. The boxed value must have the exact field
	/// type: passing the int 1 for Sensitive throws on the float cast.
	/// </summary>
	public override void SetField (CydaFen.SaveField field, object value)
	{

        if (field == CydaFen.SaveField.IsSoundOn)
        {
            this.isSoundOn = (bool)value;
        }
        else if (field == CydaFen.SaveField.IsMusicOn)
        {
            this.isMusicOn = (bool)value;
        }
        else if (field == CydaFen.SaveField.Sensitive)
        {
            this.sensitive = (float)value;
        }
        else if (field == CydaFen.SaveField.FirstTimePlaySec)
        {
            this.firstTimePlaySec = (int)value;
        }
        else if (field == CydaFen.SaveField.LastShareFBDay)
        {
            this.lastShareFBDay = (int)value;
        }
        else if (field == CydaFen.SaveField.Long_StartSaleOffTime)
        {
            this.startSaleOffTime = (long)value;
        }
        else if (field == CydaFen.SaveField.Int_LastSaleDay)
        {
            this.lastSaleDay = (int)value;
        }
        else if (field == CydaFen.SaveField.Int_DailyPlayStreak)
        {
            this.dailyPlayStreak = (int)value;
        }
        else if (field == CydaFen.SaveField.Int_LastDayPlayDaily)
        {
            this.lastPlayDailyDay = (int)value;
        }
        else if (field == CydaFen.SaveField.Int_DailyRotatingWpIdx)
        {
            this.dailyRotatingWpIdx = (int)value;
        }
        else if (field == CydaFen.SaveField.Int_LastDayOpenDialogDaily)
        {
            this.lastDayOpenDialogDaily = (int)value;
        }
        else if (field == CydaFen.SaveField.Long_NextAdAvailable)
        {
            this.nextAdAvailableSec = (long)value;
        }
        else if (field == CydaFen.SaveField.Long_NextSallOffSec)
        {
            this.nextSaleOffSec = (long)value;
        }
        else if (field == CydaFen.SaveField.Bool_IsFirstTimeCharge)
        {
            this.isFirstTimeCharge = (bool)value;
        }
    }

	/// <summary>
	/// Starting values: 10 coins and an M9 with 7 rounds in the magazine, 2000 in total, in slot 1;
	/// CheckForNewDataAdded then stamps the sale start time and day.
	/// </summary>
	public override void NewData(){
		coin = ACValue.Create (10);
		watchedVidCount = ACValue.Create (0);
		shareFBCount = ACValue.Create (0);
		sensitive = 0.5f;
		isSoundOn = true;
		isMusicOn = true;
		listPlayerLevel = new List<PlayerLevel> ();
		listPlayerWeapons = new List<WeaponSave>(){(WeaponSave.Create (CydaFen.WeaponID.M9,7,2000,1))};
		firstTimePlaySec = Utils.GetSecondSineEpoch ();
		CheckForNewDataAdded ();
	}

	/// <summary>
	/// Version 1 is the first format, so there is nothing to copy.
	/// </summary>
	public override void UpgradeFrom (PlayerSaveVersion preVer)
	{
	
	}

	/// <summary>
	/// 0 and -1 act as unset markers: startSaleOffTime 0 becomes the current epoch seconds and
	/// lastSaleDay -1 becomes today's day of the year.
	/// </summary>
	public override void CheckForNewDataAdded ()
	{
		if (this.startSaleOffTime == 0) {
			this.startSaleOffTime = Utils.GetSecondSineEpoch ();
		}

		if (lastSaleDay == -1) {
			lastSaleDay = Utils.GetCurrentDayOfYear ();
		}
	}
}

/// <summary>
/// Per-weapon save record; the private constructor leaves Create as the only way to build one
/// outside the class.
/// </summary>
[System.Serializable]
public class WeaponSave{
	public CydaFen.WeaponID id;

	public ACValue bulletInMagazine;
	public ACValue bulletTotal;

	public ACValue upgradeStar;

	public int equipSlot = -1; //-1 nothing , 0 = primary , 1 = secondary , 2 = throwable

	private WeaponSave(){
	}

	/// <summary>
	/// Counts are wrapped in ACValue and upgradeStar starts at 0.
	/// </summary>
	public static WeaponSave Create(CydaFen.WeaponID id,int initBulletInMag,int bulletTotal,int equipSlot = -1){
		var wpSave = new WeaponSave ();
		wpSave.id = id;
		wpSave.bulletInMagazine = ACValue.Create <int>(initBulletInMag);
		wpSave.bulletTotal = ACValue.Create <int>(bulletTotal);
		wpSave.upgradeStar = ACValue.Create <int>(0);
		wpSave.equipSlot = equipSlot;
		return wpSave;
	}
};

#endregion
