/*
 * Drives HTML output. ConvertContent copies the conversion settings onto the authoring object and
 * then lets the base converter walk the analyzer, which calls back into AddSyncElement for each
 * element. Text elements are routed here, either to the navi converter as a section, message block
 * or page entry, or to the sync converter as plain text. Images and tables only have their caption
 * and alt text IDs passed through GetHtmlConvertInfo before going on to the base. textCount counts
 * rewritten texts per sync file and is pushed to the authoring as TextMax.
 */
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Authoring.Html;
using Velvevio.Utility.Content.Single.Convert.Core;
using Velvevio.Utility.Event;
using System;
using System.Xml.Linq;

namespace Velvevio.Utility.Content.Single.Convert.Html
{
    /// <summary>
    /// Fills a VelvevioHtmlAuthoring from analyzed content. IDs come from the format patterns in
    /// converterInfo, offset by BaseIndex. The host may rewrite text IDs through
    /// GetHtmlConvertInfo.
    /// </summary>
    public class HtmlConverter : AbstractSimpleConverter
    {
        /// <summary>
        /// Number of texts whose IDs the handler rewrote in the current sync file; CreateSyncFile
        /// resets it, and each increment is copied to TextMax.
        /// </summary>
        protected int textCount;

        /// <summary>
        /// Handlers receive a two-item array of URL and current ID and return a string array whose
        /// first item is the new ID; for text, an empty second item also counts the text toward
        /// TextMax. A null return leaves the element out of the output.
        /// </summary>
        public event ReturnObjectEventHandler<Velvevio.Utility.Event.SimpleEventArgs<string[]>> GetHtmlConvertInfo;

        public HtmlConverter(VelvevioHtmlAuthoring authoring)
        {
            this.authoring = authoring;
            BaseIndex = 0;
        }

        /// <summary>
        /// Added to every index before formatting, so BaseIndex 100 turns the first index 1 into
        /// 101.
        /// </summary>
        public int BaseIndex { get; set; }

        public override bool ConvertContent(Utility.Content.Single.Analyze.Core.IAnalyzer analyzer, string path, ConvertInfo info)
        {
            // Text IDs follow the common pattern in common-ID mode and the text-name pattern
            // otherwise; the import path comes from the analyzer's navi file.
            if (info.IsCommonID)
            {
                (authoring as VelvevioHtmlAuthoring).TextIDFormat = info.FormatCommonID;
            }
            else
            {
                (authoring as VelvevioHtmlAuthoring).TextIDFormat = info.FormatTextName;
            }
            (authoring as VelvevioHtmlAuthoring).FormatTextName = info.FormatTextName;
            (authoring as VelvevioHtmlAuthoring).ImageRate = info.ImageRate;
            (authoring as VelvevioHtmlAuthoring).Info = info.CntInfo;
            (authoring as VelvevioHtmlAuthoring).IsOldFormat = info.IsOldFormat;

            (authoring as VelvevioHtmlAuthoring).ImportPath = analyzer.NaviFilePath;
            (authoring as VelvevioHtmlAuthoring).ImageRate = info.ImageRate;
            (authoring as VelvevioHtmlAuthoring).IsConvertIndent = info.IsConvertIndent;

            // The base conversion runs only after the authoring is configured, so the settings are
            // in place before any element reaches it.
            return base.ConvertContent(analyzer, path, info);
        }

        protected override INaviConverter CreateNaviConverter()
        {
            return new HtmlNaviConverter(authoring as VelvevioHtmlAuthoring);
        }

        protected override ISyncConverter CreateSyncConverter()
        {
            return new HtmlSyncConverter(authoring as VelvevioHtmlAuthoring);
        }        

        protected override bool CreateSyncFile(string name)
        {
            // Each sync file starts its text count at zero.
            textCount = 0;

            return base.CreateSyncFile(name);
        }

        protected override bool AddSyncElement(object parent, BaseElement element)
        {
            TextElement text;
            string[] inputInfos;
            object result;
            string[] outputInfos;

            if (element is TextElement)
            {
                // With no handler, or when the text has no TextID, the text keeps its IDs and is
                // not counted.
                if (GetHtmlConvertInfo != null)
                {
                    inputInfos = new string[2];
                    inputInfos[0] = (element as TextElement).Url;
                    inputInfos[1] = (element as TextElement).TextID;

                    if (inputInfos[1] != null)
                    {
                        result = GetHtmlConvertInfo(this, new Velvevio.Utility.Event.SimpleEventArgs<string[]>(inputInfos));
                        if (result != null)
                        {
                            outputInfos = (string[])result;
                            (element as TextElement).TextID = outputInfos[0];

                            if (string.IsNullOrEmpty(outputInfos[1])) {
                                (authoring as VelvevioHtmlAuthoring).TextMax = ++textCount;
                            }
                        }
                        else
                        {
                            // A null handler result ends the call here, so the text adds no
                            // section, block, page or text output.
                            return true;
                        }
                    }
                }

                text = element as TextElement;
                
                // セクション
                if (0 < (analyzer.Section.Type & ElementType.Chapter) && lastSection != analyzer.Section)
                {
                    // A chapter section that differs from the one last handled is sent to the navi
                    // converter once, as a clone that goes through SetElementID and is anchored to
                    // this text's Url and TextID; later texts of the same section skip this.
                    lastSection = analyzer.Section as SectionElement;

                    SectionElement sec = lastSection.Clone() as SectionElement;
                    if (naviConverter.AddSectionElement((SectionElement)SetElementID(sec), text, null, text.Url, text.TextID) == false)
                    {
                        return false;
                    }

                    ExistSectionElement = true;
                    IsNaviElement = true;
                }
                
                // ブロック
                else if (0 < (analyzer.Block.Type & ElementType.Msg) && lastBlock != analyzer.Block)
                {
                    // Otherwise a new message block is sent the same way, with the text's outer
                    // element and the current parent passed along.
                    lastBlock = analyzer.Block as BlockElement;

                    BlockElement block = lastBlock.Clone() as BlockElement;
                    block.OuterElement = text.OuterElement;

                    SetParent(parent as XElement);
                    if (naviConverter.AddBlockElement((BlockElement)SetElementID(block), text, null, text.Url, text.TextID) == false)
                    {
                        return false;
                    }

                    IsNaviElement = true;
                }

                // ページ
                if (0 < (analyzer.Page.Type & ElementType.SkippableExtendElement) && lastPage != analyzer.Page)
                {
                    // Section が存在しなければダミーを挿入(toc.ncx用)
                    if (ExistSectionElement == false)
                    {
                        // The dummy section is passed with no sync name or sync ID.
                        if (naviConverter.AddSectionElement((SectionElement)SetElementID(new SectionElement()), text, null, null, null) == false)
                        {
                            return false;
                        }

                        ExistSectionElement = true;
                    }

                    // This check is not chained to the section and block branches, so one text can
                    // produce both one of those entries and a page entry.
                    lastPage = analyzer.Page as SkippableElement;
                                        
                    SkippableElement page = lastPage.Clone() as SkippableElement;
                    page.OuterElement = text.OuterElement;

                    SetParent(parent as XElement);                    
                    if (naviConverter.AddSkippableElement((SkippableElement)SetElementID(page), text, null, text.Url, text.TextID) == false)
                    {
                        return false;
                    }

                    IsNaviElement = true;                    
                }

                // Only texts that produced no navi entry reach the pending skippable or the text
                // output.
                if (IsNaviElement == false)
                {
                    // Section が存在しなければダミーを挿入(toc.ncx用)
                    if (ExistSectionElement == false)
                    {
                        if (naviConverter.AddSectionElement((SectionElement)SetElementID(new SectionElement()), text, null, null, null) == false)
                        {
                            return false;
                        }
                        ExistSectionElement = true;
                    }

                    // DAISYのbookmark用
                    if (skippableBackup != null)
                    {
                        // A pending skippable takes this text as its anchor instead of the text
                        // being written; with dummySkippable set, the analyzer's skippable whose
                        // SyncID equals the text's is added as it stands and the pending one is
                        // dropped.
                        if (dummySkippable)
                        {
                            // 該当するスキッパブルを取り出す
                            foreach (BaseElement bElement in analyzer.Skippables)
                            {
                                if (bElement.SyncID.Equals(text.SyncID))
                                {
                                    bElement.OuterElement = text.OuterElement;
                                    if (naviConverter.AddSkippableElement((SkippableElement)bElement, text, null, text.Url, text.TextID) == false)
                                    {
                                        return false;
                                    }

                                    // ページラベルが設定されたら、バックアップしておいたデータはもう不要なので削除
                                    skippableBackup = null;
                                    break;
                                }
                            }
                        }

                        // Still set when dummySkippable is off or no SyncID matched, so the
                        // pending skippable itself gets IDs and is added.
                        if (skippableBackup != null)
                        {
                            skippableBackup.OuterElement = text.OuterElement;
                            if (naviConverter.AddSkippableElement((SkippableElement)SetElementID(skippableBackup), text, null, text.Url, text.TextID) == false)
                            {
                                return false;
                            }

                            skippableBackup = null;
                        }
                    }
                    
                    // エレメントを追加
                    else
                    {
                        // The text goes to the sync converter with IDs from SetElementID and no
                        // navi name or IDs.
                        if (syncConverter.AddTextElement(parent, (TextElement)SetElementID(text), null, null, null) == false)
                        {
                            return false;
                        }
                    }
                }

                // Cleared so the next text starts without the navi flag; text elements return here
                // and never reach the base AddSyncElement.
                IsNaviElement = false;

                return true;
            }
            else if (element is ImageElement)
            {
                // Image texts are rewritten in output order: upper caption, alt text, lower
                // caption. Each successful rewrite counts toward TextMax, and a null result from
                // any of them skips the whole image.
                ImageElement img = element as ImageElement;

                if (GetHtmlConvertInfo != null)
                {
                    // キャプション（上部）
                    if (img.IsCaptionUpper && string.IsNullOrEmpty(img.CaptionID) == false)
                    {
                        string[] captionInputs = new string[2];
                        captionInputs[0] = img.Url;
                        captionInputs[1] = img.CaptionID;
                        object captionResult = GetHtmlConvertInfo(this, new Velvevio.Utility.Event.SimpleEventArgs<string[]>(captionInputs));
                        if (captionResult != null)
                        {
                            string[] captionOutputs = (string[])captionResult;
                            (element as ImageElement).CaptionID = captionOutputs[0];
                            (authoring as VelvevioHtmlAuthoring).TextMax = ++textCount;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    // 画像の代替テキスト
                    if (string.IsNullOrEmpty(img.AltID) == false)
                    {
                        string[] altInputs = new string[2];
                        altInputs[0] = img.Url;
                        altInputs[1] = img.AltID;
                        object altResult = GetHtmlConvertInfo(this, new Velvevio.Utility.Event.SimpleEventArgs<string[]>(altInputs));
                        if (altResult != null)
                        {
                            string[] altOutputs = (string[])altResult;
                            (element as ImageElement).AltID = altOutputs[0];
                            (authoring as VelvevioHtmlAuthoring).TextMax = ++textCount;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    // キャプション（下部）
                    if (img.IsCaptionUpper == false && string.IsNullOrEmpty(img.CaptionID) == false)
                    {
                        string[] captionInputs = new string[2];
                        captionInputs[0] = img.Url;
                        captionInputs[1] = img.CaptionID;
                        object captionResult = GetHtmlConvertInfo(this, new Velvevio.Utility.Event.SimpleEventArgs<string[]>(captionInputs));
                        if(captionResult != null)
                        {
                            string[] captionOutputs = (string[])captionResult;
                            (element as ImageElement).CaptionID = captionOutputs[0];
                            (authoring as VelvevioHtmlAuthoring).TextMax = ++textCount;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }
            else if (element is TableElement)
            {
                // Tables rewrite only their caption ID, with the same counting and skipping as
                // images.
                TableElement table = element as TableElement;

                if (GetHtmlConvertInfo != null)
                {
                    if (string.IsNullOrEmpty(table.CaptionID) == false)
                    {
                        string[] captionInputs = new string[2];
                        captionInputs[0] = table.Url;
                        captionInputs[1] = table.CaptionID;
                        object captionResult = GetHtmlConvertInfo(this, new Velvevio.Utility.Event.SimpleEventArgs<string[]>(captionInputs));
                        if (captionResult != null)
                        {
                            string[] captionOutputs = (string[])captionResult;
                            (element as TableElement).CaptionID = captionOutputs[0];
                            (authoring as VelvevioHtmlAuthoring).TextMax = ++textCount;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }
            }

            // Images and tables that were not skipped, and all other element types, go on to the
            // base converter.
            return base.AddSyncElement(parent, element);
        }

        protected override string MakeNaviID()
        {
            // With no converterInfo or an empty pattern, an empty string is returned and no index
            // advances.
            if (converterInfo != null)
            {
                // In common-ID mode navi, sync and audio IDs all draw on naviIndex, so they share
                // one sequence: with pattern id{0} and BaseIndex 0, a navi ID followed by a sync
                // ID gives id1 then id2.
                if (converterInfo.IsCommonID)
                {
                    if (string.IsNullOrEmpty(converterInfo.FormatCommonID) == false)
                    {
                        return curNaviID = string.Format(converterInfo.FormatCommonID, ++naviIndex + BaseIndex);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(converterInfo.FormatNaviID) == false)
                    {
                        return curNaviID = string.Format(converterInfo.FormatNaviID, ++naviIndex + BaseIndex);
                    }
                }
            }

            return string.Empty;
        }

        protected override string MakeSyncID()
        {
            if (converterInfo != null)
            {
                if (converterInfo.IsCommonID)
                {
                    if (string.IsNullOrEmpty(converterInfo.FormatCommonID) == false)
                    {
                        return curSyncID = string.Format(converterInfo.FormatCommonID, ++naviIndex + BaseIndex);
                    }
                }
                else
                {
                    // In separate mode sync IDs are numbered from syncIndex, which audio IDs
                    // share.
                    if (string.IsNullOrEmpty(converterInfo.FormatSyncID) == false)
                    {
                        return curSyncID = string.Format(converterInfo.FormatSyncID, ++syncIndex + BaseIndex);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike the navi and sync methods, this result is not kept in a current-ID field.
        /// </summary>
        protected override string MakeAudioID()
        {
            if (converterInfo != null)
            {
                if (converterInfo.IsCommonID)
                {
                    if (string.IsNullOrEmpty(converterInfo.FormatCommonID) == false)
                    {
                        return string.Format(converterInfo.FormatCommonID, ++naviIndex + BaseIndex);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(converterInfo.FormatAudioID) == false)
                    {
                        return string.Format(converterInfo.FormatAudioID, ++syncIndex + BaseIndex);
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Called before block and page entries are added so that the authoring works under the
        /// given element; a parent that is not an XElement arrives as null.
        /// </summary>
        protected virtual void SetParent(XElement parent)
        {
            (authoring as VelvevioHtmlAuthoring).SetParent(parent);
        }
    }
}
