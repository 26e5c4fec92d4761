// Stand-in for Unity's animation, effects, audio and rendering components (UnityEngine): an Animator playing named
// states with clip lengths, parameters and clip events, particle systems, audio sources, cameras, renderers and assets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        internal List<AnimationEvent> list = new List<AnimationEvent>();
        public float length = 1;
        public bool isLooping;
        public AnimationEvent[] events
        {
            get { return list.ToArray(); }
            set { list = value.OrderBy(e => e.time).ToList(); }
        }
        public void AddEvent(AnimationEvent evt) { list.Add(evt); list = list.OrderBy(e => e.time).ToList(); }
    }

    public class RuntimeAnimatorController : Object
    {
        internal List<AnimationClip> clips = new List<AnimationClip>();
        public AnimationClip[] animationClips { get { return clips.ToArray(); } }
    }

    /// <summary>
    /// One state of an Animator: a trigger of the same name (or of `trigger`) enters it; a clip that does not loop goes on
    /// to `next` (the first state when empty) at its end; `exitBool` leaves it for `next` when that bool parameter is off.
    /// `speedParam` names a float parameter that scales its speed; `rootSpeed` is its forward root motion in units a second.
    /// `pose` moves named children to local positions on entering it (a clip animating bones).
    /// `playToEnd` marks a state that no trigger cuts (a reload, a hide): triggers set while it plays wait and take effect
    /// at the end of its clip (of a cycle, when it loops), as a controller with no transition out of it before then.
    /// `events` are its clip's AnimationEvents (time in seconds, functionName, stringParameter).
    /// </summary>
    [Serializable]
    public class AnimatorState
    {
        public string name;
        public string trigger;
        public string tag = "";
        public string clip;
        public float length = 1;
        public bool loop;
        public string next;
        public string speedParam;
        public string exitBool;
        public float rootSpeed;
        public bool playToEnd;
        public Dictionary<string, Vector3> pose;
        public List<AnimationEvent> events;
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorState state;
        internal float time;
        public bool IsName(string name) { return state != null && state.name == name; }
        public bool IsTag(string tag) { return state != null && state.tag == tag; }
    }

    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        /// <summary>
        /// applyRootMotion is never read, and this stub never moves the transform itself. Unity
        /// applies root motion when this is set and no script handles OnAnimatorMove; here
        /// deltaPosition only reports the state's rootSpeed.
        /// </summary>
        public bool applyRootMotion;
        public float speed = 1;
        public RuntimeAnimatorController controller;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        AnimatorState current;
        float time;
        List<string> triggers = new List<string>();

        public RuntimeAnimatorController runtimeAnimatorController { get { if (controller == null) Build(); return controller; } }

        internal void Build()
        {
            controller = new RuntimeAnimatorController { name = name };
            foreach (AnimatorState s in states)
            {
                string clipName = s.clip ?? s.name;
                if (!controller.clips.Any(c => c.name == clipName))
                    controller.clips.Add(new AnimationClip { name = clipName, length = s.length, isLooping = s.loop, events = (s.events ?? new List<AnimationEvent>()).ToArray() });
            }
        }

        AnimationClip Clip(AnimatorState s) { return runtimeAnimatorController.clips.First(c => c.name == (s.clip ?? s.name)); }

        public Quaternion rootRotation { get { return transform.rotation; } }
        public Vector3 deltaPosition
        {
            get { return current == null ? Vector3.zero : transform.forward * (current.rootSpeed * StateSpeed(current) * Time.deltaTime); }
        }

        /// <summary>As in Unity, a trigger takes effect at the animator's next update, not at once.</summary>
        public void SetTrigger(string name) { if (!triggers.Contains(name)) triggers.Add(name); }

        public void Play(string stateName) { AnimatorState s = states.FirstOrDefault(st => st.name == stateName); if (s != null) Enter(s); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
        /// <summary>
        /// Always false in this stub, because states switch at once; Unity reports true while a
        /// blend between states is under way. The layer index is ignored here and in both
        /// state-info getters.
        /// </summary>
        public bool IsInTransition(int layer) { return false; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { state = Current, time = time }; }
        /// <summary>
        /// Gives the current state in this stub. Unity gives the state being blended into, and an
        /// empty info when no transition is running.
        /// </summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return GetCurrentAnimatorStateInfo(layer); }

        AnimatorState Current { get { if (current == null && states.Count > 0) Enter(states[0]); return current; } }

        void Enter(AnimatorState s)
        {
            current = s;
            time = 0;
            if (s.pose != null) foreach (var p in s.pose) { Transform t = transform.Find(p.Key); if (t != null) t.localPosition = p.Value; }
            Fire(s, -1, 0);
        }

        float StateSpeed(AnimatorState s)
        {
            bool scaled = !string.IsNullOrEmpty(s.speedParam) && parameters.ContainsKey(s.speedParam);
            return speed * (scaled ? GetFloat(s.speedParam) : 1);
        }

        // Fires the clip's events in (from, to].
        void Fire(AnimatorState s, float from, float to)
        {
            foreach (AnimationEvent e in Clip(s).events)
                if (e.time > from && e.time <= to)
                    foreach (Component c in gameObject.components.ToList())
                        if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                        {
                            // Only a string argument or none is passed. Unity can also hand the
                            // receiver the event's float, int or object parameter, or the
                            // AnimationEvent itself.
                            if (Runtime.FindMethod(c.GetType(), e.functionName, 1) != null) Runtime.Send(c, e.functionName, e.stringParameter);
                            else Runtime.Send(c, e.functionName);
                        }
        }

        internal override void EngineUpdate()
        {
            if (!enabled || Current == null) return;
            foreach (string name in triggers.ToList())
            {
                if (current.playToEnd && time < current.length) break;
                triggers.Remove(name);
                AnimatorState t = states.FirstOrDefault(st => (st.trigger ?? st.name) == name);
                if (t != null) Enter(t);
            }
            AnimatorState s = current;
            if (!string.IsNullOrEmpty(s.exitBool) && !GetBool(s.exitBool)) { EnterNext(s); return; }
            float prev = time;
            time += Time.deltaTime * StateSpeed(s);
            if (time >= s.length)
            {
                Fire(s, prev, s.length);
                if (current != s) return;
                if (s.loop && s.playToEnd && triggers.Count > 0) time = s.length;
                else if (s.loop) { time -= s.length; Fire(s, -1, time); }
                else { EnterNext(s); return; }
            }
            else Fire(s, prev, time);
            foreach (Component c in gameObject.components.ToList())
                if (c is MonoBehaviour mb && mb.isActiveAndEnabled && Runtime.FindMethod(c.GetType(), "OnAnimatorMove", 0) != null)
                    Runtime.Send(c, "OnAnimatorMove");
        }

        void EnterNext(AnimatorState s)
        {
            AnimatorState n = states.FirstOrDefault(st => st.name == s.next) ?? states[0];
            if (n == s && !s.loop) { time = s.length; return; }
            Enter(n);
        }
    }

    public sealed class ParticleSystem : Component
    {
        public float duration = 1;
        public bool loop;
        public bool playOnAwake = true;
        internal float rate = 1;
        float started = -1;
        bool playing;

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public float rateOverTimeMultiplier { get { return system.rate; } set { system.rate = value; } }
        }

        public EmissionModule emission { get { return new EmissionModule { system = this }; } }
        public void Play() { playing = true; started = Time.time; }
        public void Stop() { playing = false; }
        /// <summary>
        /// withChildren is ignored and no particles are simulated, so this counts only the play
        /// flag and duration. Unity's IsAlive also stays true while emitted particles are still
        /// living.
        /// </summary>
        public bool IsAlive(bool withChildren) { return playing && (loop || Time.time - started < duration); }
        internal override void EngineEnable() { if (playOnAwake) Play(); }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        public float volume = 1;
        /// <summary>No sound is made.</summary>
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip c) { }
    }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public sealed class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public static Camera main
        {
            get
            {
                return Runtime.objects.Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class SkinnedMeshRenderer : Renderer { }
    public class MeshRenderer : Renderer { }

    public class Material : Object
    {
        Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source) { name = source.name; floats = new Dictionary<string, float>(source.floats); }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0; }
    }

    public sealed class Sprite : Object { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
