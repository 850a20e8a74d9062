/*
 * The hotel is played through Game. Each test starts a new player in the hall with Game.ToHall,
 * then taps into the hotel menu or the furniture shop. It reads the screen text that Game.Run
 * returns and checks the player's data through UserDataResources, UserDataTenants, UserDataRoom,
 * UserDataFurniture and LocalData. Commands are "tap name", optionally with a number after the
 * name, and "wait seconds", which lets the frame loop run before the next command. To reach a
 * refusal, some tests set gold or diamonds directly after the hall is reached.
 */
using System.Linq;
using Connection.LocalServer;
using EldeVio.House;
using House;
using MaisonGUI;
using UnityEngine;
using Xunit;
using Resources = UnityEngine.Resources;
using Object = UnityEngine.Object;

namespace Tests
{
    // The hotel's jobs as a player plays them (example/Play): a new player, then the taps, the screen and the player's data.
    public class HotelTests
    {
        /// <summary>
        /// The name every tenant card is tapped by; the number after it in a command tells the
        /// cards apart.
        /// </summary>
        static readonly string Tenant = "MonsterFrame(Clone)(Clone)";

        /// <summary>
        /// Read fresh on each use, so a value kept before a step can be compared with it
        /// afterwards.
        /// </summary>
        static int Gold { get { return UserDataResources.GetResource(UserResourceType.Gold); } }

        // Empties the rooms from the first one on, in the hotel's room edit panel.
        static void EmptyRooms(int first, int count)
        {
            // The room edit panel opens on the room of editButton first.
            Game.Run("tap tabRoom", "tap editButton " + first);
            // Each pass taps the first tenant card, waits a second, then RightArrowButton moves
            // on. EmptyRooms(1, 2) thus handles the room of editButton 1 and the one after it.
            for (int i = 0; i < count; i++) Game.Run("tap " + Tenant + " 1", "wait 1", "tap RightArrowButton");
        }

        [Fact]
        public void TheHallShowsTheTeamsRoomsAndItsMenuOpensAndClosesTheHotel()
        {
            Game.ToHall();
            HouseTenantRoom[] rooms = Resources.FindObjectsOfTypeAll<HouseTenantRoom>();
            // A new player's first two rooms must show a tenant renderer and the third must not.
            Assert.Equal(new[] { true, true, false }, rooms.Take(3).Select(r => r.transform.Find("tenantRenderer").gameObject.activeSelf));
            // The hotel menu shows 2 tenants in a box of 15 places.
            Assert.Contains("labelMonsterLoungeCapacity: 2 / 15", Game.Run("tap HotelButton", "wait 1"));
            // Closing the menu takes its capacity label off the screen.
            Assert.DoesNotContain("labelMonsterLoungeCapacity", Game.Run("tap closeButton", "wait 1"));
            // Leaving the shop with backButton takes its m_Price labels away.
            Assert.DoesNotContain("m_Price", Game.Run("tap ShopButton", "wait 1", "tap backButton", "wait 1"));
        }

        [Fact]
        public void APotionLevelsATenantUpAndADiamondMakesTheBoxBigger()
        {
            Game.ToHall();
            int diamonds = UserDataResources.GetResource(UserResourceType.Diamond);
            // After one potion the screen shows 2 potions left and level 02, and the first
            // tenant's data agrees.
            string screen = Game.Run("tap HotelButton", "wait 1", "tap " + Tenant + " 1", "tap PotionButton", "wait 1");
            Assert.Contains("potionNum: 2", screen);
            Assert.Contains("level: 02", screen);
            Assert.Equal(2, UserDataTenants.GetTenantByIndex(0).lvl);
            // Expanding the box costs one diamond and takes it from 15 places to 20.
            Assert.Contains("labelMonsterLoungeCapacity: 2 / 20", Game.Run("tap CloseButton", "tap expandButton", "tap btnOK", "wait 1"));
            Assert.Equal(diamonds - 1, UserDataResources.GetResource(UserResourceType.Diamond));
        }

        [Fact]
        public void TooFewDiamondsForABiggerBoxLeadToTheDiamondShop()
        {
            Game.ToHall();
            Game.Run("tap HotelButton", "wait 1");
            // Diamonds drop to 0 only once the hotel is open, so the expand confirmation leads to
            // DiamondWindow and the box stays at 15.
            UserDataResources.UpdateResource(UserResourceType.Diamond, 0);
            Game.Run("tap expandButton", "tap btnOK", "wait 1");
            Assert.True(Resources.FindObjectsOfTypeAll<DiamondWindow>()[0].gameObject.activeSelf);
            Assert.Equal(15, UserDataTenants.GetMaxTenant());
        }

        [Fact]
        public void SellingTwoTenantsTakesThemOutAndPaysTheirPrice()
        {
            Game.ToHall();
            int gold = Gold;
            Game.Run("tap HotelButton", "wait 1");
            // Rooms 1 and 2 are emptied first, because a tenant still in a room cannot be sold
            // (see TheRoomsTenantsCannotBeSold).
            EmptyRooms(1, 2);
            // OKButton with no tenant chosen asks no sale question.
            Assert.DoesNotContain("Sell the selected tenants?", Game.Run("tap tabSell", "tap OKButton"));
            // Opens the picker, marks cards 1 and 2, and confirms with the second OKButton.
            Game.Run("tap materialTenantButton0", "tap " + Tenant + " 1", "tap " + Tenant + " 2", "tap OKButton 2");
            Assert.Contains("Sell the selected tenants?", Game.Run("tap OKButton"));
            // Both sold: the box holds 0 of 15, and gold rises by 100, the two sale prices
            // together.
            Assert.Contains("labelMonsterLoungeCapacity: 0 / 15", Game.Run("tap btnOK", "wait 1", "tap tabLounge"));
            Assert.Equal(gold + 100, Gold);
        }

        [Fact]
        public void TheRoomsTenantsCannotBeSold()
        {
            Game.ToHall();
            string screen = Game.Run("tap HotelButton", "wait 1", "tap tabSell", "tap materialTenantButton0", "tap " + Tenant + " 1", "tap OKButton 2");
            // A tenant still in a room shows --- instead of a price.
            Assert.Contains("priceText: ---", screen);
        }

        [Fact]
        public void FusionLevelsTheBaseWithTheMaterialsExperienceAndTakesThem()
        {
            Game.ToHall();
            // Tenant 2 gets a potion first; room 2 is then emptied so tenant 2 is free to be the
            // material.
            Game.Run("tap HotelButton", "wait 1", "tap " + Tenant + " 2", "tap PotionButton", "tap CloseButton");
            EmptyRooms(2, 1);
            Game.Run("tap tabFusion", "tap baseTenantButton", "tap " + Tenant + " 1", "tap OKButton 2");
            // The 2-second wait lets HouseSceneFusion come up before it is looked for.
            Game.Run("tap materialTenantButton0", "tap " + Tenant + " 2", "tap OKButton 2", "tap OKButton", "tap btnOK", "wait 2");
            Assert.NotNull(Object.FindObjectOfType<HouseSceneFusion>());
            // Back in the lounge, one tenant is left in 15 places at level 02, and LocalData also
            // holds a single tenant.
            string screen = Game.Run("tap buttonBack", "wait 1", "tap tabLounge");
            Assert.Contains("labelMonsterLoungeCapacity: 1 / 15", screen);
            Assert.Contains("level: 02", screen);
            Assert.Single(LocalData.User.tenats);
        }

        [Fact]
        public void FusionWithTooLittleGoldIsRefused()
        {
            Game.ToHall();
            Game.Run("tap HotelButton", "wait 1");
            EmptyRooms(2, 1);
            Game.Run("tap tabFusion", "tap baseTenantButton", "tap " + Tenant + " 1", "tap OKButton 2", "tap materialTenantButton0", "tap " + Tenant + " 2", "tap OKButton 2");
            // Gold drops to 0 only after both cards are chosen, so the refusal comes at the final
            // OKButton and both tenants remain.
            UserDataResources.UpdateResource(UserResourceType.Gold, 0);
            Assert.Contains("Not enough gold.", Game.Run("tap OKButton"));
            Assert.Equal(2, UserDataTenants.GetAllTenants().Length);
        }

        [Fact]
        public void ARoomTakesANewTenantAndTwoFurnitureWithTheirBonus()
        {
            Game.ToHall();
            // The room of editButton 3 takes tenant card 3.
            Game.Run("tap HotelButton", "wait 1", "tap tabRoom", "tap editButton 3", "tap " + Tenant + " 3", "wait 1");
            // The first furniture slot is filled with one piece.
            Game.Run("tap furnitureButton 1", "tap furBtn(Clone) 1", "tap OKButton", "wait 1");
            // The slot button, now a clone, is opened again and two pieces are chosen.
            Game.Run("tap furnitureButton(Clone) 1", "tap furBtn(Clone) 1", "tap furBtn(Clone) 2", "tap OKButton", "wait 1");
            // UserDataRoom counts rooms from 0, so index 2 is the room opened with editButton 3.
            UserDataRoom.Data room = UserDataRoom.GetData(2);
            Assert.Equal(UserDataTenants.GetTenantByIndex(1).ally.unit.id, room.tenant.ally.unit.id);
            Assert.Null(UserDataRoom.GetData(1).tenant.ally.unit.id);
            FurnitureItem[] all = UserDataFurniture.GetAllFurniture();
            // The room has four slots, holding the first two furniture items and two nulls.
            // LocalData's copy of the room matches, and its bonus summary gives 200 for h.
            Assert.Equal(new[] { all[0].itemId, all[1].itemId, null, null }, room.furniture);
            Assert.Equal(room.furniture, LocalData.User.rooms[2].fIds);
            Assert.Equal(200f, room.GetBonusSummary().d.h);
        }

        [Fact]
        public void ThePlayerBuysTwoFurnitureAndSellsOneBoughtInTheSameVisit()
        {
            Game.ToHall();
            int gold = Gold;
            // Buys one piece of shop item 0 and confirms.
            Game.Run("tap ShopButton", "wait 1", "tap m_ShopItem0 1", "tap btnPurchase", "wait 1", "tap btnOK");
            string screen = Game.Run("tap m_ShopItem1 2", "tap btnPurchase", "wait 1");   // a piece the player had none of
            Assert.Contains("furnitureName: ", screen);
            Assert.Contains("Buy this furniture?", Game.Run("tap btnOK", "tap m_ShopItem1 2", "tap btnSell"));
            Game.Run("tap btnOK", "wait 1");
            // The furniture count must be 4, and gold must be down by 190: both purchase prices
            // less the sale price of the piece sold back.
            Assert.Equal(4, UserDataFurniture.GetAllFurniture().Length);
            Assert.Equal(gold - 190, Gold);
        }

        [Fact]
        public void FurnitureCannotBeBoughtWithTooLittleGoldNorSoldWhenNoneIsFree()
        {
            Game.ToHall();
            // With only 50 gold, item 1 is opened for a look.
            UserDataResources.UpdateResource(UserResourceType.Gold, 50);
            Game.Run("tap ShopButton", "wait 1", "tap m_ShopItem1 2");
            Transform popup = Resources.FindObjectsOfTypeAll<PopupFurnitureStats>()[0].transform;
            // Both buttons are off: the player cannot pay for the piece and holds none of it to
            // sell.
            Assert.False(popup.Find("btnPurchase").GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.False(popup.Find("btnSell").GetComponent<UnityEngine.UI.Button>().interactable);
        }
    }
}
