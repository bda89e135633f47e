/*
 * Shows WPF message boxes through one path: each public helper fixes a button set and icon, Show
 * picks a localized title from the icon, and the private overload picks the preselected answer
 * from the button set and shows the box owned by CommonFunctions.GetTopWindow(). The question
 * helpers return the user's choice; Warning, Error and Information discard it.
 */
using System;
using System.Windows;

namespace Velvevio.Renlevan.Player.Commons
{
	/// <summary>
	/// メッセージマネージャー
	/// </summary>
	public static class MessageManager
	{
		/// <summary>
		/// 警告メッセージ
		/// </summary>
		/// <param name="message">メッセージ</param>
		public static void Warning(string message)
		{
            MessageManager.Show(message, MessageBoxButton.OK, MessageBoxImage.Warning);
		}

		/// <summary>
		/// エラーメッセージ
		/// </summary>
		/// <param name="message">メッセージ</param>
		public static void Error(string message)
		{
			MessageManager.Show(message, MessageBoxButton.OK, MessageBoxImage.Error);
		}

		/// <summary>
		/// 情報メッセージ
		/// </summary>
		/// <param name="message">メッセージ</param>
		public static void Information(string message)
		{
            MessageManager.Show(message, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		/// <summary>
		/// 質問(OK/Cancel)
		/// </summary>
		/// <param name="message">メッセージ</param>
		/// <returns>OK/キャンセル</returns>
		public static MessageBoxResult QuestionOKCancel(string message)
		{
            return MessageManager.Show(message, MessageBoxButton.OKCancel, MessageBoxImage.Question);
		}

        /// <summary>
        /// 質問(Yes/No)
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <returns>Yes/No</returns>
        public static MessageBoxResult QuestionYesNo(string message)
        {
            // Yes is preselected here, unlike the OK/Cancel and Yes/No/Cancel questions, which
            // preselect Cancel.
            return MessageManager.Show(message, MessageBoxButton.YesNo, MessageBoxImage.Question);
        }

        /// <summary>
        /// 質問(Yes/No/Cancel)
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <returns>Yes/No/キャンセル</returns>
        public static MessageBoxResult QuestionYesNoCancel(string message)
        {
            return MessageManager.Show(message, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
        }

        /// <summary>
        /// メッセージ表示
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="icon">表示アイコン</param>
        public static MessageBoxResult Show(string message, MessageBoxButton button, MessageBoxImage icon)
        {
            String title = String.Empty;
            // MessageBoxImage has aliased members, so Hand and Stop also get the error title,
            // Exclamation the warning title and Asterisk the information title; None leaves the
            // title empty.
            switch (icon)
            {
                case MessageBoxImage.Error:
                    title = Properties.Resources.MessageTitleError;
                    break;
                case MessageBoxImage.Warning:
                    title = Properties.Resources.MessageTitleWarning;
                    break;
                case MessageBoxImage.Question:
                    title = Properties.Resources.MessageTitleQuestion;
                    break;
                case MessageBoxImage.Information:
                    title = Properties.Resources.MessageTitleInformation;
                    break;
            }
            return MessageManager.Show(message, title, button, icon);
        }

        private static MessageBoxResult Show(string message, string title, MessageBoxButton button, MessageBoxImage icon)
        {
            MessageBoxResult defaultOption = MessageBoxResult.None;
            // The chosen default result is the button preselected in the box: OK for OK alone,
            // Cancel for OK/Cancel and Yes/No/Cancel, Yes for Yes/No.
            switch (button)
            {
                case MessageBoxButton.OK:
                    defaultOption = MessageBoxResult.OK;
                    break;
                case MessageBoxButton.OKCancel:
                    defaultOption = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButton.YesNo:
                    defaultOption = MessageBoxResult.Yes;
                    break;
                case MessageBoxButton.YesNoCancel:
                    defaultOption = MessageBoxResult.Cancel;
                    break;
            }
            // Passing the top window as owner makes the box modal to that window.
            return MessageBox.Show(Velvevio.Renlevan.Player.Models.CommonFunctions.GetTopWindow(), message, title, button, icon, defaultOption);
        }
    }
}
