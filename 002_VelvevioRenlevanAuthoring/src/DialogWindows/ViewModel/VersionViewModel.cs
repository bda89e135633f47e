using System;
using System.Reflection;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;


namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// バージョンを表示するDialogのViewModelクラス
    /// </summary>
    public class VersionViewModel : DialogViewModelBase
    {
        
        /// <summary> 
        /// コンストラクタ 
        /// </summary> 
        public VersionViewModel()
        {
        }

        /// <summary>
        /// アイコンのURI
        /// </summary>
        public string IconPath
        {
            get
            {
                return "/Images/Large/application.png";
            }
        }

        /// <summary>
        /// バージョン番号取得
        /// </summary>
        public string Version
        {
            get
            {
                // Read from the executing assembly's name, so it shows the assembly version as
                // major.minor.build.revision.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        /// <summary>
        /// 著作権表示取得
        /// </summary>
        public string Copyright
        {
            get
            {
                return ((AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyCopyrightAttribute))).Copyright;
            }
        }

        /// <summary>
        /// 認証情報が表示可能な場合Trueを返す
        /// </summary>
        public bool IsAuthenticationVisibility
        {
            get
            {
                // Visible only when the Authentication setting is exactly 0; any other value hides
                // it.
                if (Settings.Default.Authentication != 0)
                {
                    return false;
                }
                return true;
            }
        }
    }
}
