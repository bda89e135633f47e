using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Diagnostics;

namespace VSDictionary
{
    /// <summary>
    /// バージョン情報画面
    /// </summary>
    public partial class AboutBox : Form
    {
        #region "コンストラクタ・デストラクタ"
        public AboutBox()
        {
            InitializeComponent();
        }
        #endregion

        #region "イベントプロセス"
        private void AboutBox_Load(object sender, EventArgs e)
        {
            // メッセージ文言
            FileVersionInfo myFileVersion = FileVersionInfo.GetVersionInfo(
                Assembly.GetExecutingAssembly().Location);
            // The minor part is padded to two digits, so file version 1.5 shows as "Ver.1.05".
            string vstrVersion = string.Format("Ver.{0}.{1:00}",
                myFileVersion.FileMajorPart,
                myFileVersion.FileMinorPart);
            AssemblyCopyrightAttribute ass = (AssemblyCopyrightAttribute)
                Attribute.GetCustomAttribute(
                Assembly.GetExecutingAssembly(),
                typeof(AssemblyCopyrightAttribute));
            string vstrCopyright = ass.Copyright.Replace(
                 "Reserved. ", "Reserved.\n");

            // バージョンのセット
            lblVersion.Text = "ユーザー辞書ツール　" + vstrVersion;
            lblCopyright.Text = vstrCopyright;

            // 画像のセット
            pbIcon.Image = Resource.main.ToBitmap();
        }

        private void AboutBox_FormClosed(object sender, 
            FormClosedEventArgs e)
        {
        }
        #endregion
    }
}
