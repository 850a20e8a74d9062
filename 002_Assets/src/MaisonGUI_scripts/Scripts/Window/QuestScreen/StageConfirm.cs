/*
 * Base for the pre-battle confirm windows. The static Show stores the stage, title, friend and
 * confirm callback in static fields and opens the matching window. That window's Show event fills
 * the title and friend frame, resets the item panel and calls the subclass OnShow. The team
 * subscription keeps the tenant icons and the leader ability text current, and the battle button
 * passes the selected items to the stored callback. Hiding the window clears that callback.
 */
using BriteVel;
using EldeVio.House;
using UnityEngine;
using UnityEngine.UI;

namespace MaisonGUI
{
    [RequireComponent(typeof(Window))]
    public abstract class StageConfirm : TenantOperator<TenantButton, GridLayoutGroup>, ISubscriberDataOnly<Tenant[]>, ISubscriberDataOnly<Window.Event>
    {
        [SerializeField]
        private Text title;

        [SerializeField]
        private Button battleButton;

        [SerializeField]
        private Text leaderDescription;

        [SerializeField]
        private StageItemPanel itemPanel;

        private TenantButton monsterFrame;
        private TenantButton friendTenantFrame;

        private SoundPlayer.Single btnSound;

        #region Button Subscribers to event Show
        /// <summary>
        /// Static so that the static Show can pass data to whichever confirm window instance the
        /// window system shows; subclasses read them in OnShow.
        /// </summary>
        protected static Type globalType;
        protected static string globalTitle;
        protected static string globalStageId;
        protected static string globalFriendId;
        protected static System.Action<Item[]> globalCallback;

        protected abstract void OnShow();
        #endregion

        void ISubscriberDataOnly<Tenant[]>.Event(Tenant[] tenantsTeam)
        {
            UpdateTenantIcon(tenantsTeam);

            var description = string.Empty;
            // An empty team leaves the leader description blank; otherwise the first tenant is
            // treated as the leader.
            if (tenantsTeam.Length > 0)
            {
                var leaderMonster = tenantsTeam[0];
                description = leaderMonster.ability;
            }
            leaderDescription.text = description;
        }

        void ISubscriberDataOnly<Window.Event>.Event(Window.Event windowEvent)
        {
            switch (windowEvent)
            {
                // Coming back from the window stack refreshes the window the same way a fresh show
                // does.
                case Window.Event.FromStack:
                case Window.Event.Show:
                    title.text = globalTitle;
                    // A null friend id gives the friend frame a default tenant instead of a
                    // friend's leader monster.
                    if (globalFriendId != null)
                    {
                        friendTenantFrame.SetTenant(-1, DataBase.FriendList.GetFriend(globalFriendId).leaderMonster, -1);
                    }
                    else
                    {
                        friendTenantFrame.SetTenant(-1, default(Tenant), -1);
                    }

                    // Keeps the friend frame after the team's tenant buttons in the layout.
                    friendTenantFrame.selfTransform.SetAsLastSibling();

                    // Clears any item selection left over from the previous showing.
                    itemPanel.ResetPanel();

                    OnShow();

                    break;
                case Window.Event.Hide:
                    OnHide();
                    // Cleared after OnHide, so a hidden window holds no battle callback until Show
                    // stores a new one.
                    globalCallback = null;
                    break;
            }
        }

        protected override TenantButton tenantReferenceButton
        {
            get
            {
                // Built once on first access and reused afterwards; Awake clones it to make the
                // friend frame.
                if (monsterFrame == null)
                {
                    monsterFrame = TenantButton.Build(
                        TenantButton.Info.Element |
                        TenantButton.Info.SummonPoints |
                        TenantButton.Info.Type |
                        TenantButton.Info.Level |
                        TenantButton.Info.Rarety);
                }

                return monsterFrame;
            }
        }

        public static void Show(Type type, string title, string stageId, string friendId, System.Action<Item[]> callbackConfirm)
        {
            globalTitle = title;
            globalType = type;
            globalCallback = callbackConfirm;
            globalStageId = stageId;
            globalFriendId = friendId;

            // Endless stages open the endless confirm window. Quest and daily stages share the
            // quest confirm window, where globalType tells them apart.
            switch (type)
            {
                case Type.Endless:
                    Window.WindowShow(WindowID.EndlessBattleConfirm);
                    break;
                case Type.Quest:
                case Type.Daily:
                    Window.WindowShow(WindowID.QuestConfirm);
                    break;
            }
        }

        ///<summary>
        ///Type of stage</summary>
        public enum Type
        {
            Quest,
            Daily,
            Endless,
        }

        protected override void Awake()
        {
            base.Awake();
            btnSound = new SoundPlayer.Single(Common.Sound.GetSound(Common.Sound.File.hConfirm));
            House.UserDataTenants.SubscribeToTeam(this);

            //Subscribe callback for battle button
            battleButton.onClick.AddListener(() =>
            {
                // Each selected item kind becomes an Item with quantity 1, so selecting 2 kinds
                // sends 2 entries of one unit each.
                var selectedKeys = itemPanel.GetSelectedItems();
                var items = new Item[selectedKeys.Length];
                for (int i = 0, max = selectedKeys.Length; i < max; i++)
                {
                    items[i] = new Item(selectedKeys[i], 1);
                }

                globalCallback(items);
            });

            GetComponent<Window>().Subscribe(this);

            // The friend frame is its own copy of the reference button, parented to the tenant
            // layout with worldPositionStays false so that it takes the layout's placement.
            friendTenantFrame = GameObject.Instantiate<TenantButton>(tenantReferenceButton);
            friendTenantFrame.selfTransform.SetParent(layout.transform, false);
        }

        protected override void OnMonsterButtonClick(int btnIndex)
        {
            PanelContainerHotel.ShowRoomEdit(btnIndex);
        }

        protected virtual void OnHide() { }

        private void OnDestroy()
        {
            globalCallback = null;
        }
    }
}
