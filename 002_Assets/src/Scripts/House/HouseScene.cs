using System;
using UnityEngine;
using BriteVel;

namespace House
{
	// A scene of the house (the main hall, the fusion room, the gacha room): one is shown at a time.
	public abstract class HouseScene : MonoCached
	{
		private static HouseScene current;

		[SerializeField] private BundleTextureSwitcher.Data textureSwitchData;

		private Texture2D[] loadedTextures;

		public static void HideCurrent()
		{
			if (current != null)
			{
				current.SetVisibility(false);
			}
		}

		public static void ChangeScene(HouseScene scene)
		{
			current = scene;
		}

		public static void Visible(bool value)
		{
			if (current != null)
			{
				current.SetVisibility(value);
			}
		}

		// Builds a house scene from its prefab, with its textures switched in from the bundle.
		public static void Load<T>(string prefabName, Action<T> callback) where T : HouseScene
		{
			T prefab = Resources.Load<T>(Settings.ResourcePath.Path(Settings.ResourcePath.ResourceFolder.House_HouseScene) + prefabName);
			T scene = Instantiate(prefab);
			BundleTextureSwitcher.SwitchTexture(scene.GetTextureSwitchData(), textures =>
			{
				scene.loadedTextures = textures;
				callback(scene);
			});
		}

		public BundleTextureSwitcher.Data GetTextureSwitchData()
		{
			return textureSwitchData;
		}

		protected virtual void SetVisibility(bool value)
		{
			gameObject.SetActive(value);
		}

		protected void UnloadTextures()
		{
			if (loadedTextures != null)
			{
				for (int i = 0; i < loadedTextures.Length; i++)
				{
					Destroy(loadedTextures[i]);
				}
				loadedTextures = null;
			}
		}

		protected virtual void OnDestroy()
		{
			if (current == this)
			{
				current = null;
			}
		}
	}
}
