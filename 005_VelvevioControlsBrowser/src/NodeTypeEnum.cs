namespace Velvevio.Controls.Browser
{
	// ノード型
	public enum NodeTypeEnum
	{
		/// <summary>
		/// The values match the DOM nodeType constants, so a nodeType number from the page can be
		/// cast directly.
		/// </summary>
		ELEMENT_NODE= 1,		// 要素ノード
        ATTRIBUTE_NODE= 2,		// 属性ノード
        TEXT_NODE= 3,		    // テキストノード
        CDATA_SECTION_NODE= 4,	// CDATAセクションノード
        ENTITY_REFERENCE_NODE= 5, // 参照ノード
        ENTITY_NODE= 6,			// 実態ノード
        PROCESSING_INSTRUCTION_NODE= 7, // 処理命令ノード
        COMMENT_NODE= 8,		    // コメントノード
        DOCUMENT_NODE= 9,		    // 文書ノード
        DOCUMENT_TYPE_NODE = 10,	// 文書型ノード
        DOCUMENT_FRAGMENT_NODE = 11, // 文書フラグメントノード
        NOTATION_NODE = 12		  // 記号ノード
	}
}
