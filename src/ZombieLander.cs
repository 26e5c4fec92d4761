/*
 * Drives one concrete zombie type, with behaviour chosen per ZombieID. It picks movement and
 * attack animator parameters, reacts to shots and flame, and plays matching sounds. A hit runs
 * through ProcessAffectedBy, which stores the base class's completion callback. DoneGetHit later
 * calls that callback, either from an animation event, from the flame wear-off timer or five
 * delays after death. Attacks repeat through StartToAtk rescheduling itself, except the bite,
 * which is re-checked on each OnHit animation event. Any hit cancels the pending attack.
 */
using System.Collections.Generic;
using UnityEngine;

public class ZombieLander : Zombies
{

    /// <summary>
    /// Values written to the animator's AttackType integer; the move, get-hit and dead groups below
    /// feed MoveType, GetHitType and DeadType.
    /// </summary>
    const int atk_bite = 0;
    const int atk_lefHand = 1;
    const int atk_combo4 = 2;
    const int atk_sequence4 = 3;
    const int atk_heavy = 4;

    const int move_walk_headDown = 0;
    const int move_walk_headUp = 1;
    const int move_hyperChase_female = 10;
    const int move_hyperChase_male = 11;

    const int gethit_head = 0;
    const int gethit_left = 1;
    const int gethit_right = 2;
    const int gethit_onFire = 3;

    const int dead_front = 0;
    const int dead_back = 1;

    public CydaFen.ZombieID id;
    /// <summary>
    /// Set when flame first takes hold and cleared by DoneGetHit. While it is set, further flame
    /// hits only restart the wear-off timer, and CanAtk allows attacks regardless of hp.
    /// </summary>
    private bool isGetingFlame;

    private FootMotor motor;
    private AIRootMotion rootMotionCrl;
    /// <summary>
    /// Completion callback handed in by the base class. It is overwritten by each hit and not
    /// cleared after it is called, so every later DoneGetHit calls the most recent one again.
    /// </summary>
    private System.Action<object> doneProcessAffected;

    ParticleSystem flamePar;
    ParticleSystem.EmissionModule flameEmission;
    /// <summary>
    /// Emission rate the flame particles had when first fetched; each new flame hit restores it,
    /// and the wear-off tween fades from it to zero.
    /// </summary>
    float initFlameEmissRate;

    private Transform headTrans;
    


    protected override void Start()
    {
        base.Start();
        motor = gameObject.AddComponent<FootMotor>();
        rootMotionCrl = gameObject.AddComponent<AIRootMotion>();
        ragdoll = gameObject.AddComponent<Ragdollable>();

        headTrans = Utils.FindDeepChild(transform, "Head");

        //zombShadow
        GameObject zombieShadowGO = Object.Instantiate(ResLoader.Ins.Load<Object>("Others/ZombieShadow") as GameObject) as GameObject;
        zombieShadowGO.transform.SetParent(transform);
        Utils.SetDefault(zombieShadowGO.transform);
    }

    public override CydaFen.ZombieID GetZombieID()
    {
        return id;
    }

    

    protected override void ContinuesAfterAffected(AffectZomData affectedData)
    {
        // Picks up again after a hit: attack at once if the attack trigger still holds the target,
        // otherwise walk toward it again.
        if (isMainTargetInAtkRange)
        {
            StartToAtk(mainTarget);
        }
        else
        {
            MoveToTarget(mainTarget);
        }
    }

    bool isAlive = true;
    int atkAnimType = -1;

    private void PlayAtkSound()
    {
        if (IsZombieMale())
        {
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Cop_AtkSound"));
        }
        else
        {
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Female_Zombie_Bite"));
        }
    }

    private void PlayGetHitSound(AffectZomData affectData)
    {
        if (affectData.affectType == CydaFen.AffectType.Shot)
        {
            if (IsZombieMale())
            {
                // Random.Range with integers excludes the maximum, so this gives 1 or 2, while the
                // female branch below gives 1 to 3.
                int snd_idx = Random.Range(1, 3);
                SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Male_Zombie_GetHit_" + snd_idx));
            }
            else
            {
                int snd_idx = Random.Range(0, 3) + 1;
                SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Female_Zombie_GetHit" + snd_idx));
            }
        }
        else if (affectData.affectType == CydaFen.AffectType.Flame)
        {
            if (IsZombieMale())
            {
                SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Burning_Zombie_Man"));
            }
            else
            {
                SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Burning_Zombie_Woman"));
            }
        }

    }

    private void PlayDeadSound()
    {
        if (IsZombieMale())
        {
            int snd_idx = Random.Range(1, 3);
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Male_Zombie_GetHit_" + snd_idx));
        }
        else
        {
            int snd_idx = Random.Range(0, 3) + 1;
            SoundPlayer.Ins.playSound(ResLoader.Ins.Load<AudioClip>("Sounds/Zombies/Female_Zombie_GetHit" + snd_idx));
        }
    }

    protected bool IsZombieMale()
    {
        // Only Jill and Witcher count as female; every other ID, including ones added later, uses
        // the male sounds.
        return !(id == CydaFen.ZombieID.Jill || id == CydaFen.ZombieID.Witcher);
    }

    protected override void MoveToTarget(Transform target)
    {
        animator.SetTrigger("Move");
        animator.SetInteger("MoveType", GetMoveType(GetZombieID()));
        // The motor is given the target's position at this moment, not the transform, so a moving
        // target needs a fresh call.
        motor.MoveTo(target.position);
        // A random offset from 0 to 1 so zombies using the same walk cycle do not step in unison.
        animator.SetFloat("MoveCycleOffset", Random.Range(0f, 1f));
    }

    //-----------------------------------------------------
    //                  AFFECTED ------------------------
    //-----------------------------------------------------

    private int GetMoveType(CydaFen.ZombieID zombieID)
    {
        if (zombieID == CydaFen.ZombieID.Jill || zombieID == CydaFen.ZombieID.Witcher)
            return move_hyperChase_female;
        else if (zombieID == CydaFen.ZombieID.Yakuza)
            return move_hyperChase_male;
        else
            return move_walk_headDown;
    }

    protected override void ProcessAffectedBy(AffectZomData affectedData, System.Action<object> doneProcess)
    {
        ZomStatus statusAfterAffect = env.GetZomStatusAfterAffected(this);

        // Both values at or below zero means the zombie was already dead before this hit, so the
        // hit is ignored and the callback is never stored.
        if (statusAfterAffect.preHP <= 0 && statusAfterAffect.hp <= 0)
            return;

        bool causeDead = statusAfterAffect.hp <= 0;

        doneProcessAffected = doneProcess;
        // Cancels any scheduled repeat attack; ContinuesAfterAffected restarts the attack or the
        // movement once the hit is done.
        Invoker.Remove(StartToAtk);

        //first get the close part by which the zombie is affected
        Rigidbody zomPartCloseTOAffectByHit = null;
        if (affectedData.affectType == CydaFen.AffectType.Shot)
        {

            if (affectedData.listAffectedPartTrans == null)
            {
                // Without the exact parts that were hit, the nearest ragdoll rigidbody to the
                // first impact point stands in for the hit part.
                zomPartCloseTOAffectByHit = GetRidBodyClosetTo(ragdoll.GetRids(), affectedData.listAffectedPoints[0]);
            }
            else
            {
                zomPartCloseTOAffectByHit = affectedData.listAffectedPartTrans[0].GetComponent<Rigidbody>();
            }
        }

        //get the zomHitPart by matching the zomeParts
        CydaFen.ZombieHitPart zomHitPart = CydaFen.ZombieHitPart.Left;
        // Flame hits never set a rigidbody, so they keep the Left default.
        if(zomPartCloseTOAffectByHit != null)
        {
            zomHitPart = GetHitPart(zomPartCloseTOAffectByHit.transform, affectedData.listAffectedPoints[0]);
        }

        if (causeDead)
        {
            // A zero push force plays a dead animation, falling backward for head hits and forward
            // otherwise; any other force hands the body to the ragdoll at the hit part instead.
            if (affectedData.pushForce == Vector3.zero)
            {
                if (CydaFen.ZombieHitPart.Head != zomHitPart)
                {
                    animator.SetInteger("DeadType", dead_front);
                }
                else
                {
                    animator.SetInteger("DeadType", dead_back);
                }
                animator.SetTrigger("Dead");
                PlayDeadSound();
            }  
            else
            {
                ragdoll.ApplyForce(affectedData.pushForce, zomPartCloseTOAffectByHit);
            }

            // The completion callback runs after this delay whatever way the zombie fell, which
            // leads the base class to start the dissolve.
            Invoker.invoke(DoneGetHit, 5f);
            motor.Stop();
        }
        else
        {
            //if a normally affect, like get hit

            if (affectedData.affectType == CydaFen.AffectType.Shot)
            {

                //if existing getting hit anim, return
                if (Utils.IsAnimatorInTag(animator, "GetHit", 0))
                {
                    // A hit during a running get-hit animation adds no new reaction, but its
                    // callback has already replaced the stored one, so the animation's DoneGetHit
                    // event will call the newest callback.
                    return;
                }
                else
                {
                    animator.SetTrigger("GetHit");
                    animator.SetInteger("GetHitType", GetHitType(zomHitPart));
                    PlayGetHitSound(affectedData);
                }

            }
            else if (affectedData.affectType == CydaFen.AffectType.Flame)
            {
                //cancel the fx fade out of flame
                Invoker.Remove(FxFlameWearOff);
                // Each flame hit pushes the wear-off back to a full FlameFxDuration, so continued
                // burning keeps the effect alive.
                Invoker.invoke(FxFlameWearOff, CydaFen.Const.FlameFxDuration);

                //if is already getting on flame, just ignore the get flame affect
                if (isGetingFlame)
                {
                    return;
                }

                isGetingFlame = true;

                //if not getting flame yet, play the flame get hit anim then play the on_flame anim
                animator.SetTrigger("GetHit");
                animator.SetInteger("GetHitType", gethit_onFire);

                if (flamePar == null)
                {
                    // The particle system is taken from the pool once and then reused by every
                    // later flame hit on this zombie.
                    flamePar = Pool.getGameObject( ResLoader.Ins.Load<Object>(CydaFen.Const.Asset_Fire_Small_Loop, true) ).GetComponent<ParticleSystem>();
                    flameEmission = flamePar.emission;
                    initFlameEmissRate = flameEmission.rateOverTimeMultiplier;
                }
                
                flameEmission.rateOverTimeMultiplier = initFlameEmissRate;

                flamePar.transform.SetParent(this.transform);
                flamePar.transform.localPosition = Vector3.zero;
            }

        }
    }

    private void FxFlameWearOff(object data = null)
    {
        if (flamePar != null)
        {
            // Fades the emission to zero over 0.5 rather than removing the particle object, which
            // stays parented to the zombie.
            LeanTween.value(flamePar.gameObject, initFlameEmissRate, 0f, .5f)
                    .setOnUpdate((float newVal) => {
                        flameEmission.rateOverTimeMultiplier = newVal;
                    });
        }

        // Ends the flame state only for a living zombie; a dead one finishes through the timer set
        // on death.
        if(env.GetZomStatusAfterAffected(this).hp > 0)
        {
            DoneGetHit();
        }
    }

    private int GetHitType(CydaFen.ZombieHitPart hitPart)
    {
        if (hitPart == CydaFen.ZombieHitPart.Head)
        {
            return gethit_head;
        }
        else if (hitPart == CydaFen.ZombieHitPart.Left)
        {
            return gethit_left;
        }
        else if (hitPart == CydaFen.ZombieHitPart.Right)
        {
            return gethit_right;
        }
        else
        {
            // Any hit part other than Head, Left or Right falls back to the head reaction.
            return gethit_head;
        }
    }

    protected override void OnAnimClipEvent(AnimEventListener.CallBackData cbData)
    {
        if (cbData.eventName == CydaFen.Const.AnimEvent_OnHit)
        {
            CheckToLookAt(mainTarget);

            // The bite has no timer, so each hit event checks whether the target can still be
            // attacked and goes idle if it cannot; the hit below is still reported either way.
            if(IsAtkAnimContiuos(atkAnimType))
            {
                ResZombieAtkableData rzaData = env.RequestAtkableData(mainTarget);
                if (!rzaData.canAtk)
                {
                    animator.SetTrigger("Idle");
                }
            }

            ZomAffectData zAffectData = new ZomAffectData();
            zAffectData.affectedTrans = mainTarget;
            zAffectData.zombie = this;
            env.ZombieAffectObject(zAffectData);
        }else if (cbData.eventName == CydaFen.Const.AnimEvent_DoneGetHit)
        {
            DoneGetHit();
            Debug.Log("Done get hit in anim");
        }
    }

    protected void DoneGetHit()
    {
        isGetingFlame = false;
        if (doneProcessAffected != null)
        {
            doneProcessAffected(null);
        }
    }

    //-----------------------------------------
    //--------------- ATTACK ------------------
    //-----------------------------------------

    private int GetAtkAnimType()
    {
        if(id == CydaFen.ZombieID.Cop)
        {
            return atk_lefHand;
        }else if(id == CydaFen.ZombieID.Jill)
        {
            return atk_bite;
        }else if (id == CydaFen.ZombieID.Witcher)
        {
            return atk_sequence4;
        }else if (id == CydaFen.ZombieID.Yakuza)
        {
            return atk_combo4;
        }else if (id == CydaFen.ZombieID.Parasite)
        {
            return atk_heavy;
        }
        else
        {
            return atk_lefHand;
        }
    }

    protected CydaFen.ZombieHitPart GetHitPart(Transform hitTrans, Vector3 hitPoint)
    {
        if (hitTrans == headTrans)
            return CydaFen.ZombieHitPart.Head;
        else if (hitTrans == null)
            return CydaFen.ZombieHitPart.Left;
        else
        {
            // The hit point in the zombie's local space decides the side: local x of 0.2 gives
            // Right, and zero or less gives Left.
            if (transform.InverseTransformPoint(hitPoint).x > 0)
                return CydaFen.ZombieHitPart.Right;
            else
                return CydaFen.ZombieHitPart.Left;
        }
    }

    protected void StartToAtk(object data)
    {
        //condition, target must exist
        if (this == null)
            return;
        if (env.GetZomStatusAfterAffected(this).hp <= 0)
            return;

        Transform atkTarget = data as Transform;

        ResZombieAtkableData rzaData = env.RequestAtkableData(atkTarget);


        if (rzaData.canAtk)
        {
            motor.Pause(false);
            animator.SetTrigger("Attack");
            atkAnimType = GetAtkAnimType();
            animator.SetInteger("AttackType", atkAnimType);

            PlayAtkSound();

            // Every attack type except the bite schedules its own repeat after GetAtkInterval and
            // passes the same target again.
            if (!IsAtkAnimContiuos(atkAnimType))
            {

                Invoker.invoke(StartToAtk, GetAtkInterval(), data);
            }
        }
        else
        {
            animator.SetTrigger("Idle");
        }

    }

    private void CheckToLookAt(Transform target)
    {
        Vector3 lookPos = target.position;
        lookPos.y = transform.position.y;

        // Only turns when the target is more than 10 degrees off the forward direction, with
        // height ignored, so small differences cause no snapping.
        if (Vector3.Angle(transform.forward, lookPos - transform.position) > 10)
        {
            transform.LookAt(lookPos);
        }
    }

    protected override void TargetInBound(Transform atkTrans)
    {
        if (!CanAtk())
            return;

        StartToAtk(atkTrans);
    }

    private bool CanAtk()
    {
        if (Utils.IsAnimatorInTag(animator, "GetHit", 0))
            return false;

        // A burning zombie may attack even when hp is zero or less; otherwise an attack needs hp
        // above zero.
        if (isGetingFlame)
            return true;

        ZomStatus zStat = env.GetZomStatusAfterAffected(this);

        if (zStat.hp <= 0)
            return false;
        else
            return true;
    }

    protected float GetAtkInterval()
    {
        // Delays between repeat attacks: Yakuza 6, Witcher 10, every other ID 5. The bite never
        // uses this value.
        if (id == CydaFen.ZombieID.Yakuza)
            return 6f;
        else if (id == CydaFen.ZombieID.Witcher)
            return 10f;
        else
            return 5f;
    }

    protected bool IsAtkAnimContiuos(int atkAnimType)
    {
        return atkAnimType == atk_bite;
    }
}
