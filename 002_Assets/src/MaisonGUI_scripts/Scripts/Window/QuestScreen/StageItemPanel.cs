/*
 * Offers the player's battle items for selection before a battle. Awake creates one button per
 * battle item. A click shows the item's description and toggles items that have stock.
 * GetSelectedItems reads the set of selected item keys, and ResetPanel clears it.
 */
using BriteVel;
using EldeVio.House;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class StageItemPanel : MonoCached
    {
        [SerializeField]
        private StageItemPanelButton button;

        [SerializeField]
        private RectTransform btnContainer;

        private StageItemPanelButton[] btnArray;

        [SerializeField]
        private Text description;

        private HashSet<Item.UniqKey> selectionSet = new HashSet<Item.UniqKey>();

        protected override void Awake()
        {
            base.Awake();

            // The item list is read once in Awake, so the buttons show the items owned when the
            // panel was created.
            var array = House.UserDataItem.GetAllBattleItems();
            btnArray = new StageItemPanelButton[array.Length];
            for (int i = 0, max = array.Length; i < max; i++)
            {
                Item item = array[i];

                var btnClone = Instantiate(button);
                btnClone.SetParent(btnContainer);
                btnClone.SetItem(item);
                btnArray[i] = btnClone;
                // A per-iteration copy, so each click handler toggles its own button rather than
                // whichever index the loop ended on.
                int index = i;
                btnClone.Subscribe(delegate()
                    {
                        description.text = DataBase.Item.GetItem(item.k).description;
                        // Items with a quantity of 0 still show their description but cannot be
                        // selected.
                        if (item.q > 0)
                        {
                            var button = btnArray[index];
                            button.Select(!button.IsSelected);
                            if (button.IsSelected)
                            {
                                selectionSet.Add(item.k);
                            }
                            else
                            {
                                selectionSet.Remove(item.k);
                            }
                        }
                    });
            }

            // Hides the template after cloning so that only the per-item buttons show.
            button.gameObject.SetActive(false);
        }

        public void ResetPanel()
        {
            selectionSet.Clear();
            for (int i = 0, max = btnArray.Length; i < max; i++)
            {
                btnArray[i].Select(false);
            }
        }

        public Item.UniqKey[] GetSelectedItems()
        {
            var result = new Item.UniqKey[selectionSet.Count];
            // The array follows HashSet enumeration order, not the display order of the buttons.
            selectionSet.CopyTo(result);
            return result;
        }
    }
}
