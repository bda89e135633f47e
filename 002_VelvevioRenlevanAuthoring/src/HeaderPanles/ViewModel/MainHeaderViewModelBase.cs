using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel
{
    /// <summary>
    /// リボンの各タブのビューモデルの基底クラス
    /// </summary>
    public abstract class MainHeaderViewModelBase : ViewModelBase
    {
        /// <summary>
        /// すべてのプロパティの変化を通知する（設定が他の画面で変わった時）
        /// </summary>
        public void OnPropertyChanged()
        {
            // An empty name tells the bindings that every property may have changed.
            OnPropertyChanged(string.Empty);
        }
    }
}
