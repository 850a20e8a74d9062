/*
 * Fills a shop entry's name, description and sale price texts from a Furniture item, and shows the
 * sprite that the furniture image manager returns for the item's id.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.UI;
using EldeVio.House;

namespace MaisonGUI
{
    public class ShopItemData : MonoBehaviour
    {
        [SerializeField]
        Text m_ItemName;

        [SerializeField]
        Text m_ItemDescription;

        [SerializeField]
        Text m_ItemSalePrice;

        [SerializeField]
        Image m_ItemImage;

        public void SetData(Furniture item)
        {
            m_ItemName.text = item.name;
            m_ItemDescription.text = item.description;
            m_ItemSalePrice.text = item.saleCost.ToString();
            m_ItemImage.sprite = House.ImageManagerFurniture.GetSprite(item.id);
        }
    }
}
