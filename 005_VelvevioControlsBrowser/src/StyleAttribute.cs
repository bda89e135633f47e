/*
 * Tags an enum field with a style string, which may be empty or hold a {0} placeholder. GetStyle
 * reads the tag through the field named by the value and throws if the field or the tag is absent.
 */
using System;

namespace Velvevio.Controls.Browser
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class StyleAttribute : Attribute
	{
		private string style;

		public StyleAttribute(string style) {
			this.style = style;
		}

		/// <summary>C#のEnumのFieldの値を取得する</summary>
		/// <param name="value">カテゴリ</param>
		/// <returns>属性</returns>
		public static string GetStyle(Enum value) {
			Type enm = value.GetType();
			string name = Enum.GetName(enm, value);
			return ((StyleAttribute[])enm.GetField(name).GetCustomAttributes(typeof(StyleAttribute), false))[0].style;
		}
	}
}
