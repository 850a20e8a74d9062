/*
 * A generic static wrapper that owns one camera built by a View of type T, with separate static
 * state for each closed type T. The static constructor creates the T and calls Rebuild, which gets
 * a Camera from the view and parents it at the origin of a new container object that persists
 * across scene loads. Position setters move the container, while LocalPositionXY moves the camera
 * inside it. Placement helpers use the view's ViewportZtoWorld to turn a layer plus a depth into a
 * world Z. Ray and sphere casts start at the near clip plane, point along the container's forward,
 * and are limited by the camera's far plane and culling mask.
 */
using UnityEngine;

namespace BriteVel
{
	public class Viewport<T>
		where T : View, new()
	{
		public Viewport()
		{
		}

		static Viewport()
		{
			viewType = new T();
			// The static constructor runs before any static member of this closed type is used, so
			// the camera and transforms already exist when the accessors read them.
			Rebuild();
		}

		public static Vector3 Position
		{
			get { 
				return cmContainerTrans.position;
			}
			set { 
				cmContainerTrans.position = value;
			}
		}

		public static Vector2 PositionXY
		{
			get { 
				return cmContainerTrans.position;
			}
			set { 
				// The container's current Z is kept, so moving in XY never changes the depth that
				// SetObjectGlobalPos adds to.
				cmContainerTrans.position = new Vector3(value.x, value.y, cmContainerTrans.position.z);
			}
		}

		public static Vector2 LocalPositionXY
		{
			get { 
				return cmTrans.localPosition;
			}
			set { 
				cmTrans.localPosition = new Vector3(value.x, value.y, cmTrans.localPosition.z);
			}
		}

		public static Vector2 CameraWorldPosition
		{
			get { 
				return cmTrans.position;
			}
		}


		public static T View
		{
			get { 
				return viewType;
			}
		}

		public static void Rebuild()
		{
            // Destroy runs first, so the view's own Destroy is called before Build returns the new
            // camera.
            Destroy();
            camera = viewType.Build();
			
			// The name is the view's namespace-qualified type name followed by "_cameraContainer".
			GameObject containerObject = new GameObject(viewType.GetType() + "_cameraContainer");
			cmContainerTrans = containerObject.transform;

			cmTrans = camera.transform;
			// Passing false keeps the camera's local transform, and the next line zeroes it.
			// Position and CameraWorldPosition therefore start equal until LocalPositionXY is
			// changed.
			cmTrans.SetParent(cmContainerTrans, false);
			cmTrans.localPosition = new Vector3();

	
			Object.DontDestroyOnLoad(cmContainerTrans.gameObject);
		}

        public static void Destroy()
        {
            viewType.Destroy();

            cmContainerTrans = null;
        }

		public static void SetCameraPosInstantly(Vector3 pos)
		{
			Position = pos;
		}

		/// <summary>
		/// global room 게임포지션 기준
		/// </summary>
		public static void SetObjectGlobalPos(MonoCached monoCached, Vector3 globalPos, int layer)
		{
			// X and Y are used as world values unchanged, and only Z is mapped. Example: with a
			// container Z of -10 and a layer mapping that returns 5, the object's Z becomes -5.
			globalPos.z = Position.z + viewType.ViewportZtoWorld(layer, globalPos.z);
			monoCached.selfTransform.position = globalPos;
		}

		/// <summary>
		/// viewportpos 에서 deptth를 0 - 1 로 주면 정해진 레이어 안에서 앞뒤가 결정된다.
		/// </summary>
		public static void SetObjectViewPos(MonoCached monoCached, Vector3 viewPos, int layer)
		{
			SetObjectViewPos(monoCached.selfTransform, viewPos, layer);
		}

		/// <summary>
		/// viewportpos 에서 deptth를 0 - 1 로 주면 정해진 레이어 안에서 앞뒤가 결정된다.
		/// </summary>
		public static void SetObjectViewPos(MonoCached monoCached, Vector3 viewPos, int layer, Vector3 offset)
		{
			SetObjectViewPos(monoCached.selfTransform, viewPos, layer);
			// The offset is added in world space after the viewport conversion.
			monoCached.selfTransform.position += offset;
		}

		/// <summary>
		/// viewportpos 에서 deptth를 0 - 1 로 주면 정해진 레이어 안에서 앞뒤가 결정된다.
		/// </summary>
		public static void SetObjectViewPos(Transform transform, Vector3 viewPos, int layer)
		{
			transform.position = ViewportToWorld(viewPos, layer);
		}





		public static void AssignToView(GameObject go) 
		{
			AssignToView(go, false);
		}



		public static void AssignToView(MonoBehaviour mono)
		{
			AssignToView(mono.gameObject, true);
		}



		public static void AssignToView(GameObject go, bool assignChildren)
		{
			// With children, GetComponentsInChildren(true) also returns the root and inactive
			// descendants, so the whole hierarchy moves to the cull layer.
			if (assignChildren)
			{
				Transform[] objects = go.GetComponentsInChildren<Transform>(true);
				int cullLayer = viewType.ViewCullLayer;
				for (int i = 0, iend = objects.Length; i < iend; i++)
					objects[i].gameObject.layer = cullLayer;
			}
			else
			{
				go.layer = viewType.ViewCullLayer;
			}
		}

		/// <summary>
		/// viewportpos 에서 deptth를 0 - 1 로 주면 정해진 레이어 안에서 앞뒤가 결정된다.
		/// </summary>
		public static Vector3 ViewportToWorld(Vector3 viewportPos, int layer)
		{
			// The mapped depth becomes the Z passed to Camera.ViewportToWorldPoint, where it is
			// read as a distance from the camera.
			float depth = viewType.ViewportZtoWorld(layer, viewportPos.z);
			return ViewportToWorld(new Vector3(viewportPos.x, viewportPos.y, depth));
		}

		/// <summary>
		/// 반복작업시 캐쉬해서 사용
		/// </summary>
		public static float ViewportZToWorld(int layer, float depthInsideLayer)
		{
			return viewType.ViewportZtoWorld(layer, depthInsideLayer);
		}

		/// <summary>
		/// 내부형식은 viewportpos
		/// </summary>
		public static Vector3 ViewportToWorld(Vector3 veiwportPos)
		{
			return camera.ViewportToWorldPoint(veiwportPos);
		}

		/// <summary>
		/// WorldSpace -> ViewportPos
		/// </summary>
		public static Vector3 WorldToViewport(Vector3 worldPos)
		{
			return camera.WorldToViewportPoint(worldPos);
		}

		/// <summary>
		/// size는 viewport size
		/// </summary>
		public static Vector2 ViewportSizeToWorld(Vector2 size)
		{
			float aspect = camera.aspect;
			// Example: with OrthoSize 5 and aspect 1.5, size (0.5, 1) gives (3.75, 5).
			return new Vector2(size.x * aspect * viewType.OrthoSize, size.y * viewType.OrthoSize);
		}
		public static Vector2 WorldSizeMax()  
		{ 
			// The Vector2 is widened with Z 0, so this is the top-right viewport corner minus the
			// container position, in XY.
			Vector2 viewSize = ViewportToWorld(new Vector2(1, 1)) - cmContainerTrans.position;
			return viewSize; 
		}
        public static Vector2 ViewportSizeToWorldAspectLess(Vector2 size)
        {
            return new Vector2(size.x * viewType.OrthoSize, size.y * viewType.OrthoSize);
        }

        public static Ray BuildRay(Vector2 viewPos)
        {
            return new Ray(ViewportToWorld(new Vector3(viewPos.x, viewPos.y, camera.nearClipPlane)), cmContainerTrans.forward);
        }

        public static RaycastHit Raycast(Vector2 viewPos)
        {
            RaycastHit hitInfo;
            // If the ray misses, a radius-1 sphere cast along the same ray is tried. If both miss,
            // hitInfo has no collider, so callers should check it.
            if (!Physics.Raycast(BuildRay(viewPos), out hitInfo, camera.farClipPlane, camera.cullingMask))
                Physics.SphereCast(BuildRay(viewPos), 1, out hitInfo, camera.farClipPlane, camera.cullingMask);

            return hitInfo;
        }

        public static RaycastHit SphereCast(Vector2 viewPos, float radius)
        {
            RaycastHit hitInfo;
            Physics.SphereCast(BuildRay(viewPos), radius, out hitInfo, camera.farClipPlane, camera.cullingMask);

            return hitInfo;
        }

        public static RaycastHit[] RaycastAll(Vector2 viewPos)
        {
            return Physics.RaycastAll(ViewportToWorld(new Vector3(viewPos.x, viewPos.y, camera.nearClipPlane)), cmContainerTrans.forward, camera.farClipPlane, camera.cullingMask);        }

        public static RaycastHit[] SphereCastAll(Vector2 viewPos, float radius)
        {
            return Physics.SphereCastAll(ViewportToWorld(new Vector3(viewPos.x, viewPos.y, camera.nearClipPlane)), radius, cmContainerTrans.forward, camera.farClipPlane, camera.cullingMask);
        }

		static private T viewType;
		static private Camera camera;
		static private Transform cmContainerTrans;
		static private Transform cmTrans;
	}
}
