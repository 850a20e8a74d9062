/*
 * Shows one owned item as a button card and runs that item's use flow on click. SetData fills the
 * card from the item master and replaces any earlier click listener, so a reused card acts only on
 * its latest item. A click plays a short press animation, then branches on the item key:
 * confirmation popups for survival tickets and tenant level-ups, the stamina popup, or a gacha
 * draw. The gacha and level-up flows receive onUsedCallback, which is set through OnUsed. Battle
 * items also get a notice popup.
 */
using BriteVel;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
	public class PanelMaouItemBoard : BriteVel.MonoCached
	{
		[SerializeField]
		private Button button;

		[SerializeField]
		private Image itemImage;

		[SerializeField]
		private Text itemName;

		[SerializeField]
		private Text itemDescription;

		[SerializeField]
		private Text itemQuantity;

		private Action onUsedCallback;

		public void OnUsed(Action callback)
		{
			this.onUsedCallback = callback;
		}

		public void SetData(EldeVio.House.Item item)
		{
			this.itemImage.sprite = DataBase.Item.GetSprite(item.k);
			EldeVio.House.ItemMaster itemMaster = DataBase.Item.GetItem(item.k);
			this.itemName.text = itemMaster.name;
			this.itemDescription.text = itemMaster.description;
			this.itemQuantity.text = LocalManager.GetTextReplaceNumber("gui.panelMaouItem.boardQuantity", item.q);
			this.button.onClick.RemoveAllListeners();
			this.button.onClick.AddListener(delegate
			{
				// Stopping running coroutines restarts the press animation on repeated clicks.
				base.StopAllCoroutines();
				base.StartCoroutine(this.Anim());
				EldeVio.House.Item.UniqKey k = item.k;
				// The nested checks form one dispatch on the key. Keys not listed take no action
				// of their own and go on to the battle item check below.
				if (k != EldeVio.House.Item.UniqKey.EndlessTickets)
				{
					if (k != EldeVio.House.Item.UniqKey.StaminaRefill)
					{
						if (k != EldeVio.House.Item.UniqKey.TenantLevelUp)
						{
							switch (k)
							{
							case EldeVio.House.Item.UniqKey.GachaTicket:
								GachaPlateSpecial.UseGacha(EldeVio.House.Gacha.Type.GahcaTicket, 1, this.onUsedCallback);
								break;
							case EldeVio.House.Item.UniqKey.AVATAR_DIRECTOR:
								GachaPlateSpecial.UseGacha(EldeVio.House.Gacha.Type.GACHA_PICKUP2, 1, this.onUsedCallback);
								break;
							}
						}
						else
						{
							PopupCancelOK.YesNo(LocalManager.GetText("gui.ItemPanelPopup.LevelUpPotion"), delegate(bool isYes)
							{
								if (isYes)
								{
									// Every owned tenant's unit id is offered as a candidate. Only
									// the first selected unit is levelled, and onUsedCallback runs
									// only when UseItemLevelupTenant reports true.
									EldeVio.House.Tenant[] allTenants = House.UserDataTenants.GetAllTenants();
									string[] array = new string[allTenants.Length];
									for (int i = 0; i < allTenants.Length; i++)
									{
										array[i] = allTenants[i].ally.unit.id;
									}
									PopupMonsterSelect.Show(PopupMonsterSelect.MODE.BaseMonsterSelect, array, new string[0], delegate(string[] selectd)
									{
										if (selectd != null && selectd.Length > 0)
										{
											House.UserDataItem.UseItemLevelupTenant(selectd[0], delegate(bool result)
											{
												if (result)
												{
													this.onUsedCallback.Invoke();
												}
											});
										}
									});
								}
							});
						}
					}
					else
					{
						PopupStaminaRefill.ShowPopup();
					}
				}
				else
				{
					PopupCancelOK.YesNo(LocalManager.GetText("gui.ItemPanelPopup.SurvivalTicket"), delegate(bool isYes)
					{
						if (isYes)
						{
							Window.WindowShow(WindowID.SpecialBattleView);
						}
					});
				}
				// This runs after every branch, so a battle item that also matches a key above
				// gets both flows.
				if (DataBase.Item.GetItem(item.k).type == EldeVio.House.ItemMaster.Type.Battle)
				{
					PopupOK.Show(string.Empty, LocalManager.GetText("gui.ItemPanelPopup.BattleItem"), delegate
					{
					});
				}
			});
		}

		/// <summary>
		/// Scales from 1 down to 0.9 over 0.08 s and back to 1 by 0.16 s, driven by
		/// TimeManagerUnscaled's delta. For example, the scale is 0.95 both at 0.04 s and at 0.12
		/// s.
		/// </summary>
		private IEnumerator Anim()
		{
			float time = 0f;
			float scale = 0f;
			while (time < 0.16f)
			{
				time += TimeManagerUnscaled.UnScaledDeltaTime;
				if (time < 0.08f)
				{
					scale = 1f - 0.1f * time / 0.08f;
				}
				else
				{
					scale = 0.9f + 0.1f * (time - 0.08f) / 0.08f;
				}
				this.selfTransform.localScale = new Vector3(scale, scale, 1f);
				yield return null;
			}
			// The last step can pass 0.16 s, so the scale is reset to exactly 1.
			this.selfTransform.localScale = new Vector3(1f, 1f, 1f);
			yield break;
		}
	}
}
