using UnityEngine;

/// <summary>
/// Holds a value only in encrypted string form; only int, float and long are supported.
/// </summary>
public class ACValue {
    string encryptVal;

    public T GetValue<T>()
    {
        return Decrypt<T>(encryptVal);
    }

    public void SetValue<T>(T val)
    {
        encryptVal = Encrypt<T>(val);
    }

    /// <summary>
    /// Any other T logs and returns default(T), so an unsupported type reads back as 0 or null
    /// without an exception.
    /// </summary>
    public T Decrypt<T>(string s)
    {
        if (typeof (T) == typeof (int))
        {
            return (T)(object) AntiCheatManager.DecryptInt(s);
        }
        else if (typeof (T) == typeof (float))
        {
            return (T) (object) AntiCheatManager.DecryptFloat (s);
        }
        else if (typeof(T) == typeof(long))
        {
            return (T)(object)AntiCheatManager.DecryptLong (s);
        }
        Debug.Log ("Not Found " + typeof (T));
        return default (T);
    }

    /// <summary>
    /// Any other T logs and stores null, which GetValue then passes to the decrypt path.
    /// </summary>
    string Encrypt<T>(T val)
    {
        if (typeof(T) == typeof(int))
        {
            return AntiCheatManager.EncryptInt ((int) (object)val);
        }
        else if (typeof(T) == typeof(float))
        {
            return AntiCheatManager.EncryptFloat ((float) (object)val);
        }
        else if (typeof(T) == typeof(long))
        {
            return AntiCheatManager.EncryptLong ((long)(object)val);
        }
        Debug.Log ("Not Found " + typeof (T));
        return null;
    }

    /// <summary>
    /// T must match the T later passed to GetValue, or the decrypt helper for a different type
    /// reads the string.
    /// </summary>
    public static ACValue Create<T>(T val)
    {
        ACValue ret = new ACValue();

        ret.SetValue<T> (val);

        return ret;
    }
}
