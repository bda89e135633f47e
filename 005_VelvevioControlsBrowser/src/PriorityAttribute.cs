/*
 * Tags an enum field with an integer priority. GetPriority reads it through the field named by the
 * value and throws for an unnamed value or a field without the tag.
 */
using System;

namespace Velvevio.Controls.Browser
{
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
	public class PriorityAttribute : Attribute
	{
		private int priority;

		public PriorityAttribute(int priority) {
			this.priority = priority;
		}

		/// <summary>C#のEnumのFieldの値を取得する</summary>
		/// <param name="value">カテゴリ</param>
		/// <returns>属性</returns>
		public static int GetPriority(Enum value) {
			Type enm = value.GetType();
			string name = Enum.GetName(enm, value);
			return ((PriorityAttribute[])enm.GetField(name).GetCustomAttributes(typeof(PriorityAttribute), false))[0].priority;
		}
	}
}
