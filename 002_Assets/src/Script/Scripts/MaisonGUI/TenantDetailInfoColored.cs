/*
 * Colors each stat label by comparing it with a base snapshot taken by SetBase or Reset: a value
 * above the base uses clrBigger, one below uses clrLess, and an equal one uses clrEqual. Recovery,
 * at index 6, is compared the other way round.
 */
using BriteVel;
using EldeVio;
using EldeVio.Battle;
using EldeVio.House;
using UnityEngine;

namespace MaisonGUI {
    public class TenantDetailInfoColored : TenantDetailInfo {

        [SerializeField]
        private Color clrBigger = new Color(0, 0.5f, 0, 1);
        [SerializeField]
        private Color clrEqual = Color.black;
        [SerializeField]
        private Color clrLess = new Color(0.5f, 0, 0, 1);

        /// <summary>
        /// Copy of values at the last SetBase or Reset, so comparisons use the rounded, scaled
        /// values; a base strength of 50 against 60 shows clrBigger, and a base recovery of 120
        /// against 100 also shows clrBigger.
        /// </summary>
        private float[] baseValueArray;

	    public override void Reset() {
		    base.Reset();
            UpdateBase();
        }

        public void SetBase(Ally ally) {
            // SetData colors the labels against the previous base before the snapshot is replaced.
            SetData(ally);
            UpdateBase();
        }

        public void SetBase(FurnitureBonus furnitureBonus) {
            base.SetData(furnitureBonus);
            UpdateBase();
        }

	    public void SetBase(float health, float shield, int attackStrength, float attackRange, float movementSpeed, float atkSpeed, float recoveryTime) {
		    base.SetData(health, shield, attackStrength, attackRange, movementSpeed, atkSpeed, recoveryTime);
            UpdateBase();
        }

		public override void SetData(float health, float shield, float attackStrength, float attackRange, float movementSpeed, float atkSpeed, float recoveryTime) {
			base.SetData(health, shield, attackStrength, attackRange, movementSpeed, atkSpeed, recoveryTime);

			for (int i = 0, len = labels.Length; i < len; ++i) {
				var val = values[i];
				var baseVal = baseValueArray[i];
				var clr = clrEqual;
				switch (i) {
					case 6:
						// recovery time is smaller, higher
						if (val > baseVal) {
							clr = clrLess;
						} else if (val < baseVal) {
							clr = clrBigger;
						}
					break;
					default:
						if (val > baseVal) {
							clr = clrBigger;
						} else if (val < baseVal) {
							clr = clrLess;
						}
					break;
				}
				labels[i].color = clr;
			}
		}

		void UpdateBase() {
			baseValueArray = (float[])values.Clone();
		}

		public override void SetNone() {
			// SetNone leaves values unchanged, so only the colors are reset here.
			base.SetNone();

			for (int i = 0, len = labels.Length; i < len; ++i) {
				labels[i].color = clrEqual;
			}
		}
	}
}
