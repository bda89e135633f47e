/*
 * Tags an enum field with an element name. GetName looks up the field by the value's name and
 * returns its single tag, throwing if either the field or the tag is missing.
 */
using System;

namespace Velvevio.Controls.Browser
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class NameAttribute : Attribute
	{
		private string name;

		public NameAttribute(string name) {
			this.name = name;
		}

		/// <summary>C#のEnumのFieldの値を取得する</summary>
		/// <param name="value">カテゴリ</param>
		/// <returns>属性</returns>
		public static string GetName(Enum value) {
			Type enm = value.GetType();
			string name = Enum.GetName(enm, value);
			return ((NameAttribute[])enm.GetField(name).GetCustomAttributes(typeof(NameAttribute), false))[0].name;
		}
	}
}
