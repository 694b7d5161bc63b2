using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Registers the program's common services: dialogs, the filter editor, images, the
    /// fingerprint, and starts the garbage-collection, memory and thread-pool watchers.
    /// </summary>
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());
            Workflow.RegisterInstance<IFileDialogs>(new FileDialogs());
            Workflow.RegisterInstance<IFingerPrintProvider>(new FingerPrintProvider());
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorSevice());
            Workflow.RegisterInstance(new ImageCache());
            Workflow.RegisterInstance(new GCNotifier(new GCLogger()).Start());
            Workflow.RegisterInstance(new MemoryTelemetry().Start());
            Workflow.RegisterInstance(new ThreadPoolLogger().Launch());
        }
    }
}
