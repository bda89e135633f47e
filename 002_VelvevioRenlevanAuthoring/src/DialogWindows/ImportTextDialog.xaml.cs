/*
 * Code-behind for the text import dialog; the constructor only loads the XAML layout, with no
 * extra behaviour.
 */
using System.Windows.Controls;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// ImportTextDialog の相互作用ロジック
    /// </summary>
    public partial class ImportTextDialog : BaseDialog
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ImportTextDialog()
        {
            InitializeComponent();
        }

        #endregion
    }
}
