/*
 * Implements entity search by delegating to the modal search dialog for the same MultiEntity type,
 * using its default watermark.
 */
using ZenreVex.Model;
using System.Runtime.CompilerServices;

namespace ZenreVex.Common
{
    public class SearchMultiEntityService<T> : ISearchEntityService<T> where T : MultiEntity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Search()
        {
            return SearchMultiEntityDialogService.ShowSearchDialog<T>();
        }
    }
}
