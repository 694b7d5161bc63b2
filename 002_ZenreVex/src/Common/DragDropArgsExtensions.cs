using System.Windows;

namespace ZenreVex.Common
{
    public static class DragDropArgsExtensions
    {
        /// <summary>
        /// The object of the given type that the dropped DragInfo carries, or the default when the
        /// drop carries no DragInfo or none of that type.
        /// </summary>
        public static T GetDragData<T>(this DragEventArgs e)
        {
            var dragInfo = e.Data.GetData(typeof(DragInfo)) as DragInfo;
            return dragInfo == null ? default(T) : dragInfo.GetData<T>();
        }
    }
}
