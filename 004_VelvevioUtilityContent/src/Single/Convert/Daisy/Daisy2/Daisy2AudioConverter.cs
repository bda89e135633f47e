/*
 * Turns analyzed content elements into DAISY 2.02 navigation entries and SMIL synchronization
 * entries, with text-to-speech audio attached to text elements. AddNaviElement compares the
 * analyzer's current section, block and page against the last ones it registered, so each one goes
 * into the navigation file only once. AddSyncElement sends seq, par and text elements to the sync
 * converter; for text it also runs the speech and text events inherited from Daisy2Converter.
 * IsTextOutput and IsParOutput decide which elements carry ids in the sync file; in text-output
 * mode every element does.
 */
using System;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Convert;
using Velvevio.Utility.Event;

namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy2
{
    /// <summary>
    /// コンテンツ変換クラス
    /// </summary>
    public class Daisy2AudioConverter : Daisy2Converter
    {
        #region method

        /// <summary>
        /// synchronize変換クラス生成
        /// </summary>
        /// <returns></returns>
        protected override ISyncConverter CreateSyncConverter()
        {
            // Hands on this converter's FileEncoding; if it is null, the sync converter receives
            // null.
            return new Daisy2AudioSyncConverter() { FileEncoding = this.FileEncoding };
        }

        /// <summary>
        /// NAVI情報の登録
        /// </summary>
        /// <param name="element">登録要素</param>
        /// <returns>true:成功/false:失敗</returns>
        protected override bool AddNaviElement(BaseElement element)
        {
            // セクション
            if (0 < (analyzer.Section.Type & ElementType.Section) &&
                lastSection != analyzer.Section)
            {
                // lastSection is updated before the add call, so the same section is not offered
                // again even if the add fails.
                lastSection = (SectionElement)analyzer.Section;
                // The section heading links to the current sync file and sync id; the new
                // navigation id comes from MakeNaviID.
                if (!naviConverter.AddSectionElement(
                    lastSection,
                    element,
                    this.MakeNaviID(),
                    syncFilePath,
                    curSyncID))
                {
                    // A failed add stops the whole method, so the page and skippable steps below
                    // are not run for this element.
                    return false;
                }

                ((Daisy2SyncConverter)this.syncConverter).Caption = lastSection.Value;
            }
            // ブロック
            else if (0 < (analyzer.Block.Type & ElementType.Block) &&
                lastBlock != analyzer.Block)
            {
                // Blocks are checked only when the section did not change (else-if), so an element
                // that opens both a new section and a new block gets only a heading entry.
                lastBlock = (BlockElement)analyzer.Block;
                // The block entry gets the same link arguments as a section heading: a new
                // navigation id, the sync file path and the current sync id.
                if (!naviConverter.AddBlockElement(
                    lastBlock,
                    element,
                    this.MakeNaviID(),
                    syncFilePath,
                    curSyncID))
                {
                    return false;
                }
            }

            // ページ
            if (0 < (analyzer.Page.Type & ElementType.Page) &&
                lastPage != analyzer.Page)
            {
                // Pages are checked apart from sections and blocks, so one element can add both a
                // heading and a page entry.
                lastPage = (SkippableElement)analyzer.Page;
                if (!naviConverter.AddSkippableElement(
                    lastPage,
                    element,
                    this.MakeNaviID(),
                    syncFilePath,
                    curSyncID))
                {
                    return false;
                }
            }

            //ノートなどのスキップ要素
            if (element is ParElement)
            {
                // Pages were handled above through analyzer.Page, so only the other skippable
                // kinds (notes, sidebars and the like) are handled here.
                ParElement par = (ParElement)element;

                // Page要素以外のスキップ要素
                // ページ要素はすでに登録しているのでスキップ
                if (par.IsSkippable &&
                    (par.SkippableType & ElementType.Page) == 0)
                {
                    // The skippable argument is null, so the navigation converter takes the
                    // entry's class and link text from this par element.
                    if (!naviConverter.AddSkippableElement(
                        null,
                        element,
                        this.MakeNaviID(),
                        syncFilePath,
                        curSyncID))
                    {
                        // A failed add ends the method here; otherwise the method returns true.
                        return false;
                    }
                }
            }
            // Reached only after every applicable add has succeeded.
            return true;
        }

        /// <summary>
        /// SYNC情報の登録
        /// </summary>
        /// <param name="parent">親要素</param>
        /// <param name="element">登録要素</param>
        /// <returns>true:成功/false:失敗</returns>
        protected override bool AddSyncElement(object parent, BaseElement element)
        {
            // Seq elements are passed through with no text, navigation or sync id.
            if (element is SeqElement)
            {
                // The last three arguments are null, so no text reference or ids are attached to
                // the seq.
                syncConverter.AddSeqElement(
                    parent,
                    (SeqElement)element,
                    null,
                    null,
                    null);

            }
            else if (element is ParElement)
            {
                // 新SYNC-ID生成
                string newSyncID = this.MakeSyncID();

                // SYNC出力判定
                if (this.IsParOutput((ParElement)element))
                {
                    // A par selected for output gets the current navigation id and the new sync
                    // id, which links navigation entries to it.
                    syncConverter.AddParElement(
                        parent,
                        (ParElement)element,
                        null,
                        curNaviID,
                        newSyncID);
                }
                else
                {
                    // A par that is not selected still goes into the sync file, but without ids.
                    syncConverter.AddParElement(
                        parent,
                        (ParElement)element,
                        null,
                        null,
                        null);
                }

            }

            else if (element is TextElement)
            {
                // The text is converted to speech first, then renamed, then sent to the text
                // event, then written out; AddTextElement depends on the Url and TextID that the
                // two middle steps change.
                TextElement text = element as TextElement;
                if (text != null)
                {
                    
                    // TTS変換
                    AudioElement wav = null;
                    // Returns null when TtsType is negative or nothing handles ConvertText2Audio;
                    // no audio element is written then.
                    wav = this.ConvertText2AudioImpl((TextElement)element);
                    
                    // Url becomes the output text file name (an HTML file in text mode, the ncc
                    // file otherwise), and this name is what the sync text element refers to.
                    text.Url = GerenateTextName(text.Url);

                    // TEXT文章変換
                    this.ConvertTextImpl(parent, text);

                    // text出力する場合
                    if (this.IsTextOutput(text))
                    {
                        // NextNaviID returns the text's own TextID in text-output mode, which
                        // ConvertTextImpl may just have renumbered; otherwise it returns the
                        // formatted navigation id.
                        syncConverter.AddTextElement(
                            parent,
                            (TextElement)element,
                            text.Url,
                            NextNaviID(text.TextID),
                            curSyncID);
                    }

                    // テキスト読み上げした場合
                    if (null != wav)
                    {
                        // The audio clip is added to the same parent right after its text element.
                        syncConverter.AddAudioElement(
                            parent,
                            wav,
                            null);

                        // audioFileList is a HashSet, so clips that share one audio file are
                        // listed once.
                        audioFileList.Add(wav.AudioPath);
                        // Adds the clip's length in milliseconds to the total; for example, a clip
                        // from 1200 to 4700 adds 3500.
                        contentInfo.TotalTime += wav.MillsEnd - wav.MillsBegin;
                    }
                }
            }

            // Every element type is accepted, so this method never reports failure.
            return true;
        }

        /// <summary>
        /// next navigation id 生成
        /// </summary>
        /// <param name="textID">TEXT属性値</param>
        /// <returns>新NAVI-ID</returns>
        private string NextNaviID(string textID)
        {
            // Both id formats are filled with naviIndex + 1; for example, a format of "n{0}" with
            // naviIndex 4 gives "n5".
            if (converterInfo != null)
            {
                // IsCommonID selects FormatCommonID instead of FormatNaviID.
                if (converterInfo.IsCommonID)
                {
                    // An empty format leaves curNaviID as it was.
                    if (!string.IsNullOrEmpty(converterInfo.FormatCommonID))
                    {
                        curNaviID = string.Format(converterInfo.FormatCommonID, naviIndex + 1);
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(converterInfo.FormatNaviID))
                    {
                        curNaviID = string.Format(converterInfo.FormatNaviID, naviIndex + 1);
                    }
                }
            }

            // In text-output mode the text element's own id is returned, although curNaviID has
            // still been updated above.
            if (converterInfo.IsTextOutput)
            {
                return textID;
            }

            return curNaviID;
        }

        /// <summary>
        /// SYNC TEXT 要素出力判定
        /// </summary>
        /// <param name="text">対象TEXT要素</param>
        /// <returns>SYNC TEXT 要素出力対象判定</returns>
        private bool IsTextOutput(TextElement text)
        {
            // In text-output mode every text element is written to the sync file.
            if (converterInfo.IsTextOutput)
            {
                return true;
            }

            // Otherwise only section headings, blocks and page numbers whose SkipName is
            // page-normal, page-front or page-special are written; other skippable text such as
            // notes is left out.
            if (text.TextType == ElementType.Section ||
                (text.TextType == ElementType.Skippable &&
                 (text.SkipName.Equals("page-normal") ||
                  text.SkipName.Equals("page-front") ||
                  text.SkipName.Equals("page-special"))) ||
                text.TextType == ElementType.Block)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// SYNC PAR 要素出力判定
        /// </summary>
        /// <param name="par">対象PAR要素</param>
        /// <returns>SYNC PAR 要素出力対象判定</returns>
        private bool IsParOutput(ParElement par)
        {
            // In text-output mode every par gets ids.
            if (converterInfo.IsTextOutput)
            {
                return true;
            }

            // Otherwise only page-number pars and group pars get ids, because only these have
            // navigation entries that point back to them.
            if ((par.IsSkippable && 0 < (par.SkippableType & ElementType.Page)) ||
                par.IsGroup)
            {
                return true;
            }

            return false;
        }
        #endregion

    }
}
