/*
 * Lists the user's confirmed friends as a column of FriendPanel rows and shows details of the
 * selected friend's leader monster. Refresh runs on Show, on FromStack, when the house init event
 * fires, and when a row reports a status change. It filters House.UserDataFriends by isFriend,
 * grows or shrinks the row pool to match, rebinds each row and selects the first. The init event
 * adds the serialized m_FriendPanel template to the pool, so the template serves as the first row
 * and further rows are cloned from it.
 */
using System.Collections.Generic;
using BriteVel;
using UnityEngine;
using EldeVio.House;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class FriendWindow : Panel, ISubscriberDataOnly<bool>
    {
        [SerializeField]
        FriendPanel m_FriendPanel;

        [SerializeField]
        TenantDetailInfo m_LeaderData;

        [SerializeField]
        FriendLeaderData m_Leader;

        [SerializeField]
        RectTransform m_TenantBtnPoint;

        [SerializeField, HideInInspector]
        TenantButton m_TenantBtn;

        [SerializeField]
        Text m_NoFriends;

        /// <summary>
        /// Rows are reused across refreshes; after a non-empty Refresh, the count equals the number
        /// of friends.
        /// </summary>
        List<FriendPanel> m_FriendPanelList = new List<FriendPanel>();

        void ISubscriberDataOnly<bool>.Event(bool eventData)
        {
            // The template becomes pool entry 0. Shrinking never removes it, because that branch
            // runs only when at least one friend remains.
            m_FriendPanelList.Add(m_FriendPanel);
            Refresh();
        }

        protected override void Awake()
        {
            base.Awake();
            House.InitHouse.Subscribe(this);
        }

        public override void Show()
        {
            base.Show();
            Refresh();
        }

        public override void FromStack()
        {
            base.FromStack();
            Refresh();
        }

        public void Refresh()
        {
            var m_friendsList = new List<FriendData>();

            // The tenant button is built once and kept in a hidden serialized field. SetParent
            // with false keeps its local values, so scale and position are then reset to fit the
            // anchor.
            if (m_TenantBtn == null)
            {
                m_TenantBtn = TenantButton.Build(TenantButton.Info.Element | TenantButton.Info.SummonPoints | TenantButton.Info.Type | TenantButton.Info.Rarety);
                m_TenantBtn.selfTransform.SetParent(m_TenantBtnPoint, false);
                m_TenantBtn.selfTransform.localScale = Vector3.one;
                m_TenantBtn.selfTransform.localPosition = Vector3.zero;
            }

            for (int i = 0; i < House.UserDataFriends.friends.Length; i++)
            {
                if (House.UserDataFriends.friends[i].isFriend)
                {
                    m_friendsList.Add(House.UserDataFriends.friends[i]);
                }
            }

            if (m_friendsList.Count > 0)
            {
                ActivateAll(true);
                m_NoFriends.gameObject.SetActive(false);
                m_LeaderData.gameObject.SetActive(true);

                #region FriendList Update
                // Example: with 5 rows and 3 friends, rows 3 and 4 are destroyed, then
                // RemoveRange(3, 2) drops them from the pool.
                if (m_friendsList.Count < m_FriendPanelList.Count)
                {
                    //destroy the ones not needed
                    for (int iList = m_friendsList.Count, iTotal = m_FriendPanelList.Count; iList < iTotal; iList++)
                    {
                        Destroy(m_FriendPanelList[iList].gameObject);
                    }

                    m_FriendPanelList.RemoveRange(m_friendsList.Count, m_FriendPanelList.Count - m_friendsList.Count);
                }
                else if (m_friendsList.Count > m_FriendPanelList.Count)
                {
                    // Clones copy the template's parent and scale so they line up with it. They
                    // are switched on because ActivateAll(false) may have turned the template off.
                    var parentTransform = m_FriendPanel.transform.parent;
                    var localScale = m_FriendPanel.transform.localScale;

                    //add missing ones
                    for (int i = m_FriendPanelList.Count; i < m_friendsList.Count; i++)
                    {
                        FriendPanel newUnit = Instantiate(m_FriendPanel);
                        newUnit.SetParent(parentTransform);
                        newUnit.selfTransform.localScale = localScale;
                        newUnit.gameObject.SetActive(true);
                        m_FriendPanelList.Add(newUnit);
                    }
                }
                #endregion

                for (int i = 0; i < m_FriendPanelList.Count; i++)
                {
                    // Copy of i for the lambda: a C# for-loop variable is shared by all
                    // iterations, so capturing i directly would give every row the final count.
                    int index =i ;
                    // Selecting a row clears all tints, fills the detail views and tenant button
                    // from that friend's leader, then tints the row. m_friendsList is captured, so
                    // these actions keep using this refresh's snapshot.
                    System.Action action = () =>
                            {
                                DeSelectAllButtons();
                                m_LeaderData.SetData(m_friendsList[index].leaderMonster);
                                m_TenantBtn.SetTenant(-1, m_friendsList[index].leaderMonster, -1);
                                m_Leader.SetData(m_friendsList[index]);
                                m_FriendPanelList[index].Select(true);
                            };
                    // Refresh is passed as the status-changed callback, so removing a friend
                    // rebuilds the list.
                    m_FriendPanelList[i].SetData(m_friendsList[i], action, Refresh);

                    // The first friend is selected at once, so the detail views are filled
                    // whenever friends exist.
                    if (i == 0)
                        action();
                }
            }
            else
            {
                // With no friends, the message is shown and every pooled row is hidden but kept
                // for reuse.
                m_NoFriends.gameObject.SetActive(true);
                m_LeaderData.gameObject.SetActive(false);
                ActivateAll(false);
            }
        }

        void DeSelectAllButtons()
        {
            for (int i = 0, iLen = m_FriendPanelList.Count; i < iLen; i++)
            {
                m_FriendPanelList[i].Select(false);
            }
        }

        void ActivateAll(bool value)
        {
            for (int i = 0, iLen = m_FriendPanelList.Count; i < iLen; i++)
            {
                m_FriendPanelList[i].gameObject.SetActive(value);
            }
        }
    }
}
