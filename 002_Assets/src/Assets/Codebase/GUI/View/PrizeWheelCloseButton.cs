/*
 * Click plays the prize wheel board's disappear animation, then a coroutine waits for the length
 * of the animator's current state on layer 0 and hides the board.
 */
using System.Collections;
using System.Collections.Generic;
using BriteVel;
using UnityEngine;
using UnityEngine.UI;

using MaisonGUI;

public class PrizeWheelCloseButton : MonoCached
{
	[SerializeField]
	private Animator prizeWheelBoard;

	protected override void Awake ()
	{
		base.Awake ();
	}

	public void Click ()
	{
		prizeWheelBoard.Play ("Window_PrizeWheelDisappear");
		StartCoroutine (DisappearPrizeWheel ());
	}

	private IEnumerator DisappearPrizeWheel ()
	{
		yield return new WaitForSeconds (prizeWheelBoard.GetCurrentAnimatorStateInfo (0).length);
		prizeWheelBoard.gameObject.SetActive (false);
	}
}
