/*
 * Runs OCR on one dedicated background thread and hands each result back to callers through a
 * process-wide singleton. A caller of OcrThreadRecognit stores the image path and ruby flag in
 * shared fields, signals a CountdownEvent, and polls until the worker sets isComplete. The worker
 * then blocks on the same event until the next request arrives. The engine is loaded lazily on the
 * first request and unloaded when Dispose sets isEnd and wakes the worker. The nested OutJson
 * DataContract classes describe serialized output nested as text, pages, areas, sentences and
 * words with ruby.
 */
namespace Velvevio.Renlevan.Authoring.Utility
{
    using System.Runtime.Serialization;
    using System.Threading;

    using FREngine;

    /// <summary>OCREngine・Singletonクラス</summary>
    public sealed class OcrEngineSingleton : System.IDisposable
    {
        /// <summary>自クラスのインスタンス</summary>
        static private volatile OcrEngineSingleton instance;

        /// <summary>OCRのスレッド同期用のオブジェクト</summary>
        private readonly CountdownEvent condition = new CountdownEvent(1);

        /// <summary>OCRエンジンの状態を管理するオブジェクト</summary>
        private OcrEngineLoader engineLoader;

        /// <summary>エンジンの文書処理パラメータ</summary>
        private FREngine.DocumentProcessingParams documentProcessingParams;

        /// <summary>OCR結果を文章に変換するオブジェクト</summary>
        private ConverterOCR2Text converterOcr;

        /// <summary>OCRのスレッドの終了を判定するフラグ</summary>
        private bool isEnd;

        /// <summary>目指す文章がルビがあるかどうかのフラグ</summary>
        private bool isRuby;

        /// <summary>文章認める解析の完成を判定するフラグ</summary>
        private bool isComplete;

        /// <summary>文章認める結果</summary>
        private string resultText = string.Empty;

        /// <summary>OCRのスレッド用の、スレッドセーフのためのロック</summary>
        private ReaderWriterLock rwl = new ReaderWriterLock();

        /// <summary>OCR対象の画像ファイル名</summary>
        private string imagePath = string.Empty;

        /// <summary>初期化</summary>
        private OcrEngineSingleton()
        {
            // The worker starts at once but blocks in its first Wait until a request or Dispose
            // signals, so constructing the instance does not yet load the engine.
            System.Threading.Thread thOcr = new Thread(new ThreadStart(this.OcrThreadStart));
            thOcr.Start();
        }

        /// <summary>デストラクタ</summary>
        ~OcrEngineSingleton()
        {
            Dispose();
        }

        /// <summary>OCRエンジン状態取得</summary>
        public static OcrEngineSingleton Instance
        {
            get
            {
                // Creates the instance, and with it a new worker thread, only when none is stored
                // yet; later reads return the stored one.
                OcrEngineSingleton getInstance = instance ?? new OcrEngineSingleton();
                instance = getInstance;
                return getInstance;
            }
        }

        /// <summary>OCRの認識をスレッドから実行する</summary>
        /// <param name="path">画像のパス</param>
        /// <param name="isRuby">ルビがあるかどうか</param>
        /// <param name="ocrtext">認識した結果</param>
        public void OcrThreadRecognit(string path, bool isRuby, out string ocrtext)
        {
            try
            {
                // A timeout of -1 waits indefinitely; the writer lock admits one request at a
                // time, because the path, flag and result live in shared fields.
                this.rwl.AcquireWriterLock(-1);

                this.imagePath = path;
                this.isRuby = isRuby;
                // Cleared before signalling so the polling loop below cannot return on the
                // previous request's true value and read an old result.
                this.isComplete = false;
                // Drops the event count from 1 to 0, releasing the worker's Wait.
                this.condition.Signal();

                while (!this.isComplete)
                {
                    // Polls every millisecond; the worker sets isComplete only after resultText
                    // holds this request's text or an empty string.
                    Thread.Sleep(1);
                }

                ocrtext = this.resultText;
            }
            finally
            {
                // Released in finally so an exception here does not leave every later request
                // blocked.
                this.rwl.ReleaseWriterLock();
            }
        }

        /// <summary>終了処理</summary>
        public void Dispose()
        {
            // Set before signalling so that the woken worker fails its loop test, leaves the loop
            // and unloads the engine.
            this.isEnd = true;
            this.condition.Signal();
        }

        /// <summary>OCRスレッド</summary>
        private void OcrThreadStart()
        {
            try
            {
                this.condition.Wait();
                this.condition.Reset();

                this.converterOcr = new ConverterOCR2Text();
                while (!this.isEnd)
                {
                    try
                    {
                        // エンジン初期化
                        if (this.engineLoader == null)
                        {
                            // Runs only on the first pass, so the engine and its processing
                            // parameters are created once and reused for every later image.
                            this.converterOcr.LoadEngine(ref this.engineLoader);
                            this.documentProcessingParams = this.engineLoader.Engine.CreateDocumentProcessingParams();
                        }

                        this.resultText = this.converterOcr.Convert(this.imagePath, this.isRuby, this.documentProcessingParams);
                    }
                    catch (System.Exception)
                    {
                        // Any failure, including one while loading the engine, yields an empty
                        // string instead of ending the thread, so the polling caller still
                        // receives a result.
                        this.resultText = string.Empty;
                    }

                    // Set after resultText is written so the caller reads this request's text.
                    this.isComplete = true;

                    // Blocks until the next request or Dispose signals; the Reset after it returns
                    // the count to 1 so the following Wait blocks again.
                    this.condition.Wait();
                    this.condition.Reset();
                }
            }
            finally
            {
                // Runs when the loop ends.
                this.converterOcr.UnloadEngine();
            }
        }
    }

    /// <summary>JSON出力データクラス</summary>
    public class OutJson
    {
        /// <summary>文章データのクラス</summary>
        [DataContract]
        public class OutText
        {
            /// <summary>名前</summary>
            [DataMember(Name = "Textname")]
            public string Textname { get; set; }

            /// <summary>作成日付</summary>
            [DataMember(Name = "Createdate")]
            public string Createdate { get; set; }

            /// <summary>埋める（ページ）</summary>
            [DataMember(Name = "_Embedded")]
            public System.Collections.Generic.List<OutPage> Emb { get; set; }
        }

        /// <summary>ページのクラス</summary>
        [DataContract]
        public class OutPage
        {
            /// <summary>エリアのリスト</summary>
            [DataMember(Name = "Page")]
            public System.Collections.Generic.List<OutArea> Page { get; set; }
        }

        /// <summary>エリアのクラス</summary>
        [DataContract]
        public class OutArea
        {
            /// <summary>エリア番号</summary>
            [DataMember(Name = "Areano")]
            public int Areano { get; set; }

            /// <summary>エリアの種類</summary>
            [DataMember(Name = "Kind")]
            public string Kind { get; set; }
 
            /// <summary>文章のリスト</summary>
            [DataMember(Name = "Line")]
            public System.Collections.Generic.List<OutSentence> Line { get; set; }
        }

        /// <summary>文章別のクラス</summary>
        [DataContract]
        public class OutSentence
        {
            /// <summary>単語のリスト</summary>
            [DataMember(Name = "Sentence")]
            public System.Collections.Generic.List<OutWord> Sentence { get; set; }
        }

        /// <summary>単語のクラス</summary>
        [DataContract]
        public class OutWord
        {
            /// <summary>単語</summary>
            [DataMember(Name = "Word")]
            public string Word { get; set; }

            /// <summary>ルビ</summary>
            [DataMember(Name = "Ruby")]
            public string Ruby { get; set; }
        }
    }
}
