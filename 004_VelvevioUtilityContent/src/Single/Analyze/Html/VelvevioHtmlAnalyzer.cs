/*
 * Specializes the HTML analyzer so that the reading position counts elements instead of
 * characters. It also copies the IsHtmlText and IsVertical settings into the helpers it creates.
 * VelvevioHtml4Analyzer keeps that element counting and swaps in the HTML4 navigation and
 * synchronization helpers.
 */
using System;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Html
{
    /// <summary>
    /// SKC用のHTMLファイルのナビゲーション情報・シンクロ情報解析クラスです。
    /// </summary>
    public class VelvevioHtmlAnalyzer : HtmlAnalyzer
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public VelvevioHtmlAnalyzer()
            : base()
        {
        }

        #region prop
        /// <summary>
        /// 現在解析中のページを取得します。
        /// </summary>
        public override BaseElement Page
        {
            get
            {
                // Page is read under the read lock. It comes from the navigation helper only while
                // IsAnalyze is true; otherwise, including before any analysis, null is returned.
                rwlock.EnterReadLock();

                try
                {
                    if (IsAnalyze)
                    {
                        return naviAnalyzer.Page;
                    }
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
                return null;
            }
        }

        /// <summary>
        /// ページで同期取りするか
        /// </summary>
        public bool IsHtmlText { protected get; set; }

        /// <summary>
        /// 組方向が縦組みか
        /// </summary>
        public bool IsVertical { protected get; set; }

        #endregion prop

        /// <summary>
        /// ナビゲーション情報解析者をインスタンス化します。
        /// </summary>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            // The settings are copied when the helper is created, so changing them later does not
            // reach a helper that already exists.
            VelvevioHtmlNaviAnalyzer analyzer = new VelvevioHtmlNaviAnalyzer(TypeName);
            analyzer.IsHtmlText = IsHtmlText;
            analyzer.IsVertical = IsVertical;
            return analyzer;
        }

        /// <summary>
        /// シンクロ情報解析者をインスタンス化します。
        /// </summary>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            VelvevioHtmlSyncAnalyzer analyzer = new VelvevioHtmlSyncAnalyzer(TypeName);
            analyzer.IsHtmlText = IsHtmlText;
            return analyzer;
        }

        /// <summary>
        /// 経過時間を更新します。
        /// </summary>
        /// <param name="element">ナビゲーション要素</param>
        /// <param name="isNext">次回判定か</param>
        protected override void SetElapsedTime(BaseElement element, bool isNext)
        {
            if (element != null)
            {
                if (element is BlockElement && !string.IsNullOrEmpty(((BlockElement)element).Value))
                {
                    // Each non-empty block or text step moves ElapsedTime by exactly 1, whatever
                    // the text length. After Begin sets it to 0, three steps forward and one back
                    // leave it at 2.
                    ElapsedTime += isNext ? 1 : -1;
                }
                else if (element is TextEXElement && !string.IsNullOrEmpty(((TextEXElement)element).Value))
                {
                    ElapsedTime += isNext ? 1 : -1;
                }
                else if (element.Type == ElementType.Begin)
                {
                    ElapsedTime = 0;
                }
                else if (element.Type == ElementType.End)
                {
                    ElapsedTime = ContentInfo.TotalTime;
                }
            }
        }
    }

    /// <summary>
    /// SKC用のHTML4ファイルのナビゲーション情報・シンクロ情報解析クラスです。
    /// </summary>
    public class VelvevioHtml4Analyzer : VelvevioHtmlAnalyzer
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public VelvevioHtml4Analyzer()
            : base()
        {
        }

        /// <summary>
        /// ナビゲーション情報解析者をインスタンス化します。
        /// </summary>
        protected override INaviAnalyzer CreateNaviAnalyzer()
        {
            // Each HTML4 helper receives IsHtmlText before it is returned.
            VelvevioHtml4NaviAnalyzer analyzer = new VelvevioHtml4NaviAnalyzer(TypeName);
            analyzer.IsHtmlText = IsHtmlText;
            return analyzer;
        }

        /// <summary>
        /// シンクロ情報解析者をインスタンス化します。
        /// </summary>
        protected override ISyncAnalyzer CreateSyncAnalyzer()
        {
            VelvevioHtml4SyncAnalyzer analyzer = new VelvevioHtml4SyncAnalyzer(TypeName);
            analyzer.IsHtmlText = IsHtmlText;
            return analyzer;
        }
    }
}
