using System;
using System.IO;
using System.Text;
using Common;
using Ionic.Zip;
using Xunit;
using ZenreVex.Database;

namespace ZenreVex.Tests
{
    /// <summary>
    /// The helper programs the program starts as it shuts down, called on their arguments (no
    /// program runs here, so their wait for it ends at once), in folders of the test's own.
    /// </summary>
    [Collection(nameof(SettingsTests))]
    public class HelperProgramsTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "zv_helpers_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }

        /// <summary>
        /// SwitchDatabase leaves the settings ConfigDbServer reads at the start: a custom server
        /// with the given login, or the own server when host and port are its own.
        /// </summary>
        [Fact]
        public void SwitchDatabase_WritesTheServerAndDatabaseThatConfigDbServerReads()
        {
            string previous = SingleFileObject<ConfigDbServer>.Directory;
            SingleFileObject<ConfigDbServer>.Directory = directory;
            try
            {
                SwitchDatabase.Program.Switch(new[] { "db.example", "5433", "analyst", "pass word", "other" });
                ConfigDbServer config = new ConfigDbServer().Load();
                Assert.True(config.IsUsingCustomServer);
                Assert.Equal(("db.example", 5433, "analyst", "pass word", "other"),
                    (config.ServerConnection.Host, config.ServerConnection.Port, config.ServerConnection.User, config.ServerConnection.Password, config.DatabaseName));

                SwitchDatabase.Program.Switch(new[] { ConfigDbServer.DefaultHost, ConfigDbServer.DefaultPort.ToString(), "analyst", "", "third" });
                config = new ConfigDbServer().Load();
                Assert.False(config.IsUsingCustomServer);
                Assert.Equal(ConfigDbServer.DefaultUser, config.ServerConnection.User);
                Assert.Equal("third", config.DatabaseName);
            }
            finally
            {
                SingleFileObject<ConfigDbServer>.Directory = previous;
            }
        }

        /// <summary>
        /// installupdate unpacks update.zip over the program's folder once the updaterequested
        /// marker is there, and removes both; without the marker (download not finished) it
        /// leaves everything as it is.
        /// </summary>
        [Fact]
        public void InstallUpdate_UnpacksUpdateZipOverTheProgramFolder_OnceRequested()
        {
            string working = Path.Combine(directory, "working");
            string program = Path.Combine(directory, "program");
            Directory.CreateDirectory(working);
            Directory.CreateDirectory(Path.Combine(program, "Config"));
            File.WriteAllText(Path.Combine(program, "ZenreVex.dll"), "old");
            File.WriteAllText(Path.Combine(program, "Config", "kept.proto"), "settings");
            using (var zip = new ZipFile())
            {
                zip.AddEntry("ZenreVex.dll", "new", Encoding.UTF8);
                zip.AddEntry("Resources/added.txt", "added", Encoding.UTF8);
                zip.Save(Path.Combine(working, "update.zip"));
            }

            InstallUpdate.Program.Install(working, program);
            Assert.Equal("old", File.ReadAllText(Path.Combine(program, "ZenreVex.dll")));
            Assert.True(File.Exists(Path.Combine(working, "update.zip")));

            File.WriteAllText(Path.Combine(working, "updaterequested"), "");
            InstallUpdate.Program.Install(working, program);
            Assert.Equal("new", File.ReadAllText(Path.Combine(program, "ZenreVex.dll")));
            Assert.Equal("added", File.ReadAllText(Path.Combine(program, "Resources", "added.txt")));
            Assert.Equal("settings", File.ReadAllText(Path.Combine(program, "Config", "kept.proto")));
            Assert.Empty(Directory.GetFiles(working));
        }
    }
}
