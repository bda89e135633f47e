/*
 * Turns time strings into milliseconds as a long. TimeToMills routes by prefix: npt strings are
 * checked against a pattern in NptToMills before parsing, smpte strings are refused, and anything
 * else goes straight to ConvertNptString. ConvertNptString does the arithmetic for both
 * unit-suffixed numbers such as 12.5s and clock forms such as 1:02:03.5.
 */
using System;
using System.Text.RegularExpressions;

namespace Velvevio.Utility.Convert
{
	/// <summary>
	/// string から long 型の各書式への変換サービスを提供します。
	/// </summary>
	public class ConvertString
	{
		/// <summary>
		/// string型をlong型(Msec単位)に変換する
		/// </summary>
		public static long TimeToMills(string time)
		{
			// Null and empty input both throw ArgumentNullException, and the prefix checks ignore
			// case.
			if (string.IsNullOrEmpty(time)) throw new ArgumentNullException("time");
			if (time.StartsWith("npt", StringComparison.OrdinalIgnoreCase)) return NptToMills(time);
			if (time.StartsWith("smpte", StringComparison.OrdinalIgnoreCase)) return SmpteToMills(time);
			// Strings with no known prefix skip pattern validation, so a malformed value surfaces
			// as a FormatException from the parse calls.
			return ConvertNptString(time);
		}

		/// <summary>
		/// 現状「npt」か「簡易表記」のみに対応
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static long NptToMills(string time)
		{
			// 通常の指定　npt=12.0s 
			// これを正規表現化 　npt=([0-9]+?([.][0-9]+?)?(h|min|s|ms)? | [0-5][0-9]:[0-5][0-9]([.][0-9]+?)? | [0-9]+?:[0-5][0-9]:[0-5][0-9]([.][0-9]+?)?)

			string _NN = @"[0-9]";
			string ss = _NN + @"+?";
			string mmm = _NN + @"+?";
			string _nn = @"[0-5][0-9]";
			string NN = @"[0-5][0-9]";
			string hh = _NN + @"+?";
			string clock = ss + @"([.]" + mmm + ")?(h|min|s|ms)?";
			string clock2 = NN + ":" + _nn + @"([.]" + mmm + ")?";
			string clock3 = hh + ":" + NN + ":" + _nn + @"([.]" + mmm + ")?";
			string clocktime = @"(" + clock3 + @"|" + clock2 + @"|" + clock + ")";
			string head = @"npt";

			// The pattern is anchored and case-sensitive, so only a lowercase npt= prefix or no
			// prefix passes. Minutes and seconds in clock forms must be 00 to 59, while the hours
			// of the three-part form may have any number of digits.
			Regex regexp = new Regex(@"^(" + head + @"=)?" + clocktime + @"$");
			if (regexp.IsMatch(time))
			{
				// Only the text after the first = reaches the parser.
				if (time.IndexOf('=') < 0) return ConvertNptString(time);
				else return ConvertNptString(time.Split('=')[1]);
			}
			else
			{
				// 表記が正しくありません。
				throw new ArgumentException("time");
			}
		}

		/// <summary>
		/// smpte表記は未対応
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public static long SmpteToMills(string time)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// 簡易時刻表記文字列をmsec単位のlognに変換
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		protected static long ConvertNptString(string time)
		{
			long longTime = 0;
			if (!string.IsNullOrEmpty(time))
			{
				if (time.IndexOf(':') < 0)
				{
					Regex re = new Regex(@"(h|min|s|ms)");
					// Unit letters are stripped and the number is scaled to milliseconds as if it
					// were seconds, then corrected: 1.5h gives 1500 then 5400000, 2min gives
					// 120000, 500ms gives 500000 then 500. A bare number counts as seconds.
					longTime = (long)(System.Convert.ToDouble(re.Replace(time, string.Empty)) * 1000);
					if (time.IndexOf("h") >= 0)
					{
						longTime *= 3600;
					}
					else if (time.IndexOf("min") >= 0)
					{
						longTime *= 60;
					}
					else if (time.IndexOf("ms") >= 0)
					{
						longTime /= 1000;
					}
				}
				else
				{
					string[] clockParts = time.Split(':');
					string[] sec = clockParts[clockParts.Length - 1].Split('.');
					longTime += System.Convert.ToInt64(sec[0]) * 1000;
					if ((1 < sec.Length) && (!string.IsNullOrEmpty(sec[1])))
					{
						// The fraction is scaled by its digit count, so .5 adds 500 and .05 adds
						// 50. For 1:02:03.5 the total is 3500 + 120000 + 3600000 = 3723500.
						longTime += System.Convert.ToInt64(sec[1]) * (long)Math.Pow(10, (3 - sec[1].Length));
					}

					// In a two-part mm:ss value the hours part is absent, and empty parts add
					// nothing.
					if (clockParts.Length - 2 >= 0 && !string.IsNullOrEmpty(clockParts[clockParts.Length - 2]))
					{
						longTime += System.Convert.ToInt64(clockParts[clockParts.Length - 2]) * 60 * 1000;
					}
					if (clockParts.Length - 3 >= 0 && !string.IsNullOrEmpty(clockParts[clockParts.Length - 3]))
					{
						longTime += System.Convert.ToInt64(clockParts[clockParts.Length - 3]) * 60 * 60 * 1000;
					}
				}
			}
			return longTime;
		}
	}
}
