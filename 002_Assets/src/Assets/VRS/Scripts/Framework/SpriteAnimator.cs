/*
 * Sets the SpriteRenderer's sprite to sprite[(int)spriteIndex] whenever the integer part of
 * spriteIndex changes, in edit mode as well; 1.9 shows sprite[1], and an index of 0 is not applied
 * at start.
 */
using UnityEngine;

namespace BriteVel
{
	[RequireComponent(typeof(SpriteRenderer))]
	[ExecuteInEditMode]
	public class SpriteAnimator : MonoBehaviour
	{
		[SerializeField]
		Sprite[] sprite;
		[SerializeField]
		float spriteIndex;
		int prevIndex;
		[SerializeField]
		SpriteRenderer spriteRenderer;

		void Awake()
		{
			spriteRenderer = GetComponent<SpriteRenderer>();
			if (spriteRenderer == null)
				spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		}

		void Update()
		{
			int index = (int)spriteIndex;
			if (prevIndex != index)
			{
				spriteRenderer.sprite = sprite[index];
				prevIndex = index;
			}
		}
	}
}
