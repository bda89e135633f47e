/*
 * Wraps one AnyMarkupElement as a row for a markup list, exposing its tag and value as read-only
 * properties for binding. The getters read the element on each access, but no change notification
 * is raised here.
 */
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// [ビューモデルクラス]
    /// 校正記号(行差し込み)一覧の1行のビューモデルクラスです。
    /// </summary>
    public class AnyMarkupViewModel : ViewModelBase
    {
        /// <summary>校正記号(行差し込み)要素</summary>
        protected AnyMarkupElement model;

        /// <summary>
        /// [コンストラクタ]
        /// </summary>
        /// <param name="model">校正記号(行差し込み)要素</param>
        public AnyMarkupViewModel(AnyMarkupElement model)
        {
            // The element is stored as given; a null model fails only later, when a column
            // property is read.
            this.model = model;
        }

        /// <summary>校正記号(行差し込み)要素</summary>
        public AnyMarkupElement Model
        {
            get { return this.model; }
        }

        /// <summary>タグ</summary>
        public string ColTag
        {
            get { return this.model.ColTag; }
        }

        /// <summary>値</summary>
        public string ColValue
        {
            get { return this.model.ColValue; }
        }
    }
}
