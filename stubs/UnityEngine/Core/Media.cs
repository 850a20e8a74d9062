// Engine stand-in: audio, animation and particles (plain re-implementation of the Unity 5 API the game calls).
// Nothing is heard or seen: sources and animations keep their state, and a clip plays for its length in game time.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public sealed class AudioSource : Behaviour
    {
        float startedAt = -1f;

        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;

        public bool isPlaying { get { return startedAt >= 0f && clip != null && (loop || Time.time - startedAt < clip.length); } }

        public void Play() { startedAt = Time.time; }

        public void Stop() { startedAt = -1f; }
    }

    public static class AudioListener
    {
        public static bool pause;
        public static float volume = 1f;
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }

        /// <summary>
        /// The body is empty here, whereas Unity poses the object as the clip stands at that time.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class AnimationState
    {
        internal float startedAt = -1f;

        public AnimationClip clip { get; internal set; }
        public string name { get; internal set; }
        public float speed = 1f;

        public float time
        {
            get { return startedAt < 0f ? 0f : (Time.time - startedAt) * speed; }
            set { startedAt = Time.time - value / (speed == 0f ? 1f : speed); }
        }

        public float normalizedTime
        {
            get { return clip.length > 0f ? time / clip.length : 1f; }
            set { time = value * clip.length; }
        }
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        readonly List<AnimationState> states = new List<AnimationState>();
        AnimationState playing;

        public AnimationClip clip;
        public bool playAutomatically = true;

        // The default clip is one of the animation's clips, as in Unity.
        List<AnimationState> States
        {
            get
            {
                if (clip != null && !states.Exists(s => s.clip == clip)) states.Add(new AnimationState { clip = clip, name = clip.name });
                return states;
            }
        }

        public AnimationState this[string name]
        {
            get { return States.Find(s => s.name == name); }
        }

        public bool isPlaying { get { return playing != null && playing.time < playing.clip.length; } }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { clip = clip, name = newName });
        }

        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state == null ? null : state.clip;
        }

        public int GetClipCount() { return States.Count; }

        public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

        public bool Play(string animation, PlayMode mode)
        {
            AnimationState state = this[animation];
            if (state == null) return false;
            playing = state;
            state.startedAt = Time.time;
            return true;
        }

        /// <summary>
        /// Switches at once with no blend, and fadeLength is ignored, as is the play mode passed to
        /// Play.
        /// </summary>
        public void CrossFade(string animation, float fadeLength) { Play(animation); }

        public void Sample() { }

        public void Stop() { playing = null; }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
    }

    public sealed class Animator : Behaviour
    {
        float startedAt;

        public void Play(string stateName) { Play(stateName, -1, 0f); }

        public void Play(int stateNameHash) { startedAt = Time.time; }

        public void Play(string stateName, int layer, float normalizedTime) { startedAt = Time.time; }

        public void Stop() { }

        /// <summary>
        /// Every state reads as finished at once (normalizedTime 1, length 0), whatever was played.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = 0f, normalizedTime = 1f };
        }
    }

    public sealed class ParticleSystem : Component
    {
        public uint randomSeed;
        public Color startColor = Color.white;

        public bool isPlaying { get; private set; }

        public int particleCount { get; private set; }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        public void Clear() { particleCount = 0; }

        /// <summary>
        /// Only counts particles: none is drawn or dies and Play emits none, so particleCount rises
        /// until Clear.
        /// </summary>
        public void Emit(int count) { particleCount += count; }
    }
}
