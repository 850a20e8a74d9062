/*
 * Horizontal picker of friends, opened through the static Show, which stores the result callback
 * and panel options in static fields before opening the window by id. Refresh lays the cards out
 * by hand inside the scroll content, reusing a pool that starts with the template card. Each card
 * click toggles the selected id, which drives the selection frame and the battle-start button.
 * Pressing that button, or finding no friends to select, passes the current id, possibly null, to
 * the stored callback. Update keeps active only the cards inside the viewport, widened by a
 * margin.
 */
namespace MaisonGUI
{
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.UI;

	using BriteVel;
	using EldeVio.House;
	public class FriendSelectionWindow : Window, ISubscriberDataOnly<bool> 
	{
		[SerializeField] GameObject staminaAnimation;
		[SerializeField] private FriendSelectionPanel m_FriendPanel;
		[SerializeField] private RectTransform m_FriendScrollGroup;
		[SerializeField] private ScrollRect m_scroll;
		[SerializeField] private ConfirmButton BattleStartButton;

		[SerializeField] private GameObject selectionFrame;

		/// <summary>
		/// Holds the slot width (panel min width plus spacing) during layout. Afterwards it is
		/// scaled by 0.01 and used by Update as the margin around the viewport bounds.
		/// </summary>
		float scrollGroupX = 0;


		/// <summary>
		/// Static so the static Show can set them before the window instance shows; the callback is
		/// cleared again in OnDestroy.
		/// </summary>
		private static System.Action<string> globalCallback;
		private static FriendSelectionPanel.Options globalPanelOptions; 

		private string m_FriendID;

		private List<FriendSelectionPanel> m_FriendPanelList = new List<FriendSelectionPanel>();

		void ISubscriberDataOnly<bool>.Event(bool eventData)
		{
			// Adds the template card as pool element zero once the house is initialised, then lays
			// out the list.
			m_FriendPanelList.Add(m_FriendPanel);
			Refresh();
		}

		protected override void Awake() 
		{ 
			base.Awake();
			House.InitHouse.Subscribe(this);
			BattleStartButton.Subscribe(SendEvent);
		}

		void Update()
		{
			// Viewport corners are compared with each card's PosXY, and cards outside the widened
			// box are deactivated. SetActive is called only when the state changes.
			Vector2 pointLeft = Viewport<ViewUI>.ViewportToWorld(Vector2.zero);
			Vector2 pointRight = Viewport<ViewUI>.ViewportToWorld(Vector2.one);

			pointLeft.x -= scrollGroupX;
			pointRight.x += scrollGroupX;

			for (int i = 0, size = m_FriendPanelList.Count; i < size; i++)
			{
				FriendSelectionPanel panel = m_FriendPanelList[i];
				Vector2 posXY = panel.PosXY;

				bool isActive = posXY.x > pointLeft.x && posXY.y > pointLeft.y && 
								posXY.x < pointRight.x && posXY.y < pointRight.y;

				if(panel.gameObject.activeSelf != isActive)
					panel.gameObject.SetActive(isActive);
			}
		}

		public static void Show(System.Action<string> callback)
		{
			Show(callback, FriendSelectionPanel.Options.None);
		}

		public static void Show(System.Action<string> callback, FriendSelectionPanel.Options panelOptions)
		{
			globalCallback = callback;
			globalPanelOptions = panelOptions;
			Window.WindowShow(WindowID.FriendSelection);
		}

		public override void Show()
		{
			base.Show();
			m_scroll.horizontalNormalizedPosition = 0;
			Refresh();
		}

		private void Refresh() 
		{
			List<FriendData> selectList = new List<FriendData>(House.UserDataFriends.FriendsToSelect());
			// Passing null always clears the selection, since both branches of SetFriendID then
			// end at null.
			SetFriendID(null);
			if(selectList.Count == 0)
			{
				// With no friends to pick, the callback gets null at once and the pool is left as
				// it was.
				SendEvent();
				return;
			}

			Transform parent = m_FriendPanel.transform.parent;
			Vector3 localScale = m_FriendPanel.transform.localScale;
			// The layout group is switched off so the anchoredPositions set below are not
			// overridden by it.
			HorizontalLayoutGroup scrollLayout = m_FriendScrollGroup.GetComponent<HorizontalLayoutGroup>();
			
			//	Turn off group layout
			scrollLayout.enabled = false;
			
			scrollGroupX = (m_FriendPanel.GetComponent<LayoutElement>().minWidth + scrollLayout.spacing);
			float YSize = m_FriendScrollGroup.sizeDelta.y;
			float padding = scrollLayout.padding.right;
			
			// Content width is one slot per friend plus right padding on both sides. For example,
			// min width 200, spacing 20 and padding 10 give 220 per slot, and 5 friends give 1120.
			m_FriendScrollGroup.sizeDelta = new Vector2(scrollGroupX * selectList.Count + padding + padding, YSize);
			//	Ajust items count
			if(selectList.Count < m_FriendPanelList.Count)
			{
				//	Remove not needed item
				for(int i = selectList.Count, size = m_FriendPanelList.Count; i < size; i++)
				{
					Destroy(m_FriendPanelList[i].gameObject);
				}
				m_FriendPanelList.RemoveRange(selectList.Count, (m_FriendPanelList.Count - selectList.Count));
			}
			else if(selectList.Count > m_FriendPanelList.Count)
			{
				//	Add more items
				for(int i = m_FriendPanelList.Count; i < selectList.Count; i++)
				{
					FriendSelectionPanel panel = Instantiate(m_FriendPanel);
					panel.SetParent(parent);
					panel.selfTransform.localScale = localScale;
					m_FriendPanelList.Add(panel);
				}
			}
			
			//	Set Data for panelItems
			float posX = 0;
			
			for(int i = 0; i < m_FriendPanelList.Count; i++)
			{
				FriendSelectionPanel panel = m_FriendPanelList[i];
				// Cards go at padding plus i slots (10, 230, 450 for the numbers above) and start
				// inactive, so Update turns on only the visible ones.
				panel.GetComponent<RectTransform>().anchoredPosition = new Vector2(padding + posX, 0);
				posX += scrollGroupX;
				panel.gameObject.SetActive(false);
				// A card click calls SetFriendID, so clicking the same card twice clears the
				// selection.
				panel.SetData(selectList[i], globalPanelOptions, (obj)=>{
					SetFriendID(obj);
				} );
			}
			
			// In the example, 220 becomes 2.2 as the margin Update adds on each side.
			scrollGroupX *= 0.01f;
		}

		public void SetFriendID(string friendID)
		{			
			// Acts as a toggle: a different id replaces the current one, while the current id
			// clears it.
			if(m_FriendID != friendID)
				m_FriendID = friendID;
			else
				m_FriendID = null;
					
			selectionFrame.SetActive(m_FriendID != null);
			BattleStartButton.SetState(m_FriendID != null);
		}

		public string GetFriendID()
		{
			return m_FriendID;
		}

		private void SendEvent() 
		{
			if(globalCallback != null) globalCallback(m_FriendID);
		}

		IEnumerator checkStaminaAnimationState()
		{					
			staminaAnimation.SetActive(true);			
			var checkState = staminaAnimation.GetComponent<Animator>();			
			while (checkState.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
			{				
				yield return null;			
			}
			staminaAnimation.SetActive(false);		
			SendEventStartBattle();
		}

		private void SendEventStartBattle()
		{
			if(globalCallback != null) globalCallback(m_FriendID);
		}

		protected override void OnAnimationEnd(Event animType) 
		{
			base.OnAnimationEnd(animType);
			switch (animType)
			{
			case Window.Event.Hide:		
				// Once the hide animation finishes, every pooled card is deactivated.
				for(int i = 0; i < m_FriendPanelList.Count; i++)
				{
					m_FriendPanelList[i].gameObject.SetActive(false);
				}
				break;
			}
		}

		IEnumerator ActivateFriendScroll()
		{
			for(int i = 0; i < m_FriendPanelList.Count; i++)
			{
				m_FriendPanelList[i].gameObject.SetActive(true);
				yield return i;
			}
		}

		protected override void OnDestroy() 
		{
			base.OnDestroy();
			// Clears the selection and drops the static callback, which would otherwise outlive
			// this window.
			SetFriendID(null);
			globalCallback = null;
		}
	}
}
