/*
 * Asks the player to accept a friend request, showing the sender's name and leader monster, and
 * reports the choice through a bool callback. The static Show answers false at once when the user
 * id is null, and otherwise queues the data. The instance Show fills the view and rebinds both
 * buttons for this request.
 */
using UnityEngine;
using House;
using EldeVio.House;
using UnityEngine.UI;

namespace MaisonGUI
{
    public class PopupFriendRequest : PopupGeneric<PopupFriendRequest.Data>
    {
        public struct Data
        {
            public FriendData friendData;
            public System.Action<bool> callback;
            public Data(FriendData friendData, System.Action<bool> callback)
            {
                this.friendData = friendData;
                this.callback = callback;
            }
        }

        [SerializeField] Text friendName;
        [SerializeField] RectTransform monsterFrameRoot;
        /// <summary>
        /// Built once in Awake with the listed info flags and parented under monsterFrameRoot; each
        /// Show reuses it.
        /// </summary>
        TenantButton tenantBtn;

        [SerializeField] Button btnOK;
        [SerializeField] Button btnCancel;

        protected override PopupID Key
        {
            get { return PopupID.FriendRequest; }
        }

        protected override void Show(Data data)
        {
            Tenant leaderMonster = data.friendData.leaderMonster;
            // Updates the unit image storage with the leader before the button displays it.
            ImageManagerUnit.UpdateStorage(new Tenant[] { leaderMonster });
            tenantBtn.SetTenant(0, leaderMonster, -1);
            friendName.text = data.friendData.userName;

            // Clears the listeners so that a reused popup does not fire the callbacks of earlier
            // requests.
            btnOK.onClick.RemoveAllListeners();
            btnCancel.onClick.RemoveAllListeners();
            btnOK.onClick.AddListener(() => 
            {
                Close();
                // At the friend limit, accepting becomes a false answer, given only when the
                // too-many-friends notice calls back.
                if (UserDataFriends.IsReachedMaximum) {
                    PopupOK.ShowTooManyFriends(() => {
                        data.callback(false);
                    });
                }
                else {
                    data.callback(true);
                }
            });

            btnCancel.onClick.AddListener(() => 
            {
                Close();
                data.callback(false);
            });
        }

        protected override void Awake()
        {
            base.Awake();
            tenantBtn = TenantButton.Build(TenantButton.Info.Element | TenantButton.Info.SummonPoints | TenantButton.Info.Type | TenantButton.Info.Level | TenantButton.Info.Rarety);
            tenantBtn.SetParent(monsterFrameRoot);
        }

        public static void Show(FriendData friendData, System.Action<bool> callback)
        {
            // No popup is queued for a null user id; the caller gets false immediately.
            if (friendData.userId == null) {
                callback(false);
            }
            else {
                Enqueue(PopupID.FriendRequest, new Data(friendData, callback));
            }
        }
    }
}
