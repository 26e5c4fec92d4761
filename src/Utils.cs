/*
 * Static helpers for a Unity project: searching transform hierarchies by name, tag or ancestry,
 * formatting numbers and text, converting times, querying animator states, resetting UI rects,
 * checking Android packages, and keeping a static tally. Most methods stand alone and hold no
 * state. The counting methods are the exception: they share the static countingList dictionary,
 * which StartCount empties and Count fills. GetCount and GetCountDetail index that dictionary
 * directly, so they should only be given keys already passed to Count, or the lookup throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Utils
{
    #region Private Attributes
    /// <summary>
    /// Maps each counted object to one tag entry per Count call, so the list length is the count;
    /// static and shared by every caller until StartCount clears it.
    /// </summary>
    private static Dictionary<System.Object, List<System.Object>> countingList = new Dictionary<System.Object, List<System.Object>>();
    #endregion

    #region Methods
    public static Transform FindDeepChild(Transform aParent, string aName)
    {
        // Direct children are checked first through Find, so a direct match wins over a deeper
        // one; aParent itself is never matched.
        Transform result = aParent.Find(aName);
        if (result != null)
            return result;
        foreach (Transform child in aParent)
        {
            // Recurses depth-first into each child in order and returns the first hit found.
            result = FindDeepChild(child, aName);
            if (result != null)
                return result;
        }
        return null;
    }

    public static List<Transform> FindAllDeepChild(Transform aParent, string aName)
    {
        List<Transform> result = new List<Transform>();
        // Used as a stack: popping the last element gives depth-first order, and aParent itself is
        // included in the result when its name matches, unlike FindDeepChild.
        List<Transform> toVisit = new List<Transform>();
        toVisit.Add(aParent);

        while (toVisit.Count > 0)
        {
            Transform currentNode = toVisit[toVisit.Count - 1];
            toVisit.RemoveAt(toVisit.Count - 1);

            foreach (Transform child in currentNode)
            {
                toVisit.Add(child);
            }

            if (currentNode.gameObject.name == aName)
            {
                result.Add(currentNode);
            }
        }

        return result;
    }

    /// <summary>
    /// Check if a Transform is inside another Transform.
    /// </summary>
    internal static bool IsParent(Transform child, Transform parentToCheck)
    {
        // A transform counts as inside itself; otherwise the loop walks up the ancestors one by
        // one until the root.
        if (child == parentToCheck)
            return true;

        for (Transform parent = child; parent.parent != null; parent = parent.parent)
        {
            if (parent.parent == parentToCheck)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Format a number with comma separators, e.g. 123,456
    /// </summary>
    internal static string ToCommaSeperate(long num)
    {
        // The "#,#" format produces an empty string for zero, hence this case.
        if (num == 0)
            return "0";

        // Invariant culture keeps the comma whatever the device locale: 1234567 gives "1,234,567"
        // and -1234 gives "-1,234".
        return num.ToString("#,#", CultureInfo.InvariantCulture);
    }

    public static string PaddingZero(int numToPad, int totalDigit)
    {
        // "D" pads with leading zeros: PaddingZero(7, 3) gives "007", while wider numbers such as
        // 12345 are not cut; -7 gives "-007".
        return numToPad.ToString("D" + totalDigit);
    }

    internal static List<GameObject> FindGameObjectsWithTag(GameObject parent, string tagName)
    {
        List<GameObject> foundGameObjects = new List<GameObject>();

        List<GameObject> toVisit = new List<GameObject>();
        // Same stack traversal as FindAllDeepChild, so the starting object is also tested against
        // the tag.
        toVisit.Add(parent);

        while (toVisit.Count > 0)
        {
            GameObject currentNode = toVisit[toVisit.Count - 1];
            toVisit.RemoveAt(toVisit.Count - 1);

            if (currentNode.tag == tagName)
            {
                foundGameObjects.Add(currentNode);
            }

            foreach (Transform child in currentNode.transform)
            {
                toVisit.Add(child.gameObject);
            }
        }

        return foundGameObjects;
    }

    public static string PaddingZero(long numToPad, int totalDigit)
    {
        return numToPad.ToString("D" + totalDigit);
    }

    internal static int GetCurrentDayOfYear()
    {
        // Local-time day of the year, from 1 to 366.
        return DateTime.Now.DayOfYear;
    }

    public static bool IsInternetReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    public static int GetSecondSineEpoch()
    {
        DateTime epochStart = new System.DateTime(1970, 1, 1);
        // DateTime.Now is local time, so this counts seconds since 1970 on the local clock, which
        // differs from UTC seconds by the time-zone offset.
        int currentEpochTime = (int) (System.DateTime.Now - epochStart).TotalSeconds;
        return currentEpochTime;
    }

    public static int GetOffsetDayFromSec(int second)
    {
        // 86400 seconds per day, truncated toward zero: 90000 gives 1 and -90000 gives -1.
        int days = (int)(second / (86400f));
        return days;
    }

    public static string GetJsonstringWithouBOM(Byte[] bytes)
    {
        // Skips the first three bytes as a UTF-8 byte order mark without checking them; input
        // shorter than three bytes makes the count negative and GetString throws.
        string jsonString = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
        return jsonString;
    }

    public static GameObject FindSpecialParentTag(GameObject child, string tagToFind)
    {
        // Tests the object itself first, then recurses upward, returning null once the root fails
        // to match.
        if (child.tag == tagToFind)
            return child.gameObject;

        if (child.transform.parent == null)
            return null;

        return FindSpecialParentTag(child.transform.parent.gameObject, tagToFind);
    }

    public static void StretchRectTransform(RectTransform rect)
    {
        // Anchors at the parent's corners with zero offsets make the rect fill its parent exactly.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        rect.localScale = Vector3.one;
    }

    public static string formatText(string str, bool sepDigit = true, bool sepUpper = true)
    {
        if (str.Length <= 1)
            return str;

        List<char> chars = new List<char>(str.ToCharArray());

        // Starts at index 1, so the first character never gets a space before it.
        for (int i = 1; i < chars.Count; i++)
        {
            char prevChar = chars[i - 1];
            char currChar = chars[i];

            bool digitCheck = sepDigit && Char.IsDigit(currChar);
            bool upperCheck = sepUpper && Char.IsUpper(currChar) && Char.IsLower(prevChar);

            // A space goes before every digit and before an uppercase letter that follows a
            // lowercase one: "playerName2" becomes "player Name 2", and "Level10" becomes "Level 1
            // 0" because each digit is split.
            if ((!Char.IsWhiteSpace(currChar) && upperCheck) || digitCheck)
            {
                chars.Insert(i, ' ');
                // Steps past the inserted space so the same character is not tested twice.
                i++;
            }
        }

        return new string(chars.ToArray());
    }

    public static Vector3 FindLocalPosition(Transform objToGet, Transform parent)
    {
        // Sums localPosition of the object and of each ancestor below parent; rotation and scale
        // are ignored. Example: (1,0,0) under A at (0,2,0) under parent gives (1,2,0); if parent
        // is not an ancestor the sum runs to the root.
        Vector3 initialPosition = objToGet.localPosition;
        Transform currentTransform = objToGet;

        while (true)
        {
            currentTransform = currentTransform.parent;

            if (currentTransform != null)
            {
                if (currentTransform == parent)
                {
                    break;
                }
                else
                {
                    initialPosition = initialPosition + currentTransform.localPosition;
                }
            }
            else
            {
                break;
            }
        }
        return initialPosition;
    }

    /// <summary>
    /// Return a positive value if input negative.
    /// </summary>
    /// <param name="size">Size of the list of set to wrap</param>
    public static int GetWrapIndex(int inputIdx, int size)
    {
        // C# % keeps the sign of the dividend, so -1 % 5 is -1, adding 5 gives 4, and the final %
        // 5 gives 4; 7 gives 2. A size of 0 throws DivideByZeroException.
        return ((inputIdx % size) + size) % size;
    }

    public static bool IsAnimatorInTag(Animator animator, string tagName, int layer = 0)
    {
        // Matches while the current state has the tag or, during a transition, while the next
        // state has it.
        if (animator.GetCurrentAnimatorStateInfo(layer).IsTag(tagName))
            return true;

        if (animator.IsInTransition(layer))
        {
            if (animator.GetNextAnimatorStateInfo(layer).IsTag(tagName) || animator.GetCurrentAnimatorStateInfo(layer).IsTag(tagName))
                return true;
        }

        return false;
    }

    public static bool IsAnimatorInState(Animator animator, string stateName, int layer = 0)
    {

        // Same check as IsAnimatorInTag, but by state name through IsName.
        if (animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName))
            return true;

        if (animator.IsInTransition(layer))
        {
            if (animator.GetNextAnimatorStateInfo(layer).IsName(stateName) || animator.GetCurrentAnimatorStateInfo(layer).IsName(stateName))
                return true;
        }

        return false;
    }

    public static void StartCount()
    {
        countingList.Clear();
    }

    /// <summary>
    /// Use for counting number of value. Get the number of this value using Utils.GetCount() with the same tag as the value used in this method.
    /// </summary>
    /// <param name="obj">Object to count</param>
    /// <param name="tagData">The information of this counting object. Pass the same object type with different value to increment this value. For different value, pass an other object.</param>
    public static void Count(System.Object obj, System.Object tagData = null)
    {
        // Each call appends tagData, null included, so repeated calls with equal keys raise the
        // count; keys are matched through Equals and GetHashCode.
        if (countingList.ContainsKey(obj))
        {
            countingList[obj].Add(tagData);
        }
        else
        {
            countingList.Add(obj, new List<System.Object> { tagData });
        }
    }

    public static int GetCount(System.Object obj)
    {
        return countingList[obj].Count;
    }

    public static List<T> GetCountDetail<T>(System.Object obj)
    {
        List<T> returnData = new List<T>();

        // Each stored tag is cast to T, so an entry of another type throws InvalidCastException.
        foreach (System.Object o in countingList[obj])
        {
            returnData.Add((T)o);
        }

        return returnData;
    }

    /// <summary>
    /// Get all counting object added by <see cref="Count(object, object)"/> method.
    /// </summary>
    public static List<T> GetCountingList<T>()
    {
        List<T> returnData = new List<T>();

        foreach (KeyValuePair<System.Object, List<System.Object>> item in countingList)
        {
            // Keys come in dictionary enumeration order, and every key must be castable to T.
            returnData.Add((T)item.Key);
        }

        return returnData;
    }

    public static List<Transform> GetAllParent(Transform child)
    {
        List<Transform> results = new List<Transform>();

        // Starts at child.parent, so the child is excluded; the nearest parent comes first and the
        // root last.
        for (Transform currentParent = child.parent; currentParent != null; currentParent = currentParent.parent)
        {
            results.Add(currentParent);
        }

        return results;
    }

    public static void SetDefault(Transform trans, RectTransform rectTrans = null)
    {
        trans.localPosition = Vector3.zero;
        trans.localScale = Vector3.one;

        if (rectTrans != null)
        {
            rectTrans.anchoredPosition = Vector2.zero;
            // anchoredPosition3D also zeroes z, which anchoredPosition leaves unchanged.
            rectTrans.anchoredPosition3D = Vector3.zero;
        }

    }

    public static bool CheckForBundleID(string bundleID)
    {
        try
        {
            // Asks the Android package manager for the package's launch intent through the Java
            // bridge; off Android the Java calls throw and the catch returns false.
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject launchIntent = null;
            AndroidJavaObject manager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
            launchIntent = manager.Call<AndroidJavaObject>("getLaunchIntentForPackage", bundleID);


            // A null intent means the package is not installed or has no launchable activity.
            if (launchIntent == null)
                return false;

            return true;
        }
        catch (Exception e)
        {
            DebugLayer.Ins.Log("exception" + e.Message);
            return false;
        }

    }

    public static T Create<T>(string name = "") where T : MonoBehaviour
    {
        // An empty name falls back to the component type's name.
        string goName = (name == string.Empty) ? typeof(T).Name : name;
        GameObject go = new GameObject(goName);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Change the parent but keep all transform.
    /// </summary>
    public static void SetParentSaveState(Transform child, Transform parent)
    {
        Vector3 p = child.localPosition;
        Vector3 s = child.localScale;
        Quaternion r = child.localRotation;
        // SetParent keeps the world pose by default, which rewrites the local values; restoring
        // the saved locals keeps the same local offsets under the new parent instead.
        child.SetParent(parent);
        child.localPosition = p;
        child.localScale = s;
        child.localRotation = r;
    }
    #endregion
}
