/*
 * Shows one selectable friend card: name, leader-monster details, a friend balloon, friend-point
 * icons and an element-themed background, plus a tenant button built on first Awake. SetData fills
 * the card and rewires its click. The card then reports the friend's user id to the caller and, if
 * the owning window holds a selection afterwards, moves the shared selection frame onto itself.
 */
namespace MaisonGUI
{
	using System;

	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;
	using MaisonGUI;

	using BriteVel;

	public class FriendSelectionPanel : MonoCached 
	{
		/// <summary>
		/// HidePoints uses bit 1 (value 2), so it is tested with a bitwise and against the options
		/// passed to SetData.
		/// </summary>
		[Flags]
		public enum Options
		{
			None = 0,
			HidePoints = 1 << 1,
		}

		[SerializeField] private TenantDetailInfo m_TenantInfo;
		[SerializeField] private RectTransform tenantBtnPoint;
		/// <summary>
		/// Hidden in the inspector but serialized, so a button saved with the object is kept and
		/// Awake builds one only when this is null.
		/// </summary>
		[SerializeField, HideInInspector] private TenantButton tenantBtn;
		[SerializeField] private Text m_FriendName;
		[SerializeField] private RectTransform m_IsFriendBaloon;
		[SerializeField] private GameObject[] FriendGoldIcons;

		[SerializeField] private FriendSelectionWindow m_FriendSelectWindow;
		[SerializeField] private GameObject selectFrame;

		[SerializeField] private Button tenantPanel;
		#region Colors
		[SerializeField] private Image ColorTexture;
		[SerializeField] private Image DotsTexture;
		[SerializeField] private  GameObject FireIcon;
		[SerializeField] private  GameObject WaterIcon;
		[SerializeField] private  GameObject WoodIcon;
		[SerializeField] private Sprite Fire;
		[SerializeField] private Sprite Water;
		[SerializeField] private Sprite Wood;
		[SerializeField] private Color fire;
		[SerializeField] private Color water;
		[SerializeField] private Color wood;
		#endregion

		protected override void Awake()
		{
			base.Awake();
			if(tenantBtn == null)
			{
				// The built button shows element, summon points, type and rarity. It sits centred
				// at unit scale under tenantBtnPoint, with its button state switched off.
				tenantBtn = TenantButton.Build( TenantButton.Info.Element | 
											TenantButton.Info.SummonPoints | 
											TenantButton.Info.Type | 
											TenantButton.Info.Rarety);
				tenantBtn.selfTransform.SetParent(tenantBtnPoint, false);
				tenantBtn.selfTransform.localScale = Vector3.one;
				tenantBtn.selfTransform.localPosition = Vector3.zero;
				tenantBtn.ButtonState(false);
			}
		}

		public void SetData(EldeVio.House.FriendData friend, Options options, Action<string> callback)
		{
			m_FriendName.text = friend.userName;
			m_TenantInfo.SetData(friend.leaderMonster);
			m_IsFriendBaloon.gameObject.SetActive(friend.isFriend);

			tenantBtn.SetTenant(-1, friend.leaderMonster, -1);

			// Point icons are touched only when HidePoints is not set; with it set, they keep
			// whatever state they had.
			if((options & Options.HidePoints) != Options.HidePoints)
			{
				int points = friend.friendPts;
				// Points count as zero while the friend's cooldown is still ahead of the realtime
				// clock; for example, coolDown 120 at time 100 hides both icons.
				if(friend.coolDown > Time.realtimeSinceStartup)
					points = 0;

				FriendGoldIcons[1].SetActive(false);
				FriendGoldIcons[0].SetActive(false);

				// Icon 1 marks points from a friend and icon 0 marks points from a non-friend, so
				// the array needs at least two entries.
				if(friend.isFriend)
				{
					if(points > 0)
						FriendGoldIcons[1].SetActive(true);
				}
				else if(points > 0)
					FriendGoldIcons[0].SetActive(true);
			}

			# region setColors
			// An element other than fire, water or wood matches no case and leaves the sprite, dot
			// color and icons as the previous call set them.
			switch (friend.leaderMonster.ally.unit.e)
			{
			case EldeVio.Battle.Property.Element.Fire:
				ColorTexture.overrideSprite = Fire;
				DotsTexture.color = fire;
				FireIcon.SetActive(true);
				WaterIcon.SetActive(false);
				WoodIcon.SetActive(false);
				break;
			case EldeVio.Battle.Property.Element.Water:
				ColorTexture.overrideSprite = Water;
				DotsTexture.color = water;
				FireIcon.SetActive(false);
				WaterIcon.SetActive(true);
				WoodIcon.SetActive(false);
					break;
			case EldeVio.Battle.Property.Element.Wood:
				ColorTexture.overrideSprite = Wood;
				DotsTexture.color = wood;
				FireIcon.SetActive(false);
				WaterIcon.SetActive(false);
				WoodIcon.SetActive(true);
				break;
			}
			#endregion

			// Listeners are cleared first because the window reuses the same card and calls
			// SetData on it again on each refresh.
			tenantPanel.onClick.RemoveAllListeners();
			tenantPanel.onClick.AddListener( ()=> 
			                                { 
			                                   BriteVel.SoundPlayer.Play(Common.Sound.GetSound(Common.Sound.File.cButton)); 
			                                   callback(friend.userId); 
				// This runs after the callback, so it sees the window's selection as just updated;
				// a cleared selection leaves the frame where it is.
				if(m_FriendSelectWindow.GetFriendID() != null)
				{
					selectFrame.transform.SetParent(this.gameObject.transform);
					selectFrame.GetComponent<RectTransform>().localPosition = new Vector3(0,0,0);
				}
			                                } );
		}
	}
}
