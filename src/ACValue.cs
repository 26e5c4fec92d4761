/*
 * Keeps an int, float, long or string only as the string returned by TEA.Encrypt of its text form,
 * plus a tag saying which type to parse it back into. Create and SetValue pick the tag from the
 * static type argument T, so any type other than int, float or long is tagged String.
 * GetSecureValue decrypts and parses on every call. GetUnsecureValue reuses a cached result until
 * SetValue or SetValue_Fast marks it stale.
 */
using UnityEngine;
using System;

[Serializable]
public class ACValue
{
    public enum ACValueType_Ordered
    {
        Int, Float, String, Long
    }

    public string encryptedValue;
    public ACValueType_Ordered valueType;

    /// <summary>
    /// cachedValue is filled only by GetUnsecureValue; markTime is the realtimeSinceStartup of the
    /// last decryption.
    /// </summary>
    private object cachedValue;
    private float markTime;
    /// <summary>
    /// Starts true so the first GetUnsecureValue decrypts.
    /// </summary>
    private bool valueChanged = true;

    public ACValue()
    {

    }

    public static ACValue Create<T>(T value)
    {
        ACValue v = new ACValue();
        // e.g. Create(2.5f) encrypts the text "2.5" and tags it Float.
        v.encryptedValue = TEA.Encrypt(value + string.Empty);
        v.valueType = v.GetACValueType(value);

        return v;

    }

    public T GetUnsecureValue<T>()
    {
        if (valueChanged)
        {
            cachedValue = GetSecureValue<T>();

            valueChanged = false;
        }

        return (T)cachedValue;
    }


    public T GetSecureValue<T>(float intervalSec = -1)
    {
        // With an interval other than -1, a call within intervalSec of the last decryption returns
        // the cached value instead; -1 turns this off.
        if (intervalSec != -1 && Time.realtimeSinceStartup - markTime < intervalSec)
        {
            return GetUnsecureValue<T>();
        }

        string decryptedStr = TEA.Decrypt(encryptedValue);
        object value = GetIntermediateObject(decryptedStr);
        markTime = Time.realtimeSinceStartup;

        return (T)value;
    }

    public void SetValue_Fast(ACValue newValue)
    {
        // The ciphertext is copied as is, with no re-encryption; a mismatched tag is logged and
        // the call does nothing.
        if (valueType != newValue.valueType)
        {
            Debug.LogError("ac value tyupe not match");
            return;
        }

        encryptedValue = newValue.encryptedValue;
        valueChanged = true;
    }

    public void SetValue<T>(T newValue)
    {
        if (valueType != GetACValueType(newValue))
        {
            Debug.LogError("ac value tyupe not match");
            return;
        }

        encryptedValue = TEA.Encrypt(newValue + string.Empty);

        valueChanged = true;
    }

    private object GetIntermediateObject(string decryptedStr)
    {
        if (valueType == ACValueType_Ordered.Int)
        {
            return int.Parse(decryptedStr);
        }
        else if (valueType == ACValueType_Ordered.Float)
        {
            return float.Parse(decryptedStr);
        }
        else if (valueType == ACValueType_Ordered.Long)
        {
            return long.Parse(decryptedStr);
        }
        else
        {
            return decryptedStr;
        }
    }

    /// <summary>
    /// Decided by typeof(T), not by the runtime value, so Create&lt;object&gt;(5) is tagged String.
    /// </summary>
    private ACValueType_Ordered GetACValueType<T>(T value)
    {
        Type type = typeof(T);
        if (type == typeof(int))
        {
            return ACValueType_Ordered.Int;
        }
        else if (type == typeof(float))
        {
            return ACValueType_Ordered.Float;
        }
        else if (type == typeof(long))
        {
            return ACValueType_Ordered.Long;
        }
        else
        {
            return ACValueType_Ordered.String;
        }
    }
}
