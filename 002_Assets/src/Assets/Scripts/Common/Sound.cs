/*
 * Plays sound effects named by the File enum and caches each AudioClip after its first load from
 * Resources. A clip's path is the Sound_Effect folder path followed by the enum name. Warmup
 * methods preload fixed lists so that later Play calls hit the cache. Play hands the clip to
 * SoundPlayer, whose volume is set from user settings when the class is first used.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Common {
	public class Sound : BriteVel.MonoSingleton<Sound, BriteVel.MonoProxyDestroy> {
		public enum File {
			none,
            bWarning,
            bAttackShort,
            bAttackLong,
            bAttackDefense,
            bAllyDie,
            bEnemyDie,
            bMagicFire,
            bMagicFireMax,
            bMagicWater,
            bMagicWaterMax,
            bMagicWood,
            bMagicWoodMax,
            bHouseDestroyed,
            hConfirm,
            hKickout,
            hGachaTenant,
            hShopBuy,
            hLevelUp,
            bClear,
            bClearStar3,
            bLost,
            cButton,
            bCountDown,
            bCount0,
            bBagOpen,
            bBattleItem,
            bMegaphone,
            bSummonPointUpgrade
		}

		/// <summary>
		/// Shared across instances. MonoSingletonClear replaces it, so clips reload on their next
		/// request.
		/// </summary>
		static Dictionary<File, AudioClip> audioDic;
		
		static Sound() {
			audioDic = new Dictionary<File, AudioClip>();

			BriteVel.SoundPlayer.Volume = Root.UserSettings.soundSettings.volumeSound;
		}
		
		static public void WarmupBattle() {
			// Repeated entries such as bAllyDie are harmless, since the second lookup hits the
			// cache.
			File[] fileArray = new File[] {File.bAllyDie, File.bAttackDefense, File.bWarning, File.bAttackShort, File.bAttackLong, File.bAttackDefense,
			File.bAllyDie, File.bEnemyDie, File.bMagicFire, File.bMagicFireMax, File.bMagicWater, File.bMagicWaterMax, File.bMagicWood, File.bMagicWoodMax, File.bHouseDestroyed,
			File.cButton, File.bCountDown, File.bCount0, File.bBagOpen, File.bBattleItem, File.bMegaphone, File.bSummonPointUpgrade};
			
			Warmup(fileArray);
		}
		
		static public void WarmupHouse() {
			File[] fileArray = new File[] {File.hConfirm, File.hKickout, File.hGachaTenant, File.hShopBuy, File.hLevelUp, File.cButton};
			
			Warmup(fileArray);
		}
		
		static public void Warmup(File[] fileArray) {
			for(int i=0, loop=fileArray.Length; i<loop; i++) {
				GetSound(fileArray[i]);
			}
		}
		
		/// <summary>
		/// 리소스로부터 AudioClip를 얻는 함수.
		/// </summary>
		/// <returns>The audio clip.</returns>
		/// <param name="soundFileName">Sound file name.</param>
		static public AudioClip GetSound(File soundFileName) {
            AudioClip clip;

			if(audioDic.TryGetValue(soundFileName, out clip))
				return clip;

			// Resources.Load returns null for a missing path, and that null is cached too, so
			// later calls return null without trying again.
			clip = Resources.Load<AudioClip>(SoundFilePath(soundFileName));
			
			audioDic.Add(soundFileName, clip);
			return clip;
		}



		static string SoundFilePath(File soundFileName) {
            // The enum name is appended to the folder path, for example File.hConfirm becomes that
            // path followed by "hConfirm".
            return Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.Sound_Effect) + soundFileName;
		}

        protected override void MonoSingletonClear () {
			audioDic = new Dictionary<File, AudioClip>();
		}
		
		static public void Play(File file) {
			BriteVel.SoundPlayer.Play(GetSound(file));	
		}
	}
}
