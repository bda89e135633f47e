/*
 * Code-behind that only loads this pane's XAML and hands nothing to any view model.
 */
using System.Windows.Controls;

namespace Velvevio.Renlevan.Player.Views
{
    /// <summary>
    /// スキップ可能要素一覧ペイン。
    /// </summary>
    public partial class SkippableWindow : UserControl
    {
        public SkippableWindow()
        {
            InitializeComponent();
        }
    }
}
