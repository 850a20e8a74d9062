/*
 * Confirms a furniture purchase by showing the item's name and its sprite, looked up by the
 * furniture ID, with an OK button that closes the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using EldeVio.House;

namespace MaisonGUI {
	public class PopupPurchaseFeedBack : PopupGeneric<PopupPurchaseFeedBack.Data> {
		public struct Data {
            public Furniture furnitureData;

            public Data(Furniture furniture) {
                this.furnitureData = furniture;
            }
		}

		[SerializeField] Text furnitureName;
        [SerializeField] Button btnOK;
        [SerializeField] Image furnitureImage;

		protected override void Show(Data data) {
			furnitureName.text = data.furnitureData.name;
            furnitureImage.sprite = House.ImageManagerFurniture.GetSprite(data.furnitureData.id);

            btnOK.onClick.AddListener(() => {
                Close();
            });
		}

		/// <summary>
		/// This is the same ID the static Show queues with, so queued data reaches this popup.
		/// </summary>
		protected override PopupID Key {
			get { return PopupID.PurchaseConfirm; }
		}

        public static void Show(Furniture purchasedFurniture) {
            Enqueue(PopupID.PurchaseConfirm, new Data(purchasedFurniture));
        }
	}
}
