/*
 * UserDataPresent's mailbox and its new-mail notice are tested together. MailFlag subscribes and
 * keeps the last bool it is sent. SetData seeds one present and SetNortificationsOff must leave
 * the flag false; AddPresent of two more must set it. RemovePresent takes ids as strings, so
 * removing "1" and "3" leaves only present 2. The flag unsubscribes at the end so the shared
 * publisher does not keep it.
 */
using System.Linq;
using BriteVel;
using EldeVio.House;
using House;
using Xunit;

namespace Tests
{
    public class PresentTests
    {
        class MailFlag : ISubscriberDataOnly<bool>
        {
            public bool hasNew;

            public void Event(bool eventData) { hasNew = eventData; }
        }

        [Fact]
        public void TheMailboxKeepsAddedPresentsUntilTheyAreRemovedAndFlagsNewMail()
        {
            MailFlag flag = new MailFlag();
            UserDataPresent.SetData(new[] { new PresentData(1, PresentData.PresentType.Coins, "0", 100, "", "") });
            UserDataPresent.Subscribe(flag);
            UserDataPresent.SetNortificationsOff();
            Assert.False(flag.hasNew);

            UserDataPresent.AddPresent(new[] { new PresentData(2, PresentData.PresentType.Item, "1", 1, "", ""), new PresentData(3, PresentData.PresentType.Tenant, "u1", 1, "", "") });
            Assert.True(flag.hasNew);
            UserDataPresent.RemovePresent(new[] { "1", "3" });
            Assert.Equal(new[] { 2 }, UserDataPresent.GetAllPresents().Select(p => p.id));
            UserDataPresent.UnSubscribe(flag);
        }
    }
}
