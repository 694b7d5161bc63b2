/*
 * Receives a dialog's outcome for type T, either as a custom value or as a template.
 */
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor {
    public interface ITemplatedEntityDialogObserver<T> where T : class {
        void OnApplyCustomEntityExecute(T customValue);
        void OnApplyTemplateExecute(Template<T> template);
    }
}
