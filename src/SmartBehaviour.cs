using UnityEngine;
using System;
using System.Collections.Generic;

public class SmartBehaviour : MonoBehaviour {
    protected bool isStarted = false;
    /// <summary>
    /// Actions queued before Start, keyed so that repeated requests of the same kind are queued
    /// once.
    /// </summary>
    Dictionary<string, Action> listCachedActions = new Dictionary<string, Action>();
    protected virtual void Start ()
    {
        isStarted = true;
    }


    /// <summary>
    /// if key is existed, it does not cache Action
    /// </summary>
    /// <param name="keyToCheckForDuplicate">Key to check for duplicate.</param>
    /// <param name="action">Action.</param>
    public void SaveAction(string keyToCheckForDuplicate, Action action)
    {
        // The first action for a key wins. For example, Mute(true) followed by Mute(false) before
        // Start keeps only Mute(true).
        if (listCachedActions.ContainsKey(keyToCheckForDuplicate))
            return;
        listCachedActions.Add(keyToCheckForDuplicate, action);
    }

    public void StartSavedAction(bool eraseAfterStart = true)
    {
        foreach (KeyValuePair<string, Action> action in listCachedActions)
            action.Value();
        // With false, the actions stay queued and run again on the next call.
        if (eraseAfterStart)
            listCachedActions.Clear();
    }
}
