/*
 * Swaps the MeshFilter's mesh to mesh[(int)meshIndex] whenever the integer part of meshIndex
 * changes, in edit mode as well; 2.7 picks mesh[2], and because prevIndex starts at 0, an index of
 * 0 is not applied at start.
 */
using UnityEngine;

namespace BriteVel
{
	[ExecuteInEditMode]
	public class MeshAnimator : MonoBehaviour
	{
		[SerializeField]
		Mesh[] mesh;
		[SerializeField]
		float meshIndex;
		int prevIndex;
		[SerializeField]
		MeshFilter meshFilter;

		void Awake()
		{
			meshFilter = GetComponent<MeshFilter>();
			if (meshFilter == null)
				meshFilter = gameObject.AddComponent<MeshFilter>();
		}

		void Update()
		{
			if (prevIndex != (int)meshIndex)
			{
				meshFilter.mesh = mesh[(int)meshIndex];
				prevIndex = (int)meshIndex;
			}
		}
	}
}
