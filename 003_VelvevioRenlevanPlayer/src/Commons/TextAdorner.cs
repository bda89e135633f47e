/*
 * Draws a fixed string over an adorned element in white 10-unit MS UI Gothic, starting 10 units
 * right and 5 down from the element's top-left corner, laid out left to right with Japanese
 * culture.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Globalization;

namespace Velvevio.Renlevan.Player.Commons
{
    /// <summary>
    /// Textアドーナーオブジェクト
    /// </summary>
    public class TextAdorner : Adorner
    {
        private string dispText = null;

        /// <summary>
        /// Textアドーナーコンストラクター
        /// </summary>
        /// <param name="adornedElement">対象エレメント</param>
        /// <param name="inputText">表示文字列</param>
        public TextAdorner(UIElement adornedElement, string inputText)
          : base(adornedElement)
        {
            this.dispText = inputText;
        }

        /// <summary>
        /// オーバーラップレンダーイベント
        /// </summary>
        /// <param name="drawingContext">ドローイングコンテキスト</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            // The text is formatted anew on each render; a null string makes the FormattedText
            // constructor throw.
            FormattedText formattedText = new FormattedText(dispText,
                CultureInfo.GetCultureInfo("ja-jp"),
                FlowDirection.LeftToRight,
                new Typeface("MS UI Gothic"), 10, Brushes.White);

            drawingContext.DrawText(formattedText, new Point(10, 5)); // 描画位置指定
        }
    }
}
