/*
 * Shared base for zombie behaviours. It finds the animator, adds a ragdoll and, one frame later,
 * asks InGameController for the main target and starts moving toward it. It listens to global
 * trigger and animation events and keeps only the ones that belong to this zombie. AffectedBy
 * spawns blood for a living hit and hands the rest to the subclass's ProcessAffectedBy. Its
 * callback then either dissolves the dead zombie and notifies the controller, or calls
 * ContinuesAfterAffected. Subclasses supply movement, attack and hit handling through the abstract
 * members.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public abstract class Zombies : MonoBehaviour
{
    protected InGameController env;
    protected Transform mainTarget;
    protected Animator animator;
    protected CydaFen.ZombieID ID;
    protected Ragdollable ragdoll;

    /// <summary>
    /// Kept up to date by the trigger events whose trigger name contains "Atk"; subclasses read it
    /// to choose between attacking and moving.
    /// </summary>
    protected bool isMainTargetInAtkRange;
    protected bool checkForReachedDestination;
    protected Transform currentTarget;
    protected Vector3 currentDestination;

    //fx
    DissolveFxController dissolveFx;

    protected virtual void Start()
    {
        animator = GetComponentInChildren<Animator>();
        ragdoll = gameObject.AddComponent<Ragdollable>();




        Invoker.invokeLaterFrame(() =>
        {
            // The deferred block may run after the zombie was destroyed; in that case it does
            // nothing, and no target lookup or movement happens.
            if (this == null)
                return;

            env = InGameController.Ins;
            mainTarget = env.ZombieAskForMainTargetTrans();
            // A null main target leaves the zombie standing until something else moves it.
            if (mainTarget != null)
            {
                MoveToTarget(mainTarget);
            }
        });


        dissolveFx = GetComponentInChildren<DissolveFxController>();



        // These are global events, so every zombie receives every one; the handlers below drop
        // those not addressed to this transform.
        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnTriggerEnter.ToString(), OnTriggerEnter_);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnTriggerExit.ToString(), OnTriggerExit_);
        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnAnimEvent.ToString(), OnAnimEvent_);

    }


    private void OnDestroy()
    {
        EventManager.removeListener(CydaFen.GameEvent.OnTriggerEnter.ToString(), OnTriggerEnter_);
        EventManager.removeListener(CydaFen.GameEvent.OnTriggerExit.ToString(), OnTriggerExit_);
        EventManager.removeListener(CydaFen.GameEvent.OnAnimEvent.ToString(), OnAnimEvent_);
    }

    private void OnTriggerExit_(object obj)
    {
        TriggerData triggerData = obj as TriggerData;
        // Only triggers processed by this zombie's own transform count.
        bool senderCorrect = triggerData.processor == transform;
        if (senderCorrect)
        {
            if (triggerData.trigger.name.Contains("Atk"))
            {
                isMainTargetInAtkRange = false;
            }
        }
    }

    private void OnTriggerEnter_(object obj)
    {
        TriggerData triggerData = obj as TriggerData;
        bool senderCorrect = triggerData.processor == transform;
        if (senderCorrect)
        {
            if (triggerData.trigger.name.Contains("Atk"))
            {
                isMainTargetInAtkRange = true;
                TargetInBound(triggerData.otherProcessor);
            }
        }
    }

    protected Rigidbody GetRidBodyClosetTo(List<Rigidbody> rids, Vector3 point)
    {
        float minDistance = float.MaxValue;
        // Requires a non-empty list. Squared distances give the same order without a square root,
        // and the strict comparison keeps the earlier body when two are equally close.
        Rigidbody ret = rids[0];

        foreach(Rigidbody rid in rids)
        {
            float curDistance = (rid.transform.position - point).sqrMagnitude;
            if (minDistance > curDistance)
            {
                ret = rid;
                minDistance = curDistance;
            }
        }

        return ret;
    }

    public virtual void AffectedBy(AffectZomData affectedData)
    {
        // Status is read once, before processing. The completion callback below uses this same
        // snapshot to decide between dissolving and carrying on.
        ZomStatus zombieStat = env.GetZomStatusAfterAffected(this);

        // Blood appears only for a living zombie, for non-flame hits that have an impact point;
        // the pooled object is returned after 0.5.
        if (zombieStat.hp > 0 && affectedData.affectType != CydaFen.AffectType.Flame && affectedData.listAffectedPoints.Count > 0)
        {
            GameObject bloodSpatch = Pool.getGameObject(ResLoader.Ins.Load<UnityEngine.Object>("Others/BloodSpatch"));
            bloodSpatch.transform.position = affectedData.listAffectedPoints[0];

            Invoker.invoke(()=> { Pool.putBackInPool(bloodSpatch); }, .5f);
        }

        ProcessAffectedBy(affectedData, (data) =>
        {
            if (zombieStat.hp <= 0)
            {
                // The controller is told the zombie is finished only once the dissolve effect
                // completes.
                dissolveFx.StartDissolve(()=> { env.OnZombieFinishedDead(this); });
            }
            else
            {
                ContinuesAfterAffected(affectedData);
            }
        });
    }

    protected abstract void TargetInBound(Transform atkTrans);

    protected virtual void OnAnimClipEvent(AnimEventListener.CallBackData cbData)
    {

    }

    protected abstract void ProcessAffectedBy(AffectZomData affectedData, Action<object> doneProcess);

    protected abstract void ContinuesAfterAffected(AffectZomData affectedData);

    protected abstract void MoveToTarget(Transform target);
    

    private void OnAnimEvent_(object data)
    {
        AnimEventListener.CallBackData cbData = data as AnimEventListener.CallBackData;

        // Uses Utils.IsParent with the sender and this transform, so only events from this
        // zombie's own hierarchy reach OnAnimClipEvent.
        if (Utils.IsParent(cbData.senderGO.transform, this.transform))
        {
            OnAnimClipEvent(cbData);
        }
    }

    public abstract CydaFen.ZombieID GetZombieID();
}
