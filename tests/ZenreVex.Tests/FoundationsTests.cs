/*
 * Checks the shared plumbing other tests lean on: the Workflow registry and its event aggregator,
 * a settings object saved to its protobuf file and loaded back, and resource classes that read
 * their texts from embedded resx files. Each test that changes process-wide state, whether an
 * event subscription or the settings folder, undoes it in a finally block.
 */
using System;
using System.IO;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Import;
using Xunit;

namespace ZenreVex.Tests
{
    public class FoundationsTests
    {
        [Fact]
        public void Workflow_ResolvesARegisteredInstanceByItsTypeAndByAnInterfaceItImplements()
        {
            // Registering one instance makes it the answer for its own type and for the interface
            // it implements.
            var provider = Workflow.RegisterInstance(new FingerPrintProvider());

            Assert.Same(provider, Workflow.Get<FingerPrintProvider>());
            Assert.Same(provider, Workflow.Get<IFingerPrintProvider>());
        }

        [Fact]
        public void Workflow_EventAggregatorDeliversAPublishedEventToItsSubscriber()
        {
            var payload = new object();
            object received = null;
            var manualImportStarted = Workflow.EventAggregator.GetEvent<ManualImportStarted>();
            var token = manualImportStarted.Subscribe(x => received = x, true);

            try
            {
                manualImportStarted.Publish(payload);
            }
            finally
            {
                // Unsubscribing in finally keeps this handler off the shared event even if Publish
                // throws, so later tests do not reach it.
                manualImportStarted.Unsubscribe(token);
            }

            Assert.Same(payload, received);
        }

        [Fact]
        public void SingleFileObject_ConfigSavedToItsProtobufFileLoadsBack()
        {
            var directory = Path.Combine(Path.GetTempPath(), "zenrevex-tests-" + Guid.NewGuid().ToString("N"));
            var oldDirectory = ConfigLogging.Directory;
            // The folder is a static setting, so it is pointed at a fresh temp folder and restored
            // afterwards.
            ConfigLogging.Directory = directory;

            try
            {
                var config = new ConfigLogging { EnableDatabaseLogging = true };
                // Without a file the object itself is the settings.
                Assert.Same(config, config.Load());

                config.Save();

                Assert.True(File.Exists(Path.Combine(directory, "ConfigLogging.proto")));
                // A new instance loads the file, so a different object holding the saved flag
                // shows the value came from disk.
                var loaded = new ConfigLogging().Load();
                Assert.NotSame(config, loaded);
                Assert.True(loaded.EnableDatabaseLogging);
            }
            finally
            {
                ConfigLogging.Directory = oldDirectory;
                if (Directory.Exists(directory))
                    Directory.Delete(directory, true);
            }
        }

        [Fact]
        public void Resources_ReadTheirTextsFromTheEmbeddedResx()
        {
            Assert.Equal("already exists", Properties.Common.AlreadyExists);
            Assert.Equal("Hands per second", Properties.MainWindow.HandsPerSecond);
            Assert.Equal("Reg", global::Common.PropertiesHelper<Properties.DisplayOptions>.GetValue("IsReg"));
        }
    }
}
