/*
 * Central table of string keys and tuning numbers used across the game: animator parameter, state
 * and event names, weapon property names, tags, layers, resource paths, ad placements and numeric
 * limits. All are static fields that are not readonly, so any code can reassign them at runtime.
 */
namespace CydaFen
{
    public class Const
    {
        public static string AnimStateParam_PullTrigger = "PullTrigger";
        public static string AnimStateParam_Reload = "Reload";
        public static string AnimStateParam_Show = "Show";
        public static string AnimStateParam_ShootSpeed = "ShootSpeed";

        public static string AnimState_Reload = "Reload";
        public static string AnimState_Idle = "Idle";
        public static string AnimState_Show = "Show";
        public static string AnimState_Hide = "Hide";
        public static string AnimState_Shoot = "Shoot";

        /// <summary>
        /// The values, not the field names, are what get matched, and several differ from their
        /// names: AnimEvent_BeginAnimShootStart holds "MiniGunShootBoost",
        /// AnimEvent_BulletToReceiver holds "BulletToMagazine" and AnimEvent_FinishLoadBullet holds
        /// "LoadBullet".
        /// </summary>
        public static string AnimEvent_StartShoot = "StartShoot";
        public static string AnimEvent_EndShoot = "EndShoot";
        public static string AnimEvent_BeginAnimShootStart = "MiniGunShootBoost";
        public static string AnimEvent_BeginAnimShootStop = "MiniGunShootStop";
        public static string AnimEvent_EndShow = "EndShow";
        public static string AnimEvent_EndHide = "EndHide";
        public static string AnimEvent_BeginReload = "BeginReload";
        public static string AnimEvent_EndReload = "EndReload";
        public static string AnimEvent_EjectClip = "EjectClip";
        public static string AnimEvent_InjectClip = "InjectClip";
        public static string AnimEvent_PushClip = "PushClip";
        public static string AnimEvent_Deploy = "Deploy";
        public static string AnimEvent_DeployAfterShoot = "DeployAfterShoot";
        public static string AnimEvent_DeployOnShow = "DeployOnShow";
        public static string AnimEvent_DoneGetHit = "DoneGetHit";
        public static string AnimEvent_OnHit = "OnHit";
        public static string AnimEvent_1BulletInClip = "1BulletInClip";
        public static string AnimEvent_BulletToReceiver = "BulletToMagazine";
        public static string AnimEvent_FinishLoadBullet = "LoadBullet";
        public static string AnimEvent_EndAnimShootStop = "FinishedAnimShootStop";

        /// <summary>
        /// These sound keys repeat some AnimEvent strings ("EjectClip", "InjectClip"), so an event
        /// key and a sound key with the same text can't be told apart by value.
        /// </summary>
        public static string AnimEvent_Sound_EjectClip = "EjectClip";
        public static string AnimEvent_Sound_InjectClip = "InjectClip";
        public static string AnimEvent_Sound_DeployMagazine = "DeployMagazine";
        public static string AnimEvent_Sound_LoadUp = "LoadUp";
        public static string AnimEvent_Sound_InjectBullet = "InjectBullet";

        /// <summary>
        /// Property-name keys; PropName_GunAvatar_Barrel has the same text, "GunBarrel", as
        /// Tag_GunBarrel.
        /// </summary>
        public static string PropName_GunAmmoOnMagazine = "AmmoOnMagazine";
        public static string PropName_GunAmmoTotal = "AmmoTotal";
        public static string PropName_GunMagazineSize = "MagazineSize";
        public static string PropName_InfiniteAmmo = "InfiniteAmmo";
        public static string PropName_HeatTimePerShot = "HeatTimePerShot";
        public static string PropName_MaxHeat = "MaxHeatTime";
        public static string PropName_AccuracyCoolDownSpeed = "AccuracyCoolDownSpeed";
        public static string PropName_FireRate = "FireRate";
        public static string PropName_PierceCount = "PierceCount";
        public static string PropName_ReloadSpeed = "ReloadSpeed";
        public static string PropName_ShootRayPerRound = "ShootRayPerRound";
        public static string PropName_GunAvatar_Barrel = "GunBarrel";

        public static string SALEOFF_10DOLLAR = "gold_10dollar_saleoff";
        public static string SALEOFF_5DOLLAR = "gold_5dollar_saleoff";

        public static string WPACB_GUN_END_FIRE = "GunEndFire";

        /// <summary>
        /// Tag and layer strings must match the names defined in the Unity project exactly wherever
        /// they are passed to Unity's lookup calls.
        /// </summary>
        public static string Tag_GunBarrel = "GunBarrel";
        public static string Tag_SpawnPoint = "SpawnPoint";
        public static string Tag_Zombie = "Zombie";
        public static string Tag_Player = "Player";

        public static string Layer_Zombie = "Zombie";
        public static string Layer_Default = "Default";

        public static float bulletFlySpeed = 40f;

        /// <summary>
        /// Internal, unlike most members, so it is visible only inside this assembly.
        /// </summary>
        internal static int PlayerSaveInterval = 2;

        /// <summary>
        /// These paths contain spaces, which must match the asset names exactly.
        /// </summary>
        public static string Asset_Fire_Small_Loop = "Others/WFXM_FlameThrower Looped";
        public static string Asset_Fire_Big_Loop = "Others/WFXM_FlameThrower Big Looped";

        /// <summary>
        /// WeaponCfg indexes listUpgradeData with starCount - 1, so star values 1 to 3 read entries
        /// 0 to 2.
        /// </summary>
        internal static int MAX_UPGRADE_STAR = 3;

        public static string Placement_UnskipableVid = "rewardedVideo";
        public static string Placement_SkipableVid = "video";

        public static float FlameFxDuration = 2f;

        public static float DPSStep = 1.5f;
        public static float BaseDPS = 10f;

        public static int MAX_LEVEL = 50;
        public static float MAX_Z_HP_MUL = 3.84f;
    }
}
