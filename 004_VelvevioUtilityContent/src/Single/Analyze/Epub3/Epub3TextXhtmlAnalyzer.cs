using System.Linq;
using System.IO;
using System.Collections.Specialized;

using Velvevio.Utility.Content.Event;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
    /// <summary>
    /// 音声出力を行わず Text To Speech で読み上げテキストの対応位置の連続
    /// 再生を行うための Epub3 Sync 解析クラスです。
    /// </summary>
    public class Epub3TextXhtmlAnalyzer : Epub3TextSyncAnalyzer
    {
        /// <summary>
        ///  Epub3TextXhtmlAnalyzer のインスタンスを初期化します。
        /// </summary>
        /// <param name="skip">抑止したい SMIL の値です。</param>
        public Epub3TextXhtmlAnalyzer(StringDictionary skip)
            : base(skip)
        {
            skipDictionary = skip;
        }

        /// <summary>
        /// Epub3TextXhtmlAnalyzer のインスタンスを初期化します。
        /// </summary>
        /// <param name="typeName">この解析で処理を行おうとしている見出しの Type 名です。</param>
        public Epub3TextXhtmlAnalyzer(string typeName) : base(typeName)
        {
        }

        #region 上位からアクセスされるプロパティ

        /// <summary>
        /// 現在、解析途中の SMIL {OpfPath}_XXX.xhtml3.smil のパスを取得します。
        /// </summary>
        public string SyncPath
        {
            get;
            protected set;
        }

        #endregion

        #region 上位からアクセスされるメソッド

        /// <summary>
        /// SMIL を解析して読み上げデータの抽出を行う準備を行います。
        /// </summary>
        /// <param name="syncPath">Epub3 の _XXX.xhtm3.smil のパスです。</param>
        /// <param name="begin">ナビゲーション要素の Begin 地点を現在位置とする場合は true、End 地点を現在位置とする場合は false です。</param>
        /// <returns>解析が正常に行われたら true、異常終了した場合は false です。</returns>
        public override bool OpenSyncContent(string syncPath, bool begin)
        {
            this.SyncPath = syncPath;
            // The caller passes the XHTML path, but the base class parses the SMIL beside it. For
            // example, chap_001.xhtml opens chap_001.smil. SyncPath keeps the path exactly as
            // given.
            return base.OpenSyncContent(Path.ChangeExtension(syncPath, "smil"), begin);
        }
        #endregion


        #region 演算メソッド

        /// <summary>
        /// System Text-To-Speech に渡す XML タグを付加する前に、元となる
        /// テキスト (phrase) に要素情報を付加しておきます。
        /// </summary>
        /// <param name="element">ここで必要とする場合がある見出し情報です。</param>
        /// <param name="args">System Text-To-Speech に渡す XML タグ開始イベント情報です。</param>
        /// <returns>テキストに合成情報を付加した後の XML タグ開始イベント情報を返します。</returns>
        protected override ReachedIDEventArgs SetReachedIDEventArgs(BaseElement element,  ReachedIDEventArgs args)
        {
            // Listeners receive the XHTML file matching the SMIL held in dom, not the SMIL path.
            // Both ids come straight from the element being reached.
            args.Name   = Path.ChangeExtension(dom.Path, "xhtml");
            args.NaviID = element.NaviID;
            args.SyncID = element.SyncID;

            return args;
        }

        /// <summary>
        /// ルート要素を取得して設定します。
        /// </summary>
        protected override void SetSyncInfo()
        {
            //Rootの取得
            root = null;
            object[] roots = dom.GetElements(RootName);
            // Exactly one root element is accepted. With none or several, root stays null.
            if ((roots.Count() == 1))
            {
                root = roots[0];
            }
        }

        #endregion
    }
}
