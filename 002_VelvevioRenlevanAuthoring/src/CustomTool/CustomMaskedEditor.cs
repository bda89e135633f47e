/*
 * Subclasses the masked editor so that pressing Escape ends edit mode with changes discarded
 * before the base key handling runs, instead of only reverting the value.
 */
using System.Windows.Input;
using Infragistics.Windows.Editors;

namespace Velvevio.Renlevan.Authoring.CustomTool
{
    public class CustomMaskedEditor : XamMaskedEditor
    {
        /// <summary>
        /// プレビューキーイベント
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                //escキーの場合、変更を破棄して編集モードを終了する。
                //これをしないとESCで値の変更がキャンセルされるが、編集が終了せずちらつきが発生するので編集終了させる
                EndEditMode(false, false);
            }

            base.OnPreviewKeyDown(e);
        }
    }
}
