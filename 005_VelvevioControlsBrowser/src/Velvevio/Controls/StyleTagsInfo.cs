/*
 * Tracks which inline style and ruby tags are open at one point in a stream of tag strings, and
 * rebuilds matching HTML around a run of text. SetTagInfo is fed each tag in document order and
 * flips flags through property setters that throw TagFlagSettingException whenever a flag is set
 * to the value it already holds, so a doubled open or an unmatched close comes back as false.
 * While a ruby element is open, a nested StyleTagsInfo mirrors style changes, and IsStyleSet reads
 * both levels together. CreateHtmlElementString wraps text in tags for every style IsStyleSet
 * reports, and Clone deep-copies the nested state so a snapshot is unaffected by later tags.
 */
using System;
using System.Linq;
using System.Text;

namespace Velvevio.Controls
{
	/// <summary>
	/// Mutable state object: one instance is updated tag by tag, and Duplicate or Clone produces an
	/// independent snapshot of the current state.
	/// </summary>
	public class StyleTagsInfo : ICloneable
	{
		/// <summary>
		/// Advanced by SetTagInfo on every ruby start, ruby end and ruby-text end, so each segment
		/// of a ruby element gets its own value; IsSameTagsStatus compares it, which keeps runs
		/// from different segments apart.
		/// </summary>
		private int rubyIDNum = 0;
		/// <summary>
		/// Advanced only when a ruby element starts, so it counts ruby elements rather than
		/// segments; IsSameTagsStatus does not compare it.
		/// </summary>
		private int rubyParentIDNum = 0;

		/// <summary>
		/// True between a ruby start and its end; style updates reach tagInfoInRuby only while this
		/// is true and that object exists.
		/// </summary>
		private bool isRuby = false;
		/// <summary>
		/// Set when the ruby element was opened with the ruby-original tag; CreateHtmlElementString
		/// then writes that tag name instead of the plain ruby one.
		/// </summary>
		private bool isRubyOriginal = false;
		/// <summary>
		/// True inside a ruby-text element; SetTagInfo writes this field directly, so the
		/// property's repeat check does not apply to those tags.
		/// </summary>
		private bool isRubyText = false;
		/// <summary>
		/// True inside ruby parentheses; while set, CreateHtmlElementString returns an empty string
		/// for any text.
		/// </summary>
		private bool isRubyParenth = false;

		private bool isBold = false;
		private bool isItalic = false;
		private bool isUnderline = false;
		/// <summary>
		/// Set by a span whose tag text contains "underline", kept apart from isUnderline, which
		/// tracks the plain underline tag.
		/// </summary>
		private bool isUnderlineStyle = false;
		/// <summary>
		/// Set by a span carrying an "em" class marker.
		/// </summary>
		private bool isEmphasisStyle = false;
		/// <summary>
		/// Set by a span whose style attribute begins with a color setting.
		/// </summary>
		private bool isFontColorStyle = false;
		/// <summary>
		/// Set by a span carrying a "tcy" class marker.
		/// </summary>
		private bool isTextCombineStyle = false;
		private bool isSup = false;
		private bool isSub = false;

		/// <summary>
		/// Filled by SetRubyTextSetting on this object.
		/// </summary>
		private string rubyTextStr = string.Empty;
		private string rubyParenthStr = string.Empty;
		/// <summary>
		/// Text of a span with none of the recognised markers; once non-empty it cannot be replaced
		/// through SpanTagString, and nothing here clears it.
		/// </summary>
		private string spanTagStr = string.Empty;
		/// <summary>
		/// Full text of the last underline span start tag; CreateHtmlElementString strips its first
		/// and last characters and reuses the rest as the tag body. A span end does not clear it.
		/// </summary>
		private string spanStyleStr= string.Empty;
		/// <summary>
		/// Full text of the last emphasis span start tag, reused the same way as spanStyleStr.
		/// </summary>
		private string spanEmphasisStr = string.Empty;
		/// <summary>
		/// Full text of the last font-color span start tag, reused the same way as spanStyleStr.
		/// </summary>
		private string spanFontColorStr = string.Empty;
		/// <summary>
		/// Full text of the last text-combine span start tag, reused the same way as spanStyleStr.
		/// </summary>
		private string spanTextCombineStr = string.Empty;

		/// <summary>
		/// Style state inside the current ruby element; it is created fresh at each ruby start with
		/// every style off and set to null at the ruby end.
		/// </summary>
		private StyleTagsInfo tagInfoInRuby = null;

		#region プロパティ

		//--------------------------------------------------------------
		/// <summary>
		///	RubyID取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public int	RubyID
		{
			get
			{
				return	this.rubyIDNum;
			}
			set
			{
				this.rubyIDNum	= value;
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RubyParentID取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public int RubyParentID
		{
			get
			{
				return this.rubyParentIDNum;
			}
			set
			{
				this.rubyParentIDNum = value;
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYタグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public bool IsRubyTag
		{
			get
			{
				return this.isRuby;
			}
			// Assigning the value the flag already holds throws instead of doing nothing, so
			// opening an open ruby or closing a closed one becomes an error. Every bool flag
			// property below follows the same rule.
			set
			{
				bool bResult = true;

				if (this.isRuby == value)
				{
					bResult = false;
				}

				if (bResult)
				{
					this.isRuby = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid RUBY Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBY原文タグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public bool IsRubyOriginalTag
		{
			get
			{
				return this.isRubyOriginal;
			}
			// Set by SetTagInfo at a ruby-original start and cleared at the ruby end.
			set
			{
				bool bResult = true;

				if (this.isRubyOriginal == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isRubyOriginal = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid RUBY Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYテキストタグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public bool IsRubyTextTag
		{
			get
			{
				return this.isRubyText;
			}
			// SetTagInfo bypasses this setter by writing the field, but SetRubyTextSetting and
			// ClearRubySetting go through it and can throw.
			set
			{
				bool bResult = true;

				if (this.isRubyText == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isRubyText = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid RUBY Text Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYテキスト文字列取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public string RubyText
		{
			get
			{
				return this.rubyTextStr;
			}
			set
			{
				this.rubyTextStr = value;
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYカッコタグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public bool IsRubyParenthTag
		{
			get
			{
				return this.isRubyParenth;
			}
			// SetTagInfo writes the field directly for parentheses tags; ClearRubySetting uses
			// this setter.
			set
			{
				bool bResult = true;

				if (this.isRubyParenth == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isRubyParenth = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid RUBY Parentheses Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYカッコ文字列取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public string RubyParenth
		{
			get
			{
				return this.rubyParenthStr;
			}
			set
			{
				this.rubyParenthStr = value;
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	BOLDタグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public bool IsBoldTag
		{
			get
			{
				return this.isBold;
			}
			set
			{
				bool bResult = true;

				if (this.isBold == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isBold = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid BOLD Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	ITALICタグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public	bool IsItalicTag
		{
			get
			{
				return this.isItalic;
			}
			set
			{
				bool bResult = true;

				if (this.isItalic == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isItalic = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid ITALIC Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	UNDERLINEタグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public bool IsUnderlineTag
		{
			get
			{
				return this.isUnderline;
			}
			set
			{
				bool bResult = true;

				if (this.isUnderline == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isUnderline = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid UNDERLINE Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	UNDERLINEスタイルのタグか取得
		/// </summary>
		//--------------------------------------------------------------
		public bool IsUnderlineStyleTag
		{
			get
			{
				return this.isUnderlineStyle;
			}
			// Changed by span starts and ends in SetTagInfo, on both levels while ruby is open.
			set
			{
				bool bResult = true;

				if (this.isUnderlineStyle == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isUnderlineStyle = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid UNDERLINE Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	EMPHASISスタイルのタグか取得
		/// </summary>
		//--------------------------------------------------------------
		public bool IsEmphasisStyleTag
		{
			get
			{
				return this.isEmphasisStyle;
			}
			set
			{
				bool bResult = true;

				if (this.isEmphasisStyle == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isEmphasisStyle = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid EMPHASIS Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	FONTCOLORスタイルのタグか取得
		/// </summary>
		//--------------------------------------------------------------
		public bool IsFontColorStyleTag
		{
			get
			{
				return this.isFontColorStyle;
			}
			set
			{
				bool bResult = true;

				if (this.isFontColorStyle == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isFontColorStyle = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid FONT-COLOR Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	TEXTCOMBINEスタイルのタグか取得
		/// </summary>
		//--------------------------------------------------------------
		public bool IsTextCombineStyleTag
		{
			get
			{
				return this.isTextCombineStyle;
			}
			set
			{
				bool bResult = true;

				if (this.isTextCombineStyle == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isTextCombineStyle = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid TEXT-COMBINE Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	SUPタグかどうか取得プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public bool IsSupTag
		{
			get
			{
				return this.isSup;
			}
			set
			{
				bool bResult = true;

				if (this.isSup == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isSup = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid SUP Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	SUBタグかどうか取得
		/// </summary>
		//--------------------------------------------------------------
		public bool IsSubTag
		{
			get
			{
				return this.isSub;
			}
			set
			{
				bool bResult = true;

				if (this.isSub == value)
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.isSub = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid SUB Tag.");
				}
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYタグ内のスタイル情報を取得
		/// </summary>
		//--------------------------------------------------------------
		public StyleTagsInfo TagInfoInRubytag
		{
			get
			{
				return this.tagInfoInRuby;
			}
			set
			{
				this.tagInfoInRuby = value;
			}
		}

		//--------------------------------------------------------------
		/// <summary>
		///	SPANタグ情報変更用プロパティ
		/// </summary>
		//--------------------------------------------------------------
		public string	SpanTagString
		{
			get
			{
				return this.spanTagStr;
			}
			// Unlike the flag setters, this checks the stored text rather than the new value: it
			// throws once any non-empty span text is held, whatever is passed. It is private, so
			// only SetTagInfo reaches it.
			private set
			{
				bool	bResult = true;

				if (!string.IsNullOrEmpty(this.spanTagStr))
				{
					bResult = false;
				}

				if (bResult == true)
				{
					this.spanTagStr = value;
				}
				else
				{
					throw new TagFlagSettingException("Invalid SPAN Tag.");
				}
			}
		}
		#endregion

		#region 定数情報プロパティ
		//--------------------------------------------------------------
		/// <summary>
		///	SPANタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_SPAN_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.SPAN_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	SPANタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_SPAN_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.SPAN_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_RUBY_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.RUBY_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBY原文タグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_RUBY_ORIGINAL_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.RUBY_ORIGINAL_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_RUBY_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.RUBY_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYベースタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_RUBY_BASE_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.RUBY_BASE_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYベースタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_RUBY_BASE_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.RUBY_BASE_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYテキストタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_RUBY_TEXT_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.RUBY_TEXT_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYテキストタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_RUBY_TEXT_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.RUBY_TEXT_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYカッコタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_RUBY_PARENTH_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.RUBY_PARENTH_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYカッコタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_RUBY_PARENTH_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.RUBY_PARENTH_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	BOLDタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_BOLD_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.BOLD_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	BOLDタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_BOLD_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.BOLD_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	ITALICタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_ITALIC_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.ITALIC_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	ITALICタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_ITALIC_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.ITALIC_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	UNDERLINEタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_UNDERLINE_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.UNDERLINE_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	UNDERLINEタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_UNDERLINE_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.UNDERLINE_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	SUPタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_SUP_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.SUPERSCRIPT_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	SUPタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_SUP_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.SUPERSCRIPT_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	SUBタグ(開始)
		/// </summary>
		//--------------------------------------------------------------
		private static string START_SUB_TAG_CHAR { get { return TagCharEnum.OPEN_TAG + TagCharEnum.SUBSCRIPT_TAG + TagCharEnum.CLOSE_TAG; } }

		//--------------------------------------------------------------
		/// <summary>
		///	SUBタグ(終了)
		/// </summary>
		//--------------------------------------------------------------
		private static string END_SUB_TAG_CHAR { get { return TagCharEnum.END_TAG + TagCharEnum.SUBSCRIPT_TAG + TagCharEnum.CLOSE_TAG; } }
		#endregion
	
		#region パブリック関数

		//--------------------------------------------------------------
		/// <summary>
		///	複製を作成し返す
		/// </summary>
		//--------------------------------------------------------------
		public	StyleTagsInfo	Duplicate()
		{
			// Typed wrapper over Clone, so the nested ruby state is deep-copied as well.
			return	(StyleTagsInfo)this.Clone();
		}

		//--------------------------------------------------------------
		/// <summary>
		///	スタイルの状態が同じかであるかの比較
		/// </summary>
		//--------------------------------------------------------------
		public	bool	IsSameTagsStatus(StyleTagsInfo	dstTagsInfo)
		{
			// Starts true and turns false at the first differing field; each later check is
			// skipped once false, so a null argument is never dereferenced. Only bold, italic, the
			// four ruby flags, underline, RubyID, sup, sub and the nested info are compared. The
			// span-based style flags, the stored tag texts and RubyParentID take no part.
			bool	bResult	= true;

			if (dstTagsInfo == null)
			{
				bResult	= false;
			}

			if (bResult == true)
			{
				if (this.IsBoldTag != dstTagsInfo.IsBoldTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsItalicTag != dstTagsInfo.IsItalicTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsRubyParenthTag != dstTagsInfo.IsRubyParenthTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsRubyTag != dstTagsInfo.IsRubyTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsRubyOriginalTag != dstTagsInfo.IsRubyOriginalTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsRubyTextTag != dstTagsInfo.IsRubyTextTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsUnderlineTag != dstTagsInfo.IsUnderlineTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				// RubyID changes at each ruby-text end, so base text and annotation text of the
				// same ruby compare unequal even with identical styles.
				if (this.RubyID != dstTagsInfo.RubyID)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsSupTag != dstTagsInfo.IsSupTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				if (this.IsSubTag != dstTagsInfo.IsSubTag)
				{
					bResult	= false;
				}
			}
			if (bResult == true)
			{
				// When both nested infos exist they are compared recursively. Otherwise the
				// reference comparison below makes them equal only when both are null.
				if(this.TagInfoInRubytag != null && dstTagsInfo.TagInfoInRubytag != null)
                {
					if(this.TagInfoInRubytag.IsSameTagsStatus(dstTagsInfo.TagInfoInRubytag) == false)
                    {
						bResult = false;
                    }
                }
				else if (this.TagInfoInRubytag != dstTagsInfo.TagInfoInRubytag)
				{
					bResult = false;
				}
			}
			return	bResult;
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYタグ外にスタイルを適用
		/// </summary>
		//--------------------------------------------------------------
		public	bool	ApplyRubyStyleToOutSideRubyTag()
		{
			// With IsRubyTag false, the result is whether a nested info is present. For example, a
			// nested info present gives true and copies styles out; with none, the result is false
			// and nothing changes.
			bool	bResult	= true;

			if (this.IsRubyTag == false)
			{
				bResult	= false;
			}

			if (bResult == false)
			{
                if (this.TagInfoInRubytag == null)
                {
					bResult = false;
                }
                else
                {
					bResult = true;
                }
			}

			if (bResult == true)
			{
				// Each style is only promoted from false to true and never cleared, so a style
				// turned on inside the ruby survives on the outer level. Because the new value
				// always differs from the old, the setter's repeat check cannot throw here.
				if ((this.IsBoldTag != this.TagInfoInRubytag.isBold) && (this.IsBoldTag == false))
				{
					this.IsBoldTag	= this.TagInfoInRubytag.isBold;
				}
				if ((this.IsItalicTag != this.TagInfoInRubytag.IsItalicTag) && (this.IsItalicTag == false))
				{
					this.IsItalicTag	= this.TagInfoInRubytag.IsItalicTag;
				}
				if ((this.IsUnderlineTag != this.TagInfoInRubytag.IsUnderlineTag) && (this.IsUnderlineTag == false))
				{
					this.IsUnderlineTag	=  this.TagInfoInRubytag.IsUnderlineTag;
				}
				if ((this.IsSupTag != this.TagInfoInRubytag.IsSupTag) && (this.IsSupTag == false))
				{
					this.IsSupTag	= this.TagInfoInRubytag.isSup;
				}
				if ((this.IsSubTag != this.TagInfoInRubytag.IsSubTag) && (this.IsSubTag == false))
				{
					this.IsSubTag	= this.TagInfoInRubytag.isSub;
				}
			}
			return	bResult;
		}

		//--------------------------------------------------------------
		/// <summary>
		///	RUBYに関するフラグ設定を消去
		/// </summary>
		//--------------------------------------------------------------
		public	bool	ClearRubySetting()
		{
			try						// エラー発生の可能性あり
			{
				// The IDs are reset without the repeat check, since they are plain integers.
				this.RubyID	= 0;
				this.RubyParentID	= 0;

				// Each flag is cleared only when true, because assigning false to a false flag
				// would throw. IsRubyTag is cleared before ApplyRubyStyleToOutSideRubyTag runs, so
				// that call takes its path that checks the nested info for null first.
				if (this.IsRubyTag == true)
				{
					this.IsRubyTag	= false;
				}

				if (this.IsRubyOriginalTag == true)
				{
					this.IsRubyOriginalTag	= false;
				}

				if (this.IsRubyTextTag == true)
				{
					this.IsRubyTextTag	= false;
				}

				if (this.IsRubyParenthTag == true)
				{
					this.IsRubyParenthTag	= false;
				}

				this.ApplyRubyStyleToOutSideRubyTag();	// RUBYタグ外のスタイル情報に、RUBY内のスタイル情報を反映させる

				// The nested info is dropped only after its styles were copied out; swapping these
				// two steps would leave the copy with no nested info and no effect.
				this.TagInfoInRubytag	= null;
			}
			catch (TagFlagSettingException)					/* エラー時の処理 */
			{
			}
			// The catch swallows setter errors and the result is true in every case, so a caller
			// cannot tell whether every step ran.
			return	true;
		}

		//--------------------------------
		/// <summary>
		///	RUBYに関するフラグ設定
		/// </summary>
		//--------------------------------
		public	bool	SetRubySetting(int rubyID, int rubyParentID, bool original)
		{
			try						// エラー発生の可能性あり
			{
				// IDs are taken as given here, unlike SetTagInfo, which advances them.
				this.RubyID	= rubyID;
				this.RubyParentID	= rubyParentID;
				// If ruby is already open this throws, and the catch skips the original flag and
				// the new nested info, so any existing nested info is kept.
				this.IsRubyTag	= true;

				if(original)
                {
					this.IsRubyOriginalTag = true;
                }

				// A fresh nested info starts with every style off; styles set before the ruby
				// began stay on the outer level only, which IsStyleSet still reports through its
				// OR.
				this.TagInfoInRubytag	= new StyleTagsInfo();
			}
			catch (TagFlagSettingException)					/* エラー時の処理 */
			{
			}
			return	true;
		}

		//--------------
		/// <summary>
		///	RUBYに関するフラグ設定
		/// </summary>
		//--------------
		public	bool	SetRubyTextSetting(int rubyID, int rubyParentID, string rubyText, bool original)
		{
			try						// エラー発生の可能性あり
			{
				// 通常のRUBYとして設定する
				this.SetRubySetting(rubyID, rubyParentID, original);

				// SetRubySetting handles its own errors, so this line still runs when ruby was
				// already open. It throws only when ruby text is already set, and that also skips
				// storing the text.
				this.IsRubyTextTag	= true;
				// The text is kept on this object, not on the nested info whose RubyText
				// SetTagInfo resets at a ruby-text end.
				this.RubyText	= rubyText;
			}
			catch (TagFlagSettingException)					/* エラー時の処理 */
			{
			}
			// Always true, including when a setter threw.
			return	true;
		}

		//--------------------------------
		/// <summary>
		///	生成するコードにスタイルが設定される情報を設定しているか
		/// </summary>
		//--------------------------------
		public	bool	IsStyleSet(string	styleID)
		{
			// Each style branch reports this level's flag ORed with the nested level's flag while
			// ruby is open, so a style turned on either outside or inside the ruby counts. Ids are
			// compared ordinally, ignoring case; an id that matches no branch yields false.
			bool	bResult	= false;

			if(string.Compare(styleID, TagCharEnum.BOLD_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsBoldTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsBoldTag;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.ITALIC_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsItalicTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsItalicTag;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.UNDERLINE_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsUnderlineTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsUnderlineTag;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.UNDERLINE_STYLE_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsUnderlineStyleTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsUnderlineStyleTag;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.EMPHASIS_STYLE_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsEmphasisStyleTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsEmphasisStyleTag;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.FONTCOLOR_STYLE_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsFontColorStyleTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsFontColorStyleTag;
				}
			}
			else if(string.Compare(styleID, TagCharEnum.TEXTCOMBINE_STYLE_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
				bResult = this.IsTextCombineStyleTag;

				if(this.IsRubyTag && this.TagInfoInRubytag != null)
                {
					bResult |= this.TagInfoInRubytag.IsTextCombineStyleTag;
                }
            }
			else if (string.Compare(styleID, TagCharEnum.RUBY_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				// The ruby tag itself counts only when the nested info exists as well, which is
				// the state SetTagInfo creates at a ruby start.
				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	= true;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.RUBY_TEXT_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				// Ruby text additionally needs IsRubyTextTag, so plain base text inside a ruby
				// gets no ruby-text wrapping.
				if (this.IsRubyTag && this.TagInfoInRubytag != null && this.IsRubyTextTag == true)
				{
					bResult	= true;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.RUBY_PARENTH_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				// Parentheses follow the same rule as ruby text, although CreateHtmlElementString
				// returns empty before asking about them.
				if (this.IsRubyTag && this.TagInfoInRubytag != null && this.IsRubyParenthTag == true)
				{
					bResult	= true;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.SUPERSCRIPT_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsSupTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsSupTag;
				}
			}
			else if (string.Compare(styleID, TagCharEnum.SUBSCRIPT_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
			{
				bResult	= this.IsSubTag;

				if (this.IsRubyTag && this.TagInfoInRubytag != null)
				{
					bResult	|= this.TagInfoInRubytag.IsSubTag;
				}
			}
			else
			{
				bResult	= false;
			}
			return	bResult;
		}

		//--------------------------------
		/// <summary>
		///	指示したスタイルのフラグを設定
		/// </summary>
		//--------------------------------
		public	bool	SetStyleByStyleID(string	styleID, bool	isSet)
		{
			// Only bold, italic, underline, superscript and subscript are handled; any other id
			// falls through to false. Setting a style to its current value throws and returns
			// false.
			try						// エラー発生の可能性あり
			{
				if (string.Compare(styleID, TagCharEnum.BOLD_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					// The outer flag is written first, so if the nested setter throws afterwards,
					// the outer change stays while the method returns false.
					this.IsBoldTag	= isSet;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsBoldTag	= isSet;
					}
					return true;
				}
				else if (string.Compare(styleID, TagCharEnum.ITALIC_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsItalicTag	= isSet;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsItalicTag	= isSet;
					}
					return true;
				}
				else if (string.Compare(styleID, TagCharEnum.UNDERLINE_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsUnderlineTag	= isSet;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsUnderlineTag	= isSet;
					}
					return true;
				}
				else if (string.Compare(styleID, TagCharEnum.SUPERSCRIPT_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsSupTag	= isSet;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsSupTag	= isSet;
					}
					return true;
				}
				else if (string.Compare(styleID, TagCharEnum.SUBSCRIPT_TAG, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsSubTag	= isSet;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsSubTag	= isSet;
					}
					return true;
				}
			}
			catch (TagFlagSettingException)					/* エラー時の処理 */
			{
				return false;
			}
			return	false;
		}

		//--------------------------------
		/// <summary>
		///	引数文字列で指定されたタグ情報に合わせた情報に設定
		/// </summary>
		//--------------------------------
		public	bool	SetTagInfo(string	tagString)
		{
			// Tags are tried in a fixed order: span start by prefix, every other tag by
			// whole-string equality ignoring case. The result is true when a tag was recognised
			// and applied, and false when a setter threw (its message goes to the console) or
			// nothing matched. tagString must not be null.
			try						// エラー発生の可能性あり
			{
				// The span start constant has no closing mark, so attribute text may follow it.
				if (tagString.StartsWith(START_SPAN_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) ==	true)
				{
					// The attribute checks are case-sensitive Contains tests tried in this order,
					// so a span matching several markers is recorded only as the first one.
					if (tagString.Contains("underline"))
					{
						this.IsUnderlineStyleTag	= true;

						if (this.IsRubyTag && this.TagInfoInRubytag != null)
						{
							this.TagInfoInRubytag.IsUnderlineStyleTag	= true;
						}
						this.spanStyleStr	= tagString;
					}
					else if (tagString.Contains("class=em_") || tagString.Contains("class=\"em"))
					{
						this.IsEmphasisStyleTag	= true;

						if (this.IsRubyTag && this.TagInfoInRubytag != null)
						{
							this.TagInfoInRubytag.IsEmphasisStyleTag	= true;
						}
						this.spanEmphasisStr	= tagString;
					}
					else if (tagString.Contains("style=\"COLOR:") || tagString.Contains("style=\"color:"))
					{
						this.IsFontColorStyleTag	= true;

						if (this.IsRubyTag && this.TagInfoInRubytag != null)
						{
							this.TagInfoInRubytag.IsFontColorStyleTag	= true;
						}
						this.spanFontColorStr	= tagString;
					}
					else if(tagString.Contains("class=tcy") || tagString.Contains("class=\"tcy"))
                    {
						this.IsTextCombineStyleTag	= true;

						if(this.IsRubyTag && this.TagInfoInRubytag != null)
                        {
							this.TagInfoInRubytag.IsTextCombineStyleTag	= true;
                        }
						this.spanTextCombineStr	= tagString;
                    }
					else
					{
						// A span with none of the markers is stored as plain span text. A second
						// such span makes the private setter throw, and the method returns false.
						this.SpanTagString	= tagString;
					}
					return	true;
				}
				else if (string.Compare(tagString, END_SPAN_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) ==	0)
				{
					// A span end does not know which span it closes. It clears the first open span
					// style in the order underline, emphasis, font color, text combine. For
					// example, with an underline span and then a color span open, the first span
					// end clears underline, not color.
					if (this.IsUnderlineStyleTag == true)
					{
						this.IsUnderlineStyleTag	= false;

						if (this.IsRubyTag && this.TagInfoInRubytag != null)
						{
							this.TagInfoInRubytag.IsUnderlineStyleTag	= false;
						}
						return	true;
					}
					else if (this.IsEmphasisStyleTag == true)
					{
						this.IsEmphasisStyleTag	= false;

						if (this.IsRubyTag && this.TagInfoInRubytag != null)
						{
							this.TagInfoInRubytag.IsEmphasisStyleTag	= false;
						}
						return	true;
					}
					else if (this.IsFontColorStyleTag == true)
					{
						this.IsFontColorStyleTag	= false;

						if (this.IsRubyTag && this.TagInfoInRubytag != null)
						{
							this.TagInfoInRubytag.IsFontColorStyleTag	= false;
						}
						return	true;
					}
					else if(this.IsTextCombineStyleTag == true)
                    {
						this.IsTextCombineStyleTag	= false;

						if(this.IsRubyTag && this.TagInfoInRubytag != null)
                        {
							this.TagInfoInRubytag.IsTextCombineStyleTag	= false;
                        }
						return	true;
                    }
					else
					{
						// With no span style open, a span end is accepted only if plain span text
						// was recorded, and that text is left in place.
						if (string.IsNullOrEmpty(this.SpanTagString))
						{
							throw new TagFlagSettingException("Don't set SPAN Tag.");
						}
					}
					return	true;
				}
				else if (string.Compare(tagString, START_RUBY_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					// Throws if ruby is already open, so a nested ruby start returns false and
					// leaves the counters unchanged.
					this.IsRubyTag	= true;
					this.TagInfoInRubytag	= new StyleTagsInfo();

					// Starting from zero: a ruby start gives RubyID 1 and RubyParentID 1, a
					// ruby-text end makes RubyID 2, the ruby end makes it 3, and the next ruby
					// start gives RubyID 4 and RubyParentID 2.
					this.RubyID++;
					this.RubyParentID++;

					return	true;
				}
				else if (string.Compare(tagString, START_RUBY_ORIGINAL_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(tagString.Replace("\"", string.Empty), START_RUBY_ORIGINAL_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0 )
				{
					// The second comparison drops double quotes from the input first, so a tag
					// that differs from the constant only by quotes still matches. If IsRubyTag
					// throws here, the original flag stays unset.
					this.IsRubyTag	= true;
					this.IsRubyOriginalTag	= true;
					this.TagInfoInRubytag	= new StyleTagsInfo();

					this.RubyID++;
					this.RubyParentID++;

					return	true;
				}
				else if (string.Compare(tagString, END_RUBY_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) ==	0)
				{
					// The original flag is cleared only when set, to avoid the repeat-check throw.
					if(this.IsRubyTag == true && this.IsRubyOriginalTag == true)
                    {
						this.IsRubyOriginalTag	= false;
                    }
					// Throws when no ruby is open, so an unmatched ruby end returns false with
					// RubyID unchanged.
					this.IsRubyTag	= false;
					// Styles opened inside the ruby were also set on the outer level by the
					// branches below, so dropping the nested info does not lose styles that are
					// still open.
					this.TagInfoInRubytag	= null;

					this.RubyID++;

					return	true;
				}
				else if (string.Compare(tagString, START_RUBY_BASE_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					// Ruby base start and end tags are accepted without changing any state.
					return	true;
				}
				else if (string.Compare(tagString, END_RUBY_BASE_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					return	true;
				}
				else if (string.Compare(tagString, START_RUBY_TEXT_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (this.IsRubyTag == false || this.TagInfoInRubytag == null)
					{
						throw new TagFlagSettingException("There is not RUBY Tag.");
					}
					
					// Writing the field directly means a repeated ruby-text start does not throw.
					this.isRubyText	= true;
					return	true;
				}
				else if (string.Compare(tagString, END_RUBY_TEXT_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (this.IsRubyTag == false || this.TagInfoInRubytag == null)
					{
						throw new TagFlagSettingException("There is not RUBY Tag.");
					}

					this.isRubyText	= false;
					// The reset goes to the nested info, whereas SetRubyTextSetting stores text on
					// this object.
					this.TagInfoInRubytag.RubyText	= string.Empty;		// RUBYテキスト文字列を初期化

					this.RubyID++;

					return	true;
				}
				else if (string.Compare(tagString, START_RUBY_PARENTH_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (this.IsRubyTag == false || this.TagInfoInRubytag == null)
					{
						throw new TagFlagSettingException("There is not RUBY Tag.");
					}

					// Like ruby text, the field is written directly, so a repeated parentheses
					// start does not throw.
					this.isRubyParenth	= true;
					return	true;
				}
				else if (string.Compare(tagString, END_RUBY_PARENTH_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					if (this.IsRubyTag == false || this.TagInfoInRubytag == null)
					{
						throw new TagFlagSettingException("There is not RUBY Tag.");
					}
					// Unlike the ruby-text end, this does not advance RubyID, so parentheses stay
					// in the current segment.
					this.isRubyParenth	= false;
					this.TagInfoInRubytag.RubyParenth	= string.Empty;		// RUBYカッコ文字列を初期化
					return	true;
				}
				else if (string.Compare(tagString, START_BOLD_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					// The outer flag is set before the nested one. If it is already on, the throw
					// skips the nested update and the method returns false; the branches below
					// behave the same way.
					this.IsBoldTag	= true;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsBoldTag	= true;
					}
					return	true;
				}
				else if (string.Compare(tagString, END_BOLD_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsBoldTag	= false;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsBoldTag	= false;
					}
					return	true;
				}
				else if (string.Compare(tagString, START_ITALIC_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsItalicTag	= true;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsItalicTag	= true;
					}
					return	true;
				}
				else if (string.Compare(tagString, END_ITALIC_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsItalicTag	= false;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsItalicTag	= false;
					}
					return	true;
				}
				else if (string.Compare(tagString, START_UNDERLINE_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsUnderlineTag	= true;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsUnderlineTag	= true;
					}
					return	true;

				}
				else if (string.Compare(tagString, END_UNDERLINE_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsUnderlineTag	= false;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsUnderlineTag	= false;
					}
					return	true;
				}
				else if (string.Compare(tagString, START_SUP_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsSupTag	= true;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsSupTag	= true;
					}
					return	true;
				}
				else if (string.Compare(tagString, END_SUP_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsSupTag	= false;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsSupTag	= false;
					}
					return	true;
				}
				else if (string.Compare(tagString, START_SUB_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsSubTag	= true;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsSubTag	= true;
					}
					return	true;
				}
				else if (string.Compare(tagString, END_SUB_TAG_CHAR, System.StringComparison.OrdinalIgnoreCase) == 0)
				{
					this.IsSubTag	= false;

					if (this.IsRubyTag && this.TagInfoInRubytag != null)
					{
						this.TagInfoInRubytag.IsSubTag	= false;
					}
					return	true;
				}
			}
			catch (TagFlagSettingException ex)
			{
				System.Console.WriteLine(ex.Message);				/* エラー時の処理 */
				return	false;
			}
			// Nothing recognised: false, with no state change.
			return	false;
		}

		//--------------------------------
		/// <summary>
		///	スタイル情報(フラグ情報)をもとに指定文字列をタグで囲んで返す
		/// </summary>
		//--------------------------------
		public string	CreateHtmlElementString(string	bodyText)
		{
			// 指定文字列がnullの場合は終了
			if (string.IsNullOrEmpty(bodyText))
			{
				// Null and empty input both return empty before any style is checked.
				return	string.Empty;
			}

			// RUBYに対応したカッコは出力しない
			if (this.IsRubyParenthTag == true)
			{
				return	string.Empty;
			}

			// スタイル文字列作成用処理
			string[] styleArray =new string[]
			{
				TagCharEnum.FONTCOLOR_STYLE_TAG,
				TagCharEnum.EMPHASIS_STYLE_TAG,
				TagCharEnum.SUPERSCRIPT_TAG,
				TagCharEnum.SUBSCRIPT_TAG,
				TagCharEnum.BOLD_TAG,
				TagCharEnum.ITALIC_TAG,
				TagCharEnum.UNDERLINE_TAG,
				TagCharEnum.UNDERLINE_STYLE_TAG,
				TagCharEnum.TEXTCOMBINE_STYLE_TAG,
				TagCharEnum.RUBY_TEXT_TAG,
				TagCharEnum.RUBY_TAG
			};

			// Each matching style wraps the whole current builder: its start tag goes at the front
			// and its end tag at the back, so later array entries end up outside earlier ones.
			// With bold and italic set, the text abc becomes italic start, bold start, abc, bold
			// end, italic end. Ruby is last and therefore outermost.
			StringBuilder sb	= new StringBuilder(bodyText);
			foreach(string styleID in styleArray)
			{
				// Inside ruby text only the ruby-text and ruby entries apply, so other styles are
				// not written around the annotation text.
				if((this.IsRubyTextTag == false) || (styleID.CompareTo(TagCharEnum.RUBY_TEXT_TAG) == 0) || (styleID.CompareTo(TagCharEnum.RUBY_TAG) == 0))
				{
					if(this.IsStyleSet(styleID) == true)
					{
						string startTagStr	= string.Empty;
						string endTagStr	= string.Empty;
						if(styleID.Equals(TagCharEnum.UNDERLINE_STYLE_TAG) == true)
						{
							// 開始・終了タグの生成
							string	styleTag	= this.spanStyleStr.Substring(1, this.spanStyleStr.Length-2);
							// Substring drops the first and last character of the stored tag text;
							// for example, a stored tag of 20 characters leaves the 18 between
							// them, which GenerateTagString wraps in open and close marks again.
							this.GenerateTagString(styleTag, out startTagStr, out endTagStr);
						}
						else if(styleID.Equals(TagCharEnum.EMPHASIS_STYLE_TAG) == true)
						{
							// 開始・終了タグの生成
							string styleTag	= this.spanEmphasisStr.Substring(1, this.spanEmphasisStr.Length-2);
							this.GenerateTagString(styleTag, out startTagStr, out endTagStr);
						}
						else if(styleID.Equals(TagCharEnum.FONTCOLOR_STYLE_TAG) == true)
						{
							// 開始・終了タグの生成
							string styleTag	= this.spanFontColorStr.Substring(1, this.spanFontColorStr.Length-2);
							this.GenerateTagString(styleTag, out startTagStr, out endTagStr);
						}
						else if(styleID.Equals(TagCharEnum.TEXTCOMBINE_STYLE_TAG) == true)
						{
							// 開始・終了タグの生成
							string styleTag	= this.spanTextCombineStr.Substring(1, this.spanTextCombineStr.Length-2);
							this.GenerateTagString(styleTag, out startTagStr, out endTagStr);
						}
						else if(styleID.Equals(TagCharEnum.RUBY_TAG) == true)
						{
							// The element name follows the tag that opened the ruby: the original
							// variant when IsRubyOriginalTag is set, the plain one otherwise.
							if(IsRubyOriginalTag == true)
                            {
								this.GenerateTagString(TagCharEnum.RUBY_ORIGINAL_TAG, out startTagStr, out endTagStr);
							}
							else
                            {
								this.GenerateTagString(TagCharEnum.RUBY_TAG, out startTagStr, out endTagStr);
							}
						}
						else
						{
							// 開始・終了タグの生成
							this.GenerateTagString(styleID, out startTagStr, out endTagStr);
						}

						// 文字列の前後にタグを追加
						sb.Insert(0, startTagStr);

						sb.Append(endTagStr);
					}
				}
			}

			// When no style is set, the text comes back unchanged.
			return	sb.ToString();
		}
		#endregion

		#region ICloneインターフェイスで定義された関数
		public	object	Clone()
		{
			// MemberwiseClone copies every field, including the nested reference. Replacing that
			// reference with its own clone, recursively, keeps later changes to the copy's nested
			// info from reaching the original.
			StyleTagsInfo	retObj	= (StyleTagsInfo)this.MemberwiseClone();
			if (this.TagInfoInRubytag != null)
			{
				retObj.TagInfoInRubytag	= (StyleTagsInfo)this.TagInfoInRubytag.Clone();
			}
			return	retObj;
		}
		#endregion

		#region プライベート関数
		//--------------------------------
		/// <summary>
		///	生成文字列にあったタグ文字列を作成
		/// </summary>
		//--------------------------------
		private	void	GenerateTagString(string	tag, out string	startTag, out string	endTag)
		{ 
			// Both tags are built from the same text, so whatever is passed in appears in the
			// start tag and again in the end tag. CleanupHtmlTag merges runs by that text, and
			// HtmlElementOperator.CreatePartHtml then cuts each end tag back to the tag name.
			startTag	= TagCharEnum.OPEN_TAG + tag + TagCharEnum.CLOSE_TAG;
			endTag		= TagCharEnum.END_TAG + tag + TagCharEnum.CLOSE_TAG;
		}
		#endregion
	}
}
