using Common;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Registers the program's common services: dialogs, the filter, expression stat and badge
    /// editors, images, the fingerprint, and starts the garbage-collection, memory and thread-pool
    /// watchers.
    /// </summary>
    public class CommonModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMessageDialogService>(new MessageDialogService());
            Workflow.RegisterInstance<IFileDialogs>(new FileDialogs());
            Workflow.RegisterInstance<IFingerPrintProvider>(new FingerPrintProvider());
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorSevice());
            Workflow.RegisterInstance<IMultiEntityEditorService<ExpressionStat>>(new MultiEntityEditorService<ExpressionStat>(x => new ExpressionStatViewModel(x)));
            Workflow.RegisterInstance<IMultiEntityEditorService<Badge>>(new MultiEntityEditorService<Badge>(x => new BadgeViewModel(x)));
            Workflow.RegisterInstance(new ImageCache());
            Workflow.RegisterInstance(new GCNotifier(new GCLogger()).Start());
            Workflow.RegisterInstance(new MemoryTelemetry().Start());
            Workflow.RegisterInstance(new ThreadPoolLogger().Launch());
        }
    }
}
