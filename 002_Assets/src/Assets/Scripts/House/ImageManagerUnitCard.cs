/*
 * Reference-tracked cache of unit card textures keyed by unit idS. SetTenantCard loads a unit's
 * grayscale and palette textures on first use, records the calling material, builds a sprite and
 * points the material at both textures. CleanUnitImageMaterial removes a material and destroys the
 * textures once no material uses them. MonoSingletonClear destroys every cached texture and starts
 * a fresh dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriteVel;

namespace House
{
	public class ImageManagerUnitCard : MonoSingleton <ImageManagerUnit, MonoProxyDestroy>
	{
		/// <summary>
		/// Texture pair for one unit, plus the set of materials using it. Because it is a struct,
		/// updates are written back into the dictionary, although the set itself is shared between
		/// copies.
		/// </summary>
		private struct CardTextures
		{
			public int referenceCounter;
			public Texture2D grayscale;
			public Texture2D palette;
			HashSet<MaterialPool.MatWrapperPaletteSprite> matSet;

			/// <summary>
			/// Expects index 0 to hold the grayscale texture and index 1 the palette.
			/// </summary>
			public CardTextures(Texture2D[] textures)
			{
				referenceCounter = 0;
				grayscale = textures[0];
				palette = textures[1];
				matSet = new HashSet<MaterialPool.MatWrapperPaletteSprite>();
			}

			public void AddMaterialReference(MaterialPool.MatWrapperPaletteSprite mat)
			{
				matSet.Add(mat);
			}

			/// <summary>
			/// Returns true while other materials still use the textures, and false once the set is
			/// empty.
			/// </summary>
			public bool RemoveMaterialRefernce(MaterialPool.MatWrapperPaletteSprite mat)
			{
				matSet.Remove(mat);
				return matSet.Count == 0 ? false : true;
            }

			public void Destroy()
			{
				Object.Destroy(grayscale);
				Object.Destroy(palette);
				matSet = null;
			}
		}


		static Dictionary<string, CardTextures> loadedCardDic = new Dictionary<string, CardTextures>();

        protected override void MonoSingletonClear()
        {
			foreach (var o in loadedCardDic)
			{
				o.Value.Destroy();
			}
			loadedCardDic = new Dictionary<string, CardTextures>();
			UserDataTenants.UnSubscribeToAllTenants(this);
        }

        public static Sprite SetTenantCard(MaterialPool.MatWrapperPaletteSprite cardTenantIconMaterail, 
			EldeVio.Battle.Unit unit, Vector2 pivot)
        {
            CardTextures cardTextures;
			var unitId = unit.idS;

			if (!loadedCardDic.TryGetValue(unitId, out cardTextures))
			{
				// Textures are loaded only on the first request for this unit id; later requests
				// reuse the cached pair and add the material to it.
				Texture2D[] loadedTextures = Common.UnitTextureLoader.LoadUnitCardTexture(new string[]{unitId});

				cardTextures = new CardTextures(loadedTextures);
				cardTextures.AddMaterialReference(cardTenantIconMaterail);
				loadedCardDic.Add(unitId, cardTextures);
			} else {
				cardTextures.AddMaterialReference(cardTenantIconMaterail);
				loadedCardDic[unitId] = cardTextures;
			}

			// A new sprite covering the whole grayscale texture is made on every call. Pixels per
			// unit is 100 divided by resolutionScaler, so a scaler of 2 gives 50.
			var newsprite = Sprite.Create(cardTextures.grayscale,
                                          new Rect(0, 0, cardTextures.grayscale.width, cardTextures.grayscale.height),
                                          pivot,
                                          100f / Settings.ResourcePath.resolutionScaler);
			cardTenantIconMaterail.TEXTURE = cardTextures.grayscale;
			cardTenantIconMaterail.PALETTE_TEXTURE = cardTextures.palette;

			ImageManagerUnit.SetPaletteYValue(cardTenantIconMaterail, unit.e);
			
			return newsprite;
		}

		public static void CleanUnitImageMaterial(MaterialPool.MatWrapperPaletteSprite mat, string unitIdSkin)
		{
			mat.CleanMaterial();
            // unitIdSkin must be the same idS used in SetTenantCard, because the indexer requires
            // the key to be present. A null id only cleans the material.
            if (unitIdSkin != null)
            {
                var cardTextures = loadedCardDic[unitIdSkin];
                if (!cardTextures.RemoveMaterialRefernce(mat))
                {
                    cardTextures.Destroy();
                    loadedCardDic.Remove(unitIdSkin);
                }
            }
		}

		public static MaterialPool.MatWrapperPaletteSprite BuildUnitImageMaterial()
		{
			return ImageManagerUnit.BuildUnitImageMaterial();
		}
	}
}
