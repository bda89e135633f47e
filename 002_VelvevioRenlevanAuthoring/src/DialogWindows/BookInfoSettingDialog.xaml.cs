/*
 * Sizes the book information dialog from application settings at construction. It also adjusts two
 * editors while they are used. When the date editor's calendar opens with an empty value, the
 * calendar starts at today's date. While the ISBN box has keyboard focus, the IME is turned off;
 * the prior IME state is kept in a field and restored on focus loss.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Infragistics.Windows.Editors;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// BookInfoSettingDialog の相互作用ロジック
    /// </summary>
    public partial class BookInfoSettingDialog : BaseDialog
    {
        #region 定義

        /// <summary>
        /// IME保存
        /// </summary>
        private InputMethodState backupImeMode = InputMethodState.DoNotCare;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BookInfoSettingDialog()
        {
            InitializeComponent();
            InitialSetting();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 初期設定
        /// </summary>
        private void InitialSetting()
        {
            // The steps run in order and the height adjustments add up. For example, with
            // restricted TTS and InputLanguage 2, the height becomes 500 and then 550. With only
            // InputLanguage 2, the XAML height grows by 50.
            if (Settings.Default.RestrictedTtsFunction)
            {
                this.Height = 500;
            }
            if (Settings.Default.InputLanguage == 2)
            {
                this.Height += 50;
            }
            // Any WindowsLanguage other than 0 widens the dialog and the OK button column
            // together.
            if (Settings.Default.WindowsLanguage != 0)
            {
                this.Width = 520;
                ColBtnOK.Width = new GridLength(125);
            }
        }

        /// <summary>
        /// カレンダー表示前イベント
        /// 編集欄が空だった場合にカレンダーを現在表示状態にします。
        /// </summary>
        /// <param name="sender">ｲﾍﾞﾝﾄ台数ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="e">引数情報</param>
        private void DteCreateYearMonth_DropDownOpened(object sender, RoutedEventArgs e)
        {
            XamDateTimeEditor dateEdit = e.OriginalSource as XamDateTimeEditor;
            // An empty value is either null or text of length 0. In that case the calendar would
            // otherwise open on its own default date, so it is moved to the current date.
            if (dateEdit.Value == null || dateEdit.Value.ToString().Length < 1)
            {
                // PART_Calendar is looked up inside the editor's template; if the template has no
                // such part, the calendar is left unchanged.
                XamMonthCalendar calendar = dateEdit.Template.FindName("PART_Calendar", dateEdit) as XamMonthCalendar;
                if (calendar != null)
                {
                    calendar.ActiveDate = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// テキストボックスでのKeyboardFocusイベント
        /// ISBNを設定時にIMEを無効にするようにIMEの状態を取得し設定する。
        /// </summary>
        /// <param name="s">ｲﾍﾞﾝﾄ台数ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="e">引数情報</param>
        private void TxtIsbn_GotKeyboardFocus(object s, KeyboardFocusChangedEventArgs e)
        {
            // The state is saved before switching the IME off, so that LostKeyboardFocus can
            // restore the user's previous mode rather than forcing it on.
            backupImeMode = InputMethod.Current.ImeState;
            InputMethod.Current.ImeState = InputMethodState.Off;
        }

        /// <summary>
        /// テキストボックスでのKeyboardFocusイベント
        /// ISBNからフォーカスが外れたときに、IMEの状態を元に戻す。
        /// </summary>
        /// <param name="s">ｲﾍﾞﾝﾄ台数ｵﾌﾞｼﾞｪｸﾄ</param>
        /// <param name="e">引数情報</param>
        private void TxtIsbn_LostKeyboardFocus(object s, KeyboardFocusChangedEventArgs e)
        {
            InputMethod.Current.ImeState = backupImeMode;
        }

        #endregion
    }
}
