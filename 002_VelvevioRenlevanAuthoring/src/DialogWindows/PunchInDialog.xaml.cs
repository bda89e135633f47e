/*
 * A BaseDialog subclass whose constructor only builds the XAML-defined content; the code-behind
 * adds no further logic.
 */
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// PunchInDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PunchInDialog : BaseDialog
    {
        /// <summary>
        /// コンストラクタです
        /// </summary>
        public PunchInDialog()
        {
            InitializeComponent();
        }
    }
}
