namespace Velvevio.Renlevan.Player.Views {
    #region 使用規約
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    #endregion

    /// <summary>
    /// 音声レベルメータを表示するように構成されたユーザー コントロールです。
    /// </summary>
    /// <inheritdoc cref="ContentControl"/>
    public partial class LevelMeterWindow : ContentControl {

        /// <summary>
        /// LevelMeterWindow クラスの新しいインスタンスを初期化します。
        /// </summary>
        public LevelMeterWindow() {
            // Loads the XAML-defined layout; no other setup happens here.
            InitializeComponent();
        }
    }
}
