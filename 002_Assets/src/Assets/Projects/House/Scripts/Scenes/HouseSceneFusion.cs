/*
 * Shows a fusion: it fills a slot for each source tenant and the before and after info, then
 * records the fusion in the user's tenant data once the scene is shown.
 */
using UnityEngine;
using BriteVel;
using House;
using System;
using Common;
using UnityEngine.UI;
using EldeVio.House;

namespace House
{
    public class HouseSceneFusion : HouseScene
    {
        private const string PREFAB_NAME = "HouseSceneFusion";

        [SerializeField]
        private HouseSceneFusionInfo tenantInfo;
        [SerializeField]
        private HouseSceneFusionTenant[] tenantImages;
        [SerializeField]
        private Button buttonBack;
        [SerializeField]
        private Button buttonSkip;
        /// <summary>
        /// Only one listener is kept; each call to Subscribe replaces the previous one.
        /// </summary>
        private static Action callbackAnimEnded;

        public static void Subscribe(Action animEnded)
        {
            callbackAnimEnded = animEnded;
        }

        /// <summary>
        /// The prefab loads asynchronously. The slots are filled and the scene is switched before
        /// UserDataTenants.FuseTenant runs on the ids.
        /// </summary>
        public static void Show(string[] monstersId, Tenant tenantFrom, Tenant tenantTo)
        {
            HouseScene.HideCurrent();
            HouseScene.Load<HouseSceneFusion>(PREFAB_NAME, obj =>
            {
                obj.PosXY = Viewport<ViewGame>.PositionXY;
                obj.SetData(monstersId, tenantFrom, tenantTo);
                HouseScene.ChangeScene(obj);
                UserDataTenants.FuseTenant(monstersId, tenantTo);
            });
        }

        /// <summary>
        /// Slot i shows tenentIdArray[i], so tenantImages needs at least as many entries as the
        /// array. A null id hides its slot instead.
        /// </summary>
        private void SetData(string[] tenentIdArray, Tenant tenantFrom, Tenant tenantTo)
        {
            for (int irk = 0, crk = tenentIdArray.Length; irk < crk; irk++)
            {
                HouseSceneFusionTenant hsft = tenantImages[irk];
                string tenantId = tenentIdArray[irk];
                if (tenantId != null)
                {
                    hsft.SetData(tenantId);
                }
                else
                {
                    hsft.Active(false);
                }
            }
            this.tenantInfo.SetInfo(tenantFrom, tenantTo);
        }

        protected override void Awake()
        {
            base.Awake();
            buttonBack.onClick.AddListener(() =>
            {
                // DestroyImmediate runs OnDestroy at once, which unloads this scene's textures
                // before the main scene is shown.
                UnityEngine.Object.DestroyImmediate(this.gameObject, false);
                HouseSceneMain.Show();
            });
            Common.Music.Play(Common.Music.File.hFusion);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnloadTextures();
        }
    }
}
