namespace Velvevio.Utility.FileFormat.Csv
{
	/// <summary>
	/// フォーマットを表す文字列を定義します。
	/// </summary>
	public class FieldSeparator
	{
		/// <summary>
		/// FieldSeparatorオブジェクトを初期化します。
		/// </summary>
		/// <param name="separator">フォーマットを表す文字列。</param>
		private FieldSeparator(string separator)
		{
			// The constructor is private, so only the CSV and TSV values exist.
			this.separator = separator;
		}

		/// <summary>
		/// CSVフォーマットのFieldSeparatorオブジェクトを取得します。
		/// </summary>
		public static FieldSeparator CSV
		{
			// Each access returns a new instance, so compare separators by ToString(), not by
			// reference.
			get { return new FieldSeparator(",");  }
		}

		/// <summary>
		/// TSVフォーマットのFieldSeparatorオブジェクトを取得します。
		/// </summary>
		public static FieldSeparator TSV
		{
			get { return new FieldSeparator("\t");  }
		}

		/// <summary>
		/// FieldSeparatorオブジェクトを表す文字列を返します。
		/// </summary>
		public override string ToString()
		{
			return separator;
		}

		private readonly string separator;
	}
}
