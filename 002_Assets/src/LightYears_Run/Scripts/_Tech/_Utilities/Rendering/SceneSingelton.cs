/*
 * The most recently awoken object becomes the static instance, and destroying any object of the
 * type clears it.
 */
namespace BriteVel
{
	using UnityEngine;


	/// <summary>
	/// 作为有生命周期约定的单件
	/// </summary>
	public abstract class SceneSingelton<T> : MonoCached where T : SceneSingelton<T>
	{
		protected static T instance;


		protected override void Awake()
		{
			base.Awake();
			instance = this as T;
		}


		protected virtual void OnDestroy()
		{
			instance = null;
		}
	}
}
