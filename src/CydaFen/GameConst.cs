/*
 * Enumerations shared by the game code, covering resource groups, event identifiers, scenes,
 * levels, save keys, zombie kinds and other fixed choices. The types hold no state and call
 * nothing. Members carry meaning only through their names and, since none is given a value,
 * through ordinals counting up from zero.
 */
namespace CydaFen
{
	public enum ResGroup
	{
		OutGame, 
		InGame
	}

	/// <summary>
	/// Every member takes its ordinal from its position, so inserting a member anywhere shifts the
	/// number of each member after it.
	/// </summary>
	public enum GameEvent
	{
		// Input Action Event
		Input_PullTrigger,
		Input_ReleaseTrigger,
		Input_Reload,
		Input_ChangeWeapon,
		OnAnimEvent,
		OnBulletFire,
		Input_Drag,
		OnTriggerEnter,
		OnTriggerExit,
		ParticleEnd,

		// Life cycle
		OnSceneChange,
		OnSceneLoaded,
		OnStartCombat,
		OnGameInited,
		OnShareFBSuccess,

		OneSecond,
		OnEquipWeaponChange,

		NOTIF_Gun_Idle,
		REQ_Gun_EndSingleShoot,
		REQ_Gun_EndReload,

		NOTIF_Minigun_ShootBoost,
		NOTIF_Minigun_ShootStop,
		REQ_Minigun_EndShootStop,

		REQ_ShotGun_BulletInReceiver,

		NOTIF_FlameThrower_PullTrigger,
		NOTIF_FlameThrower_ReleaseTrigger,


		/// <summary>
		/// Rocket Propelling Grenade
		/// </summary>
		NOTIF_RPG_ShowRocket,

		NOTIF_RenderBulletImpactFx,
		NOTIF_Gun_BulletOut,
		REQ_Shotgun_LoadBullet,
		REQ_Gun_OnBeginToIdle,
		NOTIF_Gun_Reload,
		NOTIF_Gun_RenderBullet,
		Setting_AudioChange,
		Setting_MusicChange,
		Statictics_BulletHit
	}
	public enum CrossHairIcon
	{
		X,
		Dot
	}

	public enum AffectType
	{
		None,
		Shot,
		Slash,
		Flame
	}

	public enum GameMode
	{
		Campaign,
		Daily
	}

	public enum SceneName
	{
		LevelSelection,
		WeaponShop,
		InGame
	}

	public enum TransformIdentity
	{
		SpawnPoint
	}

	/// <summary>
	/// Ordinals follow declaration order, so reordering or inserting a member renumbers every later
	/// field.
	/// </summary>
	public enum SaveField
	{
		List_PlayerWeapons,
		Coin,
		List_PlayerLevels, 
		List_DailyTargetArchieveStat,
		WatchedVidCount,
		IsSoundOn,
		IsMusicOn,
		Bool_IsFirstTimeCharge,
		Sensitive,
		FirstTimePlaySec,
		ShareFBCount,
		LastShareFBDay,
		Long_StartSaleOffTime,
		Int_LastSaleDay,
		Int_DailyPlayStreak,
		Int_LastDayPlayDaily,
		Int_DailyRotatingWpIdx,
		Int_LastDayOpenDialogDaily,
		Long_NextAdAvailable,
		Long_NextSallOffSec
	}

	public enum LevelName
	{
		City_Act_1,
		Hospital_Act_1,
		Library_Act_1,
		Hospital_Act_2
	}

	public enum ZombieHitPart
	{
		Head,
		Left,
		Right
	}

	public enum Reason
	{
		OutOfHP,
		InShield
	}

	public enum VideoAdRewardType
	{
		X2Reward,
		Reward
	}

	public enum ZombieID
	{
		/// <summary>
		/// As member zero, None is the default value of any ZombieID field.
		/// </summary>
		None,
		Jill,
		Witcher,
		Butcher,
		Yakuza,
		Cop,
		Parasite
	}
}
