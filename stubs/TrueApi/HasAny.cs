// Stands in for the TrueApi helper library: the HasAny extension that Utils.IAP calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace TrueApi
{
    public static class EnumerableExtensions
    {
        public static bool HasAny<T>(this IEnumerable<T> source, Func<T, bool> predicate) { return source.Any(predicate); }
    }
}
