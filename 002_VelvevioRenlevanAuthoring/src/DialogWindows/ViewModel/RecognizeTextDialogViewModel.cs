/*
 * Holds the text recognition result shown for a picture, and registers itself in
 * WindowStateManager on construction so other code can reach the open dialog's view model. Setting
 * ViewText turns the OK button on for non-empty text and off for empty text.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Properties = Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
	/// <summary>
	/// [ビューモデルクラス]
	/// 文字認識結果ダイアログのビューモデルクラスです。
	/// </summary>
	public class RecognizeTextDialogViewModel : DialogViewModelBase
	{
		#region フィールド =====================================
        /// <summary>ピクチャファイルパス用フィールド</summary>
        string pictureFilePath;
        /// <summary>表示テキストフィールド(OCR結果)</summary>
        string viewText;
		#endregion

		#region コンストラクタ =================================

		/// <summary>コンストラクタ</summary>
		public RecognizeTextDialogViewModel()
		{
			// Registration happens before any property is set, so code that reaches this instance
			// through WindowStateManager may see it before the text arrives.
			WindowStateManager.RecognizeTextDialogViewModel = this;
		}
		#endregion

		#region プロパティ =====================================
        /// <summary>プロパティ▲ピクチャファイルパス</summary>
        public string PictureFilePath
        {
            get
            {
                return pictureFilePath;
            }
            set
            {
                pictureFilePath = value;
            }
        }
        /// <summary>プロパティ▲表示テキスト(OCR結果)</summary>
        public string ViewText
        {
            get
            {
                return viewText;
            }
            set
            {
                viewText = value;
                // The length is read without a null check, so ViewText has to be set to a string.
                // For example, "" disables OK and "abc" enables it.
                if (viewText.Length > 0)
                {
                    // 文字列が入力されていたら決定ボタンを有効化する
                    IsOkButtonEnabled = true;
                }
                else
                {
                    IsOkButtonEnabled = false;
                }
                // IsOkButtonEnabled is an auto-property that raises nothing itself, so it is
                // announced here together with ViewText.
                this.OnPropertyChanged("IsOkButtonEnabled");
                this.OnPropertyChanged("ViewText");
            }
        }
        /// <summary>プロパティ▲表示テキスト(OCR結果)フォントサイズ</summary>
        public double FontSize
        {
            get
            {
                // Read from the settings on each access; this view model raises no notification
                // for it.
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.OcrComparDialogTextViewFontSize;
            }
        }
        /// <summary>プロパティ▲決定ボタン有効・無効</summary>
        public bool IsOkButtonEnabled { get; set; }
        #endregion
	}
}
