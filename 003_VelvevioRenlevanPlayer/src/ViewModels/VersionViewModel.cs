namespace Velvevio.Renlevan.Player.ViewModels {
    #region 使用規約
    using System;
    using System.Windows;
    using System.Reflection;
    #endregion

    /// <summary>
    /// VersionDialog のデータを持つ ViewModel クラスです。
    /// </summary>
    public class VersionViewModel : DialogViewModelBase {

        /// <summary>
        /// アイコン画像のパスを取得します。
        /// </summary>
        public string IconPath {
            get {
                // A fixed path of the icon image, relative to the application root.
                return "/Images/Large/application.png";
            }
        }

        /// <summary>
        /// バージョンを取得します。
        /// </summary>
        public string Version {
            get {
                // Version.ToString gives all four parts, for example 1.2.0.0.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// 著作権表示を取得します。
        /// </summary>
        public string Copyright {
            get {
                AssemblyCopyrightAttribute copyright = (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute));
                return copyright.Copyright;
            }
        }
    }

}
