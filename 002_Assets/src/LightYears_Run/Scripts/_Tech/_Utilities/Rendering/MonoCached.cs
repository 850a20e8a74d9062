/*
 * Base component that caches its Transform in Awake and offers position shortcuts, plus child
 * attachment and reparenting that reset local transform values. Build creates a new GameObject
 * that carries a given subclass.
 */
namespace BriteVel
{
	using UnityEngine;


	public class MonoCached : MonoBehaviour
	{
		/// <summary>
		/// 变换
		/// </summary>
		/// <value>The self transform.</value>
		public Transform selfTransform
		{
			// Null until Awake runs; subclasses that override Awake must call base.Awake before
			// using it.
			get;
			private set;
		}


		public Vector2 PosXY
		{
			get
			{
				Vector2 xy = selfTransform.position;
				return xy;
			}
			set
			{
				// Only x and y change and the current world z is kept, so (3,4) on an object at z
				// 5 gives (3,4,5).
				Vector3 vec3XY = value;
				vec3XY.z = selfTransform.position.z;
				selfTransform.position = vec3XY;
			}
		}


		public Vector2 PosXYLocal
		{
			get
			{
				Vector2 xy = selfTransform.localPosition;
				return xy;
			}
			set
			{
				Vector3 vec3XY = value;
				vec3XY.z = selfTransform.localPosition.z;
				selfTransform.localPosition = vec3XY;
			}
		}

		public Vector3 Position
		{
			get
			{
				return selfTransform.position;
			}
			set
			{
				selfTransform.position = value;
			}
		}


		public Vector3 PositionLocal
		{
			get
			{
				return selfTransform.localPosition;
			}
			set
			{
				selfTransform.localPosition = value;
			}
		}


		protected virtual void Awake()
		{
			ReInit();
		}


		/// <summary>
		/// Called from Awake, and can be called again to refresh the cache.
		/// </summary>
		public void ReInit()
		{
			selfTransform = transform;
		}
		

		public static T Build<T>() where T : MonoCached
		{
			// The object is named after T's full type name. AddComponent runs Awake on the new
			// active object, so selfTransform is set by the time this returns.
			GameObject go = new GameObject(typeof(T).ToString());
			T monoCached = go.AddComponent<T>();
			return monoCached;
		}


		/// <summary>
		/// 添加子Transform
		/// </summary>
		/// <param name="child"></param>
		public void AddChild(MonoCached child)
		{
			AddChild(child.selfTransform);
		}


		/// <summary>
		/// 添加子Transform
		/// 本地xyz无其它值
		/// </summary>
		/// <param name="childTransform"></param>
		public void AddChild(Transform childTransform)
		{
			AddChild(childTransform, Vector3.zero, Quaternion.identity, Vector3.one);
		}


		/// <summary>
		/// 添加子Transform
		/// </summary>
		/// <param name="childTransform"></param>
		/// <param name="localPosition"></param>
		public void AddChild(Transform childTransform, Vector3 localPosition)
		{
			AddChild(childTransform, localPosition, Quaternion.identity, Vector3.one);
		}


		/// <summary>
		/// 添加子Transform
		/// </summary>
		/// <param name="monoCached"></param>
		/// <param name="localPosition"></param>
		public void AddChild(MonoCached monoCached, Vector3 localPosition)
		{
			AddChild(monoCached.selfTransform, localPosition, Quaternion.identity, Vector3.one);
		}


		public void AddChild(Transform childTransform, Vector3 localPosition, Quaternion localRotation, Vector3 localScale)
		{
			// Setting parent keeps the world pose, so each local value is then written explicitly.
			childTransform.parent = selfTransform;
			childTransform.localPosition = localPosition;
			childTransform.localRotation = localRotation;
			childTransform.localScale = localScale;
		}


		public void ResetLocalTransform()
		{
			selfTransform.localScale = Vector3.one;
			selfTransform.localPosition = Vector3.zero;
			selfTransform.localRotation = Quaternion.identity;
		}



		public void SetParent(Transform parent)
		{
			// With worldPositionStays false the local values are kept, and they are then reset to
			// identity.
			selfTransform.SetParent(parent, false);
			ResetLocalTransform();
		}


		public void SetParent(Transform parent, Vector3 offset)
		{
			selfTransform.SetParent(parent, false);
			ResetLocalTransform();
			// The offset becomes the local position after the reset.
			selfTransform.localPosition = offset;
		}
	}
}
