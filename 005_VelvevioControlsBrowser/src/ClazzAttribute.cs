/*
 * Tags an enum field with a class string, and GetClazz reads the tag back by reflection from the
 * field named by the value.
 */
using System;

namespace Velvevio.Controls.Browser
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class ClazzAttribute : Attribute
	{
		private string clazz;

		public ClazzAttribute(string clazz) {
			this.clazz = clazz;
		}

		/// <summary>C#のEnumのFieldの値を取得する</summary>
		/// <param name="value">カテゴリ</param>
		/// <returns>属性</returns>
		public static string GetClazz(Enum value) {
			Type enm = value.GetType();
			string name = Enum.GetName(enm, value);
			// Throws if the value matches no named field or if the field has no ClazzAttribute.
			return ((ClazzAttribute[])enm.GetField(name).GetCustomAttributes(typeof(ClazzAttribute), false))[0].clazz;
		}
	}
}
