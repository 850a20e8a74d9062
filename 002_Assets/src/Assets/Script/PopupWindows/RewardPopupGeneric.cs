/*
 * Show queues a Data of presents and callback under PopupID.FBReward, and the popup base later
 * passes it to Show(Data). That method stores the presents and wires both OK and Close to close
 * the popup and then run the callback. UpdateView uses the serialized bag for the first present,
 * clones it for the others and gives each bag a randomly drawn delay from evenly spaced values,
 * each used once. OK is hidden during setup and shown again once all bags are set.
 */
namespace MaisonGUI {
	using UnityEngine;
	using UnityEngine.UI;

	using BriteVel;

	using EldeVio.House;

	using System.Collections.Generic;

	public class RouletteRewardPopup : PopupGeneric<RouletteRewardPopup.Data> {
		[SerializeField] private RoulettePopupCollectedItemBag bag;
		[SerializeField] private RectTransform itemBagContainer;

		[SerializeField] private Button OKButton;
		[SerializeField] private Button CloseButton;

		private PresentData[] presentArray;

		protected override PopupID Key { get { return PopupID.FBReward; } }

		protected override void Awake() {
			base.Awake();

		}

		public static void Show( PresentData[] presentArray , System.Action callback ) {
			// Queued rather than shown directly; the base decides when Show(Data) runs.
			PopupGeneric<Data>.Enqueue(PopupID.FBReward, new Data( presentArray, callback ));
		}

		protected override void Show( Data data ) {
			presentArray = data.presentArray;

			// Clearing first keeps listeners from earlier shows from running the old callbacks.
			OKButton.onClick.RemoveAllListeners();
			OKButton.onClick.AddListener(() => {
				Close();
				if(data.callback != null) data.callback();
			});

			CloseButton.onClick.RemoveAllListeners();
			CloseButton.onClick.AddListener(() => {
				Close();
				if(data.callback != null) data.callback();
			});

			OKButton.gameObject.SetActive(false);

			UpdateView();
		}

		protected override void OnShowEnd() {
		}

		private void UpdateView() {

			var percentageRange = new List<float>( presentArray.Length );
			var bags = new RoulettePopupCollectedItemBag[presentArray.Length];

			// 첫 번째 가방 예외
			bags[0] = bag;
			// The first bag gets delay slot 0; presentArray must hold at least one entry or the
			// bags[0] write throws.
			percentageRange.Add(0);

			// rest of the bags
			for ( int idx = 1, count = presentArray.Length; idx < count; idx ++ ) {

				var bagIns = Instantiate( bag ) as RoulettePopupCollectedItemBag;
				bagIns.transform.SetParent( itemBagContainer, false );
				// Slot idx/count spreads delays over 0 to 1; with 4 presents the list is 0, 0.25,
				// 0.5, 0.75.
				percentageRange.Add( idx / ( float ) count * 1f );
				bags[idx] = bagIns;
			}

			for ( int idx = 0, count = bags.Length; idx < count; idx ++ ) {

				// play animation
				int rndIndex = Random.Range( 0, percentageRange.Count );
				bags[idx].ShowUp( percentageRange[rndIndex], presentArray[idx] );
				percentageRange.RemoveAt( rndIndex );
			}

			OKButton.gameObject.SetActive(true);
		}

		public class ShowState {

			public bool showimmediately { get; private set; }

			public void SetShowState( bool value ) {
				showimmediately = value;
			}
		}

		public struct Data {

			public PresentData[] presentArray;
			public System.Action callback;

			public Data( PresentData[] _presentArray, System.Action _callback ) {
				this.presentArray = _presentArray;
				this.callback = _callback;
			}
		}

		public enum MODE {
			BaseMonsterSelect,
			MaterialMonsterSelect,
			SellMonsterSelect,
		}
	}
}
