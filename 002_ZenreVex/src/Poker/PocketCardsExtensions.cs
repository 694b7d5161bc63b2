/*
 * A non-static class with only an empty constructor and no other members.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public class PocketCardsExtensions    
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PocketCardsExtensions()
        {
        }       
    }
}
