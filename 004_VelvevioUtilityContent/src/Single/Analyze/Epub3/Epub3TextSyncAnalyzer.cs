using System.Collections.Specialized;


namespace Velvevio.Utility.Content.Single.Analyze.Epub3
{
    /// <summary>
    /// 副次的なコンテンツでは音声を出力せず、
    /// 読み上げテキストの対応位置だけ確定する Epub3 Sync 解析クラスです。
    /// </summary>
    public class Epub3TextSyncAnalyzer : Epub3SyncAnalyzer
    {
        /// <summary>
        /// Epub3TextSyncAnalyzer のインスタンスを初期化します。
        /// </summary>
        /// <param name="skip">抑止したい SMIL の値です。</param>
        public Epub3TextSyncAnalyzer(StringDictionary skip)
            : base(skip)
        {
            skipDictionary = skip;
        }

        /// <summary>
        /// Epub3TextSyncAnalyzer のインスタンスを初期化します。
        /// </summary>
        /// <param name="typeName">この解析で処理を行おうとしている見出しの Type 名です。</param>
        public Epub3TextSyncAnalyzer(string typeName) : base(typeName)
        {
        }

        #region 上位からアクセスされるプロパティ

        /// <summary>
        /// System Text-To-Speech に音声を出力するかどうかを取得するための値です。
        /// </summary>
        /// <value>true の場合は出力します。false の場合は出力しません。</value>
        protected override bool IsAudioOutput
        {
            // Returning false keeps this analyzer from sending speech to System Text-To-Speech.
            // Playback still walks the SMIL and settles which text position matches each step.
            get { return false; }
        }

        #endregion
    }
}
