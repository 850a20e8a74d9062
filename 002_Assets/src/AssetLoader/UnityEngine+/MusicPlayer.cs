/*
 * Plays one global music track through two SoundPlayer.Sequence objects that swap roles, with the
 * current one playing and the previous one fading out. Play and Stop move the current sequence
 * into the previous slot and fade it out, and CallbackFadeOut then fades the new current sequence
 * in. The index, fade-in duration and waiting flag are shared statics, so the callback uses the
 * values from the latest call.
 */
namespace BriteVel
{
    using UnityEngine;

    public static class MusicPlayer
    {
        private static bool musicEnable;
        private static float musicVolume;

        private static SoundPlayer.Sequence musicPlayer;
        private static SoundPlayer.Sequence prevMusicPlayer;

        private static float fadeInDuration;

        static MusicPlayer()
        {
            musicEnable = true;
            musicVolume = 1f;
            fadeInDuration = 1f;

            musicPlayer = new SoundPlayer.Sequence(null);
            prevMusicPlayer = new SoundPlayer.Sequence(null);
        }

        public static float Volume
        {
            get
            {
                // Disabled music reads as zero, so fade-ins that take Volume start silent.
                if (Enable) return musicVolume;
                return 0;
            }

            set
            {
                musicVolume = value;
                musicPlayer.Volume = Volume;
            }
        }

        public static bool Enable
        {
            get { return musicEnable; }
            set
            {
                musicEnable = value;
                // Enable = false also brokes fadeIn, fadeOut
                musicPlayer.Volume = musicEnable ? Volume : 0;

                if (prevMusicPlayer.IsPlaying)
                {
                    prevMusicPlayer.Stop();
                }
            }
        }

        private static int index;
        private static bool onWaitingCallback;

        public static void Play(AudioClip[] audioClipArray, float fadeDuration, int startIndex)
        {
            // The old previous sequence is reused to hold the new clips, so no new Sequence is
            // created here.
            var temporal = prevMusicPlayer;

            prevMusicPlayer = musicPlayer;
            temporal.AudioClipArray = audioClipArray;
            musicPlayer = temporal;

            index = startIndex;
            fadeInDuration = fadeDuration;

            if (prevMusicPlayer.IsPlaying)
            {
                // While this flag is set, a Play call made with nothing playing skips the
                // immediate start, and the pending callback starts the newest sequence instead.
                onWaitingCallback = true;
                prevMusicPlayer.StopFadeOut(fadeDuration,CallbackFadeOut);
            }
            else if(onWaitingCallback == false)
            {
                CallbackFadeOut();
            }
        }


        public static void Stop(float fadeOutDuration)
        {
            onWaitingCallback = true;
            prevMusicPlayer = musicPlayer;
            // The fresh sequence has no clips, and CallbackFadeOut still calls PlayFadeIn on it
            // once the fade-out ends.
            musicPlayer = new SoundPlayer.Sequence(null);

            // Stop [prevMusicPlayer]
            prevMusicPlayer.StopFadeOut(fadeOutDuration, CallbackFadeOut);
        }

        private static void CallbackFadeOut()
        {
            musicPlayer.PlayFadeIn(index, fadeInDuration, Volume,true);
            musicPlayer.IgnoreListenerVolume = true;
            musicPlayer.IgnoreListenerPause = true;
            onWaitingCallback = false;
        }
    }
}
