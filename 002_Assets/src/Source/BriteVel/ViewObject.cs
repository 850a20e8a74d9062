using UnityEngine;
using BriteVel;

namespace BriteVel
{
	/// <summary>
	/// View object.
	/// </summary>
	public class ViewObject : MonoBehaviour
	{
		public ViewObject()
		{
			
		}

		// Use this for initialization
		void Start()
		{
		
		}
	
		// Update is called once per frame
		void Update()
		{
		
		}
	}
}
