/*
 * Analyzes plain text. One access object is created in the constructor, and that same instance is
 * handed to the navigation and synchronization helpers, so all three read the same opened text.
 * Positions are counted in characters, and a caller can replace the default sentence separators.
 * CloseContent closes the shared access and then resets analysis state while holding the write
 * lock. TextFileAnalyzer uses a file-backed access with an optional encoding, exposes its
 * character limit and takes TotalTime from the loaded text length.
 */
using System.Collections.Generic;

namespace Velvevio.Utility.Content.Single.Analyze.Text
{
    /// <summary>
    /// テキストファイルのナビゲーション情報・シンクロ情報解析クラスです。
    /// </summary>
    public class TextAnalyzer : Core.AbstractAnalyzer
    {
        /// <summary>
        /// テキスト情報にアクセスするインスタンスです。
        /// </summary>
        protected Access.IVelvevioAccess access;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public TextAnalyzer()
        {
            
            // CreateVelvevioAccess is virtual and called here, so a derived override runs before
            // the derived constructor body. Overrides must not depend on fields that derived
            // constructors set.
            access = CreateVelvevioAccess();
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="sentenceSeparate">文区切りリスト</param>
        public TextAnalyzer(List<string> sentenceSeparate)
        {
           // The separators replace the defaults only when the list has at least one entry; null
           // or empty keeps the defaults. The cast requires the access to be a TextAccess.
           access = CreateVelvevioAccess();

           if (sentenceSeparate != null && sentenceSeparate.Count > 0)
           {
               ((Access.Text.TextAccess)access).ClearSentenceSeparate();
               foreach (string expression in sentenceSeparate)
               {
                   ((Access.Text.TextAccess)access).AddSentenceSeparate(expression);
               }
           }
        }

        /// <summary>
        /// シンクロ情報を初期状態に戻します。
        /// </summary>
        public override void CloseContent()
        {
            rwlock.EnterWriteLock();

            try
            {
                // The shared access is closed first, with the write lock keeping readers out, and
                // then the analysis state is reset.
                access.Close(false);
                //ナビゲーション情報解析者
                CloseContentCore();
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// テキスト情報にアクセスするインスタンスを作成します。
        /// </summary>
        protected virtual Access.IVelvevioAccess CreateVelvevioAccess()
        {
            return new Access.Text.TextAccess();
        }

        /// <summary>
        /// 経過時間を更新します。
        /// </summary>
        /// <param name="element">ナビゲーション要素</param>
        /// <param name="isNext">次回判定か</param>
        protected override void SetElapsedTime(Element.BaseElement element, bool isNext)
        {
            if (element != null)
            {
                // ElapsedTime moves by the text length of each non-empty block or text step, for
                // example 12 for a 12-character sentence. Begin and End set it to 0 or to
                // TotalTime.
                long length = 0;
                if (element is Element.BlockElement && !string.IsNullOrEmpty(((Element.BlockElement)element).Value))
                {
                    length = ((Element.BlockElement)element).Value.Length;
                    ElapsedTime += isNext ? length : -length;
                }
                else if (element is Element.TextEXElement && !string.IsNullOrEmpty(((Element.TextEXElement)element).Value))
                {
                    length = ((Element.TextEXElement)element).Value.Length;
                    ElapsedTime += isNext ? length : -length;
                }
                else if (element.Type == Element.ElementType.Begin)
                {
                    ElapsedTime = 0;
                }
                else if (element.Type == Element.ElementType.End)
                {
                    ElapsedTime = ContentInfo.TotalTime;
                }
            }
        }

        /// <summary>
        /// ナビゲーション情報解析者をインスタンス化します。
        /// </summary>
        protected override Core.INaviAnalyzer CreateNaviAnalyzer()
        {
            // The navigator and the sync helper both receive the access created in the constructor
            // instead of creating their own.
            return new TextNaviAnalyzer(TypeName, access);
        }

        /// <summary>
        /// シンクロ情報解析者の具象クラスをインスタンス化します。
        /// </summary>
        protected override Core.ISyncAnalyzer CreateSyncAnalyzer()
        {
            return new TextSyncAnalyzer(TypeName, access);
        }
    }

    /// <summary>
    /// テキストファイルの情報解析者クラスです。
    /// </summary>
    public class TextFileAnalyzer : TextAnalyzer
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="encoding">テキストファイルならエンコーディング</param>
        public TextFileAnalyzer(System.Text.Encoding encoding)
        {
            // A null encoding keeps the access default. The cast relies on CreateVelvevioAccess
            // returning a TextFileAccess; an override returning another type makes it throw
            // InvalidCastException.
            if (encoding != null)
            {
                ((Access.Text.TextFileAccess)access).TextEncoding = encoding;
            }
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="encoding">テキストファイルならエンコーディング</param>
        /// <param name="sentenceSeparate">文区切りリスト</param>
        public TextFileAnalyzer(System.Text.Encoding encoding, List<string> sentenceSeparate)
        {
            // This constructor chains to the parameterless base, so it repeats the separator setup
            // itself. A null encoding keeps the access default.
            if (encoding != null)
            {
                ((Access.Text.TextFileAccess)access).TextEncoding = encoding;
            }

            if (sentenceSeparate != null && sentenceSeparate.Count > 0)
            {
                ((Access.Text.TextFileAccess)access).ClearSentenceSeparate();
                foreach (string expression in sentenceSeparate)
                {
                    ((Access.Text.TextFileAccess)access).AddSentenceSeparate(expression);
                }
            }
        }

        /// <summary>
        /// 制限文字列数を取得・設定します。
        /// </summary>
        public int LimitCount
        {
            get
            {
                // LimitCount and IsLimit read and write the file access directly.
                return ((Access.Text.TextFileAccess)access).LimitCount;
            }
            set
            {
                ((Access.Text.TextFileAccess)access).LimitCount = value;
            }
        }

        /// <summary>
        /// 文字列を制限したか
        /// </summary>
        public bool IsLimit
        {
            get { return ((Access.Text.TextFileAccess)access).IsLimit; }
        }

        /// <summary>
        /// テキストファイルにアクセスするインスタンスを作成します。
        /// </summary>
        protected override Access.IVelvevioAccess CreateVelvevioAccess()
        {
            return new Access.Text.TextFileAccess();
        }

        /// <summary>
        /// ナビゲーション情報解析の初期化をします。
        /// </summary>
        /// <param name="contentPath">コンテンツパス</param>
        protected override void InitNaviAnalyze(string contentPath)
        {
            base.InitNaviAnalyze(contentPath);

            // This runs after the base initialization, so TotalTime ends up as the character count
            // that the file access reports as TextLength.
            ContentInfo.TotalTime = ((Access.Text.TextFileAccess)access).TextLength;
        }
    }
}
