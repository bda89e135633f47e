namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// フォント保持用データクラス
    /// </summary>
    public class ConvertRtf2TextWordCountData
    {
        /// <summary>
        /// 文字サイズ
        /// </summary>
        private double fontSize;

        /// <summary>
        /// 文字数
        /// </summary>
        private int wordCount;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ConvertRtf2TextWordCountData()
        {
            // The count starts at 0 and only grows through AddWordCount. There is no setter or
            // reset, so counting again needs a new instance.
            this.fontSize = 0;
            this.wordCount = 0;
        }

        /// <summary>
        /// 文字サイズ
        /// </summary>
        public double FontSize { get { return this.fontSize; } set { this.fontSize = value; } }        

        /// <summary>
        /// 文字数
        /// </summary>
        public int WordCount { get { return this.wordCount; } }

        /// <summary>
        /// 文字数を加算
        /// </summary>
        public void AddWordCount()
        {
            this.wordCount++;
        }
    }
}
