/*
 * Provides one process-wide text-to-speech front end that owns two speech decoders, a sommelier
 * decoder and a SAPI-backed decoder, and exposes the selected one through Decoder. A
 * ReaderWriterLockSlim guards the decoder fields: property setters, decoder switching, voice and
 * dictionary changes and release take the write lock, while reads, text analysis and synthesis
 * take the read lock. On the text side, ConvertSpeechText turns marked-up text into speakable
 * text. It strips tags and resolves ruby annotations by asking the sommelier engine for readings
 * through ConvertTtsText and ConvertNarrowKatakana, then decodes HTML entities and collapses
 * multi-character text elements. The static paths must be set before the first Instance access,
 * because the private constructor reads them once when it opens the voice.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Velvevio.Utility.Audio.Decoder;

namespace Velvevio.Renlevan.Player.Models
{
    /// <summary>
    ///  TTS用シングルトンクラス
    /// </summary>
    public sealed class TtsSingleton : IDisposable
    {
        /// <summary>
        /// Buffer size passed as the first argument to OpenVoice whenever ChangeVoice opens a voice
        /// file.
        /// </summary>
        const int WORK_SIZE = 10000000;

        /// <summary>
        /// Created lazily by the Instance getter on first access and not replaced afterwards;
        /// ReleaseTTS and Dispose free the decoders but leave this reference in place.
        /// </summary>
        private static volatile TtsSingleton instance;

        /// <summary>
        /// 音声合成するデコーダー
        /// </summary>
        SommelierDecoder sommelierDecoder;
        /// <summary>
        /// Created in the constructor with its output format set to 22 kHz, 16-bit mono; SapiSpeed,
        /// SapiVolume and SapiVoice forward to it under the lock.
        /// </summary>
        TtsDecoder sapiDecoder;
        /// <summary>
        /// The constructor points this at sommelierDecoder. After that, only SetOriginal and
        /// SetSapi reassign it, always under the write lock, to one of the two decoders, and
        /// ReleaseTTS clears it.
        /// </summary>
        IAudioDecoder currentDecoder;

        /// <summary>
        /// 読み書きロック
        /// </summary>
        private ReaderWriterLockSlim rwlock;

        /// <summary>
        /// 音声合成文字列変換用
        /// </summary>
        private StringBuilder convertBuilder;

        /// <summary>
        /// ルビタグ拾い用正規表現
        /// </summary>
        private Regex regexRuby;

        /// <summary>
        /// ｒｔタグ拾い用正規表現
        /// </summary>
        private Regex regexRt;

        /// <summary>
        /// ｒｐタグ拾い用正規表現
        /// </summary>
        private Regex regexRp;

        /// <summary>
        /// タグ拾い用正規表現
        /// </summary>
        private Regex regexTag;

        /// <summary>
        /// 空白拾い用正規表現（タグ間の空白用）
        /// </summary>
        private Regex regexSpace;

        /// <summary>
        /// AITalk合成結果解析用の正規表現
        /// </summary>
        private Regex regexTts;

        /// <summary>
        /// 半角カタカナ解析用の正規表現
        /// </summary>
        private Regex regexNarrowKata;

        /// <summary>
        /// 平仮名解析用の正規表現
        /// </summary>
        private Regex regexHiragana;

        /// <summary>
        /// 解放済みかどうか
        /// </summary>
        bool disposed;

        /// <summary>
        /// ボイスファイルのパス
        /// </summary>
        public static string VoicePath { get; set; }

        /// <summary>
        /// ユーザー辞書のパス
        /// </summary>
        public static string DicPath { get; set; }

        /// <summary>
        /// オプションファイルのパス
        /// </summary>
        public static string OptionPath { get; set; }


        /// <summary>
        /// 音声合成デコーダ
        /// </summary>
        public IAudioDecoder Decoder
        {
            get
            {
                // The read lock orders this read against SetOriginal, SetSapi and ReleaseTTS,
                // which change the field under the write lock; after ReleaseTTS the result is
                // null.
                rwlock.EnterReadLock();
                try
                {
                    return currentDecoder;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// SAPI速度
        /// </summary>
        public int SapiSpeed
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    return this.sapiDecoder.Speed;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
            set
            {
                rwlock.EnterWriteLock();
                try
                {
                    this.sapiDecoder.Speed = value;
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// SAPI音量
        /// </summary>
        public int SapiVolume
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    return this.sapiDecoder.Volume;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
            set
            {
                rwlock.EnterWriteLock();
                try
                {
                    this.sapiDecoder.Volume = value;
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// SAPIの音声
        /// </summary>
        public string SapiVoice
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    return this.sapiDecoder.Voice;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
            set
            {
                rwlock.EnterWriteLock();
                try
                {
                    // Null or empty voice names are ignored, so the previously selected SAPI voice
                    // stays in effect.
                    if (!string.IsNullOrEmpty(value))
                    {
                        this.sapiDecoder.Voice = value;
                    }
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// ソミリエ初期化したかどうか
        /// </summary>
        public bool IsOriginalInit
        {
            get
            {
                return sommelierDecoder.IsInit;
            }
        }

        /// <summary>
        /// Original速度
        /// </summary>
        public int OriginalSpeed
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    return this.sommelierDecoder.Speed;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
            set
            {
                rwlock.EnterWriteLock();
                try
                {
                    this.sommelierDecoder.Speed = value;
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Original音量
        /// </summary>
        public int OriginalVolume
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    return this.sommelierDecoder.Volume;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
            set
            {
                rwlock.EnterWriteLock();
                try
                {
                    this.sommelierDecoder.Volume = value;
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// ポーズ時間（単位はミリ秒）
        /// </summary>
        public int Pause
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    // The decoder stores a level, not milliseconds. Levels 0 to 4 step by 50 ms
                    // from 100 and levels 5 and up step by 100 ms, so level 2 reads as 200 and
                    // level 6 as 500. A negative level falls through to 400.
                    int value = this.sommelierDecoder.Pause;
                    if (0 <= value && value <= 4)
                    {
                        return (50 * value + 100);
                    }
                    else if (5 <= value)
                    {
                        return (100 * value - 100);
                    }
                    return 400;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
            set
            {
                rwlock.EnterWriteLock();
                try
                {
                    // Milliseconds are mapped to the nearest level using midpoints between the
                    // getter's values. For example, 320 lies in 275 to 350 and stores 4, which
                    // reads back as 300. Anything under 125, negatives included, stores 0, and
                    // anything from 750 up stores 9.
                    if (value < 125)
                    {
                        this.sommelierDecoder.Pause = 0;
                    }
                    else if (125 <= value && value < 175)
                    {
                        this.sommelierDecoder.Pause = 1;
                    }
                    else if (175 <= value && value < 225)
                    {
                        this.sommelierDecoder.Pause = 2;
                    }
                    else if (225 <= value && value < 275)
                    {
                        this.sommelierDecoder.Pause = 3;
                    }
                    else if (275 <= value && value < 350)
                    {
                        this.sommelierDecoder.Pause = 4;
                    }
                    else if (350 <= value && value < 450)
                    {
                        this.sommelierDecoder.Pause = 5;
                    }
                    else if (450 <= value && value < 550)
                    {
                        this.sommelierDecoder.Pause = 6;
                    }
                    else if (550 <= value && value < 650)
                    {
                        this.sommelierDecoder.Pause = 7;
                    }
                    else if (650 <= value && value < 750)
                    {
                        this.sommelierDecoder.Pause = 8;
                    }
                    else if (750 <= value)
                    {
                        this.sommelierDecoder.Pause = 9;
                    }

                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// 終端ポーズ幅（単位はミリ秒）
        /// </summary>
        public int EndPause
        {
            get
            {
                rwlock.EnterReadLock();
                try
                {
                    // Unlike Pause, the value passes to and from the decoder unchanged.
                    return this.sommelierDecoder.EndPause;
                }
                finally
                {
                    rwlock.ExitReadLock();
                }
            }
            set
            {
                rwlock.EnterWriteLock();
                try
                {
                    this.sommelierDecoder.EndPause = value;
                }
                finally
                {
                    rwlock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Originalを使っている
        /// </summary>
        public bool IsUseOriginal()
        {
            rwlock.EnterReadLock();
            try
            {
                // After ReleaseTTS the field is null, so the type test fails and false is
                // returned.
                if (currentDecoder is SommelierDecoder) return true;
            }
            finally
            {
                rwlock.ExitReadLock();
            }
            return false;
        }

        /// <summary>
        /// Originalを使う
        /// </summary>
        /// <returns>切り替わったかどうか</returns>
        public bool SetOriginal()
        {
            rwlock.EnterWriteLock();
            bool ret = false;
            try
            {
                // Returns true only when the selection actually changed, so a caller can tell
                // whether the sommelier decoder was already current.
                if (!currentDecoder.Equals(sommelierDecoder))
                {
                    ret = true;
                    currentDecoder = sommelierDecoder;
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
            return ret;
        }

        /// <summary>
        /// SAPIを使う
        /// </summary>
        /// <returns>切り替わったかどうか</returns>
        public bool SetSapi()
        {
            rwlock.EnterWriteLock();
            bool ret = false;
            try
            {
                // As in SetOriginal, true means the SAPI decoder was not current before this call.
                if (!currentDecoder.Equals(sapiDecoder))
                {
                    ret = true;
                    currentDecoder = sapiDecoder;
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
            return ret;
        }

        /// <summary>
        /// TTSを解放する
        /// </summary>
        public void ReleaseTTS()
        {
            // The write lock waits until every read-locked call has left, including an
            // OutputToAudioStream in progress, so no decoder is disposed under such a call. Each
            // decoder is disposed once and nulled, so a repeated call only clears currentDecoder
            // again.
            rwlock.EnterWriteLock();
            try
            {
                if (sommelierDecoder != null)
                {
                    ((IAudioDecoder)sommelierDecoder).Dispose();
                    sommelierDecoder = null;
                }
                if (sapiDecoder != null)
                {
                    sapiDecoder.Dispose();
                    sapiDecoder = null;
                }
                currentDecoder = null;
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ユーザー辞書を変更
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>成功か失敗</returns>
        public bool ChangeUserDic(string path)
        {
            // A path that does not exist counts as success and leaves the decoder's dictionary
            // unchanged; only an existing file reaches the decoder, and the decoder's own result
            // is returned.
            rwlock.EnterWriteLock();
            try
            {
                //フル辞書が無くても、エンジンは動く仕様
                if (File.Exists(path))
                {
                    return sommelierDecoder.ChangeUserDic(path);
                }
                else
                {
                    return true;
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// ボイスファイルを変更
        /// </summary>
        /// <param name="path">パス</param>
        /// <returns>成功か失敗</returns>
        public bool ChangeVoice(string path)
        {
            rwlock.EnterWriteLock();
            try
            {
                // Unlike ChangeUserDic, a missing file here is a failure. DicPath and OptionPath
                // are read at call time, so setting them first changes what the voice is opened
                // with.
                if (File.Exists(path))
                {
                    return sommelierDecoder.OpenVoice(WORK_SIZE, path, DicPath, OptionPath);
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                rwlock.ExitWriteLock();
            }
        }

        /// <summary>
        /// 言語変換（コールバックを指定しない文字列変換用）
        /// </summary>
        /// <param name="text">合成するテキスト文字列</param>
        /// <param name="wordPron">[OUT]合成結果格納用文字列</param>
        /// <returns>エラーコード</returns>        
        public int TextToWordPron(String text, StringBuilder wordPron)
        {
            // Analysis always uses the sommelier decoder, whichever decoder is current. The read
            // lock lets several analyses run together while setters and ReleaseTTS wait.
            rwlock.EnterReadLock();
            try
            {
                return sommelierDecoder.TextToWordPron(text, wordPron);
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// 半角カタカナ合成結果を実際に読む全角文字に変換
        /// </summary>
        /// <param name="pron">変換したい文字列</param>
        /// <returns>変換後の文字</returns>
        public string ConvertNarrowKatakana(String pron)
        {
            //コンバートビルダー初期化
            convertBuilder.Clear();

            // Only runs of half-width katakana are kept and concatenated, so brackets, commas and
            // any other characters in the engine output are dropped before the replacements below.
            MatchCollection mc = regexNarrowKata.Matches(pron);
            foreach (Match m in mc)
            {
                if (!string.IsNullOrEmpty(m.Value))
                {
                    convertBuilder.Append(m.Value);
                }
            }

            //変換汎用
            convertBuilder.Replace("ｶﾟ", "ｶﾞ")
                        .Replace("ｷﾟ", "ｷﾞ")
                        .Replace("ｸﾟ", "ｸﾞ")
                        .Replace("ｹﾟ", "ｹﾞ")
                        .Replace("ｺﾟ", "ｺﾞ");

            //伸ばし棒変換
            //アー段（ｱｰ、ｶｰ、ﾀｰ、ﾅｰ、ﾊｰ、ﾏｰ、ﾔｰ、ﾗｰ、ﾜｰ、ガー、ザー、ダー、バー、パー）
            convertBuilder.Replace("ｱｰ", "ｱｱ").Replace("ｲｰ", "ｲｲ").Replace("ｳｰ", "ｳｳ").Replace("ｴｰ", "ｴｲ").Replace("ｵｰ", "ｵｵ");
            // Each long-vowel mark after a plain kana becomes that kana's vowel, with the E row
            // taking ｲ and the O row taking ｳ, so ｺｰﾋｰ becomes ｺｳﾋｲ.
            convertBuilder.Replace("ｶｰ", "ｶｱ")
                        .Replace("ｻｰ", "ｻｱ")
                        .Replace("ﾀｰ", "ﾀｱ")
                        .Replace("ﾅｰ", "ﾅｱ")
                        .Replace("ﾊｰ", "ﾊｱ")
                        .Replace("ﾏｰ", "ﾏｱ")
                        .Replace("ﾔｰ", "ﾔｱ")
                        .Replace("ﾗｰ", "ﾗｱ")
                        .Replace("ﾜｰ", "ﾜｱ");
            // A voiced or semi-voiced kana is the base kana plus a separate mark character, so ｶﾞｰ
            // is not caught by the plain rules above and needs its own entry here.
            convertBuilder.Replace("ｶﾞｰ", "ｶﾞｱ")
                        .Replace("ｻﾞｰ", "ｻﾞｱ")
                        .Replace("ﾀﾞｰ", "ﾀﾞｱ")
                        .Replace("ﾊﾞｰ", "ﾊﾞｱ")
                        .Replace("ﾊﾟｰ", "ﾊﾟｱ");
            //イー段（ｷｰ、ｼｰ、ﾁｰ、ﾆｰ、ﾋｰ、ﾐｰ、ﾘｰ、ギー、ジー、ビー、ピー）
            convertBuilder.Replace("ｷｰ", "ｷｲ")
                        .Replace("ｼｰ", "ｼｲ")
                        .Replace("ﾁｰ", "ﾁｲ")
                        .Replace("ﾆｰ", "ﾆｲ")
                        .Replace("ﾋｰ", "ﾋｲ")
                        .Replace("ﾐｰ", "ﾐｲ")
                        .Replace("ﾘｰ", "ﾘｲ");
            convertBuilder.Replace("ｷﾞｰ", "ｷﾞｲ")
                        .Replace("ｼﾞｰ", "ｼﾞｲ")
                        .Replace("ﾋﾞｰ", "ﾋﾞｲ")
                        .Replace("ﾋﾟｰ", "ﾋﾟｲ");
            //エー段（ｹｰ、ｾｰ、ﾃｰ、ﾈｰ、ﾍｰ、ﾒｰ、ﾚｰ、ゲー、ゼー、デー、ベー、ペー）
            convertBuilder.Replace("ｹｰ", "ｹｲ")
                        .Replace("ｾｰ", "ｾｲ")
                        .Replace("ﾃｰ", "ﾃｲ")
                        .Replace("ﾈｰ", "ﾈｲ")
                        .Replace("ﾍｰ", "ﾍｲ")
                        .Replace("ﾒｰ", "ﾒｲ")
                        .Replace("ﾚｰ", "ﾚｲ");
            convertBuilder.Replace("ｹﾞｰ", "ｹﾞｲ")
                        .Replace("ｾﾞｰ", "ｾﾞｲ")
                        .Replace("ﾃﾞｰ", "ﾃﾞｲ")
                        .Replace("ﾍﾞｰ", "ﾍﾞｲ")
                        .Replace("ﾍﾟｰ", "ﾍﾟｲ");
            //オー段（ｺｰ、ｿｰ、ﾄｰ、ﾉｰ、ﾎｰ、ﾓｰ、ﾛｰ、ゴー、ゾー、ドー、ボー、ポー）
            convertBuilder.Replace("ｺｰ", "ｺｳ")
                        .Replace("ｿｰ", "ｿｳ")
                        .Replace("ﾄｰ", "ﾄｳ")
                        .Replace("ﾉｰ", "ﾉｳ")
                        .Replace("ﾎｰ", "ﾎｳ")
                        .Replace("ﾓｰ", "ﾓｳ")
                        .Replace("ﾛｰ", "ﾛｳ");
            convertBuilder.Replace("ｺﾞｰ", "ｺﾞｳ")
                        .Replace("ｿﾞｰ", "ｿﾞｳ")
                        .Replace("ﾄﾞｰ", "ﾄﾞｳ")
                        .Replace("ﾎﾞｰ", "ﾎﾞｳ")
                        .Replace("ﾎﾟｰ", "ﾎﾟｳ");
            //それ以外は一律ウに置き換える
            convertBuilder.Replace("ｰ", "ｳ");

            // After the catch-all no ｰ remains; for example ｼｮｰ becomes ｼｮｳ, since small kana have
            // no row rule. The builder is cleared and reused by the next call, so only the
            // returned string is kept.
            return convertBuilder.ToString();
        }

        /// <summary>
        /// 音声合成した結果をストリームに出力する
        /// </summary>
        /// <param name="textToSpeak"></param>
        /// <param name="audioDestination"></param>
        /// <param name="samplesPerSecond"></param>
        /// <param name="bitsPerSample"></param>
        /// <param name="channelCount"></param>
        public void OutputToAudioStream(string textToSpeak, Stream audioDestination, int samplesPerSecond, int bitsPerSample, int channelCount)
        {
            rwlock.EnterReadLock();
            try
            {
                // Null or empty text writes nothing to the stream. Synthesis goes through the
                // sommelier decoder with the read lock held for the whole call, so ReleaseTTS
                // cannot dispose it midway.
                if (textToSpeak != null && 0 < textToSpeak.Length)
                {
                    sommelierDecoder.TextToPcm16(textToSpeak, audioDestination, 0);
                }
            }
            finally
            {
                rwlock.ExitReadLock();
            }
        }

        /// <summary>
        /// テキストからルビを削除する
        /// </summary>
        /// <param name="text">変換する文字列</param>
        /// <param name="isRuby">ルビを読む？</param>
        /// <returns>変換後の文字列</returns>
        public string ConvertOriginalText(string text, bool isRuby)
        {
            // When isRuby is true, or no ruby element is present, the text comes back unchanged
            // with its tags. Otherwise each ruby element loses its rt and rp parts and keeps its
            // base text; the ruby tags themselves remain.
            if (regexRuby.IsMatch(text))
            {
                if (isRuby)
                {
                    return text;
                }
                else
                {
                    return regexRuby.Replace(text, ruby => regexRp.Replace(regexRt.Replace(ruby.Value, String.Empty), String.Empty));
                }
            }

            return text;
        }

        /// <summary>
        /// 指定されたテキストを読むように変換して返す
        /// </summary>
        /// <param name="speechText">変換元テキスト</param>
        /// <returns>音声合成向けに変換した文字列</returns>
        public string ConvertSpeechText(string speechText)
        {
            string spechText = string.Empty;
            //タグ間の空白を削除して、余計な無音時間をなくす
            string tempText = regexSpace.Replace(speechText, "><");

            //ルビタグがある場合
            if (regexRuby.IsMatch(tempText))
            {
                //文字列検索用のStringBuilder
                StringBuilder sb = new StringBuilder();

                //ルビタグの前後で区切る
                string[] segments = Regex.Split(tempText, "(" + regexRuby.ToString() + ")", RegexOptions.IgnoreCase);
                //rt・rpタグを取除いた親文字
                string[] baseTexts = (from segment in segments select regexTag.Replace(regexRp.Replace(regexRt.Replace(segment, String.Empty), String.Empty), String.Empty)).ToArray();
                //ルビをrtタグの文字に置き換えた文字
                string[] rubyTexts = (from segment in segments select regexRuby.IsMatch(segment) ? String.Join(String.Empty, from Match rt in regexRt.Matches(segment) select regexTag.Replace(rt.Value, String.Empty)) : regexTag.Replace(segment, String.Empty)).ToArray();
                // Splitting on the ruby pattern inside a capture group keeps each ruby element as
                // its own segment. So index i in baseTexts and rubyTexts refers to the same piece
                // of text: base characters in one, and in the other the rt reading, or the plain
                // text outside ruby.
                ConvertTtsText(String.Join(String.Empty, baseTexts));
                //言語解析結果が無ければ、rpタグだけを取除いて解析する
                if (ConvertTtsText(String.Join(String.Empty, rubyTexts)).Count <= 0)
                {
                    // When the engine finds no words in the joined readings, the readings are
                    // rebuilt keeping both base text and rt text, dropping only rp parts and tags.
                    rubyTexts = (from segment in segments select regexTag.Replace(regexRp.Replace(segment, String.Empty), String.Empty)).ToArray();
                    ConvertTtsText(String.Join(String.Empty, rubyTexts));
                }

                // Segments that are equal in both arrays, such as text outside ruby, are copied as
                // is. For a ruby segment, both sides are analysed separately and their katakana
                // readings are compared. The base text is kept when IsBaseText reports a match,
                // and the ruby text is used only when the engine's reading of the base differs.
                // For example, if base 今日 and ruby きょう both come back as ｷｮｳ, 今日 is kept.
                for (int i = 0; i < baseTexts.Length && i < rubyTexts.Length; i++)
                {
                    if (!baseTexts[i].Equals(rubyTexts[i]))
                    {
                        string baseOrigin = String.Join(String.Empty, from word in ConvertTtsText(baseTexts[i]) select word[1]);
                        string rubyOrigin = String.Join(String.Empty, from word in ConvertTtsText(rubyTexts[i]) select word[1]);
                        if (this.IsBaseText(baseOrigin, rubyOrigin))
                        {
                            sb.Append(baseTexts[i]);
                        }
                        else
                        {
                            sb.Append(rubyTexts[i]);
                        }
                    }
                    else
                    {
                        sb.Append(baseTexts[i]);
                    }
                }
                spechText = sb.ToString();

            }
            else if (regexTag.IsMatch(tempText))
            {
                //ルビ以外のタグを削除する
                spechText = regexTag.Replace(tempText, string.Empty);
            }
            else
            {
                spechText = tempText;
            }

            // Entities are decoded only after tags have been removed. If this ran first, text such
            // as "&lt;b&gt;" would turn into a tag and then be stripped.
            string tmp = System.Web.HttpUtility.HtmlDecode(spechText);
            //半角記号を読む全角文字に変換する
            tmp = ReplaceCCS2BCS(tmp);

            return tmp;
        }

        /// <summary>
        /// インストールされているSAPIのボイスの一覧を返す
        /// </summary>
        public List<string> GetSapiVoices()
        {
            List<string> voices = new List<string>();
            // Each call builds a new list, so callers may keep or modify the returned list.
            sapiDecoder.getVoiceArray(voices);
            return voices;
        }

        /// <summary>
        ///  プライベートコンストラクタ
        /// </summary>
        private TtsSingleton()
        {
            //読み書きロック生成
            rwlock = new ReaderWriterLockSlim();

            // Shared scratch builder for ConvertNarrowKatakana, cleared at the start of each call.
            convertBuilder = new StringBuilder();

            //正規表現マッチング用
            regexNarrowKata = new Regex("[｡-ﾟ]+", RegexOptions.IgnoreCase);
            // Lazy quantifiers make each ruby, rt or rp match stop at the first closing tag, so
            // two ruby elements in a row give two matches rather than one spanning both.
            regexRuby = new Regex(@"<ruby.*?>.*?</ruby>", RegexOptions.IgnoreCase);
            regexRt = new Regex(@"<rt>.*?</rt>", RegexOptions.IgnoreCase);
            regexRp = new Regex(@"<rp>.*?</rp>", RegexOptions.IgnoreCase);
            regexTag = new Regex(@"<.*?>", RegexOptions.IgnoreCase);
            regexSpace = new Regex(@">\s+<", RegexOptions.IgnoreCase);
            // Matches each bracketed entry in the engine's word-and-reading output; ConvertTtsText
            // splits each entry at its first comma.
            regexTts = new Regex(@"\[.*?\]", RegexOptions.IgnoreCase);
            regexHiragana = new Regex(@"^[あ-ん]+$", RegexOptions.IgnoreCase);

            //ユーザーフォルダのパス
            string userPath = CommonFunctions.GetAppDataPath();

            // These defaults apply only when the static paths were not set before the first
            // Instance access; DicPath gets no default here.
            if (string.IsNullOrEmpty(VoicePath))
            {
                VoicePath = Path.Combine(System.Windows.Forms.Application.StartupPath, @"VoiceData\Voice01\voice01.dax");
            }
            if (string.IsNullOrEmpty(OptionPath))
            {
                OptionPath = Path.Combine(userPath, "option.txt");
            }

            if (sommelierDecoder == null)
            {
                sommelierDecoder = new SommelierDecoder();
            }
            if (sapiDecoder == null)
            {
                sapiDecoder = new TtsDecoder();
                // The SAPI decoder is created once here with its output format set before any use.
                sapiDecoder.setFormat(TtsDecoder.SpStreamFormat.SAFT22kHz16BitMono);
            }
            // The sommelier decoder is the initial selection until SetSapi is called.
            currentDecoder = sommelierDecoder;

            // This must come after the lock and both decoders exist, since ChangeVoice takes the
            // write lock and calls into sommelierDecoder. Its result is ignored, so a missing
            // voice file still yields an instance.
            ChangeVoice(VoicePath);

            disposed = false;
        }

        /// <summary>
        /// The finalizer and Dispose share Dispose(bool); both paths release the decoders, and the
        /// disposed flag limits that to once.
        /// </summary>
        ~TtsSingleton()
        {
            Dispose(false);
        }

        /// <summary>
        /// インスタンス取得
        /// </summary>
        public static TtsSingleton Instance
        {
            get
            {
                // The instance is created on first access, so the static path properties must be
                // set before this to take effect.
                if (instance == null) instance = new TtsSingleton();
                return instance;
            }
        }


        #region IDisposable メンバ

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            // The disposed flag is checked and set under a monitor, so two concurrent calls
            // release only once; ReleaseTTS then takes the write lock itself.
            lock (this)
            {
                if (this.disposed)
                {
                    return;
                }
                this.disposed = true;
                this.ReleaseTTS();
            }
        }

        #endregion

        /// <summary>
        /// 漢字とカタカナが比較して等しい
        /// </summary>
        /// <param name="basetext">漢字</param>
        /// <param name="rubytext">カタカナ</param>
        /// <returns>比較結果</returns>
        private bool IsBaseText(String basetext, string rubytext)
        {
            //１：文字列同士の比較
            if (basetext.Equals(rubytext))
            {
                return true;
            }
            //２：ハ行同士の比較
            if (basetext.Replace('ﾊ', 'ﾜ').Equals(rubytext.Replace('ﾊ', 'ﾜ')))
            {
                // Every ﾊ in both readings is turned into ﾜ before comparing, so ﾊﾅｼﾊ and ﾊﾅｼﾜ
                // count as equal, and a ﾜ in either reading likewise matches a ﾊ in the other.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 文章を半角カタカナ音声付きの配列に変換
        /// </summary>
        /// <param name="text">変換する文字列</param>
        /// <returns>変換後の配列</returns>
        private List<string[]> ConvertTtsText(String text)
        {
            List<string[]> list = new List<string[]>();

            StringBuilder wordPron = new StringBuilder();

            // The engine's error code is not checked; when nothing is written to wordPron the list
            // comes back empty.
            Instance.TextToWordPron(text, wordPron);

            if (0 < wordPron.Length)
            {
                MatchCollection mc = regexTts.Matches(wordPron.ToString());
                foreach (Match m in mc)
                {
                    // The word is everything before the first comma with the opening bracket
                    // removed, and the reading is the rest, whose closing bracket
                    // ConvertNarrowKatakana drops along with other non-katakana. So an entry
                    // shaped like [今日,ｷｮｳ] gives {今日, ｷｮｳ}. Entries without a comma or with an
                    // empty word are skipped.
                    int index = m.Value.IndexOf(",");
                    if (0 <= index)
                    {
                        string word = m.Value.Substring(0, index).Replace("[", string.Empty);
                        string pron = Instance.ConvertNarrowKatakana(m.Value.Substring(index + 1));
                        if (!string.IsNullOrEmpty(word))
                        {
                            list.Add(new string[] { word, pron });
                        }
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// 符号拡張文字が含まれているかを返す
        /// </summary>
        /// <param name="src">対象の文字列</param>
        /// <returns>符号拡張文字が含まれているか</returns>
        private bool IsContainCCS(string src)
        {
            bool ret = false;
            // LengthInTextElements counts a combining sequence or surrogate pair as one element,
            // so it falls below Length when such an element is present; a letter plus a combining
            // accent is 2 chars but 1 element.
            StringInfo si = new StringInfo(src);
            if (si.LengthInTextElements < src.Length)
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// 符号拡張文字を基本文字に置換
        /// </summary>
        /// <param name="src">対象の文字列</param>
        /// <returns>符号拡張文字がない場合はそのまま、ある場合は基本文字に変換して返す</returns>
        private string ReplaceCCS2BCS(string src)
        {
            string val = string.Empty;
            if (IsContainCCS(src))
            {
                TextElementEnumerator tee = StringInfo.GetTextElementEnumerator(src);
                tee.Reset();
                while (tee.MoveNext())
                {
                    string str = tee.GetTextElement();
                    // A two-char element that is a surrogate pair is kept whole. Any other
                    // multi-char element, such as a base letter followed by combining marks or a
                    // variation selector, is cut to its first char, so e plus a combining acute
                    // becomes e.
                    if (1 < str.Length)
                    {
                        if (str.Length == 2 && char.IsSurrogatePair(str, 0))
                        {
                            val += str;
                        }
                        else
                        {
                            val += str[0].ToString();
                        }
                    }
                    else
                    {
                        val += str;
                    }
                }
            }
            else
            {
                val = src;
            }
            return val;
        }
    }
}
