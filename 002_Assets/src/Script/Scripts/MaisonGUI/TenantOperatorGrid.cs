/*
 * Lays out TenantButtons in a grid that grows sideways. Each tenant array received through Event
 * resizes the layout's width to fit every tenant, plus one empty slot when emptyTenantEnable is
 * set, then clears all selections.
 */
using System;
using BriteVel;
using EldeVio.House;
using UnityEngine;

namespace MaisonGUI {
    public abstract class TenantOperatorGrid : TenantOperator<TenantButton, UnityEngine.UI.GridLayoutGroup>, ISubscriberDataOnly<Tenant[]> {

		private TenantButton monsterFrame;

		[SerializeField]
		public bool emptyTenantEnable = true;

		private float cellsInColumn = -1;
		private Vector2 minCellSpacing = new Vector2(40f, 40f);

		void ISubscriberDataOnly<Tenant[]>.Event(Tenant[] tenantsAll) {
            var cellWithSpace = layout.cellSize + layout.spacing;
       
            // Cells per column are computed once and cached: with a height of 1000 and 20 padding
            // at top and bottom, 960 remain; floor(960 / 275) is 3, and 3 cells plus 2 gaps of 40
            // take 905, which fits, so 3 stays.
            if (cellsInColumn < 0) {
                var bottom = layout.GetComponent<RectTransform>().rect.height - layout.padding.bottom - layout.padding.top;
                cellsInColumn = Mathf.Floor(bottom/layout.cellSize.y);
                if (bottom - (layout.cellSize.y*cellsInColumn + layout.spacing.y*(cellsInColumn - 1)) < 0) {
                    cellsInColumn--;
                }
            }

            // With 7 tenants plus the empty slot and 3 cells per column, 8 / 3 rounds up to 3, so
            // width is 3 × 315 = 945 before horizontal padding.
            var tenantsDir = (emptyTenantEnable ? 1 : 0) + tenantsAll.Length;
            var row = Mathf.CeilToInt(tenantsDir/cellsInColumn);
            var width = row*cellWithSpace.x;

			UpdateTenantIcon(tenantsAll);

			var baseRect = layout.GetComponent<RectTransform>();
			baseRect.sizeDelta = new Vector2(width + layout.padding.left + layout.padding.right, baseRect.sizeDelta.y);

            // リストが変更された場合チェックを外す
			DeselectAll();
		}

        protected override TenantButton tenantReferenceButton {
            get {
                if (monsterFrame == null) {
					monsterFrame = TenantButton.Build(
                    TenantButton.Info.Element |
                    TenantButton.Info.SummonPoints |
                    TenantButton.Info.Type |
                    TenantButton.Info.Level |
                    TenantButton.Info.Room |
                    TenantButton.Info.Rarety
                    );
                }
                return monsterFrame;
            }
        }

		protected override void Awake() {
			base.Awake();

			House.UserDataTenants.SubscribeToAllTenants(this);

			// A fixed cell size and spacing replace the inspector values; Event's column math
			// depends on them.
			layout.cellSize = new Vector2(275, 275);
            layout.spacing = minCellSpacing;
		}

		public virtual void DeselectAll() {
			for (int i = 0; i < tenantButtons.Length; ++i) {
				Select(i, false);
			}
		}

		/// <summary>
		/// A negative index is ignored, and IsSelect returns false for it; an index past the end
		/// throws.
		/// </summary>
		public void Select(Int32 index, Boolean value) {
			if (index >= 0) {
				tenantButtons[index].Select(value);
			}
		}

		public Boolean IsSelect(Int32 index) {
			if (index >= 0) {
				return tenantButtons[index].selected;
			}
			return false;
		}
		
		public UnityEngine.GameObject GetTenantButtonObject(Int32 index) {
			return tenantButtons[index].gameObject;
		}

		/// <summary>
		/// Matches on the button's unit id and returns the first match, or -1 when there is none.
		/// </summary>
		public Int32 GetTenantButtonIndex(String tenantID) {
			for (int i = 0; i < tenantButtons.Length; i++) {
				if (tenantButtons[i].tenantUnitId == tenantID) {
					return i;
				}
			}
			return -1;
		}
    }
}
