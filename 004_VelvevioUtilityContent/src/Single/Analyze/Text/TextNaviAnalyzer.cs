/*
 * Builds the navigation list for text from the access object the analyzer passes in, without
 * creating one of its own. Elements named "navi" are converted, sections become level-1 headings,
 * and Begin and End markers frame the list. Closing clears the collected state only when an
 * analysis has been done.
 */
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Text
{
    /// <summary>
    /// テキストファイルのナビゲーション情報解析クラスです。
    /// </summary>
    public class TextNaviAnalyzer : AbstractNaviAnalyzer
    {
        /// <summary>
        /// テキスト情報にアクセスするインスタンスです。
        /// </summary>
        protected IVelvevioAccess access;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TextNaviAnalyzer()
            : base()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TextNaviAnalyzer(string typeName, IVelvevioAccess access)
            : base(typeName)
        {
            this.access = access;
        }

        /// <summary>
        /// ナビ情報を初期状態に戻します。
        /// </summary>
        protected override void CloseNaviContentCore()
        {
            // State is cleared only after an analysis has been done, but IsAnalyze is set to false
            // in every case.
            if (IsAnalyze)
            {
                ContentInfo.Clear();
                naviElements.Clear();
                syncFiles.Clear();
                NaviIndex = 0;
            }
            IsAnalyze = false;
        }

        /// <summary>
        /// SKC用DOMインスタンスを作成します。
        /// </summary>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            // This returns the injected instance, so dom and the analyzer's access are the same
            // object. It is null when the parameterless constructor was used.
            return access;
        }

        /// <summary>
        /// コンテンツ情報を登録します。
        /// </summary>
        protected override void SetContentInfo()
        {
            ContentInfo.TotalTime = dom.Path.Length;
        }

        /// <summary>
        /// ナビゲーション要素リストをセットします。
        /// </summary>
        protected override void SetNaviElements()
        {
            object[] topElements = dom.GetElements("navi");
            if (topElements != null)
            {
                foreach (object ele in topElements)
                {
                    BaseElement element = ConvertElement(ele);
                    // Non-section elements come back as a plain BaseElement and are kept only if
                    // its Type shares a flag with Contents or LocationName.
                    if (element != null && 0 < (int)(element.Type & (ElementType.Contents | ElementType.LocationName)))
                    {
                        naviElements.Add(element);
                    }
                }
            }
            // ナビゲーション要素リスト最初と最後に情報を追加します。
            naviElements.Insert(0, BaseElement.Begin);
            naviElements.Add(BaseElement.End);
        }

        /// <summary>
        /// シンクロファイルリストをセットします。
        /// </summary>
        protected override void SetSyncFiles()
        {
            // ナビゲーションファイルと同じファイルが必要なため追加します。
            syncFiles.Add(string.Empty);
            syncFiles.Add(dom.Path);
            syncFiles.Add(string.Empty);
        }

        /// <summary>
        /// 要素をナビゲーション要素に変換します。
        /// </summary>
        /// <param name="obj">要素</param>
        protected override BaseElement ConvertElement(object obj)
        {
            string navi_id = dom.GetAttribute(obj, "id");
            // The name is lowercased first, so "Section" and "SECTION" both give a level-1
            // section.
            if (dom.GetName(obj).ToLower() == "section")
            {
                return new SectionElement()
                {
                    Level = 1,
                    Value = dom.GetValue(obj),
                    NaviID = navi_id
                };
            }
            return new BaseElement();
        }
    }
}
