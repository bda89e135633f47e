namespace Velvevio.Renlevan.Authoring.Properties
{
    public partial class Resources
    {
        /// <summary>
        ///   Looks up a localized string similar to 全てのマークを解除.
        /// </summary>
        public static string SubWindowPhraseContextMenuItemMarkAllClear
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemMarkAllClear", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to マークしたフレーズを削除.
        /// </summary>
        public static string SubWindowPhraseContextMenuItemNextMark
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemNextMark", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to エディタから削除.
        /// </summary>
        public static string SubWindowPhraseContextMenuItemRemove
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseContextMenuItemRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 素片.
        /// </summary>
        public static string SubWindowPhraseHtml
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseHtml", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to マーク.
        /// </summary>
        public static string SubWindowPhraseMark
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseMark", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string SubWindowPhraseNo
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseNo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ.
        /// </summary>
        public static string SubWindowPhraseTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 種類.
        /// </summary>
        public static string SubWindowPhraseType
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 音声.
        /// </summary>
        public static string SubWindowPhraseVoice
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseVoice", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 音声長.
        /// </summary>
        public static string SubWindowPhraseVoiceLength
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseVoiceLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 合成音声.
        /// </summary>
        public static string SubWindowPhraseVoiceSynthesis
        {
            get
            {
                return ResourceManager.GetString("SubWindowPhraseVoiceSynthesis", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to プロジェクトを閉じる.
        /// </summary>
        public static string SubWindowProjectContextMenuItemProjectClose
        {
            get
            {
                return ResourceManager.GetString("SubWindowProjectContextMenuItemProjectClose", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to プロジェクト名を変更.
        /// </summary>
        public static string SubWindowProjectContextMenuItemProjectRename
        {
            get
            {
                return ResourceManager.GetString("SubWindowProjectContextMenuItemProjectRename", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to プロジェクト.
        /// </summary>
        public static string SubWindowProjectTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowProjectTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to メモ書き.
        /// </summary>
        public static string SubWindowSectionColComment
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionColComment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出し.
        /// </summary>
        public static string SubWindowSectionColHeader
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionColHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 階層.
        /// </summary>
        public static string SubWindowSectionColLevel
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionColLevel", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string SubWindowSectionColNo
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionColNo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 音声長.
        /// </summary>
        public static string SubWindowSectionColVoiceLength
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionColVoiceLength", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 新規見出し挿入.
        /// </summary>
        public static string SubWindowSectionContextMenuItemHeaderInsert
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionContextMenuItemHeaderInsert", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 前の見出しと結合.
        /// </summary>
        public static string SubWindowSectionContextMenuItemHeaderJoin
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionContextMenuItemHeaderJoin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出しを下に移動.
        /// </summary>
        public static string SubWindowSectionContextMenuItemHeaderMoveDown
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionContextMenuItemHeaderMoveDown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出しを上に移動.
        /// </summary>
        public static string SubWindowSectionContextMenuItemHeaderMoveUp
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionContextMenuItemHeaderMoveUp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出し削除.
        /// </summary>
        public static string SubWindowSectionContextMenuItemHeaderRemove
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionContextMenuItemHeaderRemove", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 階層を下げる.
        /// </summary>
        public static string SubWindowSectionContextMenuItemLevelDown
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionContextMenuItemLevelDown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 階層を上げる.
        /// </summary>
        public static string SubWindowSectionContextMenuItemLevelUp
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionContextMenuItemLevelUp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出し.
        /// </summary>
        public static string SubWindowSectionTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowSectionTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 強制改行.
        /// </summary>
        public static string SubWindowSentenceContextMenuColumnReturn
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuColumnReturn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 列追加.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemAddColumn
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemAddColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 行追加.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemAddRow
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemAddRow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 配置なし.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemClearImageAlign
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemClearImageAlign", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 次のマークまでをフレーズに設定.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemCreatePhrase
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemCreatePhrase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 削除.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemDelete
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ルビ取消.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemEditRuby
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemEditRuby", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 画像選択.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemInsertImage
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemInsertImage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 表挿入.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemInsertTable
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemInsertTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 前の列と結合.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemJoinColumn
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemJoinColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to テキストのみ貼り付け.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemOnlyTextPaste
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemOnlyTextPaste", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 文章->素片非更新場合.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemPhraseSet
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemPhraseSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 列削除.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemRemoveColumn
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemRemoveColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 画像削除.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemRemoveImage
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemRemoveImage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 行削除.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemRemoveRow
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemRemoveRow", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ルビ削除.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemRubyDelete
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemRubyDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ルビを付ける.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemRubySet
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemRubySet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ->文章更新.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemSentenceSet
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemSentenceSet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 句点・疑問符の後で分割.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemSeparatePhrase
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemSeparatePhrase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 画像設定.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemSetImage
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemSetImage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 列分割.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemSplitColumn
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemSplitColumn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to コピー.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemTextCopy
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemTextCopy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 切り取り.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemTextCut
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemTextCut", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 貼り付け.
        /// </summary>
        public static string SubWindowSentenceContextMenuItemTextPaste
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuItemTextPaste", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 初期値に戻す.
        /// </summary>
        public static string SubWindowSentenceContextMenuRemoveStyle
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceContextMenuRemoveStyle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 文章.
        /// </summary>
        public static string SubWindowSentenceTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowSentenceTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 自動.
        /// </summary>
        public static string SubWindowSkipColAuto
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipColAuto", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No.
        /// </summary>
        public static string SubWindowSkipColNo
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipColNo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出し.
        /// </summary>
        public static string SubWindowSkipColSectionHeader
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipColSectionHeader", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出しNo.
        /// </summary>
        public static string SubWindowSkipColSectionNo
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipColSectionNo", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 種類.
        /// </summary>
        public static string SubWindowSkipColType
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipColType", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 値.
        /// </summary>
        public static string SubWindowSkipColValue
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipColValue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 削除.
        /// </summary>
        public static string SubWindowSkipContextMenuItemAttributeDelete
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipContextMenuItemAttributeDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to スキップ情報.
        /// </summary>
        public static string SubWindowSkipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to スキップ情報.
        /// </summary>
        public static string SubWindowSkipTitleShort
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipTitleShort", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 種類で絞込む.
        /// </summary>
        public static string SubWindowSkipTypeFilter
        {
            get
            {
                return ResourceManager.GetString("SubWindowSkipTypeFilter", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 3秒.
        /// </summary>
        public static string SubWindowsWaveformDefaultTimeMillisecond
        {
            get
            {
                return ResourceManager.GetString("SubWindowsWaveformDefaultTimeMillisecond", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to サムネイル.
        /// </summary>
        public static string SubWindowThumbnailTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowThumbnailTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 終点.
        /// </summary>
        public static string SubWindowWaveformAudioEndPoint
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformAudioEndPoint", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 始点.
        /// </summary>
        public static string SubWindowWaveformAudioStartPoint
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformAudioStartPoint", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 選択行を追加.
        /// </summary>
        public static string SubWindowWaveformContextAddSyncText
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextAddSyncText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to コピー.
        /// </summary>
        public static string SubWindowWaveformContextAudioCopy
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextAudioCopy", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to カット.
        /// </summary>
        public static string SubWindowWaveformContextAudioCut
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextAudioCut", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 削除.
        /// </summary>
        public static string SubWindowWaveformContextAudioDelete
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextAudioDelete", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 貼り付け.
        /// </summary>
        public static string SubWindowWaveformContextAudioPaste
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextAudioPaste", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 選択行を削除.
        /// </summary>
        public static string SubWindowWaveformContextDeleteSyncText
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextDeleteSyncText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 1つ前の行を再生.
        /// </summary>
        public static string SubWindowWaveformContextMoveBackText
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextMoveBackText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 1つ後の行を再生.
        /// </summary>
        public static string SubWindowWaveformContextMoveNextText
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextMoveNextText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ再生.
        /// </summary>
        public static string SubWindowWaveformContextPlayPhrase
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextPlayPhrase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 範囲再生.
        /// </summary>
        public static string SubWindowWaveformContextPlayRange
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextPlayRange", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 連続再生.
        /// </summary>
        public static string SubWindowWaveformContextPlaySequence
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformContextPlaySequence", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 秒:ミリ秒.
        /// </summary>
        public static string SubWindowWaveformDisplayMillisecondFormat
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformDisplayMillisecondFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to エディタ.
        /// </summary>
        public static string SubWindowWaveformDisplayTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformDisplayTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ移動.
        /// </summary>
        public static string SubWindowWaveformPhraseMove
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseMove", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 一番下へ.
        /// </summary>
        public static string SubWindowWaveformPhraseMoveBottom
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseMoveBottom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 次へ移動.
        /// </summary>
        public static string SubWindowWaveformPhraseMoveNext
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseMoveNext", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 次へ移動 フレーズ移動.
        /// </summary>
        public static string SubWindowWaveformPhraseMoveNextToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseMoveNextToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 前へ移動.
        /// </summary>
        public static string SubWindowWaveformPhraseMovePrev
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseMovePrev", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 前へ移動 フレーズ移動.
        /// </summary>
        public static string SubWindowWaveformPhraseMovePrevToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseMovePrevToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 一番上へ.
        /// </summary>
        public static string SubWindowWaveformPhraseMoveTop
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseMoveTop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ選択.
        /// </summary>
        public static string SubWindowWaveformPhraseSelect
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseSelect", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to イベント選択しながら次へ.
        /// </summary>
        public static string SubWindowWaveformPhraseSelectNext
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseSelectNext", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to イベント選択しながら次へ フレーズ選択.
        /// </summary>
        public static string SubWindowWaveformPhraseSelectNextToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseSelectNextToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to イベント選択しながら前へ.
        /// </summary>
        public static string SubWindowWaveformPhraseSelectPrev
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseSelectPrev", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to イベント選択しながら前へ フレーズ選択.
        /// </summary>
        public static string SubWindowWaveformPhraseSelectPrevToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseSelectPrevToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ開始点検索.
        /// </summary>
        public static string SubWindowWaveformPhraseStart
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPhraseStart", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 　 自動.
        /// </summary>
        public static string SubWindowWaveformPlayAuto
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformPlayAuto", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 50%縮小表示.
        /// </summary>
        public static string SubWindowWaveformReductionRatioString
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformReductionRatioString", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 縮小.
        /// </summary>
        public static string SubWindowWaveformScaleDown
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformScaleDown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 全体.
        /// </summary>
        public static string SubWindowWaveformScaleFull
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformScaleFull", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 拡大.
        /// </summary>
        public static string SubWindowWaveformScaleUp
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformScaleUp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to セクション再生全体時間：.
        /// </summary>
        public static string SubWindowWaveformSectionTotalTime
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformSectionTotalTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 選択区間：.
        /// </summary>
        public static string SubWindowWaveformSelectTime
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformSelectTime", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点をミリ秒後へ移動.
        /// </summary>
        public static string SubWindowWaveformStartPointNextMilliSec
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointNextMilliSec", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点をミリ秒後へ移動 フレーズ選択.
        /// </summary>
        public static string SubWindowWaveformStartPointNextMilliSecToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointNextMilliSecToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点を秒後へ移動.
        /// </summary>
        public static string SubWindowWaveformStartPointNextSec
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointNextSec", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点を秒後へ移動 フレーズ選択.
        /// </summary>
        public static string SubWindowWaveformStartPointNextSecoolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointNextSecoolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点をミリ秒前へ移動.
        /// </summary>
        public static string SubWindowWaveformStartPointPreMilliSec
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointPreMilliSec", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点をミリ秒前へ移動 フレーズ選択.
        /// </summary>
        public static string SubWindowWaveformStartPointPreMilliSecToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointPreMilliSecToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点を秒前へ移動.
        /// </summary>
        public static string SubWindowWaveformStartPointPreSec
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointPreSec", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 開始点を秒前へ移動 フレーズ選択.
        /// </summary>
        public static string SubWindowWaveformStartPointPreSecToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformStartPointPreSecToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 同期モード.
        /// </summary>
        public static string SubWindowWaveformSynchronized
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformSynchronized", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 同期モード 再生:.
        /// </summary>
        public static string SubWindowWaveformSynchronizedToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("SubWindowWaveformSynchronizedToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 全てのルビに合成音声を適応.
        /// </summary>
        public static string SuffixAllRuby
        {
            get
            {
                return ResourceManager.GetString("SuffixAllRuby", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .*\.VTP.
        /// </summary>
        public static string SuffixIdentifierRegix
        {
            get
            {
                return ResourceManager.GetString("SuffixIdentifierRegix", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ルビに合成音声を適応しない.
        /// </summary>
        public static string SuffixNoRuby
        {
            get
            {
                return ResourceManager.GetString("SuffixNoRuby", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to テキストのルビのみ合成音声を適応.
        /// </summary>
        public static string SuffixOriginalRuby
        {
            get
            {
                return ResourceManager.GetString("SuffixOriginalRuby", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to TTSサンプル.
        /// </summary>
        public static string TTSSampleText
        {
            get
            {
                return ResourceManager.GetString("TTSSampleText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 読点.
        /// </summary>
        public static string TtsSettingDialogCommaWaitCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogCommaWaitCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 読点:.
        /// </summary>
        public static string TtsSettingDialogCommaWaitToolTip
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogCommaWaitToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 読点 句読点後の待ち時間.
        /// </summary>
        public static string TtsSettingDialogCommaWaitToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogCommaWaitToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 辞書ファイル.
        /// </summary>
        public static string TtsSettingDialogDictionaryPathCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogDictionaryPathCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 辞書ファイル:.
        /// </summary>
        public static string TtsSettingDialogDictionaryPathCaption2
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogDictionaryPathCaption2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ※「適応」ボタンを押すと全ての文節のイベントを再生成します.
        /// </summary>
        public static string TtsSettingDialogHeaderMessage
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogHeaderMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出し文.
        /// </summary>
        public static string TtsSettingDialogHeadLineWaitCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogHeadLineWaitCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 長.
        /// </summary>
        public static string TtsSettingDialogLongWaitCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogLongWaitCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to TTS出力対象.
        /// </summary>
        public static string TtsSettingDialogOutputGroupCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogOutputGroupCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 出力したい音声をチェックしてください。.
        /// </summary>
        public static string TtsSettingDialogOutputIncludeGroupCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogOutputIncludeGroupCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 外国語音声属性.
        /// </summary>
        public static string TtsSettingDialogOutputSapiGroupCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogOutputSapiGroupCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 句点.
        /// </summary>
        public static string TtsSettingDialogPeriodWaitCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogPeriodWaitCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 句点:.
        /// </summary>
        public static string TtsSettingDialogPeriodWaitToolTip
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogPeriodWaitToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 句点 句読点後の待ち時間.
        /// </summary>
        public static string TtsSettingDialogPeriodWaitToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogPeriodWaitToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 音声再生.
        /// </summary>
        public static string TtsSettingDialogPlayCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogPlayCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 再生したい文章.
        /// </summary>
        public static string TtsSettingDialogPlayTextCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogPlayTextCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 速度.
        /// </summary>
        public static string TtsSettingDialogSapiSpeedCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogSapiSpeedCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 見出し.
        /// </summary>
        public static string TtsSettingDialogSectionWaitCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogSectionWaitCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 短.
        /// </summary>
        public static string TtsSettingDialogShortWaitCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogShortWaitCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to スキップ可能.
        /// </summary>
        public static string TtsSettingDialogSkippableCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogSkippableCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 再生速度.
        /// </summary>
        public static string TtsSettingDialogSpeedCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogSpeedCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 合成音声詳細設定.
        /// </summary>
        public static string TtsSettingDialogTitle
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 音声.
        /// </summary>
        public static string TtsSettingDialogVoiceGroupCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogVoiceGroupCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 再生で選択した音声リストと同じもの.
        /// </summary>
        public static string TtsSettingDialogVoiceGroupText
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogVoiceGroupText", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 通常音声.
        /// </summary>
        public static string TtsSettingDialogVoiceNormalCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogVoiceNormalCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to スキップ音声.
        /// </summary>
        public static string TtsSettingDialogVoiceSkipCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogVoiceSkipCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 音量.
        /// </summary>
        public static string TtsSettingDialogVolumeCaption
        {
            get
            {
                return ResourceManager.GetString("TtsSettingDialogVolumeCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 合成音声設定されたフレーズが１つもありません。管理画面の「文章」ビューでフレーズが設定されているかを確認して下さい。.
        /// </summary>
        public static string UnfixedPhraseItemComment
        {
            get
            {
                return ResourceManager.GetString("UnfixedPhraseItemComment", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 指定したフォルダに文字系IPA.dicが存在しないため、文字系から辞書ファイルを作成します。しばらく時間がかかりますので、時間を掛けてよいときにご利用ください。（約５分かかります).
        /// </summary>
        public static string UserDicCreateConfirmDialogMessage
        {
            get
            {
                return ResourceManager.GetString("UserDicCreateConfirmDialogMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 参照.
        /// </summary>
        public static string UserDicSelectButtonCaption
        {
            get
            {
                return ResourceManager.GetString("UserDicSelectButtonCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 全てのスキーマエラー.
        /// </summary>
        public static string ValidateErrorTypes_All
        {
            get
            {
                return ResourceManager.GetString("ValidateErrorTypes_All", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to アプリケーションエラー.
        /// </summary>
        public static string ValidateErrorTypes_ApplicationError
        {
            get
            {
                return ResourceManager.GetString("ValidateErrorTypes_ApplicationError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to チェック結果エラー.
        /// </summary>
        public static string ValidateErrorTypes_Failure
        {
            get
            {
                return ResourceManager.GetString("ValidateErrorTypes_Failure", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to テストエラー.
        /// </summary>
        public static string ValidateErrorTypes_TestProcessorError
        {
            get
            {
                return ResourceManager.GetString("ValidateErrorTypes_TestProcessorError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 出版物チェックEPUB.
        /// </summary>
        public static string ValidatorEpubName
        {
            get
            {
                return ResourceManager.GetString("ValidatorEpubName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 出版物チェック.
        /// </summary>
        public static string ValidatorName
        {
            get
            {
                return ResourceManager.GetString("ValidatorName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to コピーライト.
        /// </summary>
        public static string VersionDialogItemCopyrightCaption
        {
            get
            {
                return ResourceManager.GetString("VersionDialogItemCopyrightCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to バリデータ情報.
        /// </summary>
        public static string VersionDialogItemValidatorInfoCaption
        {
            get
            {
                return ResourceManager.GetString("VersionDialogItemValidatorInfoCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ライセンス情報.
        /// </summary>
        public static string VersionDialogItemValidatorLicenseCaption1
        {
            get
            {
                return ResourceManager.GetString("VersionDialogItemValidatorLicenseCaption1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ライセンス文章.
        /// </summary>
        public static string VersionDialogItemValidatorLicenseCaption2
        {
            get
            {
                return ResourceManager.GetString("VersionDialogItemValidatorLicenseCaption2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to バージョン情報.
        /// </summary>
        public static string VersionDialogItemVersionCaption
        {
            get
            {
                return ResourceManager.GetString("VersionDialogItemVersionCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to バリデータのバージョンが独自バージョンです.
        /// </summary>
        public static string VersionDialogItemZedValVersionUnknown
        {
            get
            {
                return ResourceManager.GetString("VersionDialogItemZedValVersionUnknown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to バージョン情報.
        /// </summary>
        public static string VersionDialogTitle
        {
            get
            {
                return ResourceManager.GetString("VersionDialogTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイルヘッダ.
        /// </summary>
        public static string ViewerHeaderFileHeaderCaption
        {
            get
            {
                return ResourceManager.GetString("ViewerHeaderFileHeaderCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to \Voice_Option.json.
        /// </summary>
        public static string VoiceOptionPath
        {
            get
            {
                return ResourceManager.GetString("VoiceOptionPath", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to \Voice_Type1.json.
        /// </summary>
        public static string VoiceType1Path
        {
            get
            {
                return ResourceManager.GetString("VoiceType1Path", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to \Voice_Type2.json.
        /// </summary>
        public static string VoiceType2Path
        {
            get
            {
                return ResourceManager.GetString("VoiceType2Path", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to \Voice_Type3.json.
        /// </summary>
        public static string VoiceType3Path
        {
            get
            {
                return ResourceManager.GetString("VoiceType3Path", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to \Voice_Type4.json.
        /// </summary>
        public static string VoiceType4Path
        {
            get
            {
                return ResourceManager.GetString("VoiceType4Path", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 長ポーズ.
        /// </summary>
        public static string VoiceTypes_Long
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_Long", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 無音.
        /// </summary>
        public static string VoiceTypes_None
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_None", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 外国語合成音声.
        /// </summary>
        public static string VoiceTypes_Sapi
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_Sapi", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 短ポーズ.
        /// </summary>
        public static string VoiceTypes_Short
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_Short", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ¶¶.
        /// </summary>
        public static string VoiceTypes_Voice1
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_Voice1", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ¶&#xa;.
        /// </summary>
        public static string VoiceTypes_Voice2
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_Voice2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &#xa;¶.
        /// </summary>
        public static string VoiceTypes_Voice3
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_Voice3", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to &#xa;&#xa;.
        /// </summary>
        public static string VoiceTypes_Voice4
        {
            get
            {
                return ResourceManager.GetString("VoiceTypes_Voice4", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ再生位置 フレーズ選択:.
        /// </summary>
        public static string WaveformToolTip
        {
            get
            {
                return ResourceManager.GetString("WaveformToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to フレーズ再生位置 フレーズ選択.
        /// </summary>
        public static string WaveformToolTipTitle
        {
            get
            {
                return ResourceManager.GetString("WaveformToolTipTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(data情報).
        /// </summary>
        public static string WaveReaderChackFileData
        {
            get
            {
                return ResourceManager.GetString("WaveReaderChackFileData", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(fact情報).
        /// </summary>
        public static string WaveReaderChackFileFact
        {
            get
            {
                return ResourceManager.GetString("WaveReaderChackFileFact", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(LLFR部分).
        /// </summary>
        public static string WaveReaderChackFileFLLR
        {
            get
            {
                return ResourceManager.GetString("WaveReaderChackFileFLLR", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(fmt情報).
        /// </summary>
        public static string WaveReaderChackFileFmt
        {
            get
            {
                return ResourceManager.GetString("WaveReaderChackFileFmt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(JUNK部分).
        /// </summary>
        public static string WaveReaderChackFileJUNK
        {
            get
            {
                return ResourceManager.GetString("WaveReaderChackFileJUNK", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(LIST部分).
        /// </summary>
        public static string WaveReaderChackFileLIST
        {
            get
            {
                return ResourceManager.GetString("WaveReaderChackFileLIST", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(RIFF タグ部分).
        /// </summary>
        public static string WaveReaderCheckFileRIFF
        {
            get
            {
                return ResourceManager.GetString("WaveReaderCheckFileRIFF", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ファイル読込失敗(WAVE部分).
        /// </summary>
        public static string WaveReaderCheckFileWAVE
        {
            get
            {
                return ResourceManager.GetString("WaveReaderCheckFileWAVE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to デフォルトプロジェクトフォルダ -> マイドキュメント\AuthoringWork.
        /// </summary>
        public static string WorkspaceSettingDialogDefaultCaption
        {
            get
            {
                return ResourceManager.GetString("WorkspaceSettingDialogDefaultCaption", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to プロジェクトのデフォルトフォルダ.
        /// </summary>
        public static string WorkspaceSettingDialogFolderPathCaption
        {
            get
            {
                return ResourceManager.GetString("WorkspaceSettingDialogFolderPathCaption", resourceCulture);
            }
        }
    }
}
