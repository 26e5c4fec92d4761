/*
 * Keeps inactive instances of source objects, such as prefabs, for reuse instead of creating new
 * ones each time. The static methods forward to the singleton Ins, so a Pool component must have
 * run Awake before any of them is called. dicPool holds the idle instances of each source.
 * dicRetriver remembers which source each handed-out instance came from, so putBackInPool can be
 * called with the instance alone. Garbage runs after every scene load and drops entries whose
 * objects Unity has destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
public class Pool : MonoBehaviour
{
    public static Pool Ins;
    private Transform poolContainer;
    /// <summary>
    /// Idle instances per source; the last item in a list is handed out first, and returned items
    /// are appended to the end.
    /// </summary>
    public Dictionary<UnityEngine.Object, List<GameObject>> dicPool = new Dictionary<UnityEngine.Object, List<GameObject>>();
    /// <summary>
    /// An entry is added on an instance's first hand-out and left in place while the instance goes
    /// back and forth, so each instance has at most one entry; entries go only when Garbage finds
    /// the instance destroyed.
    /// </summary>
    public Dictionary<GameObject, UnityEngine.Object> dicRetriver = new Dictionary<GameObject, UnityEngine.Object>();
    void Awake()
    {
        if (Ins == null)
        {
            Ins = GetComponent<Pool>();
            poolContainer = new GameObject().GetComponent<Transform>();
            poolContainer.SetParent(Ins.transform);
            poolContainer.name = "Pool Container";
            DontDestroyOnLoad (poolContainer.gameObject);
        }
        SceneManager.sceneLoaded += OnLoadCallback;
    }
    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnLoadCallback;
    }
    void OnLoadCallback (Scene arg0, LoadSceneMode arg1)
    {
        Garbage();
    }

    public void Garbage()
    {
        List<UnityEngine.Object> removeList = new List<UnityEngine.Object>();
        foreach (KeyValuePair<UnityEngine.Object, List<GameObject>> poolRecord in dicPool)
        {
            List<GameObject> pool = poolRecord.Value;
            // Unity's overloaded == reports destroyed objects as null. Walking backwards keeps
            // RemoveAt from shifting unvisited items: [A, destroyed, B] becomes [A, B], and a list
            // holding only destroyed items empties and its key is dropped.
            for (int i = pool.Count-1; i >=0; i--)
            {
                if (pool[i] == null)
                    pool.RemoveAt(i);
            }
            if (pool.Count == 0)
                removeList.Add(poolRecord.Key);
        }
        // Keys are removed after the loop because a Dictionary cannot be changed while it is being
        // enumerated.
        foreach  (UnityEngine.Object removeKey in removeList)
        {
            dicPool.Remove(removeKey);
        }


        List<GameObject> removeKeyList = new List<GameObject>();
        foreach (KeyValuePair<GameObject, UnityEngine.Object> dicGet in dicRetriver)
        {
            if (dicGet.Key == null)
                removeKeyList.Add(dicGet.Key);
        }
        foreach (GameObject removeKey in removeKeyList)
        {
            dicRetriver.Remove(removeKey);
        }
    }

    public static void initPool (UnityEngine.Object res, int num)
    {
        Ins.insInitPoolName (res, num);
    }

    public static GameObject getGameObject(UnityEngine.Object res)
    {
        return Ins.inGetGameObject (res);
    }

    public static void putBackInPool(UnityEngine.Object res, GameObject gameObj)
    {
        Ins.insPutBackInPool (res, gameObj);
    }
    public static void putBackInPool(GameObject gameObj)
    {
        Ins.insPutBackInPool (gameObj);
    }

    void insPutBackInPool (UnityEngine.Object res, GameObject gameObj)
    {
        if (gameObj == null || res == null)
            return;
        List<GameObject> pool = null;
        dicPool.TryGetValue (res,out pool);
        if (pool == null)
        {
            Debug.LogError("pool with res : " + res.name + " doe not exist");
            return;
        }
        pool.Add (gameObj);
        gameObj.transform.SetParent (poolContainer);

        gameObj.SetActive (false);
    }

    /// <summary>
    /// Only objects handed out by getGameObject have a recorded source; objects added by initPool
    /// and never taken out are rejected here.
    /// </summary>
    void insPutBackInPool (GameObject gameObj)
    {
        if (gameObj == null)
            return;
        UnityEngine.Object key = null;
        dicRetriver.TryGetValue (gameObj, out key);
        if (key == null)
        {
            Debug.LogError ("[error] trying to put GO to pool that not get from yet");
            return;
        }
        insPutBackInPool (key, gameObj);
    }

    GameObject inGetGameObject (UnityEngine.Object res)
    {
        List<GameObject> pool = null;
        dicPool.TryGetValue(res, out pool);
        if (pool == null)
        {
            pool = new List<GameObject>();
            dicPool.Add(res, pool);
        }
        GameObject result = null;
        // An empty or new list means a fresh Instantiate; otherwise the last idle instance is
        // popped.
        if (pool.Count == 0)
        {
            result = Instantiate(res) as GameObject;
        }
        else
        {
            result = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        result.SetActive(true);
        if (!dicRetriver.ContainsKey(result))
            dicRetriver.Add(result, res);
        return result;
    }

    void insInitPoolName (UnityEngine.Object res, int num)
    {
        List<GameObject> pool = null;
        dicPool.TryGetValue(res, out pool);
        if (pool == null)
        {
            // Calling again for the same source adds num more instances; num of 0 leaves just an
            // empty list. After initPool(res, 3), the next getGameObject(res) returns the third
            // instance created.
            pool = new List<GameObject>(num);
            dicPool.Add(res, pool);
        }
        for (int i = 0; i < num; i++)
        {
            GameObject obj = Instantiate(res) as GameObject;
            obj.transform.SetParent(poolContainer);
            pool.Add(obj);
            obj.SetActive(false);
        }
    }

}
