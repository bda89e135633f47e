/*
 * Wraps any sequence in a new ObservableCollection for binding. The items are copied when the call
 * runs, so later changes to the source are not seen.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Velvevio.Renlevan.Player.Commons
{
    /// <summary>
    /// コレクション変換の拡張メソッド
    /// </summary>
    public static class CollectionExtensions
    {
        /// <summary>
        /// バインド用の ObservableCollection に変換する
        /// </summary>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new ObservableCollection<T>(source);
        }
    }
}
