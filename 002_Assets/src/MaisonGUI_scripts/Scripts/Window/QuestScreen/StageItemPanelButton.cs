/*
 * One selectable item button. It shows the item's sprite through a grayscale material wrapper,
 * together with the item's quantity. Select switches the material interpolation and shows one less
 * than the owned quantity while the item is selected.
 */
using BriteVel;
using EldeVio.House;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class StageItemPanelButton : MonoCached
    {
        public bool IsSelected { get; private set; }

        [SerializeField]
        private Image itemIcon;

        [SerializeField]
        private Text number;

        private Button btn;
        private MaterialPool.MatWrapperTexture2Grayscale btnMat;

        protected override void Awake()
        {
            base.Awake();
            btn = GetComponent<Button>();
            btnMat = new MaterialPool.MatWrapperTexture2Grayscale();
            itemIcon.material = btnMat.material;
            // IsSelected starts false and Select only changes visuals when the state changes, so
            // selecting and then deselecting forces the deselected look (Interpolation 1) at
            // startup.
            Select(true);
            Select(false);
        }

        public void Subscribe(UnityAction onClick)
        {
            // Drops listeners added in code earlier, so this handler replaces the previous one.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(onClick);
        }

        int initQuantity;
        public void SetItem(Item item)
        {
            itemIcon.sprite = DataBase.Item.GetSprite(item.k);
            initQuantity = item.q;
            SetQuantity(initQuantity);
        }

        public void Select(bool value)
        {
            if (IsSelected != value)
            {
                if (value)
                {
                    btnMat.Interpolation = 0;
                    // Example: with 3 owned, the label shows 2 while selected and 3 again once
                    // deselected.
                    SetQuantity(initQuantity - 1);
                }
                else
                {
                    btnMat.Interpolation = 1;
                    SetQuantity(initQuantity);
                }
            }

            IsSelected = value;
        }

        private void SetQuantity(int quantity)
        {
            number.text = quantity.ToString();
        }

        private void OnDestroy()
        {
            // Releases the material wrapper created in Awake.
            btnMat.Destroy();
        }
    }
}
