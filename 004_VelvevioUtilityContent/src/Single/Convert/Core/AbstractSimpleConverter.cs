/*
 * Drives conversions to outputs without SMIL or NCX: the base traversal still runs, but opening
 * and closing the navi and sync files and building sync paths are no-ops, and AddNaviElement does
 * nothing. All the work happens in AddSyncElement. A text element creates a navi entry when it
 * enters a new section, block or page, and a placeholder section is added first if none exists
 * yet. A skippable par stashes a skippable, which the next text that opens no new section, block
 * or page turns into a navi entry. The authoring field has to be set before ConvertContent, which
 * opens a project with it.
 */
using System;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Single.Authoring.Core;
using System.IO;

namespace Velvevio.Utility.Content.Single.Convert.Core
{
    /// <summary>
    /// 変換機構(内部にコンテンツ情報がない変換)
    /// </summary>
    /// <remarks>
    /// 内部にコンテンツ情報がないとは、SMILやNCXファイルがないことである。
    /// SectionやBlock、Skippableという概念はあるが、最終的にmp3やtxtなどにフォーマットが変換されるため
    /// 元のエレメント情報はもてない。
    /// そのかわりに任意の形式でシナリオを読み込み、そのシナリオを元に変換を行う。
    /// </remarks>
    public abstract class AbstractSimpleConverter : AbstractConverter
    {
        /// <summary>
        /// オーサリング
        /// </summary>
        protected IAuthoring authoring;

        /// <summary>
        /// スキッパブル要素の退避先
        /// </summary>
        /// <remarks>
        /// スクリプト作成時はエレメントの情報がなく、シンクファイルの情報しかないため
        /// ナビファイルが利用する各データの情報をダミーで作らないといけない。
        /// スキッパブルの情報がある場合は、そちらを利用するために一時退避させておく変数。
        /// </remarks>
        protected SkippableElement skippableBackup;

        /// <summary>
        /// ダミースキッパブル使用中フラグ
        /// </summary>
        protected bool dummySkippable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AbstractSimpleConverter()
        {
            // Set only in the constructor; the conversion code changes them afterwards.
            IsNaviElement = false;
            ExistSectionElement = false;
            dummySkippable = false;
        }

        /// <summary>
        /// ナビ要素が作成されたかどうか
        /// </summary>
        /// <remarks>
        /// 仮想PageやBlockはFIRによって異なるため、
        /// ここでは最後の要素がActionやParかどうかで判断させている。
        /// </remarks>
        protected bool IsNaviElement
        {
            // True only while the current text is being handled, after it created a section, block
            // or page entry; it is cleared at the end of each text.
            get;
            set;
        }

        /// <summary>
        /// セクション要素があるかどうか
        /// </summary>
        /// <remarks>
        /// iSRでは最大深度が３以上なので、仮想でbookxxxの要素を作る。
        /// ただし、FIRには一切明記されないデータなので、実体がない。
        /// このためこの情報がないと、どの多層構造のデータでもナビツリーが主に表示されなくなってしまう。
        /// sr3形式の場合は、最大深度が３以下であればbookxxxの下にSecやBlockが配置されるので、
        /// 実体を持ってナビツリーを表示することができる。
        /// このため、この２つの形式を吸収してコンバートするにはセクションがあるかどうかの情報がいる。
        /// </remarks>
        protected bool ExistSectionElement
        {
            // Once set it stays true; it prevents further placeholder sections and lets br
            // elements through.
            get;
            set;
        }

        /// <summary>
        /// コンテンツを変換
        /// </summary>
        /// <param name="info">変換情報</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        public override bool ConvertContent(IAnalyzer analyzer, string path, ConvertInfo info)
        {
            // If the project fails to open, nothing is converted; otherwise the project is closed
            // whatever the result, and the core catches its own exceptions.
            if (this.authoring.OpenProject(path))
            {
                var result = ConvertContentCore(analyzer, path, info);

                this.authoring.CloseProject();

                return result;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Naviエレメント追加
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected override bool AddNaviElement(BaseElement element)
        {
            // Navi entries are created from text elements in AddSyncElement instead.
            return true;
        }

        /// <summary>
        /// Syncエレメント追加
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected override bool AddSyncElement(Object parent, BaseElement element)
        {
            if (element is TextElement)
            {
                TextElement text = (TextElement)element;

                #region ナビゲーションファイルの作成

                // The section is cloned, so the new ID goes on the copy and the analyzer's element
                // is not changed; the text's Url and TextID serve as the sync name and ID.
                if (this.analyzer.Section.Type.HasFlag(ElementType.Content) && lastSection != this.analyzer.Section)
                {
                    this.lastSection = (SectionElement)this.analyzer.Section;
                    SectionElement copy = (SectionElement)this.lastSection.Clone();
                    if (!this.naviConverter.AddSectionElement((SectionElement)SetElementID(copy), text, null, text.Url, text.TextID))
                    {
                        return false;
                    }

                    ExistSectionElement = true;
                    IsNaviElement = true;
                }
                else if (this.analyzer.Block.Type.HasFlag(ElementType.BlockDisplay) && lastBlock != this.analyzer.Block)
                {
                    this.lastBlock = (BlockElement)this.analyzer.Block;
                    BlockElement copy = (BlockElement)this.lastBlock.Clone();
                    if (!this.naviConverter.AddBlockElement((BlockElement)SetElementID(copy), text, null, text.Url, text.TextID))
                    {
                        return false;
                    }

                    IsNaviElement = true;
                }

                if ((this.analyzer.Page.Type & ElementType.Skippable) != 0)
                {
                    if (lastPage != this.analyzer.Page)
                    {
                        // FIRのpage要素は、sectionが記載されていない場合があるため、
                        // ダミー要素を作成する
                        if (!ExistSectionElement)
                        {
                            if (!this.naviConverter.AddSectionElement((SectionElement)SetElementID(new SectionElement()), text, null, null, null))
                            {
                                return false;
                            }

                            ExistSectionElement = true;
                        }

                        this.lastPage = (SkippableElement)this.analyzer.Page;
                        SkippableElement copy = (SkippableElement)this.lastPage.Clone();
                        if (!naviConverter.AddSkippableElement((SkippableElement)SetElementID(copy), text, null, text.Url, text.TextID))
                        {
                            return false;
                        }

                        IsNaviElement = true;
                    }
                }

                // セクション・ブロック・ページではない場合は、セクションを作成する
                if (!IsNaviElement)
                {
                    if (!ExistSectionElement)
                    {
                        if (!this.naviConverter.AddSectionElement((SectionElement)SetElementID(new SectionElement()), text, null, null, null))
                        {
                            return false;
                        }

                        ExistSectionElement = true;
                    }

                    //スキッパブル要素があったら強制的にそちらを追加する
                    if (skippableBackup != null)
                    {
                        //ダミーのスキッパブル要素を使用してたら、実際のスキッパブルか調べる
                        if (dummySkippable && analyzer.Skippables != null)
                        {
                            //ダミースキッパブルの時は、実際に存在しているかチェックする
                            foreach (BaseElement s in analyzer.Skippables)
                            {
                                //シンクIDが等しいならOK
                                if (!string.IsNullOrEmpty(s.SyncID) && s.SyncID.Equals(text.SyncID))
                                {
                                    if (!naviConverter.AddSkippableElement((SkippableElement)s, text, null, text.Url, text.TextID))
                                    {
                                        return false;
                                    }
                                    skippableBackup = null;
                                    break;
                                }
                            }
                        }

                        //まだNaviエレメントに使用されてない場合
                        if (skippableBackup != null)
                        {
                            if (!naviConverter.AddSkippableElement((SkippableElement)SetElementID(skippableBackup), text, null, text.Url, text.TextID))
                            {
                                return false;
                            }
                            skippableBackup = null;
                        }
                    }
                    else
                    {
                        // The text itself is changed in place, getting a new sync ID when a format
                        // is set.
                        if (!syncConverter.AddTextElement(parent, (TextElement)SetElementID(text), null, null, null))
                        {
                            return false;
                        }
                    }
                }

                // Cleared so the next text starts out as not having opened a navi entry.
                IsNaviElement = false;

                #endregion ナビゲーションファイルの作成
            }
            else if (element is PtagElement)
            {
                if (converterInfo.IsTextOutput)
                {
                    syncConverter.AddPElement(parent, (PtagElement)element);
                }
            }
            else if (element is ParElement)
            {
                //オーディオとテキストが両方ある、かつスキッパブルなのみ検査する
                ParElement par = (ParElement)element;

                // Only non-page skippable pars stash a skippable; page skippables are handled
                // through the analyzer's page.
                if (par.IsSkippable && !par.SkippableType.HasFlag(ElementType.Page))
                {
                    if (analyzer.Skippables != null && analyzer.Skippables.Length > 0)
                    {
                        foreach (BaseElement e in analyzer.Skippables)
                        {
                            SkippableElement s = (SkippableElement)e;
                            //スキッパブル要素を作成
                            if (!string.IsNullOrEmpty(e.SyncID) && !string.IsNullOrEmpty(s.Url) && e.SyncID.Equals(par.SyncID) && Path.GetFileName(s.Url).Equals(Path.GetFileName(analyzer.SyncFilePath)))
                            {
                                skippableBackup = (SkippableElement)e;
                                dummySkippable = false;
                                break;
                            }
                        }
                    }

                    // スキッパブル配下のテキストの親のエレメントからの退避に失敗、またはシンクIDが示すデータを見つけられなかったらダミーを作る
                    if (skippableBackup == null)
                    {
                        dummySkippable = true;
                        skippableBackup = new SkippableElement(par.SkippableType);
                    }
                }
            }
            else if (element is AudioElement)
            {
                // Audio is added without a parent and whatever IsTextOutput says, and it gets a
                // new sync ID in place.
                this.syncConverter.AddAudioElement(null, (AudioElement)SetElementID(element), null);
            }
            else if (element is ImageElement)
            {
                // Images, tables, frames, boundaries and lists reach the sync converter only when
                // text output is on.
                if (this.converterInfo.IsTextOutput)
                {
                    this.syncConverter.AddImageElement(parent, (ImageElement)element);
                }
            }
            else if (element is TableElement)
            {
                if (this.converterInfo.IsTextOutput)
                {
                    this.syncConverter.AddTableElement(parent, (TableElement)element);
                }
            }
            else if (element is FrameElement)
            {
                if (this.converterInfo.IsTextOutput)
                {
                    this.syncConverter.AddFrameElement(parent, (FrameElement)element);
                }
            }
            else if (element is BoundaryElement)
            {
                if (this.converterInfo.IsTextOutput)
                {
                    this.syncConverter.AddBoundaryElement(parent, (BoundaryElement)element);
                }
            }
            else if (element is ListElement)
            {
                if (this.converterInfo.IsTextOutput)
                {
                    this.syncConverter.AddListElement(parent, (ListElement)element);
                }
            }
            else if (element is BrElement)
            {
                // Breaks also need a section to exist, so breaks before the first section are
                // dropped.
                if (this.converterInfo.IsTextOutput && ExistSectionElement)
                {
                    this.syncConverter.AddBrElement(parent, (BrElement)element);
                }
            }

            return true;
        }

        /// <summary>
        /// Navi生成
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected override bool CreateNaviFile(string name)
        {
            return true;
        }

        /// <summary>
        /// Navi保存
        /// </summary>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected override bool CloseNaviFile()
        {
            return true;
        }

        /// <summary>
        /// Sync生成
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected override bool CreateSyncFile(string name)
        {
            return true;
        }

        /// <summary>
        /// Sync保存
        /// </summary>
        /// <returns>正常終了：true、異常終了：false</returns>
        protected override bool CloseSyncFile()
        {
            return true;
        }

        /// <summary>
        /// Syncファイルのパスを生成
        /// </summary>
        /// <param name="basePath">親のパス</param>
        /// <returns>生成したパス</returns>
        protected override string CreateSyncPath(string basePath)
        {
            // An empty path means the base never closes or creates a sync file on a path change,
            // and syncFilePath stays empty; the per-file counters still reset.
            return string.Empty;
        }

        /// <summary>
        /// 自動ID設定
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>IDを変更したエレメント</returns>
        protected virtual BaseElement SetElementID(BaseElement element)
        {
            // Sets the ID on the instance passed in and returns that same instance, which is why
            // callers clone sections, blocks and pages first. Blocks get a navi ID, and text and
            // audio get a sync ID; an empty ID leaves the existing one unchanged.
            if (element is BlockElement)
            {
                string id = MakeNaviID();
                if (!string.IsNullOrEmpty(id))
                {
                    element.NaviID = id;
                }
            }
            else if (element is TextElement)
            {
                string id = MakeSyncID();
                if (!string.IsNullOrEmpty(id))
                {
                    element.SyncID = id;
                }
            }
            else if (element is AudioElement)
            {
                string id = MakeSyncID();
                if (!string.IsNullOrEmpty(id))
                {
                    element.SyncID = id;
                }
            }

            return element;
        }
    }
}
