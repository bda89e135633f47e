using System;

namespace Velvevio.Utility.Convert
{
	/// <summary>
	/// long 型から各書式(string)への変換サービスを提供します。
	/// </summary>
	public class ConvertInteger
	{
		/// <summary>
		/// long 型を "nn:nn:nn.mmm" 形式に変換する。
		/// </summary>
		public static string ToTimeString(long value, bool isMsec)
		{
			// value is in milliseconds. Hours do not wrap at 24. Example: 3723004 gives
			// "1:02:03.004", or "1:02:03" without milliseconds.
			if (isMsec)
			{
				if (value == 0) return "0:00:00.000";
				else return string.Format("{0,0:D1}:{1,0:D2}:{2,0:D2}.{3,0:D3}", value / 1000 / 60 / 60, (value / 1000 / 60) % 60, (value / 1000) % 60, value % 1000);
			}
			else
			{
				if (value == 0) return "0:00:00";
				else return string.Format("{0,0:D1}:{1,0:D2}:{2,0:D2}", value / 1000 / 60 / 60, (value / 1000 / 60) % 60, (value / 1000) % 60);
			}
		}
		/// <summary>
		/// long 型を "s.mmms" 形式に変換する。
		/// </summary>
		public static string ToSecondString(long value)
		{
			// Example: 1500 gives "1.500s".
			return string.Format("{0}.{1,0:D3}s", value / 1000, value % 1000);
		}
		/// <summary>
		/// long 型を "npt=s.mmms" 形式に変換する
		/// </summary>
		public static string ToNptString(long value)
		{
			return "npt=" + ToSecondString(value);
		}
	}
}
