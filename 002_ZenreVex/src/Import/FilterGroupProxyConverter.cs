/*
 * Wraps a model filter group in the proxy used during import, copying its short id and looking up
 * its filter's proxy through the FilterCheckProxyProvider registered in Workflow.
 */
using System;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Import
{
	public class FilterGroupProxyConverter : IConverter<Model.FilterGroup, FilterGroupProxy>
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public FilterGroupProxy Convert(Model.FilterGroup filterGroup)
		{
			if (filterGroup == null)
			{
				throw new ArgumentNullException(nameof(filterGroup));
			}

			return new FilterGroupProxy
			{
				FilterGroup = filterGroup,
				ShortId = filterGroup.ShortId,
				FilterCheckProxy = Workflow.Get<Model.FilterCheckProxyProvider>().GetProxyReference(filterGroup.FilterId)
			};
		}
	}
}
