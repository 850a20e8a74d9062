/*
 * Darkens the whole view of View T with a full-screen quad on its own colour material. Create
 * builds it, and Awake adds a BoxCollider and a ScreenBlocker. Show fades black from transparent
 * to alpha 0.5, Block only activates it and stops any running fade, and Hide resets it to
 * transparent and deactivates it.
 */
using UnityEngine;
using System.Collections;

namespace BriteVel
{
	public class FullScreenSemiBlack : MonoCached
	{
		[SerializeField, HideInInspector]
		Material mat;
		float alpha = 0.5f;

		public static FullScreenSemiBlack Create<T>() where T : View, new()
		{
			Material mat = MaterialPool.BuildMaterial(MaterialPool.Type.Color);
			mat.color = new Color();
			GameObject go = MeshGenerator.Fullscreen<T>(mat);
			FullScreenSemiBlack fullScreenSemiBlack = go.AddComponent<FullScreenSemiBlack>();
			fullScreenSemiBlack.mat = mat;
			return fullScreenSemiBlack;
		}

		protected override void Awake()
		{
			base.Awake();

			gameObject.AddComponent<BoxCollider>();
			gameObject.AddComponent<ScreenBlocker>();
		}

		public void Show()
		{
			Block();
			StartCoroutine(Animate());
		}

		public void Block()
		{
			gameObject.SetActive(true);
			StopAllCoroutines();
		}

		public void Hide()
		{
			mat.color = new Color(0f, 0f, 0f, 0f);
			gameObject.SetActive(false);
		}

		public IEnumerator Animate()
		{
			float t = 0f;
			Color color = new Color();

			while (t < 1f)
			{
				// Doubling unscaled time makes the fade take about half a second and keeps it
				// running while the time scale is zero; Lerp clamps t above 1.
				t += Time.unscaledDeltaTime * 2f;
				color.a = Mathf.Lerp(0f, alpha, t);
				mat.color = color;
				yield return null;
			}

			mat.color = new Color(0f, 0f, 0f, alpha);
		}

		void OnDestroy()
		{
			// Create builds a material for each instance, so it is destroyed together with the
			// component.
			Object.Destroy(mat);
		}
	}
}
