/*
 * Grid of buttons, one per furniture item, that reports the picked item's index to a single
 * subscriber. Awake creates a template button, and its clones become the grid cells. SetFurniture
 * resizes the button list to the item array, fills each button, widens the grid's RectTransform to
 * the columns it needs, and then disables items already in use. The item array is copied, so later
 * index lookups stay tied to what is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EldeVio;
using BriteVel;

namespace MaisonGUI
{
	public class FurnitureSelectionView : MonoCached
	{
		[SerializeField] GridLayoutGroup layout;

		/// <summary>
		/// Template for every cell. It is parented in the grid and subscribed with index -1, then
		/// switched off at the end of each SetFurniture.
		/// </summary>
		FurnitureButton furnitureZero;

		List<FurnitureButton> furnitureButtons = new List<FurnitureButton>();

		System.Action<int> callbackSelection;

		EldeVio.House.FurnitureItem[] furnitureItems;

		/// <summary>
		/// Number of rows that fit in one column. It is computed on the first SetFurniture and
		/// reused afterwards; -1 means not computed yet.
		/// </summary>
		float cellsInColumn = -1;

		Vector2 minCellSpacing;

		protected override void Awake()
		{
			base.Awake();
			furnitureZero = new GameObject("furBtn").AddComponent<FurnitureButton>();
			furnitureZero.ReInit();
			var le = furnitureZero.gameObject.AddComponent<LayoutElement>();
			// The template gets a minimum size of 150 by 150, which its clones inherit.
			le.minHeight = 150;
			le.minWidth = 150;

			minCellSpacing = layout.spacing;
			furnitureZero.SetParent(layout.transform);
			furnitureZero.Subscribe(-1, FurnitureButtonCallBack);
		}

		public void Subscribe(System.Action<int> callBack)
		{
			callbackSelection = callBack;
		}

		public void SetFurniture(EldeVio.House.FurnitureItem[] furnitureItems)
		{
			// The clone keeps the view's own copy, so later changes to the caller's array cannot
			// shift the indexes used by UpdateFurnitureInUse and GetFurnitureIndex.
			this.furnitureItems = (EldeVio.House.FurnitureItem[])furnitureItems.Clone();
			for (int i=furnitureItems.Length, endI=furnitureButtons.Count; i<endI; i++)
			{
				GameObject.Destroy(furnitureButtons[i].gameObject);
			}

			var parent = layout.transform;

			// The template is switched on so that its clones start active, and it is switched off
			// again once layout is done.
			furnitureZero.gameObject.SetActive(true);
			for (int i = furnitureButtons.Count, endI = furnitureItems.Length; i < endI; ++i)
			{
				FurnitureButton instance = Instantiate(furnitureZero);
				instance.SetParent(parent);
				// index is copied on each pass so every button reports its own position.
				var index = i;
				instance.Subscribe(index, FurnitureButtonCallBack);
				furnitureButtons.Add(instance);
			}

			// Buttons beyond the new item count are destroyed and removed from the list, so button
			// i always matches item i.
			for (int i = furnitureItems.Length, endI = furnitureButtons.Count; i < endI; i++)
			{
				GameObject.Destroy(furnitureButtons[i].gameObject);
			}
			furnitureButtons.RemoveRange(furnitureItems.Length, furnitureButtons.Count - furnitureItems.Length);

			for (int i = 0, endI = furnitureButtons.Count; i < endI; i++)
			{
				furnitureButtons[i].SetFurniture(furnitureItems[i]);
			}

			var cell_normalSpace = layout.cellSize + layout.spacing;
			if (cellsInColumn < 0)
			{
				// Usable height is the rect height minus top and bottom padding. For example, a
				// height of 700, cells of 150 and spacing of 20 give floor(700/150)=4 rows, and
				// 4*150+3*20=660 fits, so 4 rows stay. With spacing of 40 the total is 720, which
				// overflows, so it drops to 3.
				var realHeight = layout.GetComponent<RectTransform>().rect.height - layout.padding.bottom - layout.padding.top;
				cellsInColumn = Mathf.Floor((realHeight) / layout.cellSize.y);
				var restSpace = realHeight - (layout.cellSize.y * cellsInColumn + ((layout.spacing.y) * (cellsInColumn - 1)));
				if (restSpace < 0)
				{
					cellsInColumn--;
				}
			}
			// One cell more than the item count is reserved. Ten items at 4 rows need ceil(11/4)=3
			// columns, so the width is 3 times cell width plus horizontal spacing, plus left and
			// right padding.
			var columnsNeed = Mathf.CeilToInt((furnitureItems.Length+1) / cellsInColumn);
			var newWidth = (columnsNeed) * cell_normalSpace.x;

			var rt = layout.GetComponent<RectTransform>();
			rt.sizeDelta = new Vector2(newWidth + layout.padding.left + layout.padding.right, rt.sizeDelta.y);
			furnitureZero.gameObject.SetActive(false);

			UpdateFurnitureInUse();
		}

		public void UpdateFurnitureInUse()
		{
			// Builds a set of in-use item ids so each button check is a single lookup. Items found
			// in the set become non-interactable.
			var inUseSet = new HashSet<string>();

			var furnitureInUse = House.UserDataFurniture.GetFurnitureInuse();
			for (int i=0,endI=furnitureInUse.Length; i<endI; i++)
			{
				inUseSet.Add(furnitureInUse[i].itemId);
			}

			for (int i=0,endI=furnitureButtons.Count; i<endI; i++)
			{
				SelectFurniture(i, inUseSet.Contains(furnitureItems[i].itemId));
			}
		}

		public GameObject GetFurnitureButtonObject(int index)
		{
			return furnitureButtons[index].gameObject;
		}

		/// <summary>
		/// Linear search by item id over the copied array; returns -1 when the id is absent.
		/// </summary>
		public int GetFurnitureIndex(string itemID)
		{
			for (int i=0,endI=furnitureItems.Length; i<endI; i++)
			{
				if (furnitureItems[i].itemId == itemID)
				{
					return i;
				}
			}
			return -1;
		}

		private void FurnitureButtonCallBack(int index)
		{
			callbackSelection(index);
		}

		/// <summary>
		/// True means the item is taken, which disables its button; false enables it again.
		/// </summary>
		public void SelectFurniture(int index, bool value)
		{
			furnitureButtons[index].Interactible(!value);
		}
	}
}
