namespace Velvevio.Renlevan.Player.ViewModels {
    #region 使用規約
    using System.Windows;
    using System.Windows.Controls;

    using Velvevio.Utility.Content;
    using Velvevio.Utility.Content.Element;
    using Velvevio.Renlevan.Player.Commands;
    using Velvevio.Renlevan.Player.Models;


    #endregion

    /// <summary>
    /// Common base for sub-windows: a title and a visibility bound by the view.
    /// </summary>
    public abstract class SubWindowViewModelBase : ViewModelBase {

        /// <summary>
        /// ViewModel を初期化します。
        /// </summary>
        public SubWindowViewModelBase() {
        }

        /// <summary>
        /// ウィンドウのタイトルを取得します。
        /// </summary>
        public virtual string WindowTitle {
            get {
                // Null unless a derived window supplies a title.
                return null;
            }
        }

        protected Visibility windowVisibility;
        public Visibility WindowVisibility {
            get {
                return this.windowVisibility;
            }
            set {
                // Raises a change notice on every set, even when the value is unchanged.
                this.windowVisibility = value;
                OnPropertyChanged("WindowVisibility");
            }
        }

        /// <summary>
        /// Tells the bindings that every property may have changed.
        /// </summary>
        public void OnPropertyChanged() {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Moves the keyboard focus to the window (pane) that shows this view model.
        /// </summary>
        protected void SetForegroundWindow(UIElement pane) {
            pane.Focus();
        }
    }
}
