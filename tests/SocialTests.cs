/*
 * Plays the house's social features through Game.Run, which takes tap and wait commands and
 * returns the screen's text, and then checks both that text and the player's data in the UserData
 * stores and LocalData.User. Most tests begin with House, which closes today's present and the
 * news so that no popup is open. Others begin from Game.ToHouse or Game.ToHall, and Battles plays
 * stages from the map. The stamina test changes the recovery interval in UserDataResources and
 * sets it back at its end.
 */
using System.Linq;
using Connection.LocalServer;
using EldeVio.House;
using House;
using Play;
using UnityEngine;
using Xunit;
using PresentData = EldeVio.House.PresentData;
using Resources = EldeVio.House.Resources;

namespace Tests
{
    // The house's social jobs, played from the start: friends, the daily present and the mailbox, the news, rate us,
    // the prize wheel, the ad reward and the stamina notice.
    public class SocialTests
    {
        // A new player in the house, today's present and the news shown and closed.
        static void House()
        {
            Game.ToHouse();
            // Closing today's present brings up the news with the quest of the day a second later,
            // and btnClose then closes it.
            Assert.Contains("message: The quest of the day", Game.Run("tap CloseButton", "wait 1"));
            Game.Run("tap btnClose");
        }

        /// <summary>
        /// Read anew on each access, so tests keep the value in a local before acting and compare
        /// with it afterwards.
        /// </summary>
        static int Gold { get { return UserDataResources.GetResource(UserResourceType.Gold); } }

        [Fact]
        public void FriendRequestsAreAcceptedOrDeclinedAndTheirBadgeGoes()
        {
            House();
            // The friends list already shows player0 as a friend before any request is handled.
            Assert.Contains("tenantTitle: player0", Game.Run("tap MainMenuButtonFriends"));
            string requests = Game.Run("tap tabRequests");
            Assert.Contains("tenantTitle: player1", requests);
            Assert.Contains("tenantTitle: player2", requests);
            // Opening the requests tab marks them as seen, so no new request is reported any more.
            Assert.False(UserDataFriends.HasNewRequest());

            Game.Run("tap acceptButton");
            Assert.Contains("Decline the request of player1?", Game.Run("tap editButton"));
            Assert.Contains("m_NoFriends: No friend requests", Game.Run("tap btnOK"));
            // Accepting made p2 a friend and the confirmed decline dropped p1, so only p0 and p2
            // remain. The ids are sorted because the list's order isn't checked.
            Assert.Equal(new[] { "p0", "p2" }, UserDataFriends.GetActualFriends().Select(f => f.userId).OrderBy(id => id));
            Assert.Empty(UserDataFriends.GetFriendRequests());
            // The same friends must also be in the LocalData user record, not only in
            // UserDataFriends.
            Assert.Equal(new[] { "p0", "p2" }, LocalData.User.friends.Select(f => f.userId).OrderBy(id => id));
        }

        [Fact]
        public void TheDailyPresentWaitsInTheMailboxWhosePresentsAreAcceptedOneByOneOrAll()
        {
            Game.ToHouse();
            int gold = Gold, tenants = UserDataTenants.GetAllTenants().Length;
            string mailbox = Game.Run("tap btnClose", "tap MessageBoxButton");   // today's present closed by the first tutorial: the hall's mailbox
            Assert.Contains("m_PresentName: 100Gold", mailbox);
            Assert.Contains("m_PresentName: 3Diamonds", mailbox);

            // Claiming the first present, the 100 gold, leaves five presents.
            Game.Run("tap m_BtnClaim");
            Assert.Equal(gold + 100, Gold);
            Assert.Equal(5, UserDataPresent.GetAllPresents().Length);
            Game.Run("tap buttonAcceptAll");
            Assert.Empty(UserDataPresent.GetAllPresents());
            Assert.Equal(tenants + 1, UserDataTenants.GetAllTenants().Length);
            // Accepting all of them adds another 500 gold, for 600 in all with the first claim,
            // and one tenant.
            Assert.Equal(gold + 600, Gold);
            Assert.Contains("m_AllReadNotific: No presents", Game.Run("tap buttonClose", "tap MessageBoxButton"));
        }

        [Fact]
        public void RatingTheGameAfterAWinOfItsStageSendsAThankYouPresent()
        {
            Game.ToHall();
            foreach (string stage in new[] { "0102", "0103", "0104", "0105" })   // each stage opened by the one before
            {
                Battles.FromTheMap(stage);
                // Each stage is won by beating every enemy, with 120 as the time limit for
                // reaching the quest-clear popup.
                Battles.RunUntil(Battles.Shown<MaisonGUI.PopupQuestClear>, 120f, Battles.BeatAll);
                Game.Run("wait 5", "tap OKButton", "wait 3");
                // Rate us appears only after the win of 0105, not after the earlier stages.
                Assert.Equal(stage == "0105", Battles.Shown<MaisonGUI.PopupRateUs>());
                if (stage != "0105") Game.Run("tap OKButton", "wait 3", "tap btnCancel", "wait 15");   // the bags, the helper's friend request
            }
            // Rating with btnOK adds a present whose subject is "Thank you".
            Assert.Contains("Thank you for rating the game!", Game.Run("tap btnOK", "wait 1"));
            Assert.Contains(UserDataPresent.GetAllPresents(), p => p.sub == "Thank you");
        }

        [Fact]
        public void SharingSpinsTheWheelForAPresentThenTheCooldownRefusesAnotherSpin()
        {
            House();
            // The wait lets the wheel finish spinning before its prize is confirmed with OKButton.
            Game.Run("tap bonusButton", "tap btnFBShare", "wait 7", "tap OKButton");
            Assert.Contains(UserDataPresent.GetAllPresents(), p => p.sub == "Shared");
            // The share's cooldown is now running, so the bonus button shows the refusal instead
            // of the wheel.
            Assert.False(DataBase.SocialShare.CanShareOnFb());
            Assert.Contains("Share on Facebook to spin the wheel again later.", Game.Run("tap bonusButton"));
        }

        [Fact]
        public void AnAdIsRewardedWithGoldOnceAndItsButtonStaysGoneAfterABattle()
        {
            House();
            int gold = Gold;
            // The ad button appears a second after the house is shown.
            Assert.Contains("btnAdClick: Watch an ad", Game.Run("wait 1"));
            Assert.DoesNotContain("Watch an ad", Game.Run("tap btnAdClick"));
            Assert.Equal(gold + 50, Gold);
            // The 50 gold must be in both the resource store and the LocalData user record.
            Assert.Equal(gold + 50, LocalData.User.resources.gold);

            Battles.FromTheMap("0101");
            string house = Game.Run("tap PauseButton", "tap btnCancel", "wait 15");   // the house again after a battle: the ad's cooldown holds
            // resourceCount shows that the house screen is back before the ad button's absence is
            // checked.
            Assert.Contains("resourceCount: ", house);
            Assert.DoesNotContain("Watch an ad", house);
        }

        [Fact]
        public void TheStaminaNoticeIsDueWhenTheStaminaWillBeFullAndGoesWhenItIs()
        {
            Game.ToHouse();
            int interval = UserDataResources.StaminaRecoveryInterval;
            Resources resources = UserDataResources.GetAllRecources();
            UserDataResources.SetStaminaRecoveryInterval(60000);
            resources.stamina = new Resources.Stamina(UserDataMaou.MaxStamina - 2, 30000);
            UserDataResources.InitResources(resources);
            // With a 60000 interval and stamina two below the maximum, notice 1 is due 90 seconds
            // ahead.
            Assert.Equal(90, UTNotifications.Manager.Instance.Scheduled[1].TriggerInSeconds);
            Assert.Equal("Your stamina is full again.", UTNotifications.Manager.Instance.Scheduled[1].Text);

            resources.stamina = new Resources.Stamina(UserDataMaou.MaxStamina, 0);
            UserDataResources.InitResources(resources);
            // Full stamina removes notice 1 rather than scheduling it.
            Assert.False(UTNotifications.Manager.Instance.Scheduled.ContainsKey(1));
            // Restores the interval that was read at the start, since the setting outlives this
            // test.
            UserDataResources.SetStaminaRecoveryInterval(interval);
        }

        [Fact]
        public void TheWheelsTicketPrizesAreListedAndAcceptedAsItems()
        {
            House();
            int tickets = UserDataItem.GetItemCount(Item.UniqKey.EndlessTickets);
            // A present of one endless ticket with the subject "Shared" is built and put in the
            // mailbox.
            PresentData ticket = LocalData.Send(PresentData.PresentType.EndlessTicket, "1", 1, "Shared");
            UserDataPresent.AddPresent(new[] { ticket });
            Assert.Contains("m_PresentName: 1EndlessTickets", Game.Run("tap MessageBoxButton"));
            Game.Run("tap m_BtnClaim");
            Assert.Equal(tickets + 1, UserDataItem.GetItemCount(Item.UniqKey.EndlessTickets));
            // It is matched by id, so any other presents may stay.
            Assert.DoesNotContain(UserDataPresent.GetAllPresents(), p => p.id == ticket.id);
        }
    }
}
