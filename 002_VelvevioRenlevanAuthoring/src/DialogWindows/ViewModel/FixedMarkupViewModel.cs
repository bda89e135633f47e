/*
 * Wraps one FixedMarkupElement as a row for a markup list, exposing the element name and its front
 * and back markup characters as read-only properties for binding. Each getter reads the element on
 * access, with no change notification raised here.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// [ビューモデルクラス]
    /// 校正記号(訂正単位)一覧の1行のビューモデルクラスです。
    /// </summary>
    public class FixedMarkupViewModel : ViewModelBase
    {
        /// <summary>校正記号(訂正単位)要素</summary>
        protected FixedMarkupElement model;

        /// <summary>
        /// [コンストラクタ]
        /// </summary>
        /// <param name="model">校正記号(訂正単位)要素</param>
        public FixedMarkupViewModel(FixedMarkupElement model)
        {
            // The element is stored as given; a null model fails only later, when ColElement,
            // ColFront or ColBack is read.
            this.model = model;
        }

        /// <summary>校正記号(訂正単位)要素</summary>
        public FixedMarkupElement Model
        {
            get { return this.model; }
        }

        /// <summary>マークアップ要素</summary>
        public string ColElement
        {
            get { return this.model.ColElement; }
        }

        /// <summary>マークアップ文字(前)</summary>
        public string ColFront
        {
            get { return this.model.ColFront; }
        }

        /// <summary>マークアップ文字(後)</summary>
        public string ColBack
        {
            get { return this.model.ColBack; }
        }
    }
}
