/*
 * Runs one zombie match as the scene's singleton controller. Start builds the player, the combat
 * HUD and the guns for the mode, then adds that mode's zombie spawner and registers the event
 * handlers, which OnDestroy removes again. Keyboard input in Update and bullet hits both travel as
 * EventManager events into handlers that drive the player object. Bullet hits turn into damage on
 * the ZombieInfo records in listZombiesOnLevel, and each zombie reads its HP back through
 * GetZomStatusAfterAffected. Zombie attacks lower playerStat.hp, and OnEndMatch runs once on a win
 * or a loss, shows the result and loads the Main scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class InGameController : MonoBehaviour
{
    /// <summary>
    /// Player health for this match. It starts full at Config.maxPlayerHP, and only
    /// ZombieAffectObject lowers it, never below 0.
    /// </summary>
    private class PlayerStat
    {
        public int hp = Config.maxPlayerHP;
        public int maxHP = Config.maxPlayerHP;
        public int armor;
    }
    /// <summary>
    /// The controller's own HP record for one spawned zombie, looked up by the zombie's transform.
    /// currentHP starts at the config HP, and each spawn path may overwrite it. prevHP holds the HP
    /// from before the latest ray hit, so the zombie can compare the two values.
    /// </summary>
    private class ZombieInfo
    {
        public ZombieCfg cfg;
        public Zombies zombie;
        public int currentHP;
        public int prevHP;

        public ZombieInfo(CydaFen.ZombieID id, Zombies zombieOnLevel)
        {
            cfg = Config.GetZombieCfg(id);
            zombie = zombieOnLevel;
            currentHP = cfg.HP;
            prevHP = currentHP;
        }
    }

    /// <summary>
    /// Pairs a weapon's static config with its save entry. GetWeaponInfo builds one per ID on first
    /// use and caches it in dicWeapons.
    /// </summary>
    private class WeaponInfo
    {
        public WeaponCfg wCfg;
        public WeaponSave wSave;
        public WeaponInfo( WeaponCfg cfg, WeaponSave save)
        {
            wCfg = cfg;
            wSave = save;
        }
    }
    public CydaFen.GameMode curMode;
    public bool isTesting = false;
    /// <summary>
    /// Static, so it keeps its value across the scene reload that Start triggers in testing mode.
    /// The first testing Start loads Main and returns, and later ones go on to set up the match.
    /// </summary>
    private static bool firstTimeLoad = true;
    private Transform playerTrans;
    /// <summary>
    /// Tween id of the last camera shake, which ShakeCam cancels before it starts a new one.
    /// </summary>
    private int shakeCamLeanID;

    private Player_ player_;

    private PlayerStat playerStat = new PlayerStat();

    private List<ZombieInfo> listZombiesOnLevel = new List<ZombieInfo>();

    /// <summary>
    /// Level-based HP multiplier for Campaign zombies. It stays at 1 until OnStartCombat sets it,
    /// so it only affects zombies spawned after combat starts.
    /// </summary>
    private float currentHPMul = 1f;

    public bool IsEndMatch { get { return isEndMatch; } }
    Dictionary<CydaFen.WeaponID, WeaponInfo> dicWeapons = new Dictionary<CydaFen.WeaponID, WeaponInfo>();

    /// <summary>
    /// Set in Start after the testing redirect, so Ins is null before that point and during a
    /// redirected run.
    /// </summary>
    private static InGameController ins;
    public static InGameController Ins
    {
        get
        {
            return ins;
        }
    }

    private ZSpawner spawner;
    private ZSpawner2 spawner2;

    private int deadZCount;
    private bool isEndMatch;

    /// <summary>
    /// Daily-mode spawn state. Start resets it, and OnSpawnZombie advances it. A beginSpawnTime of
    /// -1 means no Daily zombie has spawned yet.
    /// </summary>
    private int dailySpawnZCount;
    private float curSpawnInterval = Config.START_SPAWN_SPEED_SEC;
    private float beginSpawnTime = -1;

    private static Action hw;

    /// <summary>
    /// Picks the Gun subclass by ID, with GenericGun for every other ID. Init must run first,
    /// because the avatar and the mode properties read gun.wID and the gun's fields.
    /// </summary>
    private Weapon CreateWeapon(CydaFen.WeaponID wID)
    {
        Weapon gun;

        if (wID == CydaFen.WeaponID.MiniGun)
        {
            gun = Utils.Create<MiniGun>();
        }
        else if (wID == CydaFen.WeaponID.Benelli)
        {
            gun = Utils.Create<Benelli>();
        }
        else if (wID == CydaFen.WeaponID.FlameThrower)
        {
            gun = Utils.Create<FlameThrower>();
        }
        else if (wID == CydaFen.WeaponID.RPG)
        {
            gun = Utils.Create<RPG>();
        }
        else
        {
            gun = Utils.Create<GenericGun>();
        }

        gun.Init(wID);

        WeaponAvatar avatar = CreateWeaponAvatar(gun.wID, Config.GetWeaponCfg(gun.wID).GetInGameResPath());
        gun.SetAvatar(avatar);

        GameUtil.Ins.SetGunProperties(gun, curMode);

        return gun;
    }

    /// <summary>
    /// Loads the avatar prefab into the InGame resource group and instantiates it hidden. It then
    /// parents the avatar under the player's "Container" child, which is found through
    /// GetPlayerTrans.
    /// </summary>
    internal WeaponAvatar CreateWeaponAvatar(CydaFen.WeaponID wID, string path)
    {
        //spawn avatar
        var avatarRes = ResLoader.Ins.Load<UnityEngine.Object>(path, true, CydaFen.ResGroup.InGame.ToString());

        var avatar = ((GameObject)Instantiate(avatarRes)).GetComponent<WeaponAvatar>();
        avatar.SetID(wID);
        avatar.SetRender(false);

        var holdingGunPoint = Utils.FindDeepChild(GetPlayerTrans(), "Container");

        // These values are read before SetParent, so the prefab's world position is reapplied as
        // the local position. The prefab's placement therefore acts as an offset from the holding
        // point, with scale reset to 1.
        var avatarTempLocalRotation = avatar.transform.localRotation;
        var avatarTempPos = avatar.transform.position;

        avatar.transform.SetParent(holdingGunPoint);
        avatar.transform.localPosition = avatarTempPos;
        avatar.transform.localScale = Vector3.one;
        avatar.transform.localRotation = avatarTempLocalRotation;

        return avatar;
    }

    public void ShakeCam(CydaFen.WeaponID id)
    {
        var wCfg = Config.GetWeaponCfg(id);

        // Cancelling first keeps a quick burst of shots from stacking rotations. Each shot
        // restarts a 0.07 s shake around the camera's local X axis, with an amplitude of the
        // weapon's cameraShake.
        LeanTween.cancel(shakeCamLeanID);
        shakeCamLeanID = LeanTween.rotateAroundLocal(Camera.main.gameObject, Vector3.right,
                       wCfg.techData.cameraShake, 0.07f).setEase(LeanTweenType.easeShake).uniqueId;
    }

    public void UpdateWeaponAccuracy(Gun gun, float accAmount)
    {
        // Only the active weapon drives the crosshair. Accuracy changes from a holstered gun are
        // ignored.
        if (gun == player_.GetActiveWeapon())
        {
            CombatHUD.Ins.UpdateCrossHair(accAmount);
        }
    }

    public void OnAmmoOnMagazineChange(Gun gun, int morAmmoOnMag)
    {
        // Updates the HUD magazine counter for whatever gun reports it, without checking whether
        // that gun is active.
        CombatHUD.Ins.SetAmmoInMagzine(morAmmoOnMag);
    }

    public void OnAmmoTotalChange(Gun gun, int morAmmoTotal)
    {
        CombatHUD.Ins.SetAmmoInTotal(morAmmoTotal);
    }

    public void SaveGun(Gun gun)
    {
        // Only Campaign writes live ammo counts back to the save. Daily counts never persist.
        // ScheduleSave defers the actual write.
        if (curMode == CydaFen.GameMode.Campaign)
        {
            var save = PlayerSave.Ins.GetWeaponSave(gun.wID);
            save.bulletInMagazine = gun.ammoOnMagazine;
            save.bulletTotal = gun.ammoTotal;
            PlayerSave.Ins.ScheduleSave();
        }
    }

    private void OnReloadWeapon(object obj)
    {
        player_.Reload();
    }

    private void OnPressChangeWeapon(object obj)
    {
        // Once the player finishes switching, the callback refreshes the HUD for the newly
        // selected weapon ID.
        player_.OnChangeWeapon(delegate (CydaFen.WeaponID wID) {
            GameUtil.Ins.SetCombatHUDInfoWith(wID, curMode);
        });
    }

    public void OnBulletHit(Gun gun, RaycastHit rayCastHit, Vector3 endPoint)
    {
        // Wraps a single ray hit into the same PlayerAtkData shape that the OnBulletFire event
        // carries, so both paths share OnBulletHitObj.
        var atkData = CreatePlayerAtkDataFrom(gun, rayCastHit, endPoint);
        OnBulletHitObj(atkData);
    }

    private PlayerAtkData CreatePlayerAtkDataFrom(Gun gun, RaycastHit rayCastHit, Vector3 endPoint)
    {
        var atkData = new PlayerAtkData();

        atkData.weaponID = gun.wID;
        atkData.weaponTrans = gun.transform;
        // listRaycastHit and listImpacPoint stay aligned by index, and GetZomAffectedByRadius
        // relies on that pairing. A ray that hit nothing uses endPoint as its impact point.
        atkData.listRaycastHit = new List<RaycastHit> { rayCastHit };

        if (rayCastHit.collider != null)
        {
            atkData.listImpacPoint = new List<Vector3> { rayCastHit.point };
        }
        else
        {
            atkData.listImpacPoint = new List<Vector3> { endPoint };
        }


        return atkData;
    }

    private void Update()
    {
        // Keys map to the input events: F press and release for the trigger, S to change weapon
        // and R to reload. They go through EventManager to the handlers registered in Start.
        if (Input.GetKeyDown(KeyCode.F))
        {
            EventManager.fire(CydaFen.GameEvent.Input_PullTrigger.ToString());
        }
        if (Input.GetKeyUp(KeyCode.F))
        {
            EventManager.fire(CydaFen.GameEvent.Input_ReleaseTrigger.ToString());
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            EventManager.fire(CydaFen.GameEvent.Input_ChangeWeapon.ToString());
        }
        if (Input.GetKeyDown(KeyCode.R))
        {
            EventManager.fire(CydaFen.GameEvent.Input_Reload.ToString());
        }
    }
    private void OnReleaseTrigger(object obj)
    {
        player_.OnReleaseActionBtn();
    }

    private void OnPullTrigger(object obj)
    {
        player_.OnHoldActionBtn();
    }

    internal void OnGunOutOfAmmo(Weapon wp)
    {
    }

    internal bool HasAmmoTotal(CydaFen.WeaponID wID)
    {
        // Reads the save, not the live gun, so in Campaign the value reflects the last SaveGun.
        var wSave = PlayerSave.Ins.GetWeaponSave(wID);
        // A return of true means rounds remain in reserve.
        return wSave.bulletTotal.GetSecureValue<int>(-1) > 0;
    }

    internal List<CydaFen.WeaponID> GetEquipedWeaponsID()
    {
        // IDs come back in the order the save returns the equipped weapons.
        var weapons = PlayerSave.Ins.GetEquipedWeapons();
        var weaponsID = new List<CydaFen.WeaponID>();
        foreach (var weapon in weapons)
        {
            weaponsID.Add(weapon.id);
        }

        return weaponsID;
    }

    internal bool IsWeaponShufficientAmmo(CydaFen.WeaponID weaponID)
    {
        // In Daily the daily weapon always counts as ready. Any other weapon counts only when its
        // saved magazine count is above 0; reserve ammo is not considered.
        if (curMode == CydaFen.GameMode.Daily)
        {
            if (weaponID == GlobalController.Ins.GetDailyWeaponID())
            {
                return true;
            }
        }

        var wSave = PlayerSave.Ins.GetWeaponSave(weaponID);
        if (wSave.bulletInMagazine.GetSecureValue<int>(-1) > 0)
        {
            return true;
        }
        return false;
    }

    internal void OnSpawnZombie(Zombies zombie)
    {
        // Only the Daily path below changes the record before it is stored. Every call adds one
        // record to listZombiesOnLevel.
        ZombieInfo info = new ZombieInfo(zombie.GetZombieID(), zombie);
        if (curMode == CydaFen.GameMode.Daily)
        {
            dailySpawnZCount++;
            // The first Daily spawn sets the clock that the type unlock below measures against.
            if(beginSpawnTime == -1)
            {
                beginSpawnTime = Time.realtimeSinceStartup;
            }
            // Every SPAWN_PACK_SIZE_BEFORE_INCREASE_INTERVAL spawns, the interval shrinks by a
            // fraction of itself. For example, a 3 s interval with a step of 0.1 becomes 2.7 s,
            // then 2.43 s.
            if (dailySpawnZCount % Config.SPAWN_PACK_SIZE_BEFORE_INCREASE_INTERVAL == 0)
            {
                curSpawnInterval -= curSpawnInterval * Config.SPAWN_SPEED_INCREASE_STEP;
            }
            var listSpawnTyple = Config.GetListZombieAppear();
            float elapsed_time = Time.realtimeSinceStartup - beginSpawnTime;
            // process goes from 0 to 1 over TIME_TO_SPAWN_ALL_OFF_Z seconds, and the list prefix
            // open for picking grows with it. With 6 types at process 0.5, index is 3 and the int
            // Random.Range returns 0 to 2. At process 0, Range(0, 0) returns 0, so only the first
            // type appears.
            float process = Mathf.Min(elapsed_time / Config.TIME_TO_SPAWN_ALL_OFF_Z, 1);
            var index = (int)(process * listSpawnTyple.Count);
            var zToSpawn = listSpawnTyple[UnityEngine.Random.Range(0, index)];
            // The bonus uses the count after this spawn, so even the first zombie gains one step.
            // With a step of 0.05, the 10th zombie gets +50%: 100 HP becomes 150.
            var hpMul = dailySpawnZCount * Config.HP_INCREASE_PERZ;
            info.currentHP += (int)(info.currentHP * hpMul); //increase by hp %

            // Each Daily spawn schedules the next one, so the chain started in OnStartCombat
            // continues until StopSpawn.
            spawner2.ScheduleNextSpawn(curSpawnInterval, zToSpawn);

            Debug.Log("hpMul : " + hpMul);
            Debug.Log("curSpawnInterval : " + curSpawnInterval);
            Debug.Log("zToSpawn : " + zToSpawn);
        }

        listZombiesOnLevel.Add(info);
    }

    // Use this for initialization
    void Start()
    {
        // In testing mode, the first run loads Main and returns before anything else is set up.
        // The static flag lets the next Start of this scene continue.
        if (firstTimeLoad && isTesting)
        {
            firstTimeLoad = false;
            SceneManager.LoadScene("Main");
            return;
        }
        else if (isTesting)
        {
            //Destroy any temp object
            var tempCanvas = GameObject.Find("CanvasTemp");
            if (tempCanvas != null)
            {
                GameObject.Destroy(tempCanvas);
            }

            GameObject canvas = GameObject.Find("Canvas(Clone)");
            Utils.FindDeepChild(canvas.transform, "OutSideLayer").gameObject.SetActive(false);

            SoundPlayer.Ins.muteSound(false);
            SoundPlayer.Ins.muteMusic(true, true);
        }

        AnimClipEventSetter.AutoSetAnimClipEvent();
        Statictics.Ins.ResetDataForNewMatch();

        // Clearing only depth keeps the 2D camera from wiping what the 3D camera has already
        // drawn.
        var cameraGo = GameObject.Find("Camera2D");
        if (cameraGo != null)
        {
            cameraGo.GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
        }

        ins = GetComponent<InGameController>();

        // The group is set before CreateComponent and CreateWeapon load any resources.
        ResLoader.SetResourceGroupName(CydaFen.ResGroup.InGame.ToString());

        // This must come before the weapon loop, because guns are handed to player_ and avatars
        // attach to the player transform.
        CreateComponent();

        var wIDsOntool = new List<CydaFen.WeaponID>();
        var startFocusingWeapon = CydaFen.WeaponID.None;

        // Campaign equips every saved weapon and focuses the one in the Primary slot. If no weapon
        // is in that slot, the focus stays None.
        if (curMode == CydaFen.GameMode.Campaign)
        {
            var equipedWeapons = PlayerSave.Ins.GetEquipedWeapons();
            foreach (var weapon in equipedWeapons)
            {
                wIDsOntool.Add(weapon.id);

                if(weapon.equipSlot == (int)CydaFen.WeaponEquipSlot.Primary)
                {
                    startFocusingWeapon = weapon.id;
                }
            }
        }
        else if (curMode == CydaFen.GameMode.Daily)
        {
            // Daily gives exactly one weapon, the daily one, and focuses it.
            wIDsOntool.Add(GlobalController.Ins.GetDailyWeaponID());
            startFocusingWeapon = wIDsOntool[0];
        }

        foreach (var wID in wIDsOntool)
        {
            // GetWeaponType returns Range for every ID except None, so every listed ID becomes a
            // gun.
            if (GetWeaponType(wID) == CydaFen.WeaponType.Range)
            {
                var gun = CreateWeapon(wID);
                player_.HoldWeapon(gun);
            }
        }

        player_.SetUsingWeapon(startFocusingWeapon);

        if (curMode == CydaFen.GameMode.Campaign)
        {
            spawner = gameObject.AddComponent<ZSpawner>();
            // Campaign zombie HP is set here from the level formula, using whatever currentHPMul
            // holds when the zombie spawns.
            spawner.SetSpawnZombieCB(delegate (CydaFen.ZombieID zombieID, GameObject zGO) {
                ZombieInfo info = new ZombieInfo(zombieID, zGO.GetComponent<Zombies>());

                info.currentHP = (int)GetZombieHP(zombieID, currentHPMul);
                listZombiesOnLevel.Add(info);

            });
        }
        else if (curMode == CydaFen.GameMode.Daily)
        {
            // Returns the Daily spawn pacing to its starting values for this match.
            dailySpawnZCount = 0;
            curSpawnInterval = Config.START_SPAWN_SPEED_SEC;
            beginSpawnTime = -1;
            spawner2 = gameObject.AddComponent<ZSpawner2>();
        }

        // Each handler registered here has a matching removeListener in OnDestroy.
        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnBulletFire.ToString(), OnBulletHitObj);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnStartCombat.ToString(), OnStartCombat);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.Input_PullTrigger.ToString(), OnPullTrigger);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.Input_ReleaseTrigger.ToString(), OnReleaseTrigger);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.Input_ChangeWeapon.ToString(), OnPressChangeWeapon);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.Input_Reload.ToString(), OnReloadWeapon);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.Statictics_BulletHit.ToString(), OnStaticticsBulletFire);

        InitAfterStart();
    }

    private void OnStaticticsBulletFire(object obj)
    {
        Statictics.Ins.shootHitInMatch++;
    }

    private void InitAfterStart()
    {
        // Deferred by one frame through Invoker. The HUD is then filled for the active weapon. The
        // change-weapon button shows only in Campaign, and only when a weapon sits in the
        // Secondary slot.
        Invoker.invokeLaterFrame(() =>
        {
            var activeWeaponID = player_.GetActiveWeapon().wID;
            GameUtil.Ins.SetCombatHUDInfoWith(activeWeaponID, curMode);

            if (curMode == CydaFen.GameMode.Campaign && PlayerSave.Ins.GetWeaponAtlSlot((int)CydaFen.WeaponEquipSlot.Secondary) != null)
            {
                CombatHUD.Ins.SetShowChangeWeaponButton(true);
            }
            else
            {
                CombatHUD.Ins.SetShowChangeWeaponButton(false);
            }
            
        });
    }

    /// <summary>
    /// Adds the TransIdentifier component, creates the player and instantiates the combat HUD under
    /// InGameLayer. The HUD is stretched to fill that layer and centred.
    /// </summary>
    private void CreateComponent()
    {
        gameObject.AddComponent<TransIdentifier>();
        player_ = Utils.Create<Player_>();

        GameObject combatHUDView = (GameObject)Instantiate(ResLoader.Ins.Load<UnityEngine.Object>("UI/CombatHUD"));
        combatHUDView.transform.SetParent(GameObject.Find("InGameLayer").transform);
        Utils.StretchRectTransform(combatHUDView.GetComponent<RectTransform>());
        combatHUDView.transform.localPosition = Vector3.zero;
    }

    private void OnDestroy() {

        // Removes the same handlers Start registered, so events fired after this controller is
        // destroyed do not reach it.
        EventManager.removeListener(CydaFen.GameEvent.Input_ChangeWeapon.ToString(), OnPressChangeWeapon);
        EventManager.removeListener(CydaFen.GameEvent.OnBulletFire.ToString(), OnBulletHitObj);
        EventManager.removeListener(CydaFen.GameEvent.OnStartCombat.ToString(), OnStartCombat);
        EventManager.removeListener(CydaFen.GameEvent.Input_PullTrigger.ToString(), OnPullTrigger);
        EventManager.removeListener(CydaFen.GameEvent.Input_ReleaseTrigger.ToString(), OnReleaseTrigger);
        EventManager.removeListener(CydaFen.GameEvent.Input_Reload.ToString(), OnReloadWeapon);
        EventManager.removeListener(CydaFen.GameEvent.Statictics_BulletHit.ToString(), OnStaticticsBulletFire);
    }

    private void OnStartCombat(object obj)
    {
        // In Campaign, the multiplier below is set before the spawner begins, so every Campaign
        // zombie spawns with it.
        if (curMode == CydaFen.GameMode.Campaign)
        {
            CydaFen.WeaponID wIDOut = CydaFen.WeaponID.None;
            GlobalController.Ins.GetMaxRankWeapon(out wIDOut);
            
            // The multiplier grows from 1 toward MAX_Z_HP_MUL with the level: level 5 of 10 with
            // MAX_Z_HP_MUL 3 gives 0.5 * 2 + 1 = 2.
            currentHPMul = (float)GlobalController.Ins.GetPlayingLevel() / CydaFen.Const.MAX_LEVEL * (CydaFen.Const.MAX_Z_HP_MUL - 1) + 1;

            spawner.Begin(0.5f);
        }
        else if (curMode == CydaFen.GameMode.Daily)
        {
            // Starts the Daily chain with a Jill zombie after 2 s. Each later spawn is scheduled
            // from OnSpawnZombie.
            spawner2.ScheduleNextSpawn(2, CydaFen.ZombieID.Jill);
        }
        
    }

    /// <summary>
    /// Turns one attack into damage. It picks targets by explosion radius or by ray, drops targets
    /// that are already dead, subtracts HP in the records and then tells each zombie how it was
    /// hit.
    /// </summary>
    private void OnBulletHitObj(object obj)
    {
        var atkData = (PlayerAtkData)obj;
        var wCfg = GetWeaponInfo(atkData.weaponID).wCfg;

        List<Transform> listTargetTrans = null;
        List<Vector3> listPoint = new List<Vector3>();
        float dmg = GetWeaponDmg(atkData.weaponID); 
        bool isAffectedByRadius = false;

        // An explosionRadius of -1 marks a weapon that damages only what its rays touch.
        if (wCfg.techData.explosionRadius != -1)
        {
            isAffectedByRadius = true;
            listTargetTrans = GetZomAffectedByRadius(atkData, wCfg.techData.explosionRadius);
        }
        else
        {
            isAffectedByRadius = false;
            listTargetTrans = GetZomAffectedByRayCast(atkData);
        }

        var listCleanZombieTrans = new List<Transform>();

        // The loop runs backwards, so RemoveAt does not skip the element after a removed one. A
        // dead zombie is left out of the damage pass and keeps prevHP at 0.
        for (int i = listTargetTrans.Count - 1; i >= 0; i--)
        {
            var zombieTrans = listTargetTrans[i];
            var zInfo = GetZInfo(zombieTrans);
            if (zInfo.currentHP <= 0)
            {
                listTargetTrans.RemoveAt(i);
                if (zInfo.prevHP > 0)
                {
                    zInfo.prevHP = 0;
                }
            }
        }

        foreach (var zombieTrans in listTargetTrans)
        {
            var affData = new AffectZomData();
            affData.affectType = wCfg.affecType;
            var zInfo = GetZInfo(zombieTrans);

            if (isAffectedByRadius == false)
            {
                // Ray damage scales with the number of this attack's rays on the zombie. For
                // example, 3 pellets at 10 each deal 30. prevHP is saved first so the zombie can
                // see the drop.
                var listRay = Utils.GetCountDetail<RaycastHit>(zombieTrans);
                zInfo.prevHP = zInfo.currentHP;
                zInfo.currentHP -= (int)(dmg * listRay.Count);
                affData.listAffectedPartTrans = GetListTransform(listRay);
                affData.listAffectedPoints = GetListVetor3(listRay);
                if (wCfg.techData.pushForceMag != -1)
                {
                    // The ray push follows the camera's forward direction.
                    affData.pushForce = Camera.main.transform.forward * wCfg.techData.pushForceMag;
                }
            }
            else
            {
                // The radius hit deals one dmg per listing and leaves prevHP as it was.
                zInfo.currentHP -= (int)dmg;
                affData.listAffectedPartTrans = null;
                affData.listAffectedPoints = atkData.listImpacPoint;
                if (wCfg.techData.pushForceMag != -1)
                {
                    // The blast pushes the zombie away from the first impact point.
                    affData.pushForce = (zombieTrans.position - atkData.listImpacPoint[0]).normalized * wCfg.techData.pushForceMag;
                }
            }         

            // The zombie is told after its record has changed, so it reads the new HP through
            // GetZomStatusAfterAffected.
            zInfo.zombie.AffectedBy(affData);

        }
    }

    private List<Transform> GetZomAffectedByRayCast(PlayerAtkData playerAtkData)
    {
        // Groups ray hits by the zombie root found by tag on a parent. OnBulletHitObj reads the
        // per-zombie hits from this same Utils counting pass through GetCountDetail.
        Utils.StartCount();

        for (int i = 0; i < playerAtkData.listRaycastHit.Count; i++)
        {
            var rh = playerAtkData.listRaycastHit[i];
            if (rh.collider != null)
            {
                var zomGO = Utils.FindSpecialParentTag(rh.collider.gameObject, CydaFen.Const.Tag_Zombie);
                if (zomGO != null)
                {
                    Utils.Count(zomGO.transform, rh);
                }
            }
        }

        return Utils.GetCountingList<Transform>();
    }

    /// <summary>
    /// Adds every tracked zombie within radius of each impact that had a collider. A zombie near
    /// two impacts is listed twice and so takes damage twice. Rays that hit nothing cause no blast.
    /// </summary>
    private List<Transform> GetZomAffectedByRadius(PlayerAtkData playerAtkData, float radius)
    {
        var listZom = new List<Transform>();

        for (int i = 0; i < playerAtkData.listRaycastHit.Count; i++)
        {
            if (playerAtkData.listRaycastHit[i].collider != null)
            {
                var impactPoint = playerAtkData.listImpacPoint[i];
                var sqrRadius = radius * radius;
                foreach (var zInfo in listZombiesOnLevel)
                {
                    // Comparing squared distances avoids a square root for each zombie.
                    if ((zInfo.zombie.transform.position - impactPoint).sqrMagnitude <= sqrRadius)
                    {
                        listZom.Add(zInfo.zombie.transform);
                    }
                }
            }
        }

        return listZom;
    }

    /// <summary>
    /// Estimates the seconds needed to kill the zombie at a DPS that rises linearly with the best
    /// weapon rank. With BaseDPS 10, DPSStep 5 and rank 2, DPS is 20, so 100 HP takes 5 s.
    /// </summary>
    public float GetTimeToKill(CydaFen.ZombieID zombieID)
    {
        var weapons = PlayerSave.Ins.GetEquipedWeapons();
        CydaFen.WeaponID wIDOut = CydaFen.WeaponID.None;
        var maxRank = GlobalController.Ins.GetMaxRankWeapon(out wIDOut);
        var DPS = CydaFen.Const.DPSStep * maxRank + CydaFen.Const.BaseDPS;
        var zombieHP = GetZombieHP(zombieID, currentHPMul);
        return zombieHP / DPS;
    }

    public Transform GetPlayerTrans()
    {
        // The first call finds the Player-tagged object, and later calls reuse the cached
        // transform.
        if (playerTrans == null)
        {
            playerTrans = GameObject.FindGameObjectWithTag(CydaFen.Const.Tag_Player).transform;
        }

        return playerTrans;
    }

    /// <summary>
    /// The result stays aligned by index with GetListVetor3 for the same ray list.
    /// </summary>
    private List<Transform> GetListTransform(List<RaycastHit> listRayCast)
    {
        var listTrans = new List<Transform>();
        foreach (var rayCast in listRayCast)
        {
            listTrans.Add(rayCast.collider.transform);
        }

        return listTrans;
    }

    private List<Vector3> GetListVetor3(List<RaycastHit> listRayCast)
    {
        var listPoint = new List<Vector3>();
        foreach (var rayCast in listRayCast)
        {
            listPoint.Add(rayCast.point);
        }

        return listPoint;
    }

    /// <summary>
    /// Linear search by transform. It returns null for a zombie this controller is not tracking.
    /// </summary>
    private ZombieInfo GetZInfo(Transform zombieTrans)
    {
        foreach (var zInfo in listZombiesOnLevel)
        {
            if (zInfo.zombie.transform == zombieTrans)
            {
                return zInfo;
            }
        }

        return null;
    }

    public Transform ZombieAskForMainTargetTrans()
    {
        return GetPlayerTrans();
    }

    /// <summary>
    /// Only attacks on the cached player transform get canAtk. Attacks are allowed while HP is 0 or
    /// more, so at 0 the next attack reaches ZombieAffectObject, which ends the match.
    /// </summary>
    public ResZombieAtkableData RequestAtkableData(Transform targetTrans)
    {
        var ans = new ResZombieAtkableData();

        if (targetTrans == playerTrans)
        {
            if (playerStat.hp >= 0)
            {
                ans.canAtk = true;
            }
            else
            {
                ans.canAtk = false;
                ans.failedReason = CydaFen.Reason.OutOfHP;
            }
        }


        return ans;
    }

    /// <summary>
    /// HP is not floored here, so both values can be negative after overkill.
    /// </summary>
    public ZomStatus GetZomStatusAfterAffected(Zombies zombie)
    {
        var zomStatus = new ZomStatus();
        var zInfo = GetZInfo(zombie.transform);
        zomStatus.hp = zInfo.currentHP;
        zomStatus.preHP = zInfo.prevHP;
        return zomStatus;
    }

    public void OnZombieFinishedDead(Zombies deadZom)
    {
        deadZCount++;
        Statictics.Ins.infectedKillInMatch++;

        if (curMode == CydaFen.GameMode.Campaign)
        {
            // A Campaign win comes when the dead count reaches the spawner's total. When the dead
            // count equals the total minus GetRemainZ(), ForceSpawnZ is called instead. For
            // example, with a total of 20 and 5 remaining, that happens at the 15th death.
            int totalSpawnedZom = ZSpawner.Ins.GetTotalZ();
            if (deadZCount >= totalSpawnedZom)
            {
                OnEndMatch(true);
            }
            else if (deadZCount == totalSpawnedZom - ZSpawner.Ins.GetRemainZ()) //force spawn
            {
                ZSpawner.Ins.ForceSpawnZ();
            }
        }

        // The record is dropped after the end check, and Daily never ends on kills.
        RemoveZombie(deadZom);
    }

    /// <summary>
    /// Removes the HP record and destroys the zombie object, so later radius checks no longer see
    /// it.
    /// </summary>
    private void RemoveZombie(Zombies deadZ)
    {
        ZombieInfo zInfo = GetZInfo(deadZ.transform);
        listZombiesOnLevel.Remove(zInfo);
        Destroy(deadZ.gameObject);
    }

    private void OnEndMatch(bool isWin)
    {
        // isEndMatch stays true for the rest of the scene, so a later win or loss is ignored.
        if (isEndMatch)
        {
            return; //anti recall this func multi time this frame
        }

        isEndMatch = true;
        Statictics.Ins.isMatchWon = isWin;
        CombatHUD.Ins.LockInput();
        CombatHUD.Ins.CancelAllInput();
        // Only Daily creates spawner2, and it stops spawning here. The Campaign spawner is not
        // stopped by this method.
        if(spawner2 != null)
        {
            spawner2.StopSpawn();
        }
        // After the result display finishes, Daily shows the challenge dialog and grants its coin
        // reward, while Campaign pushes the mission dialog. Both then transition out, destroy the
        // HUD and load Main.
        CombatHUD.Ins.ShowMissionResult(isWin, delegate {
            if (curMode == CydaFen.GameMode.Daily)
            {
                var d = DialogCreator.Ins.CreateDialogChallengeResult();
                DialogCreator.Ins.PushDialog(d.transform);
                var coinEarn = GlobalController.Ins.RewardDailyTargetChallenge();
                GlobalController.Ins.SetInfoForDialogChallengeResult(d, coinEarn);
            }
            else if(curMode == CydaFen.GameMode.Campaign)
            {
                var d = DialogCreator.Ins.CreateDialogMissionResult(showRightAway: false);
                DialogCreator.Ins.PushDialog(d.transform);
            }

            SceneTrans.Ins.TransitionToLevelSelection(delegate {
                GameObject.Destroy(CombatHUD.Ins.gameObject);
                SceneManager.LoadScene("Main");
            });
        });
        
    }

    public void ZombieAffectObject(ZomAffectData affectData)
    {
        // Damage applies only while HP is above 0, and HP stops at 0. The hit that takes HP to 0
        // does not end the match; the next zombie attack does.
        if (playerStat.hp > 0)
        {
            var zCfg = Config.GetZombieCfg(affectData.zombie.GetZombieID());
            // healthLost adds the full zombie damage even when less HP was left. For example, 5 HP
            // hit for 10 adds 10 to healthLost and leaves HP at 0.
            Statictics.Ins.healthLost += zCfg.dmg;
            playerStat.hp = Mathf.Max(playerStat.hp - zCfg.dmg, 0);
            float hpPercent = (float)playerStat.hp / (float)playerStat.maxHP;
            CombatHUD.Ins.DrawGetHit(hpPercent);
            int soundID = UnityEngine.Random.Range(1, 3);//1->2
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>(string.Format("Sounds/Player_GetHit_" + soundID)));
        }
        else
        {
            OnEndMatch(false);
        }
        
    }

    /// <summary>
    /// Lazily builds and caches the pair on first lookup, so later calls return the same
    /// WeaponInfo.
    /// </summary>
    private WeaponInfo GetWeaponInfo(CydaFen.WeaponID ID)
    {
        WeaponInfo info;
        if (!dicWeapons.TryGetValue(ID, out info))
        {
            info = new WeaponInfo(Config.GetWeaponCfg(ID), PlayerSave.Ins.GetWeaponSave(ID));
            dicWeapons.Add(ID, info);
        }
        return info;
    }

    /// <summary>
    /// Per-ray damage. A missing save counts as star 0. Each step truncates to an int.
    /// </summary>
    private int GetWeaponDmg(CydaFen.WeaponID wID)
    {
        var wCfg = Config.GetWeaponCfg(wID);
        var wSave = PlayerSave.Ins.GetWeaponSave(wID);
        float retDmg = wCfg.techData.dmgPerAtk;

        int wUpgradeStar = 0;
        if(wSave != null)
        {
            wUpgradeStar = wSave.upgradeStar.GetSecureValue<int>(-1);
        }
        

        if(wUpgradeStar > 0) //! 0 = is star 0
        {
            // Star n uses upgrade entry n-1. For example, 40 damage with a 25% bonus gives (25 +
            // 100) / 100 × 40 = 50.
            retDmg = (int)((wCfg.listUpgradeData[wUpgradeStar - 1].dmgPercent + 100) / 100.0f * wCfg.techData.dmgPerAtk);
        }

        // Splits a round's damage across its rays. 50 damage with 5 rays gives 10 per ray, which
        // OnBulletHitObj multiplies back by the rays that hit.
        return (int)(retDmg / wCfg.techData.shootRayPerRound);
    }

    public void OnInputBuyAmmo()
    {
        var weaponID = player_.GetActiveWeapon().wID;
        var wCfg = Config.GetWeaponCfg(weaponID);

        // Daily and melee weapons return before any gold is spent.
        if (curMode == CydaFen.GameMode.Daily)
        {
            return; //unlimited ammo
        }

        if (wCfg.weaponType == CydaFen.WeaponType.Melee)
        {
            return; //unlimited ammo 
        }

        var wSave = PlayerSave.Ins.GetWeaponSave(weaponID);
        var cost = wCfg.ammoPrice.GetSecureValue<int>(-1);
        var myGold = PlayerSave.Ins.GetGold().GetSecureValue<int>(-1);

        // One purchase adds a full magazine to the reserve. For example, with 100 gold, a price of
        // 30, a magazine of 12 and 24 in reserve, the result is 70 gold and 36 in reserve. Gold,
        // the save, the live gun and the HUD are all updated.
        if (myGold >= cost)
        {
            myGold -= cost;
            PlayerSave.Ins.GetGold().SetValue(myGold);

            var ammo = wSave.bulletTotal.GetSecureValue<int>(-1);
            ammo += wCfg.techData.magazineSize;

            wSave.bulletTotal.SetValue(ammo);
            // Until the gun's first SaveGun the save and the gun keep separate counters; the gun fires from its own.
            ((Gun)player_.GetActiveWeapon()).ammoTotal.SetValue(ammo);
            PlayerSave.Ins.ScheduleSave();

            CombatHUD.Ins.ShowAmmoCost(-cost);
            CombatHUD.Ins.SetAmmoInTotal(ammo);
        }
        else
        {
            GameUtil.Ins.CreateNotificationInSufficentGold();
        }
    }

    /// <summary>
    /// Config HP times the Campaign multiplier times the level's hpMul, never below 1. For example,
    /// 100 × 2 × 1.5 gives 300.
    /// </summary>
    private float GetZombieHP(CydaFen.ZombieID zID, float currentHPMul)
    {
        var zCfg = Config.GetZombieCfg(zID);
        var lvData = Config.GetLevelData(GlobalController.Ins.GetPlayingLevel());
        return Mathf.Max(zCfg.HP * currentHPMul * lvData.hpMul, 1);
    }

    public CydaFen.WeaponType GetWeaponType(CydaFen.WeaponID id)
    {
        // Only None counts as melee. Every real weapon ID is treated as ranged.
        if (id == CydaFen.WeaponID.None)
        {
            return CydaFen.WeaponType.Melee;
        }
        else
        {
            return CydaFen.WeaponType.Range;
        }
    }
}
