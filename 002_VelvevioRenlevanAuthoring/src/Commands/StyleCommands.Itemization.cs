/*
 * Holds the sentence-edit browser's handlers for removing a separator line, setting and removing
 * itemization, and setting, removing and breaking columns. Each Can* method enables a command from
 * the window state. Each On* method runs its checks in turn and stops with a warning at the first
 * one that fails, then calls the browser. The chosen list and column styles are kept in the shared
 * fields itemization and column, which the setters fill and the browser calls read. A nested
 * GetProns class turns a bracketed word/reading string into pairs of word and hiragana reading,
 * using IME candidates to refine the readings, and helper methods wrap edit data into operation
 * items on the undo stack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Microsoft.VisualBasic;
using Velvevio.Controls;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Operation;
using Velvevio.Utility.Event;

namespace Velvevio.Renlevan.Authoring.Commands
{
	public static partial class StyleCommands
	{
		#region ItemizationStyleCommand
		/// <summary>
		/// Deletes the line under the caret after the user confirms with OK; warns instead when no
		/// line is returned or the line's LinePresence is 0.
		/// </summary>
		private static void OnRemoveSeparator()
		{
			// Captured so the finally block restores the cursor on every exit path, including the
			// early returns.
			var cursor = WindowStateManager.MainWindow.Cursor;
			try
			{
				DaisyEditBrowser.Line lines = WindowStateManager.SentenceEditViewModel.BrowserControl.GetLine();
				if (lines == null)
				{
					MessageManager.Warning(Resources.MessageWarningNotSelectedLine);
					return;
				}
				// A non-null line with LinePresence 0 is treated the same as no line at all.
				if (lines.LinePresence == 0)
				{
					MessageManager.Warning(Resources.MessageWarningNotSelectedLine);
					return;
				}

				// Cancel leaves the document untouched; only OK reaches DeleteLine.
				if (MessageManager.QuestionOKCancel(Resources.MessageQuestionRemoveSeparator) == MessageBoxResult.Cancel)
					return;

				WindowStateManager.SentenceEditViewModel.BrowserControl.DeleteLine();
			}
			finally
			{
				WindowStateManager.MainWindow.Cursor = cursor;
			}
		}
		#endregion /ItemizationStyleCommand

		#region StyleSetCommand
		/// <summary>
		/// 段落設定
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private static bool CanSetItemization(object parameter)
		{
			//編集テキストが選択されているとき以外は使用不可。
			if (!CanCommand.IsTextEditMode())
				return false;

			// Section phrases cannot take itemization, so the command is disabled while one is
			// selected.
			var phraseViewModel = WindowStateManager.PhraseViewModel;
			if (phraseViewModel == null)
				return false;
			if (phraseViewModel.SelectedItem == null)
				return false;
			if (phraseViewModel.SelectedItem.Type == PhraseTypes.Section)
				return false;

			var sentenceEdit = WindowStateManager.SentenceEditViewModel;
			// The browser must have finished loading its document before any itemization call is
			// allowed.
			if (sentenceEdit == null ||
				sentenceEdit.BrowserControl == null ||
				!sentenceEdit.BrowserControl.IsDocumentCompleated)
				return false;

			return true;
		}

		/// <summary>
		/// 段落設定処理
		/// </summary>
		private static void OnSetItemization()
		{
			var sentenceEdit = WindowStateManager.SentenceEditViewModel;
			var browser = sentenceEdit.BrowserControl;

			if (sentenceEdit == null ||
				sentenceEdit.BrowserControl == null ||
				!sentenceEdit.BrowserControl.IsDocumentCompleated)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			// This check and the ones after it share one warning: the selection may not span
			// paragraphs, cells, figures or lists, may not be at the list maximum, and may not
			// contain an image.
			if (browser.IsCrossParagraphInSelection)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			if (browser.IsCrossCellInSelection)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			if (browser.IsCrossFigureInSelection)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			if (browser.IsCrossUlInSelection)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			if (browser.IsListMaximumInSelection)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			if (browser.GetImage() != null)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			// Every text ID in the selection is looked up; a single section, skippable or group
			// phrase refuses the whole operation before anything changes.
			foreach (var id in browser.GetSelection())
			{
				var item = WindowStateManager.PhraseViewModel.FindItemByTextID(id);
				if (item.Type == PhraseTypes.Section ||
					item.Type == PhraseTypes.Skippable ||
					item.Type == PhraseTypes.Group)
				{
					MessageManager.Warning(Resources.MessageWarningStyleSetRange);
					return;
				}
			}

			// itemization holds the ListEnum last stored by OnSetItemizationStyle(ListEnum) and is
			// applied at the current phrase.
			browser.SetItemization(GetCurrentPhraseID(), itemization);
		}

		/// <summary>
		/// 段落解除
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private static bool CanResetItemization(object parameter)
		{
			//編集テキストが選択されているとき以外は使用不可。
			if (!CanCommand.IsTextEditMode())
				return false;

			// Uses the same gating as CanSetItemization; whether the caret is actually inside an
			// itemization is checked later by OnResetItemization.
			var phraseViewModel = WindowStateManager.PhraseViewModel;
			if (phraseViewModel == null)
				return false;
			if (phraseViewModel.SelectedItem == null)
				return false;
			if (phraseViewModel.SelectedItem.Type == PhraseTypes.Section)
				return false;

			var sentenceEdit = WindowStateManager.SentenceEditViewModel;
			if (sentenceEdit == null ||
				sentenceEdit.BrowserControl == null ||
				!sentenceEdit.BrowserControl.IsDocumentCompleated)
				return false;

			return true;
		}


		private static void OnResetItemization()
		{
			var browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
			// Removal only goes ahead when the browser reports the caret inside an itemization.
			if (!browser.IsItemization)
			{
				MessageManager.Warning(Resources.MessageWarningStyleSetRange);
				return;
			}

			browser.RemoveItemization(GetCurrentPhraseID());
		}

		/// <summary>
		/// Stores the list style both in the shared field read by OnSetItemization and in user
		/// settings.
		/// </summary>
		private static void OnSetItemizationStyle(ListEnum value)
		{
			itemization = value;
			Settings.Default.UserItemizationType = value;
		}
		#endregion /StyleSetCommand
		#region ColumnSetCommand
		/// <summary>
		/// カラム挿入
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private static bool CanSetColumn(object parameter)
		{
			// Column commands are only available when EPUB3 editing is enabled in settings.
			if (!Settings.Default.IsEditEpub3)
			{
				return false;
			}
			if (!CanCommand.IsEditMode())
				return false;
			var viewModel = WindowStateManager.SectionViewModel;
			if (viewModel.ListViewControl.SelectedItems.Count == 0)
			{
				return false;
			}

			// If any selected section item has No 0, the command is disabled.
			foreach (SectionViewModel.ViewModelItem element in viewModel.ListViewControl.SelectedItems)
			{
				if (element.No == 0)
				{
					return false;
				}
			}

			return true;
		}

		private static void OnSetColumn()
		{
			// column holds the ColumnEnum last stored by the ColumnEnum overload of
			// OnSetItemizationStyle.
			WindowStateManager.SentenceEditViewModel.BrowserControl.SetColumn(column);
		}

		/// <summary>
		/// カラム解除
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private static bool CanResetColumn(object parameter)
		{
			if (!Settings.Default.IsEditEpub3)
			{
				return false;
			}
			if (!CanCommand.IsEditMode())
				return false;

			var viewModel = WindowStateManager.SectionViewModel;
			if (viewModel.ListViewControl.SelectedItems.Count == 0)
			{
				return false;
			}

			foreach (SectionViewModel.ViewModelItem element in viewModel.ListViewControl.SelectedItems)
			{
				if (element.No == 0)
				{
					return false;
				}
			}

			return true;
		}

		private static void OnResetColumn()
		{
			WindowStateManager.SentenceEditViewModel.BrowserControl.RemoveColumn();
		}

		/// <summary>
		/// 改段挿入
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private static bool CanBreakColumn(object parameter)
		{
			var viewModel = WindowStateManager.PhraseViewModel;
			// A column break needs a selected phrase that is neither a section nor a skippable
			// phrase.
			if (viewModel == null ||
				viewModel.SelectedItem == null ||
				viewModel.SelectedItem.Type == PhraseTypes.Section ||
				viewModel.SelectedItem.Type == PhraseTypes.Skippable)
			{
				return false;
			}

			return CanCommand.IsTextEditMode();
		}

		private static void OnBreakColumn()
		{
			var browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
			var viewModel = WindowStateManager.PhraseViewModel;

			// Image captions, tables, boxes and itemizations all refuse a break with the same
			// error; the break is inserted at the selected phrase's text ID only when none of
			// these applies.
			if (browser.IsImageCaptionPhrase(viewModel.SelectedItem.TextID))
			{
				MessageManager.Warning(Resources.MessageErrorSetColumnBreak);
				return;
			}

			if (browser.GetTable() != null)
			{
				MessageManager.Warning(Resources.MessageErrorSetColumnBreak);
				return;
			}

			if (browser.GetBox() != null)
			{
				MessageManager.Warning(Resources.MessageErrorSetColumnBreak);
				return;
			}

			if (browser.IsItemization)
			{
				MessageManager.Warning(Resources.MessageErrorSetColumnBreak);
				return;
			}

			browser.BreakColumn(viewModel.SelectedItem.TextID);
		}

		/// <summary>
		/// This overload stores the column choice read by OnSetColumn and saves it to
		/// UserColumnType.
		/// </summary>
		private static void OnSetItemizationStyle(ColumnEnum value)
		{
			column = value;
			Settings.Default.UserColumnType = value;
		}

		#endregion

		/// <summary>
		/// Assumes PhraseViewModel and its SelectedItem are non-null; the Can* methods check this
		/// before their commands run.
		/// </summary>
		private static string GetCurrentPhraseID()
		{
			return WindowStateManager.PhraseViewModel.SelectedItem.TextID;
		}

		/// <summary>
		/// Callers fill Prons with the source text, then enumerate; each step yields a two-element
		/// list holding a word and its hiragana reading.
		/// </summary>
		public class GetProns
		{
			/// <summary>
			/// '[' starts each entry and ',' separates word from reading; phoneticSymbol strips
			/// brackets, slash, apostrophe, pipe and '&gt;', and otherKatakana matches anything
			/// that is not half-width katakana, a voicing mark or the long-vowel mark.
			/// </summary>
			private string[] wordSeparator = new string[] { "[" };
			private string[] rubySeparator = new string[] { "," };
			private string phoneticSymbol = @"[\[\]/'|>]";
			private string otherKatakana = @"[^ｱ-ﾝﾞﾟｧ-ｫｬ-ｮｯｰ]";
			/// <summary>
			/// Each conversion helper clears and refills this one buffer, so its content is only
			/// valid until the next helper call.
			/// </summary>
			private StringBuilder convertBuilder = new StringBuilder();

			/// <summary>
			/// 読み
			/// </summary>
			protected StringBuilder prons = null;

			public StringBuilder Prons
			{
				// Created lazily, so the getter returns a builder even after Prons is set to null.
				get { return prons ?? (prons = new StringBuilder()); }
				set { prons = value; }
			}

			public IEnumerator<List<string>> GetEnumerator()
			{
				var pronList = new List<string[]>();
				// 漢字/読みを漢字とよみに入れる
				string[] am = Prons.ToString().Split(wordSeparator, StringSplitOptions.RemoveEmptyEntries);
				// Input with no entries yields nothing.
				if (am.Length <= 0)
					yield break;

				foreach (string an in am)
				{
					// Entries made only of closing punctuation, such as ",.]" or ",]", are skipped
					// entirely.
					if (an.CompareTo(",.]") != 0 && an.CompareTo(",?]") != 0 && an.CompareTo(",!]") != 0 && an.CompareTo(",]") != 0)
					{
						bool isRuby = true;
						// An entry ending in ",]" has a word but no reading, so it is yielded with
						// an empty reading.
						if (an.EndsWith(",]"))
							isRuby = false;

						string prons = Regex.Replace(an, phoneticSymbol, string.Empty); // 発音注釈
						if (!isRuby)
						{
							string[] tokens = prons.Split(rubySeparator, StringSplitOptions.RemoveEmptyEntries);
							pronList.Add(new string[2] { tokens[0], string.Empty });
							continue;
						}

						// Example: the entry "漢字,ｶﾝｼﾞ]" loses ']' to phoneticSymbol and splits
						// into ao[0] "漢字" and ao[1] "ｶﾝｼﾞ"; the steps below turn ao[1] into "かんじ".
						// The order matters because each table matches half-width kana, so the
						// hiragana conversion must come last.
						string[] ao = prons.Split(rubySeparator, StringSplitOptions.RemoveEmptyEntries);

						// 読みの最後にカタカナ以外の文字があるので削除
						ao[1] = Regex.Replace(ao[1], otherKatakana, string.Empty);

						// 読みの半濁点付きのカタカナを濁点付きのカタカナに変換する
						ao[1] = ReplaceSmallCircle(ao[1]);

						ao[1].EndsWith("ｰ");
						// 音引きをカタカナに変換する
						ao[1] = ReplaceMacron(ao[1]);

						// 読みのカタカナを変換（半角カタカナ→ひらがな）
						ao[1] = ConvertHankakuKatakanaToHiragana(ao[1]);

						// 読みの発音記号を変換する
						ao[1] = ReplacePronSymbol(ao[0], ao[1]);

						pronList.Add(ao);
					}
				}

				// word and yomi join every entry's word and reading in list order, so their
				// positions line up with pronList.
				var word = string.Join(string.Empty, Array.ConvertAll<string[], string>(pronList.ToArray(), n => n[0]));
				var yomi = string.Join(string.Empty, Array.ConvertAll<string[], string>(pronList.ToArray(), n => n[1]));
				var candidates = StyleCommands.ime.GetYomiCandidates(word);

				//候補の返却順序が不定なので、要素数, ひらがなの要素数を一致している場合だけ変換に使用する。
				bool imechange = false;
				// The first candidate whose hiragana matches yomi in length, and at every position
				// either equals it or is one of the tolerated pairs, replaces yomi.
				for (int i = 0; i < candidates.Count; i++)
				{
					string hiragana = string.Empty;
					// Only hiragana count, so kanji or katakana inside a candidate are ignored in
					// the comparison.
					foreach (Match m in Regex.Matches(candidates[i], @"\p{IsHiragana}"))
						hiragana += m;

					if (hiragana.Length == yomi.Length)
					{
						//ここで漢字側に発音記号をつけないようにすると、
						//漢字ひらがな変換だったとしても音声が発声されてしまう。
						bool isok = true;
						for (int j = 0; j < hiragana.Length; j++)
						{
							if (hiragana[j] != yomi[j])
							{
								// Tolerated candidate/reading pairs are お/う, う/お, え/い, ぢ/じ, を/お
								// and は/わ; for example ReplaceMacron turns "ｴｰ" into "ｴｲ", which
								// still matches a candidate spelled with え.
								if (!(hiragana[j] == 'お' && yomi[j] == 'う') &&
									!(hiragana[j] == 'う' && yomi[j] == 'お') &&
									!(hiragana[j] == 'え' && yomi[j] == 'い') &&
									!(hiragana[j] == 'ぢ' && yomi[j] == 'じ') &&
									!(hiragana[j] == 'を' && yomi[j] == 'お') &&
									!(hiragana[j] == 'は' && yomi[j] == 'わ'))
								{
									isok = false;
									break;
								}
							}
						}
						if (isok)
						{
							yomi = hiragana;
							imechange = true;
							break;
						}
					}
				}

				for (int i = 0, index = 0; i < pronList.Count; i++)
				{
					if (imechange)
					{
						// The accepted reading is cut back into per-entry pieces using each
						// entry's old reading length; since the totals are equal, the pieces fit.
						// For example, readings "か" and "んじ" take yomi[0..1] and yomi[1..3].
						pronList[i][1] = yomi.Substring(index, pronList[i][1].Length);
						index += pronList[i][1].Length;
					}

					yield return pronList[i].ToList();
				}
			}

			/// <summary>
			/// カナの半濁点付きの文字（二字）を濁点付き文字に置換
			/// </summary>
			/// <param name="source"></param>
			/// <returns></returns>
			protected string ReplaceSmallCircle(string source)
			{
				// Null or empty input returns an empty string.
				if (string.IsNullOrEmpty(source))
					return string.Empty;

				convertBuilder.Clear();
				convertBuilder.Append(source);
				// Only the half-width K-row kana followed by the semi-voiced mark are changed to
				// the voiced mark; all other text passes through unchanged.
				convertBuilder.Replace("ｶﾟ", "ｶﾞ").Replace("ｷﾟ", "ｷﾞ").Replace("ｸﾟ", "ｸﾞ").Replace("ｹﾟ", "ｹﾞ").Replace("ｺﾟ", "ｺﾞ");
				return convertBuilder.ToString();
			}

			/// <summary>
			/// "ー"を通常カナに変換する。
			/// "ー"は str + "ー" の形でしか入力されない前提。
			/// </summary>
			/// <param name="source"></param>
			/// <returns></returns>
			protected string ReplaceMacron(string source)
			{
				if (string.IsNullOrEmpty(source))
					return string.Empty;

				convertBuilder.Clear();
				convertBuilder.Append(source);
				// Pairs of a specific kana and the long-vowel mark are replaced first, and the
				// final rule turns any remaining mark into ｳ; for example, "ｹｰｷ" becomes "ｹｲｷ" and
				// "ﾕｰ" becomes "ﾕｳ".
				convertBuilder.Replace("ｱｰ", "ｱｱ").Replace("ｲｰ", "ｲｲ").Replace("ｳｰ", "ｳｳ").Replace("ｴｰ", "ｴｲ").Replace("ｵｰ", "ｵｵ");
				convertBuilder.Replace("ｶｰ", "ｶｱ").Replace("ｻｰ", "ｻｱ").Replace("ﾀｰ", "ﾀｱ").Replace("ﾅｰ", "ﾅｱ").Replace("ﾊｰ", "ﾊｱ").Replace("ﾏｰ", "ﾏｱ").Replace("ﾔｰ", "ﾔｱ").Replace("ﾗｰ", "ﾗｱ").Replace("ﾜｰ", "ﾜｱ");
				// Voiced forms need their own rules because the voicing mark sits between the kana
				// and the long-vowel mark, so the plain-kana rules above do not match them.
				convertBuilder.Replace("ｶﾞｰ", "ｶﾞｱ").Replace("ｻﾞｰ", "ｻﾞｱ").Replace("ﾀﾞｰ", "ﾀﾞｱ").Replace("ﾊﾞｰ", "ﾊﾞｱ").Replace("ﾊﾟｰ", "ﾊﾟｱ");
				convertBuilder.Replace("ｷｰ", "ｷｲ").Replace("ｼｰ", "ｼｲ").Replace("ﾁｰ", "ﾁｲ").Replace("ﾆｰ", "ﾆｲ").Replace("ﾋｰ", "ﾋｲ").Replace("ﾐｰ", "ﾐｲ").Replace("ﾘｰ", "ﾘｲ");
				convertBuilder.Replace("ｷﾞｰ", "ｷﾞｲ").Replace("ｼﾞｰ", "ｼﾞｲ").Replace("ﾋﾞｰ", "ﾋﾞｲ").Replace("ﾋﾟｰ", "ﾋﾟｲ");
				convertBuilder.Replace("ｹｰ", "ｹｲ").Replace("ｾｰ", "ｾｲ").Replace("ﾃｰ", "ﾃｲ").Replace("ﾈｰ", "ﾈｲ").Replace("ﾍｰ", "ﾍｲ").Replace("ﾒｰ", "ﾒｲ").Replace("ﾚｰ", "ﾚｲ");
				convertBuilder.Replace("ｹﾞｰ", "ｹﾞｲ").Replace("ｾﾞｰ", "ｾﾞｲ").Replace("ﾃﾞｰ", "ﾃﾞｲ").Replace("ﾍﾞｰ", "ﾍﾞｲ").Replace("ﾍﾟｰ", "ﾍﾟｲ");
				convertBuilder.Replace("ｺｰ", "ｺｳ").Replace("ｿｰ", "ｿｳ").Replace("ﾄｰ", "ﾄｳ").Replace("ﾉｰ", "ﾉｳ").Replace("ﾎｰ", "ﾎｳ").Replace("ﾓｰ", "ﾓｳ").Replace("ﾛｰ", "ﾛｳ");
				convertBuilder.Replace("ｺﾞｰ", "ｺﾞｳ").Replace("ｿﾞｰ", "ｿﾞｳ").Replace("ﾄﾞｰ", "ﾄﾞｳ").Replace("ﾎﾞｰ", "ﾎﾞｳ").Replace("ﾎﾟｰ", "ﾎﾟｳ");
				convertBuilder.Replace("ｰ", "ｳ");
				return convertBuilder.ToString();
			}

			/// <summary>
			/// 半角数字を全角に変換する
			/// </summary>
			/// <param name="source"></param>
			/// <returns></returns>
			protected string ReplaceHankakuNumToZenkaku(string source)
			{
				if (string.IsNullOrEmpty(source))
					return string.Empty;

				convertBuilder.Clear();
				convertBuilder.Append(source);
				// Maps each ASCII digit to its full-width form and leaves other characters
				// unchanged.
				convertBuilder.Replace("0", "０").Replace("1", "１").Replace("2", "２").Replace("3", "３").Replace("4", "４").Replace("5", "５").Replace("6", "６").Replace("7", "７").Replace("8", "８").Replace("9", "９");
				return convertBuilder.ToString();
			}

			/// <summary>
			/// ふりがなに変換するための発音記号を変換する（現在は読みをそのまま返す）
			/// </summary>
			/// <param name="source"></param>
			/// <returns></returns>
			protected string ReplacePronSymbol(string source, string pron)
			{
				// Returns the reading unchanged, or an empty string when the word is null or
				// empty.
				if (string.IsNullOrEmpty(source))
					return string.Empty;

				convertBuilder.Clear();
				convertBuilder.Append(pron);
				return convertBuilder.ToString();
			}

			protected string ConvertHankakuKatakanaToHiragana(string source)
			{
				if (string.IsNullOrEmpty(source))
					return string.Empty;

				// First widens half-width katakana to full width, then converts katakana to
				// hiragana; for example, "ｶﾝｼﾞ" becomes "カンジ" and then "かんじ".
				var lcid = new CultureInfo("ja-JP", true).LCID;
				return Strings.StrConv(Strings.StrConv(source, VbStrConv.Wide, lcid), VbStrConv.Hiragana, lcid);
			}
		}

		/// <summary>
		/// A serializable property bag that describes an image with its caption and caption side,
		/// margins and unit, float, source, size and unit, and alt text.
		/// </summary>
		[Serializable()]
		public class ClipImage
		{
			#region Property
			public string Caption { get; set; }
			public string CaptionID { get; set; }
			public CaptionSideEnum CaptionSide { get; set; }
			public double Margin { get; set; }
			public double MarginTop { get; set; }
			public double MarginBottom { get; set; }
			public double MarginRight { get; set; }
			public double MarginLeft { get; set; }
			public string MarginUnit { get; set; }
			public FloatEnum Float { get; set; }
			public string Src { get; set; }
			public int Height { get; set; }
			public int Width { get; set; }
			public string SizeUnit { get; set; }
			public string AltText { get; set; }
			public string AltID { get; set; }
			#endregion
		}
		#region ElementAlignStyleCommand
		/// <summary>
		/// Passes the operation's ChangeValue to the browser's Undo; the 'as' cast gives null when
		/// the value is of another type.
		/// </summary>
		private static void WebBrowser_UndoHtmlChangedEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<OperationItemHtml> e)
		{
			WindowStateManager.SentenceEditViewModel.BrowserControl.Undo(e.Value.ChangeValue as ChangeValue);
		}

		private static void WebBrowser_RedoHtmlChangedEvent(object sender, Velvevio.Utility.Event.SimpleEventArgs<OperationItemHtml> e)
		{
			WindowStateManager.SentenceEditViewModel.BrowserControl.Redo(e.Value.ChangeValue as ChangeValue);
		}


		/// <summary>
		/// Packs the before and after text under the "before" and "after" keys for SaveEditInfo;
		/// SavePhraseEdit also adds the phrase "id".
		/// </summary>
		private static void SaveTextEdit(string type, string beforeText, string afterText)
		{
			var properties = new Dictionary<string, object>();
			properties["before"] = beforeText;
			properties["after"] = afterText;
			SaveEditInfo(type, properties);
		}

		private static void SavePhraseEdit(string type, string id, string beforeText, string afterText)
		{
			var properties = new Dictionary<string, object>();
			properties["id"] = id;
			properties["before"] = beforeText;
			properties["after"] = afterText;
			SaveEditInfo(type, properties);
		}

		/// <summary>
		/// Copies each dictionary entry into an OperationItemText with SetData, then pushes the
		/// item onto the shared undo stack.
		/// </summary>
		private static void SaveEditInfo(string type, Dictionary<string, object> dict)
		{
			var item = new OperationItemText();
			item.OperationType = type;
			foreach (var key in dict.Keys)
			{
				item.SetData(key, dict[key]);
			}
			DaisyAuthoringSingleton.Instance.AddUndoStack(item);
		}

		/// <summary>
		/// Works the same way as SaveEditInfo but records a file operation.
		/// </summary>
		private static void SaveFileChange(string type, Dictionary<string, object> dict)
		{
			var item = new OperationItemFile();
			item.OperationType = type;
			foreach (var key in dict.Keys)
			{
				item.SetData(key, dict[key]);
			}
			DaisyAuthoringSingleton.Instance.AddUndoStack(item);
		}		

		/// <summary>
		/// Makes a new backup file name in the image folder of the selected project's workspace,
		/// records it with the image path and returns it; this code only records the paths and
		/// copies no file.
		/// </summary>
		private static string SaveImageChangeForUndo(string type, string imagePath)
		{
			var newImagePath = CommonFunctions.GetNewBackupFileName(CommonFunctions.GetImagePath((WindowStateManager.ProjectViewModel.SelectedItem.Workspace)));
			return SaveImageChangeForUndo(type, imagePath, newImagePath);
		}

		private static string SaveImageChangeForUndo(string type, string imagePath, string backupImagePath)
		{
			var properties = new Dictionary<string, object>();
			properties["imagePath"] = imagePath;
			properties["backupImagePath"] = backupImagePath;
			SaveFileChange(type, properties);
			return backupImagePath;
		}
		#endregion
	}
}
