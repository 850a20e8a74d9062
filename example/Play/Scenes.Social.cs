// The house scene's part for the social jobs: friends, daily present, mailbox, news, rate us, prize wheel, ads.
using MaisonGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseSocial()
        {
            // Friends: the friend window's two tabs, the friends and the requests (FriendPanels.cs), then the window.
            FriendTab<FriendPanelList>("FriendPanelList", PanelID.Friends, "No friends yet");
            FriendTab<FriendPanelRequest>("FriendPanelRequest", PanelID.FriendRequests, "No friend requests");
            PlayerLoop.Spawn<PanelContainer>("FriendWindow", container =>
            {
                Set(container.GetComponent<Window>(), "id", WindowID.FriendWindow);
                PlayerLoop.Spawn<PanelNaviButton>("tabFriends", tab => Set(tab, "panelType", PanelID.Friends), container.transform);
                PlayerLoop.Spawn<PanelNaviButtonFriend>("tabRequests", tab =>
                {
                    Set(tab, "panelType", PanelID.FriendRequests);
                    Label(Child<Transform>(tab, "newIcon"), "NEW");
                }, container.transform);
            });
            PlayerLoop.Spawn<MainMenuButtonFriends>("MainMenuButtonFriends", button => Label(Child<Transform>(button, "newIcon"), "NEW"));

            // The news, a panel for each, coloured by rank.
            PlayerLoop.Spawn<PopupNewsList>("PopupNewsList", popup =>
                Set(Child<NewsListPanel>(popup, "newsPanel"), "bgColor", new[] { Color.yellow, Color.white }));

            // Presents: the mailbox button with its new-mail mark.
            PlayerLoop.Spawn<MessageBoxButton>("MessageBoxButton", button => Label(Child<Transform>(button, "m_IconNewMails"), "NEW"));

            // The prize wheel: the board prefab (its wheel, share and close buttons) and the reward popup.
            PlayerLoop.Spawn<PrizeWheelButton>("PrizeWheelButton", button =>
            {
                GameObject board = Child<Animator>(button, "prizeWheelBoard").gameObject;
                board.SetActive(false);
                PrizeWheel wheel = PlayerLoop.Spawn<PrizeWheel>("PrizeWheel", w => Set(w, "prizeWheelBoard", board.GetComponent<Animator>()), board.transform);
                PrizeWheelCloseButton close = Child<PrizeWheelCloseButton>(wheel, "closeButton");
                Set(close, "prizeWheelBoard", board.GetComponent<Animator>());
                close.gameObject.AddComponent<Button>().onClick.AddListener(close.Click);
            });
            PlayerLoop.Spawn<RouletteRewardPopup>("RouletteRewardPopup");

            // The ad button.
            PlayerLoop.Spawn<MenuButtonTV>("MenuButtonTV", tv => Label(Child<Transform>(tv, "btnAdClick"), "Watch an ad"));
        }

        // A friend tab: its panel (a tenant panel with one or two buttons) with the three element icons.
        static void FriendTab<T>(string name, PanelID id, string none) where T : Panel
        {
            PlayerLoop.Spawn<T>(name, panel =>
            {
                Set(panel, "panelType", id);
                Child<Text>(panel, "m_NoFriends").text = none;
                TenantPanelOneButton item = Child<TenantPanelOneButton>(panel, "m_FriendPanel");
                Items<GameObject>(item, "elementIcon", 3);
                Label(Child<Transform>(item, "newIcon"), "NEW");
            });
        }

        // The text an image or button of the scene shows (a "new" mark, a label).
        static void Label(Transform image, string text)
        {
            image.gameObject.AddComponent<Text>().text = text;
        }
    }
}
