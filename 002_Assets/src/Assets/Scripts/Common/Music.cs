/*
 * Plays background music loaded from the resources music folder through BriteVel.MusicPlayer. It
 * remembers the last single track so that asking for it again is ignored. The static constructor
 * applies the user's music volume before the first call.
 */
using UnityEngine;

namespace Common {
	static public class Music {

        #region 본문

        /// <summary>
        /// Runs once before any member is first used, so the volume is set before the first Play.
        /// </summary>
        static Music() {
			BriteVel.MusicPlayer.Volume = Root.UserSettings.soundSettings.volumeMusic;
		}
		
		public enum File {
			none,
			welcome,
			hMain,
			hQuest,
			hGacha,
			hFusion,
			bMain,
			bMainNight,
            bBoss
		}
		static File curMusicFile;
		
		static public void Play(File musicName) {
			Play(musicName, 0.5f);
		}
		
		static public void Play(File musicName, float fadeDuration) {
			// 이미 재생하고 있는 음악이면 리턴
			if(curMusicFile == musicName) {
				return;
			}
			
			curMusicFile = musicName;
			
			AudioClip[] clip = new AudioClip[]{Resources.Load<AudioClip>(MusicFilePath(musicName))};
			BriteVel.MusicPlayer.Play(clip, fadeDuration, 0);
		}

		static public void Stop() {
			curMusicFile = File.none;
			BriteVel.MusicPlayer.Stop(0.25f);
		}

		static public void Play(File[] musicName, float fadeDuration) {
			// Resetting means a later single Play is never skipped, even for a track in this list.
			curMusicFile = File.none;
			AudioClip[] clip = new AudioClip[musicName.Length];
			
			for(int i=0, loop=musicName.Length; i<loop; i++) {
				clip[i] = Resources.Load<AudioClip>(MusicFilePath(musicName[i]));
			}
			
			BriteVel.MusicPlayer.Play(clip, fadeDuration, 0);
		}

        static string MusicFilePath(File musicName) {
			// The enum name is appended, so File.bBoss gives the music folder path followed by
			// "bBoss".
			return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Sound_Music) + musicName;
		}
        #endregion
	}
}
