/*
 * The maou's windows are driven from the house through Game.Run's commands. Screen text is checked
 * against UserDataResources, UserDataItem, UserDataMagic and LocalData. Most tests start from
 * Game.ToHall. The language test starts at the title with Game.NewPlayer, and the tutorial test
 * stops at Game.ToHouse, before the hall's first texts are tapped away. Tests that change shared
 * settings undo them: the store's paid answer is turned off in a finally, the volumes are saved
 * back to 1, and the language test ends by loading the Empty scene.
 */
using System.IO;
using System.Linq;
using BriteVel;
using Connection.LocalServer;
using EldeVio.House;
using House;
using MaisonGUI;
using Play;
using UnityEngine;
using Xunit;
using Resources = EldeVio.House.Resources;

namespace Tests
{
    // The maou's jobs in the house, played as the host plays them: gacha, diamond shop, stamina, magic, items, settings,
    // language and the tutorial.
    public class MaouTests
    {
        /// <summary>
        /// Read fresh on each use, like the counts kept before a step.
        /// </summary>
        static int Diamonds { get { return UserDataResources.GetResource(UserResourceType.Diamond); } }

        [Fact]
        public void TwoGachaDrawsBringTenantsForTheTicketThenForDiamonds()
        {
            Game.ToHall();
            int tenants = UserDataTenants.GetAllTenants().Length, diamonds = Diamonds;
            // The first draw uses the gacha ticket: afterwards no ticket is left and diamonds are
            // unchanged.
            Assert.Contains("tenantName: ", Game.Run("tap GachaButton", "wait 2", "tap confirm 2", "tap btnOK", "wait 3"));
            Assert.Equal(0, UserDataItem.GetItemCount(Item.UniqKey.GachaTicket));
            Assert.Equal(diamonds, Diamonds);
            // the window shown again: the special plate is a diamond gacha now
            Game.Run("tap buttonBack", "tap GachaButton", "wait 1", "tap confirm 2", "tap btnOK", "wait 3");
            Assert.Equal(tenants + 2, UserDataTenants.GetAllTenants().Length);
            Assert.Equal(tenants + 2, LocalData.User.tenats.Length);
            Assert.Equal(diamonds - 5, Diamonds);
        }

        [Fact]
        public void AfterTheTicketIsUsedOnTheItemBoardTheGachaDrawsForDiamonds()
        {
            Game.ToHall();
            int tenants = UserDataTenants.GetAllTenants().Length, diamonds = Diamonds;
            // The ticket is spent from the item board instead (buttons 8 then 7 there draw a
            // tenant, as the item-board test shows).
            Game.Run("tap GachaButton", "wait 1", "tap buttonBack", "tap btn", "wait 2", "tap button 8", "tap button 7", "wait 4", "tap buttonBack");
            // With the ticket gone, this gacha draw costs 5 diamonds; together with the board's
            // draw, the box gains two tenants.
            Game.Run("tap GachaButton", "wait 1", "tap confirm 2", "tap btnOK", "wait 3");
            Assert.Equal(tenants + 2, UserDataTenants.GetAllTenants().Length);
            Assert.Equal(diamonds - 5, Diamonds);
        }

        [Fact]
        public void AGachaWithTooFewDiamondsOffersTheDiamondShop()
        {
            Game.ToHall();
            // No ticket and only 2 diamonds, fewer than the 5 a draw took above, so the draw asks
            // to go to the diamond shop.
            UserDataItem.SetItem(Item.UniqKey.GachaTicket, 0);
            UserDataResources.UpdateResource(UserResourceType.Diamond, 2);
            Assert.Contains("Not enough diamonds. Go to the diamond shop?", Game.Run("tap GachaButton", "wait 2", "tap confirm 2"));
            // Accepting opens the diamond shop, whose price labels include $0.99.
            Assert.Contains("m_Price: $0.99", Game.Run("tap btnOK", "wait 2"));
        }

        [Fact]
        public void ADiamondPackAddsDiamondsOnlyWhenTheStoreAnswersPaid()
        {
            Game.ToHall();
            int diamonds = Diamonds;
            // The store's test payment is off, so this purchase does not pay and diamonds stay the
            // same.
            Game.Run("tap DiamondShopButton", "wait 2", "tap m_DiamondButton(Clone) 2", "tap m_BuyButton", "wait 5");
            Assert.Equal(diamonds, Diamonds);
            // While set, the store answers paid. The finally turns it off even if a command
            // throws, so no later test is paid for.
            Unibiller.PayForTests(true);
            try
            {
                Game.Run("tap m_DiamondButton(Clone) 2", "tap m_BuyButton", "wait 5");
            }
            finally
            {
                Unibiller.PayForTests(false);
            }
            // The pack at button 2 adds 12 diamonds, seen both by UserDataResources and in
            // LocalData's player.
            Assert.Equal(diamonds + 12, Diamonds);
            Assert.Equal(diamonds + 12, LocalData.User.resources.diamonds);
        }

        [Fact]
        public void StaminaIsRefilledByAnItemThenByADiamond()
        {
            Game.ToHall();
            // A new player holds 11 refill items. Using one shows a full stamina of 11 and leaves
            // 10.
            Assert.Contains("itemCount: 11", Game.Run("tap StaminaRefillButton", "wait 1"));
            Assert.Contains("stamina: 11/11", Game.Run("tap item", "wait 1"));
            Assert.Equal(10, UserDataItem.GetItemCount(Item.UniqKey.StaminaRefill));
            // Stamina goes down to 3 so the diamond refill has something to fill; it costs one
            // diamond.
            UserDataResources.SetStamina(new Resources.Stamina(3, 0));
            int diamonds = Diamonds;
            Assert.Contains("stamina: 11/11", Game.Run("tap StaminaRefillButton", "wait 1", "tap diamond", "wait 1"));
            Assert.Equal(diamonds - 1, Diamonds);
        }

        [Fact]
        public void WithoutDiamondsTheStaminaRefillOpensTheDiamondShop()
        {
            Game.ToHall();
            UserDataResources.UpdateResource(UserResourceType.Diamond, 0);
            // With 0 diamonds, the diamond button opens the diamond shop and stamina is not
            // filled.
            Assert.Contains("m_Price: $0.99", Game.Run("tap StaminaRefillButton", "wait 1", "tap diamond", "wait 2"));
            Assert.False(UserDataResources.HasMaxStamina());
        }

        [Fact]
        public void TheMaouChoosesItsMagicAndLevelsMagicsUpWhileItsPointsLast()
        {
            Game.ToHall();
            // btn opens the maou's window before its settings are reached.
            Game.Run("tap btn", "wait 2", "tap SettingButton1", "wait 1");
            // Magics 0 and 1 are each raised to Lv.2 of 5, leaving 10 points. The selected magic
            // must be a water magic, and LocalData must hold the same selection.
            string screen = Game.Run("tap ReinforceButton0", "wait 1", "tap OKButton", "wait 1", "tap ReinforceButton1", "wait 1", "tap OKButton", "wait 1");
            Assert.Contains("magicLevelText0: Lv.2/5", screen);
            Assert.Contains("magicLevelText1: Lv.2/5", screen);
            Assert.Equal(EldeVio.Battle.Property.Element.Water, DataBase.Magic.GetMagic(UserDataMagic.GetSelectedMagicId()).element);
            Assert.Equal(LocalData.User.userMagic.selectedId, UserDataMagic.GetSelectedMagicId());
            Assert.Equal(10, UserDataMagic.GetMagicPts());

            // With 10 points left, magic 2 is not raised: points stay at 10 and it stays at Lv.1.
            screen = Game.Run("tap ReinforceButton2", "wait 1", "tap OKButton", "wait 1");
            Assert.Contains("MaouMPText: 10", screen);
            Assert.Contains("magicLevelText2: Lv.1/5", screen);
            Game.Run("tap CancelButton");
        }

        [Fact]
        public void TheItemBoardsLevelATenantUpDrawATenantAndOpenTheirScreens()
        {
            Game.ToHall();
            // Taken before the item is used, so its level can be compared afterwards.
            Tenant first = UserDataTenants.GetAllTenants()[0];
            Assert.Contains("itemCount: 11", Game.Run("tap btn", "wait 2", "tap button 1", "wait 1"));
            // Button 2's item is used on the first tenant: one level up, and 2 of that item left.
            Game.Run("tap CloseButton", "tap button 2", "tap btnOK", "tap OKButton", "wait 1");
            Assert.Equal(first.lvl + 1, UserDataTenants.GetTenantById(first.ally.unit.id).lvl);
            Assert.Equal(2, UserDataItem.GetItemCount(Item.UniqKey.TenantLevelUp));
            // Button 5's item is only for battle, so tapping it just shows that text.
            Assert.Contains("This item is used in battle.", Game.Run("tap button 5"));
            // Buttons 8 then 7 use the gacha ticket for a draw, leaving no ticket in LocalData.
            Assert.Contains("tenantName: ", Game.Run("tap button 8", "tap button 7", "wait 4"));
            Assert.Equal(0, LocalData.ItemCount(Item.UniqKey.GachaTicket));
            // From button 3, EndlessStartButton shows the title of DataBase's first endless
            // battle.
            Game.Run("tap buttonBack", "tap btn", "wait 2", "tap button 3", "tap btnOK", "wait 2");
            Assert.Contains("title: " + DataBase.EndlessBattle.Data[0].title, Game.Run("tap EndlessStartButton", "wait 2"));
        }

        [Fact]
        public void TheSettingsChangeAndSaveTheVolumesAndOpenTheLinks()
        {
            Game.ToHall();
            // type sets a slider's value. Saving applies the music volume at once and stores both
            // volumes as JSON under gameSettings.
            Game.Run("tap GameSettingsButton", "wait 1", "type sliderSound 0.3", "type sliderMusic 0.6", "tap btnSave");
            Assert.Equal(0.6f, MusicPlayer.Volume);
            Assert.Equal("{\"volumeSound\":0.3,\"volumeMusic\":0.6}", PlayerPrefs.GetString("gameSettings"));
            // Sound set to 0 is applied at once, before any save; CustomerSupportButton then opens
            // the support page carrying the user's id.
            Game.Run("tap GameSettingsButton", "wait 1", "type sliderSound 0", "tap CustomerSupportButton");
            Assert.Equal(0f, SoundPlayer.Volume);
            Assert.Equal("https://example.com/maison/support?id=" + UserDataUser.Id.Substring(1), Application.openedURLs.Last());
            Assert.True(System.Guid.TryParseExact(UserDataUser.Id.Substring(1), "N", out System.Guid number));   // the link drops the id's letter only
            // Cancelling brings back the saved 0.3 for sound, on the slider and in SoundPlayer.
            Assert.Contains("sliderSound: 0.3", Game.Run("tap btnCancel", "tap GameSettingsButton", "wait 1"));
            Assert.Equal(0.3f, SoundPlayer.Volume);
            Game.Run("tap btnCancel");
            // Both volumes are saved back to 1 and applied, so later tests do not start with these
            // values.
            Root.UserSettings.SaveSoundSettings(1f, 1f);
            Root.UserSettings.ApplySettings();
        }

        [Fact]
        public void TheLanguageChosenAtTheFirstStartIsKeptAndShowsItsTexts()
        {
            Game.NewPlayer("maison_test_language");
            // Button 1 at the first start chooses 日本語. After okButton, the download question comes
            // in that language, and the choice is kept as the user's language.
            Assert.Contains("warningMessage: 日本語", Game.Run("wait 1", "tap button 1"));
            Assert.Contains("ダウンロードしますか", Game.Run("tap okButton", "wait 6"));
            Assert.Equal(EldeVio.Client.Language.Japanese, Root.UserSettings.GetLanguage());
            // The start is run on, then the Empty scene is loaded and given a frame, so this
            // player's scene is gone before the next test.
            Game.Run("tap button", "wait 6");
            Application.LoadLevel("Empty");
            Program.Run(0.1f);
        }

        [Fact]
        public void TheFirstTutorialGoesThroughTheHotelAndTheGuidedFirstBattleThenTheNextOneAndTheMaousOwnPlayInTheHouse()
        {
            Game.ToHouse();
            // Run with no commands just reads the screen: right after ToHouse, the tutorial's
            // first text is up.
            Assert.Contains("textField: Welcome to the Maison!", Game.Run());   // today's present closed by the tutorial
            // the maou's window opened during the first tutorial: its own tutorial waits
            Assert.DoesNotContain("This is you", Game.Run("tap textField", "tap textField", "tap textField", "tap btnClose", "tap btn", "wait 2"));
            // The tutorial waits for a gacha draw.
            Game.Run("tap backButton", "tap GachaButton", "wait 2", "tap confirm 2", "wait 1");
            Assert.Contains("textField: A new tenant has moved in!", Game.Run("tap btnOK", "wait 3", "tap buttonBack", "wait 1"));
            Assert.Contains("Open the map", Game.Run("tap textField", "wait 1"));
            Assert.Contains("Open the map", Game.Run("tap textField"));   // only the map button goes on
            // The first stage is played with the tenant panel chosen; the 12-second wait lets the
            // battle reach its first tutorial text.
            Game.Run("tap QuestButton", "wait 2", "tap stage0001", "wait 1", "tap battleButton", "wait 1", "tap tenantPanel", "tap BattleStartButton", "wait 12");
            Assert.Contains("Defend it.", Game.Run());
            Game.Run("tap textField");
            Battles.RunUntil(() => Game.Run().Contains("Here comes one!"), 30f);   // the first enemy comes into view, the others wait
            // the summons (one on the enemy, one at the hotel), then the praise once that enemy has fallen
            Battle.UnitEnemy enemy = Battle.ConflictSideEnemy.GetAllOnField()[0];
            Game.Run("tap btnVisual(Clone) 2", "tap " + enemy.name, "wait 1", "tap btnVisual(Clone) 1", "tap house");
            Battles.RunUntil(() => Game.Run().Contains("textField: Well done!"), 30f);
            Assert.True(enemy.PropDefense.h <= 0f);
            Game.Run("tap textField", "wait 1");
            // Ending the battle's tutorial leaves the next tutorial's id in LocalData.
            Assert.Equal("0002", LocalData.User.tutorialId);

            // After PauseButton and btnCancel, 15 seconds bring the next tutorial's text.
            Assert.Contains("Furnish the rooms", Game.Run("tap PauseButton", "tap btnCancel", "wait 15"));
            // the maou's own tutorial on the first opening of its window after the first tutorial, and not on the next
            Assert.Contains("textField: This is you, the maou", Game.Run("tap textField", "tap btn", "wait 2"));
            Assert.DoesNotContain("This is you", Game.Run("tap textField", "tap backButton", "tap btn", "wait 2"));
        }
    }
}
