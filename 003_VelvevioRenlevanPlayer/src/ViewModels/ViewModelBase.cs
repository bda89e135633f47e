/*
 * Gives every view model the INotifyPropertyChanged event and one helper that raises it. An empty
 * property name, as passed by SubWindowViewModelBase, tells WPF that all properties may have
 * changed.
 */
namespace Velvevio.Renlevan.Player.ViewModels {
    #region 使用規約
    using System.ComponentModel;
    #endregion

    /// <summary>
    /// ビューモデルの基本実装を提供します。
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged {

        /// <summary>
        /// プロパティの値が変化したときに発生します。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

         /// <summary>
        /// 指定された名前のプロパティの値の変化を通知します。
        /// </summary>
        /// <param name="propertyName">値が変化した Property の名前</param>
        protected void OnPropertyChanged(string propertyName) {
            // With no subscribers, nothing is raised.
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
