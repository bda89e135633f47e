/*
 * Wraps a System.Speech recognition engine that listens either to the default microphone or to a
 * PCM buffer held in memory. Construction chooses an installed recognizer by culture name, loads a
 * choice grammar or free dictation, sets the input, and subscribes private handlers that forward
 * engine events to this class's public events. For buffer input, the engine's Stopped audio state
 * marks the end of data: forwarding stops and StreamEodEvent fires. Callers start and stop
 * recognition with RecognizeStart and RecognizeStop, and Dispose tears the engine down in a fixed
 * order.
 */
using System;
using System.IO;
using System.Speech.AudioFormat;
using System.Speech.Recognition;

namespace Velvevio.Utility.Sapi
{
	public class VoiceRecognizer : IDisposable
	{
		private SpeechRecognitionEngine engine;
		private RecognizerInfo info;
		private Choices choices;
		private GrammarBuilder builder;
		private Grammar grammar;

		/// <summary>
		/// Together with isFileStream, this flag gates the end-of-data handling. It starts true.
		/// </summary>
		private bool notXp = true;
		private bool prepared;
		private bool isFileStream;
		/// <summary>
		/// Set once buffer input has stopped; from then on no engine event is forwarded.
		/// </summary>
		private bool isStopped;

		private Stream audioSource;
		private SpeechAudioFormatInfo audioFormat;
		private TimeSpan totalTime;

		/// <summary>
		/// Status passed with StreamEodEvent. Within this class the event is raised only with EOD.
		/// </summary>
		public class StreamEodEventArgs : EventArgs
		{
			public const int EOD = 0;
			public const int SILENT = 1;
			public const int REJECT = 2;
			public int RecogStatus;

			public StreamEodEventArgs(int recogStatus)
			{
				RecogStatus = recogStatus;
			}
		}

		private bool disposed = false;
		public event System.EventHandler<System.Speech.Recognition.SpeechRecognitionRejectedEventArgs> SpeechRecognitionRejected;
		public event System.EventHandler<System.Speech.Recognition.SpeechHypothesizedEventArgs> SpeechHypothesized;
		public event System.EventHandler<System.Speech.Recognition.SpeechRecognizedEventArgs> SpeechRecognized;
		public event System.EventHandler<System.Speech.Recognition.AudioSignalProblemOccurredEventArgs> AudioSignalProblemOccurred;
		public event System.EventHandler<System.Speech.Recognition.AudioLevelUpdatedEventArgs> AudioLevelUpdated;

		public event System.EventHandler<StreamEodEventArgs> StreamEodEvent;


		public string Name
		{
			get { return info.Name; }
		}

		/// <summary>
		/// Microphone input. A null choices value makes InitEngine load free dictation instead of a
		/// fixed word list.
		/// </summary>
		public VoiceRecognizer(string name, Choices alternateChoices)
		{
			disposed = false;
			choices = alternateChoices;
			info = GetRecognizer(name);
			InitEngine();
		}

		public VoiceRecognizer(string name, byte[] audioData, int audioLength, SpeechAudioFormatInfo audioFormat)
		{
			disposed = false;
			isFileStream = true;
			var stream = new MemoryStream();
			stream.Write(audioData, 0, audioLength);
			// Write leaves the stream position at the end, so the stream is rewound to let the
			// engine read from the first byte.
			stream.Seek(0, SeekOrigin.Begin);
			this.audioSource = stream;
			this.audioFormat = audioFormat;
			// Duration comes from the byte count. For 32000 bytes of 16-bit audio at 16000 samples
			// per second: 32000 / 2 = 16000 samples, times 1/16000, which is 1 second.
			this.totalTime = TimeSpan.FromSeconds(
				audioLength / (audioFormat.BitsPerSample / 8) * (1.0 / audioFormat.SamplesPerSecond)
			);
			info = GetRecognizer(name);
			InitEngine();
		}

		~VoiceRecognizer()
		{
			// Managed members are finalized on their own, so nothing is touched here.
			disposed = true;
		}

		/// <summary>
		/// Calls from several threads are serialized by lock(this). Recognition is cancelled first;
		/// then grammars are unloaded, handlers detached and the engine disposed. The memory stream
		/// is disposed only after the engine no longer uses it.
		/// </summary>
		public void Dispose()
		{
			// The disposed flag makes repeated calls do nothing.
			lock (this)
			{
				if (disposed) return;
				disposed = true;

				if (engine != null)//既に初期化してある場合
				{
					RecognizeStop();

					if (engine.Grammars.Count > 0)
					{
						engine.UnloadAllGrammars();
					}

					engine.SpeechRecognized -= Recognizer_SpeechRecognized;
					engine.SpeechHypothesized -= Recognizer_SpeechHypothesized;
					engine.SpeechRecognitionRejected -= Recognizer_SpeechRecognitionRejected;
					engine.AudioStateChanged -= Recognizer_AudioStateChanged;
					engine.AudioLevelUpdated -= Recognizer_AudioLevelUpdate;
					engine.Dispose();
					engine = null;
				}

				//トラック情報のdispose()
				if (audioSource != null)
				{
					audioSource.Dispose();
					audioSource = null;
				}

				grammar = null;
				audioFormat = null;
				info = null;

				GC.SuppressFinalize(this);
			}
		}

		#region -------- public function ----------
		/// <summary>
		/// Needs a live engine: after Dispose the engine is null and this throws
		/// NullReferenceException. RecognizeMode.Single stops after one result, while Multiple
		/// keeps going.
		/// </summary>
		public void RecognizeStart(RecognizeMode mode)
		{
			engine.RecognizeAsync(mode);
		}

		public void RecognizeStop()
		{
			engine.RecognizeAsyncCancel();
		}

		public bool IsPrepared()
		{
			return prepared;
		}

		/// <summary>
		/// After Dispose, these getters return zero and the setters do nothing instead of throwing.
		/// </summary>
		public TimeSpan GetEndSilenceTimeout()
		{
			if (engine != null)
			{
				return engine.EndSilenceTimeout;
			}
			else
			{
				return TimeSpan.FromSeconds(0.0);
			}
		}

		public void SetEndSilenceTimeout(int msec)
		{
			if (engine != null)
			{
				engine.EndSilenceTimeout = TimeSpan.FromMilliseconds(msec);
			}
		}

		public TimeSpan GetEndSilenceTimeoutAmbiguous()
		{
			if (engine != null)
			{
				return engine.EndSilenceTimeoutAmbiguous;
			}
			else
			{
				return TimeSpan.FromSeconds(0.0);
			}
		}

		public void SetEndSilenceTimeoutAmbiguous(int msec)
		{
			if (engine != null)
			{
				engine.EndSilenceTimeoutAmbiguous = TimeSpan.FromMilliseconds(msec);
			}
		}
		#endregion

		#region ---------- recognizerprivate function ---------------
		/// <summary>
		/// Handle the SpeechRecognitionRejected event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Recognizer_SpeechRecognitionRejected(object sender, SpeechRecognitionRejectedEventArgs e)
		{
			// Like the other forwarders, this passes the engine as sender, not this wrapper. It
			// drops the event when nobody has subscribed or after the end of data.
			if (SpeechRecognitionRejected != null && !isStopped)
				SpeechRecognitionRejected.Invoke(sender, e);
		}

		/// <summary>
		/// Handle the SpeechHypothesized event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Recognizer_SpeechHypothesized(object sender, SpeechHypothesizedEventArgs e)
		{
			if (SpeechHypothesized != null && !isStopped)
				SpeechHypothesized.Invoke(sender, e);

		}

		/// <summary>
		/// Handle the SpeechRecognized event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Recognizer_SpeechRecognized(object sender, SpeechRecognizedEventArgs e)
		{
			if (SpeechRecognized != null && !isStopped)
				SpeechRecognized.Invoke(sender, e);
		}

		/// <summary>
		/// audiosignalproblem発生
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void Recognizer_AudioSignalProblemOccurred(object sender, AudioSignalProblemOccurredEventArgs e)
		{
			if (AudioSignalProblemOccurred != null && !isStopped)
				AudioSignalProblemOccurred.Invoke(sender, e);
		}

		/// <summary>
		/// AudioLevelUpdate
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void Recognizer_AudioLevelUpdate(object sender, AudioLevelUpdatedEventArgs e)
		{
			if (AudioLevelUpdated != null && !isStopped)
				AudioLevelUpdated.Invoke(sender, e);
		}

		/// <summary>
		/// AudioState変更通知
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Recognizer_AudioStateChanged(object sender, AudioStateChangedEventArgs e)
		{
			// The state is compared by its enum name, so only Stopped counts. With microphone
			// input nothing happens here. With buffer input, the stop flag is set before
			// StreamEodEvent is raised, so later engine events are no longer forwarded.
			if (e.AudioState.ToString().Equals("Stopped"))
			{
				if (isFileStream && notXp)
				{
					isStopped = true;
					if (StreamEodEvent != null)
						StreamEodEvent(this, new StreamEodEventArgs(StreamEodEventArgs.EOD));
					Console.Out.WriteLine("◇◇◇ AudioStateChanged [Stopped] ◇◇◇");
				}
			}
		}
		#endregion

		#region ---------- initctl ----------
		/// <summary>
		/// Returns the recognizer whose culture name equals name exactly, for example ja-JP, or
		/// else the first installed one, or null if none is installed. A null name throws once any
		/// recognizer is listed.
		/// </summary>
		private RecognizerInfo GetRecognizer(string name)
		{
			RecognizerInfo info = null;
			foreach (var rec in SpeechRecognitionEngine.InstalledRecognizers())
			{
				if (name.Equals(rec.Culture.Name)) return rec;
				if (info == null) info = rec;//最初に見つかったものをデフォルトとして使う
			}
			return info;
		}

		/// <summary>
		/// 選択された認識エンジンでrecognizerを初期化し、イベントリスナを追加する
		/// </summary>
		private void InitEngine()
		{
			// Steps run in order: engine from the chosen recognizer, one grammar, the input
			// source, then flags and handlers. A null info, meaning no recognizer is installed,
			// throws NullReferenceException here.
			engine = new SpeechRecognitionEngine(info.Id);

			// recognizerに初期grammerをload
			// ・SAPIにたいにしてどのように音声を検出するかを教える。
			// ・Grammerは以下２つのいずれかをしていすることができる。
			//      １）choices
			//      2）DictationGrammar

			if (choices != null)
			{
				builder = new GrammarBuilder();
				builder.Culture = info.Culture;
				builder.Append(choices);
				grammar = new Grammar(builder);
				engine.LoadGrammar(grammar);
			}
			else
			{
				grammar = new DictationGrammar();
				engine.LoadGrammar(grammar);
			}

			// 音声入力源のセットアップ

			// Audioファイルからオーディオストリームを取り出す
			if (isFileStream)
			{
				// The signal-problem forwarder is attached only for buffer input.
				engine.AudioSignalProblemOccurred +=
					new EventHandler<AudioSignalProblemOccurredEventArgs>(Recognizer_AudioSignalProblemOccurred);
				engine.SetInputToAudioStream(audioSource, audioFormat);
			}
			else
			{
				engine.SetInputToDefaultAudioDevice();	    //マイク入力
			}

			// 認識イベントのハンドラをセットする

			isStopped = false;
			prepared = true;
			engine.SpeechRecognized += Recognizer_SpeechRecognized;
			engine.SpeechHypothesized += Recognizer_SpeechHypothesized;
			engine.SpeechRecognitionRejected += Recognizer_SpeechRecognitionRejected;
			engine.AudioStateChanged += Recognizer_AudioStateChanged;
			engine.AudioLevelUpdated += Recognizer_AudioLevelUpdate;
		}
		#endregion
	}
}
