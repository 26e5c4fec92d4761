/*
 * Runs callbacks later on a Unity scene object, either at the end of the current frame through a
 * coroutine or after a delay counted down in Update. The static methods all route through the
 * first Invoker whose Awake ran, so one must exist in the scene before any call. Delayed callbacks
 * are queued in a pending list and joined to the active list at the start of the next Update, then
 * counted down each frame, run once when their time reaches zero and dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;



public class Invoker: MonoBehaviour
{
    static Invoker ins;

    List<ActionData> listActions = new List<ActionData>();

    List<ActionData> listActionsToAdd = new List<ActionData>();

    private class ActionData{
        public Action<object> action;

        public object param;

        public float time;

        public bool timeScaleEffected = false;

    }

    void Awake()
    {
        if(ins == null)
            ins = GetComponent<Invoker>();
    }


    void Update()
    {
        // Merging pending entries first means a callback scheduled inside another callback starts
        // counting down no sooner than the next frame.
        if(listActionsToAdd.Count > 0 ){
            listActions.AddRange(listActionsToAdd);
            listActionsToAdd.Clear();
        }


        if(listActions.Count == 0)
            return;

        List<ActionData> listHaveInvoked = null;

        // A copy is walked, since an action may call Remove (a shot zombie cancels its attack).
        foreach(var actionData in listActions.ToArray()){
            // An action removed by an earlier callback this frame does not run.
            if(!listActions.Contains(actionData))
                continue;

            if(actionData.timeScaleEffected)
                actionData.time -= Time.deltaTime;
            else
                actionData.time -= Time.unscaledDeltaTime;

            // Example: time 0.5 with 0.2 s frames leaves 0.3, 0.1, then -0.1, so it runs on the
            // third Update; a time of 0 runs on the first.
            if(actionData.time <= 0 )
            {
                if(listHaveInvoked == null)
                    listHaveInvoked = new List<ActionData>();
                listHaveInvoked.Add(actionData);
                actionData.action(actionData.param);
            }
        }

        if(listHaveInvoked != null){
            foreach(var actionData in listHaveInvoked){
                listActions.Remove(actionData);
            }
        }
    }

    public static void invokeLaterFrame(Action action){
        ins.insInvokeLaterFrame(action);
    }

    public static void invokeLaterFrame(Action<object> action , object param){
        ins.insInvokeLaterFrame(action , param);
    }

    void insInvokeLaterFrame(Action action){
        StartCoroutine(this.invokeLater(action));
    }

    void insInvokeLaterFrame(Action<object> action , object param){
        StartCoroutine(this.invokeLater(action , param));
    }

    IEnumerator invokeLater(Action action){
        yield return new WaitForEndOfFrame();
        action();
    }

    IEnumerator invokeLater(Action<object> action , object param){
        yield return new WaitForEndOfFrame();
        action(param);
    }


    public static void invoke(Action<object> action , float time , object param=null , bool timeScaleEffected = false){
        ins.inInvoke(action,param,time , timeScaleEffected);
    }

    public static void invoke(Action action , float time , object param=null , bool timeScaleEffected = false){
        // Wraps the plain Action in a new delegate; Remove compares by delegate, so this entry can
        // only be removed with the wrapper, which is not returned.
        Action<object> actionTem = (unused)=>{action();};
        ins.inInvoke(actionTem, param,time , timeScaleEffected);
    }

    void inInvoke(Action<object> action , object param , float time, bool timeScaleEffected)
    {
        
        var actionData = new ActionData();
        actionData.action = action;
        actionData.param = param;
        actionData.time = time;
        actionData.timeScaleEffected = timeScaleEffected;
        listActionsToAdd.Add(actionData);
    }

    internal static bool Remove(Action<object> action)
    {
        bool success = false;
        ins.inRemove(action , out success);
        return success;
    }

    void inRemove(Action<object> action , out bool success){

        success = false;
        for(int i = 0 ; i < listActionsToAdd.Count ; i++){
            // Only the first matching entry is removed, pending entries before active ones; other
            // entries with the same delegate stay queued.
            if(listActionsToAdd[i].action == action){
                listActionsToAdd.RemoveAt(i);
                success = true;
                return;
            }
        }


        for(int i = 0 ; i < listActions.Count ; i++){
            if(listActions[i].action == action){
                listActions.RemoveAt(i);
                success = true;
                return;
            }
        }


    }

    /// <summary>
    /// Counts only active entries; ones still pending until the next Update are not included.
    /// </summary>
    internal static int CallBackCount()
    {
        return ins.listActions.Count;
    }
}
