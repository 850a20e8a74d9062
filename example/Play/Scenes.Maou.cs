// The house scene's part for the maou's jobs: gacha, diamond shop, stamina, magic, items, settings and language.
using EldeVio.House;
using MaisonGUI;
using UnityEngine;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseMaou()
        {
            // The hall's buttons: the gacha room and the diamond shop.
            PlayerLoop.Spawn<MainMenuButton>("GachaButton", button => Set(button, "windowId", WindowID.Gacha));
            PlayerLoop.Spawn<MainMenuButton>("DiamondShopButton", button => Set(button, "windowId", WindowID.DiamondShop));

            // The gacha window: the friend gacha, and the special one (diamonds, or a gacha ticket while the player holds one).
            PlayerLoop.Spawn<GachaMain>("GachaMain", window =>
            {
                Set(window, "id", WindowID.Gacha);
                GachaPlate friend = PlayerLoop.Spawn<GachaPlate>("gachaPlateFriend", plate => plate.Type = Gacha.Type.Friend, window.transform);
                GachaPlate special = PlayerLoop.Spawn<GachaPlateSpecial>("gachaPlateSpecial", plate => plate.Type = Gacha.Type.Diamond, window.transform);
                Set(window, "gachaPlates", new[] { friend, special });
            });
        }
    }
}
