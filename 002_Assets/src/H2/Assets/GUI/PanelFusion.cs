/*
 * Lets the player pick a base tenant and material tenants through selection popups. After each
 * pick, UpdateInfo rebuilds the preview: element, before-info, experience gained, the resulting
 * level bar and the gold price. Confirming checks gold, asks yes or no, sends the fusion request,
 * opens the fusion scene on success and resets either way. Every Show starts from an empty
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

namespace MaisonGUI
{
	public class PanelFusion
		: Panel
	{
		[SerializeField]
		private ConfirmButton OKButton;

		[SerializeField]
		private ConfirmButton ClearButton;

		[SerializeField]
		private LevelProgressBar btnLevelProgress;

		[SerializeField]
		private FusionTenantButton baseTenantButton;

		[SerializeField]
		private ElementColor elementColor;

		[SerializeField]
		private FusionTenantButton[] materialTenantButton;

		[SerializeField]
		private Text MonsterNameText;

		[SerializeField]
		private TenantDetailInfo beforeMonsterInfo;

		[SerializeField]
		private TenantDetailInfoColored afterMonsterInfo;

		[SerializeField]
		private Text moneyText;

		[SerializeField]
		private Text priceText;

		[SerializeField]
		private Text labelGainExp;

		/// <summary>
		/// A null value means no base tenant is chosen.
		/// </summary>
		private string baseTenantID;
		/// <summary>
		/// Its slots run parallel to materialTenantButton, and a null slot is an empty material
		/// slot.
		/// </summary>
		private string[] materialTenantID;
		/// <summary>
		/// Recomputed by every UpdateInfo call and read when confirming.
		/// </summary>
		private int priceInt;

		protected override void Awake ()
		{
			base.Awake ();

			baseTenantButton.Subscribe ( () => {

				var maxLevelTenantIds = House.UserDataTenants.GetMaxLevelTenantIds();
				// Max-level tenants and the current materials are excluded from base selection.
				// This relies on Reset, run by Show, having created materialTenantID.
				var noSelectTenantIds = new string[maxLevelTenantIds.Length+materialTenantID.Length];
				maxLevelTenantIds.CopyTo ( noSelectTenantIds , 0 );
				materialTenantID.CopyTo(noSelectTenantIds,maxLevelTenantIds.Length);

				PopupMonsterSelect.Show(PopupMonsterSelect.MODE.BaseMonsterSelect,new string[]{baseTenantID},noSelectTenantIds,BaseMonsterSelectCallBack);
			});

			for (int i = 0; i < materialTenantButton.Length; i++) {

				materialTenantButton[i].Subscribe( () => {

					var allTenantIds = House.UserDataRoom.GetAllRoomTenantIds();
					// Every room tenant plus the current base is excluded from material selection.
					var noSelectTenantIds = new string[allTenantIds.Length+1];
					allTenantIds.CopyTo ( noSelectTenantIds , 0 );
					noSelectTenantIds [noSelectTenantIds.Length - 1] = baseTenantID;

					// The current materials are passed as the preselection, and the callback
					// replaces the whole array.
					PopupMonsterSelect.Show(PopupMonsterSelect.MODE.MaterialMonsterSelect,materialTenantID,noSelectTenantIds, MaterialMonsterSelectCallBack);
				});
			}

			OKButton.Subscribe (OnConfirmButtonClick);
			ClearButton.Subscribe (Reset);
		}

		public override void Show ()
		{
			base.Show ();

			// Reset runs after base.Show, so the panel always opens empty.
			Reset ();
		}

		private void OnConfirmButtonClick()
		{
			if (this.baseTenantID != null)
			{
				var fusionIds = new List<string> ();
				fusionIds.Add ( this.baseTenantID );
				for ( int i = 0 ; i < materialTenantID.Length ; ++i )
				{
					if ( materialTenantID [ i ] != null )
					{
						fusionIds.Add ( materialTenantID [ i ] );
					}
				}
				var tenantFrom = House.UserDataTenants.GetTenantById ( this.baseTenantID );

				// At least one material besides the base is required.
				if (fusionIds.Count > 1)
				{
					if (House.UserDataResources.IsEnougth (EldeVio.House.UserResourceType.Gold, priceInt))
					{
						PopupCancelOK.YesNo (BriteVel.LocalManager.GetText ("code.Popup.fusionConfirm"),
						(isOK)=>
						{
							if (isOK)
							{
								House.RequestFusion.SendRequest (fusionIds.ToArray (), (isOk, tenant) => {

									if (isOk) {
										// Unlike fusionIds, this array keeps null slots at their
										// positions. tenantFrom was read before the request, so it
										// holds the base tenant's pre-fusion state.
										var ids = new string[materialTenantID.Length+1];
										ids[0] = this.baseTenantID;
										for ( int i = 0 ; i < materialTenantID.Length ; ++i )
										{
											ids[i+1] = materialTenantID[i];
										}
										House.HouseSceneFusion.Show(ids,tenantFrom,tenant);
									}

									// Reset runs whether or not the request succeeded.
									Reset();
								});
							}
						});
					}
					else
					{
						PopupOK.Show (string.Empty, BriteVel.LocalManager.GetText ("code.popup.neGold"));
					}
				}
			}
		}

		private void Reset()
		{
			baseTenantID = null;
			materialTenantID = new string[materialTenantButton.Length];
			UpdateInfo();
		}

		private void UpdateInfo()
		{
			if ( materialTenantID == null )
			{
				return;
			}

			int gainExp = 0;
			int nAfterExp = 0;
			var levelInterval = new DataBase.TenantLevel.Interval ( -1 , 0 , 0 );
			var strPrice = "---";
			priceInt = 0;

			EldeVio.Battle.Property.Element element = EldeVio.Battle.Property.Element.None;

			// A placeholder is used when there is no base, so later reads of its fields do not hit
			// null.
			var baseTenant = new EldeVio.House.Tenant ();
			if ( this.baseTenantID != null )
			{
				baseTenant = House.UserDataTenants.GetTenantById ( this.baseTenantID );
				element = baseTenant.ally.unit.e;

				elementColor.SetElement ( element );

				MonsterNameText.text = baseTenant.name;

				baseTenantButton.SetTenant ( baseTenant );
				baseTenantButton.Select ( false );

				btnLevelProgress.gameObject.SetActive ( true );
				beforeMonsterInfo.SetData ( baseTenant );
			}
			else
			{
				MonsterNameText.text = string.Empty;
				baseTenantButton.Clear ();
				baseTenantButton.Select ( true );

				elementColor.Clear ();
				btnLevelProgress.gameObject.SetActive ( false );
				beforeMonsterInfo.Clear ();
			}

			bool isSelectedMaterial = true;
			for ( int i = 0 ; i < materialTenantID.Length ; ++i )
			{
				if ( materialTenantID [ i ] != null )
				{
					var materialTenant = House.UserDataTenants.GetTenantById ( materialTenantID [ i ] );

					materialTenantButton [ i ].SetTenant ( materialTenant );
					materialTenantButton [ i ].Select ( false );

					if ( baseTenantID != null )
					{
						// Worked example: a material with 100 exp gives 200 if it is the same
						// tenant, 150 with the same element, and 100 otherwise; 75 exp times 1.5
						// is 112.5, which floors to 112.
						float bonus = 1.0f;
						if ( baseTenant.id == materialTenant.id )
						{
							bonus = 2.0f;
						}
						else if ( element == materialTenant.ally.unit.e )
						{
							bonus = 1.5f;
						}

						gainExp += Mathf.FloorToInt ( materialTenant.exp * bonus );

						int rare = 0;
						int.TryParse(materialTenant.ally.rare,out rare);
						// Worked example: rare "3" at level 5 adds 3*10*5 = 150. A non-numeric
						// rare parses to 0 and adds nothing. Cost and experience are only counted
						// once a base is chosen.
						priceInt += rare * 10 * materialTenant.lvl;
					}
				}
				else
				{
					materialTenantButton [ i ].Clear ();

					// Only the first empty slot gets the selection indicator, marking it as the
					// next to fill.
					if ( isSelectedMaterial )
					{
						isSelectedMaterial = false;
						materialTenantButton [ i ].Select ( true );
					}
					else
					{
						materialTenantButton [ i ].Select ( false );
					}
				}
			}

			if ( this.baseTenantID != null )
			{
				nAfterExp = baseTenant.exp + gainExp;

				levelInterval = DataBase.TenantLevel.GetIntervalByExp ( baseTenant.ally.rare , nAfterExp );
			}

			// OK needs a base and a filled slot 0, and Clear needs slot 0 filled, while the
			// confirm handler accepts a material in any slot.
			var isAllSelect = ( this.baseTenantID != null && materialTenantID [ 0 ] != null);
			this.OKButton.SetState ( isAllSelect );
			this.ClearButton.SetState ( materialTenantID [ 0 ] != null );

			SetGainExp ( gainExp );
			// The bar's current value is capped at the interval maximum. With no base, the
			// interval stays (-1, 0, 0) and the experience stays 0.
			this.btnLevelProgress.SetInfo ( new LevelProgressBar.Data ( levelInterval.level , levelInterval.min , Mathf.Min ( nAfterExp , levelInterval.max ) , levelInterval.max ) );

			this.moneyText.text = House.UserDataResources.GetResource ( EldeVio.House.UserResourceType.Gold ).ToString ();

			// A price of 0 is displayed as "---".
			if ( priceInt > 0 )
			{
				strPrice = priceInt.ToString();
			}

			priceText.text = strPrice;
		}

		public void BaseMonsterSelectCallBack(string[] monsterID)
		{
			for(int index = 0 ; index < monsterID.Length ; ++index){
				Debug.Log(monsterID[index]);
			}

			// Only the first id is used, so the array must not be empty.
			this.baseTenantID = monsterID[0];
			this.UpdateInfo();
		}

		public void MaterialMonsterSelectCallBack(string[] monsterID)
		{
			for(int index = 0 ; index < monsterID.Length ; ++index){
				Debug.Log(monsterID[index]);
			}
			// The array is taken as it is, so its length decides how many slots UpdateInfo walks
			// and must not exceed the number of material buttons.
			this.materialTenantID = monsterID;
			this.UpdateInfo();
		}

		private void SetGainExp(int gainExp)
		{
			labelGainExp.text = gainExp.ToString ();
		}
	}
}
