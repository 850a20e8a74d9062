/*
 * Shows a tenant card through a SpriteRenderer: Awake gives it the material the base class built,
 * and each base SetUnit call ends by assigning the new sprite.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.UI;
using static MaterialPool;
using EldeVio.Battle;

namespace House {
    public class TenantCardSprite : TenantCard {

        [SerializeField]
        private SpriteRenderer spriteRenderer;

        protected override void Awake() {
            base.Awake();
            this.spriteRenderer.material = unitCardMaterial.material;
        }
             
        protected override void UpdateSprite() {
            spriteRenderer.sprite = tenantSprite;
        }
    }
}
