/*
 * Builds two scrolling lists of friend rows on a shared generic base that keeps a pool of row
 * objects: one list holds current friends and the other holds incoming requests. The base gets the
 * array from the subclass and resizes the pool to match, cloning or destroying copies of a
 * template row. It then fills each row with a name and leader monster and lets the subclass set
 * the row's new flag and wire its buttons. Button handlers confirm through a popup, send a
 * ManageFriends request and call Refresh again when the reply arrives. The template row joins the
 * pool only when the house-initialisation event fires.
 */
namespace MaisonGUI
{
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;

	using BriteVel;
	using EldeVio.House;

	public class FriendPanelList : FriendPanelBase<TenantPanelOneButton>
	{
		protected override FriendData[] GetFrendList()
		{
			return House.UserDataFriends.GetActualFriends();
		}

		/// <summary>
		/// A row click opens a confirmation popup, with the friend's name put in place of the name
		/// separator. On OK it sends a request with isFriend false and rebuilds the list when the
		/// reply comes back.
		/// </summary>
		protected override void OnFriendPanelRefresh(TenantPanelOneButton friendPanel, FriendData friendData)
		{
			friendPanel.SetIsNew(House.UserDataFriends.IsNewFriend(friendData.userId));
			friendPanel.SubscribeOnClick( ()=>
				{
	                string msg = LocalManager.GetText("code.popupFriendRemove.Msg");
	                msg = msg.Replace(LocalManager.SeparatorName.ToString(), friendData.userName);
	                PopupCancelOK.Show(string.Empty, msg, () =>
						{
							new ManageFriends(friendData.userId, false, () =>
	                        {
	                            Refresh();
	                        });
						}, null);
				});
		}

		public override void Show()
		{
			// base.Show runs Refresh first, so rows get their new flags before the friends are
			// saved to prefs.
			base.Show();
			if(House.UserDataFriends.HasNewFriends())
			{
				House.UserDataFriends.SaveFriendsToPrefs();
			}
		}
	}

	public class FriendPanelRequest : FriendPanelBase<TenantPanelTwoButtons>
	{
		protected override FriendData[] GetFrendList()
		{
			return House.UserDataFriends.GetFriendRequests();
		}

		/// <summary>
		/// Discard goes through a confirmation popup and sends isFriend false. Accept sends
		/// isFriend true at once, but only while the friend maximum is not reached; otherwise it
		/// shows the too-many-friends popup.
		/// </summary>
		protected override void OnFriendPanelRefresh(TenantPanelTwoButtons friendPanel, FriendData friendData)
		{
			friendPanel.SetIsNew(House.UserDataFriends.IsNewRequest(friendData.userId));
			//	On Discard
			friendPanel.SubscribeOnClick( ()=>
				{
	                string msg = LocalManager.GetText("code.popupFriendDiscard.Msg");
	                msg = msg.Replace(LocalManager.SeparatorName.ToString(), friendData.userName);
	                PopupCancelOK.Show(string.Empty, msg, () =>
						{
							new ManageFriends(friendData.userId, false, () =>
	                        {
	                            Refresh();
	                        });
						}, null);
				});

			//	On Accept
			friendPanel.SubscribeOnAccept( ()=>
				{
					if(!House.UserDataFriends.IsReachedMaximum)
					{
						new ManageFriends(friendData.userId, true, () =>
	                    {
	                        Refresh();
	                    });
					}
					else
					{
						PopupOK.ShowTooManyFriends(()=>{ });
					}
				});
		}

		public override void Show()
		{
			// As in the friend list, rows are refreshed with their new flags by base.Show before
			// the requests are saved to prefs.
			base.Show();
			if(House.UserDataFriends.HasNewRequest())
			{
				House.UserDataFriends.SaveRequestToPrefs();
			}
		}
	}

	/// <summary>
	/// T is constrained to TenantPanelOneButton, so the base can call SetData and SetParent on
	/// either row type.
	/// </summary>
	public abstract class FriendPanelBase<T> : Panel, ISubscriberDataOnly<bool> 
		where T : TenantPanelOneButton
	{
		/// <summary>
		/// Template row placed in the scene; it becomes pool element zero and is reused rather than
		/// cloned.
		/// </summary>
		[SerializeField] private T m_FriendPanel;
		[SerializeField] private Text m_NoFriends;

		protected abstract FriendData[] GetFrendList();
		protected abstract void OnFriendPanelRefresh(T friendPanel, FriendData friendData);
		
		/// <summary>
		/// Pool of rows in display order; after Refresh, index i shows element i of the fetched
		/// array.
		/// </summary>
		private List<T> m_FriendPanelList = new List<T>();


		void ISubscriberDataOnly<bool>.Event(bool eventData)
		{
			// Adds the template as the first pooled row when the house-init event fires, then
			// fills the list.
			m_FriendPanelList.Add(m_FriendPanel);
			Refresh();
		}

		protected override void Awake()
		{ 
			base.Awake();
			House.InitHouse.Subscribe(this);
		}
		
		public override void Show() 
		{ 
			base.Show();
			Refresh();
		}

		public override void FromStack()
		{
			base.FromStack();
			Refresh();
		}

		public void Refresh()
		{
			FriendData[] friendList = GetFrendList();

			if(friendList.Length > 0)
			{
				m_FriendPanel.gameObject.SetActive(true);
				m_NoFriends.gameObject.SetActive(false);
				// Shrinking starts at index friendList.Length, which is at least 1 in this branch,
				// so the template at index 0 is never destroyed. For example, 5 rows and 2 friends
				// destroys rows 2 to 4 and calls RemoveRange(2, 3).
				if(friendList.Length < m_FriendPanelList.Count)
				{
					//	Remove not needed item
					for(int i = friendList.Length, size = m_FriendPanelList.Count; i < size; i++)
					{
						Destroy(m_FriendPanelList[i].gameObject);
					}
					m_FriendPanelList.RemoveRange(friendList.Length, (m_FriendPanelList.Count - friendList.Length));
				}
				else if(friendList.Length > m_FriendPanelList.Count)
				{
					// Clones take the template's parent and scale so they sit in the same layout
					// group.
					Transform parent = m_FriendPanel.transform.parent;
					Vector3 localScale = m_FriendPanel.transform.localScale;
					//	Add more items
					for(int i = m_FriendPanelList.Count; i < friendList.Length; i++)
					{
						T panel = Instantiate<T>(m_FriendPanel);
						panel.SetParent(parent);
						panel.selfTransform.localScale = localScale;
						panel.gameObject.SetActive(true);
						m_FriendPanelList.Add(panel);						
					}
				}

				//	Set Data for items
				for(int i = 0; i < m_FriendPanelList.Count; i++)
				{
					// After the resize, the pool length equals the array length, so indexing
					// friendList by the pool index stays in range.
					FriendData friend = friendList[i];
					T panel = m_FriendPanelList[i];
					panel.SetData(friend.userName, friend.leaderMonster);
					OnFriendPanelRefresh(panel, friend);
				}
			}
			else
			{
				// With no entries, the template row is hidden and the no-friends text is shown in
				// its place.
				m_FriendPanel.gameObject.SetActive(false);
				m_NoFriends.gameObject.SetActive(true);
			}
		}
	}
}
