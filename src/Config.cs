/*
 * Builds the game's static tables for levels, per-level spawn lists, weapons, zombies, in-app
 * packs, video and share rewards and sale packs, and serves them through getters and first-match
 * linear lookups. InitCfg must run before any getter. Until then the fields declared without an
 * initializer stay null, so their getters return null and lookups over them throw. The call order
 * inside InitCfg matters because later steps read what earlier ones built. Getters hand out the
 * stored lists and objects themselves, so a caller's edit is seen by every later reader.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public class Config {
	/// <summary>
	/// Created empty at declaration and only appended to by InitWeaponCfg, so a second InitCfg call
	/// adds a second set of weapons; GetWeaponCfg still returns the first match, but
	/// GetListWeaponCfg would list both sets.
	/// </summary>
	private static List<WeaponCfg> listWeaponCfg = new List<WeaponCfg>();
	/// <summary>
	/// Same pattern as listWeaponCfg: filled only by InitZombieCfg appending, and GetZombieCfg
	/// returns the first entry with a matching ID.
	/// </summary>
	private static List<ZombieCfg> listZombieCfg = new List<ZombieCfg>();
	private static List<LevelCfg> listLevelCfg;
    private static List<LevelData> listLevelData;
	private static List<InAppCfg> listInAppCfg;
	private static List<WatchVidCfg> listWatchVidLev;
	private static List<Vector2AC> listShareFBCfg;
    private static List<LevelSpawnData> listLevelSpawnData;

	/// <summary>
	/// Prefix joined to every weapon sound name, giving strings such as "Sounds/Glock_Fire".
	/// </summary>
	private static string pre_SoundPath = "Sounds/";

    /// <summary>
    /// Bounds for the per-level zombie count in InitSpawnCfg, which computes minZ + (levelID /
    /// MAX_LEVEL) * (maxZ - minZ) and truncates it. The last level gets exactly 20, and earlier
    /// levels get proportionally fewer, down to just above 2.
    /// </summary>
    private static int minZ = 2;
    private static int maxZ = 20;
    /// <summary>
    /// Order in which InitSpawnCfg hands zombie types to a level's groups, always starting from the
    /// front. A level with three groups gets Jill, Butcher and Yakuza. The count of six is also the
    /// upper clamp on groups per level.
    /// </summary>
    private static List<CydaFen.ZombieID> listZAppear = new List<CydaFen.ZombieID>
    {
        CydaFen.ZombieID.Jill,
        CydaFen.ZombieID.Butcher,
        CydaFen.ZombieID.Yakuza,
        CydaFen.ZombieID.Witcher,
        CydaFen.ZombieID.Cop,
        CydaFen.ZombieID.Parasite
    };
    /// <summary>
    /// This and the other public static values below are not readonly, so any code can change them
    /// at runtime for every reader.
    /// </summary>
    public static int maxPlayerHP = 100;
    public static long SALE_OFF_SECONDS = 7200; // 2 hours
    /// <summary>
    /// Stays null until InitSaleOffCfg runs inside InitCfg.
    /// </summary>
    public static Dictionary<CydaFen.WeaponID, string> dicSaleOffInfo;
    /// <summary>
    /// Lists the same three weapons that serve as keys of dicDailyTarget and dicSaleOffInfo.
    /// </summary>
    public static List<CydaFen.WeaponID> listDailyWeaponID = new List<CydaFen.WeaponID>
    {
        CydaFen.WeaponID.MiniGun,
        CydaFen.WeaponID.FlameThrower,
        CydaFen.WeaponID.RPG
    };

    //===================================================
    // CONFIG ZOMBIE'S STATS
    //===================================================
    public static float HP_INCREASE_PERZ = 0.1f;// HP of zombie will increase every their appear
    public static float SPAWN_SPEED_INCREASE_STEP = 0.1f;
    public static int SPAWN_PACK_SIZE_BEFORE_INCREASE_INTERVAL = 5;
    public static float START_SPAWN_SPEED_SEC = 5f;
    public static float TIME_TO_SPAWN_ALL_OFF_Z = 60f;

    //===================================================================
    // CONFIG DAILY PLAY FOR 7 DAYS
    //===================================================================
    public static ACValue DAILY_PLAY_REWARD = ACValue.Create(300);
    public static ACValue DAILY_MAX_STREAK = ACValue.Create(6);
    /// <summary>
    /// Each weapon maps to three ACValue pairs in rising order. The second values are 100, 250 and
    /// 400 for every weapon. The first values differ per weapon, for example 5/10/15 for MiniGun
    /// and 35/60/100 for RPG.
    /// </summary>
    public static Dictionary<CydaFen.WeaponID, List<Vector2AC>> dicDailyTarget = new Dictionary<CydaFen.WeaponID, List<Vector2AC>>
    {
        {
            CydaFen.WeaponID.MiniGun,
            new List<Vector2AC>
            {
                new Vector2AC(ACValue.Create(5), ACValue.Create(100)),
                new Vector2AC(ACValue.Create(10), ACValue.Create(250)),
                new Vector2AC(ACValue.Create(15), ACValue.Create(400))
             }
        },
        {
            CydaFen.WeaponID.FlameThrower,
            new List<Vector2AC>
            {
                new Vector2AC(ACValue.Create(5), ACValue.Create(100)),
                new Vector2AC(ACValue.Create(10), ACValue.Create(250)),
                new Vector2AC(ACValue.Create(20), ACValue.Create(400))
            }
        },
        {
            CydaFen.WeaponID.RPG,
            new List<Vector2AC>
            {
                new Vector2AC(ACValue.Create(35), ACValue.Create(100)),
                new Vector2AC(ACValue.Create(60), ACValue.Create(250)),
                new Vector2AC(ACValue.Create(100), ACValue.Create(400))
            }
        }
    };

    /// <summary>
    /// Next seconds to check show ad when adaptive pricing ext is on
    /// </summary>
    public static long NEXT_SEC_TO_NEXT_AD = 120;

    //===========================================================
    // INIT CONFIG
    //===========================================================
    public static void InitCfg()
	{
		// InitLevelCfg must come before InitLevelData, which fetches each level's description
		// through GetLevelCfg; with listLevelCfg still null, that lookup's foreach would throw.
		InitLevelCfg();
        InitLevelData();
        // InitSpawnCfg must follow InitLevelData, because its level 1 override writes hpMul into
        // the LevelData returned by GetLevelData.
        InitSpawnCfg();
		// None of the remaining initializers reads a list built by the steps above.
		InitWeaponCfg();
		InitZombieCfg();
		InitInAppCfg();
		InitWatchVidCfg();
		InitShareFBCfg();
        InitSaleOffCfg();
    }

    /// <summary>
    /// Builds the weapon-to-pack map in a local dictionary and publishes it with one assignment,
    /// replacing any earlier map. MiniGun and FlameThrower share one pack constant. Dictionary.Add
    /// would throw if a weapon key were repeated.
    /// </summary>
    private static void InitSaleOffCfg()
    {
        Dictionary<CydaFen.WeaponID, string> dicPack = new Dictionary<CydaFen.WeaponID, string>();
        dicPack.Add(CydaFen.WeaponID.MiniGun, CydaFen.Const.SALEOFF_5DOLLAR);
        dicPack.Add(CydaFen.WeaponID.FlameThrower, CydaFen.Const.SALEOFF_5DOLLAR);
        dicPack.Add(CydaFen.WeaponID.RPG, CydaFen.Const.SALEOFF_10DOLLAR);

        dicSaleOffInfo = dicPack;
    }

	/// <summary>
	/// Returns the stored list itself, or null before InitCfg.
	/// </summary>
	public static List<WatchVidCfg> GetListWatchedVidCfg()
	{
		return listWatchVidLev;
	}
	
	public static List<InAppCfg> GetListInAppCfg()
	{
		return listInAppCfg;
	}

	/// <summary>
	/// Scans in insertion order and returns the first entry whose storeProductID equals id under
	/// C#'s ordinal, case-sensitive string equality. Returns null when nothing matches, and throws
	/// if InitCfg has not yet created the list.
	/// </summary>
	internal static InAppCfg GetInAppCfg(string id)
	{
		foreach(var cfg in listInAppCfg){
			if(cfg.storeProductID == id){
				return cfg;
			}
		}
		return null;

	}

	/// <summary>
	/// The returned list is the one GetWeaponCfg searches, so adding or removing entries through it
	/// changes later lookups.
	/// </summary>
	public static List<WeaponCfg> GetListWeaponCfg()
	{
		return listWeaponCfg;
	}
    public static List<LevelData> GetListLevelData() {
        return listLevelData;
    }

    /// <summary>
    /// First match by level name, or null when absent. InitLevelData dereferences the result
    /// without a check, so every name it uses needs an entry in InitLevelCfg.
    /// </summary>
    public static LevelCfg GetLevelCfg(CydaFen.LevelName levelName) {
		foreach(var item in listLevelCfg){
			if(item.levelName == levelName){
				return item;
			}
		}
		return null;
	}
	
	/// <summary>
	/// First weapon whose weaponID matches, or null; before InitCfg the list is empty, so this
	/// returns null rather than throwing.
	/// </summary>
	public static WeaponCfg GetWeaponCfg(CydaFen.WeaponID wID) {
		foreach(var item in listWeaponCfg){
			if(item.weaponID == wID){
				return item;
			}
		}
		return null;
	}
	
    /// <summary>
    /// First zombie entry whose ID matches, or null when that type was never added in
    /// InitZombieCfg.
    /// </summary>
    public static ZombieCfg GetZombieCfg(CydaFen.ZombieID zombieID)
    {
		foreach(var item in listZombieCfg){
			if(item.ID == zombieID){
				return item;
			}
		}
		return null;
	}

    /// <summary>
    /// Finds the entry for a 1-based level number. With clone false the caller gets the shared
    /// instance, which is what lets OverrideLevelData edit the stored spawn list. With clone true
    /// it returns item.Clone() cast with as, which yields null if Clone returns another type.
    /// </summary>
    public static LevelSpawnData GetLevelSpawnData(int level, bool clone = false)
    {
        foreach (var item in listLevelSpawnData)
        {
            if (item.levelID == level)
            {
                return clone ? (item.Clone() as LevelSpawnData) : item;
            }
        }
        return null;
    }

    #region LevelData
    private static void InitLevelData() {
        // The order of this list, not the order of InitLevelCfg, decides which name each level
        // receives.
        List<CydaFen.LevelName> listLevelName = new List<CydaFen.LevelName>()
        {
            CydaFen.LevelName.City_Act_1,
            CydaFen.LevelName.Hospital_Act_1,
            CydaFen.LevelName.Hospital_Act_2,
            CydaFen.LevelName.Library_Act_1
        };
        listLevelData = new List<LevelData>();
        // Builds one LevelData per level; i is 0-based, so levelID runs from 1 to MAX_LEVEL,
        // matching the IDs InitSpawnCfg uses.
        for (int i = 0; i < CydaFen.Const.MAX_LEVEL; i++)
        {
            int currLevelID = i + 1;
            LevelData lvD = new LevelData();
            lvD.levelID = currLevelID;
            // The index Utils.GetWrapIndex returns must lie between 0 and 3, or the list indexer
            // on the next line throws.
            int wrapIndex = Utils.GetWrapIndex(i, listLevelName.Count);
            lvD.levelName = listLevelName[wrapIndex];
            // GetLevelCfg returns null for a name without a LevelCfg, and reading description
            // would then throw; all four names above have one.
            lvD.desc = Config.GetLevelCfg(lvD.levelName).description;

            listLevelData.Add(lvD);
        }
    }

    /// <summary>
    /// First LevelData with the given ID, or null. The OverrideLevelData(int, float) overload uses
    /// the result without a null check.
    /// </summary>
    internal static LevelData GetLevelData(int levelID) {
        foreach(var item in listLevelData) {
            if(item.levelID == levelID) {
                return item;
            }
        }
        return null;
    }
    #endregion

    #region ZombieCfg
    /// <summary>
    /// Adds one entry per type in listZAppear. HP rises from 100 for Jill to 400 for Parasite. dmg
    /// is 10 for Jill, Witcher, Butcher and Yakuza and 20 for Cop and Parasite. Only Jill and
    /// Witcher set averageMoveSpeed; the other four keep whatever the ZombieCfg constructor leaves.
    /// </summary>
    private static void InitZombieCfg() {
        ZombieCfg Jill = new ZombieCfg(CydaFen.ZombieID.Jill);
        Jill.HP = 100;
        Jill.dmg = 10;
        Jill.averageMoveSpeed = 3.279f;
        listZombieCfg.Add(Jill);

        ZombieCfg Witcher = new ZombieCfg(CydaFen.ZombieID.Witcher);
        Witcher.HP = 110;
        Witcher.dmg = 10;
        Witcher.averageMoveSpeed = 3.279f;
        listZombieCfg.Add(Witcher);

        ZombieCfg Butcher = new ZombieCfg(CydaFen.ZombieID.Butcher);
        Butcher.HP = 120;
        Butcher.dmg = 10;
        listZombieCfg.Add(Butcher);

        ZombieCfg Yakuza = new ZombieCfg(CydaFen.ZombieID.Yakuza);
        Yakuza.HP = 150;
        Yakuza.dmg = 10;
        listZombieCfg.Add(Yakuza);

        ZombieCfg Cop = new ZombieCfg(CydaFen.ZombieID.Cop);
        Cop.HP = 200;
        Cop.dmg = 20;
        listZombieCfg.Add(Cop);

        ZombieCfg Parasite = new ZombieCfg(CydaFen.ZombieID.Parasite);
        Parasite.HP = 400;
        Parasite.dmg = 20;
        listZombieCfg.Add(Parasite);
    }
    #endregion

	#region LevelCfg
	/// <summary>
	/// Builds the list locally and publishes it with one assignment, so GetLevelCfg never sees a
	/// half-filled list. Entry order is irrelevant because lookups go by name.
	/// </summary>
	private static void InitLevelCfg()
	{
        
        List<LevelCfg> listLvCfgTmp = new List<LevelCfg>();
		
		listLvCfgTmp.Add(new LevelCfg(CydaFen.LevelName.City_Act_1,
			"Your mission to support the military respond to a zombie apocalypse. This is the last line of defense. The last chace."));

		listLvCfgTmp.Add(new LevelCfg(CydaFen.LevelName.Hospital_Act_1,
			"Your target is to rescue the scientist name Jonathan lost in the hospital."));
		
		listLvCfgTmp.Add(new LevelCfg(CydaFen.LevelName.Library_Act_1,
			"Try to get out of the National Library. Stay alive!"));

        listLvCfgTmp.Add(new LevelCfg(CydaFen.LevelName.Hospital_Act_2,
            "Retrieve the blood sample for the scientist from the morgue."));

        listLevelCfg = listLvCfgTmp;
	}
	#endregion
	
	#region WeaponCfg
	/// <summary>
	/// Appends ten weapons whose buyPrice climbs from 0 (M9) to 3900 (RPG). Each weapon has three
	/// WeaponUpgradeData steps, and the last argument grows with each step, for example 10, 20, 30
	/// for M9. Fields a weapon does not assign keep WeaponCfg's defaults: M9, MP5, M16 and AK47
	/// never set handlerID.
	/// </summary>
	private static void InitWeaponCfg()
	{
		// M9
		WeaponCfg M9Cfg = new WeaponCfg();
		M9Cfg.weaponID = CydaFen.WeaponID.M9;
		M9Cfg.description = @"Standard handgun. A .45 caliber combat pistol with a magazine capacity of 7 rounds.";
		// Prices are set through SetValue on objects the new WeaponCfg already holds, rather than
		// by assigning new ones.
		M9Cfg.buyPrice.SetValue(0);
        M9Cfg.ammoPrice.SetValue(7);
        WeaponTechData techDat = new WeaponTechData(8, 1f, 7, 0.3f, 1f, 0.33f);
		M9Cfg.techData = techDat;
		M9Cfg.listUpgradeData = new List<WeaponUpgradeData> {
			new WeaponUpgradeData(10f, 10f, 10f, 15f, 10),
			new WeaponUpgradeData(20f, 10f, 10f, 15f, 20),
			new WeaponUpgradeData(30f, 10f, 10f, 15f, 30),
		};
		// These percent values are on a 0–100 scale (for example 82 for eventHidePercent), while
		// the AnimLen fields hold plain lengths such as 0.333.
		M9Cfg.eventShootPercent = 3.0f;
		M9Cfg.eventHidePercent = 82f;
		M9Cfg.ejectClipPercent = 14f;
		M9Cfg.injectClipPercent = 45f;
		M9Cfg.loadUpPerc = 60f ;
		M9Cfg.loadUpOnShowPerc = 33.6f;
		M9Cfg.shootAnimLen = 0.333f;
		M9Cfg.hideAnimLen = 0.333f;
		M9Cfg.reloadAnimLen = 3.333f;
		M9Cfg.showAnimLen = 1.333f;
		
		M9Cfg.shootSoundPath = pre_SoundPath + "Glock_Fire";
		M9Cfg.ejectClipSoundPath = pre_SoundPath + "Glock_EjectClip";
		M9Cfg.injectClipSoundPath = pre_SoundPath + "Glock_InjectClip";
		M9Cfg.deployClipSoundPath = pre_SoundPath + "Glock_Deploy";

		listWeaponCfg.Add(M9Cfg);

		// MP5
		WeaponCfg MP5Cfg = new WeaponCfg();
		MP5Cfg.weaponID = CydaFen.WeaponID.MP5;
		MP5Cfg.description = @"This is known as a good all-around submachine gun. Lightweight with an accurate sight and 30-round magazine capacity.";		
		WeaponTechData techDat1 = new WeaponTechData(4, 2f, 30, 0.6f, 2f, 0.16f);
		MP5Cfg.techData = techDat1;
		MP5Cfg.buyPrice.SetValue(50);
        MP5Cfg.ammoPrice.SetValue(30);

		MP5Cfg.listUpgradeData = new List<WeaponUpgradeData> {
			new WeaponUpgradeData(10f, 10f, 10f, 15f, 40),
			new WeaponUpgradeData(10f, 10f, 10f, 15f, 50),
			new WeaponUpgradeData(10f, 10f, 10f, 15f, 60),
		};
		
		MP5Cfg.eventShootPercent = 3.0f;
		MP5Cfg.eventHidePercent = 82f;		
		MP5Cfg.ejectClipPercent = 12f;
		MP5Cfg.injectClipPercent = 50f;
		MP5Cfg.loadUpPerc = 82f;
		MP5Cfg.loadUpOnShowPerc = 56f;
		MP5Cfg.shootAnimLen = 0.333f;
		MP5Cfg.hideAnimLen = 0.333f;
		MP5Cfg.reloadAnimLen = 3.333f;
		MP5Cfg.showAnimLen = 1.333f;
		
		MP5Cfg.shootSoundPath = pre_SoundPath + "MP5_Fire";
		MP5Cfg.ejectClipSoundPath = pre_SoundPath + "MP5_EjectClip";
		MP5Cfg.injectClipSoundPath = pre_SoundPath + "MP5_InjectClip";
		MP5Cfg.deployClipSoundPath = pre_SoundPath + "MP5_Deploy";

		listWeaponCfg.Add(MP5Cfg);

        // Benelli
        WeaponCfg BenelliCfg = new WeaponCfg();
        BenelliCfg.weaponID = CydaFen.WeaponID.Benelli;
        BenelliCfg.description = @"Standard shotgun ideal for short-range combat. A high-projectile spread makes up for its lower accuracy at long range.";
        // The only weapon with the Shotgun handler. Its reload uses listReloadEventPercent instead
        // of eject and inject percents, and it sets loadUpAfterShootPerc, which no other weapon
        // sets.
        BenelliCfg.handlerID = CydaFen.WeaponHandlerID.Shotgun;
        BenelliCfg.buyPrice.SetValue(190);
        BenelliCfg.ammoPrice.SetValue(10);
        WeaponTechData techDat2 = new WeaponTechData(34, 1f, 7, 0.5f, 4.5f, 0.9f);
        techDat2.bulletFireUntilMaxAngle = 1;
        techDat2.pushForceMag = 350f;
        techDat2.shootRayPerRound = 5;
        BenelliCfg.techData = techDat2;
        BenelliCfg.listUpgradeData = new List<WeaponUpgradeData> {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 80),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 90),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 155),
        };
        BenelliCfg.eventShootPercent = 3.0f;
        BenelliCfg.shootAnimLen = 0.8333f;
        BenelliCfg.loadUpAfterShootPerc = 34.0f;
        BenelliCfg.loadUpOnShowPerc = 24.8f;
        BenelliCfg.showAnimLen = 1.167f;        
        BenelliCfg.eventHidePercent = 82f;
		BenelliCfg.hideAnimLen = 0.333f;				
		// Five ascending points within the reload. Benelli leaves ejectClipPercent,
		// injectClipPercent and ejectClipSoundPath unset.
		BenelliCfg.listReloadEventPercent = new List<float> {
			8f,
			28.4f,
			48.5f,
			67.9f,		
			88.9f
		};
		BenelliCfg.reloadAnimLen = 3.333f;

        BenelliCfg.shootSoundPath = pre_SoundPath + "Shotgun_Shoot";
        BenelliCfg.injectClipSoundPath = pre_SoundPath + "Shotgun_Reload_1";
        BenelliCfg.deployClipSoundPath = pre_SoundPath + "Shotgun_Deploy";

        listWeaponCfg.Add(BenelliCfg);

        // Revolver
        WeaponCfg RevolverCfg = new WeaponCfg();
        RevolverCfg.weaponID = CydaFen.WeaponID.Revolver;
        RevolverCfg.description = @"A handgun with enough stopping power to drop a crazed rhino, and heavy enough to beat it to death if you're out of ammo.";
        RevolverCfg.handlerID = CydaFen.WeaponHandlerID.Generic;
        RevolverCfg.buyPrice.SetValue(325);
        RevolverCfg.ammoPrice.SetValue(12);
        WeaponTechData techDat3 = new WeaponTechData(22, 2f, 6, 0.5f, 2f, 0.25f);
        techDat3.bulletFireUntilMaxAngle = 5;
        techDat3.pierceCount = 2;        
        RevolverCfg.techData = techDat3;
        RevolverCfg.listUpgradeData = new List<WeaponUpgradeData> {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 150),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 230),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 315),
        };

        RevolverCfg.eventShootPercent = 5f;
        // 3f/6 evaluates to 0.5 and 6f/6 to 1.0. The float literal keeps the division in floating
        // point, whereas 3/6 would be integer 0.
        RevolverCfg.shootAnimLen = 3f/6;
        RevolverCfg.loadUpOnShowPerc = 48.0f;
        RevolverCfg.showAnimLen = 6f/6;
        RevolverCfg.eventHidePercent = 82f;
        RevolverCfg.hideAnimLen = 0.333f;
        RevolverCfg.ejectClipPercent = 14f;
        RevolverCfg.injectClipPercent = 66.3f;
        RevolverCfg.loadUpPerc = 80.7f;
        RevolverCfg.reloadAnimLen = 2.333f;

        RevolverCfg.shootSoundPath = pre_SoundPath + "Revolver_Shoot";
        RevolverCfg.ejectClipSoundPath = pre_SoundPath + "Revolver_EjectClip";
        RevolverCfg.injectClipSoundPath = pre_SoundPath + "Revolver_InjectClip";
        RevolverCfg.deployClipSoundPath = pre_SoundPath + "Revolver_Deploy";


        listWeaponCfg.Add(RevolverCfg);

        // M16
        WeaponCfg M16 = new WeaponCfg();
        M16.weaponID = CydaFen.WeaponID.M16;
        M16.description = @"A high-capacity assault rifle that is both compact and lightweight. Holds up to 30 bullets in one magazine.";
        M16.buyPrice.SetValue(695);
        M16.ammoPrice.SetValue(60);
        WeaponTechData techDat4 = new WeaponTechData(14, 2f, 30, 1f, 4f, 0.16f);        
        M16.techData = techDat4;

        M16.listUpgradeData = new List<WeaponUpgradeData> {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 250),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 350),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 390),
        };
        M16.eventShootPercent = 3.0f;
        M16.eventHidePercent = 82f;
        M16.ejectClipPercent = 11f;
        M16.injectClipPercent = 48.6f;
        // The only weapon to set deployMagazinePerc and pushClipSoundPath; it sets no loadUpPerc.
        M16.deployMagazinePerc = 67.2f;
        M16.loadUpOnShowPerc = 40f;
        M16.shootAnimLen = 0.333f;
        M16.hideAnimLen = 0.333f;
        M16.reloadAnimLen = 3.333f;
        M16.showAnimLen = 1.333f;

        M16.shootSoundPath = pre_SoundPath + "M4A1_Fire";
        M16.ejectClipSoundPath = pre_SoundPath + "M4A1_EjectClip";
        M16.injectClipSoundPath = pre_SoundPath + "M4A1_InjectClip";
        M16.deployClipSoundPath = pre_SoundPath + "M4A1_Deploy";
        M16.pushClipSoundPath = pre_SoundPath + "M4A1_PushClip";

        listWeaponCfg.Add(M16);

        // AK47
        WeaponCfg AK47Cfg = new WeaponCfg();
        AK47Cfg.weaponID = CydaFen.WeaponID.AK47;
        AK47Cfg.description = @"This standard assault rifle boasts a large capacity magazine and long distance accuracy.";
        AK47Cfg.buyPrice.SetValue(990);
        AK47Cfg.ammoPrice.SetValue(75);
        WeaponTechData techDat5 = new WeaponTechData(21, 2f, 30, 0.5f, 3f, 0.16f);        
        AK47Cfg.techData = techDat5;

        AK47Cfg.listUpgradeData = new List<WeaponUpgradeData> {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 350),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 420),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 730),
        };
        AK47Cfg.eventShootPercent = 3.0f;        
        AK47Cfg.eventHidePercent = 82f;
        AK47Cfg.ejectClipPercent = 17f;
        AK47Cfg.injectClipPercent = 46.7f;
        AK47Cfg.loadUpPerc = 66.8f;
        AK47Cfg.loadUpOnShowPerc = 24.8f;
        AK47Cfg.shootAnimLen = 0.333f;
        AK47Cfg.hideAnimLen = 0.333f;
        AK47Cfg.reloadAnimLen = 3.333f;
        AK47Cfg.showAnimLen = 1.333f;
        // Same value as injectClipPercent here, as it is for MiniGun's 59.5.
        AK47Cfg.bulletToMagazinePerc = 46.7f;

        AK47Cfg.shootSoundPath = pre_SoundPath + "AK47_Fire";
        AK47Cfg.ejectClipSoundPath = pre_SoundPath + "AK47_EjectClip";
        AK47Cfg.injectClipSoundPath = pre_SoundPath + "AK47_InjectClip";
        AK47Cfg.deployClipSoundPath = pre_SoundPath + "AK47_Deploy";

        listWeaponCfg.Add(AK47Cfg);

        // MK11
        WeaponCfg MK11 = new WeaponCfg();
        MK11.weaponID = CydaFen.WeaponID.MK11;
        MK11.description = @"Far away, yet always intimate: if you're looking for a secure foundation for that long-distance relationship, this is it.";
        MK11.handlerID = CydaFen.WeaponHandlerID.Generic;
        MK11.buyPrice.SetValue(1499);
        MK11.ammoPrice.SetValue(18);
        WeaponTechData techDat6 = new WeaponTechData(82, 2f, 6, 0.5f, 4f, 0.16f);        
        techDat6.bulletFireUntilMaxAngle = 3;
        techDat6.pierceCount = 3;
        MK11.techData = techDat6;
        MK11.listUpgradeData = new List<WeaponUpgradeData> {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 650),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 720),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 855),
        };
        MK11.eventShootPercent = 5f;
        MK11.shootAnimLen = 0.333f;
        MK11.loadUpOnShowPerc = 40.5f;
        MK11.showAnimLen = 1.333f;
        MK11.eventHidePercent = 82f;
        MK11.hideAnimLen = 0.333f;

        MK11.ejectClipPercent = 12f;
        MK11.injectClipPercent = 44f;
        MK11.loadUpPerc = 67f;                
        MK11.reloadAnimLen = 3.333f;

        MK11.shootSoundPath = pre_SoundPath + "MK11_Shoot";
        // Eject and inject share one sound file, which FlameThrower reuses below.
        MK11.ejectClipSoundPath = pre_SoundPath + "MK11_InOutClip";
        MK11.injectClipSoundPath = pre_SoundPath + "MK11_InOutClip";
        MK11.deployClipSoundPath = pre_SoundPath + "MK11_Deploy";

        listWeaponCfg.Add(MK11);

        // MiniGun
        WeaponCfg MiniGun = new WeaponCfg();
        MiniGun.weaponID = CydaFen.WeaponID.MiniGun;
        MiniGun.description = @"A devastating 6-barrel machine gun that features Gatling-style rotating barrels. Very high rate of fire (2000 to 6000 rounds per minute).";
        MiniGun.handlerID = CydaFen.WeaponHandlerID.Generic;
        MiniGun.buyPrice.SetValue(2225);
        MiniGun.ammoPrice.SetValue(200);
        WeaponTechData techDat7 = new WeaponTechData(16, 2f, 50, 1f, 4.5f, 0.1f);
        // MiniGun is the only weapon that sets shootAnimSpeed, and it also has the widest
        // bulletFireUntilMaxAngle (20).
        techDat7.shootAnimSpeed = 2f;
        techDat7.bulletFireUntilMaxAngle = 20;
        MiniGun.techData = techDat7;
        MiniGun.listUpgradeData = new List<WeaponUpgradeData> {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 870),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 980),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 1250),
        };
        // Changes the crosshair on the hudData object the WeaponCfg already holds; no other weapon
        // touches it.
        MiniGun.hudData.crossHairIcon = CydaFen.CrossHairIcon.Dot;
        // Eight points across the shoot animation, used in place of the single eventShootPercent
        // that MiniGun leaves unset.
        MiniGun.multipleShootPercent = new List<float>
        {
            2.5f,
            15f,
            27.7f,
            40.7f,
            52.7f,            
            65.1f,
            77.6f,
            90.6f
        };
        MiniGun.eventHidePercent = 82f;
        MiniGun.ejectClipPercent = 17f;
        MiniGun.injectClipPercent = 59.5f;
        // Each 6f / 6 is 1.0, so the shoot, boost and stop animations all last the same.
        MiniGun.shootAnimLen = 6f / 6;
        MiniGun.shootBoostAnimLen = 6f / 6;
        MiniGun.shootStopAnimLen = 6f / 6;
        MiniGun.hideAnimLen = 0.333f;
        MiniGun.reloadAnimLen = 3.333f;
        MiniGun.showAnimLen = 1.833f;
        MiniGun.loadUpOnShowPerc = 33.6f;
        MiniGun.bulletToMagazinePerc = 59.5f;

        MiniGun.shootSoundPath = pre_SoundPath + "Minigun_Fire";
        // Borrows the M16's clip sounds and sets no deployClipSoundPath.
        MiniGun.ejectClipSoundPath = pre_SoundPath + "M4A1_EjectClip";
        MiniGun.injectClipSoundPath = pre_SoundPath + "M4A1_InjectClip";
        MiniGun.shootBoostClipSoundPath = pre_SoundPath + "Minigun_StartShoot";
        MiniGun.shootStopClipSoundPath = pre_SoundPath + "Minigun_EndShoot";

        listWeaponCfg.Add(MiniGun);

        // FlameThrower
        WeaponCfg FlameThrowerCfg = new WeaponCfg();
        FlameThrowerCfg.weaponID = CydaFen.WeaponID.FlameThrower;
        FlameThrowerCfg.description = @"When bullets, shells, and explosives won't get the job done, burn it down!... Satan's own scalding hot shit-stick. Caliente!";
        FlameThrowerCfg.handlerID = CydaFen.WeaponHandlerID.FlameThrower;
        FlameThrowerCfg.buyPrice.SetValue(3100);
        FlameThrowerCfg.ammoPrice.SetValue(28);
        // FlameThrower is the only weapon that sets affecType, here to Flame.
        WeaponTechData techDat8 = new WeaponTechData(93, 1f, 7, 0f, 0f, 1f);        
        FlameThrowerCfg.affecType = CydaFen.AffectType.Flame;
        FlameThrowerCfg.techData = techDat8;
        FlameThrowerCfg.listUpgradeData = new List<WeaponUpgradeData>
        {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 1100),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 1200),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 1600),
        };

        // Nine evenly spaced points from 10 to 90, again replacing eventShootPercent.
        FlameThrowerCfg.multipleShootPercent = new List<float>
        {
            10f,
            20f,
            30f,
            40f,
            50f,            
            60f,
            70f,
            80f,
            90f
        };

        FlameThrowerCfg.shootAnimLen = 3.267f;      
        FlameThrowerCfg.loadUpOnShowPerc = 50f;
        FlameThrowerCfg.showAnimLen = 1.167f;
        FlameThrowerCfg.eventHidePercent = 82f;
        FlameThrowerCfg.hideAnimLen = 1.333f;        
        FlameThrowerCfg.ejectClipPercent = 23f;
        FlameThrowerCfg.injectClipPercent = 66f;
        FlameThrowerCfg.reloadAnimLen = 4f;

        FlameThrowerCfg.shootSoundPath = pre_SoundPath + "FlameThrower_Shoot";
        // Reuses MK11_InOutClip for both clip sounds and sets no deploy sound.
        FlameThrowerCfg.injectClipSoundPath = pre_SoundPath + "MK11_InOutClip";
        FlameThrowerCfg.ejectClipSoundPath = pre_SoundPath + "MK11_InOutClip";

        listWeaponCfg.Add(FlameThrowerCfg);

        // RPG sets only injectClipPercent and the inject sound among the clip fields, and it is
        // the only weapon with an explosionRadius.
        WeaponCfg RPGCfg = new WeaponCfg();
        RPGCfg.weaponID = CydaFen.WeaponID.RPG;
        RPGCfg.description = @"A portable, shoulder-launched, anti-tank weapon that fires explosive warheads. Very effective for taking down large groups of zombies.";
        RPGCfg.handlerID = CydaFen.WeaponHandlerID.Generic;
        RPGCfg.buyPrice.SetValue(3900);
        RPGCfg.ammoPrice.SetValue(7);

        WeaponTechData techDat9 = new WeaponTechData(1345, 1f, 1, 5f, 1f, 0.83f);
        techDat9.bulletFireUntilMaxAngle = 1;
        // explosionRadius is set only here; pushForceMag is also set on Benelli (350).
        techDat9.explosionRadius = 5f;
        techDat9.pushForceMag = 300f;
        RPGCfg.techData = techDat9;        
        RPGCfg.listUpgradeData = new List<WeaponUpgradeData> {
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 1200),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 1300),
            new WeaponUpgradeData(10f, 10f, 10f, 15f, 1400),
        };
        RPGCfg.eventShootPercent = 5f;
        RPGCfg.shootAnimLen = 0.833f;
        RPGCfg.loadUpOnShowPerc = 50f;
        RPGCfg.showAnimLen = 1.167f;
        RPGCfg.eventHidePercent = 82f;
        RPGCfg.hideAnimLen = 0.333f;
        RPGCfg.injectClipPercent = 60f;
        RPGCfg.reloadAnimLen = 2.667f;

        RPGCfg.shootSoundPath = pre_SoundPath + "RPG_Shoot";
        RPGCfg.injectClipSoundPath = pre_SoundPath + "RPG_InjectClip";

        listWeaponCfg.Add(RPGCfg);

    }
    #endregion

	#region ShareFB
	/// <summary>
	/// Returns the stored list, null before InitCfg.
	/// </summary>
	public static List<Vector2AC> GetListShareFBCfg()
	{
		return listShareFBCfg;
	}

	#endregion

	#region InAppCfg
	/// <summary>
	/// Six packs, with both numeric arguments rising together. GetInAppCfg scans them in this order
	/// and matches on storeProductID.
	/// </summary>
	private static void InitInAppCfg()
	{
		List<InAppCfg> listCfg = new List<InAppCfg>();
		listCfg.Add(new InAppCfg(0.99f, 45, "gold_1dollar",  true));
		listCfg.Add(new InAppCfg(1.99f, 200, "gold_2dollar", true));
		listCfg.Add(new InAppCfg(4.99f, 650, "gold_5dollar", true));
		listCfg.Add(new InAppCfg(9.99f, 1400, "gold_10dollar", true));
		listCfg.Add(new InAppCfg(19.99f, 2900, "gold_20dollar", true));
		listCfg.Add(new InAppCfg(49.99f, 7600, "gold_50dollar", true));
		listInAppCfg = listCfg;
	}
	#endregion

	#region WatchVidCfg
	/// <summary>
	/// Five entries, with both values rising from one entry to the next.
	/// </summary>
	private static void InitWatchVidCfg()
	{
		List<WatchVidCfg> listCfg = new List<WatchVidCfg>();
		listCfg.Add(new WatchVidCfg(10, 10));
		listCfg.Add(new WatchVidCfg(14, 20));
		listCfg.Add(new WatchVidCfg(20, 35));
		listCfg.Add(new WatchVidCfg(28, 55));
		listCfg.Add(new WatchVidCfg(34, 80));
		listWatchVidLev = listCfg;
	}

    #endregion

    #region ShareFBCfg
    /// <summary>
    /// Five ACValue pairs, both components rising from (2, 50) to (30, 170).
    /// </summary>
    private static void InitShareFBCfg()
	{
		List<Vector2AC> listCfg = new List<Vector2AC>();
		listCfg.Add(new Vector2AC(ACValue.Create(2), ACValue.Create(50)));  
		listCfg.Add(new Vector2AC(ACValue.Create(5), ACValue.Create(70))); 
		listCfg.Add(new Vector2AC(ACValue.Create(10), ACValue.Create(100))); 
		listCfg.Add(new Vector2AC(ACValue.Create(20), ACValue.Create(140))); 
		listCfg.Add(new Vector2AC(ACValue.Create(30), ACValue.Create(170))); 
		listShareFBCfg = listCfg;
	}
	#endregion

	#region Level Spawn

	/// <summary>
	/// First computes a spawn list for every level, then replaces some of those lists and sets
	/// level 1's hpMul. Because of that write into LevelData, it must run after InitLevelData.
	/// </summary>
	private static void InitSpawnCfg()
	{
		listLevelSpawnData = new List<LevelSpawnData>();

        // ============ Pre-init =============
		int numZAppearIncrease = (int)((float)CydaFen.Const.MAX_LEVEL/listZAppear.Count);
        // numZAppearIncrease, computed above, is the number of levels per extra zombie group: if
        // MAX_LEVEL were 30, (int)(30 / 6) gives 5. When MAX_LEVEL is below 6 it becomes 0, the
        // float division below yields infinity, and the clamp turns that into 6 groups.
        for (int levelIndex = 1; levelIndex <= CydaFen.Const.MAX_LEVEL; levelIndex++)
        {
			int lvID = levelIndex;
            LevelSpawnData lvSpawnData = new LevelSpawnData(lvID);
            listLevelSpawnData.Add(lvSpawnData);

            // With MAX_LEVEL 30, level 12 gives (int)(0.4 * 18 + 2) = (int)9.2 = 9, level 15 gives
            // 11, and level 30 gives 20.
            int zAmount = (int)( ( (float)lvID/CydaFen.Const.MAX_LEVEL )*(maxZ - minZ) + minZ );

            // Fractional group count, for example 12 / 5 = 2.4, meaning two full groups and a 0.4
            // partial group.
            float numZGroupCurrentLv = (float)lvID / numZAppearIncrease;
            // The lower bound of 1 stops a small fraction from inflating zomPerGroup; level 1 at
            // 0.2 would otherwise divide by 0.2. The upper bound keeps zIndex below
            // listZAppear.Count.
            numZGroupCurrentLv = Mathf.Clamp(numZGroupCurrentLv, 1, listZAppear.Count);
            // Truncated, so the total can fall short of zAmount: level 15 gives 11 / 3 = 3 per
            // group, 9 zombies in all.
            int zomPerGroup = (int)(zAmount / numZGroupCurrentLv);

			int zIndex = 0;
            // Adds one Spawn per full group and one for any remaining fraction, so at most six
            // entries. Level 12 gives Jill 3, Butcher 3 and then a partial group.
            while (numZGroupCurrentLv> 0)
            {
                if (numZGroupCurrentLv >= 1)
                {
                    lvSpawnData.listSpawn.Add( new LevelSpawnData.Spawn(listZAppear[zIndex], zomPerGroup));
                    numZGroupCurrentLv--;
                }
                else
                {
                    // The partial group gets a share of zomPerGroup but never less than one:
                    // (int)(3 * 0.4) is 1, so the level 12 example adds Yakuza 1.
                    lvSpawnData.listSpawn.Add( new LevelSpawnData.Spawn(listZAppear[zIndex], Mathf.Max((int)(zomPerGroup*numZGroupCurrentLv), 1) ));
                    numZGroupCurrentLv = 0;
                }

                zIndex++;
            }
        }

        // ================ Override ================
		// For level 1
		OverrideLevelData(1, 0.1f);
		// Overrides replace the computed list wholesale with the list given, and level 1 also gets
		// hpMul 0.1. Levels 3, 5 and 7 must be within MAX_LEVEL, or GetLevelSpawnData returns null
		// and the assignment throws.
		OverrideLevelData(1, new List<LevelSpawnData.Spawn>{
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Jill, 1),
		});
		// For level 3
		OverrideLevelData(3, new List<LevelSpawnData.Spawn>{
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Jill, 2),
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Butcher, 1),
		});

        // For level 5
        OverrideLevelData(5, new List<LevelSpawnData.Spawn>{
            new LevelSpawnData.Spawn(CydaFen.ZombieID.Jill, 2),
            new LevelSpawnData.Spawn(CydaFen.ZombieID.Butcher, 1),
        });

        // For level 7
        OverrideLevelData(7, new List<LevelSpawnData.Spawn>{
            new LevelSpawnData.Spawn(CydaFen.ZombieID.Jill, 2),
            new LevelSpawnData.Spawn(CydaFen.ZombieID.Butcher, 2),
        });
	}

    /// <summary>
    /// Returns the live list that InitSpawnCfg reads, so changes to it alter any later spawn
    /// computation.
    /// </summary>
    public static List<CydaFen.ZombieID> GetListZombieAppear()
    {
        return listZAppear;
    }

	/// <summary>
	/// Gives levels 2 to 6 hpMul 1 and a single zombie each: Butcher, Cop, Parasite, Witcher and
	/// Yakuza in turn. Like every OverrideLevelData call, it needs InitLevelData and InitSpawnCfg
	/// to have run.
	/// </summary>
	private static void OverrideForTrailerVideo()
	{
		OverrideLevelData(2, 1f);
		OverrideLevelData(2, new List<LevelSpawnData.Spawn>{
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Butcher, 1),
		});
		OverrideLevelData(3, 1f);
		OverrideLevelData(3, new List<LevelSpawnData.Spawn>{
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Cop, 1),
		});
		OverrideLevelData(4, 1f);
		OverrideLevelData(4, new List<LevelSpawnData.Spawn>{
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Parasite, 1),
		});
		OverrideLevelData(5, 1f);
		OverrideLevelData(5, new List<LevelSpawnData.Spawn>{
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Witcher, 1),
		});
		OverrideLevelData(6, 1f);
		OverrideLevelData(6, new List<LevelSpawnData.Spawn>{
			new LevelSpawnData.Spawn(CydaFen.ZombieID.Yakuza, 1),
		});
	}

    /// <summary>
    /// Sets the level's HP multiplier on its shared LevelData. An unknown levelID makes
    /// GetLevelData return null, and the assignment throws.
    /// </summary>
    private static void OverrideLevelData( int levelID, float hpMul)
    {
        LevelData lvData = GetLevelData(levelID);
        LevelSpawnData lvSpawn = GetLevelSpawnData(levelID);
        lvData.hpMul = hpMul;
    }
    /// <summary>
    /// Stores the caller's list by reference in place of the computed groups, so later edits to
    /// that list change the level's spawns.
    /// </summary>
    private static void OverrideLevelData(int levelID, List<LevelSpawnData.Spawn> listSpawnData)
    {
		LevelData lvData = GetLevelData(levelID);
		LevelSpawnData lvSpawn = GetLevelSpawnData(levelID);
        lvSpawn.listSpawn = listSpawnData;
    }
	#endregion
}
