/*
 * Parses an HTML fragment into a flat list of elements. Each element is one character or one
 * entity, paired with its own snapshot of the style state in force where it appeared. Callers then
 * edit that list by body position: they toggle styles, add and remove ruby, search, and rebuild
 * HTML. A second list holds the element indexes that count as body text; it leaves out ruby text
 * and ruby parenthesis elements, and the public index parameters refer to it. AnalyzeHtmlString
 * must run first, and it succeeds only once per instance with non-empty input. SetRubyTag replaces
 * the element list and then rebuilds the body list, so element indexes taken before it may point
 * elsewhere afterwards.
 */
using System;
using System.Security.Policy;
using Awesomium.Core;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Globalization;


namespace Velvevio.Controls
{
    /// <summary>
    /// HTML解析クラス.
    /// </summary>
    public class HtmlElementOperator
    {
        /// <summary>
        /// HTML解析例外.
        /// </summary>
        public class HtmlAnalyzeException : Exception
        {
            /// <summary>
            /// The SrcHtmlString setter throws it; AnalyzeHtmlString catches it and turns it into a
            /// false result.
            /// </summary>
            public HtmlAnalyzeException( String mes ) : base( mes )
            {
            }
        }

        /// <summary>
        /// メインスタイルタグ情報.
        /// </summary>
        private StyleTagsInfo mainStyleTagsInfoBuf = new StyleTagsInfo();

        /// <summary>
        /// HTML要素データ.
        /// </summary>
        private List<KeyValuePair<String, StyleTagsInfo>> htmlElementsListBuf
            = new List<KeyValuePair<String, StyleTagsInfo>>();

        /// <summary>
        /// HTML本文要素インデックスリストデータ.
        /// </summary>
        private List<int> htmlBodyElementsListBuf = new List<int>();

        /// <summary>
        /// 解析済みフラグ.
        /// </summary>
        private bool isAnalyzedFlag = false;
        /// <summary>
        /// 解析済みフラグ取得プロパティ.
        /// </summary>
        public bool IsAnalyzed
        {
            get
            {
                return isAnalyzedFlag;
            }
        }

        /// <summary>
        /// 原HTML文字列.
        /// </summary>
        private String sourceHtmlString = string.Empty;

        /// <summary>
        /// メインスタイルタグ情報プロパティ.
        /// </summary>
        private StyleTagsInfo MainStyleTagsInfo
        {
            get
            {
                // This one object is changed by every tag during parsing, and it later holds the
                // ruby ID and parent ID counters used by the ruby methods. Elements carry
                // Duplicate() results, not this object.
                return mainStyleTagsInfoBuf;
            }
        }

        /// <summary>
        /// ルビ部スタイルタグ情報プロパティ.
        /// </summary>
        private StyleTagsInfo RubyStyleTagsinfo
        {
            get
            {
                return MainStyleTagsInfo.TagInfoInRubytag;
            }
        }

        /// <summary>
        /// HTML要素データリストプロパティ.
        /// </summary>
        private List<KeyValuePair<String, StyleTagsInfo>> HtmlElementsList
        {
            get
            {
                return htmlElementsListBuf;
            }
        }

        /// <summary>
        /// HTML本文要素インデックスリストプロパティ.
        /// </summary>
        private List<int> HtmlBodyElementsList
        {
            get
            {
                // Entries are positions in HtmlElementsList in ascending order, because
                // ExtractBodyFromHtmlElement adds them while walking that list forward.
                return htmlBodyElementsListBuf;
            }
        }

        /// <summary>
        /// 原HTML文字列プロパティ.
        /// </summary>
        private String SrcHtmlString
        {
            get
            {
                return sourceHtmlString;
            }
            // Write-once: the guard tests the stored value, not the new one. A null or empty
            // string can still be replaced later, but once a non-empty string is stored, any
            // further set throws.
            set
            {
                // null/empty以外は、書き換え禁止.
                if( !string.IsNullOrEmpty( sourceHtmlString ) )
                {
                    throw new HtmlAnalyzeException( "Don't change target HTML string" );
                }
                sourceHtmlString = value;
            }
        }

        /// <summary>
        /// HTML文字列解析.
        /// </summary>
        /// <param name="srcHtml">原HTML文字列</param>
        /// <returns>true:解析成功/false:解析失敗</returns>
        public bool AnalyzeHtmlString( String srcHtml )
        {

            // Only HtmlAnalyzeException is caught. When the instance already holds a non-empty
            // source, the setter throws before parsing starts, so a second call returns false and
            // leaves both lists unchanged.
            try
            {
                // 原HTML文字列保存.
                SrcHtmlString = srcHtml;


                // A null or empty input skips parsing; extraction below then finds no elements and
                // the call returns false.
                if( !string.IsNullOrEmpty( srcHtml ) )
                {
                    // Consumes srcHtml from the front, one tag, one entity or one character per
                    // pass. Tags never become elements; they only update MainStyleTagsInfo, and
                    // each text element takes a Duplicate() of that state, so it records the style
                    // in force where it appeared. Example: "<b>a&amp;</b>" gives two elements, "a"
                    // and "&amp;", each carrying the state set by "<b>".
                    while( srcHtml.Length > 0 )
                    {
                        // 先頭１文字取得.
                        Char tgtChar = srcHtml[0];
                        if( TagCharEnum.OPEN_TAG.CompareTo( tgtChar.ToString() ) == 0 )
                        {
                            // "<"の場合、次の">"までをHTMLタグとして切り出し.
                            int closeTagPos = srcHtml.IndexOf( TagCharEnum.CLOSE_TAG );
                            // A '<' with no later '>' turns the rest of the input into one tag:
                            // closeTagPos becomes Length - 1, Substring takes everything, and the
                            // loop ends.
                            if( closeTagPos < 0 )
                            {
                                closeTagPos = srcHtml.Length - 1;
                            }
                            String tagStr = srcHtml.Substring( 0, closeTagPos + 1 );
                            srcHtml = srcHtml.Remove( 0, closeTagPos + 1 );

                            // タグ情報解析.
                            MainStyleTagsInfo.SetTagInfo( tagStr );

                        }
                        else
                        {
                            // 文字列に格納する文字情報を格納.
                            String elementStr = string.Empty;
                            if( tgtChar.CompareTo( '&' ) == 0 )
                            {
                                // マークアップされた文字の場合は、次の';'までをマークアップ文字列として格納.
                                int closeMarkupCharPos = srcHtml.IndexOf( ";" );
                                // With no ';' in the remaining input, closeMarkupCharPos becomes
                                // 0, so the '&' is taken alone as a one-character element.
                                if( closeMarkupCharPos < 0 )
                                {
                                    closeMarkupCharPos = 0;
                                }
                                // The entity stays encoded as one element; for example, "&amp;" is
                                // stored whole and decoded only when text is read, so it counts as
                                // a single body position.
                                elementStr = srcHtml.Substring( 0, closeMarkupCharPos + 1 );
                                srcHtml = srcHtml.Remove( 0, closeMarkupCharPos + 1 );
                            }
                            else
                            {
                                // 通常の文字は、一文字ずつ格納.
                                elementStr = tgtChar.ToString();
                                srcHtml = srcHtml.Remove( 0, 1 );
                            }

                            // 要素情報作成.
                            KeyValuePair<String, StyleTagsInfo> keyVal
                                             = new KeyValuePair<String, StyleTagsInfo>( elementStr,
                                                                                        MainStyleTagsInfo.Duplicate() );

                            // 要素情報リストへ登録.
                            HtmlElementsList.Add( keyVal );
                        }
                    }
                }
            }
            catch( HtmlAnalyzeException ex )
            {
                System.Console.WriteLine( ex.Message );
                return false;
            }

            // 本文要素情報の抽出.
            isAnalyzedFlag = ExtractBodyFromHtmlElement();

            // IsAnalyzed reflects this result, which is true only when extraction found at least
            // one body element.
            return isAnalyzedFlag;
        }

        /// <summary>
        /// HTML本文の取得.
        /// </summary>
        /// <returns>HTML本文文字列</returns>
        public String GetBodyText()
        {
            // Walks body positions in order and decodes each element, so ruby text and parenthesis
            // elements never appear and an entity such as "&lt;" contributes "<". Entries with an
            // empty key, which ClearRubyTags leaves where ruby text was, add nothing.
            StringBuilder text = new StringBuilder();

            foreach( int elementsIndex in HtmlBodyElementsList )
            {
                KeyValuePair<String, StyleTagsInfo> elem = HtmlElementsList[elementsIndex];
                if( !string.IsNullOrEmpty( elem.Key ) && ( elem.Value != null ) )
                {
                    text.Append( ConvertToStringFromMarkup( elem.Key ) );
                }
            }

            return text.ToString();
        }

        /// <summary>
        /// スタイルタグの設定.
        /// </summary>
        /// <param name="startIndex">スタイルタグ設定の開始本文インデックス.範囲外にならないようにチェック.</param>
        /// <param name="count">対象個数.範囲外にならないようにチェック.</param>
        /// <param name="styleID">スタイルID</param>
        /// <returns>true:成功/false:失敗</returns>
        public bool SetStyleTag( int startIndex, int count, String styleID )
        {
            // 引数チェック.
            if( ( startIndex < 0 ) || ( startIndex >= HtmlBodyElementsList.Count ) )
            {
                return false;
            }
            if( count < 0 )
            {
                return false;
            }

            // 取得範囲の確定.
            int endIndex = ( startIndex + count );
            // endIndex is exclusive and is cut to the body count. Example: with 5 body elements,
            // startIndex 3 and count 10 give endIndex 5, so positions 3 and 4 change. A count of 0
            // changes nothing and still returns true.
            if( endIndex >= HtmlBodyElementsList.Count )
            {
                endIndex = HtmlBodyElementsList.Count;
            }

            // スタイルタグの登画/削除判定.
            bool isToSetFlag = true;
            int elemIndex = HtmlBodyElementsList[startIndex];
            KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[elemIndex];
            StyleTagsInfo styleTagsInfo = pair.Value;
            if( styleTagsInfo != null )
            {
                // The first element of the range decides the direction for the whole range. If it
                // already has the style, the style is removed from every element; otherwise it is
                // added to every element. Example: first bold and second plain leaves both plain.
                // A null style on the first element means add.
                isToSetFlag = !styleTagsInfo.IsStyleSet( styleID );
            }

            // スタイルタグの登録もしくは削除.
            for( int ndx = startIndex; ndx < endIndex; ndx++ )
            {
                elemIndex = HtmlBodyElementsList[ndx];
                pair = HtmlElementsList[elemIndex];
                if( pair.Value != null )
                {
                    styleTagsInfo = pair.Value;
                    // Elements without a style object are skipped but still count toward the
                    // range.
                    styleTagsInfo.SetStyleByStyleID( styleID, isToSetFlag );
                }
            }

            return true;
        }

        /// <summary>
        /// ルビタグの全削除.
        /// </summary>
        /// <param name="startIndex">ルビタグ削除の開始本文インデックス.範囲外にならないようにチェック.</param>
        /// <param name="count">対象個数.範囲外にならないようにチェック.</param>
        /// <returns>true:成功/false:失敗</returns>
        public bool ClearRuby( int startIndex, int count )
        {
            // 引数チェック.
            if( ( startIndex < 0 ) || ( startIndex >= HtmlBodyElementsList.Count ) )
            {
                return false;
            }
            if( count < 0 )
            {
                return false;
            }

            // 取得範囲の確定.
            int endIndex = ( startIndex + count - 1 );
            // endIndex here is the last body position inclusive, unlike the exclusive bound in
            // SetStyleTag. The two searches below widen the range to whole ruby groups that share
            // a parent ID and return element-list indexes, which is what ClearRubyTags takes.
            // Example: clearing one character inside a three-character ruby clears all three plus
            // its ruby text.
            if( endIndex >= HtmlBodyElementsList.Count )
            {
                endIndex = HtmlBodyElementsList.Count - 1;
            }

            // 対象ルビタグ開始位置(HtmlBodyElementsListのインデックス)の取得.
            int startBodyIndex = SearchRubyStartToBackwardInHtmlElements( startIndex );

            // 対象ルビタグ個数の取得.
            int endBodyIndex = SearchRubyEndToFowrdInHtmlElements( endIndex );


            // ルビタグの削除.
            return ClearRubyTags( startBodyIndex, ( endBodyIndex - startBodyIndex + 1 ) );
        }

        /// <summary>
        /// HTML文字列の作成
        /// </summary>
        /// <returns>HTML文字列</returns>
        public String CreateHtml()
        {
            // 全角/半角ペアチェック.
            CleanupRubyTagElemnt();


            // HTML作成.
            String html = CreatePartHtml( 0, HtmlBodyElementsList.Count );

            // spanタグ追加.
            html = AddSpanTag( html );


            // Ruby parts whose partner is missing are cleared before rendering. The whole body is
            // then built, and the span tag from the main style state wraps it.
            return html;

        }

        /// <summary>
        /// HTMLに全体設定のspanタグ追加.
        /// </summary>
        /// <param name="baseHtml">HTML文字列.</param>
        /// <returns>HTML文字列.</returns>
        public String AddSpanTag( String baseHtml )
        {
            // A closing span tag is appended only when the opening span text is non-empty; when it
            // is empty, baseHtml comes back unchanged.
            StringBuilder html = new StringBuilder();


            html.Append( MainStyleTagsInfo.SpanTagString );
            html.Append( baseHtml );
            if( !string.IsNullOrEmpty( MainStyleTagsInfo.SpanTagString ) )
            {
                String spanEndTag = ( TagCharEnum.END_TAG + TagCharEnum.SPAN_TAG + TagCharEnum.CLOSE_TAG );
                html.Append( spanEndTag );
            }

            return html.ToString();
        }

        /// <summary>
        /// Only the length of baseText is used as the count. Unlike CreateRubyTag, this does not
        /// advance RubyParentID, so the new ruby shares the parent ID of the most recently created
        /// one.
        /// </summary>
        public bool SetRubyTag( int startIndex, String baseText, String rubyText, bool original )
        {
            // 引数チェック.
            if( string.IsNullOrEmpty( baseText ) )
            {
                return false;
            }

            return SetRubyTag( startIndex, baseText.Length, rubyText, original );
        }

        /// <summary>
        /// 傍点存在有無
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public Boolean ExistEmphasis( int startIndex, int length )
        {
            // There is no bounds check. startIndex and length must keep every position inside the
            // body list, or the list indexer throws ArgumentOutOfRangeException. The loop returns
            // on the first emphasized element, and a length of zero or less gives false.
            for (int index = startIndex; index < (startIndex + length); index++)
            {
                int idx = HtmlBodyElementsList[index];
                if (HtmlElementsList[idx].Value.IsEmphasisStyleTag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ルビタグの登録.
        /// </summary>
        /// <param name="startIndex">ルビタグ設定の開始本文インデックス.範囲外にならないようにチェック.</param>        
        /// <param name="basetext">肉太字用.</param>
        /// <param name="rubytext">ルビ文字列.</param>
        /// <returns>true:成功/false:失敗</returns>
        public bool CreateRubyTag( int startIndex, String basetext, String rubytext, bool original )
        {
            // A '/' in basetext splits it into parts. Each part gets its own ruby ID but all share
            // one parent ID, which lets ClearRuby and CreatePartHtml treat them as one group.
            // rubytext must split into at least as many parts, or rubyTexts[j] throws. Example:
            // "ab/c" with "x/yz" calls SetRubyTag(startIndex, 2, "x") and then
            // SetRubyTag(startIndex + 2, 1, "yz").
            if (basetext.IndexOf("/") > -1)
            {
                //親IDカウント
                MainStyleTagsInfo.RubyParentID++;

                String[] baseTexts = basetext.Split(Convert.ToChar("/"));
                String[] rubyTexts = rubytext.Split(Convert.ToChar("/"));

                int pos = 0;
                for (int j = 0; j < baseTexts.Length; j++)
                {
                    // If a later part fails, the parts already applied stay in place and the call
                    // returns false.
                    if (!SetRubyTag(startIndex + pos, baseTexts[j].Length, rubyTexts[j], original))
                    {
                        return false;
                    }
                    // The offset advances by the part length. The ruby text element added by the
                    // previous call is not a body position, so it does not shift where the next
                    // part starts.
                    pos = pos + baseTexts[j].Length;
                }
            }
            else
            {
                //親IDカウント
                MainStyleTagsInfo.RubyParentID++;

                if (!SetRubyTag(startIndex, basetext.Length, rubytext, original))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// ルビタグの登録.
        /// </summary>
        /// <param name="startIndex">ルビタグ設定の開始本文インデックス.範囲外にならないようにチェック.</param>
        /// <param name="count">対象個数.範囲外にならないようにチェック.</param>
        /// <param name="rubyText">ルビ文字列.</param>
        /// <returns>true:成功/false:失敗</returns>
        public bool SetRubyTag( int startIndex, int count, String rubyText, bool original)
        {
            // 引数チェック.
            if( ( startIndex < 0 ) || ( startIndex >= HtmlBodyElementsList.Count ) )
            {
                return false;
            }
            if( count < 0 )
            {
                return false;
            }
            if( string.IsNullOrEmpty( rubyText ) )
            {
                return false;
            }


            // 取得範囲の確定.
            int endIndex = ( startIndex + count );
            // endIndex is exclusive and is cut to the body count. A count of 0 makes endIndex
            // equal startIndex, so no element is marked and no ruby text is added, but a ruby ID
            // is still used and the list is still rebuilt.
            if( endIndex >= HtmlBodyElementsList.Count )
            {
                endIndex = HtmlBodyElementsList.Count;
            }

            // ルビタグ設定用のルビID, 親ルビIDの取得.
            int rubyID = ( ++MainStyleTagsInfo.RubyID );
            // The prefix ++ advances the counter on the main style state before reading it, so
            // each call gets a new ruby ID even if it fails later. The parent ID is read
            // unchanged; only CreateRubyTag advances it.
            int rubyParentID = MainStyleTagsInfo.RubyParentID;


            // ルビタグ状況の上書き準備.
            List<KeyValuePair<String, StyleTagsInfo>> newHtmlElementsList
                = new List<KeyValuePair<String, StyleTagsInfo>>();
            // beforeElemIndex holds the element index of the last body entry copied. Entries
            // between it and the next body entry are ruby text or parenthesis of existing rubies,
            // and they are carried over in their places.
            int beforeElemIndex = 0;

            // 全要素の走査.
            for( int bodyIndex = 0; bodyIndex < HtmlBodyElementsList.Count; bodyIndex++ )
            {
                // 要素情報リストのインデックス取得.
                int elemIndex = HtmlBodyElementsList[bodyIndex];
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[elemIndex];
                // Body entries with an empty key, such as text blanked by ClearRubyTags, are not
                // copied, so this rebuild drops them. The gap and tail loops drop empty non-body
                // entries the same way.
                if( !string.IsNullOrEmpty( pair.Key ) && ( pair.Value != null ) )
                {
                    // 本文要素インデックスの前回インデックスとのギャップがあれば、タグのみの情報のコピー.
                    int tagElemGapIndex = ( elemIndex - beforeElemIndex );
                    if( tagElemGapIndex > 1 )
                    {
                        for( int tagElemIndex = beforeElemIndex + 1; tagElemIndex < elemIndex; tagElemIndex++ )
                        {
                            KeyValuePair<String, StyleTagsInfo> tagPair = HtmlElementsList[tagElemIndex];
                            if( !string.IsNullOrEmpty( tagPair.Key ) && ( tagPair.Value != null ) )
                            {
                                newHtmlElementsList.Add( tagPair );
                            }
                        }
                    }
                    // 本文情報及び、ルビ以外の情報のコピー.
                    if( ( bodyIndex >= startIndex ) && ( bodyIndex < endIndex ) )
                    {
                        try
                        {
                            // ルビタグの設定.
                            pair.Value.SetRubySetting( rubyID, rubyParentID, original);
                            // The existing style object is updated in place with the new IDs and
                            // reused in the new list.
                            newHtmlElementsList.Add( pair );
                            // 最後の有効文字のときにルビテキスト要素を登録.
                            if( bodyIndex == ( endIndex - 1 ) )
                            {
                                // Example: startIndex 2 and count 3 mark body positions 2, 3 and
                                // 4. One new element holding rubyText is then inserted right after
                                // position 4, so the ruby text follows its last base character.
                                StyleTagsInfo rubyInfo = new StyleTagsInfo();
                                rubyInfo.SetRubyTextSetting( rubyID, rubyParentID, rubyText, original);
                                KeyValuePair<String, StyleTagsInfo> rubyPair
                                                     = new KeyValuePair<String, StyleTagsInfo>( rubyText, rubyInfo );
                                newHtmlElementsList.Add( rubyPair );
                            }
                        }
                        catch( TagFlagSettingException ex )
                        {
                            // A flag conflict ends the call with false before the list is
                            // replaced. Elements already updated in place keep their new ruby
                            // settings.
                            System.Console.WriteLine( ex.Message );
                            return false;
                        }
                    }
                    else
                    {
                        // 範囲外の場合は、同じ情報をコピー.
                        newHtmlElementsList.Add( pair );
                    }
                    // 取得済み情報を前回情報にセット.
                    beforeElemIndex = elemIndex;
                }
            }
            // 要素情報リストの終盤にタグのみがあるかの確認.
            if( ( HtmlElementsList.Count - beforeElemIndex ) > 1 )
            {
                // Entries after the last body element, such as the ruby text of a ruby at the very
                // end, are appended after the loop.
                for( int tgtElemIndex = ( beforeElemIndex + 1 ); tgtElemIndex < HtmlElementsList.Count; tgtElemIndex++ )
                {
                    KeyValuePair<String, StyleTagsInfo> tagPair = HtmlElementsList[tgtElemIndex];
                    if( !string.IsNullOrEmpty( tagPair.Key ) && ( tagPair.Value != null ) )
                    {
                        newHtmlElementsList.Add( tagPair );
                    }
                }
            }

            // ルビタグの上書き.
            HtmlElementsList.Clear();
            // The same list instance is kept and only its contents are replaced, so the
            // HtmlElementsList property keeps returning one object.
            HtmlElementsList.AddRange( newHtmlElementsList );


            // 全角／半角ペアチェック.
            CleanupRubyTagElemnt();

            // 解析データ更新.
            ExtractBodyFromHtmlElement();

            // Cleanup runs before the body list is rebuilt. When the new range covers the bases of
            // an older ruby, that ruby's text element no longer has a base with its ID, so its
            // ruby setting is cleared.
            return true;
        }

        /// <summary>
        /// ルビ付き文字列のみの要素情報取得.
        /// </summary>
        /// <returns>ルビ付き文字列要素配列</returns>
        public RubyString[] SplitTextElement()
        {
            // Groups elements into runs of plain text and runs sharing one ruby ID, returning each
            // run's body start position, base text and ruby text. Parenthesis elements are
            // skipped, and a ruby text element carries its base's ID, so it joins the same run.
            // Example: body "AB" with ruby "x" on "B" gives {0, "A", ""} and then {1, "B", "x"}.
            List<RubyString> retAry = new List<RubyString>();

            StringBuilder baseTextBuf = new StringBuilder();
            StringBuilder rubyTextBuf = new StringBuilder();

            int keepRubyID = 0;
            int rubyStartIndex = 0;
            bool keepIsRubyTag = false;
            bool keepIsOriginal = false;

            for( int index = 0; index < HtmlElementsList.Count; index++ )
            {
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[index];
                if( !string.IsNullOrEmpty( pair.Key ) && ( pair.Value != null ) )
                {
                    StyleTagsInfo styleTagsInfo = pair.Value;
                    if( styleTagsInfo.IsRubyTag && styleTagsInfo.IsRubyParenthTag )
                    {
                        // ルビ記号タグ部分は、無視.
                        continue;
                    }
                    else if( ( styleTagsInfo.IsRubyTag != keepIsRubyTag )
                          || ( styleTagsInfo.IsRubyTag && ( styleTagsInfo.RubyID != keepRubyID ) ) )
                    {
                        // ルビ有無もしくはルビIDが異なる場合、登録.
                        RubyString retData = new RubyString();
                        retData.Index = rubyStartIndex;
                        retData.BaseText = baseTextBuf.ToString();
                        retData.RubyText = rubyTextBuf.ToString();
                        retData.IsOriginal = keepIsOriginal;
                        retAry.Add( retData );

                        // 情報更新.
                        keepRubyID = styleTagsInfo.RubyID;
                        // The new run starts at the body position of the nearest text element at
                        // or before this element index.
                        rubyStartIndex = ConvertIndexFromElementToBody( index );
                        keepIsRubyTag = styleTagsInfo.IsRubyTag;
                        baseTextBuf.Length = 0;
                        rubyTextBuf.Length = 0;
                        keepIsOriginal = styleTagsInfo.IsRubyOriginalTag;
                    }

                    // ルビ情報の有無で、格納先を振り分ける.
                    if( styleTagsInfo.IsRubyTag && styleTagsInfo.IsRubyTextTag )
                    {
                        // ルビ掛けの場合は、ルビ掛け文字列に格納.
                        rubyTextBuf.Append( ConvertToStringFromMarkup( pair.Key ) );
                    }
                    else
                    {
                        // 全文の場合は、全文文字列に格納.
                        baseTextBuf.Append( ConvertToStringFromMarkup( pair.Key ) );
                    }
                }
            }
            // The last run is added only when it has base text.
            if( baseTextBuf.Length > 0 )
            {
                RubyString retData = new RubyString();
                retData.Index = rubyStartIndex;
                retData.BaseText = baseTextBuf.ToString();
                retData.RubyText = rubyTextBuf.ToString();
                retData.IsOriginal = keepIsOriginal;
                retAry.Add( retData );
            }

            return retAry.ToArray();
        }

        /// <summary>
        /// HTML分割.
        /// </summary>
        /// <param name="startIndex">分離を開始するテキスト本文のインデックス.</param>
        /// <param name="count">分割数.</param>
        /// <returns>分割済みHTML文字列.</returns>
        public String[] SeparateHtml( int startIndex, int count )
        {
            List<String> retAry = new List<string>();

            // インデックスの有効性チェック.
            if( ( startIndex < 0 ) || ( startIndex >= HtmlBodyElementsList.Count ) )
            {
                return retAry.ToArray();
            }
            if( count < 0 )
            {
                return retAry.ToArray();
            }
            // count is cut so that the target part ends at the last body element.
            if( ( startIndex + count ) >= HtmlBodyElementsList.Count )
            {
                count = HtmlBodyElementsList.Count - startIndex;
            }


            // HTML作成範囲情報.
            int[,] elemInfoSet = new int[3, 2]; // {開始インデックス, 個数}
            int elemInfoCount = 0;
            // Up to three parts are produced: before, target and after. Example: with 10 body
            // elements, startIndex 3 and count 4 give (0, 3), (3, 4) and (7, 3), while startIndex
            // 0 with count 10 gives a single part.
            if( startIndex == 0 )
            {
                // 分割対象が先頭の場合.
                elemInfoSet[0, 0] = 0;
                elemInfoSet[0, 1] = count;
                elemInfoCount++;

                if( count < HtmlBodyElementsList.Count )
                {
                    // 残りの文章がある場合.
                    elemInfoSet[1, 0] = count;
                    elemInfoSet[1, 1] = HtmlBodyElementsList.Count - count;
                    elemInfoCount++;
                }
            }
            else
            {
                // 分割対象が先頭でない場合.

                // 先頭の文章.
                elemInfoSet[0, 0] = 0;
                elemInfoSet[0, 1] = startIndex;
                elemInfoCount++;

                // 分割対象の文章.
                elemInfoSet[1, 0] = startIndex;
                elemInfoSet[1, 1] = count;
                elemInfoCount++;

                if( ( count + startIndex ) < HtmlBodyElementsList.Count )
                {
                    // 残りの文章がある場合.
                    elemInfoSet[2, 0] = ( count + startIndex );
                    elemInfoSet[2, 1] = HtmlBodyElementsList.Count - count - startIndex;
                    elemInfoCount++;
                }
            }


            // 常にスタイル無しでHTML文字列作成.
            String baseHtml = string.Empty;
            for( int elemNum = 0; elemNum < elemInfoCount; elemNum++ )
            {
                // Each part is rendered separately, and CreatePartHtml extends a part's end to the
                // end of any ruby group it cuts into.
                baseHtml = CreatePartHtml( elemInfoSet[elemNum, 0],
                                           elemInfoSet[elemNum, 1] );
                retAry.Add( baseHtml );
            }

            return retAry.ToArray();
        }


        /// <summary>
        /// テキスト検索
        /// </summary>
        /// <param name="searchStr">検索文字列</param>
        /// <param name="startBodyIndex"></param>
        /// <param name="isNext"></param>
        /// <param name="isIgnoreCase"></param>
        /// <param name="isIgnoreWidth"></param>
        /// <param name="startHtmlIndex"></param>
        /// <param name="htmlCount"></param>
        /// <returns></returns>
        public Boolean SearchText( String searchStr, int startBodyIndex, bool isNext, bool isIgnoreCase, bool isIgnoreWidth, out int startHtmlIndex, out int htmlCount )
        {
            // Both outputs stay -1 unless a match is found.
            startHtmlIndex = -1;
            htmlCount = -1;

            // The search runs over decoded body text, so ruby text is never matched. A text
            // position equals a body position as long as each body element decodes to one
            // character.
            String bodyText = GetBodyText();
            if( startBodyIndex < 0 )
            {
                if( isNext )
                {
                    startBodyIndex = 0;
                }
                else
                {
                    startBodyIndex = ( bodyText.Length - 1 );
                }
            }

            int searchBodyIndex = -1;
            int searchStrLength = searchStr.Length;

            try
            {
                // Matching follows the current culture's comparison rules, with case and width
                // ignored only when requested.
                CompareInfo compareInfo = System.Globalization.CultureInfo.CurrentCulture.CompareInfo;
                System.Globalization.CompareOptions compareOptions = System.Globalization.CompareOptions.None;
                if(isIgnoreCase)
                {
                    compareOptions |= System.Globalization.CompareOptions.IgnoreCase;
                }
                if(isIgnoreWidth)
                {
                    compareOptions |= System.Globalization.CompareOptions.IgnoreWidth;
                }

                if(isNext)
                {
                    searchBodyIndex = compareInfo.IndexOf( bodyText, searchStr, startBodyIndex , compareOptions);
                }
                else
                {
                    searchBodyIndex = compareInfo.LastIndexOf( bodyText, searchStr, startBodyIndex, compareOptions);
                }
                
                if(0 <= searchBodyIndex)
                {
                    if(isIgnoreWidth)
                    {
                        // With IgnoreWidth, a match may span a different number of body characters
                        // than searchStr has. The loop takes the shortest length i, from 1 up to
                        // twice the search length minus one, whose body slice compares equal. If
                        // none does, the search length is kept.
                        for(int i=1; i<(searchStrLength * 2); i++)
                        {
                            if(0 == compareInfo.Compare(bodyText, searchBodyIndex, i, searchStr, 0, searchStr.Length, compareOptions))
                            {
                                searchStrLength = i;
                                break;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception from the comparison calls, such as a start index outside bodyText,
                // ends the search with false and both outputs at -1.
                return false;
            }

            if( searchBodyIndex < 0 )
            {
                return false;
            }

            // Both ends become element-list indexes, so htmlCount counts every element from first
            // to last. That includes ruby text or parenthesis elements in between. Example: a
            // match at body positions 1 and 2, stored at elements 1 and 4, gives startHtmlIndex 1
            // and htmlCount 4.
            int startIndex = ConvertIndexFromBodyToElement( searchBodyIndex );
            int endIndex = ConvertIndexFromBodyToElement( searchBodyIndex + searchStrLength - 1 );
            startHtmlIndex = startIndex;
            htmlCount = endIndex - startIndex + 1;


            return true;
        }

        /// <summary>
        /// 冗長になっているタグ情報の解消.
        /// </summary>
        /// <param name="srcHtml"></param>
        /// <returns></returns>
        public String CleanupHtmlTag( String srcHtml )
        {
            // Merges a closing tag directly followed by the same opening tag, and removes tags
            // that enclose nothing, repeating until the text stops shrinking.
            String cleanupHtml = srcHtml;

            // 冗長タグの除去
            int tmpLength = 0;
            do
            {
                // クレンジング前のテキスト長を取得
                tmpLength = cleanupHtml.Length;

                // 正規表現で、すべてのタグを抽出して走査する
                Regex re = new Regex("<(?<text>.*?)>");
                // Matches are taken from the string as it was when this pass began, while removals
                // apply to cleanupHtml. The outer loop repeats until a whole pass removes nothing.
                for (Match mt = re.Match(cleanupHtml); mt.Success; mt = mt.NextMatch())
                {
                    // タグの名称を取得する
                    // 例：タグ "<strong>" の場合、strong が取得できる。
                    String tagName = mt.Groups["text"].Value;

                    // The captured text is everything between the brackets, attributes included,
                    // so two tags merge only when their whole text is identical.
                    int tmpLengthForTagName = 0;
                    do
                    {
                        // タグ名称取得後のテキスト長を取得
                        tmpLengthForTagName = cleanupHtml.Length;

                        // 前後の同じタグを削除
                        String delStr = String.Format("</{0}><{0}>", tagName);
                        // Example: "<b>a</b><b>c</b>" becomes "<b>ac</b>". An empty pair such as
                        // "<i></i>" left behind by a merge is removed in the next round of this
                        // inner loop.
                        if (cleanupHtml.IndexOf(delStr) >= 0)
                        {
                            cleanupHtml = cleanupHtml.Replace(delStr, string.Empty);
                        }

                        // 空タグの削除
                        delStr = String.Format("<{0}></{0}>", tagName);
                        if (cleanupHtml.IndexOf(delStr) >= 0)
                        {
                            cleanupHtml = cleanupHtml.Replace(delStr, string.Empty);
                        }
                    }
                    while(tmpLengthForTagName != cleanupHtml.Length);
                }
            }
            while (tmpLength != cleanupHtml.Length);

            return cleanupHtml;
        }

        /// <summary>
        /// 要素情報から本文要素インデックス列を作成する.
        /// </summary>
        /// <returns>本文テキスト格納情報があるかどうか. true:あり/false:なし</returns>
        private bool ExtractBodyFromHtmlElement()
        {
            // The list is rebuilt from scratch, so it must run after each change to
            // HtmlElementsList. AnalyzeHtmlString and SetRubyTag call it.
            HtmlBodyElementsList.Clear();
            for( int index = 0; index < HtmlElementsList.Count; index++ )
            {
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[index];
                StyleTagsInfo styleTagsInfo = pair.Value;

                // An element is excluded only when it is ruby text or ruby parenthesis and has
                // TagInfoInRubytag set. Ruby base characters stay as body positions, so the body
                // reads as plain text without its ruby.
                if( styleTagsInfo.IsRubyTag
                 && ( styleTagsInfo.TagInfoInRubytag != null )
                 && ( styleTagsInfo.IsRubyTextTag
                      || styleTagsInfo.IsRubyParenthTag ) )
                {
                    // ルビ関連のタグは、追加しない.
                    continue;
                }

                HtmlBodyElementsList.Add( index );
            }

            return ( HtmlBodyElementsList.Count > 0 );
        }

        /// <summary>
        /// ルビ情報タグの全有無チェック.
        /// </summary>
        /// <returns>true:不足個所なし/false:不足個所あり</returns>
        private bool CleanupRubyTagElemnt()
        {
            // 全角文字有／半角文字が無しの場合の、ルビ情報の削除.
            CleanupRubyTagElemntByBaseText();

            // 半角文字有／全角文字が無しの場合の、ルビ情報の削除.
            CleanupRubyBaseTextByRubyText();

            // Always returns true; its callers ignore the result.
            return true;
        }

        /// <summary>
        /// 半角情報が無い場合の、全角ルビ情報削除.
        /// </summary>
        /// <returns>true:固定/false:失敗</returns>
        private bool CleanupRubyTagElemntByBaseText()
        {
            // Works on runs of consecutive base elements with the same ruby ID. The first element
            // of a run searches the whole list for ruby text with that ID and decides for the
            // whole run. Any other element ends the run. Example: two bases with ID 5 and no ruby
            // text with ID 5 both lose their ruby setting.
            int keepRubyID = -1;
            bool isExecCleanup = false;
            foreach( KeyValuePair<String, StyleTagsInfo> elem in HtmlElementsList )
            {
                StyleTagsInfo styleTagsInfo = elem.Value;
                if( styleTagsInfo == null )
                {
                    continue;
                }

                // ルビタグのみが処理対象.
                if( styleTagsInfo.IsRubyTag && !styleTagsInfo.IsRubyTextTag && !styleTagsInfo.IsRubyParenthTag )
                {
                    // ルビID が変わったら、新規判定.
                    if( keepRubyID != styleTagsInfo.RubyID )
                    {
                        keepRubyID = styleTagsInfo.RubyID;

                        // 半角文字情報の検索.
                        if( -1 == SearchRubyTextByRubyID( keepRubyID ) )
                        {
                            // 見つからない場合は、ルビ情報のクリーンナップ.
                            isExecCleanup = true;
                            styleTagsInfo.ClearRubySetting();
                        }
                        else
                        {
                            isExecCleanup = false;
                        }
                    }
                    else if( isExecCleanup )
                    {
                        // 判定済みの場合は、同じルビID の物は削除.
                        styleTagsInfo.ClearRubySetting();
                    }
                }
                else
                {
                    // 全角ルビではない場合は、各情報クリア.
                    keepRubyID = -1;
                    isExecCleanup = false;
                }
            }

            return true;
        }

        /// <summary>
        /// 半角文字情報の検索
        /// </summary>
        /// <param name="rubyID">ルビID.</param>
        /// <returns>半角文字部のインデックス. -1:無し.</returns>
        private int SearchRubyTextByRubyID( int rubyID )
        {
            // FindIndex takes a one-argument predicate, so the wanted ID travels through a field
            // and is reset to -1 afterwards.
            targetRubyIDForRubyText = rubyID;
            int foundIndex
                   = HtmlElementsList.FindIndex( HasRubyIDInRubyText );
            targetRubyIDForRubyText = -1;

            return foundIndex;
        }
        /// <summary>
        /// Holds the wanted ruby ID only while SearchRubyTextByRubyID runs; otherwise it is -1.
        /// </summary>
        private int targetRubyIDForRubyText = -1;

        /// <summary>
        /// 半角文字情報を走査し、ルビIDを持つものを検出する.
        /// </summary>
        /// <param name="pair">走査対象のペア情報.</param>
        /// <returns>条件一致結果 true:一致/false:不一致.</returns>
        private bool HasRubyIDInRubyText( KeyValuePair<String, StyleTagsInfo> pair )
        {
            StyleTagsInfo styleTagsInfo = pair.Value;

            // ルビタグ部が半角文字部で、ルビIDが同じものを探す.
            if( styleTagsInfo.IsRubyTag
             && styleTagsInfo.IsRubyTextTag
             && ( styleTagsInfo.RubyID == targetRubyIDForRubyText ) )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 全角情報が無い場合の、半角ルビ情報削除.
        /// </summary>
        /// <returns>true:固定/false:失敗</returns>
        private bool CleanupRubyBaseTextByRubyText()
        {
            // Mirror of the base-side cleanup: a run of ruby text elements with one ID is cleared
            // when no base element in the list carries that ID.
            int keepRubyID = -1;
            bool isExecCleanup = false;
            foreach( KeyValuePair<String, StyleTagsInfo> elem in HtmlElementsList )
            {
                StyleTagsInfo styleTagsInfo = elem.Value;
                if( styleTagsInfo == null )
                {
                    continue;
                }

                // ルビタグのみが処理対象.
                if( styleTagsInfo.IsRubyTag && styleTagsInfo.IsRubyTextTag )
                {
                    // ルビID が変わったら、新規判定.
                    if( keepRubyID != styleTagsInfo.RubyID )
                    {
                        keepRubyID = styleTagsInfo.RubyID;

                        // 全角文字情報の検索.
                        if( -1 == SearchRubyBaseTextByRubyID( keepRubyID ) )
                        {
                            // 見つからない場合は、ルビ情報のクリーンナップ.
                            isExecCleanup = true;
                            styleTagsInfo.ClearRubySetting();
                        }
                        else
                        {
                            isExecCleanup = false;
                        }
                    }
                    else if( isExecCleanup )
                    {
                        // 判定済みの場合は、同じルビID の物は削除.
                        styleTagsInfo.ClearRubySetting();
                    }
                }
                else
                {
                    // ルビ関連タグではなければ、全情報を初期化.
                    keepRubyID = -1;
                    isExecCleanup = false;
                }
            }

            return true;
        }

        /// <summary>
        /// 全角文字情報の検索
        /// </summary>
        /// <param name="rubyID">ルビID.</param>
        /// <returns>全角文字部のインデックス. -1:無し.</returns>
        private int SearchRubyBaseTextByRubyID( int rubyID )
        {
            // The wanted ID reaches HasRubyIDInRubyBaseText through the field, set just for this
            // search.
            targetRubyIDForRubyBaseText = rubyID;
            int foundIndex
                   = HtmlElementsList.FindIndex( HasRubyIDInRubyBaseText );
            targetRubyIDForRubyBaseText = -1;

            return foundIndex;
        }
        private int targetRubyIDForRubyBaseText = -1;

        /// <summary>
        /// 全角文字情報を走査し、ルビIDを持つものを検出する.
        /// </summary>
        /// <param name="pair">走査対象のペア情報.</param>
        /// <returns>条件一致結果 true:一致/false:不一致.</returns>
        private bool HasRubyIDInRubyBaseText( KeyValuePair<String, StyleTagsInfo> pair )
        {
            // Parenthesis elements are excluded too, so only base characters count as the partner
            // of a ruby text.
            StyleTagsInfo styleTagsInfo = pair.Value;

            // ルビタグ部が全角文字部で、ルビIDが同じものを探す.
            if( styleTagsInfo.IsRubyTag
             && !styleTagsInfo.IsRubyTextTag
             && !styleTagsInfo.IsRubyParenthTag
             && ( styleTagsInfo.RubyID == targetRubyIDForRubyBaseText ) )
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// ルビタグ開始位置までHTML要素情報を遡る. 
        /// </summary>
        /// <param name="baseIndex">基準インデックス.</param>
        /// <returns>ルビタグの開始インデックス.</returns>
        private int SearchRubyStartToBackwardInHtmlElements( int baseIndex )
        {
            // 引数のチェック.
            if( baseIndex >= HtmlBodyElementsList.Count )
            {
                // Takes a body position and returns an element-list index; out-of-range positions
                // are clamped to the nearest end.
                baseIndex = HtmlBodyElementsList.Count - 1;
            }
            if( baseIndex < 0 )
            {
                baseIndex = 0;
            }


            // ルビタグの開始インデックスの計算.
            StyleTagsInfo baseStyleTag = null;
            // Walks back while elements share the parent ID of the first ruby found, and returns
            // the element index of the body entry after the first mismatch. Example: elements A
            // (plain), B and C (ruby, parent 1), start at C: C and B match, A stops the walk, so
            // the result is B's element index. Reaching body position 0 returns element 0.
            for( int bodyIndex = baseIndex; bodyIndex >= 0; bodyIndex-- )
            {
                // 要素情報リストのインデックス取得.
                int elemIndex = HtmlBodyElementsList[bodyIndex];
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[elemIndex];
                if( pair.Value != null )
                {
                    StyleTagsInfo styleTagsInfo = pair.Value;

                    if( styleTagsInfo.IsRubyTag )
                    {
                        // ルビタグの場合.

                        // 初期データセット.
                        if( baseStyleTag == null )
                        {
                            baseStyleTag = styleTagsInfo;
                        }

                        // 初期データと親IDが同じであれば、HTML要素インデックスの保持
                        if( styleTagsInfo.RubyParentID == baseStyleTag.RubyParentID )
                        {
                            baseStyleTag = styleTagsInfo;
                        }
                        else
                        {
                            // 親IDが異なれば、同じ親を持つルビタグのおいて、
                            // 最初の位置が決定した。
                            return HtmlBodyElementsList[bodyIndex + 1];
                        }
                    }
                    else
                    {
                        // ルビタグでない.

                        // 初期データがセットされていなければ、
                        // ほとんどありえないパターンだが、
                        // この要素を使って開始位置とする.
                        if( baseStyleTag == null )
                        {
                            // A plain start element is its own start, so a non-ruby character maps
                            // to its own element index.
                            return HtmlBodyElementsList[bodyIndex];
                        }


                        // 初期データがセットされていれば、最初の位置が決定した.
                        return HtmlBodyElementsList[bodyIndex + 1];
                    }
                }
            }

            // データセーフ用で、0 リターン.
            return 0;
        }

        /// <summary>
        /// ルビタグ終了位置までHTML要素情報を進める. 
        /// </summary>
        /// <param name="baseIndex">基準インデックス.</param>
        /// <returns>ルビタグの終了インデックス.</returns>
        private int SearchRubyEndToFowrdInHtmlElements( int baseIndex )
        {
            // 引数のチェック.
            if( baseIndex >= HtmlBodyElementsList.Count )
            {
                // Takes a body position and returns an element-list index; out-of-range positions
                // are clamped to the nearest end.
                baseIndex = HtmlBodyElementsList.Count - 1;
            }
            if( baseIndex < 0 )
            {
                baseIndex = 0;
            }


            // ルビタグの終了インデックスの計算.
            StyleTagsInfo baseStyleTag = null;
            // Walks forward through the group and returns the element index just before the next
            // body element outside it, so ruby text and parenthesis after the last base are
            // included. Example: elements B and C (ruby, parent 1), x (ruby text) and D (plain) at
            // 1 to 4 give 3. Running off the end returns the last element index.
            for( int bodyIndex = baseIndex; bodyIndex < HtmlBodyElementsList.Count; bodyIndex++ )
            {
                // 要素情報リストのインデックス取得.
                int elemIndex = HtmlBodyElementsList[bodyIndex];
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[elemIndex];
                if( pair.Value != null )
                {
                    StyleTagsInfo styleTagsInfo = pair.Value;

                    if( styleTagsInfo.IsRubyTag )
                    {
                        // ルビタグの場合.

                        // 初期データセット.
                        if( baseStyleTag == null )
                        {
                            baseStyleTag = styleTagsInfo;
                        }

                        // 初期データと親IDが同じであれば、HTML要素インデックスの保持
                        if( styleTagsInfo.RubyParentID == baseStyleTag.RubyParentID )
                        {
                            baseStyleTag = styleTagsInfo;
                        }
                        else
                        {
                            // 親IDが異なれば、同じ親を持つルビタグのおいて、
                            // 最後の位置が決定した。
                            return HtmlBodyElementsList[bodyIndex] - 1;
                        }
                    }
                    else
                    {
                        // ルビタグでない.

                        // 初期データがセットされていなければ、
                        // ほとんどありえないパターンだが、
                        // この要素を使って終了位置とする.
                        if( baseStyleTag == null )
                        {
                            // A plain element at the start position ends the range at its own
                            // element index.
                            return HtmlBodyElementsList[bodyIndex];
                        }

                        // 初期データがセットされていれば、最後の位置が決定した.
                        return HtmlBodyElementsList[bodyIndex] - 1;
                    }
                }
            }

            // データセーフ用で、末尾のインデックス バック.
            return ( HtmlElementsList.Count - 1 );
        }

        /// <summary>
        /// 本文要素インデックス列から、要素情報リスト上のインデックスに変換.
        /// </summary>
        /// <param name="bodyIndex">本文要素リストインデックス.</param>
        /// <returns>要素情報リストインデックス.</returns>
        private int ConvertIndexFromBodyToElement( int bodyIndex )
        {
            // Out-of-range positions are clamped. Example: with 4 body positions, 7 maps like 3
            // and -2 like 0.
            if( bodyIndex >= HtmlBodyElementsList.Count )
            {
                bodyIndex = HtmlBodyElementsList.Count - 1;
            }
            if( bodyIndex < 0 )
            {
                bodyIndex = 0;
            }
            return HtmlBodyElementsList[bodyIndex];
        }

        /// <summary>
        /// 要素情報リスト上のインデックスから、本文要素インデックス列上のインデックス(本文テキストのインデックス)に変換.
        /// </summary>
        /// <param name="elementIndex">本文要素情報インデックス.</param>
        /// <returns>本文テキストインデックス.</returns>
        private int ConvertIndexFromElementToBody( int elementIndex )
        {
            if( elementIndex >= HtmlElementsList.Count )
            {
                elementIndex = HtmlElementsList.Count - 1;
            }
            if( elementIndex < 0 )
            {
                elementIndex = 0;
            }

            // Walks back past ruby text and parenthesis to the nearest plain or ruby base element.
            // Example: ruby text at element 3 after a base at element 2 resolves to element 2.
            int indexBuf = elementIndex;
            for( ; indexBuf >= 0; indexBuf-- )
            {
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[indexBuf];
                if( pair.Value != null )
                {
                    StyleTagsInfo styleTagsInfo = pair.Value;
                    if( !styleTagsInfo.IsRubyTag )
                    {
                        // 非ルビ要素は、純粋なテキスト要素のため、抜ける.
                        break;
                    }
                    else if( !styleTagsInfo.IsRubyTextTag && !styleTagsInfo.IsRubyParenthTag )
                    {
                        // ルビ要素は、純粋なテキスト部分かどうか判定.
                        break;
                    }
                }
            }
            // If no text element lies at or before elementIndex, the walk ends at -1 and IndexOf
            // returns -1.
            return HtmlBodyElementsList.IndexOf( indexBuf );
        }

        /// <summary>
        /// ルビタグ削除.
        /// </summary>
        /// <param name="startIndex">削除開始インデックス(要素情報リスト).</param>
        /// <param name="count">削除数(要素情報リスト).</param>
        /// <returns>true:成功/false:失敗</returns>
        private bool ClearRubyTags( int startIndex, int count )
        {
            // 引数チェック.
            if( ( startIndex < 0 ) || ( startIndex >= HtmlElementsList.Count ) )
            {
                return false;
            }
            if( count < 0 )
            {
                return false;
            }

            // 取得範囲の確定.
            int endIndex = ( startIndex + count );
            // Unlike the public methods, startIndex and count here are element-list indexes, and
            // endIndex is exclusive.
            if( endIndex >= HtmlElementsList.Count )
            {
                endIndex = HtmlElementsList.Count;
            }

            // ルビタグ情報のクリア.
            for( int index = startIndex; index < endIndex; index++ )
            {
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[index];
                if( pair.Value != null )
                {
                    StyleTagsInfo styleTags = pair.Value;

                    if( styleTags.IsRubyTag )
                    {
                        if( styleTags.IsRubyTextTag
                         || styleTags.IsRubyParenthTag )
                        {
                            // ルビ部／ルビ開始・終了タグ記号の削除.
                            KeyValuePair<String, StyleTagsInfo> newOne
                                       = new KeyValuePair<String, StyleTagsInfo>( string.Empty, styleTags );
                            // The entry is blanked rather than removed, so all stored indexes stay
                            // valid; GetBodyText and the rebuild in SetRubyTag skip empty keys.
                            HtmlElementsList[index] = newOne;
                        }

                        // ルビ関連設定情報の初期化.
                        styleTags.ClearRubySetting();
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// 指定個所のHTML文字列作成.
        /// </summary>
        /// <param name="startIndex">対象本文インデックス.</param>
        /// <param name="count">対象数.</param>
        /// <returns>HTML文字列.</returns>
        private String CreatePartHtml( int startIndex, int count )
        {
            // 引数チェック.
            if( ( startIndex < 0 ) || ( startIndex >= HtmlBodyElementsList.Count ) )
            {
                return string.Empty;
            }
            if( count < 0 )
            {
                return string.Empty;
            }


            // 取得範囲の確定.
            int endIndex = ( startIndex + count - 1 );
            // endIndex is inclusive. The start is not widened, but the end runs on to the end of
            // any ruby group it falls in, so that group's ruby text is included.
            if( endIndex >= HtmlBodyElementsList.Count )
            {
                endIndex = HtmlBodyElementsList.Count - 1;
            }


            // 要素テーブル上位置.
            int startElemIndex = ConvertIndexFromBodyToElement( startIndex );
            int endElemIndex = SearchRubyEndToFowrdInHtmlElements( endIndex ) + 1;

            StringBuilder retHtml = new StringBuilder();
            StringBuilder htmlElemBuf = new StringBuilder();
            // A ruby element whose parent ID differs from the held one flushes the buffer. Plain
            // elements never flush and join the group before them. CleanupHtmlTag runs per group,
            // so tags are never merged across a change of ruby parent.
            int keepRubyParentID = 0;


            // HTML文字列作成.
            for( int index = startElemIndex; index < endElemIndex; index++ )
            {
                KeyValuePair<String, StyleTagsInfo> pair = HtmlElementsList[index];
                if( pair.Value != null )
                {
                    StyleTagsInfo styleTags = pair.Value;

                    if( styleTags.IsRubyTag && styleTags.RubyParentID != keepRubyParentID )
                    {
                        keepRubyParentID = styleTags.RubyParentID;

                        // ルビ親IDが変わったら、タグ情報をクリーンナップしてから、格納.
                        String cleanupHtml = CleanupHtmlTag( htmlElemBuf.ToString() );
                        retHtml.Append( cleanupHtml );

                        htmlElemBuf.Length = 0;
                    }

                    // 文字列に成型した要素情報を格納.
                    String htmlStr = GenerateHtmlString( pair );
                    htmlElemBuf.Append( htmlStr );
                }
            }

            // 残りの検査を実行し、吐き出す.
            {
                // The last group is cleaned and appended after the loop.
                String cleanupHtml = CleanupHtmlTag( htmlElemBuf.ToString() );
                retHtml.Append( cleanupHtml );
            }

            // CleanupHtmlTag merges runs by the whole tag text, so until here an end tag repeats
            // the attributes of its start tag; now it keeps only the tag name. Example:
            // "</SPAN class=tcy>" becomes "</SPAN>".
            return Regex.Replace( retHtml.ToString(), "</([^\\s>]+)\\s[^>]*>", "</$1>" );
        }

        /// <summary>
        /// 指定された要素情報から、HTML生成.
        /// </summary>
        /// <param name="elem">要素情報.</param>
        /// <returns>HTML文字列.</returns>
        private String GenerateHtmlString( KeyValuePair<String, StyleTagsInfo> elem )
        {
            String retStr = string.Empty;
            String convElem = elem.Key;
            StyleTagsInfo styleTagInfo = elem.Value;

            if( styleTagInfo != null )
            {
                // A null style yields an empty string, so such an element adds nothing.
                retStr = styleTagInfo.CreateHtmlElementString( convElem );
            }
            return retStr;
        }

        /// <summary>
        /// マークアップされた文字列のデコード.
        /// </summary>
        /// <param name="str">マークアップされた文字列.</param>
        /// <returns>デコードされた文字列.</returns>
        private String ConvertToStringFromMarkup( String str )
        {
            // Turns an entity element back into its character; for example, "&amp;" becomes "&".
            return HttpUtility.HtmlDecode( str );
        }

        /// <summary>
        /// HTMLタグ書式の文字列のエンコード.
        /// </summary>
        /// <param name="str">HTMLタグの書式と同じ文字列.</param>
        /// <returns>エンコードされた文字列.</returns>
        private String ConvertToMarkupFromString( String str )
        {
            // A null or empty input is returned unchanged.
            if( string.IsNullOrEmpty( str ) )
            {
                return str;
            }
            // "&" is replaced first, so the entities made by the later replacements are not
            // escaped again. Example: "a <b" becomes "a&nbsp;&lt;b".
            return
                str.Replace( "&", "&amp;" ).Replace( "\"", "&quot;" ).Replace( "<", "&lt;" ).Replace( ">", "&gt;" ).Replace( " ", "&nbsp;" );
        }
    }



}
