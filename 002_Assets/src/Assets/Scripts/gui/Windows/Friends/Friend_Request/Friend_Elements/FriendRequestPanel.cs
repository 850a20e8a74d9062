/*
 * Lists FriendData entries whose isFriend flag is false as FriendRequestScrollItem rows and shows
 * the selected entry's leader monster in the detail views. Refresh runs on Show, on FromStack,
 * when the house init event fires, and through the callback handed to each row. It resizes a pool
 * of rows to the filtered count, rebinds each row with its own selection action, and selects the
 * first. The serialized template row joins the pool through the init event and is the source for
 * every clone.
 */
using System.Collections.Generic;
using BriteVel;
using UnityEngine;
using System;
using EldeVio.House;
using UnityEngine.UI;
using EldeVio.Request;

namespace MaisonGUI
{
    public class FriendRequestPanel : Panel, ISubscriberDataOnly<bool>
    {
        [SerializeField]
        FriendRequestScrollItem m_FriendPanel;

        [SerializeField]
        TenantDetailInfo m_LeaderData;

        [SerializeField]
        FriendLeaderData m_Leader;

        [SerializeField]
        RectTransform m_TenantBtnPoint;

        [SerializeField, HideInInspector]
        TenantButton m_TenantBtn;

        [SerializeField]
        Text m_NoRequests;

        /// <summary>
        /// Row pool reused between refreshes; after a non-empty Refresh its length matches the
        /// number of entries shown.
        /// </summary>
        List<FriendRequestScrollItem> m_FriendPanelList = new List<FriendRequestScrollItem>();

        void ISubscriberDataOnly<bool>.Event(bool eventData)
        {
            // Adds the template as entry 0. The shrink step starts at the entry count, which is at
            // least one there, so the template is never destroyed.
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

        void Refresh()
        {
            // Built lazily once. Unlike the friends list, its flags omit Rarety. It is then
            // parented to the anchor with local values kept, and scale and position are reset.
            if (m_TenantBtn == null)
            {
                m_TenantBtn = TenantButton.Build(TenantButton.Info.Element | TenantButton.Info.SummonPoints | TenantButton.Info.Type);
                m_TenantBtn.selfTransform.SetParent(m_TenantBtnPoint, false);
                m_TenantBtn.selfTransform.localScale = Vector3.one;
                m_TenantBtn.selfTransform.localPosition = Vector3.zero;
            }

            // Entries not yet marked as friends are the ones shown here; confirmed friends are
            // left out.
            FriendData[] allFriends = House.UserDataFriends.friends;
            var m_friendsList = new List<FriendData>();

            for (var i = 0; i < allFriends.Length; i++)
            {
                if (!allFriends[i].isFriend)
                {
                    m_friendsList.Add(allFriends[i]);
                }
            }

            if (m_friendsList.Count > 0)
            {
                m_NoRequests.gameObject.SetActive(false);
                m_LeaderData.gameObject.SetActive(true);
                ActivateAll(true);

                #region friendlist update
                // Example: with 4 rows and 1 entry, rows 1 to 3 are destroyed and RemoveRange(1,
                // 3) trims the pool to the template alone.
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
                    // New rows take the template's parent and scale and are activated explicitly,
                    // since ActivateAll(false) can leave the template inactive.
                    var parentTransform = m_FriendPanel.transform.parent;
                    var localScale = m_FriendPanel.transform.localScale;

                    //add missing ones
                    for (int i = m_FriendPanelList.Count; i < m_friendsList.Count; i++)
                    {
                        FriendRequestScrollItem newUnit = Instantiate(m_FriendPanel);
                        newUnit.SetParent(parentTransform);
                        newUnit.selfTransform.localScale = localScale;
                        newUnit.gameObject.SetActive(true);
                        m_FriendPanelList.Add(newUnit);
                    }
                }
                #endregion

                for (int i = 0; i < m_FriendPanelList.Count; i++)
                {
                    // A per-iteration copy, because the for-loop variable is shared across
                    // iterations and a lambda capturing it would see only its last value.
                    int index = i;
                    // Clears every row's tint, shows this entry's leader in the detail info,
                    // tenant button and leader texts, then tints its own row. It indexes the local
                    // m_friendsList captured from this refresh.
                    Action action = () =>
                    {
                        DeSelectAllButtons();
                        m_LeaderData.SetData(m_friendsList[index].leaderMonster);
                        m_TenantBtn.SetTenant(-1, m_friendsList[index].leaderMonster, -1);
                        m_Leader.SetData(m_friendsList[index]);
                        m_FriendPanelList[index].Select(true);
                    };
                    // Refresh goes in as the third argument, so the row can trigger a rebuild of
                    // this panel.
                    m_FriendPanelList[i].SetData(m_friendsList[i], action, Refresh);

                    // Runs the first row's action immediately, so the details show the first entry
                    // without a click.
                    if (i == 0)
                    {
                        action();
                    }
                }
            }
            else
            {
                // No entries: the empty message is shown, the detail view hidden, and pooled rows
                // are deactivated rather than destroyed.
                m_NoRequests.gameObject.SetActive(true);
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
