/*
 * Fills a sub-window list with the book's skippable elements from DaisyPlayerSingleton, numbered
 * from 1, reusing the inherited Items. It registers itself with WindowStateManager through the
 * RegistWindowManager override.
 */
namespace Velvevio.Renlevan.Player.ViewModels {
    #region 使用規約
    using System.Windows;
    using System.Windows.Controls;

    using Velvevio.Utility.Content;
    using Velvevio.Utility.Content.Element;
    using Velvevio.Renlevan.Player.Commands;
    using Velvevio.Renlevan.Player.Models;


    #endregion

    public class SkippableViewModel : PageViewModel {

        /// <summary>
        /// ウィンドウのタイトルを取得します。
        /// </summary>
        public override string WindowTitle {
            get {
                return Properties.Resources.SubWindowSkippableTitle;
            }
        }

        /// <summary>
        /// 情報表示がONになった時に呼ばれます。
        /// </summary>
        public override void OnLoadData() {
            // A null result from GetSkippables leaves the list empty.
            this.Items.Clear();
            BaseElement[] elements = DaisyPlayerSingleton.Instance.GetSkippables();
            if (elements != null) {
                for (int i = 0; i < elements.Length; i++) {
                    // The first argument is the 1-based position of the element in the returned
                    // array.
                    this.Items.Add(new ViewModelItem(i + 1, elements[i]));
                }
            }
        }

        protected override void RegistWindowManager() {
            WindowStateManager.SkippableViewModel = this;
        }

    }
}
