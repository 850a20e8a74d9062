/*
 * Shows a tenant's stats, a room label and a smaller TenantButton frame limited to element, type
 * and rarity, which Awake creates and places under monsterFramePosition.
 */
using UnityEngine;
using EldeVio.House;
using UnityEngine.UI;
using System;

namespace MaisonGUI {

    public class TenantButtonDetailed : TenantButtonBase {

        [SerializeField]
        private RectTransform monsterFramePosition;
        [SerializeField]
        private TenantDetailInfo detailInfo;
        [SerializeField]
        private Text roomNumberLabel;
        [SerializeField, HideInInspector]
        private TenantButton monsterFrame;


        protected override void Awake() {
            base.Awake();
            if (monsterFrame == null) {
                monsterFrame = TenantButton.Build(
                    TenantButton.Info.Element | TenantButton.Info.Type | TenantButton.Info.Rarety
                );
                // The Button is removed so the inner frame takes no clicks, and the frame is
                // reparented without keeping its world position.
                GameObject.Destroy(monsterFrame.GetComponent<Button>());

                monsterFrame.transform.SetParent(monsterFramePosition, false);
                monsterFrame.transform.localPosition = default(Vector3);
            }
        }

        public override void SetTenant(Int32 index, Tenant tenant, Int32 roomIndex) {
            base.SetTenant(index, tenant, roomIndex);
            
            detailInfo.SetData(tenant);
            // Built from the slot index, so index 3 shows 104.
            roomNumberLabel.text = (101 + index).ToString();

            monsterFrame.SetTenant(index, tenant, roomIndex);
        }
    }
}
