/*
 * Turns a sequence of text phrases into DAISY audio clips, each an AudioElement that names an
 * output audio file and a begin and end time in milliseconds. Convert picks a route for each
 * phrase: an existing recorded voice file, synthesized speech, or a synthesized pause. Every route
 * ends in AppendAudio or AppendAudioPause, which produce 16-bit PCM in memory and convert it to
 * the shared soundInfo format when needed. MakeAudioFile then opens a new output file if a heading
 * has been seen, and WriteAudioFile streams the PCM into the encoder. The output path and the name
 * and ID formats must be set first, and the encoder only exists once MakeAudioFile has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Audio.Encoder;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.Utility
{

    /// <summary>
    /// テキストエレメントを音声に変換し、DAISY用の音声エレメントを生成します。
    /// </summary>
    public class ConvertText2Audio : IDisposable
    {
        /// <summary>
        /// Folder that MakeAudioFile joins with each generated file name.
        /// </summary>
        protected string outputPath;
        /// <summary>
        /// Composite format: argument 0 is the file counter and argument 1 the extension, ".wav" or
        /// ".mp3".
        /// </summary>
        protected string audioNameFormat;
        /// <summary>
        /// Composite format for clip SyncIDs; argument 0 is audioIDCount, which restarts at 0 for
        /// every new output file.
        /// </summary>
        protected string audioIDFormat;
        /// <summary>
        /// Counts output files across the whole run and is never reset, so file names keep
        /// climbing.
        /// </summary>
        protected int audioFileCount;
        /// <summary>
        /// Pre-incremented for each clip, so the first clip in a file gets 1.
        /// </summary>
        protected int audioIDCount;
        /// <summary>
        /// Name of the file currently open in the encoder, stored as AudioPath on each new clip.
        /// </summary>
        protected string audioName;
        /// <summary>
        /// Full path of the open output file, passed to initAudioEncode.
        /// </summary>
        protected string audioPath;
        /// <summary>
        /// Running end time of the open output file in milliseconds. It is reset to 0 when a new
        /// file opens and grows by each clip's byte length converted to time.
        /// </summary>
        protected double totalMills;

        /* audiofile single */
        protected string prevPath;
        /// <summary>
        /// Set by Convert when a Section phrase arrives and cleared by MakeAudioFile, so the first
        /// clip that produces audio after a heading opens a new file.
        /// </summary>
        protected bool isMakeAudioFile;

        /// <summary>
        /// Loads each phrase's HTML page so AppendAudio can find the phrase element by TextID.
        /// </summary>
        protected HtmlParser parser;
        /// <summary>
        /// Chosen once from encoderMp3 or encoderWav on the first MakeAudioFile call, then reused
        /// for every later file.
        /// </summary>
        protected IAudioEncoder encoder;
        protected Mp3Encoder encoderMp3;
        protected WavEncoder encoderWav;

        /// <summary>
        /// Target format of the output files. Frequency and channels change to 44100 Hz stereo once
        /// EncBitrate is 128000 or 256000, and that change persists for later clips.
        /// </summary>
        protected SoundInfo soundInfo;

        /// <summary>
        /// Voice state that ChangeVoice updates for each phrase; pause lengths and wait times are
        /// read from it.
        /// </summary>
        protected TtsSettings ttsSettings;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ConvertText2Audio()
        {
            // Defaults give 22050 Hz mono 16-bit output with EncBitrate 0, which MakeAudioFile
            // turns into a WAV file.
            audioFileCount = 0;
            audioIDCount = 0;
            isMakeAudioFile = false;
            parser = new HtmlParser();
            encoderMp3 = new Mp3Encoder();
            encoderWav = new WavEncoder();
            soundInfo = new SoundInfo();
            soundInfo.Frequency = 22050;
            soundInfo.Channels = 1;
            soundInfo.QuantumBytes = 2;
            soundInfo.EncBitrate = 0;
            ttsSettings = new TtsSettings();
        }

        public string OutputPath
        {
            set
            {
                outputPath = value;
            }
        }

        public string AudioNameFormat
        {
            set
            {
                audioNameFormat = value;
            }
        }

        public string AudioIDFormat
        {
            set
            {
                audioIDFormat = value;
            }
        }

        /// <summary>
        /// Callers reach the live soundInfo through this getter, for example to set EncBitrate
        /// before the first file is made.
        /// </summary>
        public SoundInfo SoundInfo
        {
            get
            {
                return soundInfo;
            }
        }

        /// <summary>
        /// 変換開始前に初期化を行います。
        /// </summary>
        public void ConvertInit()
        {
            // Only the TTS voice state is replaced; file counters, totalMills and the open encoder
            // carry over.
            ttsSettings = new TtsSettings();
        }

        /// <summary>
        /// Daisy入力をDaisy出力に変換します。
        /// </summary>
        /// <param name="text">変換するテキスト</param>
        /// <returns>変換後の音声エレメント</returns>
        public AudioElement Convert(TextElement text)
        {
            // 見出しの処理
            if (text.TextType == ElementType.Section)
            {
                // Delays opening a file until some later clip actually has audio to write.
                isMakeAudioFile = true;
            }

            // The registered phrase with the same SyncID holds the recorded voice path; if Voice
            // is non-empty and the file exists, that recording is used instead of synthesis.
            TextElement orgText = DaisyAuthoringSingleton.Instance.GetPhraseElement(text.SyncID) as TextElement;

            bool ignoreText = !string.IsNullOrEmpty(orgText.Voice) && File.Exists(orgText.Voice);

            VoiceTypes voiceType = VoiceTypes.Default;
            // ChangeVoice sets voiceType through ref, and its return value chooses between
            // SAPI-markup pauses and plain pauses below.
            bool appendSapiPause = ttsSettings.ChangeVoice(text.TtsType, ((int)text.TextType & 785408) > 0, text.SkipName, ref voiceType, text.SapiVoice);

            if (ignoreText)
            {
                // With a recording, the phrase always goes to AppendAudio, which takes the
                // external-voice branch because the same file check repeats there.
                text.TtsType = (short)voiceType;

                return AppendAudio(text);
            }

            // Short and Long voice types become pauses of PauseShort or PauseLong milliseconds. In
            // the SAPI branch any other type is spoken. In the non-SAPI branch any other type
            // falls through to null.
            if (appendSapiPause)
            {
                if (voiceType == VoiceTypes.Short)
                {
                    return AppendSapiPause(text, ttsSettings.PauseShort);
                }
                else if (voiceType == VoiceTypes.Long)
                {
                    return AppendSapiPause(text, ttsSettings.PauseLong);
                }
                else
                {
                    text.TtsType = (short)voiceType;
                    return AppendAudio(text);
                }
            }
            else
            {
                if (voiceType == VoiceTypes.Short)
                {
                    return AppendPause(text, ttsSettings.PauseShort);
                }
                else if (voiceType == VoiceTypes.Long)
                {
                    return AppendPause(text, ttsSettings.PauseLong);
                }
            }

            return null;
        }

        #region IDisposable 실행
        /// <summary>
        /// Closes the last output file with the same null, zero encode call MakeAudioFile uses
        /// between files, then closes the HTML parser.
        /// </summary>
        public unsafe void Dispose()
        {
            if (encoder != null)
            {
                encoder.encode(null, 0);
            }
            parser.Close();
        }
        #endregion
        #region 로컬함수
        /// <summary>
        /// 音声エレメントを追加します。
        /// </summary>
        /// <param name="text">読み取り元テキスト</param>
        /// <returns>追加された音声エレメント</returns>
        protected AudioElement AppendAudio(TextElement text)
        {
            // Becomes true when the text to speak is already a pronunciation string, from the
            // ssml:ph attribute or from TextToPron, which changes how it is cleaned and
            // synthesized.
            bool isUsePron = false;
            parser.Parse(text.Url);
            mshtml.IHTMLElement element = parser.Document.getElementById(text.TextID);
            if (element != null)
            {
                string speech = string.Empty;
                object ssml = element.getAttribute("ssml:ph");

                if (ssml != null)
                {
                    speech = ssml as string;
                }
                isUsePron = !string.IsNullOrEmpty(speech);

                if (!isUsePron)
                {
                    // Without a pronunciation, speech comes from an IMG's alt text, the node after
                    // a FIGCAPTION, or the element's inner HTML, so markup may still be present.
                    if (element.tagName.Equals("IMG"))
                    {
                        speech = element.getAttribute("alt");
                    }
                    else if (element.tagName.Equals("FIGCAPTION"))
                    {
                        mshtml.IHTMLDOMNode captionNode = ((mshtml.IHTMLDOMNode)element).nextSibling;
                        speech = captionNode.nodeValue;
                    }
                    else
                    {
                        speech = element.innerHTML;
                    }
                }

                TextElement orgText = DaisyAuthoringSingleton.Instance.GetPhraseElement(text.SyncID) as TextElement;

                // Empty speech ends here only when there is no usable recording; with a recording
                // the clip is cut from that file whatever the text.
                if (string.IsNullOrEmpty(speech))
                {
                    if ((string.IsNullOrEmpty(orgText.Voice) || (!File.Exists(orgText.Voice))))
                    {
                        return null;
                    }
                    else
                    {
                        speech = string.Empty;
                    }
                }
                using (MemoryStream allStream = new MemoryStream())
                {
                    using (MemoryStream screenStream = new MemoryStream())
                    {
                        string say = null;
                        // 合成音声処理
                        if (string.IsNullOrEmpty(orgText.Voice) || (!File.Exists(orgText.Voice)))
                        {
                            say = speech;
                            if (!isUsePron)
                            {
                                if (text.TtsType == (short)VoiceTypes.Sapi)
                                {
                                    // For SAPI, ruby reading text inside RT tags is removed first,
                                    // so only the base text is spoken, then all remaining tags are
                                    // stripped.
                                    say = Regex.Replace(say, "<RT>.*?</RT>", string.Empty, RegexOptions.IgnoreCase);
                                    say = Regex.Replace(say, "<.*?>", string.Empty, RegexOptions.IgnoreCase);
                                }
                                else
                                {
                                    say = TtsSingleton.Instance.ConvertSpeechText(speech);
                                    StringBuilder pron = new StringBuilder();
                                    // A non-zero result with real text is an error. If the text
                                    // was only whitespace, the phrase simply produces no clip.
                                    if (TtsSingleton.Instance.TextToPron(say, pron) != 0)
                                    {
                                        if (!string.IsNullOrWhiteSpace(say))
                                        {
                                            throw new Exception("failed to TTS");

                                        }

                                        return null;
                                    }

                                    if (0 < pron.Length)
                                    {
                                        say = pron.ToString();
                                        isUsePron = true;
                                    }
                                }
                            }

                            int beforeWait = 0;
                            int msAddPlay = 0;

                            if (text.IsLastTextInSection)
                            {
                                // beforeWait is still 0 here, so this yields SectionWait when it
                                // is positive and 0 otherwise. A Section heading gets HeadLineWait
                                // instead, but only when it is not the section's last text.
                                beforeWait = (beforeWait < ttsSettings.SectionWait ? ttsSettings.SectionWait : beforeWait);
                            }
                            else if (text.TextType == ElementType.Section)
                            {
                                beforeWait = ttsSettings.HeadLineWait;
                            }

                            if (isUsePron)
                            {
                                if (say.EndsWith("_"))
                                {
                                    // Each trailing underscore becomes CommaWait of extra play
                                    // time. For example, "abc__" with CommaWait 300 gives
                                    // msAddPlay 600 and say "abc".
                                    Match m = Regex.Match(say, "(_)+$");
                                    if (0 < m.Length)
                                    {
                                        msAddPlay = m.Length * ttsSettings.CommaWait;
                                        say = say.Remove(m.Index, m.Length);
                                    }
                                }

                                // A run of two or more trailing '.' or '?' is cut to its first
                                // character. For example, "abc?.." matches "?.." of length 3, and
                                // Substring(0, 6 - 3 + 1) keeps "abc?".
                                Match lastMatch = Regex.Match(say, @"[.?]+$");
                                if (1 < lastMatch.Length)
                                {
                                    say = say.Substring(0, say.Length - lastMatch.Length + 1);
                                }

                                if (text.TtsType == (short)VoiceTypes.Sapi)
                                {
                                    say = PlaySoundSingleton.ChangePronTextToSAPIPron(say, ttsSettings.CommaWait);
                                }
                            }

                            // SAPI gets the leading wait as pause markup appended to the text; the
                            // same value is also passed to OutputToAudioStream as beforeWait.
                            if (text.TtsType == (short)VoiceTypes.Sapi && beforeWait > 0)
                            {
                                say += string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, beforeWait);
                            }

                            try
                            {
                                // Synthesis always produces 22050 Hz mono at QuantumBytes * 8
                                // bits, regardless of soundInfo, so resampling happens below when
                                // the target is 44100 Hz.
                                TtsSingleton.Instance.OutputToAudioStream(say, isUsePron, screenStream, 22050, soundInfo.QuantumBytes * 8, 1, beforeWait, msAddPlay);
                            }
                            catch
                            {
                                AudioElement pauseAudio = null;
                                switch (text.TtsType)
                                {
                                    // If synthesis throws, a PauseShort pause replaces the speech;
                                    // TtsType 8 gets the SAPI-markup form. TtsType is then set to
                                    // 5.
                                    case 8:
                                        {
                                            pauseAudio = AppendSapiPause(text, ttsSettings.PauseShort);
                                            break;
                                        }
                                    default:
                                        {
                                            pauseAudio = this.AppendPause(text, ttsSettings.PauseShort);
                                            break;
                                        }
                                }
                                text.TtsType = 5;
                                return pauseAudio;
                            }

                            // The high bitrates force 44100 Hz stereo before the format check
                            // below, so the first such clip already gets resampled.
                            if (soundInfo.EncBitrate == 128000 || soundInfo.EncBitrate == 256000)
                            {
                                soundInfo.Frequency = 44100;
                                soundInfo.Channels = 2;
                            }

                            if (soundInfo.Frequency == 44100)
                            {
                                // The raw 22050 Hz PCM is wrapped in a temporary WAV so
                                // CutDownWavFile can decode it to the target format; start and
                                // length of 0 are passed for this whole-file case.
                                string wavPath = Path.GetTempFileName();
                                StreamToWavFile(screenStream, wavPath);

                                CutDownWavFile(wavPath, allStream, 0, 0);
                                File.Delete(wavPath);
                            }
                            else
                            {
                                screenStream.Seek(0, SeekOrigin.Begin);
                                screenStream.CopyTo(allStream);
                            }
                        }
                        else // 外部音声処理
                        {
                            // A recording with zero length still gives a clip, with equal begin
                            // and end at the current totalMills, and it still opens a pending new
                            // file.
                            if ((int)orgText.VoiceLength == 0)
                            {
                                if (this.isMakeAudioFile)
                                {
                                    MakeAudioFile(text);
                                }

                                return new AudioElement { AudioPath = audioName, SyncID = string.Format(audioIDFormat, ++audioIDCount), MillsBegin = (long)totalMills, MillsEnd = (long)totalMills };
                            }

                            if (soundInfo.EncBitrate == 128000 || soundInfo.EncBitrate == 256000)
                            {
                                soundInfo.Frequency = 44100;
                                soundInfo.Channels = 2;
                            }

                            // VoiceOffset and VoiceLength select the part of the recording;
                            // CutDownWavFile resamples it to the current soundInfo format.
                            CutDownWavFile(orgText.Voice, allStream, (int)orgText.VoiceOffset, (int)orgText.VoiceLength);
                        }

                        if (0 < allStream.Length)
                        {
                            // The file is opened before audioName is read, so the clip names the
                            // new file and starts at 0.
                            if (this.isMakeAudioFile)
                            {
                                MakeAudioFile(text);
                            }

                            AudioElement audio = new AudioElement { AudioPath = audioName, SyncID = string.Format(audioIDFormat, ++audioIDCount), MillsBegin = (long)totalMills };
                            // Bytes become milliseconds through bytes per second. At 22050 Hz, 2
                            // bytes, 1 channel that is 44100 bytes/s, so 88200 bytes add 2000 ms;
                            // at 44100 Hz stereo it is 176400 bytes/s.
                            totalMills += (1000.0 * allStream.Length) / (soundInfo.Frequency * soundInfo.QuantumBytes * soundInfo.Channels);
                            audio.MillsEnd = (long)totalMills;
                            WriteAudioFile(allStream);

                            return audio;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 音声エレメントを追加します。
        /// </summary>
        /// <param name="text">読み取り元テキスト</param>
        /// <param name="length">ミリ秒を単位とした音声の長さ</param>
        /// <returns>追加された音声エレメント</returns>
        protected AudioElement AppendAudioPause(TextElement text, int length, bool pron, string speak)
        {
            using (MemoryStream allStream = new MemoryStream())
            {
                using (MemoryStream innerStream = new MemoryStream())
                {
                    // length goes in as the leading wait before speak is synthesized. AppendPause
                    // passes a single space as plain text; AppendSapiPause passes SAPI pause
                    // markup flagged as pronunciation.
                    TtsSingleton.Instance.OutputToAudioStream(speak, pron, innerStream, 22050, soundInfo.QuantumBytes * 8, 1, length, 0);

                    // Unlike AppendAudio, this does not apply the bitrate switch to 44100 Hz
                    // itself, so it uses whatever frequency soundInfo already holds.
                    if (soundInfo.Frequency == 44100)
                    {
                        string wavPath = Path.GetTempFileName();
                        StreamToWavFile(innerStream, wavPath);

                        CutDownWavFile(wavPath, allStream, 0, 0);
                        File.Delete(wavPath);
                    }
                    else
                    {
                        innerStream.Seek(0, SeekOrigin.Begin);
                        innerStream.CopyTo(allStream);
                    }

                    if (0 < allStream.Length)
                    {
                        if (this.isMakeAudioFile)
                        {
                            MakeAudioFile(text);
                        }
                        AudioElement audio = new AudioElement { AudioPath = audioName, SyncID = string.Format(audioIDFormat, ++audioIDCount), MillsBegin = (long)totalMills };
                        // Same bytes-to-milliseconds step as AppendAudio, so pauses move
                        // totalMills forward just like speech.
                        totalMills += (1000.0 * allStream.Length) / (soundInfo.Frequency * soundInfo.QuantumBytes * soundInfo.Channels);
                        audio.MillsEnd = (long)totalMills;
                        WriteAudioFile(allStream);

                        return audio;
                    }
                }
            }

            return null;
        }

        protected AudioElement AppendPause(TextElement text, int length)
        {
            return AppendAudioPause(text, length, false, " ");
        }
        protected AudioElement AppendSapiPause(TextElement text, int length)
        {
            return AppendAudioPause(text, length, true, string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, length));
        }

        protected unsafe void MakeAudioFile(TextElement text)
        {
            // EncBitrate 0 means WAV and any other value MP3. For example, a name format "a{0}{1}"
            // makes the third file "a3.mp3".
            string extName = soundInfo.EncBitrate == 0 ? ".wav" : ".mp3";

            audioName = string.Format(audioNameFormat, ++audioFileCount, extName);
            audioPath = Path.Combine(outputPath, audioName);

            if (encoder == null)
            {
                // The encoder type is fixed by EncBitrate at the first call; later bitrate changes
                // alter the extension and soundInfo but not this choice.
                encoder = soundInfo.EncBitrate != 0 ? (IAudioEncoder)encoderMp3 : (IAudioEncoder)encoderWav;
            }
            else
            {
                // Ends the previous file before the shared encoder is initialized on the next
                // path.
                encoder.encode(null, 0);
            }

            if (soundInfo.EncBitrate == 128000 || soundInfo.EncBitrate == 256000)
            {
                soundInfo.Frequency = 44100;
                soundInfo.Channels = 2;
            }

            encoder.initAudioEncode(audioPath, soundInfo);

            // Clip times and SyncIDs restart with each file, so begin and end times are relative
            // to the file in audioName.
            totalMills = 0;
            audioIDCount = 0;
            isMakeAudioFile = false;
        }

        protected void WriteAudioFile(Stream stream)
        {
            stream.Seek(0, SeekOrigin.Begin);
            // The buffer stays pinned for the whole loop, so ptr remains valid for every encode
            // call.
            byte[] buf = new byte[1024];
            unsafe
            {
                fixed (byte* ptr = &buf[0])
                {
                    int pcmLen;
                    do
                    {
                        // The loop also passes the final 0-length read to encode before stopping.
                        pcmLen = stream.Read(buf, 0, buf.Length);
                        encoder.encode(ptr, (uint)pcmLen);

                    } while (pcmLen > 0);
                }
            }
        }

        /// <summary>
        /// Writes raw PCM, taken to be 22050 Hz mono 16-bit as the synthesis above produces, into a
        /// WAV file at srcPath through the RecordSoundSingleton feed interface.
        /// </summary>
        private void StreamToWavFile(Stream audioStream, string srcPath)
        {
            SoundInfo srcInfo = new SoundInfo();
            srcInfo.Frequency = 22050;
            srcInfo.Channels = 1;
            srcInfo.EncType = 0;
            srcInfo.EncBitrate = 0;
            srcInfo.QuantumBytes = 2;

            RecordSoundSingleton.Instance.IsCallBackFunc = false;
            RecordSoundSingleton.Instance.SetStartRecImmediate(true);

            // Every exit, failure or success, calls FeedRecordData(null, 0) so the feed session is
            // ended before another one starts.
            if (RecordSoundSingleton.Instance.InitFeedData(srcPath, srcInfo, 8192, false) != 1)
            {
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "InitFeedData");
            }

            int readLen = 0;
            byte[] buffer = new byte[1024];
            audioStream.Seek(0, SeekOrigin.Begin);
            while (0 < (readLen = audioStream.Read(buffer, 0, buffer.Length)))
            {
                if (!RecordSoundSingleton.Instance.FeedRecordData(buffer, readLen))
                {
                    RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                    throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                }
            }
            RecordSoundSingleton.Instance.FeedRecordData(null, 0);
        }

        /// <summary>
        /// Decodes srcPath from start up to start + length, converts it to the current soundInfo
        /// frequency and channels, writes it to a temporary WAV, and appends that file's sample
        /// data to audioStream.
        /// </summary>
        private void CutDownWavFile(string srcPath, Stream audioStream, int start, int length)
        {
            string tempFile = Path.GetTempFileName();

            SoundInfo srcInfo = new SoundInfo();
            SoundInfo dstInfo = new SoundInfo();
            dstInfo.Frequency = this.soundInfo.Frequency;
            dstInfo.Channels = this.soundInfo.Channels;
            dstInfo.EncType = 0;
            dstInfo.EncBitrate = 0;
            dstInfo.QuantumBytes = 2;

            RecordSoundSingleton.Instance.IsCallBackFunc = false;
            RecordSoundSingleton.Instance.SetEncodeQuality(1);
            RecordSoundSingleton.Instance.SetStartRecImmediate(true);

            if (RecordSoundSingleton.Instance.InitFeedData(tempFile, dstInfo, 8192, false) != 1)
            {
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "InitFeedData");
            }

            int totalLen = start + length;
            int readLen = 0;
            byte[] buffer = new byte[1152];
            // A source with play time below 1 is rejected before decoding starts.
            if (RecordSoundSingleton.Instance.GetPlayTime(srcPath, 0, 0) < 1)
            {
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                RecordSoundSingleton.Instance.CloseAudioFile();
                throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "GetPlayTime");
            }

            // The returned cutLen is used below as the byte limit on the PCM fed in the read loop.
            int cutLen = RecordSoundSingleton.Instance.InitAudioDecode(srcPath, start, totalLen, srcInfo, dstInfo);

            if (cutLen == -1)
            {
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "InitAudioDecode");
            }

            // cutLen is rescaled by the change in frequency and channels. For example, 88200 from
            // a 44100 Hz stereo source to 22050 Hz mono halves twice to 22050.
            if (srcInfo.Frequency != dstInfo.Frequency)
            {
                if (srcInfo.Frequency == 44100)
                {
                    cutLen /= 2;
                }
                else
                {
                    cutLen *= 2;
                }
            }
            if (srcInfo.Channels != dstInfo.Channels)
            {
                if (srcInfo.Channels == 2)
                {
                    cutLen /= 2;
                }
                else
                {
                    cutLen *= 2;
                }
            }

            // Rounding up to even keeps the limit on a whole 16-bit sample, since dstInfo uses
            // 2-byte samples.
            if (0 != cutLen % 2)
            {
                cutLen += 1;
            }

            using (MemoryStream tempStream = new MemoryStream())
            {
                while (0 < (readLen = RecordSoundSingleton.Instance.GetNextPcm(buffer, buffer.Length)))
                {
                    // The last chunk is shortened so no more than cutLen bytes are fed.
                    if (cutLen < readLen)
                    {
                        readLen = cutLen;
                    }
                    tempStream.Write(buffer, 0, readLen);
                    if (!RecordSoundSingleton.Instance.FeedRecordData(buffer, readLen))
                    {
                        RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                        throw new CommandExecuteException(ExecuteErrorType.ExecuteError, "FeedRecordData");
                    }

                    cutLen -= readLen;

                    if (cutLen <= 0)
                    {
                        break;
                    }
                }

                // Decoding and the feed are both ended before the temporary file is read back, so
                // the file is complete.
                RecordSoundSingleton.Instance.EndDecode();
                RecordSoundSingleton.Instance.FeedRecordData(null, 0);
                try
                {
                    using (FileStream tempStreamF = new FileStream(tempFile, FileMode.Open, FileAccess.Read))
                    {
                        // Skips the first 44 bytes, the size of a basic PCM WAV header, so only
                        // sample data reaches audioStream.
                        tempStreamF.Seek(44, SeekOrigin.Begin);
                        tempStreamF.CopyTo(audioStream);
                    }
                    File.Delete(tempFile);
                }
                catch (FileNotFoundException) { tempStream.CopyTo(audioStream); }
            }
        }
        #endregion
    }// 程式結束
}//名前空間終結
