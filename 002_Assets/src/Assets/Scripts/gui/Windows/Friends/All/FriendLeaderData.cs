/*
 * Fills four serialized Text fields from a FriendData: the player's user name, plus the leader
 * monster's level, name and ability text.
 */
using BriteVel;
using UnityEngine;
using UnityEngine.UI;
using EldeVio.House;

namespace MaisonGUI
{
    public class FriendLeaderData : MonoBehaviour
    {
        [SerializeField]
        Text m_PlayerName;

        [SerializeField]
        Text m_LeaderLevel;

        [SerializeField]
        Text m_LeaderName;

        [SerializeField]
        Text m_LeaderDescription;

        public void SetData(FriendData friend)
        {
            m_PlayerName.text = friend.userName;
            // The level is numeric, so it is converted with ToString before display.
            m_LeaderLevel.text = friend.leaderMonster.lvl.ToString();
            m_LeaderDescription.text = friend.leaderMonster.ability;
            m_LeaderName.text = friend.leaderMonster.name;
        }
    }
}
