/*
 * Configures a Unity camera for each view and keeps every built view in a static list sorted by
 * depth, highest first. Build creates or reuses the camera, applies the protected settings and
 * registers the view. Destroy removes the camera and the view and calls the subclass viewport
 * hook. The static cast methods query each view marked IsRaycaster through its abstract RaycastAll
 * or SphereCastAll and concatenate the results in list order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace BriteVel
{
	/// <summary>
	/// A view switch.
	/// Для правильного выбора порядка View в иерархии - метод Build() создает GameObject с скриптом, 
	/// изменить название для создания в произвольном порядке.
	/// </summary>
	public abstract class View : IComparable<View>
	{
		protected View()
		{
		}

		protected bool isOrtho = true;
		protected float fov = 50;
		protected float farClipPlane = 100;
		protected int viewLayer;
		protected bool useOcclusionCulling;
		protected int numOfLayers = 1;
		private float orthoSize = 10;
		protected int depth;
		protected float nearClipPlane;
		protected int cullingMask;
		private float _layerDepth = 1;
		/// <summary>
		/// A subclass may assign a camera before Build; Build creates one only when this is null.
		/// </summary>
		protected UnityEngine.Camera cm;

		public float OrthoSize
		{
			protected set
			{
				orthoSize = value;
			}
			get { return orthoSize; }
		}

		[DefaultValue(false)]
		public bool IsRaycaster
		{
			protected set;
			get;
		}

		public UnityEngine.Camera Camera
		{
			get { return cm; }
		}

		static List<View> viewList = new List<View>();
		/// <summary>
		/// Shared scratch list, emptied after each static cast call.
		/// </summary>
		static List<RaycastHit> hitListBuffer = new List<RaycastHit>();

		int IComparable<View>.CompareTo(View other)
		{
			// Reversed comparison: a higher depth sorts earlier.
			if (other.depth > this.depth)
				return 1;
			else if (other.depth < this.depth)
				return -1;
			else
				return 0;
		}

		public static bool IsViewExist
		{
			get { return viewList.Count > 0; }
		}

		public int ViewCullLayer
		{
			get { return viewLayer; }
		}
			
		public virtual UnityEngine.Camera Build()
		{
			if (cm == null)
			{
				GameObject go = new GameObject(this.GetType().ToString());
				cm = go.AddComponent<UnityEngine.Camera>();
			}
			
			// Init Camera
			cm.orthographic = isOrtho;
			if (isOrtho)
			{
				// orthoSize is treated as full height; Unity's orthographicSize is half, so 10
				// gives 5.
				cm.orthographicSize = this.orthoSize * 0.5f;
			}
			else
			{
				cm.fieldOfView = fov;
			}
			
			cm.depth = depth;
			cm.farClipPlane = farClipPlane;
			cm.nearClipPlane = nearClipPlane;
			cm.cullingMask = cullingMask;
			// Clearing only depth lets cameras drawn later overlay the earlier ones.
			cm.clearFlags = UnityEngine.CameraClearFlags.Depth;
			
			cm.useOcclusionCulling = useOcclusionCulling;
			
			View.viewList.Add(this);
			View.viewList.Sort();

			// Splits the clip range into equal layers: near 0, far 100 and four layers give 25
			// each.
			_layerDepth = (cm.farClipPlane - cm.nearClipPlane) / numOfLayers;

			return cm;
		}

		public float ViewportZtoWorld(int layer, float layerDepth)
		{
			// Layer 2 at fraction 0.5 with 25-unit layers gives 50 + 12.5 = 62.5; nearClipPlane is
			// not added.
			return _layerDepth * layer + _layerDepth * layerDepth;
		}

		/// <summary>
		/// Destroy this object.
		/// </summary>
		public virtual void Destroy()
		{
			// Guarded so a second call does nothing.
			if (cm != null)
			{
				GameObject.Destroy((cm as UnityEngine.Component).gameObject);
				cm = null;
				View.viewList.Remove(this);
				DestroyViewport();
			}
		}

		protected abstract void DestroyViewport();

		protected abstract RaycastHit Raycast(Vector2 viewPos);

		protected abstract RaycastHit[] RaycastAll(Vector2 viewPos);

		protected abstract RaycastHit[] SphereCastAll(Vector2 viewPos, float radius);

		/// <summary>
		/// Возвращает список RaycastHit всех view, обьекты сортированы по дистанции камеры.
		/// </summary>
		/// <returns>The views all.</returns>
		/// <param name="viewPos">View position.</param>
		public static RaycastHit[] RaycastViewsAll(Vector2 viewPos)
		{

			// Null when nothing is built; an empty array when no view is a raycaster.
			if (viewList.Count == 0) return null;

			for (int i = 0, c = viewList.Count; i < c; i++)
			{
				if (viewList[i].IsRaycaster)
				{
					RaycastHit[] hitArray = viewList[i].RaycastAll(viewPos);

					// Sorted per view only, so results group by view depth and are nearest-first
					// within each view.
					Array.Sort(hitArray, RaycastHitComparison);

					hitListBuffer.AddRange(hitArray);
				}
			}
			var hitResult = hitListBuffer.ToArray();
			hitListBuffer.Clear();

			return hitResult;
		}

		/// <summary>
		/// Возвращает список RaycastHit всех view, обьекты сортированы по дистанции камеры.
		/// </summary>
		/// <returns>The all.</returns>
		/// <param name="viewPos">View position.</param>
		/// <param name="radius">Radius.</param>
		public static RaycastHit[] SphereViewsAll(Vector2 viewPos, float radius)
		{
			if (viewList.Count == 0) return null;

			for (int i = 0, c = viewList.Count; i < c; i++)
			{
				if (viewList[i].IsRaycaster)
				{
					RaycastHit[] hitArray = viewList[i].SphereCastAll(viewPos, radius);

					Array.Sort(hitArray, RaycastHitComparison);

					hitListBuffer.AddRange(hitArray);
				}
			}
			var hitResult = hitListBuffer.ToArray();
			hitListBuffer.Clear();

			return hitResult;
		}

		private static int RaycastHitComparison(RaycastHit a, RaycastHit b)
		{
			if (a.distance > b.distance)
				return 1;
			else if (a.distance < b.distance)
				return -1;
			else
				return 0;
		}
	}
}
