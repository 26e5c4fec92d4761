// Stand-in for Unity's platform services (UnityEngine): Input, Screen, Application, PlayerPrefs (kept in a file),
// JsonUtility (over Newtonsoft.Json), Resources (reading src/Resources), WWW (a real HTTP fetch), layers, Android bridge.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public enum KeyCode { None, F, R, S }

    public static class Input
    {
        static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        /// <summary>
        /// Always the centre of Screen.width by Screen.height. In Unity it follows the pointer.
        /// </summary>
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0); } }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>The console device presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key, bool isDown) { (isDown ? pendingDown : pendingUp).Add(key); }

        internal static void BeginFrame()
        {
            (down, pendingDown) = (pendingDown, down);
            (up, pendingUp) = (pendingUp, up);
            pendingDown.Clear();
            pendingUp.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Both the platform and the reachability below are fixed values here. Unity reports the
        /// platform actually running and the current network state.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void Quit() { Runtime.quitRequested = true; }
    }

    /// <summary>Kept in the JSON file named by UNITY_PLAYERPREFS (default ~/.zombie-shooter/playerprefs.json).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS");
                if (!string.IsNullOrEmpty(p)) return p;
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".zombie-shooter", "playerprefs.json");
            }
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                return values;
            }
        }

        static void Set(string key, object v)
        {
            Values[key] = v;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            // Every set rewrites the whole file at once. Unity keeps the values in memory until
            // PlayerPrefs.Save or a normal quit.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) ? Convert.ToInt32(v) : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) ? v as string : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    /// <summary>Public fields of [Serializable] classes, as Unity serializes them.</summary>
    public static class JsonUtility
    {
        class FieldsOnly : DefaultContractResolver
        {
            protected override List<System.Reflection.MemberInfo> GetSerializableMembers(Type t)
            {
                // Only public instance fields are taken. Unity also serializes private fields
                // marked [SerializeField].
                return t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public)
                    .Where(f => !f.IsNotSerialized).Cast<System.Reflection.MemberInfo>().ToList();
            }
        }

        static JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
    }

    public static class Resources
    {
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            if (file == null) return null;
            string ext = Path.GetExtension(file);
            if (ext == ".prefab")
            {
                if (!loaded.TryGetValue(path, out Object prefab)) loaded[path] = prefab = Prefab.Parse(file, path);
                if (type.IsSubclassOf(typeof(Component))) return ((GameObject)prefab).GetComponent(type);
                return prefab;
            }
            if (type == typeof(Object))
                type = ext == ".wav" || ext == ".ogg" || ext == ".mp3" ? typeof(AudioClip) : ext == ".mat" ? typeof(Material) : ext == ".fbx" ? typeof(GameObject) : typeof(Sprite);
            string key = path + "|" + type.FullName;
            if (!loaded.TryGetValue(key, out Object asset))
            {
                // Assets other than prefabs come back as empty instances that carry only a name,
                // cached per path and type. Unity loads the file's content.
                asset = type == typeof(GameObject) ? new GameObject(Path.GetFileName(path), true) : (Object)Activator.CreateInstance(type, true);
                asset.name = Path.GetFileName(path);
                loaded[key] = asset;
            }
            return asset;
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Zombie", "Player" };
        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    /// <summary>Fetches a URL for real; a coroutine that yields it waits until it is done.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        Task<string> task;
        public WWW(string url) { task = client.GetStringAsync(url); }
        public bool isDone { get { return task.IsCompleted; } }
        internal void WaitDone() { try { task.Wait(); } catch (AggregateException) { } }
        public string text { get { return task.IsCompletedSuccessfully ? task.Result : ""; } }
        public void Dispose() { }
    }

    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className) { throw new NotSupportedException("no Java VM on this platform: " + className); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
