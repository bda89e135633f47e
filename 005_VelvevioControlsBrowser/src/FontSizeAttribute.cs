/*
 * Tags an enum field with a font size string. GetFontSize finds the field named by the value and
 * returns its tag, throwing when the value is unnamed or the field is untagged.
 */
using System;

namespace Velvevio.Controls.Browser
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class FontSizeAttribute : Attribute
	{
		private string fontSize;

		public FontSizeAttribute(string fontSize) {
			this.fontSize = fontSize;
		}

		/// <summary>C#のEnumのFieldの値を取得する</summary>
		/// <param name="value">カテゴリ</param>
		/// <returns>属性</returns>
		public static string GetFontSize(Enum value) {
			Type enm = value.GetType();
			string name = Enum.GetName(enm, value);
			return ((FontSizeAttribute[])enm.GetField(name).GetCustomAttributes(typeof(FontSizeAttribute), false))[0].fontSize;
		}
	}
}
