/*
 * Fills the result card for a newly drawn tenant: the detail panel, name and level text, unit type
 * and element icons, rarity stars and ability text, all from the tenant passed to SetData.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class GachaResult : BriteVel.MonoCached
    {
        #region inspector

        [SerializeField] Text tenantName;

        [SerializeField] Text level;

        [System.Serializable]
        private class UnitType
        {
            [SerializeField] Sprite[] typeSprites;

            [SerializeField] UnityEngine.UI.Image typeImage;

            /// <summary>
            /// LongRange maps to sprite 1, Defender to 2 and every other type to 0, so typeSprites
            /// needs at least three entries.
            /// </summary>
            public void SetType(EldeVio.Battle.Unit.Type type)
            {
                var idx = 0;
                switch(type)
                {
                    case EldeVio.Battle.Unit.Type.LongRange : idx = 1; break;
                    case EldeVio.Battle.Unit.Type.Defender : idx = 2; break;
                }
                typeImage.sprite =typeSprites[ idx ];
            }
        }
        [SerializeField] UnitType unitType;

        [System.Serializable]
        private class UnitElement
        {
            [SerializeField] Sprite[] elementType;

            [SerializeField] UnityEngine.UI.Image elementImage;

            /// <summary>
            /// Wood uses sprite 1, Water sprite 2 and any other element sprite 0, so elementType
            /// needs at least three entries.
            /// </summary>
            public void SetType(EldeVio.Battle.Property.Element element)
            {
                var idx = 0;
                switch(element)
                {
                    case EldeVio.Battle.Property.Element.Wood : idx = 1; break;
                    case EldeVio.Battle.Property.Element.Water : idx = 2; break;
                }
                elementImage.sprite = elementType[ idx ];
            }
        }
        [SerializeField] UnitElement unitElement;

        [SerializeField] GameObject[] raretyStars;

        [SerializeField] TenantDetailInfo detailInfo;

        [SerializeField] Text abilityText;

        #endregion //inspector

        public void SetData(EldeVio.House.Tenant tenant)
        {
            detailInfo.SetData(tenant);

            tenantName.text = tenant.name;

            level.text = tenant.lvl.ToString();

            unitType.SetType(tenant.ally.unit.t);

            unitElement.SetType(tenant.ally.unit.e);

            var rareType = 0;
            // A rarity string that fails to parse leaves 0, which the decrement turns into -1, so
            // no star is lit. "3" becomes 2 and lights stars 0 to 2, so the number of stars shown
            // equals the rarity.
            int.TryParse(tenant.ally.rare, out rareType);
            rareType -- ;
            for (int i = 0, n = raretyStars.Length; i < n; ++i) {
                raretyStars[i].gameObject.SetActive(
                    i <= rareType
                );
            }

	        abilityText.text = tenant.ability;
	    }
    }
}
