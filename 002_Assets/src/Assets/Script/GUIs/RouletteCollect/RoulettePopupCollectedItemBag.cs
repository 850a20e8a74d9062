namespace MaisonGUI {
	using UnityEngine;
	using UnityEngine.UI;
	using BriteVel;

	using EldeVio.House;

	public class RoulettePopupCollectedItemBag : MonoCached {

		[SerializeField] private Animation bag;
		[SerializeField] private Text text;
		[SerializeField] private Image itemImage;

		[SerializeField] private Sprite bagNormal;

		[SerializeField] private Sprite diamond;
		[SerializeField] private Sprite gold;
		[SerializeField] private Sprite gachaTicket;
		[SerializeField] private Sprite endlessTicket;
		[SerializeField] private Sprite thunderBolt;
		[SerializeField] private Sprite megaPhone;
		[SerializeField] private Sprite hourGlass;
		[SerializeField] private Sprite candy;

		protected override void Awake() {

			base.Awake();

			text.gameObject.SetActive( false );
		}

		public void ShowUp( float delay, PresentData present ) {
			itemImage.sprite = bagNormal;

			play( delay, present.t, present.q );

		}

		private void play( float delay, PresentData.PresentType type, int quantity ) {

			// item type check
			switch( type ) {
			case PresentData.PresentType.Gold: 
				itemImage.sprite = gold; 
				break;
			case PresentData.PresentType.Diamond: 
				itemImage.sprite = diamond; 
				break;
			case PresentData.PresentType.ReservedItem_102: 
				itemImage.sprite = gachaTicket; 
				break;
			case PresentData.PresentType.MonsterCollectionExp:
				itemImage.sprite = endlessTicket; 
				break;
			case PresentData.PresentType.ThunderBold: 
				itemImage.sprite = thunderBolt; 
				break;
			case PresentData.PresentType.YellPt: 
				itemImage.sprite = megaPhone; 
				break;
			case PresentData.PresentType.PowerTimeOver: 
				itemImage.sprite = hourGlass; 
				break;
			case PresentData.PresentType.MonsterExp: 
				itemImage.sprite = candy; 
				break;
			}

			itemImage.preserveAspect = true;

			switch( type ) {
			case PresentData.PresentType.Gold: 
				text.text = quantity.ToString();
				text.gameObject.SetActive( true );
				break;
			}
		}
	}
}
