namespace Velvevio.Controls.Browser
{
	/// <summary>フレーズ種類</summary>
	public enum PhraseTypeEnum
	{
		None = 0, // タイプなし
		Heading1 = 1, // 見出し1
		Heading2, // 見出し2
		Heading3, // 見出し3
		Heading4, // 見出し4
		Heading5, // 見出し5
		Heading6, // 見出し6
		Group = 20,// グループ

		//common
		PageNormal = 40, // ページ標準
		/// <summary>
		/// Members from PageNormal count up, 40 to Linenum at 48; inserting one shifts every later
		/// value.
		/// </summary>
		PageFront,  // 扉

		//Special
		PageSpecial, // ページスペシャル
		Note,       // 注記
		Noteref,    // 注記参照
		Prodnote,   // 内部注記

		//Structural_Annotation
		Sidebar, // 傍注
        Annotation, // 注釈
		Linenum, // 行端の数字

		Phrase  = 100, // フレーズ
	}
}
