/*
 * Renders a unit's card image with a palette material that each instance builds in Awake and
 * destroys in OnDestroy. SetUnit releases any previous sprite, builds a new one through
 * ImageManagerUnitCard, then hands it to the subclass through UpdateSprite.
 */
using UnityEngine;
using BriteVel;
using EldeVio.Battle;
using static MaterialPool;

namespace House {

    public abstract class TenantCard : MonoCached {

        protected Sprite tenantSprite;
        protected MatWrapperPaletteSprite unitCardMaterial;

        private string unitSkinId;

        protected override void Awake() {
            base.Awake();
            unitCardMaterial = ImageManagerUnitCard.BuildUnitImageMaterial();
        }

        public void SetUnit(Unit unit, Vector2 pivot) {
            if (tenantSprite != null) {
                unitCardMaterial.CleanMaterial();
                ImageManagerUnitCard.CleanUnitImageMaterial(unitCardMaterial, tenantSprite.name);
                DestroyImmediate(tenantSprite);
            }
            
            // The sprite is built twice: first with a zero pivot to measure its vertex extent,
            // then again with the requested pivot given as a ratio of bounds.max. For vertices
            // spanning x -1..1 and y 0..4 with pivot (0.5, 0.5), posPivot is (0, 2) and the ratio
            // is (0, 0.5).
            tenantSprite = ImageManagerUnitCard.SetTenantCard(unitCardMaterial, unit, Vector2.zero);

            var points = tenantSprite.vertices;
            var min = new Vector2(float.MaxValue, float.MaxValue);
            var max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0, len = points.Length; i < len; ++i) {
                var pos = points[i];
                min = Vector2.Min(min, pos);
                max = Vector2.Max(max, pos);
            }
            var size = max - min;
            var posPivot = min + new Vector2(size.x*pivot.x, size.y*pivot.y);
            var bounds = tenantSprite.bounds.max;
            var posRatio = new Vector2(posPivot.x/bounds.x, posPivot.y/bounds.y);

            DestroyImmediate(tenantSprite);
            tenantSprite = ImageManagerUnitCard.SetTenantCard(unitCardMaterial, unit, posRatio);
            unitSkinId = unit.idS;

            UpdateSprite();
        }

        protected abstract void UpdateSprite();

        void OnDestroy() {
            if (tenantSprite != null) {
                ImageManagerUnitCard.CleanUnitImageMaterial(unitCardMaterial, unitSkinId);
                DestroyImmediate(tenantSprite);
            }
            unitCardMaterial.Destroy();
        }
    }
}
