/*
 * Plays local sounds through a pool of AudioSource components that all sit on one hidden object
 * which survives scene loads. One-shot calls borrow a free source and leave it playing until a
 * later scan finds it idle. Player objects (Single, Queue, Loop, Sequence) claim a source with
 * TakeSource, which also registers them in playerActiveList. While that list is non-empty, the
 * proxy listener calls Update on each player. A player that returns false is stopped and removed,
 * and its source goes back to the pool through ReturnSource.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BriteVel
{
	/// <summary>
	/// Плеер звуков. Используется исключительно для нереплицируемых звуков.
	/// </summary>
	public static class SoundPlayer
	{
		/// <summary>
		/// Builds the proxy whose game object holds every pooled AudioSource; DontDestroyOnLoad
		/// keeps the pool and any playing sounds alive across scene changes.
		/// </summary>
		static SoundPlayer()
		{
			soundSourceMonoProxy = MonoProxy.Build<MonoProxyUpdate>(new MonoProxyUpdateListener());
			soundSourceStorage = soundSourceMonoProxy.gameObject;
			soundSourceStorage.name = typeof(SoundPlayer).ToString();
			MonoBehaviour.DontDestroyOnLoad(soundSourceStorage);

		}

		public static bool Enable
		{
			set
			{
				soundEnable = value;
				// The listener volume is zeroed while disabled, but soundVolume is kept, so
				// re-enabling restores the previous level.
				AudioListener.volume = soundEnable ? soundVolume : 0;
			}
			get { return soundEnable; }
		}

		public static float Volume
		{
			set
			{
				soundVolume = value;
				AudioListener.volume = soundEnable ? soundVolume : 0;
			}
			get { return soundVolume; }
		}

		private interface ISoundPlayer
		{
			bool Update();
			void Stop();
		};

		public class Group
		{
			AudioClip[] audioClipArray;

			public Group(AudioClip[] audioClipArray)
			{
				this.audioClipArray = audioClipArray;
			}

			public Group(string resourceFolder)
			{
				this.audioClipArray = Resources.LoadAll<AudioClip>(resourceFolder);
			}

			public void PlayRandom()
			{
				PlayRandom(1);
			}

			public void PlayRandom(float volume)
			{
				// The array must not be empty: Range(0, 0) returns 0 and indexing an empty array
				// throws.
				Play(UnityEngine.Random.Range(0, audioClipArray.Length), volume);
			}

			public void Play(int index, float volume)
			{
				SoundPlayer.Play(audioClipArray[index], volume);
			}
		}

		public class Single : Player, ISoundPlayer
		{
			AudioClip audioClip;

			public Single(AudioClip audioClip) : this( audioClip, null)
			{				
			}

			public Single(AudioClip audioClip, MonoBehaviour owner) : base(owner)
			{
				this.audioClip = audioClip;
			}

			public void Play()
			{
				Play(1);
			}

			public void Play(float volume)
			{
				// An owned clip gets its own tracked source so it can be stopped when the owner
				// goes away; an unowned clip becomes a fire-and-forget pooled one-shot.
				if (haveOwner) // если есть владелец звука то используем источник
				{
					// While a source is held, repeated Play calls do nothing, so the clip is not
					// restarted or layered.
					if (audioSource == null)
					{
						audioSource = TakeSource(this);
						audioSource.clip = audioClip;
						audioSource.volume = volume;
						audioSource.Play();
					}
				}
				else
				{
					SoundPlayer.Play(audioClip, volume);
				}
			}

			bool ISoundPlayer.Update()
			{
				if (audioSource != null)
				{
					UpdatePitch();
					// Returns false once the clip ends or the owner is destroyed or disabled,
					// which makes the listener stop this player and release the source.
					return owner != null && owner.enabled == true && audioSource.isPlaying;
				}
				return false;
			}

			void ISoundPlayer.Stop()
			{
				ReturnSourceToPlayer();
			}

		}

		public class Queue : Player, ISoundPlayer
		{
			/// <summary>
			/// Mode for queue
			/// </summary>
			private enum Place
			{
				First,
				Last
			}

			private LinkedList<AudioClip> queueList = new LinkedList<AudioClip>();

			public Queue(MonoBehaviour owner)
				: base(owner)
			{
				this.owner = owner;
			}

			public void PlayFirst(AudioClip clip)
			{
				AddToPlayQueue(clip, Place.First);
			}

			public void PlayLast(AudioClip clip)
			{
				AddToPlayQueue(clip, Place.Last);
			}

			public void PlayNow()
			{
				InternalUpdate();
			}

			public void Stop()
			{
				queueList.Clear();
				if (audioSource != null)
				{
					SoundPlayer.ReturnSource(audioSource);
				}
				audioSource = null;
			}

			void AddToPlayQueue(AudioClip clip, Place place)
			{
				switch (place)
				{
				case Place.First:
					queueList.AddFirst(clip);
					break;
				case Place.Last:
					queueList.AddLast(clip);
					break;
				}
				// The source is taken on the first enqueue; later enqueues reuse it and do not
				// register the player again.
				TakeSourceFromPlayer();
			}

			void TakeSourceFromPlayer()
			{
				if (audioSource == null)
				{
					audioSource = SoundPlayer.TakeSource(this);
				}
			}

			bool InternalUpdate()
			{
				// An empty queue or a missing or disabled owner ends the player; Stop clears the
				// queue and returns the source.
				if (queueList.Count > 0 && owner != null && owner.enabled == true)
				{
					// The next clip starts only after the current one finishes, so clips play back
					// to back in list order.
					if (audioSource.isPlaying == false)
					{
						audioSource.clip = queueList.First.Value;
						audioSource.Play();
						queueList.RemoveFirst();
					}
					UpdatePitch();
					return true;
				}
				Stop();
				return false;
			}

			bool ISoundPlayer.Update()
			{
				return InternalUpdate();
			}
		}

		public abstract class Player
		{
			protected MonoBehaviour owner;
			protected AudioSource audioSource;
			protected bool haveOwner;

			public Player(MonoBehaviour owner)
			{
				this.owner = owner;
				haveOwner = owner != null;
			}

			/// <summary>
			/// The player can stay in the active list after this; its next Update sees no source or
			/// owner and returns false, and the listener then removes it.
			/// </summary>
			public void Clear()
			{
				ReturnSourceToPlayer();
				owner = null;
			}

			public virtual float Volume
			{
				set { if (audioSource != null) audioSource.volume = value; }
				get { return (audioSource != null) ? audioSource.volume : 0; }
			}

			public bool IgnoreListenerVolume
			{
				set { if (audioSource != null) audioSource.ignoreListenerVolume = value; }
				get { return (audioSource != null) ? audioSource.ignoreListenerVolume : false; }
			}

			public bool IgnoreListenerPause
			{
				set { if (audioSource != null) audioSource.ignoreListenerPause = value; }
				get { return (audioSource != null) ? audioSource.ignoreListenerPause : false; }
			}

			public bool IsPlaying
			{
				get { return (audioSource != null) ? audioSource.isPlaying : false; }
			}

			protected void ReturnSourceToPlayer()
			{
				if (audioSource != null)
				{
					SoundPlayer.ReturnSource(audioSource);
					audioSource = null;
				}
			}

			/// <summary>
			/// Pitch follows Time.timeScale, so timeScale 0.5 plays at half speed; at timeScale 0
			/// pitch stays 1 instead of freezing the sound.
			/// </summary>
			protected void UpdatePitch()
			{
				// для streamed не будет меняться pitch https://docs.unity3d.com/ScriptReference/WWW-movie.html
				if (Time.timeScale == 0f)
				{
					audioSource.pitch = 1;
				}
				else
				{
					audioSource.pitch = Time.timeScale;
				}
			}

		}

		public class Loop : Player, ISoundPlayer
		{
			public bool pitchAffected = false;

			public Loop(MonoBehaviour owner) : base(owner)
			{
			}

			public void Play(AudioClip audioClip)
			{
				Play(audioClip, 1);
			}

			public void Play(AudioClip audioClip, float volume)
			{
				TakeSourceFromPlayer();
				audioSource.clip = audioClip;
				audioSource.volume = volume;
				audioSource.Play();
			}

			public void Stop()
			{
				ReturnSourceToPlayer();
			}

			void TakeSourceFromPlayer()
			{
				if (audioSource == null)
				{
					audioSource = SoundPlayer.TakeSource(this);
					// Looping is set only when the source is claimed; ReturnSource resets it
					// before the source is reused.
					audioSource.loop = true;
				}
			}

			bool ISoundPlayer.Update()
			{
				if (audioSource != null)
				{
					if(pitchAffected)
						UpdatePitch();
					// A loop stays active for as long as its owner is alive and enabled, whether
					// or not the source is currently playing.
					return owner != null && owner.enabled == true;
				}
				return false;
			}

		}

		public class Sequence : Player, ISoundPlayer
		{
			private enum Mode
			{
				Normal,
				FadeIn,
				FadeOut,
				Stop
			}

			private float volume = 1;
			private float timeDeltaMulti = 1;
			private Mode mode;
			private int index;
			private bool isLoop;
			/// <summary>
			/// Called once by Stop, which clears the field before invoking it.
			/// </summary>
			private System.Action fadeOutCallback;

			public AudioClip[] AudioClipArray { get; set; }

			public Sequence(AudioClip[] audioClipArray) : this(audioClipArray, null)
			{
			}

			public Sequence(AudioClip[] audioClipArray, MonoBehaviour owner) : base(owner)
			{
				this.AudioClipArray = audioClipArray;
			}

			public Sequence(string resourceFolder, MonoBehaviour owner) : base(owner)
			{
				this.AudioClipArray = Resources.LoadAll<AudioClip>(resourceFolder);
			}

			public void PlayFadeIn(int startIndex, float fadeDuration, float volume, bool loop)
			{
				Play(startIndex, Mode.FadeIn, fadeDuration, volume, loop);
			}

			public void StopFadeOut( float fadeDuration)
			{
				StopFadeOut(fadeDuration, null);
			}

			public void StopFadeOut(float fadeDuration, System.Action callback)
			{
				if (audioSource != null)
				{
					mode = Mode.FadeOut;
					SetDeltaMultiplyer(fadeDuration, audioSource.volume);
					// A null callback keeps any callback registered earlier.
					if (callback != null) fadeOutCallback = callback;
				}
				else
				{
					// With nothing playing, the callback runs at once, so callers can rely on it
					// firing.
					if (callback != null)
						callback();
				}
			}

			public void Stop()
			{
				ReturnSourceToPlayer();
				mode = Mode.Stop;
				if (fadeOutCallback != null)
				{
					// The field is cleared before the call, so a callback that starts a new fade
					// can register its own callback without it being wiped.
					System.Action callback = fadeOutCallback;
					fadeOutCallback = null;
					callback();
				}
			}

			/// <summary>
			/// This only arms the player; the first clip starts on the next listener Update, when
			/// the source is found not playing.
			/// </summary>
			void Play(int startIndex, Mode playMode, float fadeDuartion, float volume, bool loop)
			{
				if (AudioClipArray == null) return;
				if (audioSource == null)
				{
					audioSource = SoundPlayer.TakeSource(this);
				}
				this.index = startIndex;
				this.mode = playMode;
				SetDeltaMultiplyer(fadeDuartion, volume);
				this.volume = volume;
				this.isLoop = loop;
				if (playMode == Mode.FadeIn) audioSource.volume = 0;
			}

			void SetDeltaMultiplyer(float fadeTime, float volume)
			{
				// The rate is volume per second: a 2 s fade to 0.8 gives 0.4 per second, so about
				// 0.008 per 0.02 s frame and 100 frames in total. A zero or negative duration
				// gives a very large rate, so the fade ends in one frame.
				if (fadeTime > 0)
					timeDeltaMulti = 1f / fadeTime * volume;
				else
					timeDeltaMulti = 1.7014117e+38f;
			}

			public override float Volume
			{
				get { return base.Volume; }
				set
				{
					base.Volume = value;
					// Setting the volume explicitly cancels a fade-in so that the next frame does
					// not overwrite it.
					if (mode == Mode.FadeIn) mode = Mode.Normal;
				}
			}

			bool ISoundPlayer.Update()
			{
				// While the listener is paused, the player stays active and nothing advances.
				if (AudioListener.pause) return true;

				switch (mode)
				{
				case Mode.FadeIn:
					float value = audioSource.volume;
					// Unscaled time keeps fades running when timeScale is 0; the cap at
					// maximumDeltaTime stops a long hitch from jumping the volume.
					value += Mathf.Min(Time.maximumDeltaTime , Time.unscaledDeltaTime) * timeDeltaMulti;
					if (value >= volume) {
						value = volume;
						mode = Mode.Normal;
					}
					audioSource.volume = value;
					
					break;
				case Mode.FadeOut:
					float value1 = audioSource.volume;
					// Fade-out ends on the first frame that starts at zero or below, not on the
					// frame that reaches it.
					if (value1 <= 0) {
						Stop();
						return false;
					}
					value1 -= Mathf.Min(Time.maximumDeltaTime , Time.unscaledDeltaTime) * timeDeltaMulti;
					audioSource.volume = value1;

					break;
				case Mode.Stop:
					return false;
					
				}
				// Unowned sequences run until they finish; owned ones stop as soon as the owner is
				// gone or disabled.
				if (haveOwner == false || (owner != null && owner.enabled))
				{
					if (audioSource.isPlaying == false)
					{
						// index is -1 after the last clip of a non-looping sequence has started,
						// so the sequence stops once that clip ends.
						if (index < 0)
						{
							Stop();
							return false;
						}
						audioSource.clip = AudioClipArray[index];
						audioSource.enabled = true;
						audioSource.Play();
						index++;
						// With 3 clips, playing index 2 makes index 3: without looping it becomes
						// -1, with looping 3 % 3 = 0 and playback wraps to the first clip.
						if (isLoop == false && index >= AudioClipArray.Length)
							index = -1;
						else
							index = index % AudioClipArray.Length;
					}
					UpdatePitch();
					return true;
				}
				else
				{
					Stop();
					return false;
				}
			}
		}

		private static float soundVolume = 1;
		private static bool soundEnable = true;

		private static GameObject soundSourceStorage = null;
		private static MonoProxyUpdate soundSourceMonoProxy = null;

		// A list of our sound emitters.
		private static List<AudioSource> soundSourceList = new List<AudioSource>();
		// A stack we can push / pop from
		private static Stack<AudioSource> soundSourceFreeStack = new Stack<AudioSource>();

		private static System.Collections.Generic.LinkedList<ISoundPlayer> playerActiveList = new LinkedList<ISoundPlayer>();

		private class MonoProxyUpdateListener : IMonoProxyListener
		{
			void IMonoProxyListener.ProxyEvent(MonoEvent monoEvent)
			{
				// ProxyEvent is invoked through the proxy; with no active players it disables the
				// proxy so these calls stop until TakeSource enables it again.
				if (playerActiveList.Count > 0)
				{
					for (LinkedListNode<ISoundPlayer> node = playerActiveList.First; node != null; )
					{
						// Next is read before the node can be removed, so removal does not break
						// the walk.
						LinkedListNode<ISoundPlayer> next = node.Next;
						if (node.Value.Update() == false)
						{
							// Stop runs before removal; a player that already stopped itself in
							// Update is left unchanged by the second call, because its source is
							// already null.
							node.Value.Stop();
							playerActiveList.Remove(node);
						}
						node = next;
					}
				}
				else
				{
					soundSourceMonoProxy.enabled = false;
				}
			}
		}

		public static void Play(AudioClip audioClip)
		{
			Play(audioClip, 1);
		}

		public static void Play(AudioClip audioClip, float volume)
		{
			AudioSource audioSource = GetAudioSource();
			audioSource.clip = audioClip;
			audioSource.volume = volume;
			audioSource.Play();
		}

		public static void Clear()
		{
			// Stops every pooled one-shot source; sources held by players are not in this list and
			// are released by the player Stop calls below.
			for (int i = 0, c = soundSourceList.Count; i < c; i++)
			{
				AudioSource audioSource = soundSourceList[i];
				audioSource.Stop();
				audioSource.clip = null;
			}

			// The stack is emptied before players return their sources, so those returned sources
			// end up in the fresh stack.
			soundSourceFreeStack.Clear();

			foreach (ISoundPlayer player in playerActiveList)
			{
				player.Stop();
			}
			playerActiveList.Clear();
		}

		static AudioSource GetAudioSource()
		{
			AudioSource source = null;

			// Idle one-shot sources are reclaimed lazily, only when no free source is left, by
			// scanning the pool for ones that have stopped playing.
			if (soundSourceFreeStack.Count == 0)
			{
				for (int i = 0, c = soundSourceList.Count; i < c; i++)
				{
					AudioSource audioSource = soundSourceList[i];
					// Find an available sound emitter in the pool
					if (audioSource.isPlaying == false)
					{
						// Make it available again
						audioSource.enabled = false;
						soundSourceFreeStack.Push(audioSource);
					}
				}
			}

			if (soundSourceFreeStack.Count > 0)
			{
				// Use an existing
				source = soundSourceFreeStack.Pop();
			}
			else
			{
				// Create a new one
				source = BuildAudioSource();
			}
			source.enabled = true;
			// Pitch is reset because a player may have left it at a timeScale value.
			source.pitch = 1;
			return source;
		}

		static AudioSource TakeSource(ISoundPlayer player)
		{
			soundSourceMonoProxy.enabled = true;
			playerActiveList.AddLast(player);
			AudioSource source = GetAudioSource();
			// A claimed source is taken out of soundSourceList so the idle scan cannot hand it to
			// someone else while a player owns it.
			soundSourceList.Remove(source);
			return source;
		}

		static void ReturnSource(AudioSource audioSource)
		{
			// Clears everything a player may have changed (clip, loop, ignore flags), so the next
			// borrower starts from defaults; volume and pitch are set on reuse instead.
			audioSource.Stop();
			audioSource.clip = null;
			audioSource.loop = false;

			audioSource.ignoreListenerPause = false;
			audioSource.ignoreListenerVolume = false;
			audioSource.enabled = false;
			soundSourceFreeStack.Push(audioSource);
			soundSourceList.Add(audioSource);
		}

		static AudioSource BuildAudioSource()
		{
			// Every source is a component on the shared storage object, so the pool only grows and
			// holds at its peak concurrent count.
			AudioSource audioSource = soundSourceStorage.AddComponent<AudioSource>();
			soundSourceList.Add(audioSource);
			return audioSource;
		}
	}
}
