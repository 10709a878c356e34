/*
 * Runs an action on each element of a sequence in enumeration order; an exception from the action
 * stops the loop and propagates.
 */
using System;
using System.Collections.Generic;

namespace MELDADEX.Store.Core.EntityFramework.Extensions
{
    public static class EnumerableExtension
    {
        public static void Each<T>(this IEnumerable<T> enumberable, Action<T> action)
        {
            foreach (var item in enumberable)
            {
                action(item);
            }
        }
    }

}
