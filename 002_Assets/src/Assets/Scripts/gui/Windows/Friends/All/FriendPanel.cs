/*
 * Shows one friend as a clickable row. SetData writes the name, leader level and icon, stores the
 * selection callback that the Button click forwards to, and wires the remove button. Select tints
 * the row to mark it as chosen.
 */
using System;
using BriteVel;
using UnityEngine;
using UnityEngine.UI;
using EldeVio.House;
using EldeVio.Request;

namespace MaisonGUI
{
    [RequireComponent(typeof(Button))]
    public class FriendPanel : MonoCached
    {
        [SerializeField]
        Text m_FriendName;

        [SerializeField]
        Text m_MonsterLevel;

        [SerializeField]
        Image m_MonsterImage;

        [SerializeField]
        ManageFriendButton m_RemoveFriend;

        Action callback;

        protected override void Awake()
        {
            base.Awake();
            GetComponent<Button>().onClick.AddListener(ButtonCallback);
        }

        /// <summary>
        /// The owning list reuses rows on every refresh, so each call overwrites the stored
        /// callback and the texts.
        /// </summary>
        public void SetData(FriendData friend, Action callbackSelection, Action callbackStatusChanged)
        {
            callback = callbackSelection;
            m_FriendName.text = friend.userName;
            m_MonsterLevel.text = friend.leaderMonster.lvl.ToString();

            // The icon is looked up by the ally unit id only when the leader has an id; otherwise
            // the image keeps what it showed before.
            if (friend.leaderMonster.id != null)
            {
                m_MonsterImage.material = House.ImageManagerUnit.GetIconInstance(friend.leaderMonster.ally.unit.id).material;
                m_MonsterImage.sprite = House.ImageManagerUnit.GetIconInstance(friend.leaderMonster.ally.unit.id).sprite;
            }

            // The lambda captures friend and callbackStatusChanged, so a later click on remove
            // acts on the friend given in this call.
            m_RemoveFriend.Subscribe(() => { new ManageFriends(friend.userId, false, callbackStatusChanged); });
        }

        public void Select(bool value)
        {
            if (value)
            {
                // Selected rows get a light green tint and unselected ones plain white; both keep
                // alpha 0.75.
                GetComponent<Button>().image.color = new Color(0.64f, 0.98f, 0.64f, 0.75f);
            }
            else
            {
                GetComponent<Button>().image.color = new Color(1, 1, 1, 0.75f);
            }
        }

        void ButtonCallback()
        {
            if (callback != null)
            {
                callback();
            }
        }

    }
}
