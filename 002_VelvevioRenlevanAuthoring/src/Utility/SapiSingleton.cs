using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Speech.AudioFormat;
using System.Speech.Recognition;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Sapi;

namespace Velvevio.Renlevan.Authoring.Utility
{
  /// <summary>
  /// SAPI wrapper class (singleton implementation)
  /// </summary>
  public sealed class SapiSingleton : VoiceTextCompare
  {
    private static volatile SapiSingleton instance;
    ReaderWriterLockSlim rwlock;

    /// <summary>
    /// VoiceRecognizer object
    /// </summary>
    VoiceRecognizer voiceRecog = null;

    /// <summary>
    /// current speak phrase item
    /// </summary>
    int phraseIndex;

    /// <summary>
    /// peak count
    /// </summary>
    int phraseCount;

    /// <summary>
    /// sound option object
    /// </summary>
    SoundInfo soundInfo = new SoundInfo();

    /// <summary>
    /// AudioBitsPerSample object
    /// </summary>
    AudioBitsPerSample audioSample;

    /// <summary>
    /// AudioChannel object
    /// </summary>
    AudioChannel audioChannel;

    /// <summary>
    /// audio data
    /// </summary>
    List<byte[]> audioBuff = new List<byte[]>();

    /// <summary>
    /// Set on any failure. It also ends the wait loop in AudioFileRead.
    /// </summary>
    bool isRecognizationError;

    /// <summary>
    /// Set when the worker's cancellation is seen. It also ends the wait loop in AudioFileRead.
    /// </summary>
    bool isRecognizationCancel;

    /// <summary>
    /// Whether the object was disposed.
    /// </summary>
    private bool disposed;

    /// <summary>
    /// Default constructor.
    /// </summary>
    SapiSingleton()
    {
      rwlock = new ReaderWriterLockSlim();
      this.IsUseSapiTts = false;
      this.disposed = false;
    }

    /// <summary>
    /// Deconstructor.
    /// </summary>
    ~SapiSingleton()
    {
      this.Dispose(false);
    }

    /// <summary>
    /// Master observation instance
    /// </summary>
    public static SapiSingleton Instance
    {
      get
      {
        instance = instance ?? new SapiSingleton();
        return instance;
      }
    }

    /// <summary>
    /// SAPI or TTS What to use query
    /// </summary>
    public bool IsUseSapiTts { get; set; }

    /// <summary>
    /// Speak phrase number setting/get
    /// </summary>
    public int PhraseCount
    {
      get
      {
        rwlock.EnterReadLock();
        try { return phraseCount; }
        finally { rwlock.ExitReadLock(); }
      }
      set
      {
        rwlock.EnterReadLock();
        try { phraseCount = value; }
        finally { rwlock.ExitReadLock(); }
      }
    }

    /// <summary>
    /// Recognization error or not flag get/setting
    /// </summary>
    public bool IsRecognizationError
    {
      get
      {
        rwlock.EnterReadLock();
        try { return isRecognizationError; }
        finally { rwlock.ExitReadLock(); }
      }
      set
      {
        rwlock.EnterReadLock();
        try { isRecognizationError = value; }
        finally { rwlock.ExitReadLock(); }
      }
    }

    /// <summary>
    /// Recognization cancel or not flag get/setting
    /// </summary>
    public bool IsRecognizationCancel
    {
      get
      {
        rwlock.EnterReadLock();
        try { return isRecognizationCancel; }
        finally { rwlock.ExitReadLock(); }
      }
      set
      {
        rwlock.EnterReadLock();
        try { isRecognizationCancel = value; }
        finally { rwlock.ExitReadLock(); }
      }
    }

    /// <summary>
    /// SpeechSdkRegistryName アクセス可否取得
    /// </summary>
    public bool IsSpeechSdkInstalled
    {
      get
      {
        // A major OS version of 6 is treated as installed without checking the registry.
        if (Environment.OSVersion.Version.Major == 6)
        {
          return true;
        }
        RegistryKey iniDataKey = Registry.LocalMachine.OpenSubKey(Resources.SpeechSdkRegistryKey, true);
        // A missing key means not installed.
        if (iniDataKey == null)
        {
          return false;
        }

        foreach (string str in iniDataKey.GetValueNames())
        {
          if (str.Equals(Resources.SpeechSdkRegistryName))
          {
            return true;
          }
        }

        return false;
      }
    }
    /// <summary>
    /// Dispose method.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Do the actual clean up task.
    /// </summary>
    /// <param name="disposing">Determine whether to clean up managed object only, or also clean up unmanaged object.</param>
    public void Dispose(bool disposing)
    {
      lock (this)
      {
        if (!this.disposed)
        {
          disposed = true; // flag as disposed.
        }
      }
    }

    /// <summary>
    /// After SAPI or TTS settings before using variable initialization
    /// </summary>
    public void RecognizationInit()
    {
      // This must run before RecognizationStart, because the later steps index into these lists
      // and into audioBuff.
      textPhraseItem = new List<SapiPhraseInfo>();
      sapiPhraseItem = new List<SapiPhraseInfo>();
      audioBuff.Clear();

      this.IsRecognizationError = false;
      this.IsRecognizationCancel = false;
      this.PhraseCount = 0;
      // -1 makes the first result for segment 0 count as a new segment in SpeechRecognized.
      phraseIndex = -1;
    }

    /// <summary>
    /// After SAPI or TTS settings
    /// </summary>
    public void RecognizationFinalize()
    {
      textPhraseItem.Clear();
      sapiPhraseItem.Clear();
      audioBuff.Clear();
    }

    /// <summary>
    /// SAPI or TTS call confirmation
    /// </summary>
    public bool RecognizationStart(Object sender, DoWorkEventArgs e)
    {
      // auido file path string obtaining
      string audioPath = e.Argument as string;

      // Set the return value
      if (sender is BackgroundWorker)
      {
        // Progress reporting and cancellation checks later use this worker and these event args.
        outerWorker = (BackgroundWorker)sender;
        outerEventArgs = e;
        outerEventArgs.Result = false;
      }
      // When the text item number is one
      if (textPhraseItem.Count == 1)
      {
        // With a single text phrase, no comparison is needed. The phrase spans from the first
        // segment's start to the last segment's end time. PhraseCount goes from 0 to 1.
        this.PhraseCount++;
        textPhraseItem[0].AudioPosition = sapiPhraseItem.First().AudioPosition;
        if (sapiPhraseItem.Count == 1)
        {
          // With one segment, that segment's own end time is used.
          textPhraseItem[0].AudioDuration = sapiPhraseItem.First().AudioDuration - sapiPhraseItem.First().AudioPosition;
        }
        else
        {
          textPhraseItem[0].AudioDuration = sapiPhraseItem.Last().AudioDuration - sapiPhraseItem.First().AudioPosition;
        }

        if (SapiCompleted != null)
        {
          SapiCompleted(sender, outerEventArgs);
        }
        return true;
      }
      // if SAPI use 
      if (this.IsSpeechSdkInstalled && Settings.Default.RecordingIsSpeechRecognization)
      {
        // Audio file reading
        if (this.AudioFileRead(audioPath) == false)
        {
          this.IsRecognizationError = true;
          if (this.SapiExecuteError != null)
          {
            this.SapiExecuteError(sender, e);
          }
          return false;
        }

        // speech recognition engine start
        if (this.RecognizeEngineStart() == false)
        {
          this.IsRecognizationError = true;
          if (this.SapiExecuteError != null)
          {
            this.SapiExecuteError(sender, e);
          }
          return false;
        }
      }
      else
      {
        // Without recognition, timing comes from segment lengths. Passing false makes
        // VoiceAssignment convert end times into lengths.
        this.VoiceAssignment(sender, false);
        return true;
      }
      return true;
    }

    /// <summary>
    /// Number of reading word calculation of pronunciation character string
    /// </summary>
    /// <param name="pronText">pronunciation character string</param>
    /// <param name="isSmallKana">It is small kana or not flag</param>
    /// <param name="isLongVoice">It is long sound or not flag</param>
    /// <returns>Reading word number</returns>
    public int GetPronNormalLength(string pronText, bool isSmallKana, bool isLongVoice)
    {
      int pronLength = 0;
      if (string.IsNullOrEmpty(pronText) == false)
      {
        if (this.IsUseSapiTts)
        {
          // In TTS mode every character counts as one unit.
          pronLength = pronText.Length;
        }
        else
        {
          // The range ｦ-ﾝ also covers small kana and ｰ. For "ｷｬｰ" the count starts at 3. With
          // isSmallKana false, ｬ is removed, giving 2. With isLongVoice true, ｰ is added again,
          // giving 3. Small ｯ lies outside ｧ-ｮ and always counts.
          pronLength = Regex.Matches(pronText, "[ｦ-ﾝ]").Count;
          if (isSmallKana == false)
          {
            pronLength -= Regex.Matches(pronText, "[ｧ-ｮ]").Count;
          }

          if (isLongVoice == true)
          {
            pronLength += Regex.Matches(pronText, "ｰ").Count;
          }
        }
      }
      return pronLength;
    }

    /// <summary>
    /// Recognition completion event
    /// </summary>
    private void VoiceRecognizer_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
    {
      sapiPhraseItem[phraseCount].RecogText += e.Result.Text;
      sapiPhraseItem[phraseCount].VoiceLength += e.Result.Audio.Duration.Seconds * 1000 + e.Result.Audio.Duration.Milliseconds;

      // This runs once per segment, on its first recognized result. It closes the previous
      // segment's length as the gap between the two start positions. phraseIndex starts at -1, so
      // segment 0 also passes.
      if (phraseIndex != phraseCount)
      {
        if (phraseCount != 0)
        {
          sapiPhraseItem[phraseCount - 1].AudioDuration = sapiPhraseItem[phraseCount].AudioPosition - sapiPhraseItem[phraseCount - 1].AudioPosition;
        }
        phraseIndex = phraseCount;
      }
    }

    /// <summary>
    /// Insert position assumed event
    /// </summary>
    private void VoiceRecognizer_SpeechHypothesized(object sender, SpeechHypothesizedEventArgs e)
    {
    }

    /// <summary>
    /// Can not recognize event
    /// </summary>
    private void VoiceRecognizer_SpeechRecognitionRejected(object sender, SpeechRecognitionRejectedEventArgs e)
    {
      sapiPhraseItem[phraseCount].VoiceLength += e.Result.Audio.Duration.Seconds * 1000 + e.Result.Audio.Duration.Milliseconds;
    }

    /// <summary>
    /// Recognition processing end event
    /// </summary>
    private void VoiceRecognizer_StreamEodEvent(object sender, VoiceRecognizer.StreamEodEventArgs e)
    {
      // Instance release and method delete and Event delete
      voiceRecog.Dispose();
      voiceRecog.SpeechRecognized -= new EventHandler<SpeechRecognizedEventArgs>(this.VoiceRecognizer_SpeechRecognized);
      voiceRecog.SpeechHypothesized -= new EventHandler<SpeechHypothesizedEventArgs>(this.VoiceRecognizer_SpeechHypothesized);
      voiceRecog.SpeechRecognitionRejected -= new EventHandler<SpeechRecognitionRejectedEventArgs>(this.VoiceRecognizer_SpeechRecognitionRejected);
      voiceRecog.StreamEodEvent -= new EventHandler<VoiceRecognizer.StreamEodEventArgs>(this.VoiceRecognizer_StreamEodEvent);

      // Does cancellation request been made
      if (outerWorker.WorkerSupportsCancellation && outerWorker.CancellationPending == true)
      {
        // clear the instance
        voiceRecog = null;
        this.IsRecognizationCancel = true;
        // set the completion return value
        if (this.SapiCompleted != null)
        {
          this.SapiCompleted(sender, outerEventArgs);
        }
        return;
      }

      // processed data delete
      audioBuff.RemoveAt(0);

      // Nothing was recognized, so SpeechRecognized never closed this segment. Its end time
      // becomes a length here, and the previous segment's length is set from the start gap.
      if (string.IsNullOrEmpty(sapiPhraseItem[phraseCount].RecogText))
      {
        sapiPhraseItem[phraseCount].AudioDuration = sapiPhraseItem[phraseCount].AudioDuration - sapiPhraseItem[phraseCount].AudioPosition;
        if (phraseCount != 0)
        {
          sapiPhraseItem[phraseCount - 1].AudioDuration = sapiPhraseItem[phraseCount].AudioPosition - sapiPhraseItem[phraseCount - 1].AudioPosition;
        }
      }
      // increment
      PhraseCount++;

      // Is there y of still unprocessed
      if (sapiPhraseItem.Count <= phraseCount)
      {
        // An empty last segment was already converted just above, so only a recognized last
        // segment still holds an end time.
        if (string.IsNullOrEmpty(sapiPhraseItem.Last().RecogText) == false)
        {
          sapiPhraseItem.Last().AudioDuration = sapiPhraseItem.Last().AudioDuration - sapiPhraseItem.Last().AudioPosition;
        }
        VoiceAssignment(sender, true);
        voiceRecog = null;
        return;
      }

      // Reading processing
      if (audioBuff.Count > 0)
      {
        if (!outerEventArgs.Cancel && outerWorker.WorkerReportsProgress == true)
        {
          // This is integer percent of segments done, plus one. For example, 3 of 10 reports 31.
          outerWorker.ReportProgress((phraseCount * 100) / (sapiPhraseItem.Count) + 1);
        }

        if (this.RecognizeEngineStart() == false)
        {
          this.IsRecognizationError = true;
          // set the completion return value
          if (this.SapiExecuteError != null)
          {
            this.SapiExecuteError(sender, outerEventArgs);
          }
        }
      }
      else
      {
        // clear the instance
        voiceRecog = null;
      }
    }
    /// <summary>
    /// Audio file reading
    /// </summary>
    /// <returns>true = end, false = Error</returns>
    private bool AudioFileRead(string audioPath)
    {
      int readEnd = 0;
      int readLength = 0;
      byte[] header = new byte[44 + 4];
      byte[] bytes = null;

      // Failure to open the file throws out of this method. Only errors after opening return
      // false.
      using (System.IO.FileStream fs = new System.IO.FileStream(audioPath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
      {
        try
        {
          // header portion
          fs.Read(header, 0, 44);

          // Whether or not the WAV file of RIFF
          if (header[0] != 'R' || header[1] != 'I' || header[2] != 'F' || header[3] != 'F')
          {
            return false;
          }

          // Whether or not the WAVE form
          if (header[8] != 'W' || header[9] != 'A' || header[10] != 'V' || header[11] != 'E')
          {
            return false;
          }

          // These are the fixed field offsets of a 44-byte canonical WAV header: channels at 22,
          // sample rate at 24, bits per sample at 34. Offset 40 holds the data chunk size.
          soundInfo.Channels = BitConverter.ToInt16(header, 22);
          soundInfo.Frequency = BitConverter.ToInt32(header, 24);
          soundInfo.EncBitrate = BitConverter.ToInt16(header, 34);
          soundInfo.QuantumBytes = soundInfo.EncBitrate / 8;
          soundInfo.BytesPerSec = soundInfo.Frequency * soundInfo.Channels * soundInfo.QuantumBytes;

          soundInfo.BytesPerData = BitConverter.ToInt32(header, 36 + 4);

          // Speech Recognition Engine reading format setting
          audioSample = (soundInfo.EncBitrate < 16) ? AudioBitsPerSample.Eight : AudioBitsPerSample.Sixteen;
          audioChannel = (soundInfo.Channels < 2) ? AudioChannel.Mono : AudioChannel.Stereo;

          // temporary information initialization to 0
          readEnd = 0;

          // first seek position
          if (sapiPhraseItem[0].AudioPosition != 0)
          {
            // This turns the first start time into a byte offset. At 176400 B/s, 1000 ms seeks to
            // 176400. For 2-byte samples an odd offset is moved down one byte to stay on a sample
            // boundary.
            readEnd = (int)((sapiPhraseItem[0].AudioPosition / 1000.0) * soundInfo.BytesPerSec);
            if ((soundInfo.QuantumBytes == 2) && ((readEnd % 2) != 0))
            {
              // under 16bit handling
              readEnd--;
            }
            fs.Seek(readEnd, System.IO.SeekOrigin.Begin);
          }

          // for all phrase
          foreach (SapiPhraseInfo item in sapiPhraseItem)
          {
            // Calculate the length of playback audio length
            readLength = (int)(((item.AudioDuration - item.AudioPosition) / 1000.0) * soundInfo.BytesPerSec);
            if ((soundInfo.QuantumBytes == 2) && ((readLength % 2) != 0))
            {
              // under 16bit handling
              readLength--;
            }

            // when last data
            if (soundInfo.BytesPerData <= readEnd + readLength)
            {
              readLength = soundInfo.BytesPerData - readEnd;
            }

            // Read audio data
            bytes = new byte[readLength];
            fs.Read(bytes, 0, readLength);

            // Store audio data
            audioBuff.Add(bytes);

            // update
            readEnd += readLength;

            // Once 1000 segments are buffered, recognition starts on them. The loop below waits
            // until the end-of-stream handler clears voiceRecog, or until cancel or error is set.
            // Segments read after the last batch are started by RecognizationStart.
            if (audioBuff.Count == 1000)
            {
              this.IsRecognizationError = false;
              this.IsRecognizationCancel = false;

              // speech recognition engine start
              if (this.RecognizeEngineStart() == false)
              {
                this.IsRecognizationError = true;
                return false;
              }

              // Only voiceRecog going null, IsRecognizationCancel or IsRecognizationError ends
              // this wait.
              while (voiceRecog != null)
              {
                if (this.IsRecognizationCancel || this.IsRecognizationError)
                {
                  audioBuff.Clear();
                  return false;
                }
              }
            }
          }
        }
        catch (Exception)
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// start speech recognition engine
    /// </summary>
    /// <returns>true = start, false = Error</returns>
    private bool RecognizeEngineStart()
    {
      try
      {
        // Instance creation
        voiceRecog = new VoiceRecognizer(Thread.CurrentThread.CurrentUICulture.Name, audioBuff[0], audioBuff[0].Length, new SpeechAudioFormatInfo(soundInfo.Frequency, audioSample, audioChannel));
      }
      catch (Exception)
      {
        return false;
      }

      if (voiceRecog == null)
      {
        return false;
      }

      // event adding
      voiceRecog.SpeechRecognized += new EventHandler<SpeechRecognizedEventArgs>(this.VoiceRecognizer_SpeechRecognized);
      voiceRecog.SpeechHypothesized += new EventHandler<SpeechHypothesizedEventArgs>(this.VoiceRecognizer_SpeechHypothesized);
      voiceRecog.SpeechRecognitionRejected += new EventHandler<SpeechRecognitionRejectedEventArgs>(this.VoiceRecognizer_SpeechRecognitionRejected);
      voiceRecog.StreamEodEvent += new EventHandler<VoiceRecognizer.StreamEodEventArgs>(this.VoiceRecognizer_StreamEodEvent);

      int voiceLessTime;
      try
      {
        voiceLessTime = Settings.Default.VoiceRecogVoiceLessTime;
      }
      catch
      {
        // 200 ms is used when the setting cannot be read.
        voiceLessTime = 200;
      }

      voiceRecog.SetEndSilenceTimeoutAmbiguous(voiceLessTime);
      // This spins until the engine is prepared. DoEvents keeps the message loop running during
      // the wait.
      while (true)
      {
        if (voiceRecog.IsPrepared() == true)
        {
          break;
        }
        Application.DoEvents();
      }
      voiceRecog.RecognizeStart(RecognizeMode.Multiple);
      return true;
    }

    /// <summary>
    /// SAPI or TTS call confirmation
    /// </summary>
    private bool VoiceAssignment(object sender, bool isSapiResult)
    {
      long textPhonemeTotal = 0;
      long sapiPhonemeTotal = 0;
      long totalVoiceLength = 0;
      double phonemeRatio = 0.0;
      try
      {
        // Phoneme count acquisition
        foreach (SapiPhraseInfo item in textPhraseItem)
        {
          StringBuilder builder = new StringBuilder();
          item.PhonemeRatio = this.ConvertTTSLength(item.RecogText, builder);
          item.PhonemeText = builder.ToString();
          textPhonemeTotal += item.PhonemeRatio;
        }

        // To calculate the percentage
        foreach (SapiPhraseInfo item in textPhraseItem)
        {
          sapiPhonemeTotal += item.PhonemeRatio;
          // PhonemeTotal is a running share in units of 1/10000. Counts 2, 3 and 5 give 2000, 5000
          // and 10000, so the last phrase always ends at 10000. If all counts are zero, the
          // division throws and the catch reports an error.
          item.PhonemeTotal = (int)(10000 * sapiPhonemeTotal / textPhonemeTotal);
        }

        // So long as you use the voice text comparing the rate if it is at least 100 msec
        totalVoiceLength = sapiPhraseItem.Sum(item => item.VoiceLength);
        // Phoneme-based shares are used only when recognition produced at least 100 ms of speech
        // in total.
        if (isSapiResult == true && 100 <= totalVoiceLength)
        {
          // Phoneme count acquisition
          foreach (SapiPhraseInfo item in sapiPhraseItem)
          {
            StringBuilder builder = new StringBuilder();
            item.PhonemeRatio = this.ConvertTTSLength(item.RecogText, builder);
            item.PhonemeText = builder.ToString();
          }

          // This is long division, so the ms-per-phoneme value is truncated first. For example,
          // 9000 ms over 40 phonemes gives 225.
          phonemeRatio = totalVoiceLength / textPhonemeTotal;
          textPhonemeTotal = 0;
          sapiPhonemeTotal = 0;

          foreach (SapiPhraseInfo item in sapiPhraseItem)
          {
            if (item.PhonemeRatio == 0)
            {
              // Segments with no recognized text get a count estimated from their audio length. At
              // 225 ms per phoneme, 450 ms counts as 2.
              item.PhonemeRatio = (int)(item.VoiceLength / phonemeRatio);
            }
            textPhonemeTotal += item.PhonemeRatio;
          }

          if (textPhonemeTotal == 0)
          {
            // Thrown to reach the catch below, which sets the error flag and raises
            // SapiExecuteError.
            throw new Exception("No Text");
          }

          // To calculate the percentage
          foreach (SapiPhraseInfo item in sapiPhraseItem)
          {
            sapiPhonemeTotal += item.PhonemeRatio;
            item.PhonemeTotal = (int)(10000 * sapiPhonemeTotal / textPhonemeTotal);
          }
        }
        // if sapi result over is not 100 msec
        else
        {
          // Require whole
          textPhonemeTotal = 0;
          sapiPhonemeTotal = 0;
          // Sum 
          foreach (SapiPhraseInfo item in sapiPhraseItem)
          {
            // Recognition has already turned end times into lengths. Only the path without
            // recognition still holds end times here, so running this twice on the same items
            // would subtract the start again.
            if (!isSapiResult)
            {
              item.AudioDuration = item.AudioDuration - item.AudioPosition;
            }
            textPhonemeTotal += item.AudioDuration;
          }
          // progress
          if (!outerEventArgs.Cancel && outerWorker.WorkerReportsProgress == true)
          {
            outerWorker.ReportProgress(50);
          }
          // To calculate the percentage
          foreach (SapiPhraseInfo item in sapiPhraseItem)
          {
            sapiPhonemeTotal += item.AudioDuration;
            // Without enough recognized speech, shares are weighted by segment audio length
            // instead of phonemes.
            item.PhonemeTotal = (int)(10000 * sapiPhonemeTotal / textPhonemeTotal);
          }

          // progress
          if (!outerEventArgs.Cancel && outerWorker.WorkerReportsProgress == true)
          {
            outerWorker.ReportProgress(100);
          }
        }

        // compare
        if (Settings.Default.IsVoiceRecogNewSequence)
        {
          this.PhraseCount = base.PhraseTextCompare();
        }
        else
        {
          this.PhraseCount = base.PhraseTextCompareOld();
        }

        // set the completion return value
        if (this.SapiCompleted != null)
        {
          this.SapiCompleted(sender, outerEventArgs);
        }
      }
      catch
      {
        this.IsRecognizationError = true;
        // set the completion return valu
        if (this.SapiExecuteError != null)
        {
          this.SapiExecuteError(sender, outerEventArgs);
        }
        return false;

      }
      return true;
    }

    /// <summary>
    /// get phoneme length
    /// </summary>
    private int ConvertTTSLength(string text, StringBuilder sb)
    {
      // When TTS is restricted, the raw text stands in for its pronunciation.
      if (!(Settings.Default.RestrictedTtsFunction))
      {
        // Pronunciation string reading
        TtsSingleton.Instance.TextToPron(text, sb);
      }
      else
      {
        sb.Append(text);
      }

      // Empty text, or text with no pronunciation, counts as zero phonemes.
      if (sb.Length > 0)
      {
        // Reading word number calculation
        return this.GetPronNormalLength(sb.ToString(), Settings.Default.IsVoiceRecogSmallKana, Settings.Default.IsVoiceRecogLongVowel);
      }
      else
      {
        return 0;
      }
    }
    /// <summary>
    /// Recognition completion event
    /// </summary>
    public event EventHandler<DoWorkEventArgs> SapiCompleted;
    /// <summary>
    /// Recognition processing error event
    /// </summary>
    public event EventHandler<DoWorkEventArgs> SapiExecuteError;
  }
}
