/*
 * Shows bonus labels on a tenant detail panel from a battle ally's values. Awake builds the
 * jumping-label array, whose order SetDynamicData's value array and popUps follow index by index.
 * A label animates only when its text changes from the cached labelValue. A label and its popup
 * are hidden when the value is not positive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using EldeVio.House;

namespace MaisonGUI {

    public class TenantDetailInfoDynamic : TenantDetailInfo {

        [SerializeField]
		private LabelJumping dHp;
		[SerializeField]
		private LabelJumping dStrength;
		[SerializeField]
		private LabelJumping dDefence;
		[SerializeField]
		private LabelJumping dRange;
		[SerializeField]
		private LabelJumping dMoveSpeed;
		[SerializeField]
		private LabelJumping dAttackSpeed;
		[SerializeField]
		private LabelJumping dRecovery;
        
		private LabelJumping[] labelsJump;
		private String[] labelValue;
        [SerializeField]
        GameObject[] popUps;

		protected override void Awake () {
			base.Awake();

			// This order, not the declaration order, decides which value each label shows, so it
			// must match valueArray in SetDynamicData.
			labelsJump = new[] {dHp,dStrength,dDefence,dAttackSpeed,dRange,dMoveSpeed,dRecovery};
			for(int i = 0,len = labelsJump.Length; i < len; ++i) {
				labelsJump[i].gameObject.SetActive(false);
			}

			// All entries start null, so the first positive value in each slot always triggers a
			// jump.
			labelValue = new string[labelsJump.Length];
		}

		public override void Clear() {
			base.Clear();

			SetData(new Tenant());
		}

		public void SetDynamicData(EldeVio.Battle.Ally ally) {
			var unit = ally.unit;

		    var valueArray = new[] {
                unit.d.h,
                unit.a.p,
                unit.d.s,
		        unit.p.tA*100,
		        unit.p.rA*100,
		        unit.p.sW*100,
		        ally.tR*100
            };

		    var labelTextures = new String[valueArray.Length];
		    for (int i = 0, len = valueArray.Length; i < len; ++i) {
		        // Zero or negative values leave the text null and hide that slot. The first six
		        // are rounded, e.g. 0.456*100 = 45.6 shows 46, while the last keeps decimals
		        // through "F".
		        if (valueArray[i] > Single.Epsilon) {
		            if (i < 6) {
		                labelTextures[i] = Mathf.RoundToInt(valueArray[i]).ToString();
		            } else {
		                labelTextures[i] = valueArray[i].ToString("F");
		            }
		        }
		    }
			
		    for (int i = 0, len = labels.Length; i < len; ++i) {
				var labelText = labelTextures[i];
		        if (labelText != null) {
                    if (labelValue[i] != labelText) {
						labelValue[i] = labelText;
                        labelsJump[i].gameObject.SetActive(true);
                        labelsJump[i].LabelJump("+" + labelText);
						popUps[i].gameObject.SetActive(true);
                    }
                    // if diff, label jumping
                } else {
                    // Clearing the cache makes the label jump again once its value turns positive.
                    labelValue[i] = null;
                    labelsJump[i].gameObject.SetActive(false);
					popUps[i].gameObject.SetActive(false);
                }
		    }
		}
	}
}
