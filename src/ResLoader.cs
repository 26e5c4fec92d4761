using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads assets from Resources. With cache set, an asset is kept by path and tagged with a group
/// (the given one, or the current group when empty); switching the current group drops the cached
/// assets of every other group.
/// </summary>
public class ResLoader
{
    private class CachedRes
    {
        public Object asset;
        public string group;
    }

    private static ResLoader ins;
    public static ResLoader Ins
    {
        get
        {
            if (ins == null)
            {
                ins = new ResLoader();
            }
            return ins;
        }
    }

    private string curGroup = CydaFen.ResGroup.OutGame.ToString();
    private Dictionary<string, CachedRes> dicCache = new Dictionary<string, CachedRes>();

    public T Load<T>(string path, bool cache = false, string group = "") where T : Object
    {
        CachedRes cached;
        if (dicCache.TryGetValue(path, out cached))
        {
            T cachedAsset = cached.asset as T;
            if (cachedAsset != null)
            {
                return cachedAsset;
            }
            dicCache.Remove(path);
        }

        T asset = Resources.Load<T>(path);
        if (asset == null)
        {
            Debug.LogError("ResLoader: no resource at " + path);
            return null;
        }

        if (cache)
        {
            cached = new CachedRes();
            cached.asset = asset;
            cached.group = string.IsNullOrEmpty(group) ? curGroup : group;
            dicCache[path] = cached;
        }

        return asset;
    }

    public static void SetResourceGroupName(string name)
    {
        ResLoader loader = Ins;
        loader.curGroup = name;

        List<string> removeList = new List<string>();
        foreach (KeyValuePair<string, CachedRes> pair in loader.dicCache)
        {
            if (pair.Value.group != name)
            {
                removeList.Add(pair.Key);
            }
        }

        foreach (string path in removeList)
        {
            loader.dicCache.Remove(path);
        }
    }
}
