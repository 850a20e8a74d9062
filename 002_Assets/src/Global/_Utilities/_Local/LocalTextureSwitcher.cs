/*
 * Swaps a bundle texture to the variant for the current language, and does so in Awake when
 * autoSwitch is set.
 */
namespace BriteVel
{
	using UnityEngine;
	using System;


	public class LocalTextureSwitcher : MonoBehaviour
	{
		[SerializeField]
		public Settings.ResourcePath.BundleName bundleId;


		[SerializeField]
		public Texture2D zh;


		[SerializeField]
		public Texture2D jp;


		[SerializeField]
		public Texture2D en;


		[SerializeField]
		private bool autoSwitch = true;


		private void Awake()
		{
			if (autoSwitch)
			{
				// Stays registered with the scene manager until the texture switch reports
				// completion through the callback.
				Root.SceneManager.RegisterSceneHolder(this);
				Switch(delegate
				{
					Root.SceneManager.UnRegisterSceneHolder(this);
				});
			}
		}


		public void Switch(Action callback)
		{
			// zh is used for any language other than jp and en.
			Texture2D tex = zh;
			switch (LocalManager.CurrentLanguage)
			{
				case LocalFile.Language.jp:
					tex = jp;
					break;
				case LocalFile.Language.en:
					tex = en;
					break;
				default :
					break;
			}
			BundleTextureSwitcher.SwitchTexture(new BundleTextureSwitcher.Data(bundleId, new[] { tex }, true), delegate(Texture2D[] obj) { callback(); });
		}
	}
}
