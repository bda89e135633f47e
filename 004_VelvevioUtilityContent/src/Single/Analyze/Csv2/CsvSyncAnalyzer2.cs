/*
 * Variant of the CSV sync analyzer for records where text rows carry a combined comment and speech
 * field plus a TTS type, and audio rows carry their own ID, file name, offset, length and sync
 * type. SetSyncInfo builds the same par and seq tree shape as the base class, but only text
 * phrases are put into syncHashtable; audio nodes exist only in the tree. ConvertElement uses
 * GetComment and GetSapiVoice to split the comment attribute at the "<sapivoice>" marker.
 */
using System;
using System.Windows.Forms;
using Velvevio.Utility.Content.Access;
using Velvevio.Utility.Content.Element;
using Velvevio.Utility.Content.Single.Analyze.Csv;

namespace Velvevio.Utility.Content.Single.Analyze.Csv2
{
    /// <summary>
    /// CSVファイルを解析する機能を提供するクラスです。
    /// </summary>
    public class CsvSyncAnalyzer2 : CsvSyncAnalyzer
    {
        #region 内部定数
        /// <summary>
        /// 発話タグのタイプを表す定数値。
        /// </summary>
        private const short TypeTtsSapi = 8;

        /// <summary>
        /// SAPIVoice属性が含まれているかどうかを判定するマークとなる文字列。
        /// </summary>
        private const string TypeSapiVoiceSplit = "<sapivoice>";
        #endregion

        #region コンストラクタ
        /// <summary>
        /// CsvSyncAnalyzer2クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="access">アクセス情報。</param>
        public CsvSyncAnalyzer2(IVelvevioAccess access)
            : base(access)
        {
        }
        #endregion

        #region 内部関数
        /// <summary>
        /// 同期情報を作成します。
        /// </summary>
        protected override void SetSyncInfo()
        {
            // Starts a fresh root tree on every rebuild; the base OpenSyncContent calls this only
            // when the section changes.
            syncTreeNode = new TreeNode();
            syncTreeNode.Tag = new SeqElement();

            TreeNode sectionNode = null;
            TreeNode expandNode = null;
            syncHashtable.Clear();

            // Only the records of the section named by SectionID are read, in the order the access
            // object returns them.
            object[] secPhraseNodes = dom.GetElements("secphrase", SectionID);
            if (secPhraseNodes != null)
            {
                // Carries the last non-empty text path forward to text records that leave theirs
                // empty.
                string textFile = null;
                foreach (object secPhase in secPhraseNodes)
                {
                    BaseElement baseElement = ConvertElement(secPhase);
                    // Records that ConvertElement does not recognise give null and are skipped
                    // without changing sectionNode or expandNode.
                    if (baseElement == null)
                    {
                        continue;
                    }

                    if (baseElement is TextElement)
                    {
                        TextElement textElement = (TextElement)baseElement;
                        ParElement parElement = new ParElement();
                        // スキッパブルの場合の設定値。
                        if (dom.GetName(secPhase).Equals("skippable"))
                        {
                            // A skippable record marks its par as skippable and copies its
                            // skippable type and value.
                            parElement.IsSkippable = true;
                            parElement.SkippableType = GetSkippableType(secPhase);
                            parElement.Value = dom.GetValue(secPhase);
                        }
                        sectionNode = new TreeNode();
                        sectionNode.Tag = parElement;
                        syncTreeNode.Nodes.Add(sectionNode);
                        // For example, a record with textpath "p1.html" followed by one with an
                        // empty path gives both records "p1.html".
                        if (string.IsNullOrEmpty(textElement.Url))
                        {
                            textElement.Url = textFile;
                        }
                        else
                        {
                            textFile = textElement.Url;
                        }

                        TreeNode textNode = new TreeNode();
                        textNode.Tag = baseElement;
                        sectionNode.Nodes.Add(textNode);
                        // Only text phrases are indexed by sync ID; audio nodes added below stay
                        // reachable only through the tree.
                        syncHashtable.Add(baseElement.SyncID, textNode);
                        // Resetting expandNode makes the next run of audio rows open a new seq
                        // node under this par.
                        expandNode = null;
                    }
                    else if (baseElement is AudioElement)
                    {
                        // An audio row before any text row leaves sectionNode null, so the Add
                        // throws and the open fails.
                        if (expandNode == null)
                        {
                            expandNode = new TreeNode();
                            expandNode.Tag = new SeqElement();
                            sectionNode.Nodes.Add(expandNode);
                        }

                        // The audio element sits in the seq node but, unlike in the base class, is
                        // not registered in syncHashtable.
                        TreeNode audioNode = new TreeNode();
                        audioNode.Tag = baseElement;
                        expandNode.Nodes.Add(audioNode);
                    }
                }
            }
        }

        /// <summary>
        /// BaseElementに変換する
        /// </summary>
        /// <param name="obj">XmlNode</param>
        /// <returns>変換後のインスタンス。</returns>
        protected override BaseElement ConvertElement(object obj)
        {
            if (obj != null)
            {
                if (obj is TreeNode)
                {
                    return (BaseElement)((TreeNode)obj).Tag;
                }

                string name = dom.GetName(obj);
                switch (name)
                {
                    case "section":
                    case "skippable":
                    case "group":
                    case "sentence":
                        {
                            TextElement element = new TextElement();
                            switch (name)
                            {
                                case "section":
                                    element.TextType = ElementType.Section;
                                    break;
                                case "skippable":
                                    element.TextType = ElementType.Skippable;
                                    break;
                                case "group":
                                    element.TextType = ElementType.Block;
                                    break;
                                case "sentence":
                                    element.TextType = ElementType.Text;
                                    break;
                            }

                            // Non-section rows use phraseid for both NaviID and SyncID; sections
                            // take their NaviID from sectionid.
                            string phrase = dom.GetAttribute(obj, "phraseid");
                            if (name.Equals("section"))
                            {
                                element.NaviID = dom.GetAttribute(obj, "sectionid");
                            }
                            else
                            {
                                element.NaviID = phrase;
                            }
                            element.SyncID = phrase;
                            element.TextID = dom.GetAttribute(obj, "textid");
                            element.Url = dom.GetAttribute(obj, "textpath");
                            // mark must read "true" or "false", ignoring case; any other value
                            // throws.
                            element.Mark = bool.Parse(dom.GetAttribute(obj, "mark"));

                            //「コメント<sapivoice>試聴用の読み上げ用データ」形式の
                            //コメント文字列からコメント部分(sapiタグがなければ全行)を抽出する。
                            element.Comment = this.GetComment(dom.GetAttribute(obj, "comment"));

                            //SAPI発話で再生する場合、試聴中に利用するテキストを設定
                            element.SapiVoice = this.GetSapiVoice(dom.GetAttribute(obj, "comment"));

                            // The TTS type comes from the attribute named "0" as it stands. A
                            // value that is not a number within the short range throws.
                            string ttstype = dom.GetAttribute(obj, "0");
                            element.TtsType = short.Parse(ttstype);
                            return element;
                        }

                    case "audio":
                        {
                            AudioElement element = new AudioElement();
                            // Audio rows take their SyncID from audioId, not from phraseid.
                            element.SyncID = dom.GetAttribute(obj, "audioId");
                            // The audio file named by the "name" attribute is resolved relative to
                            // the access object's Path.
                            element.AudioPath = new Uri(new Uri(dom.Path), dom.GetAttribute(obj, "name")).LocalPath;
                            // The end is derived from the start plus the length: offset 1500 and
                            // length 2500 give MillsEnd 4000. A non-numeric offset or length
                            // throws.
                            element.MillsBegin = long.Parse(dom.GetAttribute(obj, "offset"));
                            element.Length = long.Parse(dom.GetAttribute(obj, "length"));
                            element.MillsEnd = element.MillsBegin + element.Length;
                            // synctype must parse as a short, or the open fails.
                            element.SyncType = short.Parse(dom.GetAttribute(obj, "synctype"));
                            return element;
                        }
                }
            }
            return null;
        }
        #endregion
        #region 内部関数
        /// <summary>
        /// コメント値を取得する。
        /// </summary>
        /// <param name="text">「コメント<sapivoice>試聴用の読み上げ用データ」形式の文字列</param>
        /// <returns>コメント値。</returns>
        protected string GetComment(string text)
        {
            // Returns the text before the first marker. For example, "Intro<sapivoice>read this"
            // gives "Intro", "plain" gives "plain", and null or empty gives "".
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }

            //sapi属性があるか？
            if (0 <= text.IndexOf(TypeSapiVoiceSplit))
            {
                //sapi属性１テキストは不要。コメント部分のみ取得。
                return text.Split(new string[] { TypeSapiVoiceSplit }, StringSplitOptions.None)[0];
            }

            //属性がなければ全行Comment
            return text;
        }

        /// <summary>
        /// SAPIVoice値を取得する。
        /// </summary>
        /// <param name="text">「コメント<sapivoice>試聴用の読み上げ用データ」形式の文字列</param>
        /// <returns>SAPIVoice値。</returns>
        protected string GetSapiVoice(string text)
        {
            // Returns the text between the first and second markers. For example,
            // "Intro<sapivoice>read this" gives "read this", "a<sapivoice>b<sapivoice>c" gives
            // "b", and text without a marker gives "".
            if (string.IsNullOrEmpty(text))
            {
                //空の場合は空文字を返す
                return string.Empty;
            }

            //属性が含まれる場合
            if (0 <= text.IndexOf(TypeSapiVoiceSplit))
            {
                //コメント部分は不要なので、SAPIVOICEの値だけを抽出した値を返す
                return text.Split(new string[] { TypeSapiVoiceSplit }, StringSplitOptions.None)[1];
            }
            
            //上記以外は、空で返す
            return string.Empty;
        }
        #endregion

    }
}
