/*
 * Stand-in for Unity (not Unity itself): legacy Animation, Animator and their clips. A clip
 * applies its curves (localPosition.x/y/z, m_Enabled) and calls its events' methods on the
 * GameObject's behaviours as its time passes them. An Animator plays its controller's default
 * state when enabled; Play(state) restarts a state, and a missing state does nothing.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationCurve
    {
        float t0, v0, t1, v1;
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { t0 = timeStart, v0 = valueStart, t1 = timeEnd, v1 = valueEnd };
        /// <summary>
        /// Here length is the curve's end time, while Unity's AnimationCurve.length is the number
        /// of keys in the curve.
        /// </summary>
        public float length => t1;
        public float Evaluate(float t) => t1 <= t0 ? v1 : v0 + (v1 - v0) * Mathf.Clamp01((t - t0) / (t1 - t0));
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public int intParameter;
    }

    public class AnimationClip : Object
    {
        internal readonly List<(Type type, string property, AnimationCurve curve)> curves = new List<(Type, string, AnimationCurve)>();
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public bool legacy;

        /// <summary>
        /// relativePath is ignored, so every curve drives the clip's own GameObject, while Unity
        /// uses the path to reach a child object.
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) => curves.Add((type, propertyName, curve));
        public void AddEvent(AnimationEvent evt) => events.Add(evt);

        public float length
        {
            get
            {
                float l = 0;
                foreach (var c in curves) l = Math.Max(l, c.curve.length);
                foreach (AnimationEvent e in events) l = Math.Max(l, e.time);
                return l;
            }
        }

        internal void Sample(GameObject go, float t)
        {
            foreach (var (type, property, curve) in curves)
            {
                float v = curve.Evaluate(t);
                Transform tr = go.transform;
                Vector3 p = tr.localPosition;
                // Only these four property names have an effect. Any other curve is evaluated and
                // then dropped, while Unity can animate other properties too.
                switch (property)
                {
                    case "localPosition.x": tr.localPosition = new Vector3(v, p.y, p.z); break;
                    case "localPosition.y": tr.localPosition = new Vector3(p.x, v, p.z); break;
                    case "localPosition.z": tr.localPosition = new Vector3(p.x, p.y, v); break;
                    case "m_Enabled":
                        if (go.components.Find(c => type.IsInstanceOfType(c)) is Behaviour b) b.enabled = v != 0;
                        break;
                }
            }
        }
    }

    /// <summary>The states of an Animator, by name, each with its clip; the default one plays first.</summary>
    public class RuntimeAnimatorController : Object
    {
        public readonly Dictionary<string, AnimationClip> states = new Dictionary<string, AnimationClip>();
        public string defaultState;
    }

    /// <summary>Plays one clip at a time on a GameObject, driven by the Engine's frames.</summary>
    internal class ClipPlayer
    {
        internal AnimationClip clip;
        float time, previous;

        internal void Start(AnimationClip c)
        {
            clip = c;
            time = 0;
            previous = -1;
        }

        internal void Step(Behaviour owner, float dt)
        {
            if (clip == null) return;
            if (clip.destroyed)
            {
                clip = null;
                return;
            }
            AnimationClip playing = clip;
            time = Math.Min(time + dt, playing.length);
            playing.Sample(owner.gameObject, time);
            foreach (AnimationEvent e in playing.events.ToArray())
            {
                if (e.time > previous && e.time <= time) Engine.SendEvent(owner.gameObject, e);
            }
            previous = time;
            if (time >= playing.length && clip == playing) clip = null;
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// No clip starts when this component is enabled. Unity's Animation plays this clip by
        /// itself when playAutomatically is set, and that setting is true by default.
        /// </summary>
        public AnimationClip clip;
        readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
        [NonSerialized] internal ClipPlayer player = new ClipPlayer();

        public bool IsPlaying(string name) => player.clip != null && player.clip.name == name;
        public void AddClip(AnimationClip c, string newName)
        {
            c.name = newName;
            clips[newName] = c;
        }
        public void RemoveClip(string clipName) => clips.Remove(clipName);
        public AnimationClip GetClip(string clipName) => clips.TryGetValue(clipName, out AnimationClip c) ? c : null;
        public int GetClipCount() => clips.Count;

        public bool Play()
        {
            if (clip == null) return false;
            player.Start(clip);
            return true;
        }

        public bool Play(string animation)
        {
            if (!clips.TryGetValue(animation, out AnimationClip c) || c == null) return false;
            player.Start(c);
            return true;
        }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        [NonSerialized] internal ClipPlayer player = new ClipPlayer();

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set
            {
                controller = value;
                player.clip = null;
                if (isActiveAndEnabled) OnActivate();
            }
        }

        public void Play(string stateName)
        {
            if (controller == null || !controller.states.TryGetValue(stateName, out AnimationClip c)) return;
            player.Start(c);
        }

        /// <summary>Triggers drive transitions; the stand-in's controllers have none.</summary>
        public void SetTrigger(int id) { }

        internal override void OnActivate()
        {
            if (controller?.defaultState != null) Play(controller.defaultState);
        }
        internal override void OnDeactivate() { player.clip = null; }
    }
}
