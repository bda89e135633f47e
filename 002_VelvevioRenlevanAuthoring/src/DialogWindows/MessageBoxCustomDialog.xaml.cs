/*
 * Creates a custom message box whose window sizes itself in both width and height to the content
 * laid out by its XAML.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// MessageBoxCustomDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class MessageBoxCustomDialog : BaseDialog
    {
        public MessageBoxCustomDialog()
        {
            InitializeComponent();
            // メッセージが表示しきれないなら高さを広げる
            SizeToContent = SizeToContent.WidthAndHeight; 
        }
    }
}
