using System.Collections.Generic;
using UnityEngine;

namespace MaisonGUI
{
	// The maou's items: a board (PanelMaouItemBoard) for each item the player holds, built again when the panel shows and
	// when a board's item has been used.
	public class PanelMaouItem : BriteVel.MonoCached
	{
		[SerializeField]
		private PanelMaouItemBoard board;

		private List<PanelMaouItemBoard> boards = new List<PanelMaouItemBoard>();

		private void OnEnable()
		{
			UpdateBoards();
		}

		private void UpdateBoards()
		{
			for (int i = 0; i < boards.Count; i++)
			{
				Destroy(boards[i].gameObject);
			}
			boards.Clear();
			board.gameObject.SetActive(false);
			foreach (EldeVio.House.Item item in House.UserDataItem.ItemShtamp)
			{
				if (item.q > 0)
				{
					PanelMaouItemBoard itemBoard = Instantiate(board);
					itemBoard.transform.SetParent(board.transform.parent, false);
					itemBoard.gameObject.SetActive(true);
					itemBoard.SetData(item);
					itemBoard.OnUsed(UpdateBoards);
					boards.Add(itemBoard);
				}
			}
		}
	}
}
