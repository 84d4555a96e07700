// Stand-in for Unity's renderer, camera, audio and animation components (nothing drawn or heard) and the script attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps only the state that game code reads; nothing is drawn or played.
    /// </summary>
    public class SpriteRenderer : Component
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }

    public class LineRenderer : Component
    {
        public Color startColor { get; set; } = Color.white;
    }

    public class Camera : Behaviour
    {
        // Unity's is the enabled camera tagged MainCamera; here, the first enabled camera of the scene.
        public static Camera main => (Camera)EngineLoop.behaviours.Find(b => b is Camera && b.live && !b.destroyed);
        /// <summary>
        /// Both conversions return the point unchanged, where Unity maps between screen and world
        /// space through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public enum WrapMode { Default, Once, Loop, PingPong, ClampForever }

    public class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name => clip.name;
        public float length => clip.length;
    }

    public class Animation : Behaviour
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationState playing, first;
        float startTime;
        public WrapMode wrapMode { get; set; }

        internal void Declare(string name, float length)
        {
            var s = State(name);
            s.clip.length = length;
            first ??= s;
        }

        AnimationState State(string name)
        {
            var s = states.Find(x => x.name == name);
            if (s == null) states.Add(s = new AnimationState { clip = new AnimationClip { name = name, length = 0.5f } });
            return s;
        }

        public AnimationState this[string name] => State(name);
        public AnimationClip clip => (first ?? State("default")).clip;

        public void Play() => Play(clip.name);

        /// <summary>
        /// An unknown name gets a new 0.5 second state and returns true, where Unity returns false.
        /// </summary>
        public bool Play(string name)
        {
            playing = State(name);
            startTime = Time.time;
            return true;
        }

        public void Stop() => playing = null;
        public bool isPlaying => playing != null && (wrapMode == WrapMode.Loop || Time.time < startTime + playing.length);
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
}
