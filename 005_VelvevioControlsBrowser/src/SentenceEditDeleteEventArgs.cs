/*
 * Holds the caption ID, the phrase range of an edit or delete, and the HTML before and after it.
 * IsSameValue tells whether two such events carry identical data.
 */
using System;
using Velvevio.Controls.Browser;

namespace Velvevio.Controls.Browser
{
	/// <summary>選択文編集、削除時のイベント</summary>
	public delegate void SentenceEditDeleteEventHandler(object sender, SentenceEditDeleteEventArgs e);

	/// <summary> 選択文編集イベントの引数 </summary>
	/// <remarks>
	/// 選択文編集、削除イベントの引数
	/// </remarks>
	public class SentenceEditDeleteEventArgs : EventArgs {

		/// <summary> 見出し部分のフレーズID </summary>
		public string CaptionID { get; set;}
		/// <summary> フレーズを編集、削除する前の見出しのフレーズの選択領域のHTML(見出しあり時用) </summary>
		public string CaptionBeforeHtml { get; set;}
		/// <summary> フレーズを編集、削除した後の見出しのフレーズのHTML(見出しあり時用)  </summary>
		public string CaptionAfterHtml { get; set;}

		/// <summary> フレーズを編集、削除するフレーズの始めのID </summary>
		public string FromID { get; set;}
		/// <summary> フレーズを編集、削除するフレーズの終わりのID </summary>
		public string ToID { get; set;}
		/// <summary> フレーズを編集、削除する前のフレーズのHPTML </summary>
		public string BeforeHtml { get; set;}
		/// <summary> フレーズを編集、削除した後のフレーズのHTML </summary>
		public string AfterHtml { get; set;}

        /// <summary>
        /// Compares values rather than references, so a separate instance filled with the same
        /// strings returns true.
        /// </summary>
        public bool IsSameValue(SentenceEditDeleteEventArgs args)
        {
            if (args == null) return false;
            // String == compares by content and treats two nulls as equal, so two args with all
            // seven properties unset match each other.
            if (this.CaptionID == args.CaptionID &&
                this.CaptionBeforeHtml == args.CaptionBeforeHtml &&
                this.CaptionAfterHtml == args.CaptionAfterHtml &&
                this.FromID == args.FromID &&
                this.ToID == args.ToID &&
                this.BeforeHtml == args.BeforeHtml &&
                this.AfterHtml == args.AfterHtml)
            {
                return true;
            }
            return false;
        }
    }
}
