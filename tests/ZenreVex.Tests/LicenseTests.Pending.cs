// Not yet in the build (the test project's "Not yet in the build" group removes it): it needs
// UpdateHelper (waits for ApplicationHelper). Take the line out once it compiles.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using ClientServerCommon;
using VendorServerStub;
using Xunit;
using ZenreVex.Common;

namespace ZenreVex.Tests
{
    public partial class LicenseTests
    {
        [Fact]
        public async Task RequiredUpdate_IsDownloadedIntoUpdateZip()
        {
            var zipPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            using (var zip = ZipFile.Open(zipPath, ZipArchiveMode.Create))
            using (var entry = new StreamWriter(zip.CreateEntry("installupdate.txt").Open()))
            {
                entry.Write(string.Concat(Enumerable.Repeat("update ", 2000)));
            }
            try
            {
                var server = StartServer(new VendorServerOptions { Version = "9.9.9.9", IsRequired = true, FilePort = 0, UpdateZipPath = zipPath });
                var sender = ConnectProgramSender(server);
                var versionInfo = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = "1.0.0.0" }, null);
                Assert.True(versionInfo.IsRequired);

                var observer = new RecordingDownloadObserver();
                await UpdateHelper.DownloadUpdateAsync(observer);

                var expected = File.ReadAllBytes(zipPath);
                Assert.Equal(expected, File.ReadAllBytes("update.zip"));
                Assert.Equal(new[] { "started", "size " + expected.Length, "completed" }, observer.Events);
                Assert.Equal(expected.Length, observer.BytesReceived);
            }
            finally
            {
                File.Delete(zipPath);
                File.Delete("update.zip");
            }
        }

        private class RecordingDownloadObserver : IDownloadProgressObserver
        {
            public readonly System.Collections.Generic.List<string> Events = new System.Collections.Generic.List<string>();

            public int BytesReceived;

            public void OnDownloadStarted() => Events.Add("started");

            public void OnDownloadSizeKnown(int bytesToDownloadCount) => Events.Add("size " + bytesToDownloadCount);

            public void OnBytesReceived(int bytesCount) => BytesReceived += bytesCount;

            public void OnDownloadCompleted() => Events.Add("completed");
        }
    }
}
