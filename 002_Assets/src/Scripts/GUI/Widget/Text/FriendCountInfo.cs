/*
 * Keeps a label showing the friend count out of the allowed maximum, rewritten on each friend-data
 * event. The digit separator in the localized text is replaced by a value such as 12/50. It
 * subscribes in Start and unsubscribes in OnDestroy.
 */
namespace MaisonGUI
{
	using UnityEngine;
	using UnityEngine.UI;

	using BriteVel;
	using Common;
	using House;

	public class FriendCountInfo : MonoBehaviour , ISubscriberDataOnly<UserDataFriends.FriendDataEvent> 
	{
		[SerializeField] private Text friendCountInfo;

		void ISubscriberDataOnly<UserDataFriends.FriendDataEvent>.Event(UserDataFriends.FriendDataEvent eventData)
		{		
			string text = LocalManager.GetText("code.windowFriends.friendsCountInfo");
			friendCountInfo.text = text.Replace(LocalManager.SeparatorDigit.ToString(), string.Format("{0}/{1}", eventData.friends, UserDataFriends.MaxFriendsPossible));
		} 

		void Start()
		{
			UserDataFriends.Subscribe(this);
		}

		void OnDestroy()
		{
			UserDataFriends.UnSubscribe(this);
		}
	}
}
