/*
 * Runs a one-shot prize wheel that spins after a successful share. Pressing the share button, when
 * no share has been recorded yet, registers this component with FacebookManager and starts a
 * share. FacebookManager then reports back through Event, where a true flag starts a three-second
 * DoSpin and hides the close button. DoSpin picks a slice at random and rotates the wheel along
 * the animation curve. It then hands the slice index to PlayStopAnimation, which maps the index to
 * rewards, hides the board, shows the reward popup and brings the close button back once the
 * popup's callback runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BriteVel;
using EldeVio.House;
using UnityEngine;

public class PrizeWheel : MonoBehaviour, ISubscriberDataOnly<bool>
{
	private bool isSpining = false;

	/// <summary>
	/// Guards the share button: once a true share result arrives, further presses do nothing. Start
	/// resets it to false.
	/// </summary>
	private bool isShared = false;

	[SerializeField]
	private AnimationCurve animationCurve;

	[SerializeField]
	private FBShareButton btnFBShare;

	[SerializeField]
	private Animator arrowAnimator;

	[SerializeField]
	private Animator midWheelAnimator;

	[SerializeField]
	private Animator mainWheelAnimator;

	[SerializeField]
	private Animator prizeWheelBoard;

	[SerializeField]
	private Animation rewardPopup;

	[SerializeField]
	private PrizeWheelCloseButton closeButton;

	private ScreenBlocker screenBlocker;

	/// <summary>
	/// One row per wheel slice, holding the lower and upper extra angle in degrees. DoSpin picks a
	/// row by index, and that same index is the case PlayStopAnimation rewards, so the row order
	/// must match the reward switch.
	/// </summary>
	private int[,] itemRange = new int[,] {
		{ 5, 70 },
		{ 80, 140 },
		{ 150,210 },
		{ 230,280 },
		{ 300,350 }
	};


	/// <summary>
	/// A false flag only records the result; the wheel stays idle and the close button stays
	/// visible.
	/// </summary>
	void ISubscriberDataOnly<bool>.Event (bool flag)
	{
		Debug.Log ("is shared flag" + flag);
		isShared = flag;
		if (flag)
		{
			StartCoroutine (DoSpin (3.0f));
			closeButton.gameObject.SetActive (false);
		}
	}

	private void Awake()
	{
		// Built in Awake so it already exists by the first OnEnable, which Unity calls right after
		// Awake on an active object.
		screenBlocker = ScreenBlocker.BuildScreenBlocker ();
	}

	// Use this for initialization
	void Start ()
	{
		isSpining = false;
		isShared = false;

		PlayIdleAnimation ();

		btnFBShare.Subscribe (() => {
			if (!isShared)
			{
				FacebookManager.Subscribe (this);
				FacebookManager.Share ();
			}
		});
	}

	void OnEnable()
	{
		if (screenBlocker != null)
		{
			// Activated whenever the wheel is enabled, paired with deactivation in OnDisable.
			screenBlocker.Activate<ViewUI> (11, 0.5f);
		}
	}

	void OnDisable()
	{
		if (screenBlocker != null)
		{
			screenBlocker.SetActive (false);
		}
	}

	public IEnumerator DoSpin(float time)
	{
			// Random.Range with ints excludes the upper bound, so this yields 0 to 4 for the five
			// rows.
			int randomItem = UnityEngine.Random.Range (0, itemRange.GetLength (0));
			Debug.Log("Random Item :" + randomItem + " time "+time);
			// Two full turns plus a random offset inside the chosen slice's range, with the upper
			// bound again excluded: row 2 gives 150 to 209, so angle is 870 to 929.
			float angle = 720 + UnityEngine.Random.Range (itemRange [randomItem, 0], itemRange [randomItem, 1]);

			isSpining = true;
			float timer = 0;
			// The rotation is added to the current z angle, so the target is relative to where the
			// wheel rests; PlayStopAnimation resets it to zero afterwards.
			float startAngle = transform.eulerAngles.z;
			while (time > timer)
			{
				PlaySpinningAnimation ();

				// The curve maps the elapsed fraction to a share of the total angle. The loop
				// exits once timer reaches time, so the last applied value is the curve just short
				// of 1, with no final snap.
				float endAngle = animationCurve.Evaluate (timer / time) * (angle);
				transform.eulerAngles = new Vector3 (0, 0, endAngle + startAngle);
				timer += Time.deltaTime;
				yield return 0;
			}
			isSpining = false;

			// Started as its own coroutine so the reward sequence runs only after the spin loop
			// ends.
			StartCoroutine (PlayStopAnimation (randomItem));
	}

	private void PlayIdleAnimation()
	{
		arrowAnimator.Play("Arrow_Blinking");
		mainWheelAnimator.Play("MainWheelLights_Blinkingx2");
		midWheelAnimator.Play("CenterWheelLights_Blinkingx1");
	}

	private void PlaySpinningAnimation()
	{
		arrowAnimator.Play("Arrow_Cyclex1");
		mainWheelAnimator.Play("MainWheelLights_Streamx2");
		midWheelAnimator.Play("CenterWheelLights_Streamx2");
	}

	private IEnumerator PlayStopAnimation(int index)
	{
		arrowAnimator.Play("Arrow_Finish");
		midWheelAnimator.Play("CenterWheelLights_Sparklex1");

		// rewardPresents feeds the popup, while rewardPresent is the single item sent with the
		// share request. They differ in case 4, where four items are listed but one set item is
		// shared.
		List<PresentData> rewardPresents = new List<PresentData>();
		// Placeholder that stays only if index falls outside 0 to 4, which DoSpin never produces.
		PresentData rewardPresent = new PresentData(0, PresentData.PresentType.None, "0", 0, "no subject"," no description");
		switch (index)
		{
			case 0: //1 Diamond
				mainWheelAnimator.Play("MainWheelLights_WinDiamond");
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.Diamonds, "1", 1, string.Empty, string.Empty));
				rewardPresent = new PresentData(0, PresentData.PresentType.Diamonds, "1", 1, string.Empty, string.Empty);
				break;

			case 1: //1 Gacha CoolTime 24 hours
				mainWheelAnimator.Play("MainWheelLights_WinGachaTicket");
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.SpecialGachTicket, "1", 1, string.Empty, string.Empty));
				rewardPresent = new PresentData(0, PresentData.PresentType.SpecialGachTicket, "1", 1, string.Empty, string.Empty);
				break;

			case 2: //1 ENDLESS
				mainWheelAnimator.Play("MainWheelLights_WinEndlessTicket");
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.EndlessTicket, "1", 1, string.Empty, string.Empty));
				rewardPresent = new PresentData(0, PresentData.PresentType.EndlessTicket, "1", 1, "no subject", " no description");
				break;

			case 3: //100 Gold
				mainWheelAnimator.Play("MainWheelLights_WinGold");
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.Coins, "1", 100, string.Empty, string.Empty));
				rewardPresent = new PresentData(0, PresentData.PresentType.Coins, "1", 100, "no subject", " no description");
				break;

			case 4: //Battle EXP SET
				mainWheelAnimator.Play("MainWheelLights_WinBattleSet");
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.ThunderBolt, "1", 1, string.Empty, string.Empty));
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.MegaHorn, "1", 1, string.Empty, string.Empty));
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.HourGlass, "1", 1, string.Empty, string.Empty));
				rewardPresents.Add(new PresentData(0, PresentData.PresentType.Candy, "1", 1, string.Empty, string.Empty));
				rewardPresent = new PresentData(0, PresentData.PresentType.BattleItemSet, "1", 1, string.Empty, string.Empty);
				break;
		}

		// Leaves the win animation on screen for two seconds before the board goes away.
		yield return new WaitForSeconds(2.0f);

		prizeWheelBoard.Play("Window_PrizeWheelDisappear");
		// The rotation is reset for the next spin, and the board is deactivated in the same frame
		// its disappear animation starts.
		transform.eulerAngles = new Vector3(0, 0, 0);

		prizeWheelBoard.gameObject.SetActive(false);
		MaisonGUI.RouletteRewardPopup.Show(rewardPresents.ToArray(), ()=> 
				{
					//send to facebook sharing request
					RequestFacebookShare.SendFBShareRequest(rewardPresent.t, ()=> {
						});

					// Restores the close button hidden in Event, but only once the popup callback
					// fires.
					closeButton.gameObject.SetActive(true);
				});
	}
}
