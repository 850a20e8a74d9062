/*
 * Shows a prize wheel board with its appear animation when the button is clicked and CanShareOnFb
 * allows it, otherwise a localized OK popup. Awake replaces the serialized board with a hidden
 * clone, so each button drives its own copy.
 */
using UnityEngine;
using UnityEngine.UI;

using BriteVel;
using MaisonGUI;

public class PrizeWheelButton : MonoCached
{
	[SerializeField]
	private Animator prizeWheelBoard;

	[SerializeField]
	private Button bonusButton;

	protected override void Awake ()
	{
		base.Awake ();
		prizeWheelBoard = Instantiate (prizeWheelBoard);
		prizeWheelBoard.gameObject.SetActive (false);
		bonusButton.onClick.AddListener (() =>
		{
			if (DataBase.SocialShare.CanShareOnFb())
			{
				prizeWheelBoard.gameObject.SetActive (true);
				prizeWheelBoard.Play ("Window_PrizeWheelAppear");
			} else {
				PopupOK.Show (string.Empty, LocalManager.GetText ("code.Window_PrizeWheel.SharePopUp"));
			}

		});
	}
}
