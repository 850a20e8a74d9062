/*
 * Static cache of furniture sprites keyed by sprite name, filled by a coroutine on the singleton's
 * proxy. Init must finish, as signalled by its callback, before GetSprite is used. The dictionary
 * is only created inside the coroutine and is set to null when the singleton is cleared.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BriteVel;
using DataBase;

namespace House
{
	public class ImageManagerFurniture : MonoSingleton<ImageManagerFurniture, MonoProxyDestroy>
	{
		private static Dictionary<string, Sprite> spriteDic;

		public static void Init(Action callback)
		{
			ImageManagerFurniture.Instance.monoProxy.StartCoroutine(LoadAllSprites(callback));
		}

		private static IEnumerator<float> LoadAllSprites(Action callback)
		{
			var allFurniture = Furniture.GetAllFurniture();
			spriteDic = new Dictionary<string, Sprite>();

			if (allFurniture != null && allFurniture.Length > 0)
			{
				var folderName = Settings.ResourcePath.ResourceFolder.House_Furnture;
				// Loads the first furniture's sprite asynchronously, yielding progress each frame,
				// then loads the whole folder at once. The callback still fires when there is no
				// furniture, leaving an empty dictionary.
				var resReq = Resources.LoadAsync<Sprite>(Settings.ResourcePath.Path(folderName)+"/"+Furniture.GetFurniture(allFurniture[0]).idS);
         		while( ! resReq.isDone) {
             		yield return resReq.progress;
         		}
				var sprites = Resources.LoadAll<Sprite>(Settings.ResourcePath.Path(folderName));
				for (int i=0, end=sprites.Length; i<end; i++)
				{
					var sprite = sprites[i];
					// Sprite names become the keys, so two sprites with the same name in the
					// folder would make Add throw.
					spriteDic.Add(sprite.name, sprite);
				}
			}

			callback();
		}

		public static Sprite GetSprite(string id)
		{
			Sprite res;
			// Maps the furniture id to its idS first; an idS with no sprite returns null.
			spriteDic.TryGetValue(Furniture.GetFurniture(id).idS, out res);
			return res;
		}

		protected override void MonoSingletonClear()
		{
			spriteDic = null;
		}
	}
}
