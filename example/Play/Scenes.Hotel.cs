// The house scene's part for the hotel: tenants, selling, fusion, rooms and furniture.
using House;
using MaisonGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    public static partial class Scenes
    {
        static partial void HouseHotel()
        {
            // The hall: a room a team place, and the menu buttons of the hotel and the furniture shop.
            PlayerLoop.Spawn<HouseTenantRoomManager>("HouseTenantRooms", manager => Items<HouseTenantRoom>(manager, "rooms", 7));
            PlayerLoop.Spawn<MainMenuButton>("HotelButton", button => Set(button, "windowId", WindowID.Hotel));
            PlayerLoop.Spawn<MainMenuButton>("ShopButton", button => Set(button, "windowId", WindowID.Shop));

            // The hotel window's tabs (panels moved into the window by its container) and the room edit panel.
            PlayerLoop.Spawn<PanelLounge>("PanelLounge", lounge => Set(lounge.gameObject.AddComponent<Panel>(), "panelType", PanelID.Lounge));
            PlayerLoop.Spawn<PanelRoom>("PanelRoom", room =>
            {
                Set(room.GetComponent<Panel>(), "panelType", PanelID.Room);
                TenantPanelRoom board = Child<TenantPanelRoom>(room, "roomBoard");
                board.gameObject.AddComponent<LayoutElement>();
                Items<Image>(board, "roomNumberPlate", 2);
                Items<GameObject>(board, "elementIcon", 3);
            });
            PlayerLoop.Spawn<PanelSell>("PanelSell", sell =>
            {
                Set(sell, "panelType", PanelID.Sell);
                Items<FusionTenantButton>(sell, "materialTenantButton", 10);
            });
            PlayerLoop.Spawn<PanelFusion>("PanelFusion", fusion =>
            {
                Set(fusion, "panelType", PanelID.Fusion);
                Items<FusionTenantButton>(fusion, "materialTenantButton", 5);
                LevelNumbers(Child<LevelProgressBar>(fusion, "btnLevelProgress"));
            });
            PlayerLoop.Spawn<PanelRoomEdit>("PanelRoomEdit", edit =>
            {
                Set(edit, "panelType", PanelID.RoomEdit);
                WindowRoomEditBoard board = Child<WindowRoomEditBoard>(edit, "roomBoard");
                Set(board, "roomNumber", new[] { "101", "102", "103", "104", "201" });
                Items<GameObject>(board, "RoomNumberPanel", 2);
                // A furniture slot is its own button.
                FurnitureButton slot = Child<FurnitureButton>(board, "furnitureButton");
                Object.DestroyImmediate(Child<Button>(slot, "furnitureButton").gameObject);
                Set(slot, "furnitureButton", slot.GetComponent<Button>());
            });
            PlayerLoop.Spawn<PanelContainerHotel>("HotelWindow", container =>
            {
                Window window = container.GetComponent<Window>();
                Set(window, "id", WindowID.Hotel);
                Tab(window, "tabLounge", PanelID.Lounge);
                Tab(window, "tabRoom", PanelID.Room);
                Tab(window, "tabSell", PanelID.Sell);
                Tab(window, "tabFusion", PanelID.Fusion);
                Close(window);
            });

            // The furniture shop: a row of two furniture, copied for the rest.
            PlayerLoop.Spawn<ShopWindow>("ShopWindow", shop =>
            {
                Set(shop, "id", WindowID.Shop);
                ShopScrollItem row = Child<ShopScrollItem>(shop, "m_ShopScrollItem");
                row.gameObject.AddComponent<LayoutElement>();
                Items<ShopItem>(row, "m_ShopItem", 2);
                Child<RectTransform>(shop, "m_FurnitureScrollGroup").gameObject.AddComponent<VerticalLayoutGroup>();
                Close(shop);
            });
            PlayerLoop.Spawn<PopupFurnitureStats>("PopupFurnitureStats");
            PlayerLoop.Spawn<PopupPurchaseFeedBack>("PopupPurchaseFeedBack");

            // The popups of the tenants (PopupMonsterSelect is in the core: more parts use it) and furniture.
            PlayerLoop.Spawn<PopupMonsterStatus>("PopupMonsterStatus", popup => LevelNumbers(Child<LevelProgressBar>(popup, "btnLevelProgress")));
            PlayerLoop.Spawn<PopupFurnitureSelect>("PopupFurnitureSelect");
        }

        // A tab of a window: it shows its panel.
        static void Tab(Window window, string name, PanelID panel)
        {
            PlayerLoop.Spawn<PanelNaviButton>(name, button => Set(button, "panelType", panel), window.transform);
        }

        // A window's close button.
        static void Close(Window window)
        {
            PlayerLoop.Spawn<Button>("closeButton", button => button.onClick.AddListener(button.gameObject.AddComponent<CloseButton>().Click), window.transform);
        }
    }
}
