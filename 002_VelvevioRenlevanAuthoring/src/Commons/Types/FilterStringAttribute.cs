/*
 * Tags each SkippableTypes field with a text and reads it back by reflection on the enum's field.
 */
using System;

namespace Velvevio.Renlevan.Authoring.Commons.Types
{
    /// <summary>
    /// スキップ可能要素の種類のフィルタ文字列。
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class FilterStringAttribute : Attribute
    {
        public FilterStringAttribute(string filterString)
        {
            this.FilterString = filterString;
        }

        public string FilterString { get; private set; }

        /// <summary>
        /// 種類のフィルタ文字列を取得します。種類に文字列がなければ空文字を返します。
        /// </summary>
        public static string GetFilterString(SkippableTypes type)
        {
            // GetField uses the member name from ToString, so an integer cast to the enum that
            // names no member finds no field and yields an empty string.
            var field = typeof(SkippableTypes).GetField(type.ToString());
            var attribute = field == null ? null : (FilterStringAttribute)GetCustomAttribute(field, typeof(FilterStringAttribute));
            return attribute == null ? string.Empty : attribute.FilterString;
        }
    }
}
