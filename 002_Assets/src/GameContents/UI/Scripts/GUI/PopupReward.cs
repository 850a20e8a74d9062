/*
 * Reward popup that shows one item bag per item and reveals OK and Close only after every bag has
 * finished showing. Show(Data) stores the items, binds both buttons to close and run the optional
 * callback, hides them and calls UpdateView. UpdateView reuses the serialized bag for the first
 * item and clones it for the rest. Each bag receives an item, a completion callback, its own
 * ShowState, and a distinct value from 0, 1/n, ..., (n-1)/n in random order.
 */
namespace MaisonGUI
{
	using System;
	using System.Collections.Generic;
	using EldeVio.House;
	using UnityEngine;
	using UnityEngine.UI;
	public class PopupReward : PopupGeneric<PopupReward.Data>
	{
		public enum MODE
		{
			BaseMonsterSelect,
			MaterialMonsterSelect,
			SellMonsterSelect,
		}

		public struct Data
		{
			public Item[] itemArray;
			public Action callback;

			public Data(Item [] _itemArray, Action _callback)
			{
				itemArray = _itemArray;
				callback = _callback;
			}
		}

		[SerializeField]
		private Battle.GUI.ResultScreenCollectedItemBag bag;

		[SerializeField]
		private RectTransform itemBagContainer;

		[SerializeField]
		private Button OKButton;

		[SerializeField]
		private Button CloseButton;

		private Item[] itemArray;
		protected override PopupID Key
		{
			get
			{
				return PopupID.Reward;
			}
		}

		protected override void Awake()
		{
			base.Awake();
		}

		public static void Show(Item [] itemArray, Action callback)
		{
			PopupGeneric<Data>.Enqueue(PopupID.Reward, new Data(itemArray, callback));
		}

		protected override void Show(Data data)
		{
			this.itemArray = data.itemArray;
			this.OKButton.onClick.RemoveAllListeners();
			this.OKButton.onClick.AddListener(() =>
			{
				this.Close();

				if (data.callback != null)
					data.callback();
			});

			this.CloseButton.onClick.RemoveAllListeners();
			this.CloseButton.onClick.AddListener(() =>
			{
				this.Close();
				if (data.callback != null)
					data.callback();
			});

			this.OKButton.gameObject.SetActive(false);
			this.CloseButton.gameObject.SetActive(false);

			this.UpdateView();
		}

		/// <summary>
		/// This is left empty so the base end-of-show step runs only when the last bag reports
		/// completion in UpdateView.
		/// </summary>
		protected override void OnShowEnd()
		{
		}

		private void UpdateView()
		{
			List<float> coinFlipList = new List<float>(this.itemArray.Length);
			Battle.GUI.ResultScreenCollectedItemBag[] itemBagList = new Battle.GUI.ResultScreenCollectedItemBag[this.itemArray.Length];

			// The serialized bag takes slot 0, so at least one item is expected. With 3 items the
			// values handed out are 0, 1/3 and 2/3.
			itemBagList[0] = this.bag;
			coinFlipList.Add(0.0f);
			for (int i = 1, end = this.itemArray.Length; i < end; ++i)
			{
				var cloned = UnityEngine.Object.Instantiate<Battle.GUI.ResultScreenCollectedItemBag>(this.bag);
				cloned.transform.SetParent(this.itemBagContainer, false);

				coinFlipList.Add((float)i / (float)end);
				itemBagList[i] = cloned;
			}

			HashSet<Action> actionSet = new HashSet<Action>();

			for (int i = 0, end = itemBagList.Length; i < end; ++i)
			{
				int randomIdx = UnityEngine.Random.Range(0, coinFlipList.Count);
				Action callback = null;
				// The callback is declared null first so the lambda can remove itself from
				// actionSet. When the set empties, the buttons appear and base.OnShowEnd runs.
				callback = new Action(() =>
				{
					actionSet.Remove(callback);
					if (actionSet.Count == 0)
					{
						this.OKButton.gameObject.SetActive(true);
						this.CloseButton.gameObject.SetActive(true);
						base.OnShowEnd();
					}
				});
				actionSet.Add(callback);
				ShowState showState = new ShowState();
				itemBagList[i].ShowUp(coinFlipList[randomIdx], this.itemArray[i], callback, showState);

				// Removing the drawn value ensures that no two bags get the same one.
				coinFlipList.RemoveAt(randomIdx);
			}
		}

		public class ShowState
		{
			public bool showimmediately { get; private set; }
			public void SetShowState(bool value)
			{
				this.showimmediately = value;
			}
		}
	}
}
