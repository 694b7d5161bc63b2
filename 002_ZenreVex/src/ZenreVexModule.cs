/*
 * Starts the application's modules in a fixed order and sets application-wide WPF defaults.
 * Initialize records available memory, registers a memory logger, initializes the shared and
 * feature modules, registers the HUD controller just before the HUD module, and ends by loading
 * marked hands into the Workflow registry. OverrideMetadata makes Roboto the default font for text
 * elements and text blocks, and keeps tooltips open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.Replayer;
using ZenreVex.Telemetry;
using HudBase;
using System.Diagnostics;
using ZenreVex.DataView;
using ZenreVex.RangeResearch;

namespace ZenreVex
{
    public class ZenreVexModule
    {
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            Trace.Close();

            Telemetric.Main.TrackMetric(TeleMetrics.AvailableMemoryMb, new MemoryProvider().GetAvailableMemoryMb(), null);
            Workflow.RegisterInstance(new MemoryLogger().Start());

            // The global:: qualifier selects the top-level Common namespace's module rather than
            // ZenreVex.Common's, which is initialized on the next line. Both run.
            new global::Common.CommonModule().Initialize(eventAggregator);

            new Common.CommonModule().Initialize();
            new ModelModule().Initialize();
            new DatabaseModule().Initialize();
            new EditorModule().Initialize();
            new ReplayerModule().Initialize();
            new ImportModule().Initialize();
            new DataViewModule().Initialize();
            new LicenseModule().Initialize();
            // Registered before HudModule initializes, so the instance can already be fetched from
            // Workflow during that step.
            Workflow.RegisterInstance(new HudBaseController());
            new HudModule().Initialize();

            PacksProvider.CheckUserPacksIds();
            new RangeResearchModule().Init();

            Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());
        }

        /// <summary>
        /// WPF throws when metadata is overridden twice for the same type, so this must run only
        /// once. It should run before the affected elements are created.
        /// </summary>
        public static void OverrideMetadata()
        {
            var roboto = new FontFamily(new System.Uri("pack://application:,,,/materialgglDesign;component/", System.UriKind.Absolute),
                 "./Resources/Roboto/#Roboto");

            TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement), new FrameworkPropertyMetadata(roboto));
            // The value is in milliseconds, so int.MaxValue keeps tooltips open for about 24 days.
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(int.MaxValue));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock), new FrameworkPropertyMetadata(roboto));
        }
    }
}
