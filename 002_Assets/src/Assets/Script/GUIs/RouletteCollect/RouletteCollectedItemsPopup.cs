/*
 * Shows the roulette's collected items: Show calls Open on instance, which activates the popup,
 * starts ShowUp, stops music, plays a clear sound and rebinds the confirm button to close and run
 * the callback. ShowUp plays the Animation, clones the serialized bag for each present past the
 * first, and hands each bag its present with a randomly drawn delay.
 */
namespace MaisonGUI {
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	using System.Collections;
	using System.Collections.Generic;

	using Battle.GUI;

	using Sound = Common.Sound;
	using BriteVel;

	using EldeVio;
	using EldeVio.House;

	[RequireComponent( typeof( Animation ) )]
	public class RouletteCollectedItemsPopup : ResultScreen<RouletteCollectedItemsPopup> {

		[SerializeField] private RoulettePopupCollectedItemBag bag;
		[SerializeField] private RectTransform itemBagContainer;

		[SerializeField] private Button confirm;

		public static void Show( PresentData[] presentArray, UnityAction callbackBackButton ) {

			instance.Open( presentArray, callbackBackButton );
		}
		/// <param name="callbackBackButton">Callback back button.</param>
		private void Open( PresentData[] present, UnityAction callbackBackButton ) {

			Activate( true );

			var sound = new SoundPlayer.Single( Sound.GetSound( Sound.File.bClear ), this );
		
			// With fewer than five presents the container keeps its width but its height is
			// halved.
			if ( present.Length < 5 ) {
				var backUpSize = itemBagContainer.sizeDelta;
				itemBagContainer.sizeDelta = new Vector2( backUpSize.x, backUpSize.y * 0.5f );
			}

			// show
			StartCoroutine( ShowUp( present ) );
			Common.Music.Stop();
			sound.Play();

			// Clearing first stops earlier callbacks from piling up when the popup is opened
			// again.
			confirm.onClick.RemoveAllListeners();
			confirm.onClick.AddListener (() => {
				Activate(false);
				callbackBackButton();
			});
		}

		private IEnumerator ShowUp( PresentData[] present ) {

			float[] time = new float[] { 1.25f };
			bool[] timeFlag = new bool[time.Length];

			var anim = GetComponent<Animation>();
			anim.Play();

			for ( int i = 0; i < time.Length; i ++ ) {

				timeFlag[i] = true;
			
				// a timing to growth up the each bags, judgemented by array lenth
				var bagShowUpTime = new List<float>( present.Length );

				var allBags = new RoulettePopupCollectedItemBag[present.Length];
				allBags[0] = bag;
				bagShowUpTime.Add( 0 );

				for ( int k = 1, lk = present.Length; k < lk; k ++ ) {
					var bagIns = Instantiate( bag ) as RoulettePopupCollectedItemBag;
					bagIns.transform.SetParent( itemBagContainer, false );
					// Delays are evenly spaced from zero: four presents give 0, 0.25, 0.5 and
					// 0.75.
					bagShowUpTime.Add( k / ( float ) lk  * 1f );
					allBags[k] = bagIns;
				}

				// lotting 
				for ( int idxLottingFirst = 0, kk = allBags.Length; idxLottingFirst < kk; idxLottingFirst ++ ) {
			
					// Drawing an entry and then removing it gives every bag a different delay, in
					// shuffled order.
					int rndIndex = Random.Range( 0, bagShowUpTime.Count );
					allBags[idxLottingFirst].ShowUp( bagShowUpTime[rndIndex], present[idxLottingFirst] );
					bagShowUpTime.RemoveAt( rndIndex );
				}

				// Only one pass of the outer loop runs.
				break;
			}

			yield return null;
		}
	}
}
