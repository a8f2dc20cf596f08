// Stand-in for Unity's renderers, Animator, ParticleSystem, AudioSource, Canvas and
// StateMachineBehaviour. They hold their state; nothing is drawn. An Animator records its
// parameters and can be given clip events (a trigger or bool value -> after N seconds call a method),
// standing in for animation events.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>Every trigger set, in order (what the clip would have played).</summary>
        public readonly List<string> triggers = new List<string>();
        List<ClipEvent> clipEvents = new List<ClipEvent>();
        readonly List<KeyValuePair<float, Action>> due = new List<KeyValuePair<float, Action>>();
        bool entered;

        class ClipEvent
        {
            public string parameter;
            public bool? value;
            public float delay;
            public Action action;
        }

        /// <summary>Scene hook: when the trigger (value null) or bool (value) is set, call action after delay seconds;
        /// a null parameter is the entry clip, played when the animator first runs.</summary>
        public void AddClipEvent(string parameter, bool? value, float delay, Action action)
        {
            clipEvents.Add(new ClipEvent { parameter = parameter, value = value, delay = delay, action = action });
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
            Fire(name, value);
        }

        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Fire(name, null);
        }

        void Fire(string name, bool? value)
        {
            foreach (ClipEvent e in clipEvents)
                if (e.parameter == name && e.value == value) due.Add(new KeyValuePair<float, Action>(Time.time + e.delay, e.action));
        }

        internal void Tick()
        {
            if (!entered)
            {
                entered = true;
                Fire(null, null);
            }
            foreach (var pair in due.ToArray())
            {
                if (Time.time + 1e-4f < pair.Key) continue;
                due.Remove(pair);
                try { pair.Value(); }
                catch (Exception e) { PlayerLoop.Report(e, name + " clip event"); }
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void Emit(int count) { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;
        /// <summary>Every one-shot clip played at a point: (clip, position, volume).</summary>
        public static readonly List<(AudioClip clip, Vector3 position, float volume)> oneShots = new List<(AudioClip, Vector3, float)>();

        public void Play()
        {
            isPlaying = true;
            PlayerLoop.Log("[audio] playing " + (clip ? clip.name : "nothing") + " at volume " + volume);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
        {
            oneShots.Add((clip, position, volume));
            PlayerLoop.Log("[audio] one-shot " + (clip ? clip.name : "nothing") + " at " + position);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;

        public delegate void WillRenderCanvases();

        public static event WillRenderCanvases willRenderCanvases;

        internal static void SendWillRenderCanvases()
        {
            if (willRenderCanvases == null) return;
            foreach (WillRenderCanvases d in willRenderCanvases.GetInvocationList())
            {
                if (d.Target is Object o && !o) continue;
                try { d(); }
                catch (Exception e) { PlayerLoop.Report(e, "willRenderCanvases"); }
            }
        }

        internal static void ClearListeners() { willRenderCanvases = null; }
    }

    public class StateMachineBehaviour : ScriptableObject { }

    public class ScriptableObject : Object { }
}
