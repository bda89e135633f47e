using System;
using System.Collections.Generic;
using Velvevio.Utility.Content.Access.DB.Express;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single;
using Velvevio.Utility.Content.Single.Authoring.Core;
using Velvevio.Utility.Content.Single.Authoring.DB;

namespace Velvevio.Utility.Content {
	/// <summary>
	/// DaisyAuthoringに関する実装です。
	/// </summary>
	public class DaisyAuthoring {
		/// <summary>
		/// The kind of book: 0 STANDARD, 1 DAISY2, 2 DAISY3.
		/// </summary>
		public enum EnumDaisyAuthoring {
			STANDARD,
			DAISY2,
			DAISY3
		}

		/// <summary>
		/// IAuthoring
		/// </summary>
		protected IAuthoring		authoring;

		/// <summary>
		/// This is raised only from the section, text and skippable edit methods of this class, and
		/// only after RenewAutoPage returns a positive value. It is raised synchronously on the
		/// calling thread, with this object as sender and EventArgs.Empty.
		/// </summary>
		public event EventHandler RenewAutoPage;

		/// <summary>
		/// インスタンスを生成します。
		/// </summary>
		/// <param name="path">作業対象ディレクトリ</param>
		public DaisyAuthoring(string path) {
			// Path must be set before CretateAuthoring runs, because the default implementation
			// builds DBAuthoring from it.
			this.Path		= path;
			this.authoring	= this.CretateAuthoring();
		}

		/// <summary>
		/// データベース名
		/// </summary>
		public static string DatabaseName {
			get {
				// This property is static and passes straight through, so it does not depend on
				// any instance or project being open.
				return DBAccess.DatabaseName;
			}
		}

		/// <summary>
		/// データベースログ名
		/// </summary>
		public static string DatabaseLogName {
			get {
				return DBAccess.DatabaseLogName;
			}
		}

		/// <summary>
		/// 作業対象ディレクトリ名
		/// </summary>
		protected string Path {
			get;
			set;
		}

		/// <summary>
		/// プロジェクト要素を更新します。
		/// </summary>
		public void RefreshProjectElements() {
			this.authoring.RefreshProjectElements();
		}

		/// <summary>
		/// プロジェクト要素を取得します。
		/// </summary>
		/// <returns>プロジェクト要素リスト</returns>
		public List<ProjectElement> GetProjectElements() {
			return this.authoring.GetProjectElements();
		}

		/// <summary>
		/// プロジェクト要素を取得します。
		/// </summary>
		/// <returns>プロジェクト要素</returns>
		public ProjectElement GetProjectElement() {
			return this.authoring.GetProjectElement();
		}

		/// <summary>
		/// プロジェクトを削除します。
		/// </summary>
		/// <param name="id">プロジェクトID</param>
		/// <returns>削除したか</returns>
		public bool RemoveProject(string id) {
			return this.authoring.RemoveProject(id);
		}

		/// <summary>
		/// プロジェクトを削除します。
		/// </summary>
		/// <param name="ids">プロジェクトIDリスト</param>
		/// <returns>削除したか</returns>
		public bool RemoveProjects(string[] ids) {
			return this.authoring.RemoveProjects(ids);
		}

		/// <summary>
		/// プロジェクトを開きます。
		/// </summary>
		/// <param name="id">プロジェクトID</param>
		/// <returns>開いたか</returns>
		public bool OpenProject(string id) {
			return this.authoring.OpenProject(id);
		}

		/// <summary>
		/// プロジェクトを閉じます。
		/// </summary>
		/// <returns>閉じたか</returns>
		public bool CloseProject() {
			return this.authoring.CloseProject();
		}

		/// <summary>
		/// プロジェクト要素を設定します。
		/// </summary>
		/// <param name="element">プロジェクト要素</param>
		/// <returns>設定したか</returns>
		public bool SetProjectElement(ProjectElement element) {
			return this.authoring.SetProjectElement(element);
		}

		/// <summary>
		/// プロジェクト要素を設定します。
		/// </summary>
		/// <param name="id">プロジェクトID</param>
		/// <param name="element">プロジェクト要素</param>
		public bool SetProjectElement(string id, ProjectElement element) {
			return this.authoring.SetProjectElement(id, element);
		}

		/// <summary>
		/// バックアッププロジェクト要素リストを取得します。
		/// </summary>
		/// <returns>バックアッププロジェクト要素リスト</returns>
		public List<ProjectElement> GetBackupProjectElements() {
			return this.authoring.GetBackupProjectElements();
		}

		/// <summary>
		/// バックアッププロジェクト件数を取得します。
		/// </summary>
		/// <returns>バックアッププロジェクト件数</returns>
		public int GetBackupProjectCount() {
			return this.authoring.GetBackupProjectCount();
		}

		/// <summary>
		/// プロジェクトをバックアップします。
		/// </summary>
		/// <param name="path">バックアップ先</param>
		/// <param name="comment">コメント</param>
		/// <returns>バックアップしたか</returns>
		public bool BackupProject(string path, string comment) {
			return this.authoring.BackupProject(path, comment);
		}

		/// <summary>
		/// プロジェクトをリカバリします。
		/// </summary>
		/// <param name="isRemoveBaseProject">ベースプロジェクトを削除するか</param>
		/// <param name="baseProjectBackupPath">ベースプロジェクトのバックアップ先</param>
		/// <param name="comment">コメント</param>
		/// <returns>リカバリしたか</returns>
		public bool RecoveryProject(bool isRemoveBaseProject, string baseProjectBackupPath, string comment) {
			return this.authoring.RecoveryProject(isRemoveBaseProject, baseProjectBackupPath, comment);
		}

		/// <summary>
		/// プロジェクトを整理します。
		/// </summary>
		/// <returns>成否</returns>
		public bool CleanupProject(bool isRemoveAllMark, bool isRemoveAllComment, string[] sectionIDs) {
			return this.authoring.CleanupProject(isRemoveAllMark, isRemoveAllComment, sectionIDs);
		}

		/// <summary>
		/// プロジェクト整理が強制されているかどうか
		/// </summary>
		/// <returns>強制整理対象かどうかを取得します</returns>
		public bool IsForcedCleanup() {
			return this.authoring.IsForcedCleanup();
		}

		/// <summary>
		/// コンテンツ情報を取得します。
		/// </summary>
		/// <returns>コンテンツ情報</returns>
		public ContentInfo GetContentInfo() {
			return this.authoring.GetContentInfo();
		}

		/// <summary>
		/// コンテンツ情報を設定します。
		/// </summary>
		/// <param name="info">コンテンツ情報</param>
		/// <returns>設定したか</returns>
		public bool SetContentInfo(ContentInfo info) {
			return this.authoring.SetContentInfo(info);
		}

		/// <summary>
		/// セクション要素（ツリー構造含む）を取得します。
		/// </summary>
		/// <param name="id">セクションID</param>
		/// <returns>セクション要素リスト</returns>
		public List<SectionElement> GetSectionElements(string id) {
			return this.authoring.GetSectionElements(id);
		}

		/// <summary>
		/// セクション要素を取得します。
		/// </summary>
		/// <returns>セクション要素リスト</returns>
		public List<SectionElement> GetSectionElements() {
			return this.authoring.GetSectionElements();
		}

		/// <summary>
		/// セクション要素を取得します。
		/// </summary>
		/// <param name="id">セクションID</param>
		/// <returns>セクション要素</returns>
		public SectionElement GetSectionElement(string id) {
			return this.authoring.GetSectionElement(id);
		}

		/// <summary>
		/// セクション要素を設定します。
		/// </summary>
		/// <param name="element">セクション要素</param>
		/// <returns>設定したか</returns>
		public bool SetSectionElement(SectionElement element) {
			return this.authoring.SetSectionElement(element);
		}

		/// <summary>
		/// セクション要素を設定します。
		/// </summary>
		/// <param name="elements">セクション要素リスト</param>
		/// <returns>設定したか</returns>
		public bool SetSectionElement(List<SectionElement> elements) {
			return this.authoring.SetSectionElement(elements);
		}

		/// <summary>
		/// セクション要素を挿入します。
		/// </summary>
		/// <param name="baseID">挿入先前後のセクションID</param>
		/// <param name="element">セクション要素</param>
		/// <param name="next">挿入先前後のどちらに挿入するか(true:挿入先後、false:挿入先前)</param>
		/// <returns>挿入したか</returns>
		public bool InsertSectionElement(string baseID, SectionElement element, bool next) {
			return this.authoring.InsertSectionElement(baseID, element, next);
		}

		/// <summary>
		/// セクション要素を追加します。
		/// </summary>
		/// <param name="element">セクション要素</param>
		/// <param name="textpath">テキスト要素を持つファイル名(HTML/XML)(型がHTML/XMLに関わらず、テキスト要素を持てるのはh*要素のみ)</param>
		/// <param name="textid">テキスト要素のID(テキスト要素を持つファイルがHTMLならsmil、XMLなら任意のid)</param>
		/// <returns>実行結果(true:成功、false:失敗)</returns>
		public bool AddSectionElement(SectionElement element, string textpath, string textid) {
			return this.authoring.AddSectionElement(element, textpath, textid);
		}

		/// <summary>
		/// セクション要素を結合します。
		/// </summary>
		/// <param name="ids">結合するセクションID群</param>
		/// <returns>結合したか</returns>
		public bool JoinSectionElement(string[] ids) {
			return this.authoring.JoinSectionElement(ids);
		}

		/// <summary>
		/// セクション要素を分割します。
		/// </summary>
		/// <param name="secid">分割対象のセクションID</param>
		/// <param name="phrid">分割後の先頭のフレーズID</param>
		/// <param name="caption">キャプション</param>
		/// <returns>分割したか</returns>
		public bool DivideSectionElement(string secid, string phrid, string caption) {
			return this.authoring.DivideSectionElement(secid, phrid, caption);
		}

		/// <summary>
		/// セクション要素を削除します。
		/// </summary>
		/// <param name="ids">削除するセクションID群</param>
		/// <returns>削除したか</returns>
		public bool RemoveSectionElements(string[] ids) {
			bool result = this.authoring.RemoveSectionElements(ids);

			// The renumber runs only after a successful edit, and only if the pages now stored
			// fail the sequence check. The call order matters: IsRenewAutoPage reads the state
			// after the edit, and RenewAutoPage is never reached when either earlier condition is
			// false. Listeners hear about it only when RenewAutoPage returns a positive number.
			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// セクション要素を移動します。
		/// </summary>
		/// <param name="id">移動対象のセクションID</param>
		/// <param name="up">移動方向(true:１つ後に移動、false:１つ前に移動)</param>
		/// <returns>移動したか</returns>
		public bool MoveSectionElement(string id, bool up) {
			bool result = this.authoring.MoveSectionElement(id, up);

			// Moving a section can change the order of page items, so the sequence is checked
			// again after the move.
			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// セクション要素を複数移動します。
		/// </summary>
		/// <param name="id">複数移動対象のセクションID</param>
		/// <param name="up">移動方向(true:複数後に移動、false:複数前に移動)</param>
		/// <param name="count">移動数</param>
		/// <returns>成否</returns>
		public bool MoveSectionElement(string id, bool up, int count) {
			bool result = this.authoring.MoveSectionElement(id, up, count);

			// This follows the same rule as the single-step move. The check runs once, after the
			// whole move by count.
			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// セクション要素を削除します。
		/// </summary>
		/// <param name="id">削除するセクションID</param>
		/// <returns>削除したか</returns>
		public bool RemoveSectionElement(string id) {
			bool result = this.authoring.RemoveSectionElement(id);

			// This follows the same rule as RemoveSectionElements.
			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// ファイルを直接結合します。
		/// </summary>
		/// <param name="ids">結合するセクションIDリスト</param>
		/// <param name="files">結合するファイル名リスト</param>
		/// <param name="isVerticalWrites">縦書きか</param>
		/// <returns>結合したか</returns>
		public bool JoinFiles(string[] ids, string[] files, bool[] isVerticalWrites) {
			return this.authoring.JoinFiles(ids, files, isVerticalWrites);
		}

		/// <summary>
		/// スキップ可能要素を取得します。
		/// </summary>
		/// <returns>スキップ可能要素リスト</returns>
		public List<SkippableElement> GetSkippableElements() {
			return this.authoring.GetSkippableElements();
		}

		/// <summary>
		/// スキップ可能要素を取得します。
		/// </summary>
		/// <param name="id">スキップ可能要素ID</param>
		/// <returns>スキップ可能要素</returns>
		public SkippableElement GetSkippableElement(string id) {
			return this.authoring.GetSkippableElement(id);
		}

		/// <summary>
		/// フレーズ要素からセクションIDを取得します。
		/// </summary>
		/// <param name="id">フレーズ要素ID</param>
		/// <returns>セクションID</returns>
		public string GetSectionIDByPhraseID(string id) {
			return this.authoring.GetSectionIDByPhraseID(id);
		}

		/// <summary>
		/// スキップ可能要素を追加します。
		/// </summary>
		/// <param name="element">スキップ可能要素</param>
		/// <param name="textpath">テキスト要素を持つファイル名(HTML/XML)(型がHTML/XMLに関わらず、テキスト要素を持てるのはh*要素のみ)</param>
		/// <param name="textid">テキスト要素のID(テキスト要素を持つファイルがHTMLならsmil、XMLなら任意のid)</param>
		/// <returns>追加したか</returns>
		public bool AddSkippableElement(SkippableElement element, string textpath, string textid) {
			if (this.authoring.AddSkippableElement(element, textpath, textid)) {
				// Adding a page number always calls RenewAutoPage, without the order check. Other
				// skippable types never trigger it.
				if (element.Type == ElementType.PageNormal) {
					if (0 < this.authoring.RenewAutoPage()) {
						if (this.RenewAutoPage != null) {
							this.RenewAutoPage(this, EventArgs.Empty);
						}
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// スキップ可能要素を設定します。
		/// </summary>
		/// <param name="element">スキップ可能要素</param>
		/// <returns>成否</returns>
		public bool SetSkippableElement(SkippableElement element) {
			// The stored item is read before the update because afterwards it would already hold
			// the new values, and the comparison would see no change. It can be null for an id
			// that is not stored yet.
			SkippableElement oldSkippable	= this.authoring.GetSkippableElement(element.NaviID);

			if (this.authoring.SetSkippableElement(element)) {
				if (this.IsRenewAutoPage(oldSkippable, element)) {
					if (0 < this.authoring.RenewAutoPage()) {
						if (this.RenewAutoPage != null) {
							this.RenewAutoPage(this, EventArgs.Empty);
						}
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// スキップ可能要素を設定します。
		/// </summary>
		/// <param name="elements">スキップ可能要素リスト</param>
		/// <returns>成否</returns>
		public bool SetSkippableElements(List<SkippableElement> elements) {
			List<SkippableElement> oldSkippables	= new List<SkippableElement>();
			foreach (SkippableElement skippable in elements) {
				// The old items are kept in the same order as the input, including null results,
				// so that oldSkippables[index] always pairs with elements[index] below.
				oldSkippables.Add(this.authoring.GetSkippableElement(skippable.NaviID));
			}

			if (this.authoring.SetSkippableElements(elements)) {
				bool isChanged	= false;
				// The first pair that needs a renumber ends the loop, so a batch renumbers at most
				// once. An empty list never renumbers.
				for (int index = 0; index < elements.Count; index++) {
					if (this.IsRenewAutoPage(oldSkippables[index], elements[index])) {
						isChanged	= true;
						break;
					}
				}

				if (isChanged) {
					if (0 < this.authoring.RenewAutoPage()) {
						if (this.RenewAutoPage != null) {
							this.RenewAutoPage(this, EventArgs.Empty);
						}
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// スキップ可能要素を削除します。
		/// </summary>
		/// <param name="id">スキップ可能要素ID</param>
		/// <returns>成否</returns>
		public bool RemoveSkippableElement(string id) {
			SkippableElement oldSkippable	= this.authoring.GetSkippableElement(id);

			if (this.authoring.RemoveSkippableElement(id)) {
				// The type is taken from the item read before removal, since it is gone once the
				// removal succeeds. Removing a PageNormal item calls RenewAutoPage directly,
				// without the order check.
				if (oldSkippable.Type == ElementType.PageNormal) {
					if (0 < this.authoring.RenewAutoPage()) {
						if (this.RenewAutoPage != null) {
							this.RenewAutoPage(this, EventArgs.Empty);
						}
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// スキップ可能要素のタイプを変更します。
		/// </summary>
		/// <param name="id">スキップ可能要素ID</param>
		/// <param name="type">新タイプ</param>
		/// <returns>成否</returns>
		public bool ChangeSkippableType(string id, ElementType type) {
			SkippableElement oldSkippable	= this.authoring.GetSkippableElement(id);

			if (this.authoring.ChangeSkippableType(id, type)) {
				// Only the type is carried over to this item. Because a PageNormal on either side
				// already makes the check true, any change to or from a page number reaches
				// RenewAutoPage, whatever the other fields hold.
				SkippableElement skippable	= new SkippableElement(type);
				if (this.IsRenewAutoPage(oldSkippable, skippable)) {
					if (0 < this.authoring.RenewAutoPage()) {
						if (this.RenewAutoPage != null) {
							this.RenewAutoPage(this, EventArgs.Empty);
						}
					}
				}
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// ブロック要素を設定します。(Phrase要素で設定を行うSkippable要素は自動では設定しません)
		/// </summary>
		/// <param name="id">ブロック要素ID</param>
		/// <returns>成否</returns>
		public bool SetBlockElement(string id) {
			if (this.authoring.SetBlockElement(id)) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// ブロック要素を設定します。(Phrase要素で設定を行うSkippable要素は自動では設定しません)
		/// </summary>
		/// <param name="ids">ブロック要素IDリスト</param>
		/// <returns>成否</returns>
		public bool SetBlockElements(List<string> ids) {
			if (this.authoring.SetBlockElements(ids)) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// ブロック要素を削除します。(Phrase要素で設定を行うSkippable要素は自動では削除しません)
		/// </summary>
		/// <param name="id">ブロック要素ID</param>
		/// <returns>成否</returns>
		public bool RemoveBlockElement(string id) {
			if (this.authoring.RemoveBlockElement(id)) {
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// フレーズ要素を取得します。
		/// </summary>
		/// <param name="ids">フレーズIDリスト</param>
		/// <returns>フレーズ要素リスト</returns>
		public List<BaseElement> GetPhraseElements(string[] ids) {
			return this.authoring.GetPhraseElements(ids);
		}

		/// <summary>
		/// フレーズ要素（ツリー構造含む）を取得します。
		/// </summary>
		/// <param name="id">フレーズID</param>
		/// <returns>フレーズ要素リスト</returns>
		public List<BaseElement> GetPhraseElements(string id) {
			return this.authoring.GetPhraseElements(id);
		}

		/// <summary>
		/// フレーズ要素を取得します。
		/// </summary>
		/// <param name="id">フレーズID</param>
		/// <returns>フレーズ要素</returns>
		public BaseElement GetPhraseElement(string id) {
			return this.authoring.GetPhraseElement(id);
		}

		/// <summary>
		/// 一つ上のレベルの親要素を取得する
		/// </summary>
		/// <param name="id">現在のレベルの要素ID</param>
		/// <returns>一つ上のレベルの要素</returns>
		public BaseElement GetParentElement(string id) {
			return this.authoring.GetParentElement(id);
		}

		/// <summary>
		/// テキスト要素を取得します。
		/// </summary>
		/// <param name="name">テキストファイル名</param>
		/// <param name="ids">テキスト要素IDリスト</param>
		/// <returns>テキスト要素リスト</returns>
		public List<BaseElement> GetTextElements(string name, string[] ids) {
			return this.authoring.GetTextElements(name, ids);
		}

		/// <summary>
		/// テキスト要素を取得します。
		/// </summary>
		/// <param name="name">DB登録名</param>
		/// <param name="id">テキスト要素ID</param>
		/// <returns>テキスト要素</returns>
		public BaseElement GetTextElement(string name, string id) {
			return this.authoring.GetTextElement(name, id);
		}

		/// <summary>
		/// テキスト要素を設定します。
		/// </summary>
		/// <param name="element">テキスト要素</param>
		/// <returns>設定したか</returns>
		public bool SetTextElement(TextElement element) {
			return this.authoring.SetTextElement(element);
		}

		/// <summary>
		/// テキスト要素を設定します。
		/// </summary>
		/// <param name="elements">テキスト要素</param>
		/// <returns>設定したか</returns>
		public bool SetTextElements(List<TextElement> elements) {
			return this.authoring.SetTextElements(elements);
		}

		/// <summary>
		/// テキスト要素を挿入します。
		/// </summary>
		/// <param name="baseID">挿入先前後のテキスト要素ID</param>
		/// <param name="element">テキスト要素</param>
		/// <param name="next">挿入先前後のどちらに挿入するか(true:挿入先後、false:挿入先前)</param>
		/// <returns>挿入したか</returns>
		public bool InsertTextElement(string baseID, TextElement element, bool next) {
			return this.authoring.InsertTextElement(baseID, element, next);
		}

		/// <summary>
		/// テキスト要素を挿入します。
		/// </summary>
		/// <param name="baseID">挿入先前後のテキスト要素ID</param>
		/// <param name="elements">テキスト要素配列</param>
		/// <param name="next">挿入先前後のどちらに挿入するか(true:挿入先後、false:挿入先前)</param>
		/// <returns>挿入したか</returns>
		public bool InsertTextElements(string baseID, TextElement[] elements, bool next) {
			return this.authoring.InsertTextElements(baseID, elements, next);
		}

		/// <summary>
		/// テキスト要素を追加します。
		/// </summary>
		/// <param name="baseID">親IDとなるセクションID</param>
		/// <param name="element">テキスト要素</param>
		/// <returns>追加したか</returns>
		public bool AddTextElement(string baseID, TextElement element) {
			return this.authoring.AddTextElement(baseID, element);
		}

		/// <summary>
		/// テキスト要素を追加します。
		/// </summary>
		/// <param name="sectionID">親IDとなるセクションID</param>
		/// <param name="elements">テキスト要素</param>
		/// <returns>成否</returns>
		public bool AddTextElements(string sectionID, List<TextElement> elements) {
			return this.authoring.AddTextElements(sectionID, elements);
		}

		/// <summary>
		/// テキスト要素を追加します。
		/// </summary>
		/// <param name="element">テキスト要素</param>
		/// <returns>成否</returns>
		public bool AddTextElement(TextElement element) {
			return this.authoring.AddTextElement(element);
		}

		/// <summary>
		/// テキスト要素を削除します。
		/// </summary>
		/// <param name="ids">削除するテキスト要素ID</param>
		/// <param name="removeChildren">子要素の連動削除</param>
		/// <returns>削除したか</returns>
		public bool RemoveTextElements(string[] ids, bool removeChildren) {
			bool result = this.authoring.RemoveTextElements(ids, removeChildren);

			// Removing text, and its children when removeChildren is set, can drop page items. The
			// sequence check then runs on what remains.
			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// テキスト要素を削除します。
		/// </summary>
		/// <param name="id">削除するテキスト要素ID</param>
		/// <param name="removeChildren">子要素の連動削除</param>
		/// <returns>削除したか</returns>
		public bool RemoveTextElement(string id, bool removeChildren) {
			bool result = this.authoring.RemoveTextElement(id, removeChildren);

			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// テキスト要素を移動します。(親要素内での相対移動)
		/// </summary>
		/// <param name="id">移動対象のテキスト要素ID</param>
		/// <param name="up">移動方向(true:１つ後に移動、false:１つ前に移動)</param>
		/// <returns>移動したか</returns>
		public bool MoveTextElement(string id, bool up) {
			bool result = this.authoring.MoveTextElement(id, up);

			// Reordering text within its parent can break the automatic page sequence, so it is
			// checked after the move.
			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// テキスト要素を複数移動します。(親要素内での相対移動)
		/// </summary>
		/// <param name="id">移動対象のテキスト要素ID</param>
		/// <param name="up">移動方向(true:１つ後に移動、false:１つ前に移動)</param>
		/// <param name="count">移動数</param>
		/// <returns>移動したか</returns>
		public bool MoveTextElement(string id, bool up, int count) {
			bool result = this.authoring.MoveTextElement(id, up, count);

			if (result && this.IsRenewAutoPage() && 0 < this.authoring.RenewAutoPage()) {
				if (this.RenewAutoPage != null) {
					this.RenewAutoPage(this, EventArgs.Empty);
				}
			}

			return result;
		}

		/// <summary>
		/// 音声要素を取得します。
		/// </summary>
		/// <param name="id">セクションID</param>
		/// <returns>音声要素リスト</returns>
		public List<BaseElement> GetAudioElements(string id) {
			return this.authoring.GetAudioElements(id);
		}

		/// <summary>
		/// 音声要素を取得します。
		/// </summary>
		/// <param name="ids">音声要素IDリスト</param>
		/// <returns>音声要素リスト</returns>
		public List<AudioElement> GetAudioElements(string[] ids) {
			// A null or empty id list returns a new empty list and never reaches the authoring
			// layer.
			if (ids == null || ids.Length == 0) {
				return new List<AudioElement>();
			}

			return this.authoring.GetAudioElements(ids);
		}

		/// <summary>
		/// 音声要素を取得します。
		/// </summary>
		/// <param name="id">音声要素ID</param>
		/// <returns>音声要素</returns>
		public BaseElement GetAudioElement(string id) {
			return this.authoring.GetAudioElement(id);
		}

		/// <summary>
		/// 音声要素として設定可能なファイル名を取得する
		/// </summary>
		/// <returns>ファイル名配列</returns>
		public string[] GetEnableAudioFileName() {
			return this.authoring.GetEnableAudioFileName();
		}

		/// <summary>
		/// 音声要素を設定します。
		/// </summary>
		/// <param name="element">音声要素</param>
		/// <returns>設定したか</returns>
		public bool SetAudioElement(AudioElement element) {
			return this.authoring.SetAudioElement(element);
		}

		/// <summary>
		/// 音声要素を設定します。
		/// </summary>
		/// <param name="elements">音声要素</param>
		/// <returns>設定したか</returns>
		public bool SetAudioElements(AudioElement[] elements) {
			return this.authoring.SetAudioElements(elements);
		}

		/// <summary>
		/// 音声要素を挿入します。
		/// </summary>
		/// <param name="baseID">挿入先前後の音声要素ID</param>
		/// <param name="element">音声要素</param>
		/// <param name="next">挿入先前後のどちらに挿入するか(true:挿入先後、false:挿入先前)</param>
		/// <returns>挿入したか</returns>
		public bool InsertAudioElement(string baseID, AudioElement element, bool next) {
			return this.authoring.InsertAudioElement(baseID, element, next);
		}

		/// <summary>
		/// 音声要素を追加します。
		/// </summary>
		/// <param name="element">音声要素</param>
		/// <returns>追加したか</returns>
		public bool AddAudioElement(AudioElement element) {
			return this.authoring.AddAudioElement(element);
		}

		/// <summary>
		/// 音声要素を結合します。
		/// </summary>
		/// <param name="joinElem">結合後の要素</param>
		/// <param name="deleteElem">結合前の削除要素</param>
		/// <returns>結合できたかどうか</returns>
		public virtual bool JoinAudioElement(AudioElement joinElem, AudioElement[] deleteElem) {
			return this.authoring.JoinAudioElement(joinElem, deleteElem);
		}

		/// <summary>
		/// 音声要素を分割します。
		/// </summary>
		/// <param name="id">音声要素ID</param>
		/// <param name="length">分割する時間(ミリ秒単位)</param>
		/// <returns>分割できたかどうか</returns>
		public virtual bool DivideAudioElement(string id, long length) {
			return this.authoring.DivideAudioElement(id, length);
		}

		/// <summary>
		/// 音声要素を移動します。
		/// </summary>
		/// <param name="id">音声要素ID</param>
		/// <param name="up">True:前に移動False:後に移動</param>
		/// <returns>移動できたかどうか</returns>
		public virtual bool MoveAudioElement(string id, bool up) {
			return this.authoring.MoveAudioElement(id, up);
		}

		/// <summary>
		/// 音声要素を削除します。
		/// </summary>
		/// <param name="id">音声要素ID</param>
		/// <returns>削除できたかどうか</returns>
		public virtual bool RemoveAudioElement(string id) {
			return this.authoring.RemoveAudioElement(id);
		}

		/// <summary>
		/// 音声要素を複数削除します。
		/// </summary>
		/// <param name="ids">音声要素IDリスト</param>
		/// <returns>削除できたかどうか</returns>
		public virtual bool RemoveAudioElements(string[] ids) {
			return this.authoring.RemoveAudioElements(ids);
		}

		/// <summary>
		/// 前のマーク音声要素を取得します。
		/// </summary>
		/// <param name="id">マーク音声要素ID</param>
		/// <returns>前のマーク音声要素</returns>
		public BaseElement GetPrevMarkElement(string id) {
			return this.authoring.GetPrevMarkElement(id);
		}

		/// <summary>
		/// 次のマーク音声要素を取得します。
		/// </summary>
		/// <param name="id">マーク音声要素ID</param>
		/// <returns>次のマーク音声要素</returns>
		public BaseElement GetNextMarkElement(string id) {
			return this.authoring.GetNextMarkElement(id);
		}

		/// <summary>
		/// metaデータが存在するかどうか
		/// </summary>
		/// <returns>metaデータが存在するかどうか</returns>
		public bool ExistsMark() {
			return this.authoring.ExistsMark();
		}

		/// <summary>
		/// sapiボイスを取得する
		/// </summary>
		/// <returns>Sapiボイス</returns>
		public virtual string[] GetSapiVoices() {
			// Voice handling exists only on DBAuthoring. Any other IAuthoring returned by an
			// override gets an empty array here.
			if (this.authoring is DBAuthoring) {
				return ((DBAuthoring)this.authoring).GetSapiVoices();
			}
			return new string[0];
		}

		/// <summary>
		/// 非対応ボイスをリカバリします。
		/// </summary>
		/// <param name="voices">ボイス一覧</param>
		/// <returns>成否</returns>
		public virtual bool RecoveryUnsupportSapiVoice(string[] voices) {
			// For an IAuthoring that is not a DBAuthoring, this returns false without attempting
			// anything.
			return (this.authoring is DBAuthoring)
				&& ((DBAuthoring)this.authoring).RecoveryUnsupportSapiVoice(voices);
		}

		/// <summary>
		/// IAuthoring を作成する
		/// </summary>
		/// <returns>IAuthoring</returns>
		protected virtual IAuthoring CretateAuthoring() {
			// This is called from the base constructor, so an override runs before the derived
			// class's own constructor body. Fields set there are not yet initialised at that
			// point.
			return new DBAuthoring(this.Path);
		}

		/// <summary>
		/// Skippableの変更により自動ページ再振ったかどうかの判定をします。
		/// </summary>
		/// <param name="oldSkippable">スキップ可能要素(古い)</param>
		/// <param name="newSkippable">スキップ可能要素(新しい)</param>
		/// <returns>自動ページを新たに振り直すかどうか</returns>
		protected bool IsRenewAutoPage(SkippableElement oldSkippable, SkippableElement newSkippable) {
			if (oldSkippable != null
					&& oldSkippable.Type == ElementType.PageNormal
					&& newSkippable != null
					&& newSkippable.Type == ElementType.PageNormal) {
				if (oldSkippable.IsAutoPage != newSkippable.IsAutoPage) {
					return true;
				}
				if (!oldSkippable.Value.Equals(newSkippable.Value)) {
					return true;
				}
			}

			// This returns true whenever either the old or the new item is PageNormal, so the
			// IsAutoPage and Value comparisons above never decide the result on their own. Only a
			// change between two non-page types falls through to the scan of every stored item
			// below.
			if ((oldSkippable != null && oldSkippable.Type == ElementType.PageNormal)
					|| (newSkippable != null && newSkippable.Type == ElementType.PageNormal)) {
				return true;
			}

			// This reads the full skippable list on every call, so each check costs a full read of
			// the stored items.
			List<SkippableElement> skippables	= this.GetSkippableElements();
			if (skippables != null && 0 < skippables.Count) {
				// 自動ページのページ番号が昇順になっているかどうか確認する
				int oldPage	= 0;
				foreach (SkippableElement skippable in skippables) {
					if (skippable.Type.Equals(ElementType.PageNormal)
							&& skippable.IsAutoPage) {
						try {
							int newPage	= int.Parse(skippable.Value);
							// Equal neighbours pass, since only a strict decrease returns true.
							// For example, 2, 2, 3 gives false and 2, 3, 1 gives true. A negative
							// automatic value also returns true, because the check starts from 0.
							if (newPage < oldPage) {
								return true;
							} else {
								oldPage	= newPage;
							}
						} catch {
							// An automatic value that cannot be parsed as an int is treated as out
							// of order.
							return true;
						}
					}
				}
			}

			return false;
		}

		/// <summary>
		/// 自動ページかつPageNormalの変更が行われたかどうかの判定をします。
		/// </summary>
		/// <returns>自動ページかつPageNormalの変更が行われたかどうか</returns>
		protected bool IsRenewAutoPage() {
			// Only PageNormal items take part in this check. Every other skippable type is
			// skipped.
			List<SkippableElement> skippables = this.GetSkippableElements();
			if (skippables != null && 0 < skippables.Count) {
				int oldPage	= 0;
				// The verdict depends on the order GetSkippableElements returns the items in,
				// because each page is checked against the ones seen before it.
				foreach (SkippableElement skippable in skippables) {
					if (skippable.Type.Equals((ElementType.PageNormal))) {
						try {
							int newPage	= int.Parse(skippable.Value);
							if (skippable.IsAutoPage) {
								// Each automatic page must be exactly one more than the page
								// before it. The count starts at 0, so the first automatic page
								// with no manual page before it must be 1. For example, manual 5
								// then automatic 6 and 7 gives false, while manual 5 then
								// automatic 7 gives true.
								if (newPage != (oldPage + 1)) {
									return true;
								} else {
									oldPage	= newPage;
								}
							} else {
								// A manual page only moves the baseline forward, never back.
								// Manual 10, manual 3, automatic 11 gives false, because the 3 is
								// ignored.
								if (oldPage < newPage) {
									oldPage	= newPage;
								}
							}
						} catch {
							// Any PageNormal value that int.Parse rejects counts as needing a
							// renumber, whether the page is manual or automatic. Empty,
							// non-numeric and out-of-range text all land here.
							return true;
						}
					}
				}
			}
			return false;
		}
	}
}
