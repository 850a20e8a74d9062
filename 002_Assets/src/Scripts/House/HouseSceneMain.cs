/*
 * Main house scene, held in one static instance so that the static Show and PlayMusic can reach
 * it. Awake registers a scene holder and starts a bundle texture switch. Only when the switch
 * callback runs does it unregister the holder and show the scene. Showing hides the current scene
 * and makes this one current, then turns on its objects, both main-menu canvas layers and its
 * music.
 */
using UnityEngine;
using BriteVel;
using MaisonGUI;

namespace House
{
	public class HouseSceneMain : HouseScene {
		private static HouseSceneMain instance;

		[SerializeField] private GameObject[] hidableObjects;

		protected override void Awake()
		{
			base.Awake();
			// Show reads instance, so it must be set before the texture callback can run.
			instance = this;
			Root.SceneManager.RegisterSceneHolder(instance);

			BundleTextureSwitcher.SwitchTexture (
				instance.GetTextureSwitchData (),
				     texs => {
				Root.SceneManager.UnRegisterSceneHolder(instance);
				Show();
			}
			);
		}

		public static void Show()
		{
			HouseScene.HideCurrent();
			HouseScene.ChangeScene(instance);
			instance.gameObject.SetActive(true);
			instance.SetVisibility(true);
		}

		protected override void SetVisibility(bool value)
		{
			base.SetVisibility(value);
			for (int i = 0, Max = hidableObjects.Length; i < Max; i++) {
				hidableObjects[i].SetActive(value);
			}
			CanvasLayers.LayerActive(CanvasLayers.Layer.MainMenu, value);
			CanvasLayers.LayerActive (CanvasLayers.Layer.MidMainMenu, value);
			// Music is started only when showing; hiding does not stop it here.
			if(value) {
				PlayMusic();
			}
		}

		public static void PlayMusic() {
			Common.Music.Play(Common.Music.File.hMain);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			instance = null;
		}
	}
}
