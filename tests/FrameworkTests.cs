/*
 * Framework pieces are tested one at a time. Requests and responses go through Protocol's
 * serialize and deserialize steps. PublisherMass is driven by listeners that change it during a
 * send. TimerSimple is stepped by Program.Run while TimeManager pauses, and TGA files are written
 * and read back by TGAHandler and LoaderManager. LocalManager reads a localization file written
 * for the test. The time, image and localization tests use shared state (the frame loop, files
 * under Frames.TempFolder, LocalManager's language and files), so each sets up what it reads.
 */
using Play;
using System.Collections.Generic;
using System.IO;
using BriteVel;
using BriteVel.Asset;
using EldeVio;
using EldeVio.Request;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class FrameworkTests
    {
        // --- the wire format ---

        [Fact]
        public void ARequestAndItsResponseCrossTheWireFormat()
        {
            // Serialize packs id 7 and the request into a dictionary. Deserialize turns it back
            // into the id, the request's type and its still-encoded data, and DeserializeData then
            // reads that data as the type named.
            SerializeResult sent = Protocol.Serialize(7, new FurnitureBuy { furnitureId = "0203", amount = 2 });
            DeserializeResult received = Protocol.Deserialize(sent.dictionary);
            Assert.Equal(7L, received.id);
            Assert.Equal(typeof(FurnitureBuy), received.type);
            FurnitureBuy request = Protocol.DeserializeData<FurnitureBuy>(received.data);
            Assert.Equal("0203", request.furnitureId);
            Assert.Equal(2, request.amount);

            // A response goes the same way as a request, under the same id; DeserializeData is
            // given the response type to read it.
            var answer = new FurnitureBuy.Response(FurnitureBuy.Response.Result.Success, new[] { new EldeVio.House.FurnitureItem("a1", "0203") }, 1234);
            DeserializeResult back = Protocol.Deserialize(Protocol.Serialize(7, answer).dictionary);
            FurnitureBuy.Response response = Protocol.DeserializeData<FurnitureBuy.Response>(back.data);
            Assert.Equal(1234, response.gold);
            Assert.Equal("0203", response.furnitureData[0].dbId);
        }

        [Fact]
        public void HandshakeAndOnConnectedKeepTheirPinnedTypeIndices()
        {
            // Key 254 of the serialized dictionary holds the type index. Handshake must stay at 0
            // and OnConnected at 2 whatever id they go with, and Handshake.Result must still be
            // recognised by type on the way back.
            Assert.Equal(0, Protocol.Serialize(-1, new Handshake { vClient = 8 }).dictionary[254]);
            Assert.Equal(2, Protocol.Serialize(-2, new OnConnected()).dictionary[254]);
            Assert.Equal(typeof(Handshake.Result), Protocol.Deserialize(Protocol.Serialize(1, new Handshake.Result(Handshake.Message.OK, "")).dictionary).type);
        }

        // --- publishers ---

        class Listener : ISubscriberDataOnly<int>
        {
            /// <summary>
            /// Every event received, in order, so a test can compare the whole sequence.
            /// </summary>
            public readonly List<int> got = new List<int>();
            /// <summary>
            /// Optional hook run after the event is recorded, used to change the publisher from
            /// inside a send.
            /// </summary>
            public System.Action<int> onEvent;

            public void Event(int eventData)
            {
                got.Add(eventData);
                if (onEvent != null) onEvent(eventData);
            }
        }

        [Fact]
        public void PublisherMassSendsToEveryListenerAndDropsOneRemovedDuringASend()
        {
            var publisher = new PublisherMass<int>();
            Listener a = new Listener(), b = new Listener();
            publisher.Add(a);
            publisher.Add(b);
            // Each listener removes the other when it gets an event. a gets event 1 first and
            // removes b, so b's empty list shows it was dropped from the send already running; a
            // is still there for event 2.
            a.onEvent = e => publisher.Remove(b);
            b.onEvent = e => publisher.Remove(a);
            publisher.Send(1);
            publisher.Send(2);
            Assert.Equal(new[] { 1, 2 }, a.got);
            Assert.Empty(b.got);
        }

        [Fact]
        public void PublisherMassQueuesASendMadeDuringASend()
        {
            var publisher = new PublisherMass<int>();
            Listener a = new Listener(), b = new Listener();
            publisher.Add(a);
            publisher.Add(b);
            // a sends 2 while 1 is still being delivered. b reading 1 then 2 shows the inner send
            // waits until the outer one has reached every listener.
            a.onEvent = e => { if (e == 1) publisher.Send(2); };
            publisher.Send(1);
            Assert.Equal(new[] { 1, 2 }, a.got);
            Assert.Equal(new[] { 1, 2 }, b.got);
        }

        // --- time ---

        class TimerProbe : MonoBehaviour
        {
            /// <summary>
            /// One-second interval; each Update that returns true counts as a fire.
            /// </summary>
            public TimerSimple timer = new TimerSimple(1f);
            public int fired;

            void Update()
            {
                if (timer.Update()) fired++;
            }
        }

        [Fact]
        public void TimerSimpleFiresOnItsIntervalAndStopsWhileAnyOwnerPausesTime()
        {
            TimerProbe probe = new GameObject("timer").AddComponent<TimerProbe>();
            object popup = new object(), battleItem = new object();
            // 2.05 seconds of frames give two fires of the 1-second timer; the extra 0.05 keeps
            // the second fire off the very end of the run.
            Program.Run(2.05f);
            Assert.Equal(2, probe.fired);

            // Two owners pause time and only one resumes, so time stays paused and two more
            // seconds add no fire.
            TimeManager.Pause(popup);
            TimeManager.Pause(battleItem);
            TimeManager.Resume(popup);
            Program.Run(2f);
            Assert.Equal(2, probe.fired);

            // Once the last owner resumes, one more second brings the third fire.
            TimeManager.Resume(battleItem);
            Program.Run(1f);
            Assert.Equal(3, probe.fired);
            // Destroyed so its Update does not run during later tests' frames.
            Object.Destroy(probe.gameObject);
        }

        // --- images ---

        [Fact]
        public void TgaHandlerSavesAndLoadsAnImage()
        {
            string path = Path.Combine(Frames.TempFolder, "maison_test_saved.tga");
            byte[] pixels = { 1, 2, 3, 4, 5, 6, 7, 8 };
            // Width 2, height 1 at 32 bits per pixel needs 2 × 4 = 8 bytes, exactly the length of
            // pixels, which must come back unchanged.
            TGAHandler.Save(path, 2, 1, 32, 2, pixels);
            TGAHandler.TGA tga = TGAHandler.Load(path);
            Assert.Equal(2, tga.header.width);
            Assert.Equal(32, tga.header.bitsPerPixel);
            Assert.Equal(pixels, tga.pixels);
        }

        [Fact]
        public void LoaderManagerReadsThirtyTwoAndEightBitTgaFiles()
        {
            string path32 = Path.Combine(Frames.TempFolder, "maison_test_32.tga");
            TGAHandler.Save(path32, 1, 1, 32, 2, new byte[] { 10, 20, 30, 40 });
            // The 32-bit file loads as ARGB32. Its stored bytes 10, 20, 30, 40 come out as r 30, g
            // 20, b 10, a 40, so the loader reads TGA's blue, green, red, alpha order.
            Texture2D colour = LoaderManager.LoadTGATexture(path32);
            Assert.Equal(TextureFormat.ARGB32, colour.format);
            Assert.Equal(new Color32(30, 20, 10, 40), colour.GetPixels32()[0]);

            string path8 = Path.Combine(Frames.TempFolder, "maison_test_8.tga");
            // Two 8-bit pixels, 0 and 200. Loaded as Alpha8, the second pixel's value lands in
            // alpha.
            TGAHandler.Save(path8, 2, 1, 8, 3, new byte[] { 0, 200 });
            Texture2D alpha = LoaderManager.LoadTGATexture(path8);
            Assert.Equal(TextureFormat.Alpha8, alpha.format);
            Assert.Equal(200, alpha.GetPixels32()[1].a);
        }

        // --- localization ---

        [Fact]
        public void LocalManagerGivesTheTextOfTheChosenLanguage()
        {
            // The trailing slash lets the file name below be appended by plain concatenation.
            string folder = Path.Combine(Frames.TempFolder, "maison_test_local") + "/";
            Directory.CreateDirectory(folder);
            // Each entry's text array follows the order of lang: jp first, en second.
            File.WriteAllText(folder + "localization.json",
                "{\"lang\":[{\"enumName\":\"jp\",\"display\":\"日本語\"},{\"enumName\":\"en\",\"display\":\"English\"}],\"separDigit\":\"#\",\"separName\":\"$\"," +
                "\"data\":[{\"id\":\"code.test\",\"desc\":\"\",\"text\":[\"テスト\",\"Test\"]}]}");
            // Clear drops files and settings left by earlier tests before the language is set and
            // the file is added.
            LocalManager.Clear();
            LocalManager.SetLanguage(LocalFile.Language.en);
            LocalManager.AddLocalFile(LocalFile.GetFrom(folder));

            Assert.Equal("Test", LocalManager.GetText("code.test"));
            LocalManager.SetLanguage(LocalFile.Language.jp);
            Assert.Equal("テスト", LocalManager.GetText("code.test"));
            // An id that no added file holds gives LocalFile.INVALID rather than an error.
            Assert.Equal(LocalFile.INVALID, LocalManager.GetText("code.unknown"));
        }
    }
}
