/*
 * Base visual for a weapon. Start finds its Animator and skinned meshes. Show turns mesh rendering
 * on and plays the Show animation; Hide plays Hide, and rendering turns off when that animation
 * reports its end. SetRender, Show and Hide called before Start are queued and replayed in order
 * once Start runs. Animation events arrive through a global event channel. Each avatar ignores
 * events from other objects and lets a subclass's HandleAnimEvent claim an event first. Otherwise
 * EndHide and EndShow run the callback stored by the last Hide or Show.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponAvatar : MonoBehaviour
{
    private CydaFen.WeaponID id;
    protected List<SkinnedMeshRenderer> listSkinRenderers;
    protected Animator animator;
    protected bool isStarted = false;
    /// <summary>
    /// Holds calls made before Start, because the animator and renderer lists are only filled in
    /// Start.
    /// </summary>
    private List<System.Action> listOnInitedCB = new List<System.Action>();

    private System.Action finishedAnimHideCB;
    private System.Action finishedAnimShowCB;

    protected virtual void Start ()
    {
        isStarted = true;
        animator = GetComponentInChildren<Animator>();
        listSkinRenderers = new List<SkinnedMeshRenderer>(gameObject.GetComponentsInChildren<SkinnedMeshRenderer>());

        // Replayed after isStarted is set, so each queued call runs now and does not queue itself
        // again.
        foreach (var action in listOnInitedCB)
        {
            action();
        }

        EventManager.registerIfNotRegister(CydaFen.GameEvent.OnAnimEvent.ToString(), OnAnimEvent_);
    }

    private void OnDestroy()
    {
        EventManager.removeListener(CydaFen.GameEvent.OnAnimEvent.ToString(), OnAnimEvent_);
    }

    /// <summary>
    /// Vi tri chuyen ve render bullet xet tong quat chung cha
    /// </summary>
    protected virtual bool HandleAnimEvent(string evtName)
    {
        return false;
    }

    private void OnAnimEvent_(object obj)
    {
        AnimEventListener.CallBackData evtData = obj as AnimEventListener.CallBackData;
        // The event is broadcast to every avatar, so each one acts only on events sent by its own
        // GameObject.
        if (evtData.senderGO != gameObject)
        {
            return;
        }
        // A subclass that returns true for EndHide or EndShow stops the hide and show callbacks
        // from running.
        if (!HandleAnimEvent(evtData.eventName))
        {
            if (evtData.eventName == CydaFen.Const.AnimEvent_EndHide)
            {
                // Meshes stay visible until the hide animation ends. Only then is rendering turned
                // off and the callback run.
                SetRender(false);
                if (finishedAnimHideCB != null)
                {
                    finishedAnimHideCB();
                }
            }
            else if (evtData.eventName == CydaFen.Const.AnimEvent_EndShow)
            {
                if (finishedAnimShowCB != null)
                {
                    finishedAnimShowCB();
                }
            }
        }
    }

    public CydaFen.WeaponID GetID()
    {
        return id;
    }

    public void SetID(CydaFen.WeaponID id)
    {
        this.id = id;
    }

    public void SetRender(bool render)
    {
        if (!isStarted)
        {
            // Before Start, the renderer list is not built yet, so the call is deferred and
            // replayed from Start.
            listOnInitedCB.Add(() =>
            {
                SetRender(render);
            });
            return;
        }
        foreach (SkinnedMeshRenderer skin in listSkinRenderers)
        {
            skin.enabled = render;
        }
    }

    public void Show(System.Action onFinishedShowCB = null)
    {
        if (!isStarted)
        {
            listOnInitedCB.Add(() =>
            {
                Show(onFinishedShowCB);
            });
            return;
        }
        // Only one show callback is kept. A second Show before EndShow replaces the first
        // callback.
        finishedAnimShowCB = onFinishedShowCB;
        SetRender(true);
        animator.SetTrigger("Show");
    }

    /// <summary>
    /// Evt chuyen ve render bullet xet tong quat
    /// </summary>
    /// <param name="evtName"></param>
    /// <param name="data"></param>
    public virtual void NotifyEvent(string evtName, object data = null, params System.Action<object>[] cb)
    {
    }

    public void Hide(System.Action onFinishedAnimHide = null)
    {
        if (!isStarted)
        {
            listOnInitedCB.Add(() =>
            {
                Hide(onFinishedAnimHide);
            });
            return;
        }
        // Only one hide callback is kept. Rendering turns off later, in the EndHide handler, not
        // here.
        finishedAnimHideCB = onFinishedAnimHide;
        animator.SetTrigger("Hide");
    }
    public virtual System.Object GetProperties(string propName)
    {
        return null;
    }
}
