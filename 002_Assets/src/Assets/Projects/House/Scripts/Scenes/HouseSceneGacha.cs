/*
 * Shows the gacha result. Show hides the current house scene and loads this prefab. Once the
 * prefab's textures are switched in, it sets the scene's position and the drawn tenant and makes
 * it the current scene. The back button destroys the scene and returns to the main hall. It then
 * fires the callback registered by Subscribe, once.
 */
using UnityEngine;
using BriteVel;
using System;
using UnityEngine.UI;
using EldeVio.House;
using MaisonGUI;

namespace House
{
    // The gacha room: the drawn tenant comes out of the door, then its details are shown.
    public class HouseSceneGacha : HouseScene
    {
        private const string PREFAB_NAME = "HouseSceneGacha";

        [SerializeField]
        private GachaAnimation gachaAnimation;
        [SerializeField]
        private GachaResult gachaResult;
        [SerializeField]
        private Button buttonBack;
        /// <summary>
        /// This is static, so it holds one subscriber at a time, and a later Subscribe replaces the
        /// earlier one.
        /// </summary>
        private static Action callbackSceneEnded;

        public static void Subscribe(Action sceneEnded)
        {
            callbackSceneEnded = sceneEnded;
        }

        public static void Show(EldeVio.House.Gacha.Type gachaType, Tenant newTenant)
        {
            HouseScene.HideCurrent();
            HouseScene.Load<HouseSceneGacha>(PREFAB_NAME, obj =>
            {
                obj.PosXY = Viewport<ViewGame>.PositionXY;
                obj.SetData(newTenant);
                HouseScene.ChangeScene(obj);
            });
        }

        private void SetData(Tenant tenant)
        {
            int rare;
            // A rarity that does not parse leaves rare at 0, because TryParse writes 0 on failure,
            // so the star sprite is set for 0.
            int.TryParse(tenant.ally.rare, out rare);
            gachaAnimation.SetStarSprite(rare);
            gachaResult.SetData(tenant);
        }

        protected override void Awake()
        {
            base.Awake();
            buttonBack.onClick.AddListener(() =>
            {
                UnityEngine.Object.DestroyImmediate(this.gameObject, false);
                HouseSceneMain.Show();
                // The field is cleared before the call, so the callback runs only once, and a
                // Subscribe made inside it is kept for the next visit.
                Action callback = callbackSceneEnded;
                callbackSceneEnded = null;
                if (callback != null)
                {
                    callback();
                }
            });
            Common.Music.Play(Common.Music.File.hGacha);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnloadTextures();
        }
    }
}
