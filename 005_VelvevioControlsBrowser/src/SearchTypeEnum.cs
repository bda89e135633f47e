namespace Velvevio.Controls.Browser
{
	/// <summary>フレーズの検索方法</summary>
	public enum SearchTypeEnum
	{
		/// <summary>
		/// Phrase is zero, so it is the default search method.
		/// </summary>
		Phrase = 0,		// 指定フレーズから検索
		Sentence = 1,	// 指定フレーズ以下の文から検索
		Paragraph = 2,	// 指定フレーズから始まる段落から検索
	}
}
