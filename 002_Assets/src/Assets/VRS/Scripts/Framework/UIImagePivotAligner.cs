/*
 * On Awake, sizes an Image's RectTransform to its sprite at 100 UI units per sprite unit and moves
 * the pivot onto the sprite's own pivot.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class UIImagePivotAligner : MonoBehaviour
{
	void Awake()
	{
		Image image = GetComponent<Image>();
		Sprite sprite = image.sprite;
		Bounds bounds = sprite.bounds;
		Vector2 modPivot = new Vector3(bounds.center.x / bounds.size.x, bounds.center.y / bounds.size.y);
		RectTransform rt = image.GetComponent<RectTransform>();
		// A 2 by 1 sprite pivoted at its bottom-left corner has bounds centre (1, 0.5), so
		// modPivot is (0.5, 0.5) and the pivot becomes (0, 0).
		Vector2 newPivot = new Vector2(0.5f, 0.5f) - modPivot;
		rt.pivot = newPivot;
		rt.sizeDelta = bounds.size * 100;
		rt.anchoredPosition = new Vector2(0f, 0f);
	}
}
