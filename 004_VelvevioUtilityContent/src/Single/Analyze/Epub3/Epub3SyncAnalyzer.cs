/*
 * Turns an EPUB3 media-overlay SMIL document into sync elements by reading it through an XML
 * accessor. SetSyncInfo picks the single body element as root. It also reads the total elapsed
 * time from meta elements and the duration from body's first child, leaving -1 where nothing is
 * found. The navigation overrides depend on root being set by SetSyncInfo: at the Begin and End
 * markers they step into body's first or last child instead of using the base step. ConvertElement
 * maps text, audio, par and seq to their element types. Skip names come from type attributes, and
 * pagebreak entries are looked up in the skip dictionary passed to the constructor.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Single.Analyze.Core;
using Velvevio.Utility.Content.Access.Xml;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Convert;

namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
    /// <summary>
    /// Epub3用シンクロ解析器です。
    /// </summary>
    public class Epub3SyncAnalyzer : AbstractSyncAnalyzer
    {
        /// <summary>
        /// 要素の<see cref="AbstractDocument"/>での要素本体を表すオブジェクトを取得もしくは設定します。
        /// </summary>
        protected object root;

        /// <summary>
        /// スキップ情報の名称を保有するDictionary
        /// </summary>
        protected StringDictionary skipDictionary;

        /// <summary>
        /// スキップ情報の名称を渡して<see cref="Epub3SyncAnalyzer"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="skip">スキップ情報</param>
        public Epub3SyncAnalyzer(StringDictionary skip)
        {
            // May be null, since every lookup below checks for null first; StringDictionary keys
            // compare case-insensitively, so file-name lookups ignore case.
            skipDictionary = skip;
        }

        /// <summary>
        /// パスを渡して<see cref="AbstractSyncAnalyzer"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="typeName">解析するSMIL文書のパス</param>
        public Epub3SyncAnalyzer(string typeName)
            : base(typeName)
        {
        }

        /// <summary>
        /// 要素本体の文字列。継承先にて具体的な文字列を返します。
        /// </summary>
        protected string RootName
        {
            // Name of the element SetSyncInfo takes as root and that HasParent treats as the top,
            // so its children report no parent.
            get
            {
                return "body";
            }
        }

        /// <summary>
        /// SMIL文書情報の文字列。継承先にて具体的な文字列を返します。
        /// </summary>
        protected string InfoName
        {
            // SetSyncInfo scans every element with this name for name/content attribute pairs.
            get
            {
                return "meta";
            }
        }


        /// <summary>
        /// SMIL文書に含まれているAudio要素を、出力対象とするかを取得します。
        /// 音声合成出力の場合は、出力対象とせず、
        /// その他の場合は、出力対象とするので、継承先でオーバーライドして下さい。
        /// </summary>
        protected virtual bool IsAudioOutput
        {
            // A subclass returning false makes ConvertElement turn each audio element into a plain
            // BaseElement instead of an AudioElement.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// 次の場所へ位置します。
        /// </summary>
        protected override void SetNextElement()
        {
            // The Begin marker has no node to step from, so the position moves to body's first
            // child element rather than using the base step.
            if (Current.Type == ElementType.Begin)
            {
                current = dom.GetFirstChildElement(root);
                Current = ConvertElement(current);
            }
            else
            {
                base.SetNextElement();
            }
        }

        /// <summary>
        /// 前の場所へ位置します。
        /// </summary>
        protected override void SetPrevElement()
        {
            // Mirror of SetNextElement: from the End marker the position moves to body's last
            // child element.
            if (Current.Type == ElementType.End)
            {
                current = dom.GetLastChildElement(root);
                Current = ConvertElement(current);
            }
            else
            {
                base.SetPrevElement();
            }
        }

        /// <summary>
        /// 解析対象の<see cref="IVelvevioAccess"/>を生成します。
        /// 継承先で具体的なオブジェクトを生成して下さい。
        /// </summary>
        /// <returns>解析対象オブジェクト</returns>
        protected override IVelvevioAccess CreateVelvevioDom()
        {
            // Each call returns a new XmlAccessByLinq instance.
            return new XmlAccessByLinq();
        }

        /// <summary>
        /// SMIL文書の情報を設定します。
        /// </summary>
        protected override void SetSyncInfo()
        {
            // Reset first so root never keeps a value from an earlier call when this document has
            // zero or several body elements.
            root = null;

            // 本体要素を指定します。
            object[] array = dom.GetElements(RootName);
            // Only a single body is accepted; with none or more than one, root stays null.
            if (array.Count() == 1)
            {
                root = array[0];
            }

            // 各値の初期化
            TimeInThisFile = -1;
            TotalElapsedTime = -1;

            // meta要素から情報を読込ます。
            object[] metaArray = dom.GetElements(InfoName);
            if (metaArray != null)
            {
                foreach (object obj in metaArray)
                {
                    // 各値の取得
                    string name = dom.GetAttribute(obj, "name");        // 名称
                    string content = dom.GetAttribute(obj, "content");  // 値

                    // nameが存在する場合
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(content))
                    {
                        // Only name is trimmed; content goes to the converter as read. The match
                        // ignores case, and if several meta elements match, the last one read
                        // wins.
                        name = name.Trim();

                        // ファイルの合計時間
                        if (name.Equals("dtb:totalElapsedTime", StringComparison.OrdinalIgnoreCase))
                        {
                            TotalElapsedTime = ConvertString.TimeToMills(content);
                        }
                    }
                }
            }

            // par要素から情報を読込ます。
            object firstObj = dom.GetFirstChildElement(root);
            string dur = dom.GetAttribute(firstObj, "dur"); // 再生時間
            if (!string.IsNullOrEmpty(dur))
            {
                TimeInThisFile = ConvertString.TimeToMills(dur);
            }
        }

        /// <summary>
        /// 要素が親要素を持つのかを判定し、結果をbool型で返します。
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns>要素が親要素を持つの</returns>
        protected override bool HasParent(object obj)
        {
            // Elements with no parent and direct children of body both return false, so children
            // of body count as top-level.
            object parent = dom.GetParentElement(obj);
            if (parent == null)
            {
                return false;
            }

            if (RootName.Equals(dom.GetName(parent), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 要素が子要素を持つのかを判定し、結果をbool型で返します。
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns>要素が子要素を持つの</returns>
        protected override bool HasElements(object obj)
        {
            if (dom.GetFirstChildElement(obj) == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 次の要素が存在するかどうか
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns>次の要素が存在するかどうか</returns>
        protected override bool HasNext(object obj)
        {
            // At the Begin marker obj is ignored and the answer is whether body has any child
            // element, matching where SetNextElement moves next.
            if (Current.Type == ElementType.Begin)
            {
                return HasElements(root);
            }
            else
            {
                if (dom.GetNextElement(obj) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 前の要素が存在するかどうか
        /// </summary>
        /// <param name="obj">要素</param>
        /// <returns>前の要素が存在するかどうか</returns>
        protected override bool HasPrev(object obj)
        {
            // At the End marker the answer is whether body has any child element, matching where
            // SetPrevElement moves next.
            if (Current.Type == ElementType.End)
            {
                return HasElements(root);
            }
            else
            {
                if (dom.GetPrevElement(obj) == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 要素情報から<see cref="BaseElement"/>を生成します。
        /// </summary>
        /// <param name="obj">変換対象の要素</param>
        /// <returns>変換要素</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            // ID属性の取得
            string id = dom.GetAttribute(obj, "id");

            // Names are lower-cased before matching, so TEXT and text map alike; any unrecognised
            // name yields a plain BaseElement.
            switch (dom.GetName(obj).ToLower())
            {
                case "text":
                    {
                        TextElement syncText = new TextElement();
                        syncText.SyncID = id;

                        // テキストの参照先の取得
                        string src = dom.GetAttribute(obj, "src");
                        if (!string.IsNullOrEmpty(src))
                        {
                            // Example: src "chapter1.xhtml#s3" splits into "chapter1.xhtml" and
                            // "s3"; the file part is resolved against dom.Path to a local path and
                            // s3 becomes both TextID and NaviID. With "#s3" the file part is empty
                            // and Url becomes an empty string; parts after a second '#' are
                            // ignored.
                            string[] array = src.Split('#');
                            if (!string.IsNullOrEmpty(array[0]))
                            {
                                // dom.Path must form an absolute URI, since the Uri(string)
                                // constructor rejects relative paths.
                                syncText.Url = new Uri(new Uri(dom.Path), array[0]).LocalPath;
                            }
                            else
                            {
                                syncText.Url = string.Empty;
                            }

                            if (1 < array.Length)
                            {
                                syncText.TextID = array[1];
                                syncText.NaviID = array[1];
                            }

                            // スキップ情報の設定
                            object parent = dom.GetParentElement(obj);
                            // The skip name comes from the type attribute of the text's parent,
                            // and it is only set when src is present because this block sits
                            // inside the src check.
                            string type = dom.GetAttribute(parent, "type");
                            if (!string.IsNullOrEmpty(type))
                            {
                                // The comparison is case-sensitive. For a pagebreak the key is src
                                // with ".xhtml" removed and the fragment kept: "p12.xhtml#pg12"
                                // gives "p12#pg12". Without a matching entry the name stays
                                // "normal". Any other type is copied as the skip name.
                                if (type.Equals("pagebreak"))
                                {
                                    string fileName = src.Replace(".xhtml", string.Empty);
                                    
                                    // 初期設定では、normalを設定
                                    syncText.SkipName = "normal";
                                    
                                    // スキップ情報がある場合、スキップ情報を設定
                                    if (skipDictionary != null && skipDictionary.ContainsKey(fileName))
                                    {
                                        syncText.SkipName = skipDictionary[fileName];
                                    }
                                }
                                else
                                {
                                    syncText.SkipName = type;
                                }
                            }
                        }

                        return syncText;
                    }
                case "audio":
                    {
                        // A placeholder element is returned rather than null, so the caller still
                        // receives an element when audio output is off.
                        if (IsAudioOutput == false)
                        {
                            return new BaseElement();
                        }

                        AudioElement syncAudio = new AudioElement();
                        syncAudio.SyncID = id;

                        // オーディオ要素の取得
                        SetAudioInfo(obj, syncAudio);

                        return syncAudio;
                    }
                case "par":
                    {
                        ParElement syncPar = new ParElement();
                        syncPar.SyncID = id;

                        // ナビゲーション用IDを取得
                        string src = dom.GetAttribute(obj, "src");
                        if (!string.IsNullOrEmpty(src))
                        {
                            // Only the part after the first '#' is kept as NaviID; the file part
                            // is not used for par.
                            string[] array = src.Split('#');
                            if (1 < array.Length)
                            {
                                syncPar .NaviID = array[1];
                            }
                        }

                        // オーバーライド情報の設定
                        ConvertCustomTest(obj, syncPar);

                        return syncPar;
                    }
                case "seq":
                    {
                        // SeqElement is passed to ConvertCustomTest as a ParElement, so seq gets
                        // the same override and skip handling as par.
                        SeqElement syncSeq = new SeqElement();
                        syncSeq.SyncID = id;

                        // ナビゲーション用IDを取得
                        string src = dom.GetAttribute(obj, "src");
                        if (!string.IsNullOrEmpty(src))
                        {
                            // As for par, only the fragment after the first '#' becomes NaviID.
                            string[] array = src.Split('#');
                            if (1 < array.Length)
                            {
                                syncSeq.NaviID = array[1];
                            }
                        }

                        // オーバーライド情報の設定
                        ConvertCustomTest(obj, syncSeq);

                        return syncSeq;
                    }
                default:
                    {
                        // Elements such as body or meta, or any unknown name, become a plain
                        // BaseElement with no id.
                        return new BaseElement();
                    }
            }
        }

        /// <summary>
        /// <see cref="AudioElement"/>の情報を設定します。
        /// </summary>
        /// <param name="obj">変換対象の要素</param>
        /// <param name="audioElement">変換対象のAudioElement</param>
        protected void SetAudioInfo(object obj, AudioElement audioElement)
        {
            // オーディオ要素の取得
            string src = dom.GetAttribute(obj, "src");
            // Without src, AudioPath keeps the value the new AudioElement started with.
            if (!string.IsNullOrEmpty(src))
            {
                audioElement.AudioPath = new Uri(new Uri(dom.Path), src).LocalPath;
            }

            // 再生開始時間の取得
            string clipbegin = dom.GetAttribute(obj, "clip-begin");
            // The hyphenated clip-begin is tried first; clipbegin is read only when it is missing
            // or empty.
            if (string.IsNullOrEmpty(clipbegin))
            {
                // 音声合成出力で使用されているタグです。
                clipbegin = dom.GetAttribute(obj, "clipbegin");
            }

            // When neither attribute is present MillsBegin is not assigned.
            if (!string.IsNullOrEmpty(clipbegin))
            {
                audioElement.MillsBegin = ConvertString.TimeToMills(clipbegin);
            }

            // 再生終了時間の取得
            string clipend = dom.GetAttribute(obj, "clip-end");
            if (string.IsNullOrEmpty(clipend))
            {
                // 音声合成出力で使用されているタグです。
                clipend = dom.GetAttribute(obj, "clipend");
            }

            // When neither end attribute is present MillsEnd is not assigned; SyncType is set to
            // AudioElement.Sync in every case.
            if (!string.IsNullOrEmpty(clipend))
            {
                audioElement.MillsEnd = ConvertString.TimeToMills(clipend);
            }

            // 再生方法
            audioElement.SyncType = AudioElement.Sync;
        }

        /// <summary>
        /// オーバライド・スキップ情報を変更します
        /// </summary>
        /// <param name="obj">変換対象の要素</param>
        /// <param name="par">変換対象のパー要素</param>
        private void ConvertCustomTest(object obj, ParElement par)
        {
            string customTest = dom.GetAttribute(obj, "type");
            // Any non-empty type makes the element skippable, skipped and overridden; the type
            // value only decides Value.
            if (!string.IsNullOrEmpty(customTest))
            {
                par.IsSkippable = true;
                par.IsSkip = true;

                par.IsOverride = true;

                // Case-sensitive as in the text branch, but here the key comes from the src of the
                // par's first text child: "p12.xhtml" gives "p12". With no text child, no src or
                // no matching key, Value stays "normal".
                if (customTest.Equals("pagebreak"))
                {
                    // 初期設定では、normalを設定
                    par.Value = "normal";

                    object[] m = dom.GetChildElements(obj, "text");

                    if (m != null && m.Count() > 0)
                    {
                        object t = m.First();
                        string src = dom.GetAttribute(t, "src");

                        if (!string.IsNullOrEmpty(src))
                        {
                            string fileName = src.Replace(".xhtml", string.Empty);

                            // スキップ情報がある場合、スキップ情報を設定
                            if (skipDictionary != null && skipDictionary.ContainsKey(fileName))
                            {
                                par.Value = skipDictionary[fileName];
                            }
                        }
                    }

                    // Returning here keeps the lookup result from being overwritten by the raw
                    // type below.
                    return;
                }

                // Any other type, for example "note", is stored as Value unchanged.
                par.Value = customTest;
            }
        }
    }
}
