/*
 * Base for tenant buttons: it keeps the slot index set by SetTenant and reports it to click
 * listeners, or removes the Button when the button is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BriteVel;

namespace MaisonGUI {

    public class TenantButtonBase : MonoCached {
        Int32 index;
        Boolean isBtnActive = true;

        public void AddButtonListener(Action<Int32> callback) {
            var btn = GetComponent<Button>();
            if (btn != null) {
                if (isBtnActive) {
                    // The lambda reads the index field at click time, so a later SetTenant changes
                    // the index it reports.
                    btn.onClick.AddListener(() => callback(index));
                } else {
                    Destroy(btn);
                }
            }
        }

        public virtual void SetTenant(Int32 index, EldeVio.House.Tenant tenant, Int32 roomNumber) {
            this.index = index;
        }

        public void ButtonState(Boolean isActive) {
            var btn = GetComponent<Button>();
            if (btn && !isActive) {
                Destroy(btn);
            }
            isBtnActive = isActive;
        }
    }
}
