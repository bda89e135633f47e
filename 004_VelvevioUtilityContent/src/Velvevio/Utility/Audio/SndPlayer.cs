/*
 * Plays a file range or a text through whichever registered decoder accepts it. Play picks
 * candidates, starts the first decoder that opens the target, and hands a PlayStream over it to an
 * output made by CreateOutput. The output pulls PCM, and on each Read the stream takes Gain,
 * SpeedRatio and PeakIntervalTime and reports peaks back through OnPeak. When the output stops,
 * OnPlaybackStopped reports the end position. output, stream and the decoder list are changed
 * under sync, and Close discards the current output without any notice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using NAudio.Wave;
using Velvevio.Utility.Audio.Decoder;

[assembly: InternalsVisibleTo("VelvevioUtilityContent.Tests")]

namespace Velvevio.Utility.Audio
{
    /// <summary>
    /// 音声ファイルの範囲や合成音声を再生する。PCM は登録したデコーダから取り、再生速度・音量を
    /// 掛けて音声出力（NAudio の WinMM WaveOutEvent、Windows のみ）に渡す
    /// </summary>
    public class SndPlayer : IDisposable
    {
        private readonly object sync = new object();

        /// <summary>
        /// 登録したデコーダ（後から登録したものが先）
        /// </summary>
        private readonly List<IAudioDecoder> decoders = new List<IAudioDecoder>();

        private IAudioDecoder current;

        private IWavePlayer output;

        private PlayStream stream;

        private EndCallBack endCallBack;

        private PeakCallBack peakCallBack;

        private int beginTime;

        /// <summary>
        /// Full scale; Gain divides by 0xFFFF, so 0x8000 plays at about half amplitude.
        /// </summary>
        private uint masterVolume = 0xFFFF;

        /// <summary>
        /// 音声出力を作る（試験では出力を差し替える）
        /// </summary>
        internal Func<IWavePlayer> CreateOutput = () => new WaveOutEvent();

        public SndPlayer()
        {
            // Speed step 2 is normal speed.
            this.PlaySpeed = 2;
            this.PeakIntervalTime = 100;
        }

        /// <summary>
        /// 再生速度の段階: (PlaySpeed + 2) × 25 % の速さ（2 で等速、0 で半分、6 で 2 倍）
        /// </summary>
        public int PlaySpeed { get; set; }

        /// <summary>
        /// ピークレベルを通知する間隔 (ms)
        /// </summary>
        public int PeakIntervalTime { get; set; }

        /// <summary>
        /// 再生中かどうか
        /// </summary>
        public bool IsPlayed
        {
            get
            {
                lock (this.sync)
                {
                    return this.output != null;
                }
            }
        }

        internal double SpeedRatio
        {
            // The ratio is (PlaySpeed + 2) / 4, so 4 gives 1.5; values below -1 are held at 0.25,
            // and there is no upper bound.
            get { return Math.Max(0.25, (this.PlaySpeed + 2) / 4.0); }
        }

        internal float Gain
        {
            get { return Math.Min(this.masterVolume, 0xFFFF) / (float)0xFFFF; }
        }

        /// <summary>
        /// デコーダを登録する。テキストは SAPI の印（###sapi###）付きなら TtsDecoder に、他は最後に
        /// 登録した音声合成のデコーダに、ファイルは開けるデコーダに渡す
        /// </summary>
        public void AddDecoder(IAudioDecoder decoder)
        {
            lock (this.sync)
            {
                // Removing first keeps one entry per decoder, so adding a decoder again moves it
                // to the front.
                this.decoders.Remove(decoder);
                this.decoders.Insert(0, decoder);
            }
        }

        /// <summary>
        /// ピークレベルの通知先を設定する
        /// </summary>
        public void SetPeakEvent(PeakCallBack peakCallBack)
        {
            this.peakCallBack = peakCallBack;
        }

        /// <summary>
        /// 音量 (0～0xFFFF)
        /// </summary>
        public uint GetMasterVolume()
        {
            return this.masterVolume;
        }

        public void SetMasterVolume(uint volume)
        {
            this.masterVolume = volume;
        }

        /// <summary>
        /// target（音声ファイルまたはテキスト）の begin から end (ms) までを再生する。再生中の音は
        /// 通知なしに止めて替える。終わると（Stop でも）endCallBack に終了位置を通知する
        /// </summary>
        /// <returns>再生を始めたら true、target を開けるデコーダがなければ false</returns>
        public bool Play(string target, uint begin, uint end, EndCallBack endCallBack)
        {
            IWavePlayer player;
            lock (this.sync)
            {
                // Any current output is dropped without the end callback.
                this.Close();
                // Times above int.MaxValue are clamped to fit the decoder's int parameters.
                int start = (int)Math.Min(begin, int.MaxValue);
                int stop = (int)Math.Min(end, int.MaxValue);
                SoundInfo info = new SoundInfo();
                this.current = null;
                // The first candidate whose InitAudioDecode succeeds is used, and the info passed
                // to it gives the stream format.
                foreach (IAudioDecoder decoder in this.Candidates(target))
                {
                    if (0 <= decoder.InitAudioDecode(target, start, stop, info))
                    {
                        this.current = decoder;
                        break;
                    }
                }
                if (this.current == null)
                {
                    return false;
                }
                this.beginTime = start;
                this.endCallBack = endCallBack;
                this.stream = new PlayStream(this, new DecoderWaveProvider(this.current, info.ToWaveFormat()));
                player = this.CreateOutput();
                player.PlaybackStopped += this.OnPlaybackStopped;
                player.Init(this.stream);
                this.output = player;
            }
            player.Play();
            return true;
        }

        /// <summary>
        /// 再生を止める（終了の通知は出力が止まってから）
        /// </summary>
        public void Stop()
        {
            IWavePlayer player;
            lock (this.sync)
            {
                // Only the output is read under the lock; Stop runs outside it, and the end notice
                // comes later through OnPlaybackStopped.
                player = this.output;
            }
            if (player != null)
            {
                player.Stop();
            }
        }

        /// <summary>
        /// 再生した音声を閉じる
        /// </summary>
        public void CloseAudioFile()
        {
            // Closes the decoder of the last Play even after playback has ended, because current
            // is only replaced by the next Play.
            IAudioDecoder decoder = this.current;
            if (decoder != null)
            {
                decoder.CloseAudioFile();
            }
        }

        public void Dispose()
        {
            lock (this.sync)
            {
                this.Close();
            }
        }

        internal void OnPeak(int levelR, int levelL, int elapsedTime)
        {
            PeakCallBack callBack = this.peakCallBack;
            if (callBack != null)
            {
                callBack(levelR, levelL, elapsedTime);
            }
        }

        /// <summary>
        /// target を渡すデコーダの候補（順に試す）
        /// </summary>
        private List<IAudioDecoder> Candidates(string target)
        {
            List<IAudioDecoder> list = new List<IAudioDecoder>();
            // An existing file goes to every non-speech decoder, newest first; any other string is
            // treated as text for the speech decoders.
            bool isFile = File.Exists(target);
            // Because best starts at 1, a text goes only to a decoder whose Match returns 1 or
            // more; non-speech decoders score 0.
            int best = 1;
            foreach (IAudioDecoder decoder in this.decoders)
            {
                ISpeechDecoder speech = decoder as ISpeechDecoder;
                if (isFile)
                {
                    if (speech == null)
                    {
                        list.Add(decoder);
                    }
                    continue;
                }
                int match = (speech == null) ? 0 : speech.Match(target);
                if (best < match)
                {
                    best = match;
                    list.Clear();
                }
                // Only the first decoder at the best score is kept: if the newest speech decoder
                // scores 1 and an older one scores 2, the list ends up holding just the older one.
                if (match == best && list.Count == 0)
                {
                    list.Add(decoder);
                }
            }
            return list;
        }

        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            EndCallBack callBack;
            int elapsed;
            lock (this.sync)
            {
                // Ignores stops from an output that is no longer the current one.
                if (sender != this.output)
                {
                    return;
                }
                // Source position in ms from the range start, so at 2x speed it is the source time
                // covered, not the time listened.
                elapsed = this.stream.ElapsedTime;
                callBack = this.endCallBack;
                this.Close();
            }
            PeakCallBack peak = this.peakCallBack;
            if (peak != null)
            {
                // A final zero peak is sent with the end position.
                peak(0, 0, elapsed);
            }
            if (callBack != null)
            {
                // Reports an absolute position: a begin of 5000 with 1200 ms played gives 6200.
                callBack(this.beginTime + elapsed);
            }
        }

        /// <summary>
        /// 出力を止めて捨てる（通知なし）
        /// </summary>
        private void Close()
        {
            if (this.output != null)
            {
                // Unsubscribing before Dispose keeps any stop raised during disposal from reaching
                // OnPlaybackStopped, so closing stays silent.
                this.output.PlaybackStopped -= this.OnPlaybackStopped;
                // Makes any further Read return 0, waiting for a Read in progress to finish.
                this.stream.Close();
                this.output.Dispose();
                this.output = null;
            }
        }
    }
}
