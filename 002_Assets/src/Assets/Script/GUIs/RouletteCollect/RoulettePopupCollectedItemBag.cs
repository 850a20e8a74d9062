/*
 * Shows one collected present as a bag: ShowUp first sets the plain bag sprite, then play swaps in
 * the sprite for the present's type and, only for coins, writes the quantity into the text that
 * Awake hid. ShowUp passes the present's t and q fields on as type and quantity.
 */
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

			// Hidden up front so only bags that reach the Coins case show a number.
			text.gameObject.SetActive( false );
		}

		public void ShowUp( float delay, PresentData present ) {
			itemImage.sprite = bagNormal;

			play( delay, present.t, present.q );

		}

		private void play( float delay, PresentData.PresentType type, int quantity ) {

			// item type check
			switch( type ) {
			case PresentData.PresentType.Coins: 
				itemImage.sprite = gold; 
				break;
			case PresentData.PresentType.Diamonds: 
				itemImage.sprite = diamond; 
				break;
			case PresentData.PresentType.SpecialGachTicket: 
				itemImage.sprite = gachaTicket; 
				break;
			case PresentData.PresentType.EndlessTicket:
				itemImage.sprite = endlessTicket; 
				break;
			case PresentData.PresentType.ThunderBolt: 
				itemImage.sprite = thunderBolt; 
				break;
			case PresentData.PresentType.MegaHorn: 
				itemImage.sprite = megaPhone; 
				break;
			case PresentData.PresentType.HourGlass: 
				itemImage.sprite = hourGlass; 
				break;
			case PresentData.PresentType.Candy: 
				itemImage.sprite = candy; 
				break;
			}

			// Keeps item sprites of differing proportions from being stretched to the image rect.
			itemImage.preserveAspect = true;

			// Only Coins shows its quantity; for every other type the text is left as it is.
			switch( type ) {
			case PresentData.PresentType.Coins: 
				text.text = quantity.ToString();
				text.gameObject.SetActive( true );
				break;
			}
		}
	}
}
