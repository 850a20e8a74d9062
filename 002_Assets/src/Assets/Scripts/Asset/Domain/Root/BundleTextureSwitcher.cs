/*
 * Re-points textures already held by the scene at textures loaded from an asset bundle, when
 * bundles are enabled. SwitchTexture makes a switcher for each Data entry. The constructor drops
 * null textures, requests the remaining ones by name from the bundle, and registers itself to
 * receive the result. Event then updates each stored texture and hands the loaded array to the
 * callback. With bundles disabled the callback receives null at once.
 */
using System;
using Settings;
using UnityEngine;
using BriteVel;
using BriteVel.Asset;

namespace Root
{
    public class BundleTextureSwitcher : ISubscriber<Texture2D[], bool>
    {
		[Serializable]
		public struct Data
		{
			[SerializeField]
			public Settings.ResourcePath.BundleName bundleId;
			[SerializeField]
			public Texture2D[] texture;

			public Data(Settings.ResourcePath.BundleName bundleId, Texture2D[] texture)
			{
				this.bundleId = bundleId;
				this.texture = texture;
			}
			/// <summary>
			/// Appends tx after the existing textures in a new array; for example, 2 stored plus 3
			/// given yields 5, with the given ones at indices 2 to 4.
			/// </summary>
			public void AddTexture(Texture2D[] tx)
			{
				Texture2D[] newtx = new Texture2D[this.texture.Length + tx.Length];
				Array.Copy(texture, newtx, this.texture.Length);
				Array.Copy(tx, 0, newtx, this.texture.Length, tx.Length);
				this.texture = newtx;
			}
		}

		System.Action<Texture2D[]> callback;
		Data data;
		private BundleTextureSwitcher(Data data, System.Action<Texture2D[]> callback)
		{
			this.callback = callback;
			// Nulls are removed before names are collected, so every name comes from a real
			// texture and the indices used in Event refer to this filtered array.
			data.texture = Array.FindAll(data.texture, t => t != null);
			this.data = data;
			var assets = data.texture;
			string [] assetNames = new string[assets.Length];
			for (var i = 0; i < assets.Length; i++)
			{
				var asset = assets[i];
				assetNames[i] = asset.name;
			}

			// The loader gets the texture names and this instance as subscriber, so the loaded
			// textures arrive through Event.
			LoaderAssetBundleAndResourceInside<Texture2D>.Load(
			    Settings.ResourcePath.GetBundle(Settings.ResourcePath.AmazonFolders.Textures, data.bundleId.ToString(), Settings.ResourcePath.Tag.tx),
			    assetNames, this, true);
		}

		/// <summary>
		/// Loaded and stored textures are paired by position, eventData[i] feeding data.texture[i],
		/// so the loaded order must match the requested names.
		/// </summary>
		void ISubscriber<Texture2D[], bool>.Event(Texture2D[] eventData, bool eventId)
		{
			for (var i = 0; i < eventData.Length; i++)
			{
				var eventLoadedTexture = eventData[i];
				this.data.texture[i].UpdateExternalTexture(eventLoadedTexture.GetNativeTexturePtr());
			}
			callback(eventData);
		}
		public static void SwitchTexture(Data data, System.Action<Texture2D[]> callback)
		{
			if (!IsEditor())
			{
				new BundleTextureSwitcher(data, callback);
			}
			else
			{
				callback(null);
			}
		}
		public static void SwitchTexture(Data[] data, System.Action<Texture2D[]> callback)
		{
			if (!IsEditor())
			{
				if (data != null && data.Length > 0)
				{
					// Each switcher's callback decrements counter, and only at zero (for example
					// after the third of three reports) is callback invoked, once, with all
					// non-null results combined.
					int counter = data.Length;
					System.Collections.Generic.List<Texture2D> loadedTexture = new System.Collections.Generic.List<Texture2D>();
					for (int i = 0, max = data.Length; i < max; i++)
					{
						new BundleTextureSwitcher(data[i], delegate (Texture2D[] ltx)
						{
							counter--;
							if (ltx != null)
							{
								loadedTexture.AddRange(ltx);
							}
							if (counter == 0)
							{
								callback(loadedTexture.ToArray());
							}
						});
					}
				}
				else
				{
					callback(null);
				}
			}
			else
			{
				callback(null);
			}
		}

		#region Private

		/// <returns><c>true</c>, if bundles are not used, <c>false</c> otherwise.</returns>
		private static bool IsEditor()
		{
			return !Config.USE_BUNDLES;
		}

		#endregion
    }
    #region MONO
    public class BundleTextureSwitcherMono : MonoCached
	{
		[SerializeField]
		BundleTextureSwitcher.Data data;

		protected override void Awake()
		{
			base.Awake();
			SceneManager.RegisterSceneHolder<BundleTextureSwitcherMono>(this);
			BundleTextureSwitcher.SwitchTexture(data, (obj) =>{
				SceneManager.UnRegisterSceneHolder<BundleTextureSwitcherMono>(this);
				Debug.Log("BundleTextureSwitcher ");
			});
		}
	}
    #endregion
}
