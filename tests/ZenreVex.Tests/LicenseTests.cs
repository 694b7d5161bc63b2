/*
 * Runs the program's licence and update client against VendorServer instances started in the test
 * process on loopback, and checks LicenseProvider's stake rules and the licence window's values
 * directly. A server test calls StartServer and then ConnectProgramSender, which writes the
 * server's ports into the static ServersProvider.ServerInfo settings, initializes LicenseModule
 * and exchanges keys; requests then go through that sender. The tests set LicenseProvider's stored
 * answers and a Workflow repository, and put them back in finally blocks. Dispose stops every
 * server started through StartServer.
 */
using System;
using System.Linq;
using System.IO.Compression;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using VendorServerStub;
using Xunit;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The program's side of the licence jobs against the stand-in vendor server: the sender that
    /// LicenseModule registers, at the address in ServersProvider's settings.
    /// </summary>
    public partial class LicenseTests : IDisposable
    {
        /// <summary>
        /// Every server made by StartServer lands here, so Dispose can stop it even when a test
        /// fails partway through.
        /// </summary>
        private readonly List<VendorServer> servers = new List<VendorServer>();

        public void Dispose()
        {
            servers.ForEach(x => x.Stop());
        }

        [Fact]
        public async Task Registration_WithASerialTheStandInRefuses_IsNotVerified()
        {
            // A new random Guid is sent on each run, so the refusal does not depend on any fixed
            // serial.
            var sender = ConnectProgramSender(StartServer(new VendorServerOptions()));

            var answer = await sender.RequestUntilConnectedAsync(new VerifySerialRequest { Serial = Guid.NewGuid() }, null);

            Assert.False(answer.IsSerialVerified);
        }

        [Fact]
        public async Task LicenseProvider_TakesTheStandInsAnswersAsRefusals()
        {
            var sender = ConnectProgramSender(StartServer(new VendorServerOptions()));

            // The checks below read the licence state from these static fields rather than taking
            // it as arguments; TrialInfo and SubscriptionInfo decrypt the stored answers with the
            // stored decryptor.
            LicenseProvider.TrialInfoAnswer = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), null);
            LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), null);
            LicenseProvider.Decryptor = sender.Decryptor;
            try
            {
                Assert.False(LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                Assert.False(LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive);
                Assert.False(LicenseProvider.IsPackPurchased("any-pack"));
                // Hits(Hand) has no free tier: without a trial or subscription even the smallest stake fails.
                Assert.False(LicenseProvider.Hits(Cash(0.02, false)));
            }
            finally
            {
                // These are reset so later tests in the same process do not pick up this server's
                // answers from the static fields.
                LicenseProvider.TrialInfoAnswer = null;
                LicenseProvider.LicenseInfoAnswer = null;
            }
        }

        /// <summary>
        /// The licensed start's step after the licence answer: profiles of packs that must go
        /// when not purchased are removed, the others stay.
        /// </summary>
        [Fact]
        public async Task LicensedStart_RemovesProfilesOfPacksNotPurchased()
        {
            var sender = ConnectProgramSender(StartServer(new VendorServerOptions()));
            // A default server grants no pack, as the previous test shows for any pack id, so the
            // pack used below counts as not purchased.
            LicenseProvider.LicenseInfoAnswer = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), null);
            LicenseProvider.Decryptor = sender.Decryptor;
            // The current repository is kept so finally can register it again; the removal below
            // works on whatever Repository<HudProfile> Workflow holds at that moment.
            var previous = Workflow.Get<Repository<Model.HudProfile>>();
            var profiles = Workflow.RegisterInstance(new Repository<Model.HudProfile>(null, Path.GetTempPath(), ".hud", Path.GetTempPath()));
            var removable = new Model.HudProfile { Id = 1, PackId = "pack", ShouldBeRemovedIfNotPurchased = true };
            var lockedKept = new Model.HudProfile { Id = 2, PackId = "pack" };
            var own = new Model.HudProfile { Id = 3 };
            // There are three cases. Removable has a pack and the removal flag, lockedKept has a
            // pack but no flag, and own has no pack. Only the first should go, and the other two
            // keep their order.
            new[] { removable, lockedKept, own }.ToList().ForEach(profiles.AddObject);
            try
            {
                Model.ModelModule.RemoveHighlyLockedMultiEntities<Model.HudProfile>();

                Assert.Equal(new[] { lockedKept, own }, profiles.ListObjects);
            }
            finally
            {
                Workflow.RegisterInstance(previous);
                LicenseProvider.LicenseInfoAnswer = null;
            }
        }

        [Fact]
        public void Hits_WithoutTrialOrSubscription_TakesOnlyTheFreeTier()
        {
            // These pairs mark the free tier's limits: no-limit cash up to a $0.25 big blind
            // ($0.50 fails), limit cash up to $1 ($2 fails), and tournaments up to a $9 buy-in
            // ($10 fails).
            Assert.True(LicenseProvider.Hits(Cash(0.25, false), null, null));
            Assert.False(LicenseProvider.Hits(Cash(0.5, false), null, null));
            Assert.True(LicenseProvider.Hits(Cash(1, true), null, null));
            Assert.False(LicenseProvider.Hits(Cash(2, true), null, null));
            Assert.True(LicenseProvider.Hits(Tourney(9), null, null));
            Assert.False(LicenseProvider.Hits(Tourney(10), null, null));

            // An inactive trial and an expired subscription count as none.
            var inactiveTrial = new TrialInfo { IsActive = false, DateEnds = DateTime.Now.AddDays(10) };
            // This subscription's own limit would allow the $0.50 stake. The false result
            // therefore shows that its past end date makes it ignored, so the free tier applies.
            var expired = new SubscriptionInfo { IsActive = true, DateEnds = DateTime.Now.AddDays(-1), NlCashMaxBb = 10000 };
            Assert.False(LicenseProvider.Hits(Cash(0.5, false), inactiveTrial, expired));
        }

        [Fact]
        public void Hits_WithAnActiveSubscription_TakesStakesUpToItsLimits()
        {
            // Limits are in cents: 100 allows a $1 no-limit big blind, 400 a $4 limit big blind
            // and 2200 a $22 buy-in. The next stake up in each pair below fails.
            var subscription = new SubscriptionInfo
            {
                IsActive = true,
                DateEnds = DateTime.Now.AddDays(30),
                NlCashMaxBb = 100,
                LimCashMaxBb = 400,
                MaxBuyIn = 2200
            };

            Assert.True(LicenseProvider.Hits(Cash(1, false), null, subscription));
            Assert.False(LicenseProvider.Hits(Cash(2, false), null, subscription));
            Assert.True(LicenseProvider.Hits(Cash(4, true), null, subscription));
            Assert.False(LicenseProvider.Hits(Cash(6, true), null, subscription));
            Assert.True(LicenseProvider.Hits(Tourney(22), null, subscription));
            Assert.False(LicenseProvider.Hits(Tourney(33), null, subscription));

            // The subscription's limits replace the free tier.
            subscription.NlCashMaxBb = 10;
            // 10 cents is below the $0.25 big blind that the free tier would have accepted, so
            // this stake now fails.
            Assert.False(LicenseProvider.Hits(Cash(0.25, false), null, subscription));
        }

        /// <summary>
        /// What the licence window shows of a licence answer encrypted for the client's key, as the
        /// server sends it: limits in dollars, stakes allowed while the subscription runs, and the
        /// end of the first active pack (an ended pack does not count).
        /// </summary>
        [Fact]
        public void SubscriptionValues_FromALicenceAnswer()
        {
            // One RSA key both encrypts the packets and is handed to SubscriptionValues to read
            // them.
            var key = new System.Security.Cryptography.RSACryptoServiceProvider(2048);
            var starts = new DateTime(2020, 1, 1);
            var subscription = new SubscriptionInfo { IsActive = true, DateStarts = starts, DateEnds = DateTime.Today.AddDays(30), NlCashMaxBb = 100, LimCashMaxBb = 450, MaxBuyIn = 2200 };
            var packs = new PurchasedPacksInfo();
            // There are three packs: one ended yesterday, one ends in 20 days and one in 10. The
            // message below takes the 10-day date, not the first one inserted and not the ended
            // one.
            packs.DateEndsByPackId["ended"] = DateTime.Today.AddDays(-1);
            packs.DateEndsByPackId["later"] = DateTime.Today.AddDays(20);
            packs.DateEndsByPackId["sooner"] = DateTime.Today.AddDays(10);
            // This is a local function so that each call encrypts the current state of
            // subscription and packs. That lets the second half change them and rebuild the
            // answer.
            LicenseInfoAnswer Answer() => new LicenseInfoAnswer
            {
                EncryptedSubscriptionInfo = EncryptedPacket.Encrypt(subscription, Guid.Empty, key, null),
                EncryptedPurchasedPacksInfo = EncryptedPacket.Encrypt(packs, Guid.Empty, key, null),
            };

            var values = new SubscriptionValues(Answer(), key);
            Assert.Equal((starts, subscription.DateEnds), (values.DateStarts, values.DateEnds));
            // Cents become dollars with trailing zeros dropped: 2200 gives $22, 100 gives $1 and
            // 450 gives $4.5.
            Assert.Equal(("$22", "$1", "$4.5"), (values.MaxBuyInString, values.MaxBbNlCashString, values.MaxBbLimCashString));
            Assert.True(values.IsPokerStrategyStakesAllowed && values.IsIpokerStakesAllowed);
            Assert.Equal("Packs expire " + DateTime.Today.AddDays(10).ToShortDateString(), values.PacksExpireMessage);

            // An ended subscription allows no stakes; without active packs there is no message.
            subscription.DateEnds = DateTime.Today.AddDays(-1);
            packs.DateEndsByPackId.Clear();
            values = new SubscriptionValues(Answer(), key);
            Assert.False(values.IsPokerStrategyStakesAllowed || values.IsIpokerStakesAllowed);
            Assert.Equal(string.Empty, values.PacksExpireMessage);
        }

        [Fact]
        public async Task RequiredUpdate_IsDownloadedIntoUpdateZip()
        {
            // The unique name keeps runs from sharing the file. The entry's 2000 repeated words
            // give the archive a real size for the progress events to report.
            var zipPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            using (var entry = new StreamWriter(zip.CreateEntry("installupdate.txt").Open()))
            {
                entry.Write(string.Concat(Enumerable.Repeat("update ", 2000)));
            }
            try
            {
                // The options set FilePort to 0; ConnectProgramSender then copies whatever
                // FilePort the started server reports into the settings used for the download.
                var server = StartServer(new VendorServerOptions { Version = "9.9.9.9", IsRequired = true, FilePort = 0, UpdateZipPath = zipPath });
                var sender = ConnectProgramSender(server);
                var versionInfo = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = "1.0.0.0" }, null);
                Assert.True(versionInfo.IsRequired);

                var observer = new RecordingDownloadObserver();
                // The download goes through the file port in ServersProvider's settings and writes
                // update.zip to the working folder, which is read back below by that relative
                // path.
                await UpdateHelper.DownloadUpdateAsync(observer);

                var expected = File.ReadAllBytes(zipPath);
                Assert.Equal(expected, File.ReadAllBytes("update.zip"));
                // The event order must be exactly started, the size announced by the server, then
                // completed. Byte chunks are summed separately so this list does not depend on how
                // the stream was split.
                Assert.Equal(new[] { "started", "size " + expected.Length, "completed" }, observer.Events);
                Assert.Equal(expected.Length, observer.BytesReceived);

                // A connection that ends before the announced size is an unfinished download.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                // Pointing FileRequestPort at this listener sends the next download here instead
                // of to the vendor server.
                ServersProvider.ServerInfo.FileRequestPort = ((IPEndPoint)listener.LocalEndpoint).Port;
                // The server side reads and discards the length-prefixed request, announces the
                // full length as a 4-byte int, then sends only half the bytes and closes the
                // connection.
                var serving = Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var stream = client.GetStream())
                    {
                        new BinaryReader(stream).ReadBytes(stream.ReadLengthPrefix());
                        stream.Write(BitConverter.GetBytes(expected.Length));
                        stream.Write(expected, 0, expected.Length / 2);
                    }
                });
                var cut = new RecordingDownloadObserver();
                // The client must fail with EndOfStreamException when the stream closes before the
                // announced length has arrived.
                await Assert.ThrowsAsync<EndOfStreamException>(() => UpdateHelper.DownloadUpdateAsync(cut));
                // Awaiting the serving task surfaces any error from the listener side before the
                // test ends.
                await serving;
                listener.Stop();
                Assert.DoesNotContain("completed", cut.Events);
            }
            finally
            {
                // Both files are removed even on failure; update.zip sits in the working folder.
                File.Delete(zipPath);
                File.Delete("update.zip");
            }
        }

        /// <summary>
        /// Logs the lifecycle calls as strings in call order and keeps a running total of received
        /// bytes.
        /// </summary>
        private class RecordingDownloadObserver : IDownloadProgressObserver
        {
            public readonly System.Collections.Generic.List<string> Events = new System.Collections.Generic.List<string>();

            public int BytesReceived;

            public void OnDownloadStarted() => Events.Add("started");

            public void OnDownloadSizeKnown(int bytesToDownloadCount) => Events.Add("size " + bytesToDownloadCount);

            public void OnBytesReceived(int bytesCount) => BytesReceived += bytesCount;

            public void OnDownloadCompleted() => Events.Add("completed");
        }

        /// <summary>
        /// The server is added to the list before Start, so Dispose still calls Stop on it if Start
        /// throws.
        /// </summary>
        private VendorServer StartServer(VendorServerOptions options)
        {
            var server = new VendorServer(options);
            servers.Add(server);
            server.Start();
            return server;
        }

        /// <summary>Points the settings at the server, registers the program's sender and exchanges keys.</summary>
        private static EncryptedMessageSender ConnectProgramSender(VendorServer server)
        {
            // These are written before Initialize, since the registered sender takes its address
            // from these settings. A server without a file port leaves FileRequestPort at 0.
            ServersProvider.ServerInfo.ServerIp = IPAddress.Loopback.ToString();
            ServersProvider.ServerInfo.Port = server.Port;
            ServersProvider.ServerInfo.FileRequestPort = server.FilePort ?? 0;
            new LicenseModule().Initialize();

            var sender = Workflow.Get<EncryptedMessageSender>();
            // Asserting here stops a broken test at the key exchange rather than at a later
            // encrypted request.
            Assert.True(sender.RequestKey());
            return sender;
        }

        /// <summary>
        /// For example, Cash(0.5, false) gives the header "Hold'em No Limit ($0.25/$0.5 USD)", with
        /// every amount in the hand based on a $0.50 big blind.
        /// </summary>
        private static Hand Cash(double bigBlind, bool isLimit)
        {
            return PokerStarsHand($"Hold'em {(isLimit ? "Limit" : "No Limit")} (${bigBlind / 2}/${bigBlind} USD)", "$", bigBlind);
        }

        /// <summary>
        /// Tourney(9) puts "$9+$0" in the header. Amounts are chips with no currency sign and a big
        /// blind of 20, matching level 10/20.
        /// </summary>
        private static Hand Tourney(double buyIn)
        {
            return PokerStarsHand($"Tournament #90001, ${buyIn}+$0 USD Hold'em No Limit - Level I (10/20)", "", 20);
        }

        /// <summary>A two-player hand the small blind folds, read by the program's own parser.</summary>
        private static Hand PokerStarsHand(string game, string currency, double bigBlind)
        {
            // Invariant culture keeps the decimal point a dot in the seat, blind and pot amounts,
            // whatever the machine's culture.
            var culture = System.Globalization.CultureInfo.InvariantCulture;
            string Amount(double value) => currency + value.ToString(culture);
            // Both players start with 100 big blinds. The small blind folds, half the big blind is
            // returned and the pot equals one big blind with no rake, so the hand adds up at any
            // stake. Lines are joined with CRLF, and the text ends with one.
            return Hand.FromHandHistoryOrThrow(string.Join("\r\n",
                $"PokerStars Hand #200000000003: {game} - 2020/06/01 07:00:00 ET",
                "Table 'Alpha II' 6-max Seat #1 is the button",
                $"Seat 1: Ann ({Amount(bigBlind * 100)} in chips)",
                $"Seat 2: Hero ({Amount(bigBlind * 100)} in chips)",
                $"Ann: posts small blind {Amount(bigBlind / 2)}",
                $"Hero: posts big blind {Amount(bigBlind)}",
                "*** HOLE CARDS ***",
                "Dealt to Hero [Ah Kd]",
                "Ann: folds ",
                $"Uncalled bet ({Amount(bigBlind / 2)}) returned to Hero",
                $"Hero collected {Amount(bigBlind)} from pot",
                "*** SUMMARY ***",
                $"Total pot {Amount(bigBlind)} | Rake {Amount(0)}") + "\r\n", null, new DataView.RegHelper_EveryoneFish());
        }
    }
}
