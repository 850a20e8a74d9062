/*
 * Fills seven stat labels from an ally, a furniture bonus or raw values, and shows NONE_VALUE for
 * an empty unit, a zero bonus or a zero stat. values, prevLabelTex and labels share one index
 * order fixed in Awake, and Reset must run before any SetData because it allocates the arrays.
 */
using System;
using BriteVel;
using EldeVio;
using EldeVio.Battle;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI {
    
	public class TenantDetailInfo : MonoCached {

		[SerializeField]
		private String NONE_VALUE = "---";
		[SerializeField]
		private String BEGIN_VALUE = string.Empty;
		[SerializeField]
		private String END_VALUE = string.Empty;

		[SerializeField]
		private Text hp;
		[SerializeField]
		private Text strength;
		[SerializeField]
		private Text defence;
		[SerializeField]
		private Text range;
		[SerializeField]
		private Text moveSpeed;
		[SerializeField]
		private Text attackSpeed;
		[SerializeField]
		private Text recovery;
		
		protected Text[] labels;
		protected string[] prevLabelTex;
		protected float[] values;

		[SerializeField]
		private Boolean addSignFlag;

		protected override void Awake() {
			base.Awake();
			
			// This order sets the indexes SetData writes: 0 health, 1 strength, 2 defence, 3
			// attack speed, 4 range, 5 move speed, 6 recovery.
			labels = new[] { hp, strength, defence, attackSpeed, range, moveSpeed, recovery };
			Reset();
		}
		
		public virtual void Reset() {
			values = new float[labels.Length];
			prevLabelTex = new string[labels.Length];
			Clear();
		}


		public virtual void Clear() {
			SetData(new Tenant());
		}

		public void SetData(Tenant tenant) {
			SetData(tenant.ally);
		}

		public void SetData(Ally ally) {
			Unit unit = ally.unit;
			if (unit.id != null) {
				SetData(
					unit.d.h, unit.d.s, unit.a.p,
					unit.p.rA, unit.p.sW, unit.p.tA, ally.tR);
			} else {
				SetNone();
			}
		}

		public virtual void SetData(FurnitureBonus furnitureBonus) {
			// The bonus is shown only when the absolute sum of its seven fields exceeds
			// Single.Epsilon.
			if (Mathf.Abs(
				furnitureBonus.a.p +
				furnitureBonus.d.h +
				furnitureBonus.d.s +
				furnitureBonus.p.rA +
				furnitureBonus.p.sW +
				furnitureBonus.p.tA +
				furnitureBonus.tR) > Single.Epsilon) {
				SetData(
					furnitureBonus.d.h, furnitureBonus.d.s, furnitureBonus.a.p,
					furnitureBonus.p.rA, furnitureBonus.p.sW, furnitureBonus.p.tA, furnitureBonus.tR);
			} else {
				SetNone();
			}
		}
		
		public virtual void SetData(float health, float shield, float attackStrength, float attackRange, float movementSpeed, float atkSpeed, float recoveryTime) {
			values[0] = health;
			values[1] = attackStrength;
			values[2] = shield;
			// The last four stats are scaled by 100 before rounding, so an attack speed of 1.25 is
			// shown as 125.
			values[3] = atkSpeed * 100f;
			values[4] = attackRange * 100f;
			values[5] = movementSpeed * 100f;
			values[6] = recoveryTime * 100f;

			var labelTextures = new String[values.Length];
			for (int i = 0, len = values.Length; i < len; ++i) {
				var val = values[i];
				// Single.Epsilon is the smallest positive float, so only an exact zero shows
				// NONE_VALUE; a value such as -0.3 rounds to 0 and, with addSignFlag, shows +0.
				// Nonzero entries of values are stored rounded.
				if (Mathf.Abs(val) < Single.Epsilon) {
					labelTextures[i] = NONE_VALUE;
				} else {
					var valInt = Mathf.RoundToInt(val);
					values[i] = valInt;
					labelTextures[i] =
						 BEGIN_VALUE
						 + (valInt >= 0 && addSignFlag ? "+" : string.Empty )
					     + values[i].ToString()
					     + END_VALUE;
				}
			}

			for (int i = 0, len = labels.Length; i < len; ++i) {
				UpdateLabel(i, labelTextures[i]);
			}
		}

		public virtual void SetNone() {
			for (int i = 0, len = labels.Length; i < len; ++i) {
				UpdateLabel(i, NONE_VALUE);
			}
		}

		void UpdateLabel(int index, String text) {
			// Skips assigning unchanged text; the cache starts null after Reset, so the first
			// update always writes.
			if (prevLabelTex[index] != text) {
				labels[index].text = text;
				prevLabelTex[index] = text;
			}
		}
	}
}
