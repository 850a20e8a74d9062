/*
 * Shows how much a tenant's stats change when it is fused into another. SetInfo fills the level
 * bar and detail panel with the source tenant and stores a Tenant holding target-minus-source
 * deltas. AnimCallback then animates the level bar toward that stored tenant, and each progress
 * step pushes scaled deltas to the detail panel. SetInfo must run before AnimCallback.
 */
using UnityEngine;
using EldeVio.House;
using BriteVel;
using MaisonGUI;

namespace House
{
	public class HouseSceneFusionInfo : MonoCached {
		[SerializeField] private HouseSceneFusionInfoLevel infoLevel;
		[SerializeField] private TenantDetailInfoDynamic statDynamic;

		/// <summary>
		/// Holds deltas rather than full stats. Id, name, level and exp come from the target, and
		/// ability and max level from the source.
		/// </summary>
		private EldeVio.House.Tenant tenantUgradeInfo;

		public void SetInfo(Tenant tenantFrom, Tenant tenantTo) {
			this.infoLevel.SetInitData(new LevelProgressBar.Data(
			    tenantFrom
            ));

			var aFrom = tenantFrom.ally;
			var aTo = tenantTo.ally;

			var uFrom = aFrom.unit;
			var uTo = aTo.unit;

			// Numeric stats are target minus source, so a tR going from 12 to 15 becomes 3. Ids,
			// type, e, rank and rare are copied from the target.
			var statChange = new EldeVio.Battle.Ally(
				aTo.tR - aFrom.tR,
				aTo.cost - aFrom.cost,
				new EldeVio.Battle.Unit(
					uTo.id,
					uTo.idS,
					uTo.idW,
					uTo.t,
					new EldeVio.Battle.Unit.Performance(
						uTo.p.tA - uFrom.p.tA,
						uTo.p.sW - uFrom.p.sW,
						uTo.p.rA - uFrom.p.rA
					),
					new EldeVio.Battle.Property.Attack(uTo.a.p - uFrom.a.p),
					new EldeVio.Battle.Property.Defense(uTo.d.h - uFrom.d.h,  uTo.d.s - uFrom.d.s),
					uTo.e,
					uTo.rank
				),
				aTo.rare
            );

			this.tenantUgradeInfo = new Tenant(
				tenantTo.id,
				tenantTo.name,
				statChange,
				tenantTo.lvl,
				tenantTo.exp,
				tenantTo.saleCost - tenantFrom.saleCost,
				tenantFrom.ability,
				tenantFrom.maxLevel
            );

			this.statDynamic.SetData(tenantFrom);
		}

		public void AnimCallback() {
			this.infoLevel.UpdateTo(
				new LevelProgressBar.Data(
					tenantUgradeInfo
                ),
				LevelUpCallback
            );
        }

		private void LevelUpCallback(float progress) {
			var aTo = tenantUgradeInfo.ally;
			var uTo = tenantUgradeInfo.ally.unit;

			// Cost and attack are rounded to whole numbers. A cost delta of 7 at progress 0.5
			// shows as 4.
			var visibleStat = new EldeVio.Battle.Ally(
				aTo.tR * progress,
				Mathf.RoundToInt(aTo.cost * progress),
				new EldeVio.Battle.Unit(
					uTo.id,
					uTo.idS,
					uTo.idW,
					uTo.t,
					new EldeVio.Battle.Unit.Performance(
						uTo.p.tA * progress,
						uTo.p.sW * progress,
						uTo.p.rA * progress
					),
					new EldeVio.Battle.Property.Attack((float)Mathf.RoundToInt(uTo.a.p * progress)),
					new EldeVio.Battle.Property.Defense(uTo.d.h * progress,  uTo.d.s * progress),
					uTo.e,
					uTo.rank
				),
				aTo.rare
            );

			this.statDynamic.SetDynamicData(visibleStat);
		}
    }
}
