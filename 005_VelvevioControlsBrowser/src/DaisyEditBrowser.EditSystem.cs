/*
 * Editing layer of the browser control. Load, key, text and IME handlers take the write lock on
 * slimLock and pass editable input to the text edit manager. When the document is ready, the
 * body's contentEditable is set from isContentEditable. The phrase box, text, pronunciation and
 * table managers are then refreshed in that order before the completed notification. Caption edits
 * and phrase deletions reported from JavaScript are held as pending event args until the matching
 * Send method raises and clears them.
 */
using Awesomium.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;

namespace Velvevio.Controls.Browser
{
	public partial class DaisyEditBrowser : DaisyViewBrowser
	{
		#region 編集システム

		/// <summary>focus・anchorのいずれかが見出しの範囲にあるか</summary>
		/// <remarks>TextEditManager・TableEditManagerにより変更される範囲かを判定する。</remarks>
		/// <returns>focus・anchorのいずれかが見出しの範囲にあるとtrue</returns>
		public bool CheckHeadingInRange() {
			// A phrase is the nearest ancestor span with a non-empty id of the selection's anchor
			// or focus node. It counts as a heading if any ancestor element's tag is h1 to h6,
			// upper or lower case. The anchor is tested before the focus.
			dynamic function = (JSObject)ExecuteJavascriptWithResult(@"new Function('var anchor = getAnchorPhrase();if(anchor != null && isHeadingPhrase(anchor) == true){return true;}var focus = getFocusPhrase();if(focus != null && isHeadingPhrase(focus) == true){return true;}return false;function isHeadingPhrase(node){if(node == null){node = getCurrentPhrase();if(node == null){return false;}}do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.match(/^(h|H)[1-6]$/) != null){return true;}}node = node.parentNode;} while(node != null);return false;}function getAnchorPhrase(){var selection = window.getSelection();if(selection != null && selection.anchorNode != null){var node = selection.anchorNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \""span\"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}function getFocusPhrase(){var selection = window.getSelection();if(selection != null && selection.focusNode != null){var node = selection.focusNode;do{if(node.nodeType == Node.ELEMENT_NODE){if(node.tagName.toLowerCase() == \""span\"" && node.id != null && 0 < node.id.length){return node;}}node = node.parentNode;} while(node != null);}return null;}')");
			// The script function is called once and its wrapper is disposed. A null function or
			// any result other than true gives false.
			using((IDisposable)function) {
				if(function != null && function() == true) {
					return true;
				}
			}
			return false;
		}

		protected void UpdateDesignMode() {
			// Before a document and body exist, nothing is set, so the flag only takes effect once
			// this runs after load.
			if(document != null && document.body != null) {
				if(isContentEditable) {
					document.body.contentEditable = "true";
				} else {
					document.body.contentEditable = "false";
				}
			}
		}

		protected override void OnDocumentReady(UrlEventArgs e) {

			// The key, text and IME handlers here take the same write lock, so they cannot
			// interleave with this refresh.
			this.slimLock.EnterWriteLock();
			try {
				base.OnDocumentReady(e);
				this.UpdateDesignMode();

				this.phraseBoxManager.Update(false);
				this.textEditManager.Update(false);
				((PronEditManager)this.pronManager).InitPron();
				// Pronunciation data is initialised just before via InitPron, which relies on the
				// manager being the PronEditManager that PromManagerFactory returns.
				this.pronManager.Update(false);
				this.tableManager.Update(false);
				this.OnDocumentCompleted(typeof(DaisyEditBrowser).FullName, e);
			} catch(InvalidOperationException) {
				// An InvalidOperationException from any step ends the refresh quietly. Later
				// managers are not updated and OnDocumentCompleted is not raised, but the lock is
				// still released.
				return;// ここで処理終了
			} finally {
				this.slimLock.ExitWriteLock();
			}
		}

		protected override void OnPreviewTextInput(TextCompositionEventArgs e) {
			this.slimLock.EnterWriteLock();
			try {
				base.OnPreviewTextInput(e);
				// Text reaches the edit manager only when editing is enabled and the document has
				// finished loading.
				if(this.isContentEditable && this.IsDocumentCompleated) {
					this.textEditManager.TextInput(this, e);
				}
			} finally {
				this.slimLock.ExitWriteLock();
			}
		}

		protected override void OnStartImeInput() {
			this.slimLock.EnterWriteLock();
			try {
				// Reset first, so a caret outside any phrase leaves an empty baseline.
				this.beforeImeInput = string.Empty;
				string id = GetCurrentPhraseID();
				if(!string.IsNullOrEmpty(id)) {
					// This pre-composition text of the current phrase is later handed to
					// CheckImeInputText by OnPreviewImeInput.
					this.beforeImeInput = GetInnerText(id);
				}
			} finally {
				this.slimLock.ExitWriteLock();
			}
		}

		protected override void OnPreviewImeInput() {
			this.slimLock.EnterWriteLock();
			try {
				this.textEditManager.CheckImeInputText(this.beforeImeInput);
			} finally {
				this.slimLock.ExitWriteLock();
			}
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e) {
			this.slimLock.EnterWriteLock();
			try {
				base.OnPreviewKeyDown(e);
				// Any Control chord returns after base handling, leaving shortcuts outside the
				// edit logic.
				if((Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) != 0) {
					return;
				}

				if(this.isContentEditable && this.IsDocumentCompleated) {
					if(e.Key == Key.Space) {
						// Only a bare Space is inserted through the text edit manager and marked
						// handled. With Alt or Shift it is neither inserted nor handled here.
						if((Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Alt | System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)) == 0) {
							this.textEditManager.TextInput(" ", false);
							e.Handled = true;
						}
					} else if(e.Key == Key.Escape) {
						e.Handled = true;
					} else if(e.Key == Key.Next || e.Key == Key.Prior) {
						// Page Down (Next) scrolls with true, Page Up (Prior) with false, and the
						// browser's own paging is suppressed.
						scrollManager.Scroll(e.Key == Key.Next);
						e.Handled = true;
					} else {
						this.textEditManager.KeyDown(this, e);
					}
				}
			} finally {
				this.slimLock.ExitWriteLock();
			}
		}

		protected override void OnPreviewKeyUp(KeyEventArgs e) {
			base.OnPreviewKeyUp(e);
			// The Apps key is swallowed on release. Every other key release raises a cursor change
			// with null args.
			if(e.Key == Key.Apps) {
				e.Handled = true;
			} else {
				OnCursorChanged((CursorChangedEventArgs)null);
			}
		}

		protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonUp(e);
		}

		protected override void OnPreviewMouseRightButtonUp(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseRightButtonUp(e);
		}

		/// <summary>
		/// These factories supply the edit variants of the ruby, image, font and pronunciation
		/// managers.
		/// </summary>
		protected override IVisibleManager RubyManagerFactory() {
			return new RubyEditManager(this);
		}

		protected override IVisibleManager ImageManagerFactory() {
			return new ImageEditManager(this);
		}

		protected override FontViewManager FontManagerFactory () {
			return new FontEditManager (this);
		}

		protected override IVisibleManager PromManagerFactory() {
			return new PronEditManager(this);
		}

		protected override void OnEditCaption(object sender, JavascriptMethodEventArgs e) {
			// One CaptionChanged item is built from the first two arguments. It is recorded only
			// when CaptionChanged has subscribers and waits for SendEditCaption.
			if(e.Arguments.Length != 0 && this.CaptionChanged != null) {
				this.editCaptionArgs = new SentenceChangedEventArgs();
				var item = new SentenceChangedEventArgs.ChangedItem(SentenceChangedEventArgs.ChangedTypes.CaptionChanged, (string)e.Arguments[0], null, (string)e.Arguments[1]);
				editCaptionArgs.ChangedPhraseList.Add(item);
			}
		}

		protected override void OnDeletePhrase(object sender, JavascriptMethodEventArgs e) {
			if(e.Arguments.Length != 0 && this.SentenceChanged != null) {
				// The first argument is the array of deleted phrase ids, each becoming a
				// DeleteSentence item. An optional second argument is the phrase to select, and a
				// third is its index, with -1 when only the id is given.
				JSValue[] ids = (JSValue[])e.Arguments[0];
				deletePhraseArgs = new SentenceChangedEventArgs();
				if(1 < e.Arguments.Length) {// 頭の文章
					deletePhraseArgs.SelectPhraseID = (string)e.Arguments[1];
					if(2 < e.Arguments.Length) {
						deletePhraseArgs.SelectPhraseIndex = (int)e.Arguments[2];
					} else {
						deletePhraseArgs.SelectPhraseIndex = -1;
					}
				}
				for(int i = 0; i < ids.Length; i++) {
					deletePhraseArgs.AddItem(SentenceChangedEventArgs.ChangedTypes.DeleteSentence, (string)ids[i], null);
				}
			}
		}

		protected override void SendEditCaption(){
			if(editCaptionArgs != null && this.CaptionChanged != null) {
				this.CaptionChanged(this, editCaptionArgs);
			}
			// Cleared whether or not it was raised, so one recorded edit is sent at most once.
			editCaptionArgs = null;
		}

		protected override void SendDeletePhrase(){
			if(deletePhraseArgs != null && this.SentenceChanged != null) {
				this.SentenceChanged(this, deletePhraseArgs);
			}
			deletePhraseArgs = null;
		}

		/// <summary>
		/// With MaxTextID 10 and count 3, ids are formatted from 11, 12 and 13, and MaxTextID
		/// becomes 13. A count of 0 returns an empty array and leaves it unchanged.
		/// </summary>
		protected string[] GetNewTextIDs(int count){
			var list = new List<string>();
			long maxId = MaxTextID;
			for(int i = 0; i < count; i++) {
				list.Add(string.Format(textFormat, maxId + i + 1));
			}
			this.MaxTextID = maxId + count;
			return list.ToArray();
		}

		/// <summary>
		/// デコレーション操作が完了した際に処理
		/// </summary>
		protected void DecorationEditManager_CompleteDecorate(object sender, SimpleEventArgs<List<DecorationCharacter>> e) {

			//ふりがなに対してx.x倍表示をkeepかreset以外しようとした場合
			//falseつまりニュートラルにする
			string rt = NameAttribute.GetName(RubyEnum.rt);
			string ruby = NameAttribute.GetName(RubyEnum.ruby);
			// For every character carrying an rt decoration, all decorations other than ruby and
			// rt are removed.
			foreach(DecorationCharacter dc in e.Value) {
				if(dc.Exist(rt, String.Empty, String.Empty)) {
					// A copy is taken because DeleteDecoration changes the collection being
					// indexed.
					var copyDecorations = new List<ViewBrowser.Decoration>();
					for(int i = 0; i < dc.DecorationCount; i++) {
						copyDecorations.Add(dc.GetDecorationAt(i));
					}
					foreach(ViewBrowser.Decoration d in copyDecorations) {
						if(!d.Name.Equals(ruby) && !d.Name.Equals(rt)) {
							dc.DeleteDecoration(d.Name, d.Clazz, d.Style);
						}
					}
				}
			}
		}
		#endregion

		#region (private) 段落タグの削除　クリップボードにコピー時使用.
		private string DeleteParagraphTag(string text) {
			//開始タグと終了タグのみ削除する
			Regex regex = new Regex("<p>|<p [^<]*>");
			text = regex.Replace(text, string.Empty);
			text = text.Replace("</p>", string.Empty);
			return text;
		}
		#endregion

		#region (private) 文章を抽出
		private string GetPhraseValue(string text) {
			// The dummy root lets a fragment with several top-level elements parse as one XML
			// element. Only spans whose first attribute is id are kept.
			text = "<dummy>" + text + "</dummy>";
			IEnumerable<XElement> spans = XElement.Parse(text, LoadOptions.PreserveWhitespace)
				.Descendants().
				Where(el => el.Name.LocalName.ToString().ToLower().Equals("span") && el.FirstAttribute != null && el.FirstAttribute.Name.ToString().ToLower().Equals("id"));

			Regex regex = new Regex("^<span [^<]*>");
			string value = string.Empty;
			string span = string.Empty;
			foreach(XElement el in spans) {
				// The opening tag and everything from the last closing span are cut, so inner
				// markup stays in the concatenated value.
				span = regex.Replace(el.ToString(), string.Empty);
				span = span.Substring(0, span.LastIndexOf("</span>"));
				value += span;
			}
			// Line breaks and the spaces after them are dropped, e.g. "a\r\n  b" becomes "ab".
			value = Regex.Replace(value, @"\r*\n[ ]*", string.Empty);
			return value;
		}
		#endregion
	}
}
