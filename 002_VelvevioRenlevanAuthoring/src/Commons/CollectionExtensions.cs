/*
 * Copies a sequence into a new ObservableCollection and appends one extra item unless it is null,
 * leaving the source sequence unchanged.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Velvevio.Renlevan.Authoring.Commons
{
    public static class CollectionExtensions
    {
        public static ObservableCollection<T> AddRangePlus<T>(this IEnumerable<T> range, T newLine)
        {
            var result = new ObservableCollection<T>();
            foreach (T item in range)
            {
                result.Add(item);
            }
            // When T is a value type this check always passes, so the extra item is always
            // appended.
            if (newLine != null)
            {
                result.Add(newLine);
            }
            return result;
        }
    }
}
