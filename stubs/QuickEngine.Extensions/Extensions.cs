// Stand-in for QuickEngine's extensions (QuickEngine.Extensions): the list extension the game calls.
using System.Collections.Generic;

namespace QuickEngine.Extensions
{
    public static class ListExtensions
    {
        public static bool IsNullOrEmpty<T>(this IList<T> list) => list == null || list.Count == 0;
    }
}
