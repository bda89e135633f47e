/*
 * Replays recorded editing operations in either direction: each public handler reads the
 * operation's "type" entry and passes the item to a worker with isUndo set to true for undo or
 * false for redo. Text operations write a stored HTML snapshot into the sentence-edit browser.
 * File operations rename files between working paths and backup paths recorded on the item, or
 * swap two files through a temporary ".bak" name. Section-level operations first save pending text
 * and call DummySelect, then rename the section text files, then reload the section list through
 * SectionCommands. All workers read shared UI state from WindowStateManager, not from the sender.
 */
using System;
using Velvevio.Utility;
using Velvevio.Controls.Browser;
using Velvevio.Utility.Event;
using Velvevio.Utility.Content.Operation;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.Xml.XPath;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;

namespace Velvevio.Renlevan.Authoring.Utility
{
	/// <summary>
	/// The undo and redo handlers are mirror pairs that share every worker. Only the isUndo flag
	/// decides which stored key is the source and which is the destination.
	/// </summary>
	public class HtmlUndoRedo
	{
		#region Undo/Redoイベントから呼ばれる

		/// <summary>
		/// Nothing happens when the item is null, when "type" is missing or not a string, or when
		/// the type has no case below.
		/// </summary>
		public void UndoTextChanged(object sender, Velvevio.Utility.Event.SimpleEventArgs<OperationItemText> e)
		{
			if (e.Value == null) return;

			var type = e.Value.GetData("type") as string;
			if (string.IsNullOrEmpty(type)) return;

			switch (type)
			{
				// Undo passes true, so each worker reads the snapshot or path taken before the
				// edit.
				case "phraseChanged": PhraseChanged(e.Value, true); break;
				case "phraseCombine": CombinePhrase(e.Value, true); break;
				case "tableChanged": ChangeText(e.Value, true); break;
				case "rangeRubyRemoved": ChangeText(e.Value, true); break;
                case "phraseRemove": ChangeText(e.Value, true); break;
                case "phraseCreate": ChangeText(e.Value, true); break;
                case "styleChanged": ChangeTextByID(e.Value, true); break;
                case "rubyEdit": ChangeTextByID(e.Value, true); break;
                case "rubyMode": ChangeTextByIDs(e.Value, true); break;
                case "sentenceEditDelete": SentenceEditDelete(e.Value, true); break;
                case "clearImageAlign": SentenceEditDelete(e.Value, true); break;default: break;
			}
		}


        /// <summary>
        /// Same dispatch table as UndoTextChanged, with isUndo false so that workers read the
        /// post-edit side of each stored pair.
        /// </summary>
        public void RedoTextChanged(object sender, Velvevio.Utility.Event.SimpleEventArgs<OperationItemText> e)
        {
			if (e.Value == null) return;

			var type = e.Value.GetData("type") as string;
			if (string.IsNullOrEmpty(type)) return;

			switch (type)
			{
                case "phraseChanged": PhraseChanged(e.Value, false); break;
                case "phraseCombine": CombinePhrase(e.Value, false); break;
                case "tableChanged": ChangeText(e.Value, false); break;
                case "rangeRubyRemoved": ChangeText(e.Value, false); break;
                case "phraseRemove": ChangeText(e.Value, false); break;
                case "phraseCreate": ChangeText(e.Value, false); break;
                case "styleChanged": ChangeTextByID(e.Value, false); break;
                case "rubyEdit": ChangeTextByID(e.Value, false); break;
                case "rubyMode": ChangeTextByIDs(e.Value, false); break;
                    case "sentenceEditDelete": SentenceEditDelete(e.Value, false); break;
                    case "clearImageAlign": SentenceEditDelete(e.Value, false); break;default: break;
			}
		}

       

        /// <summary>
        /// Type strings are matched case-sensitively, and the section types use a capitalised
        /// spelling ("RemoveSection") that differs from the image types ("imageInserted").
        /// </summary>
        public void UndoFileChanged(object sender, Velvevio.Utility.Event.SimpleEventArgs<OperationItemFile> e)
		{
			if (e.Value == null) return;

			var type = e.Value.GetData("type") as string;
			if (string.IsNullOrEmpty(type)) return;

			switch (type)
			{
				case "imageInserted": InsertImage(e.Value, true); break;
				case "imagesInserted": InsertImages(e.Value, true); break;
				case "imageRemoved": RemoveImage(e.Value, true); break;
				case "imageUpdate": UpdateImage(e.Value, true); break;
				// Removing a table, a table row or a table column all share RemoveImages, because
				// each case stores parallel lists of image and backup paths.
				case "tableRemoved": RemoveImages(e.Value, true); break;  // TableRemoved
				case "tableRemovedRow": RemoveImages(e.Value, true); break;  // tableRemovedRow
				case "tableRemovedCol": RemoveImages(e.Value, true); break;  // TableRemovedCol
				case "RemoveSection": RemoveSection(e.Value, true); break;
				case "InsertSection": InsertSection(e.Value, true); break;
				case "SeparateSection": SeparateSection(e.Value, true); break;
				case "JoinSection": JoinSection(e.Value, true); break;
				case "allRubySet": ChangeAllDoc(e.Value, true); break; // 一括登録
				default: break;
			}
		}

        /// <summary>
        /// Mirror of UndoFileChanged with isUndo false.
        /// </summary>
        public void RedoFileChanged(object sender, Velvevio.Utility.Event.SimpleEventArgs<OperationItemFile> e)
		{
			if (e.Value == null) return;

			var type = e.Value.GetData("type") as string;
			if (string.IsNullOrEmpty(type)) return;

			switch (type)
			{
				case "imageInserted": InsertImage(e.Value, false); break;
				case "imagesInserted": InsertImages(e.Value, false); break;
				case "imageRemoved": RemoveImage(e.Value, false); break;
				case "imageUpdate": UpdateImage(e.Value, false); break;
				case "tableRemoved": RemoveImages(e.Value, false); break;  // TableRemoved
				case "tableRemovedRow": RemoveImages(e.Value, false); break;  // tableRemovedRow
				case "tableRemovedCol": RemoveImages(e.Value, false); break;  // TableRemovedCol
				case "RemoveSection": RemoveSection(e.Value, false); break;
				case "InsertSection": InsertSection(e.Value, false); break;
				case "SeparateSection": SeparateSection(e.Value, false); break;
				case "JoinSection": JoinSection(e.Value, false); break;
				case "allRubySet": ChangeAllDoc(e.Value, false); break; // 一括登録
				default: break;
			}
		}
       

        /// <summary>
        /// Deletes the single file named in the event, if it exists.
        /// </summary>
        public void RemoveImage(object sender, Velvevio.Utility.Event.SimpleEventArgs<string> e)
        {
            RemoveFile(e.Value);
        }

        /// <summary>
        /// A null list is ignored, and paths that do not exist are skipped by RemoveFile.
        /// </summary>
        public void RemoveBackupFiles(object sender, Velvevio.Utility.Event.SimpleEventArgs<List<string>> e)
        {
            if (e.Value == null) return;

            foreach (var src in e.Value)
            {
                RemoveFile(src);
            }
        }

        /// <summary>
        /// Undo moves the inserted image from "imagePath" to "backupImagePath", and redo moves it
        /// back. No move happens if either path is null or empty.
        /// </summary>
        protected void InsertImage(OperationItemFile info, bool isUndo)
        {
            string imageSrc = (string)info.GetData((isUndo) ? "imagePath" : "backupImagePath");
            string imageDest = (string)info.GetData((isUndo) ? "backupImagePath" : "imagePath");
            // File.Move throws if the source is missing or the destination already exists, so the
            // two paths must be in the opposite states for each call.
            if (!string.IsNullOrEmpty(imageDest) && !string.IsNullOrEmpty(imageSrc))
                File.Move(imageSrc, imageDest);
        }

        /// <summary>
        /// Undo moves each existing inserted image into its backup path, and redo moves the backups
        /// back. This is the reverse direction of RemoveImages.
        /// </summary>
        protected void InsertImages(OperationItemFile infos, bool isUndo)
        {
			//仮想DaisyXMLを操作してるだけなので
			//ファイルを階層ごとに戻す必要は無い

			//##画像が複数の場合
			var srcImages = infos.GetData("imagePaths") as List<string>;
			var destImages = infos.GetData("backupImagePaths") as List<string>;
			if (isUndo)
			{
				RestoreImages(srcImages, destImages);
			}
			else
			{
				RestoreImages(destImages, srcImages);
			}
		}

		/// <summary>
		/// The inverse of InsertImage: undo moves the backup at "backupImagePath" back to
		/// "imagePath", and redo moves it out again.
		/// </summary>
		protected void RemoveImage(OperationItemFile info, bool isUndo)
        {
            string imageSrc = (string)info.GetData((isUndo) ? "backupImagePath" : "imagePath");
            string imageDest = (string)info.GetData((isUndo) ? "imagePath" : "backupImagePath");
            if (!string.IsNullOrEmpty(imageSrc) && !string.IsNullOrEmpty(imageDest))
                File.Move(imageSrc, imageDest);
        }

        /// <summary>
        /// Undo and redo perform the same swap of the two files, so running either one toggles
        /// which content sits at which path.
        /// </summary>
        protected void UpdateImage(OperationItemFile info, bool isUndo)
        {
            string imageSrc = (string)info.GetData((isUndo) ? "imagePath" : "backupImagePath");
            string imageDest = (string)info.GetData((isUndo) ? "backupImagePath" : "imagePath");
            if (!string.IsNullOrEmpty(imageSrc) && !string.IsNullOrEmpty(imageDest))
            {
                // Example: with imageSrc "a.png" and imageDest "b.png", the three moves are a.png
                // to a.png.bak, b.png to a.png, then a.png.bak to b.png. A file already named
                // a.png.bak would make the first move throw.
                string bacupPath = imageSrc + ".bak";
                File.Move(imageSrc, bacupPath);
                File.Move(imageDest, imageSrc);
                File.Move(bacupPath, imageDest);
            }
        }

        /// <summary>
        /// Undo moves the backups back to the image paths, and redo moves the images into the
        /// backups again.
        /// </summary>
        protected void RemoveImages(OperationItemFile infos, bool isUndo)
        {
			//仮想DaisyXMLを操作してるだけなので
			//ファイルを階層ごとに戻す必要は無い
			var srcImages = infos.GetData("imagePaths") as List<string>;
			var destImages = infos.GetData("backupImagePaths") as List<string>;
			if (isUndo)
			{
				RestoreImages(destImages, srcImages);
			}
			else
			{
				RestoreImages(srcImages, destImages);
			}
		}

        /// <summary>
        /// Undo takes the "before" snapshot and redo takes "after". The body HTML is replaced only
        /// when the stored "id" equals the empty string.
        /// </summary>
        protected void PhraseChanged(OperationItemText info, bool isUndo)
        {
            var browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;
            if (browserControl == null) return;

            var beforeText = (string)info.GetData((isUndo) ? "before" : "after");
            var afterText = (string)info.GetData((isUndo) ? "after" : "before");

            var id = (string)info.GetData("id");
            if ((id == string.Empty))
            {
                // フレーズのHTML再編成
                browserControl.SetBodyInnerHtml(beforeText);
            }
        }

        /// <summary>
        /// Only redo acts here: it joins the phrases stored under "phrases" again. Undo leaves the
        /// browser unchanged.
        /// </summary>
        protected void CombinePhrase(OperationItemText info, bool isUndo)
        {
            var browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;
            if (browserControl == null) return;

            var beforeCombine = (string[])info.GetData("phrases");
            if (!isUndo)
            {
                browserControl.JoinPhrase(beforeCombine);
            }
        }

		// 階層再編成 結合
		protected void JoinSection(OperationItemFile item, bool isUndo)
		{
			// Returns before saving or renaming anything when no browser is present.
			var browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
			if (browser == null) return;

			// 変更を保存
			TextEditCommands.SaveCommand.Execute(string.Empty);
			// The current text is saved and the selection is moved away before any section file is
			// renamed, so the editor no longer holds a file that is about to move.
			WindowStateManager.SectionViewModel.DummySelect();

			var sectionIDs = (string[])item.GetData("sectionIDs");
			var textPaths = (List<string>)item.GetData("sectionTextPaths");
			var backupPaths = (List<string>)item.GetData("sectionTextBackPaths");

			//Undo
			if (isUndo)
			{
				//dtbファイル　ファイル名を-1,-2から、0,1に戻す
				for (int i = textPaths.Count() - 1; i >= 0; i--)
				{
					// Undo walks the indices in reverse of the order used by redo, moving each
					// backup back to its text path.
					File.Move(backupPaths[i], textPaths[i]);
				}
				// After undo the last recorded section is selected. Redo below selects the first
				// one and also reloads the page skip data.
				SectionCommands.LoadItemsCommand.Execute(sectionIDs.Last());
			}
			//Redo
			else
			{
				//dmtbファイル　ファイル名を0,1から、-1,-2に変更
				for (int i = 0; i < textPaths.Count(); i++)
				{
					File.Move(textPaths[i], backupPaths[i]);
				}
				SectionCommands.LoadItemsCommand.Execute(sectionIDs.First());

				//セクション再編成したページはスキップを再取得する
				PageSkippableCommands.LoadItemsCommand.Execute(null);
			}
		}

		// 階層再編成 分割
		protected void SeparateSection(OperationItemFile item, bool isUndo)
		{
			// Mirror of JoinSection. Here redo selects the last section, and undo selects the
			// first section and reloads the skip data.
			var browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
			if (browser == null) return;

			// 変更を保存
			TextEditCommands.SaveCommand.Execute(string.Empty);
			WindowStateManager.SectionViewModel.DummySelect();

			var sectionIDs = (string[])item.GetData("sectionIDs");
			var textPaths = (List<string>)item.GetData("sectionTextPaths");
			var backupPaths = (List<string>)item.GetData("sectionTextBackPaths");

			//Redo
			if (!isUndo)
			{
				//dmtbファイル　ファイル名を0,1から、-1,-2に変更
				for (int i = 0; i < textPaths.Count(); i++)
				{
					File.Move(textPaths[i], backupPaths[i]);
				}
				SectionCommands.LoadItemsCommand.Execute(sectionIDs.Last());
			}
			//Undo
			else
			{
				//dtbファイル　ファイル名を-1,-2から、0,1に戻す
				for (int i = textPaths.Count() - 1; i >= 0; i--)
				{
					File.Move(backupPaths[i], textPaths[i]);
				}
				SectionCommands.LoadItemsCommand.Execute(sectionIDs.First());
				//セクション再編成したページはスキップを再取得する
				PageSkippableCommands.LoadItemsCommand.Execute(null);
			}
		}

		// 階層再編成（画像削除）
		protected void RemoveSection(OperationItemFile infos, bool isUndo)
		{
			// 変更を保存
			TextEditCommands.SaveCommand.Execute(string.Empty);
			// Unlike JoinSection, this handler does not check for a browser before saving and
			// renaming.
			WindowStateManager.SectionViewModel.DummySelect();


			// These keys differ from the join and separate items: "TextPaths" and
			// "backupTextPaths", with sectionIDs stored as a List and image paths stored as nested
			// lists per section.
			var sectionIDs = infos.GetData("sectionIDs") as List<string>;
			var textPaths = infos.GetData("TextPaths") as List<string>;
			var backupPaths = infos.GetData("backupTextPaths") as List<string>;
			var beforUpdateImages = infos.GetData("imagePaths") as List<List<string>>;
			var afterUpdateImages = infos.GetData("backupImagePaths") as List<List<string>>;
			var focusHilightSection = infos.GetData("HiliteSection") as string;   //復元箇所にカーソルを持っていく

			//Undo
			if (isUndo)
			{
				//dtbファイル　ファイル名を-1,-2から、0,1に戻す
				for (int i = 0; i < textPaths.Count(); i++)
				{
					//ファイル差し替え
					RestoreImages(afterUpdateImages, beforUpdateImages);
					// The full nested image lists are passed on every pass of the loop. After the
					// first pass the source images have already moved, so the File.Exists check in
					// RestoreImages skips them.
					File.Move(backupPaths[i], textPaths[i]);
				}
				// Undo selects the last recorded section, while redo selects the stored
				// "HiliteSection" or passes null when it is empty.
				SectionCommands.LoadItemsCommand.Execute(sectionIDs.Last());
			}
			//Redo
			else
			{
				for (int i = 0; i < textPaths.Count(); i++)
				{
					//ファイル差し替え
					RestoreImages(beforUpdateImages, afterUpdateImages);
					File.Move(textPaths[i], backupPaths[i]);
				}

				if (string.IsNullOrEmpty(focusHilightSection))
				{
					SectionCommands.LoadItemsCommand.Execute(null);
				}
				else
				{
					SectionCommands.LoadItemsCommand.Execute(focusHilightSection);
				}
			}
			// Writes the same list object back under "TextPaths", so the item keeps that key for
			// the next undo or redo.
			infos.UpdateData("TextPaths", textPaths);
		}

		/// <summary>
		/// Pairs the outer lists by index: dest must have at least as many entries as src. Nothing
		/// happens if either list is null.
		/// </summary>
		protected void RestoreImages(List<List<string>> src, List<List<string>> dest)
		{
			if ((src != null) && (dest != null))
			{
				for (int i = 0; i < src.Count; i++)
				{
					var imagesSrc = src[i];
					var imagesDest = dest[i];
					RestoreImages(imagesSrc, imagesDest);
				}
			}
		}

		/// <summary>
		/// Moves each image that exists to a backup path. Backup slots are taken in order, one for
		/// each image that is actually moved.
		/// </summary>
		protected void RestoreImages(List<string> images, List<string> backups)
        {
            if ((images != null) && (backups != null))
            {
                int i = 0;
                images.ForEach(img =>
                {
                    if (File.Exists(img))
                    {
                        File.Move(img, backups[i++]);
                    }
                });
            }
        }

        // 階層再編成
        protected void InsertSection(OperationItemFile infos, bool isUndo)
        {
            // Unlike the join and separate handlers, this one has no browser check before saving
            // and renaming.
            var sectionVM = WindowStateManager.SectionViewModel;

            var sectionIDs = infos.GetData("sectionIDs") as List<string>;
            var textPaths = infos.GetData("TextPaths") as List<string>;
            var backupPaths = infos.GetData("backupTextPaths") as List<string>;
            var beforeTexts = infos.GetData("beforeTexts") as List<string>;
            var afterUpdateImages = infos.GetData("imagePaths") as List<List<string>>;
            var beforUpdateImages = infos.GetData("backupImagePaths") as List<List<string>>;

            // Each entry is a two-path pair that is swapped below in the same way as UpdateImage.
            var imageUpdates = infos.GetData("imageUpdate") as string[][];

            // 変更を保存
            TextEditCommands.SaveCommand.Execute(string.Empty);

            sectionVM.DummySelect();

            // dmtbファイル　ファイル名を0,1から、-1,-2に変更
            for (int i = 0; i < textPaths.Count(); i++)
            {
                // Undo moves the inserted section text into its backup and stores the current
                // images. Redo moves both back.
                if (isUndo)
                {
                    File.Move(textPaths[i], backupPaths[i]);
					//画像ファイルを復元
					if ((beforUpdateImages != null) && (afterUpdateImages != null))
					{
						RestoreImages(afterUpdateImages, beforUpdateImages);
					}
                }
                else
                {
                    File.Move(backupPaths[i], textPaths[i]);
					//画像ファイルを復元
					if ((beforUpdateImages != null) && (afterUpdateImages != null))
					{
						RestoreImages(beforUpdateImages, afterUpdateImages);
					}
				}
            }

            // The swap is symmetric, so undo and redo both exchange the two files of every pair.
            if ((imageUpdates != null) && (imageUpdates.Length > 0))
            {
                foreach (var imageUpdate in imageUpdates)
                {
                    // Example: for the pair ["x", "y"], x moves to x.bak, y moves to x, and x.bak
                    // moves to y.
                    string bacupPath = imageUpdate[0] + ".bak";
                    File.Move(imageUpdate[0], bacupPath);
                    File.Move(imageUpdate[1], imageUpdate[0]);
                    File.Move(bacupPath, imageUpdate[1]);
                }
            }

            // Both directions focus "HilitePrevSection", or pass null to LoadItemsCommand when
            // that value is empty.
            var focusHilightSection = infos.GetData("HilitePrevSection") as string;
            if (string.IsNullOrEmpty(focusHilightSection))
            {
                SectionCommands.LoadItemsCommand.Execute(null);
            }
            else
            {
                SectionCommands.LoadItemsCommand.Execute(focusHilightSection);
            }
            // Stores the path list back on the item under the key it was read from.
            infos.UpdateData("TextPaths", textPaths);
        }

        /// <summary>
        /// Replaces the whole body with "before" on undo or "after" on redo. Every table and phrase
        /// create/remove type routes here.
        /// </summary>
        protected void ChangeText(OperationItemText item, bool isUndo)
        {
            var browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;
            if (browserControl == null) return;

            var beforeText = (string)item.GetData((isUndo) ? "before" : "after");
            browserControl.SetBodyInnerHtml(beforeText);
        }

        // フレーズに対する操作
        protected void ChangeTextByID(OperationItemText info, bool isUndo)
        {
			var browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;
            if (browserControl == null) return;
		}

        // 複数のフレーズに対する操作
        protected void ChangeTextByIDs(OperationItemText info, bool isUndo)
        {
            var browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;			
			foreach (var key in info.GetKeyCollection())
            {
				if (key.Equals("type")) continue;

				var dict = (Dictionary<string, string>)info.GetData(key);
                string afterText = dict["after"];
                if (!isUndo) afterText = dict["before"];
                string beforeText = dict["before"];
                if (!isUndo) beforeText = dict["after"];
            }
        }

        // テキストが編集されている場合は先に保存してから
        protected void ChangeAllDoc(OperationItemFile item, bool isUndo)
        {
            // Saves first and then moves the selection away, in the same order as the section
            // handlers, so the renamed files are not still open in the editor.
            var browser = WindowStateManager.SentenceEditViewModel.BrowserControl;
            if (browser == null) return;

            // 変更を保存
            TextEditCommands.SaveCommand.Execute(string.Empty);
            WindowStateManager.SectionViewModel.DummySelect();

            // Here "sectionIDs" holds a single string, which both directions pass straight to
            // LoadItemsCommand.
            var sectionIDs = (string)item.GetData("sectionIDs");
            var textPaths = (List<string>)item.GetData("sectionTextPaths");
            var backupPaths = (List<string>)item.GetData("sectionTextBackPaths");

            //Redo
            if (!isUndo)
            {
                //dmtbファイル　ファイル名を0,1から、-1,-2に変更
                for (int i = 0; i < textPaths.Count(); i++)
                {
                    File.Move(textPaths[i], backupPaths[i]);
                }
                // Redo only reloads the sections. Undo also reloads the page skip data after
                // restoring the files.
                SectionCommands.LoadItemsCommand.Execute(sectionIDs);
            }
            //Undo
            else
            {
                //dtbファイル　ファイル名を-1,-2から、0,1に戻す
                for (int i = textPaths.Count() - 1; i >= 0; i--)
                {
                    File.Move(backupPaths[i], textPaths[i]);
                }
                SectionCommands.LoadItemsCommand.Execute(sectionIDs);
                //セクション再編成したページはスキップを再取得する
                PageSkippableCommands.LoadItemsCommand.Execute(null);
            }
        }

        // フレーズに対する操作
        protected void SentenceEditDelete(OperationItemText info, bool isUndo)
        {
            var browserControl = WindowStateManager.SentenceEditViewModel.BrowserControl;
            if (browserControl != null)
            {
			}
		}

		#endregion
		#region Undo/Redo後の処理(ビュー更新など)

		/// <summary>
		/// File.Exists returns false for null, empty or missing paths, so in those cases the file
		/// is simply not deleted.
		/// </summary>
		private void RemoveFile(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }

        #endregion
    }
}
