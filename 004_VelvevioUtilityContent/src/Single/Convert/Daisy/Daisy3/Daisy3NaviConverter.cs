namespace Velvevio.Utility.Content.Single.Convert.Daisy.Daisy3
{
	using System;
	using System.IO;
	using Velvevio.Utility.Content.Element;

	/// <summary>
	/// DAISY3 ナビ情報作成クラス
	/// </summary>
	public class Daisy3NaviConverter : Core.INaviConverter
	{
		/// <summary>
		/// ncxPath and NcxName are derived in CreateNaviFile and are unset before it runs.
		/// </summary>
		protected string ncxPath;
		protected OpfCreator opfCreator;
		protected NcxCreator ncxCreator;

		/// <summary>
		/// DAISY3 ナビ情報作成クラス
		/// </summary>
		public Daisy3NaviConverter()
		{
			this.opfCreator = new OpfCreator();
			this.ncxCreator = new NcxCreator();
		}

		/// <summary>
		/// NCXファイル名
		/// </summary>
		public string NcxName { get; protected set; }
		/// <summary>
		/// OPFファイルクラス
		/// </summary>
		public OpfCreator OpfCreator { get { return this.opfCreator; } }
		/// <summary>
		/// NCXファイルクラス
		/// </summary>
		public NcxCreator NcxCreator { get { return this.ncxCreator; } }

		/// <summary>
		/// ナビゲーション情報ファイルを作成する。
		/// </summary>
		/// <param name="naviPath">ナビゲーションファイルパス</param>
		/// <returns>True: ナビゲーション情報ファイルを作成成功</returns>
		public virtual bool CreateNaviFile(string naviPath)
		{
			// The NCX shares the OPF's directory and base name, e.g. "out\book.opf" gives
			// "out\book.ncx".
			this.ncxPath = Path.GetDirectoryName(naviPath).TrimEnd(new char[] { Path.DirectorySeparatorChar })
				+ Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(naviPath) + ".ncx";
			this.NcxName = Path.GetFileName(this.ncxPath);

			// Short-circuit: the NCX file is not created when the OPF creation fails.
			if (this.opfCreator.CreateFile(naviPath)
			    && this.ncxCreator.CreateFile(this.ncxPath)
			   )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// ナビゲーション情報ファイルを閉じる。
		/// </summary>
		/// <param name="save">True: 書き込みを行う</param>
		/// <returns>True: ナビゲーション情報ファイルを閉じた</returns>
		public virtual bool CloseNaviFile(bool save)
		{
			// Both files are closed regardless of save, and the method always reports success.
			this.opfCreator.CloseFile();
			this.ncxCreator.CloseFile();

			return true;
		}

		/// <summary>
		/// ナビゲーション情報の基本構造を設定する。
		/// </summary>
		/// <returns>True: 基本構造を設定する</returns>
		public virtual bool SetNaviStructure()
		{
			// Structures must exist before the OPF can list the NCX and itself as content files;
			// each step runs only if the previous one succeeded.
			if (this.opfCreator.SetStructure()
			    && this.ncxCreator.SetStructure()
			    && this.opfCreator.SetContentFile(this.ncxCreator.Path)
			    && this.opfCreator.SetContentFile(this.opfCreator.Path)
			   )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// コンテンツ情報を設定する。
		/// </summary>
		/// <param name="contentInfo">コンテンツ情報</param>
		/// <returns>True: 設定成功</returns>
		public virtual bool SetNaviInfo(ContentInfo contentInfo)
		{
			if(this.opfCreator.SetContentInfo(contentInfo) && this.ncxCreator.SetContentInfo(contentInfo)) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// 章・見出し要素をナビゲーション情報に追加する。
		/// </summary>
		/// <param name="section">章・見出し要素</param>
		/// <param name="phrase">フレーズ要素</param>
		/// <param name="naviID">ナビゲーション情報ID</param>
		/// <param name="syncName">管理情報ファイル名</param>
		/// <param name="syncID">管理情報ID</param>
		/// <returns>True: 追加成功</returns>
		public virtual bool AddSectionElement(SectionElement section, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			return this.ncxCreator.AddSectionElement(section, phrase, naviID, syncName, syncID);
		}

		/// <summary>
		/// スキッパブル要素をナビゲーション情報に追加する。
		/// </summary>
		/// <param name="skippable">スキッパブル要素</param>
		/// <param name="phrase">フレーズ要素</param>
		/// <param name="naviID">ナビゲーション情報ID</param>
		/// <param name="syncName">管理情報ファイル名</param>
		/// <param name="syncID">管理情報ID</param>
		/// <returns>True: 追加成功</returns>
		public virtual bool AddSkippableElement(SkippableElement skippable, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			return this.ncxCreator.AddSkippableElement(skippable, phrase, naviID, syncName, syncID);
		}

		/// <summary>
		/// ブロック要素をナビゲーション情報に追加する。
		/// </summary>
		/// <param name="block">ブロック要素</param>
		/// <param name="phrase">フレーズ要素</param>
		/// <param name="naviID">ナビゲーション情報ID</param>
		/// <param name="syncName">管理情報ファイル名</param>
		/// <param name="syncID">管理情報ID</param>
		/// <returns>True: 追加成功</returns>
		public virtual bool AddBlockElement(BlockElement block, BaseElement phrase, string naviID, string syncName, string syncID)
		{
			// Block elements add nothing to navigation; returning true lets the caller continue.
			return true;
		}

		/// <summary>
		/// コンテンツファイル名をナビゲーション情報に設定する。
		/// </summary>
		/// <param name="path">コンテンツファイル名</param>
		/// <returns>True: 設定成功</returns>
		public virtual bool SetContentFile(string path)
		{
			return this.opfCreator.SetContentFile(path);
		}
	}
}
