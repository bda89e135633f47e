/*
 * Turns a sequence of per-block voiced or unvoiced decisions into phrase notices sent through
 * Notice as start and end times in ms. Begin must run first to set the sample rate and reset the
 * counters; the caller then feeds each block to Frame, typically after judging its peak with
 * IsVoice, may cut the open phrase with Force, and ends with Finish. All positions are kept as
 * frame counts and turned into ms only when sending, so the reported times are positions within
 * the recording rather than wall-clock time.
 */
using System;

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// 録音の句検出: 10 ms ごとのピークが VoiceLessInfo.Decibel 以上なら有声、無声が
    /// VoiceLessInfo.Mills 続いたら句の終わり（最後の有声から TailMargin ms 後）として通知する。
    /// 時間は録音ファイル上の位置
    /// </summary>
    internal sealed class PhraseDetector
    {
        internal const int Start = 0;
        internal const int Detect = 1;
        internal const int Novoc = 2;
        internal const int NovocMid = 3;
        internal const int PhraseStart = 4;
        internal const int End = -1;
        internal const int WriteError = -2;
        internal const int TimeUpError = -3;

        internal DetectCallBack Notice;

        internal VoiceLessInfo Param = new VoiceLessInfo();

        /// <summary>
        /// 句の終わりに残す無声 (ms)
        /// </summary>
        internal int TailMargin = 100;

        /// <summary>
        /// 無声中に NovocMid を通知する間隔 (ms)
        /// </summary>
        internal int NoticeMills = 1000;

        private int rate;

        /// <summary>
        /// 処理したフレーム数
        /// </summary>
        private long written;

        private bool inPhrase;

        private long phraseStart;

        private long lastVoice;

        private long silenceStart;

        private long nextNotice;

        /// <summary>
        /// 録音の経過 (ms)
        /// </summary>
        internal int ElapsedTime
        {
            get { return this.ToMills(this.written); }
        }

        internal void Begin(int rate)
        {
            this.rate = rate;
            this.written = 0;
            this.inPhrase = false;
            this.silenceStart = 0;
            this.nextNotice = this.ToFrames(this.NoticeMills);
            this.Send(0, 0, Start);
        }

        internal bool IsVoice(int peak)
        {
            // Compares the peak in dBFS with the threshold: a peak of 3277 is about -20 dB, so it
            // counts as voiced under a Decibel of -30, while a zero peak never counts.
            return 0 < peak && this.Param.Decibel <= 20 * Math.Log10(peak / 32768.0);
        }

        /// <summary>
        /// 次の frames フレームを処理する
        /// </summary>
        internal void Frame(bool voiced, int frames)
        {
            long begin = this.written;
            this.written += frames;
            if (voiced)
            {
                if (!this.inPhrase)
                {
                    this.inPhrase = true;
                    // A phrase starts at the beginning of its first voiced block, and lastVoice
                    // moves to the end of each voiced block.
                    this.phraseStart = begin;
                    this.Send(begin, begin, PhraseStart);
                }
                this.lastVoice = this.written;
            }
            else if (this.inPhrase && this.ToFrames(this.Param.Mills) <= this.written - this.lastVoice)
            {
                // Example at 16000 Hz with Mills 500 and TailMargin 100: voice in frames 1600 to
                // 1760 closes the phrase once written reaches 9760 or more, sending Detect 100 to
                // 210 ms and then Novoc at 110 ms.
                this.ClosePhrase();
                this.Send(this.silenceStart, this.silenceStart, Novoc);
            }
            // At most one NovocMid per call. Its interval counts from 0 after Begin and from the
            // last voiced frame after a phrase closes, and none are sent while a phrase is open.
            if (!this.inPhrase && 0 < this.NoticeMills && this.nextNotice <= this.written)
            {
                this.Send(this.silenceStart, this.written, NovocMid);
                this.nextNotice += this.ToFrames(this.NoticeMills);
            }
        }

        /// <summary>
        /// 今の句をここで終える（句がなければ 0～0 を通知する）
        /// </summary>
        internal void Force()
        {
            if (this.inPhrase)
            {
                this.ClosePhrase();
            }
            else
            {
                // With no phrase open, Detect 0 to 0 reports that nothing was found.
                this.Send(0, 0, Detect);
            }
        }

        /// <summary>
        /// 録音の終わり: 句を閉じて state（End かエラー）を通知する
        /// </summary>
        internal void Finish(int state)
        {
            if (this.inPhrase)
            {
                this.ClosePhrase();
            }
            // The end time is the whole processed length.
            this.Send(0, this.written, state);
        }

        private void ClosePhrase()
        {
            // The end keeps TailMargin of silence after the last voice but never goes past what
            // has been processed.
            this.Send(this.phraseStart, Math.Min(this.written, this.lastVoice + this.ToFrames(this.TailMargin)), Detect);
            this.inPhrase = false;
            this.silenceStart = this.lastVoice;
            this.nextNotice = this.lastVoice + this.ToFrames(this.NoticeMills);
        }

        private void Send(long start, long end, int state)
        {
            // Copied to a local so the delegate cannot become null between the check and the call.
            DetectCallBack notice = this.Notice;
            if (notice != null)
            {
                notice(this.ToMills(start), this.ToMills(end), state);
            }
        }

        private long ToFrames(int mills)
        {
            // Multiplies in long before dividing, so large ms values do not overflow; the result
            // truncates.
            return (long)mills * this.rate / 1000;
        }

        private int ToMills(long frames)
        {
            // While rate is still 0, before Begin, this division throws.
            return (int)(frames * 1000 / this.rate);
        }
    }
}
