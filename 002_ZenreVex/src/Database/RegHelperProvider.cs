/*
 * Lazily resolves and keeps the IRegHelper from Workflow. A null result is not kept, so the next
 * access asks again.
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Database
{
    public class RegHelperProvider
    {
        public static IRegHelper Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => reg ?? (reg = Workflow.Get<IRegHelper>());
        }

        private static IRegHelper reg;
    }
}
