// The house scene's part for the maou's jobs: gacha, diamond shop, stamina, magic, items, settings and language.
using System.Reflection;
using EldeVio.House;
using BriteVel;
using MaisonGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseMaou()
        {
            // The hall's buttons: the gacha room, the diamond shop, the stamina refill, the game settings.
            PlayerLoop.Spawn<MainMenuButton>("GachaButton", button => Set(button, "windowId", WindowID.Gacha));
            PlayerLoop.Spawn<MainMenuButton>("DiamondShopButton", button => Set(button, "windowId", WindowID.DiamondShop));
            PlayerLoop.Spawn<StaminaRefillButton>("StaminaRefillButton");
            PlayerLoop.Spawn<GameSettingsButton>("GameSettingsButton");

            // The gacha window: the friend gacha, and the special one (diamonds, or a gacha ticket while the player holds one).
            PlayerLoop.Spawn<GachaMain>("GachaMain", window =>
            {
                Set(window, "id", WindowID.Gacha);
                GachaPlate friend = PlayerLoop.Spawn<GachaPlate>("gachaPlateFriend", plate => plate.Type = Gacha.Type.Friend, window.transform);
                GachaPlate special = PlayerLoop.Spawn<GachaPlateSpecial>("gachaPlateSpecial", plate => plate.Type = Gacha.Type.Diamond, window.transform);
                Set(window, "gachaPlates", new[] { friend, special });
            });

            // The maou's window (opened by the hall's maou button): the maou's data, the three magics to choose or level up, the items.
            PlayerLoop.Spawn<MaouWindow>("MaouWindow", window =>
            {
                Set(window, "id", WindowID.Mao);
                LevelNumbers(Child<LevelProgressBar>(window, "expBar"));
                foreach (string texts in new[] { "magicNameText", "magicLevelText", "magicInfoText" }) Items<Text>(window, texts, 3);
                Items<Button>(window, "SettingButton", 3);
                Items<Button>(window, "ReinforceButton", 3);
                foreach (string reinforce in new[] { "ReinforceButton0", "ReinforceButton1", "ReinforceButton2" }) PlayerLoop.Spawn<Text>("label", null, window.transform.Find(reinforce));
                PlayerLoop.Spawn<PanelMaouItem>("PanelMaouItem", null, window.transform);
                Items<GameObject>(window, "SettingNowObject", 3, typeof(Text));
                foreach (Text inUse in window.GetComponentsInChildren<Text>(true)) if (inUse.name.StartsWith("SettingNowObject")) inUse.text = "In use";
            });
            PlayerLoop.Spawn<PopupMagicLvUp>("PopupMagicLvUp");

            // The game settings: sound and music volume, and the links to the game's pages.
            PlayerLoop.Spawn<PopupGameSettings>("PopupGameSettings", popup =>
            {
                HTMLButton links = popup.gameObject.AddComponent<HTMLButton>();
                foreach (string link in new[] { "OpenInfo", "OpenFAQ", "OpenCustomerSupport", "OpenTermsOfUse", "OpenCredits" })
                    Link(PlayerLoop.Spawn<Button>(link.Substring(4) + "Button", null, popup.transform), links, link);
            });
        }

        // A button's call to a link of the HTML links component, as the scene file wires it (Unity's persistent calls reach
        // non-public methods too).
        static void Link(Button button, HTMLButton links, string method)
        {
            MethodInfo open = typeof(HTMLButton).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            button.onClick.AddListener(() => open.Invoke(links, null));
        }
    }
}
