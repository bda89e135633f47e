/*
 * Base for multi-volume analyzers. A subclass fills Contents in SetContents, and Parce then picks
 * one entry and returns its path. When there is more than one entry and ContentChoiseEvent has a
 * subscriber, the handler can make the choice by setting Index before the bounds check.
 */
using System;

using System.Collections.Generic;

using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Multi.Element;
using Velvevio.Utility.Content.Event;

namespace Velvevio.Utility.Content.Multi.Analyze.Core
{
    /// <summary>
    /// マルチボリューム用アナライザ抽象クラス
    /// </summary>
    public abstract class AbstractAnalyzer : IAnalyzer
    {
        #region イベント

        /// <summary>
        /// コンテンツ選択にて制御を戻したときのイベント
        /// </summary>
        public event EventHandler<ContentChoiseEventArgs> ContentChoiseEvent;

        #endregion // イベント

        #region プロパティ

        /// <summary>
        /// インデックス
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// コンテンツ
        /// </summary>
        public List<ContentElement> Contents { get; protected set; }

        #endregion // プロパティ

        #region 公開メソッド

        /// <summary>
        /// コンテンツの解析
        /// </summary>
        /// <param name="path">コンテンツのパス</param>
        public string Parce(string path)
        {
            // Reset before each parse so that a choice left from an earlier call does not carry
            // over.
            Index = 0;
            // SetContents must assign Contents before returning true, because the count checks
            // below read it.
            if (this.SetContents(path) == true)
            {
                if((ContentChoiseEvent != null) && (1 < Contents.Count))
                {
                    ContentChoiseEvent(this, new ContentChoiseEventArgs());
                }

                // 返却処理
                if((0 < Contents.Count) && (0 <= Index) && (Index < Contents.Count))
                {
                    return Contents[Index].ContentPath;
                }
            }

            // 返却用ファイルパスがない場合は、空を返却す
            return string.Empty;
        }

        /// <summary>
        /// コンテンツの解析
        /// </summary>
        /// <param name="path">コンテンツのパス</param>
        /// <returns>true:成功、false:失敗（コンテンツではない）</returns>
        public abstract bool SetContents(string path);

        #endregion // 公開メソッド
    }
}
