/*
 * Lists the player's presents as rows in a scroll view and lets them be claimed one by one or all
 * at once. Show reads all presents. SetupData turns each one into a Present view model, resizes a
 * pool of rows cloned from a hidden template, and hands each row its Present and OnAccept.
 * m_UnreadMsgCount starts at the row count; each single claim lowers it and disables accept-all
 * when it drops below 1. Notifications are turned off after the setup.
 */
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;
using EldeVio.House;
using UnityEngine;
using System;

namespace MaisonGUI
{
    /// <summary>
    /// View data for one row: the id as text, a display name, the type, a description, a message
    /// and a sprite.
    /// </summary>
    public struct Present
    {
        public string id;
        public string name;
        public PresentData.PresentType t;
        public string description;
        public string message;
        public Sprite image;

        public Present(string id, string name, PresentData.PresentType type, string description, string message, Sprite image)
        {
            this.id = id;
            this.name = name;
            t = type;
            this.description = description;
            this.message = message;
            this.image = image;
        }
    }

    public class PopupMailbox : Popup, BriteVel.ISubscriberDataOnly<bool>
    {
        [SerializeField] MailBoxButton buttonClose;
		[SerializeField] MailBoxButton buttonAcceptAll;
		
        /// <summary>
        /// Template row, hidden in Awake and cloned for each extra row.
        /// </summary>
        [SerializeField] PresentItem m_PresentpScrollItem;
        [SerializeField] Text m_AllReadNotific;
        [SerializeField] ScrollRect m_ScrollRect;

        [SerializeField] Sprite m_SpriteDiamond;
        [SerializeField] Sprite m_SpriteFriendPts;
        [SerializeField] Sprite m_SpriteCoins;
        [SerializeField] Sprite m_SpriteTenant;

        /// <summary>
        /// Pool of live rows, kept between shows and resized to the present count.
        /// </summary>
        List<PresentItem> m_PresentScrollItemList = new List<PresentItem>();
        /// <summary>
        /// Present ids sorted by category: items and tickets, furniture, and resources including
        /// tenants. Each SetupData rebuilds them.
        /// </summary>
        List<string> m_ItemList = new List<string>();
        List<string> m_FurnitureList = new List<string>();
        List<string> m_ResourceList = new List<string>();
        List<string> m_TenantList = new List<string>();
        protected List<Present> m_presentList = new List<Present>();
        /// <summary>
        /// Rows not yet claimed one at a time; OnAccept counts this down.
        /// </summary>
        int m_UnreadMsgCount;

        void BriteVel.ISubscriberDataOnly<bool>.Event(bool eventData)
        {
        }

        public static void ShowMailWindow()
        {
            Enqueue(PopupID.MailBox);
        }

        protected override void Awake()
        {
            base.Awake();
            House.InitHouse.Subscribe(this);
            // Hides the template so that only cloned rows are visible.
            m_PresentpScrollItem.gameObject.SetActive(false);
        }

        protected override PopupID Key
        {
            get { return PopupID.MailBox; }
        }

        protected override void Show()
        {
            var allPresent = House.UserDataPresent.GetAllPresents();
            SetupData(allPresent);

            buttonClose.Subscribe(() =>
            {
                Close();
            });

            House.UserDataPresent.SetNortificationsOff();
        }

        private void OnAccept()
        {
            m_UnreadMsgCount--;
            // For example, with 3 rows, three single claims bring the count to 0 and accept-all is
            // disabled.
            if(m_UnreadMsgCount < 1)
            {
                buttonAcceptAll.Disable();
            }
        }

        private void OnAcceptAll()
        {
            // Runs when ClaimAllPresents completes; it disables every row's claim button, then
            // accept-all itself.
            for(int index = 0; index < m_PresentScrollItemList.Count; index++)
            {
                m_PresentScrollItemList[index].DisableClaimButton();
            }
            buttonAcceptAll.Disable();
        }

        private void SetupData(PresentData[] allPresent)
        {
            // New lists on each call, so ids from earlier shows do not remain.
            m_ItemList           = new List<string>();
            m_FurnitureList      = new List<string>();
            m_ResourceList       = new List<string>();
            m_TenantList         = new List<string>();
            m_presentList        = new List<Present>();
            // The all-read note is shown only when there are no presents.
            if (allPresent.Length > 0)
            {
                m_AllReadNotific.gameObject.SetActive(false);
            }
            else
            {
                m_AllReadNotific.gameObject.SetActive(true);
            }

            for (int index = 0; index < allPresent.Length; index++)
            {
                //データ元をプレゼントに移し変える
                var present = new Present();
                var item = allPresent[index];
                // Types not listed keep the default Present, which is still added, so each source
                // present gets exactly one row.
                switch (item.t)
                {
                    case PresentData.PresentType.Item:
                        m_ItemList.Add(item.id.ToString());
                        var itemdata = DataBase.Item.GetItem(item.typeId);
                        present = new Present(item.id.ToString(), itemdata.name, PresentData.PresentType.Item, itemdata.description, item.desc, DataBase.Item.GetSprite(itemdata.id));
                        break;
                    case PresentData.PresentType.EndlessTicket:
                    case PresentData.PresentType.SpecialGachTicket:
                        m_ItemList.Add(item.id.ToString());
                        // Both ticket types become Item rows that use a fixed item entry. The name
                        // puts the quantity in front, so a quantity of 3 gives "3" followed by the
                        // item name.
                        var ticketdata = DataBase.Item.GetItem(item.t == PresentData.PresentType.EndlessTicket ? Item.UniqKey.EndlessTickets : Item.UniqKey.GachaTicket);
                        present = new Present(item.id.ToString(), item.q + ticketdata.name, PresentData.PresentType.Item, ticketdata.description, item.desc, DataBase.Item.GetSprite(ticketdata.id));
                        break;
                    case PresentData.PresentType.Furniture:
                        m_FurnitureList.Add(item.id.ToString());
                        var furnituredata = DataBase.Furniture.GetFurniture(item.typeId);
						present = new Present(item.id.ToString(), furnituredata.name, PresentData.PresentType.Furniture, furnituredata.description, item.desc, House.ImageManagerFurniture.GetSprite(furnituredata.id));
                        break;
                    case PresentData.PresentType.Diamonds:
                        m_ResourceList.Add(item.id.ToString());
                        string jewel = BriteVel.LocalManager.GetText("code.itembox.diamond");
                        // Resource names put the quantity in front, so q of 100 gives "100"
                        // followed by the localized word; that word is also used as the
                        // description.
                        present = new Present(item.id.ToString(), item.q + jewel, PresentData.PresentType.Diamonds, jewel, item.desc, m_SpriteDiamond);
                        break;
                    case PresentData.PresentType.Coins:
                        m_ResourceList.Add(item.id.ToString());
                        string coins = BriteVel.LocalManager.GetText("code.itembox.coin");
                        present = new Present(item.id.ToString(), item.q + coins, PresentData.PresentType.Coins, coins, item.desc, m_SpriteCoins);
                        break;
                    case PresentData.PresentType.FriendPts:
                        m_ResourceList.Add(item.id.ToString());
                        string friendpts = BriteVel.LocalManager.GetText("code.itembox.friendPnt");
                        present = new Present(item.id.ToString(), item.q + friendpts, PresentData.PresentType.FriendPts, friendpts, item.desc, m_SpriteFriendPts);
                        break;
                    case PresentData.PresentType.Tenant:
                        m_ResourceList.Add(item.id.ToString());
                        string tenants = BriteVel.LocalManager.GetText("code.itembox.tenant");
                        present = new Present(item.id.ToString(), item.q + tenants, PresentData.PresentType.Tenant, tenants, item.desc, m_SpriteTenant);
                        break;
                }
                m_presentList.Add(present);
            }

            //プレゼント種類数を反映
            var parent = m_PresentpScrollItem.transform.parent;
            // New rows go under the template's parent and take its scale.
            var baseScale = m_PresentpScrollItem.transform.localScale;
            //多い時は余分なオブジェクトをへらす
            if (m_presentList.Count < m_PresentScrollItemList.Count)
            {
                //リストでいらない要素を減らす前に消しておく
                for (int index = m_presentList.Count; index < m_PresentScrollItemList.Count;index++)
                {
                    // Rows beyond the present count are destroyed first; for example, 5 rows for 3
                    // presents destroys the rows at indices 3 and 4.
                    GameObject.Destroy(m_PresentScrollItemList[index].gameObject);
                }
                // The same range is then cut from the list, so row indices still match
                // m_presentList.
                m_PresentScrollItemList.RemoveRange(m_presentList.Count, m_PresentScrollItemList.Count - m_presentList.Count);
            }
                //少ないときは増やす
            else if (m_presentList.Count > m_PresentScrollItemList.Count)
            {
                // Missing rows are cloned from the template and activated; for example, 2 rows for
                // 4 presents adds rows at indices 2 and 3.
                for (int index = m_PresentScrollItemList.Count; index < m_presentList.Count; index++)
                {
                    var instance = GameObject.Instantiate(m_PresentpScrollItem);
                    instance.gameObject.SetActive(true);
                    instance.SetParent(parent);
                    instance.selfTransform.localScale = baseScale;
                    m_PresentScrollItemList.Add(instance);
                }
            }

            for (int index = 0; index < m_presentList.Count; index++)
            {
                // Every row gets fresh data, so reused rows show the current presents.
                m_PresentScrollItemList[index].SetData(m_presentList[index], OnAccept);
            }

            // Counts all rows, which equals the present count after resizing.
            m_UnreadMsgCount = m_PresentScrollItemList.Count;			
			// Accept-all claims every present; on completion it disables each claim button and
			// accept-all itself.
			buttonAcceptAll.Subscribe (() =>
                {
                    House.UserDataPresent.ClaimAllPresents(()=> 
                        {
                            OnAcceptAll();
                        });
                });
			// With no presents, accept-all starts disabled.
			if (allPresent.Length < 1) 
            {
				buttonAcceptAll.Disable ();
			}
        }
    }
}
