/*
 * Builds a mass-cloned view model from the dialog result, a parent object and a helper.
 */
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor {
    public interface IMassCloneable {
        global::Common.ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
    }
}
