/*
 * Drives audio and text-to-speech playback from the editing windows through lazily built static
 * commands. Start handlers first stop any current playback, set PlaySoundSingleton.PlayStatus,
 * then either play an audio element's millisecond range or speak text taken from the selected
 * phrase. The static constructor hooks the player's peak-level and completion events, and both are
 * queued onto the main window's dispatcher. The completion handler uses PlayStatus to decide what
 * happens next: chain the next phrase in sequential or range play, end a resync recording, or
 * restore the cursor. Shared state is isSequentialPlay, resetEvent and the waveform view's
 * SavePlayStartPoint and SavePlayPhraseId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Commons.Types;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content.Element;
using Application = System.Windows.Forms.Application;

namespace Velvevio.Renlevan.Authoring.Commands {

	/// <summary>
	/// 音声再生に関するコマンドのクラス
	/// </summary>
	public static class PlaySoundCommands
	{
		/// <summary>
		/// 音声切り替えの判定に用いるテキスト種別のマスク
		/// </summary>
		private const int TextTypeMask = 0xBFC00;

		/// <summary>
		/// Runs once before the class is first used, so both player events are hooked before any
		/// command here can start playback. Each handler only queues work on the UI dispatcher.
		/// </summary>
		static PlaySoundCommands()
		{
			PlaySoundSingleton.Instance.PeakLevelChangedEvent += OnPeakLevelChanged;
			PlaySoundSingleton.Instance.SoundPlayCompletedEvent += OnSoundPlayCompleted;
		}

		/// <summary>
		/// フレーズ選択により再生コマンド
		/// </summary>
		public static BaseCommand PhrasePlayByPhraseSelectChangedCommand {
			get {
				// Built on the first get and cached in the field below. There is no can-execute
				// check, so the handler makes its own recording, auto-play and lock tests.
				return phrasePlayByPhraseSelectChangedCommand ?? (phrasePlayByPhraseSelectChangedCommand = new BaseCommand(
					OnPhrasePlayByPhraseSelectChanged
				));
			}
		}
		/// <summary>
		/// Reset by StopAndWait and set as the last step of SoundPlayCompletedProc. This lets a
		/// stop wait for the player's completion to be processed before a new playback starts.
		/// </summary>
		private static ManualResetEventSlim resetEvent = new ManualResetEventSlim();      
		private static BaseCommand phrasePlayByPhraseSelectChangedCommand;


		/// <summary>
		/// フレーズ選択により再生コマンド
		/// </summary>
		public static BaseCommandGenericArg<int> PhrasePlayByPunchInCommand {
			get {
				// Built on the first get and cached. It has no can-execute check; the argument is
				// the index passed to FindItemByIndex.
				return phrasePlayByPunchInCommand ?? (phrasePlayByPunchInCommand = new BaseCommandGenericArg<int>(
					OnPhrasePlayByPunchIn
				));
			}
		}
		private static BaseCommandGenericArg<int> phrasePlayByPunchInCommand;

		/// <summary>
		/// 以下のように再生できるかどうを返す。
		/// 再生できない条件(可能な限り再生不可の判断基準はここへ記載する事）
		/// ・プロジェクトが開いていない
		/// ・録音中
		/// ・画面の描画が完了していない
		/// </summary>
		/// <returns>再生できる場合はTrueを返す</returns>
		private static bool CanPlay(object parameter)
		{
			// プロジェクトが開いていない場合は再生できない
			if (!CanCommand.IsProjectOpened()) {
				return false;
			}

			// 録音中は再生できない
			if (CanCommand.IsRecording()) {
				return false;
			}

			// The view model is read only after the project and recording tests pass, so those
			// cheaper checks run first.
			SentenceEditViewModel sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;

			// 画面の描画が完了していない場合は再生できない
			if (sentenceEditViewModel.BrowserControl == null || sentenceEditViewModel.BrowserControl.IsDocumentCompleated == false) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// フレーズ選択により再生コマンドの本拠地
		/// </summary>
		private static void OnPhrasePlayByPhraseSelectChanged()
		{
			// Selection changes made by this class's own getters and by the range-play completion
			// set IsPlayLock first. Those changes are therefore not replayed here, and neither is
			// any change while auto-play is off.
			if (CanCommand.IsRecording()) {
				return;
			}

			if (PlaySoundSingleton.Instance.IsAutoPlay == false ||
				PlaySoundSingleton.Instance.IsPlayLock) {
				return;
			}

			// Stops without waiting for the completion event, unlike the other start commands,
			// which use StopAndWait.
			OnStopPlay();
			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.PhrasePlay;

			// GetNowSelectionPhraseText matches PhraseTextGetter, so an empty result plays nothing
			// and an exception runs the stop command.
			PlayPhraseText(GetNowSelectionPhraseText);
		}

		/// <summary>
		/// フレーズ選択により再生コマンドの本拠地
		/// </summary>
		private static void OnPhrasePlayByPunchIn(int phraseNo)
		{
			// Plays the phrase at the given index. With no audio element, the phrase's inner HTML
			// is spoken with pron false. Otherwise the element's millisecond range is played and
			// the waveform is told which phrase is playing.
			var phraseViewModel = WindowStateManager.PhraseViewModel;
			var sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;

			OnStopPlay();
			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.PhrasePlay;

			var item = phraseViewModel.FindItemByIndex(phraseNo);
			// A null result passes the cast, and that null selects the synthesized-speech branch
			// below.
			var audioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(item.Model.SyncID);
			if (audioElement == null) {
				// 音声属性が無い場合は合成音声
				var playText = sentenceEditViewModel.BrowserControl.GetInnerHtml(item.TextID);
				PlaySoundSingleton.Instance.Play(playText, false);
			} else {
				// 再生フレーズの通知
				WindowStateManager.WaveformDisplayViewModel.UpdatePlayingPhrase(audioElement.SyncID);

				// The stored begin and end times are narrowed to int for PlayAudio.
				PlaySoundSingleton.Instance.PlayAudio(audioElement.AudioPath, (int)audioElement.MillsBegin, (int)audioElement.MillsEnd);
			}
		}

		/// <summary>
		/// 以下のように停止できるかどうを返す。
		/// 停止できない条件(可能な限り停止不可の判断基準はここへ記載する事）
		/// ・CanPlayメソッドで可能
		/// </summary>
		/// <returns>停止できる場合はTrueを返す</returns>
		private static bool CanStopPlay(object parameter)
		{
			// CanPlayの条件は、CanStopの条件。ここはCanPlayと同じ処理にする
			return CanPlay(parameter);
		}

		/// <summary>
		/// 停止コマンドの本拠地
		/// </summary>
		private static void OnStopPlay()
		{
			// Sequential and resync plays set SavePlayStartPoint to -1. Stopping them therefore
			// records the current cursor line, so SetPlayCursorPosition can later return there.
			var view = WindowStateManager.WaveformDisplayViewModel;
			if (view.SavePlayStartPoint < 0)
				view.SavePlayStartPoint = view.CursorLine.Value;

			// PlayStatus becomes Stop before the player is stopped. If the player then reports
			// completion, the queued handler sees Stop and takes the default branch instead of
			// chaining another phrase.
			Stop();
			PlaySoundSingleton.Instance.Stop();
			WindowStateManager.WaveformDisplayViewModel.IsPlaying = false;
		}

		/// <summary>
		/// バックフレーズ再生コマンド
		/// </summary>
		public static BaseCommand BackPhrasePlayCommand {
			get {
				// Built on first use and gated by CanBackPhrasePlay, which is the same as CanPlay.
				return backPhrasePlayCommand ?? (backPhrasePlayCommand = new BaseCommand(
					OnBackPhrasePlay, CanBackPhrasePlay
				));
			}
		}
		private static BaseCommand backPhrasePlayCommand;

		/// <summary>
		/// 以下のようにバックフレーズ再生できるかどうを返す。
		/// バックフレーズ再生できない条件(可能な限りバックフレーズ再生不可の判断基準はここへ記載する事）
		/// ・CanPlayメソッドで可能
		/// </summary>
		/// <returns>バックフレーズ再生できる場合はTrueを返す</returns>
		private static bool CanBackPhrasePlay(object parameter)
		{
			return CanPlay(parameter);
		}

		/// <summary>
		/// バック再生コマンドの本拠地
		/// ①　選択フレーズから１つ前のフレーズを再生を開始する。但し、再生中の場合のみ再生を終了してから再生を行う
		/// </summary>
		private static void OnBackPhrasePlay()
		{
			// Only a running playback is stopped and waited for. Then GetBackPhraseText moves the
			// selection back one phrase and returns its text.
			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop) {
				StopAndWait();
			}

			PlayPhraseText(GetBackPhraseText);
		}

		/// <summary>
		/// 連続再生変更コマンド
		/// </summary>
		public static BaseCommandGenericArg<bool> PlayChangeCommand {
			get {
				// The bool argument only sets isSequentialPlay, which OnStartPlay reads later.
				return playChangeCommand ?? (playChangeCommand = new BaseCommandGenericArg<bool>(
					OnPhrasePlayChange
				));
			}
		}
		private static BaseCommandGenericArg<bool> playChangeCommand;

		/// <summary>
		/// 再生変更コマンドの本拠地
		/// ①　連続再生変更を実施
		/// </summary>
		private static void OnPhrasePlayChange(bool isPlay)
		{
			isSequentialPlay = isPlay;
		}
        /// <summary>
        /// Starts false, so StartPlayCommand plays a single phrase until PlayChangeCommand sets it.
        /// </summary>
        private static bool isSequentialPlay;

		/// <summary>
		/// スタート再生コマンド
		/// </summary>
		public static BaseCommand StartPlayCommand {
			get {
				return startPlayCommand ?? (startPlayCommand = new BaseCommand(
					OnStartPlay, CanStartPlay
				));
			}
		}
		private static BaseCommand startPlayCommand;

		/// <summary>
		/// 以下のように再生できるかどうを返す。
		/// 再生できない条件(可能な限り再生不可の判断基準はここへ記載する事）
		/// ・CanPlayメソッドで可能
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private static bool CanStartPlay(object parameter)
		{
			// Gives the same result as CanPlay. PhrasePlayCommand and SequentialPlayCommand share
			// this check.
			if (CanPlay(parameter) == false) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// スタート再生コマンドの本拠地
		/// </summary>
		private static void OnStartPlay()
		{
			// Dispatches on isSequentialPlay: sequential play keeps going through the completion
			// handler, while phrase play stops after one phrase.
			if (isSequentialPlay) {
				//連続再生
				SequentialPlayCommand.Execute();
			} else {
				//通常再生
				PhrasePlayCommand.Execute();
			}
		}

		/// <summary>
		/// カーソル位置から再生コマンド
		/// </summary>
		public static BaseCommand CurrentPositionStartPlayCommand
		{
			get {
				return currentPositionStartPlayCommand ?? (currentPositionStartPlayCommand = new BaseCommand(
					OnCurrentPositionStartPlay, CanCurrentPositionStartPlay
					));
			}
		}
		private static BaseCommand currentPositionStartPlayCommand;

		/// <summary>
		/// カーソル位置から再生できるかどうを返す。
		/// </summary>
		/// <param name="parameter"></param>
		/// <returns></returns>
		private static bool CanCurrentPositionStartPlay(object parameter)
		{
			// Adds to CanPlay: not in backup mode, waveform editing enabled, the player stopped,
			// and a selected phrase whose TextElement has a non-empty Voice.
			if (CanPlay(parameter) == false) {
				return false;
			}

			// バックアップモード場合は再生開始出来ない
			if (CanCommand.IsBackupMode()) {
				return false;
			}

			// 再生が開始出来ない条件
			if (!WindowStateManager.WaveformDisplayViewModel.IsEditEnabled)
				return false;
			// Unlike the other starts, this one is refused while anything is playing instead of
			// stopping first.
			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop)
				return false;
			PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
			if (phraseViewModel.SelectedItem == null ||
				phraseViewModel.SelectedItem.Model == null ||
				String.IsNullOrEmpty(((TextElement)phraseViewModel.SelectedItem.Model).Voice))
				return false;

			return true;
		}

		/// <summary>
		/// カーソル位置から再生コマンド
		/// </summary>
		private static void OnCurrentPositionStartPlay()
		{
			// Phrase play saves the cursor line, so the completion handler returns the cursor
			// there.
			PlayStartFromCurrentPos(PlaySoundSingleton.PLAY_STATUS.PhrasePlay);
		}

		/// <summary>
		/// カーソル位置から再生コマンド
		/// </summary>
		public static BaseCommand CurrentPositionStartSequentialPlayCommand
		{
			get
			{
				// Shares CanCurrentPositionStartPlay with the non-sequential command above.
				return currentPositionStartSequentialPlayCommand ?? (currentPositionStartSequentialPlayCommand = new BaseCommand(
					OnCurrentPositionStartSeqPlay, CanCurrentPositionStartPlay
					));
			}
		}
		private static BaseCommand currentPositionStartSequentialPlayCommand;
		/// <summary>
		/// カーソル位置から再生コマンド
		/// </summary>
		private static void OnCurrentPositionStartSeqPlay()
		{
			// 録音状態が再録音の場合は別の再生を行う
			if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.ReSync) {
				// ReSyncPlay makes the completion handler run RecordStopCommand when the audio
				// ends.
				PlayStartFromCurrentPos(PlaySoundSingleton.PLAY_STATUS.ReSyncPlay);
			} else {
				PlayStartFromCurrentPos(PlaySoundSingleton.PLAY_STATUS.SequentialPlay);
			}
		}

		/// <summary>
		///　選択再生停止コマンドの本拠地
		/// </summary>
		public static BaseCommand CurrentPosSequentialPlayStopCommand
		{
			get
			{
				// No can-execute check; the handler chooses between play and stop itself.
				return crrentPosSequentialPlayStopCommand ?? (crrentPosSequentialPlayStopCommand = new BaseCommand(
					OnCurrentPosSequentialPlayStop
					));
			}
		}
		private static BaseCommand crrentPosSequentialPlayStopCommand;

		/// <summary>
		/// ｶｰｿﾙ位置再生/停止コマンド
		/// </summary>
		private static void OnCurrentPosSequentialPlayStop()
		{
			//再生していない場合
			if (PlaySoundSingleton.Instance.PlayStatus == PlaySoundSingleton.PLAY_STATUS.Stop) {
				// When stopped, a selected phrase with a Voice plays from the cursor sequentially.
				// Any other selection starts plain sequential play. While playing, the stop
				// command runs.
				PhraseViewModel phraseViewModel = WindowStateManager.PhraseViewModel;
				if (phraseViewModel.SelectedItem != null &&
					phraseViewModel.SelectedItem.Model != null &&
					String.IsNullOrEmpty(((TextElement)phraseViewModel.SelectedItem.Model).Voice) == false)
				{
					//音声がある場合は選択再生
					CurrentPositionStartSequentialPlayCommand.ExecuteWithCan(null);
				}
				else
				{
					SequentialPlayCommand.ExecuteWithCan(null);
				}
			} else {
				StopPlayCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// カーソル位置から再生コマンド
		/// </summary>
		private static void PlayStartFromCurrentPos(PlaySoundSingleton.PLAY_STATUS status)
		{
			// The status must be set before the audio starts, because the completion handler
			// decides by it and the branch below reads it back.
			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop) {
				StopAndWait();
			}

			PlaySoundSingleton.Instance.PlayStatus = status;

			var phraseViewModel = WindowStateManager.PhraseViewModel;
			AudioElement audioElement = null;
			var view = WindowStateManager.WaveformDisplayViewModel;
			if (phraseViewModel.SelectedItem != null) {
				audioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseViewModel.SelectedItem.Model.SyncID);
				// 再生対象変更
				view.UpdatePlayingPhrase(phraseViewModel.SelectedItem.Model.SyncID);
			}

			if (audioElement == null) {
				bool pron = false;
				string playText = GetNowSelectionPhraseText(ref pron);
				PlaySoundSingleton.Instance.Play(playText, pron);
			} else {
				// A zero from GetCurrentPlayStartPointTime means the phrase start. For example,
				// with MillsBegin 12000, playback runs from 12000 to MillsEnd.
				long startPoint = view.GetCurrentPlayStartPointTime();
				if (startPoint == 0) {
					startPoint = audioElement.MillsBegin;
				}
				// -1 makes the cursor stay where playback stops, because OnStopPlay or the
				// sequential end branch records it then. Phrase play saves the current line
				// instead, so the cursor is returned to where it started.
				if ((PlaySoundSingleton.Instance.PlayStatus == PlaySoundSingleton.PLAY_STATUS.SequentialPlay)
					|| (PlaySoundSingleton.Instance.PlayStatus == PlaySoundSingleton.PLAY_STATUS.ReSyncPlay)) {
					view.SavePlayStartPoint = -1;
				} else {
					view.SavePlayStartPoint = view.CursorLine.Value;
				}
				// The range-play completion reads this ID to reselect the phrase;
				// SetPlayCursorPosition clears it.
				view.SavePlayPhraseId = audioElement.SyncID;

				PlaySoundSingleton.Instance.PlayAudio(audioElement.AudioPath, (int)startPoint, (int)audioElement.MillsEnd);
			}
			WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Play;
		}

		/// <summary>
		/// オーディオ再生コマンドの本拠地
		/// </summary>
		private static void OnAudioPlay(Object[] parameters)
		{
			// Parameters are path, begin and end, in that order. The begin and end unboxing casts
			// need boxed ints. ReSyncPlay makes completion stop the recording.
			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.ReSyncPlay;

			var phraseViewModel = WindowStateManager.PhraseViewModel;

			var view = WindowStateManager.WaveformDisplayViewModel;
			view.SavePlayStartPoint = -1;

			PlaySoundSingleton.Instance.PlayAudio((string)parameters[0], (int)parameters[1], (int)parameters[2]);
			// The main status is set to Record, not Play. Stop only resets Play, so this status
			// survives the end of playback.
			WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Record;
		}

		/// <summary>
		/// カーソル位置範囲から再生コマンド
		/// </summary>
		public static BaseCommand CurrentRangeStartPlayCommand
		{
			get
			{
				// Built on first use and gated by CanCurrentRangeStartPlay.
				return currentRangeStartPlayCommand ?? (currentRangeStartPlayCommand = new BaseCommand(
					OnCurrentRangeStartPlay, CanCurrentRangeStartPlay
					));
			}
		}
		private static BaseCommand currentRangeStartPlayCommand;


		/// <summary>
		/// Requires a waveform view, no backup mode and a visible range, then applies every
		/// condition of CanCurrentPositionStartPlay.
		/// </summary>
		private static bool CanCurrentRangeStartPlay(object parameter)
		{
			var view = WindowStateManager.WaveformDisplayViewModel;
			if (view == null)
				return false;
			// バックアップモード場合は再生開始出来ない
			if (CanCommand.IsBackupMode())
				return false;

			if (view.GetVal_RangeShowing() == false)
				return false;

			return CanCurrentPositionStartPlay(parameter);
		}

		/// <summary>
		/// カーソル位置から再生コマンド
		/// </summary>
		private static void OnCurrentRangeStartPlay()
		{
			// The cursor moves to the range start and that line is saved, so SetPlayCursorPosition
			// can return to it after the range ends.
			var view = WindowStateManager.WaveformDisplayViewModel;
			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop) {
				StopAndWait();
			}

			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.RangePlay;

			view.CursorLine.Value = view.GetRangeStartPoint();
			view.SavePlayStartPoint = view.CursorLine.Value;

			var phraseViewModel = WindowStateManager.PhraseViewModel;
			// PlayRangeAudio gets the selected phrase's ID. The RangePlay branch of
			// SoundPlayCompletedProc continues into later phrases.
			view.PlayRangeAudio(phraseViewModel.SelectedPhraseID);

			WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Play;
		}

		/// <summary>
		/// 選択範囲再生/停止コマンドの本拠地
		/// </summary>
		public static BaseCommand SelectedRangePlayStopCommand
		{
			get
			{
				return selectedRangePlayStopCommand ?? (selectedRangePlayStopCommand = new BaseCommand(
					OnSelectedRangePlayStop
					));
			}
		}
		private static BaseCommand selectedRangePlayStopCommand;

		/// <summary>
		/// 選択範囲再生/停止コマンド
		/// </summary>
		private static void OnSelectedRangePlayStop()
		{
			// Toggles playback. If stopped, a phrase with a Voice plays the shown range, or from
			// the cursor when no range is shown; a phrase without a Voice gets phrase play. If
			// playing, it stops.
			if (PlaySoundSingleton.Instance.PlayStatus == PlaySoundSingleton.PLAY_STATUS.Stop)
			{
				var phraseViewModel = WindowStateManager.PhraseViewModel;
				if (phraseViewModel.SelectedItem != null &&
					phraseViewModel.SelectedItem.Model != null &&
					String.IsNullOrEmpty(((TextElement)phraseViewModel.SelectedItem.Model).Voice) == false)
				{
					//音声がある場合
					if (WindowStateManager.WaveformDisplayViewModel.GetVal_RangeShowing() == false) {
						CurrentPositionStartPlayCommand.ExecuteWithCan(null);
					} else {
						CurrentRangeStartPlayCommand.ExecuteWithCan(null);
					}
				}
				else
				{
					PhrasePlayCommand.ExecuteWithCan(null);
				}
			}
			else 
			{
				StopPlayCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// 読み上げコマンド
		/// </summary>
		public static BaseCommandGenericArg<string> PronPlayCommand {
			get {
				return pronPlayCommand ?? (pronPlayCommand = new BaseCommandGenericArg<string>(
					OnPronPlay
				));
			}
		}
		private static BaseCommandGenericArg<string> pronPlayCommand;

		/// <summary>
		/// 読み上げコマンド
		/// </summary>
		private static void OnPronPlay(string text)
		{
			// Plays a given reading text for the selected phrase. The status is set to PhrasePlay
			// before the TextElement test, so completion takes the default branch.
			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop) {
				StopAndWait();
			}
			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.PhrasePlay;
			var textElement = WindowStateManager.PhraseViewModel.SelectedItem.Model as TextElement;
			if (textElement == null)
				return;

			TtsSettings ttsSettings = new TtsSettings();
			VoiceTypes voicetype = VoiceTypes.Default;
			// The text is played only when ChangeVoice returns true. The second argument is true
			// when any bit of TextType falls inside TextTypeMask.
			if (ttsSettings.ChangeVoice(
				textElement.TtsType, ((int)textElement.TextType & TextTypeMask) > 0,
				textElement.SkipName, ref voicetype, textElement.SapiVoice)) {
				if (voicetype == VoiceTypes.Sapi) {
					// SAPI voices get the reading converted with the comma wait. Other voices
					// instead turn trailing underscores into a leading pause.
					text = PlaySoundSingleton.ChangePronTextToSAPIPron(text, ttsSettings.CommaWait);
				} else {
					// Trailing underscores set the pause length. For example, "abc__" with
					// CommaWait 300 gives a match of length 2, removes the "__" and formats a 600
					// pause before "abc".
					Match match = Regex.Match(text, @"(_)+$");
					if (0 < match.Length) {
						text = text.Replace(match.Value, string.Empty);
						text = string.Format(PlaySoundSingleton.PAUSE_FORMAT, ttsSettings.CommaWait * match.Length, text);
					}
				}
				// Play checks ChangeVoice again for the selected element and may put the SAPI
				// prefix before the text.
				Play(text, true);
			}
		}

		/// <summary>
		/// フレーズ再生コマンド
		/// </summary>
		public static BaseCommand PhrasePlayCommand {
			get {
				// Built on first use and gated by CanStartPlay.
				return phrasePlayCommand ?? (phrasePlayCommand = new BaseCommand(
					OnPhrasePlay, CanStartPlay
				));
			}
		}
		private static BaseCommand phrasePlayCommand;

		/// <summary>
		/// フレーズ再生コマンドの本拠地
		/// </summary>
		private static void OnPhrasePlay()
		{
			// Any exception from building the text or from Play runs the stop command, so the
			// status does not stay at PhrasePlay.
			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop) {
				StopAndWait();
			}
			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.PhrasePlay;
			try {
				bool pron = false;
				Play(GetNowSelectionPhraseText(ref pron), pron);
			} catch {
				StopPlayCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// フレーズ停止/再生コマンドの本拠地
		/// </summary>
		public static BaseCommand PhrasePlayStopCommand {
			get {
				return phrasePlayStopCommand ?? (phrasePlayStopCommand = new BaseCommand(
					OnPhrasePlayStop
				));
			}
		}
		private static BaseCommand phrasePlayStopCommand;

		/// <summary>
		/// フレーズ停止/再生コマンド
		/// </summary>
		private static void OnPhrasePlayStop()
		{
			// Toggles playback: plays the phrase when stopped and stops otherwise.
			if (PlaySoundSingleton.Instance.PlayStatus == PlaySoundSingleton.PLAY_STATUS.Stop) {
				PhrasePlayCommand.ExecuteWithCan(null);
			} else {
				StopPlayCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// 連続再生コマンド
		/// </summary>
		public static BaseCommand SequentialPlayCommand {
			get {
				return sequentialPlayCommand ?? (sequentialPlayCommand = new BaseCommand(
					OnSequentialPlay, CanStartPlay
				));
			}
		}
		private static BaseCommand sequentialPlayCommand;

		/// <summary>
		/// 連続再生コマンドの本拠地
		/// </summary>
		private static void OnSequentialPlay()
		{
			// 次のセクションに渡って連続する場合には
			// 再生完了イベントを拾って次章の連続再生開始する。
			// ここはきっかけを掴む所に限定して、下記はSoundPlayCompletedでイベントを拾ってからとする。

			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop) {
				// SequentialPlay status makes the completion handler fetch the next phrase with
				// section crossing enabled, so playback continues into following sections.
				StopAndWait();
			}
			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.SequentialPlay;
			try {
				bool pron = false;
				Play(GetNowSelectionPhraseText(ref pron), pron);
			} catch {
				StopPlayCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// 連続再生コマンド
		/// </summary>
		public static BaseCommand SequentialPlayStopCommand {
			get {
				return sequentialPlayStopCommand ?? (sequentialPlayStopCommand = new BaseCommand(
					OnSequentialPlayStop
				));
			}
		}
		private static BaseCommand sequentialPlayStopCommand;

		/// <summary>
		/// 連続再生コマンドの本拠地
		/// </summary>
		private static void OnSequentialPlayStop()
		{
			// Toggles playback: starts sequential play when stopped and stops otherwise.
			if (PlaySoundSingleton.Instance.PlayStatus == PlaySoundSingleton.PLAY_STATUS.Stop) {
				SequentialPlayCommand.ExecuteWithCan(null);
			} else {
				StopPlayCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// 停止コマンド
		/// </summary>
		public static BaseCommand StopPlayCommand {
			get {
				// Stopping is gated by CanPlay too, so it is refused while recording or before the
				// document has loaded.
				return stopPlayCommand ?? (stopPlayCommand = new BaseCommand(
					OnStopPlay, CanStopPlay
				));
			}
		}
		private static BaseCommand stopPlayCommand;

		/// <summary>
		/// 次フレーズ再生コマンド
		/// </summary>
		public static BaseCommand NextPhrasePlayCommand {
			get {
				return nextPhrasePlayCommand ?? (nextPhrasePlayCommand = new BaseCommand(
					OnNextPhrasePlay, CanNextPhrasePlay
				));
			}
		}
		private static BaseCommand nextPhrasePlayCommand;

		/// <summary>
		/// 以下のように「次フレーズ再生」できるかどうを返す。
		/// 次フレーズ再生できない条件(可能な限り次フレーズ再生不可の判断基準はここへ記載する事）
		/// ・CanPlayメソッドで可能
		/// </summary>
		/// <returns>次フレーズ再生できる場合はTrueを返す</returns>
		private static bool CanNextPhrasePlay(object parameter)
		{
			// Gives the same result as CanPlay.
			return CanPlay(parameter);
		}

		/// <summary>
		/// 次フレーズ再生コマンドの本拠地
		/// </summary>
		private static void OnNextPhrasePlay()
		{
			if (PlaySoundSingleton.Instance.PlayStatus != PlaySoundSingleton.PLAY_STATUS.Stop) {
				StopAndWait();
			}
			// The lambda fixes slideSection to false. At the last phrase it focuses the dummy
			// phrase and stops instead of moving to the next section.
			PlayPhraseText((ref bool pron) => GetNextPhraseText(false, ref pron));
		}

		/// <summary>
		/// 音量変更
		/// </summary>
		public static BaseCommandGenericArg<int> VolumeChangeCommand {
			get {
				return volumeChangeCommand ?? (volumeChangeCommand = new BaseCommandGenericArg<int>(
					OVolumeChange
				));
			}
		}
		private static BaseCommandGenericArg<int> volumeChangeCommand;

		/// <summary>
		/// 音量変更コマンドの本拠地
		/// </summary>
		private static void OVolumeChange(int volume)
		{
			// Play also runs this command with the rounded header volume before each phrase it
			// plays.
			PlaySoundSingleton.Instance.MasterVolume = volume;
		}

		/// <summary>
		/// 再生速度変更コマンド
		/// </summary>
		public static BaseCommandGenericArg<int> SpeedChangeCommand {
			get {
				return speedChangeCommand ?? (speedChangeCommand = new BaseCommandGenericArg<int>(
					OnSpeedChange
				));
			}
		}
		private static BaseCommandGenericArg<int> speedChangeCommand;

		/// <summary>
		/// 再生速度変更コマンドの本拠地
		/// </summary>
		private static void OnSpeedChange(int speed)
		{
			// The speed is passed straight to the player.
			PlaySoundSingleton.Instance.PlaySpeed = speed;
		}

		/// <summary>
		/// 自動再生変更コマンド
		/// </summary>
		public static BaseCommandGenericArg<bool> AutoPlayChangeCommand {
			get {
				return autoPlayChangeCommand ?? (autoPlayChangeCommand = new BaseCommandGenericArg<bool>(
					OnAutoPlayChange
				));
			}
		}
		private static BaseCommandGenericArg<bool> autoPlayChangeCommand;

		/// <summary>
		/// 自動再生変更コマンドの本拠地
		/// </summary>
		private static void OnAutoPlayChange(bool isAutoPlay)
		{
			// Read by OnPhrasePlayByPhraseSelectChanged to decide whether a selection change
			// starts playback.
			PlaySoundSingleton.Instance.IsAutoPlay = isAutoPlay;
		}

		/// <summary>
		/// 波形の表示指示
		/// </summary>
		public static BaseCommand ViewTheWaveformCommand {
			get {
				return viewTheWaveformCommand ?? (viewTheWaveformCommand = new BaseCommand(
					OnViewTheWaveform
				));
			}
		}
		private static BaseCommand viewTheWaveformCommand;

		/// <summary>
		/// 波形の表示指示コマンドの本拠地
		/// </summary>
		private static void OnViewTheWaveform()
		{
			// With no section selected, an empty list is passed, so the waveform is set from no
			// phrases.
			var view = WindowStateManager.SectionViewModel;
			var list = new List<TextElement>();
			if (view.SelectedItem != null) {
				list = WindowStateManager.PhraseViewModel.GetAudioPhraseList();
			}
			WindowStateManager.WaveformDisplayViewModel.SectionWaveformSet(list);
		}

		/// <summary>
		/// フリー移動時の音声読み込みを促すコマンド
		/// </summary>
		public static BaseCommand ViewTheMoveWaveformCommand {
			get {
				return viewTheMoveWaveformCommand ?? (viewTheMoveWaveformCommand = new BaseCommand(
					OnViewTheMoveWaveform
				));
			}
		}
		private static BaseCommand viewTheMoveWaveformCommand;

		/// <summary>
		/// フリー移動時の音声読み込みを促すコマンドの本拠地
		/// </summary>
		private static void OnViewTheMoveWaveform()
		{
			var view = WindowStateManager.SectionViewModel;
			var list = new List<TextElement>();
			if (view.SelectedItem != null) {
				list = WindowStateManager.PhraseViewModel.GetAudioPhraseList();
			}
			// Same list building as OnViewTheWaveform, passed to the move variant of the waveform
			// setter.
			WindowStateManager.WaveformDisplayViewModel.FreasMoveWaveformSet(list);
		}

		/// <summary>
		/// フリー新規、結合分割操作時の音声読み込みを促すコマンド
		/// </summary>
		public static BaseCommand ViewTheMeargeDevideWaveformCommand {
			get {
				return viewTheMeargeDevideWaveformCommand ?? (viewTheMeargeDevideWaveformCommand = new BaseCommand(
					OnViewTheMeargeDevideWaveform
				));
			}
		}
		private static BaseCommand viewTheMeargeDevideWaveformCommand;

		/// <summary>
		/// フリー結合、結合分割操作時の音声読み込みを促すコマンドの本拠地
		/// </summary>
		private static void OnViewTheMeargeDevideWaveform()
		{
			var view = WindowStateManager.SectionViewModel;
			var list = new List<TextElement>();
			if (view.SelectedItem != null) {
				list = WindowStateManager.PhraseViewModel.GetAudioPhraseList();
			}
			// Same list building again, passed to the merge and divide variant of the waveform
			// setter.
			WindowStateManager.WaveformDisplayViewModel.FreasMeargeDevideWaveformSet(list);
		}

		/// <summary>
		/// オーディオ再生コマンド
		/// </summary>
		public static BaseCommandGenericArg<Object[]> PlayAudioCommand
		{
			get {
				// Built on first use with no can-execute check. Its handler expects a three-item
				// array.
				return playAudioCommand ?? (playAudioCommand = new BaseCommandGenericArg<Object[]>(
					OnAudioPlay
				));
			}
		}
		private static BaseCommandGenericArg<Object[]> playAudioCommand;

		/// <summary>
		/// ピークレベル変更イベント
		/// </summary>
		/// <param name="levelR">Rchピークレベル</param>
		/// <param name="levelL">Lchピークレベル</param>
		/// <param name="elapsedTime">経過時間</param>
		private static void OnPeakLevelChanged(int levelR, int levelL, int elapsedTime)
		{
			// BeginInvoke queues the update on the main window's dispatcher without waiting, so
			// the view models are touched on the UI thread whatever thread raised the event.
			WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new PeakLevelChangeProcDelegate(PeakLevelChangeProc), new PeakLevelChangedProcArgs(levelR, levelL, elapsedTime));
		}

		/// <summary>
		/// 再生終了イベント
		/// </summary>
		/// <param name="endTime">再生終了時</param>
		private static void OnSoundPlayCompleted(int endTime)
		{
			// Queued in the same way. StopAndWait pumps messages with DoEvents while it waits for
			// the resetEvent that this queued work sets.
			WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new SoundPlayCompletedProcDelegate(SoundPlayCompletedProc), new SoundPlayCompletedProcArgs(endTime));
		}

		/// <summary>
		/// Returns the text to play and sets pron to true when that text is already a reading
		/// rather than display text.
		/// </summary>
		private delegate string PhraseTextGetter(ref bool pron);

		/// <summary>
		/// Plays the text that getText gives, if any. A failed speech conversion in getText runs the
		/// stop command.
		/// </summary>
		private static void PlayPhraseText(PhraseTextGetter getText)
		{
			// Empty text plays nothing. PlayStatus is not changed here, so it stays whatever the
			// caller left.
			try {
				bool pron = false;
				string playText = getText(ref pron);
				if (String.IsNullOrEmpty(playText) == false) {
					Play(playText, pron);
				}
			} catch {
				StopPlayCommand.ExecuteWithCan(null);
			}
		}

		/// <summary>
		/// 再生を行う
		/// </summary>
		/// <param name="phraseText"></param>
		/// <param name="pron"></param>
		private static void Play(string phraseText, bool pron)
		{
			// Does nothing when no phrase is selected. Synthesized speech is used when there is no
			// audio element or the Voice is empty; otherwise the recorded range plays.
			var phraseViewModel = WindowStateManager.PhraseViewModel;
			AudioElement audioElement = null;
			if (phraseViewModel.SelectedItem != null) {
				audioElement = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseViewModel.SelectedItem.Model.SyncID);
				// 再生対象変更
				WindowStateManager.WaveformDisplayViewModel.UpdatePlayingPhrase(phraseViewModel.SelectedItem.Model.SyncID);

				// Pushes the header volume, rounded to int, to the player before each phrase.
				VolumeChangeCommand.Execute((int)System.Math.Round(WindowStateManager.MainHeaderPlayRecordViewModel.PlayVolume));
				var textElement = phraseViewModel.SelectedItem.Model as TextElement;
				if (textElement != null) {
					if (audioElement == null || textElement.Voice == string.Empty) {
						TtsSettings ttsSettings = new TtsSettings();
						VoiceTypes voicetype = VoiceTypes.Default;
						// When ChangeVoice returns true: SAPI adds the SAPI prefix, Short and Long
						// replace the text with a SAPI pause, and other types keep the text. When
						// it returns false: Short and Long play a plain pause, SAPI plays the text
						// as is, and anything else plays a single space.
						if (ttsSettings.ChangeVoice(
							textElement.TtsType, ((int)textElement.TextType & TextTypeMask) > 0,
							textElement.SkipName, ref voicetype, textElement.SapiVoice)) {
							// TTS再生に変更
							if (voicetype == VoiceTypes.Sapi) {
								phraseText = PlaySoundSingleton.SAPI_FORMAT + phraseText;
							} else if (voicetype == VoiceTypes.Short) {
								phraseText = PlaySoundSingleton.SAPI_FORMAT +
									string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, ttsSettings.PauseShort);
							} else if (voicetype == VoiceTypes.Long) {
								phraseText = PlaySoundSingleton.SAPI_FORMAT +
									string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, ttsSettings.PauseLong);
							}
							PlaySoundSingleton.Instance.Play(phraseText, pron);
						} else if (voicetype == VoiceTypes.Short) {
							PlaySoundSingleton.Instance.Play(
								string.Format(PlaySoundSingleton.PAUSE_FORMAT, ttsSettings.PauseShort, string.Empty), false);
						} else if (voicetype == VoiceTypes.Long) {
							PlaySoundSingleton.Instance.Play(
								string.Format(PlaySoundSingleton.PAUSE_FORMAT, ttsSettings.PauseLong, string.Empty), false);
						} else if (voicetype == VoiceTypes.Sapi) {
							PlaySoundSingleton.Instance.Play(phraseText, pron);
						} else {
							PlaySoundSingleton.Instance.Play(" ", false);
						}
					} else {
						// 音声再生に変更
						PlaySoundSingleton.Instance.PlayAudio(audioElement.AudioPath, (int)audioElement.MillsBegin, (int)audioElement.MillsEnd);
					}
				}
				// Set only when a phrase is selected, because nothing is played otherwise.
				WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Play;
			}
		}

		/// <summary>
		/// 再生停止の通知。
		/// </summary>
		private static void Stop()
		{
			// The main window status changes only from Play. A Record status set by OnAudioPlay
			// stays as it is.
			PlaySoundSingleton.Instance.PlayStatus = PlaySoundSingleton.PLAY_STATUS.Stop;
			if (WindowStateManager.MainWindowViewModel.Status == MainWindowVewModel.AUDIO_STATUS.Play) {
				WindowStateManager.MainWindowViewModel.Status = MainWindowVewModel.AUDIO_STATUS.Stop;
			}
		}

		/// <summary>
		/// 再生状態のステータスが再生停止になるまで待つ。
		/// </summary>
		private static void StopAndWait()
		{
			// Reset comes before the stop, so a Set left over from an earlier completion cannot
			// end this wait at once.
			resetEvent.Reset();

			OnStopPlay();
			int start = Environment.TickCount;
			// Polls without blocking and pumps messages so the queued completion can run. After
			// about 500 ms it returns even without completion; the unchecked int subtraction stays
			// correct across the TickCount wrap.
			while (resetEvent.Wait(0) == false && (Environment.TickCount - start) <= 500) {
				Application.DoEvents();
			}
		}

		/// <summary>
		/// バックフレーズを取得する。ステータスに応じて高速で再生されます。
		/// 再生されない場合は空文字が返されます。
		/// </summary>
		/// <returns>再生文字列</returns>
		private static string GetBackPhraseText(ref bool pron)
		{
			// The lock keeps the selection change below from starting auto-play. The finally block
			// clears it even when an exception leaves the method.
			PlaySoundSingleton.Instance.IsPlayLock = true;
			try {
				var phraseViewModel = WindowStateManager.PhraseViewModel;

				PhraseViewModel.ViewModelItem backPhrase = null;
				if (phraseViewModel.SelectedItem == null) {
					// With no selection, the back phrase is the last item. On an empty list Last
					// throws, and PlayPhraseText's catch runs the stop command.
					backPhrase = phraseViewModel.Items.Last();
				} else {
					backPhrase = phraseViewModel.GetBackPhrase();
				}
				// Only a found phrase is selected. With no previous phrase an empty string comes
				// back and nothing plays.
				if (backPhrase != null) {
					phraseViewModel.SelectedItem = backPhrase;
				}
				if (backPhrase == null) {
					return string.Empty;
				}

				return GetNowSelectionPhraseText(ref pron);
			}
			finally {
				PlaySoundSingleton.Instance.IsPlayLock = false;
			}
		}

		/// <summary>
		/// 次フレーズを取得する。ステータスに応じて高速で再生されます。
		/// 再生されない場合は空文字が返されます。
		/// </summary>
		/// <returns>再生文字列</returns>
		private static string GetNextPhraseText(bool slideSection, ref bool pron)
		{
			// Uses the same lock as GetBackPhraseText. With no selection there is no next phrase,
			// so the method goes straight to the end-of-list handling.
			PlaySoundSingleton.Instance.IsPlayLock = true;
			try {
				var phraseViewModel = WindowStateManager.PhraseViewModel;
				var sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;

				PhraseViewModel.ViewModelItem nextPhrase = null;
				if (phraseViewModel.SelectedItem != null) {
					nextPhrase = phraseViewModel.GetNextPhrase();
				}
				if (nextPhrase != null) {
					phraseViewModel.SelectedItem = nextPhrase;
				}
				
				if (nextPhrase == null) {
					if (slideSection) {
						// 次フレーズ無し、章間移動を実施する場合
						if (WindowStateManager.SectionViewModel.GetNextSection() == null) {
							return string.Empty;
						}
						// After the section switch, the first phrase of the new section is
						// selected, and its text is read below.
						ChangeNextSection();
					} else {
						// 次フレーズ無し、章間移動を実施しない場合
						phraseViewModel.SetFocusDummyPhrase();
						// Without section crossing, playback ends here. The focus moves to the
						// dummy phrase and the caller gets an empty string.
						OnStopPlay();
						return string.Empty;
					}
				}

				return GetNowSelectionPhraseText(ref pron);
			}
			finally {
				PlaySoundSingleton.Instance.IsPlayLock = false;
			}
		}

		/// <summary>
		/// 次章へ切り替えを行う。
		/// </summary>
		private static void ChangeNextSection()
		{
			// Does nothing when there is no next section. The current section is reselected first,
			// then the wait cursor is shown, and the saved cursor is restored in finally.
			var sectionViewModel = WindowStateManager.SectionViewModel;
			var nextSection = sectionViewModel.GetNextSection();
			if (nextSection == null)
				return;

			// レイアウトが切り替わる事で処理が完了していないのにも関わらず、アイテムが切り替わりレイアウトがおかしくなる
			// 章リストが非選択となることでレイアウトが切り替わるトリガを引く為、本処置を追加する
			// デザイン的に非選択となる事は無い。描画完了で発生するトリガであるので処理が完了するまでは行う。
			sectionViewModel.SelectBySectionID(sectionViewModel.SelectedItem.Model.SyncID);
			Cursor waitCursor = WindowStateManager.MainWindow.Cursor;
			try {
				// スレッドを分割し別処理を取る場合は、メインウィンドウのカーソルを変更する必要がある
				// 魅せる処置の為、ソリューションが決まるまで本処置は取っておく
				WindowStateManager.MainWindow.Cursor = Cursors.Wait;

				// 選択アイテムの変更
				sectionViewModel.SelectBySectionID(nextSection.Model.SyncID);
                var sentenceEditVMdl = WindowStateManager.SentenceEditViewModel;
                // 次章が表示できるまで待機
                while (true)
                {
                    // Waits with no time limit until the browser reports the document complete,
                    // pumping messages and sleeping 10 ms between checks.
                    if (sentenceEditVMdl.BrowserControl.IsDocumentCompleated)
                    {
                        break;
                    }
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

				var phraseViewModel = WindowStateManager.PhraseViewModel;
                // First throws if the new section has no phrases. The selected first phrase is
                // then what GetNowSelectionPhraseText reads.
                PhraseViewModel.ViewModelItem firstPhrase = phraseViewModel.Items.First();
                phraseViewModel.SelectedItem = firstPhrase;

				PageSkippableCommands.LoadItemsCommand.Execute();
			}
			finally {
				WindowStateManager.MainWindow.Cursor = waitCursor;
			}
		}

		/// <summary>
		/// 選択しているフレーズの文字列を取得する。
		/// </summary>
		/// <returns></returns>
		private static string GetNowSelectionPhraseText(ref bool pron)
		{
			// An empty phrase ID gives an empty string. Otherwise reading text from the browser is
			// preferred, and pron is set to true when it exists; if there is none, the inner HTML
			// is used instead.
			var phraseViewModel = WindowStateManager.PhraseViewModel;
			string id = phraseViewModel.GetPhraseIDInViewModelItem(phraseViewModel.SelectedItem);
			string playText = string.Empty;
			if (String.IsNullOrEmpty(id) == false) {
				var sentenceEditViewModel = WindowStateManager.SentenceEditViewModel;
				TtsSettings ttsSettings = new TtsSettings();
				int waitTime = 0;
				playText = sentenceEditViewModel.BrowserControl.GetPronText(id);
				pron = string.IsNullOrEmpty(playText) == false;
				if (pron == false) {
					playText = sentenceEditViewModel.BrowserControl.GetInnerHtml(id);
					AudioElement audio = (AudioElement)DaisyAuthoringSingleton.Instance.GetAudioElement(phraseViewModel.SelectedItem.Model.SyncID);
					// When the phrase has recorded audio, its HTML is returned unchanged, without
					// waits or voice conversion.
					if (audio != null)
						return playText;
				} else {
					Match match = Regex.Match(playText, @"(_)+$");
					if (0 < match.Length) {
						waitTime = ttsSettings.CommaWait * match.Length;
						// Trailing underscores become a wait scaled by speed. For example,
						// CommaWait 200 with "__" gives 400; Speed 200 turns that into 400*100/200
						// = 200.
						waitTime = waitTime * 100 / ttsSettings.Speed;
						playText = playText.Remove(match.Index, match.Length);
					}
				}
				// The SkipName of every phrase is collected, so TtsSettings can choose the index
				// of the section's last phrase.
				string[] skipNames = Array.ConvertAll(phraseViewModel.Items.ToArray(), (n) => {
					return ((TextElement)n.Model).SkipName;
				}
				);
				string last = ((TextElement)phraseViewModel.Items[ttsSettings.GetSectionLastPhraseIndex(skipNames)].Model).TextID;
				// 章が改まる場合に次章へ渡るタイミングを開ける
				if (id.Equals(last)) {
					// The last phrase gets the section wait before the next section. The first
					// phrase gets the headline wait instead.
					waitTime += ttsSettings.SectionWait;
				} else if (id.Equals(phraseViewModel.Items.First().TextID)) {
					waitTime += ttsSettings.HeadLineWait;
				}
				var textElement = phraseViewModel.SelectedItem.Model as TextElement;
				VoiceTypes voicetype = VoiceTypes.Default;
				// When ChangeVoice returns false, the text is returned with no waits added. Short
				// and Long fall through unchanged, because Play replaces their text with a pause.
				if (ttsSettings.ChangeVoice(
					textElement.TtsType, ((int)textElement.TextType & TextTypeMask) > 0,
					textElement.SkipName, ref voicetype, textElement.SapiVoice)) {
					// TTS再生に変更
					if (voicetype == VoiceTypes.Sapi) {
						// For SAPI the wait is added as a SAPI pause before converting, so the
						// pause goes through ChangePronTextToSAPIPron with the text.
						if (0 < waitTime) {
							playText += string.Format(PlaySoundSingleton.PAUSE_SAPI_FORMAT, waitTime);
						}
                        playText = PlaySoundSingleton.ChangePronTextToSAPIPron(playText, ttsSettings.CommaWait);
					} else if (voicetype != VoiceTypes.Short && voicetype != VoiceTypes.Long) {
						if (pron == false) {
							// 文字列を音節に置き換える(但し、補正により、これより多い/少ない音節へ置き換えられる事あり)
							playText = TtsSingleton.Instance.ConvertSpeechText(playText);
							StringBuilder pronSb = new StringBuilder();
							// A result of 0 with empty output keeps the converted display text and
							// leaves pron false.
							int result = TtsSingleton.Instance.TextToPron(playText, pronSb);
							if (result == 0) {
								if (0 < pronSb.Length) {
									playText = pronSb.ToString();
									pron = true;
								}
							} else {
								// A failed conversion is raised as an exception. The phrase, next,
								// back and selection plays, OnSequentialPlay and the sequential
								// completion branch catch it and run the stop command.
								throw new Exception();
							}
						}

						if (pron) {
							// A run of trailing periods or question marks shrinks to its first
							// character. For example, "abc?.." matches "?.." of length 3 and
							// becomes "abc?".
							Match match = Regex.Match(playText, @"[.?]+$");
							if (1 < match.Length) {
								playText = playText.Substring(0, playText.Length - match.Length + 1);
							}
						}
						if (0 < waitTime) {
							// A positive wait becomes a pause wrapped around the text with
							// PAUSE_FORMAT.
							playText = string.Format(PlaySoundSingleton.PAUSE_FORMAT, waitTime, playText);
						}
					}
				}
			}
			// An empty string here makes PlayPhraseText and the sequential completion branch skip
			// playback.
			return playText;
		}

        #region PeakLevelChangedEvent対応

        /// <summary>
        /// ピークレベル変更の引数
        /// </summary>
        private delegate void PeakLevelChangeProcDelegate(PeakLevelChangedProcArgs e);
        /// <summary>
        /// Carries the event values through BeginInvoke to PeakLevelChangeProc.
        /// </summary>
        private class PeakLevelChangedProcArgs : EventArgs {
            public PeakLevelChangedProcArgs(int levelR, int levelL, int elapsedTime) {
                this.LevelR = levelR;
                this.LevelL = levelL;
                this.ElapsedTime = elapsedTime;
            }
            public int LevelR {
                get;
                set;
            }
            public int LevelL {
                get;
                set;
            }
            public int ElapsedTime {
                get;
                set;
            }
        }

		/// <summary>
		/// ピークレベル変更時処理
		/// </summary>
		/// <param name="e"></param>
		private static void PeakLevelChangeProc(PeakLevelChangedProcArgs e) {
			// A null argument changes nothing.
			if (e == null) {
				return;
			}

			WindowStateManager.WaveformDisplayViewModel.UpdateElapsedTime(e.ElapsedTime);
			// The meter shows the louder channel. For example, R 40 and L 55 give 55.
			WindowStateManager.LevelViewModel.PeakLevel = (e.LevelR >= e.LevelL) ? e.LevelR : e.LevelL;
		}

        #endregion

        #region SoundPlayCompletedEvent対応

        /// <summary>
        /// 再生終了の引数
        /// </summary>
        private delegate void SoundPlayCompletedProcDelegate(SoundPlayCompletedProcArgs e);
        /// <summary>
        /// Carries the end time through BeginInvoke. SoundPlayCompletedProc does not read it.
        /// </summary>
        private class SoundPlayCompletedProcArgs : EventArgs {
            public SoundPlayCompletedProcArgs(int endTime) {
                this.EndTime = endTime;
            }
            public int EndTime {
                get;
                set;
            }
        }

		/// <summary>
		/// 再生終了時処理
		/// </summary>
		/// <param name="e"></param>
		private static void SoundPlayCompletedProc(SoundPlayCompletedProcArgs e) {
			// Runs on the UI thread after a playback ends and branches on the status set when the
			// playback started.
			WaveformDisplayViewModel viewModel = WindowStateManager.WaveformDisplayViewModel;

			string playText;
			switch (PlaySoundSingleton.Instance.PlayStatus) {
				case PlaySoundSingleton.PLAY_STATUS.SequentialPlay:
					// 句再生実施中に再生終了
					try {
						bool pron = false;
						// Section crossing is on, so the last phrase of a section leads into the
						// next section's first phrase. An empty result means the end was reached.
						playText = GetNextPhraseText(true, ref pron);
						if (string.IsNullOrEmpty(playText) == false) {
							Play(playText, pron);

						} else {
							// セクションの最後まで到達して連続再生停止
							if (viewModel.SavePlayStartPoint < 0)
								viewModel.SavePlayStartPoint = viewModel.CursorLine.Value;

							// The end-of-sequence path records the cursor if needed, clears the
							// status and moves the cursor back with SetPlayCursorPosition.
							Stop();
							WindowStateManager.WaveformDisplayViewModel.IsPlaying = false;
							SetPlayCursorPosition();
						}
					} catch {
						StopPlayCommand.ExecuteWithCan(null);
					}
					break;

				// The mouse-down flag is held true during the switch and cleared in finally.
				case PlaySoundSingleton.PLAY_STATUS.RangePlay:
					// 範囲再生実施中に再生終了
					viewModel.SetVal_mousDown(true);
					try {
						bool pron = false;
						var phraseViewmodel = WindowStateManager.PhraseViewModel;
						int index = phraseViewmodel.Items.IndexOf(phraseViewmodel.SelectedItem);
						// Continues only while a following phrase exists. For example, with 5
						// items and index 3 it plays item 4; at index 4 it stops. With no
						// selection IndexOf gives -1, so item 0 plays.
						if (index < phraseViewmodel.Items.Count - 1) {
							if (viewModel.PlayRangeAudio(phraseViewmodel.Items[index + 1].Model.SyncID)) {
								// Called to move the selection, under IsPlayLock, to the phrase
								// whose range PlayRangeAudio just started; the returned text is
								// not played here.
								playText = GetNextPhraseText(false, ref pron);
							} else {
								// 範囲切り替え失敗
								WindowStateManager.WaveformDisplayViewModel.IsPlaying = false;
							}
						}
						else {
							// 範囲切り替え失敗
							WindowStateManager.WaveformDisplayViewModel.IsPlaying = false;
						}

						// 連続再生停止
						if (WindowStateManager.WaveformDisplayViewModel.IsPlaying == false) {
							// With a saved phrase ID, the original phrase is reselected under the
							// lock and the cursor restored. The break leaves the switch, but the
							// finally block and the steps after the switch still run.
							Stop();
							// 再生フレーズの変更通知が来る時は元に戻す
							if (String.IsNullOrEmpty(viewModel.SavePlayPhraseId) == false) {
								PlaySoundSingleton.Instance.IsPlayLock = true;
								phraseViewmodel.SelectByPhraseID(viewModel.SavePlayPhraseId);
								SetPlayCursorPosition();
								PlaySoundSingleton.Instance.IsPlayLock = false;
								break;
							}
							// With no selected phrase, the cursor goes to the end of the sound
							// data.
							if (String.IsNullOrEmpty(phraseViewmodel.SelectedPhraseID))
								viewModel.CursorLine.Value = viewModel.SoundListViewModel.Data.Count;
							viewModel.SetCursorPointPhraseTop();
						}
					} finally {
						WindowStateManager.WaveformDisplayViewModel.SetVal_mousDown(false);
					}
					break;

				// A resync playback ends by stopping the recording, then the cursor is restored.
				case PlaySoundSingleton.PLAY_STATUS.ReSyncPlay:
					Stop();
					WindowStateManager.WaveformDisplayViewModel.IsPlaying = false;
					RecordSoundCommands.RecordStopCommand.Execute();
					SetPlayCursorPosition();
					break;

				default:
                    // Covers phrase play, Stop and any other status. It acts only when the player
                    // reports IsPlayed as false: it restores a saved positive start point, or
                    // otherwise resets it and moves the cursor to the top of the phrase.
                    if (PlaySoundSingleton.Instance.IsPlayed == false)
                    {
						Stop();
						if (viewModel.SavePlayStartPoint > 0) {
							SetPlayCursorPosition();
						} else {
							viewModel.SavePlayStartPoint = 0;
							if (String.IsNullOrEmpty(WindowStateManager.PhraseViewModel.SelectedPhraseID))
								viewModel.CursorLine.Value = viewModel.SoundListViewModel.Data.Count;
							viewModel.SetCursorPointPhraseTop();
						}
					}
					break;
			}
			// The meter is cleared and resetEvent is set after the branch's updates, so
			// StopAndWait returns only once this state is in place.
			WindowStateManager.LevelViewModel.PeakLevel = 0;

			resetEvent.Set();
		}

		private static void SetPlayCursorPosition()
		{
			var view = WindowStateManager.WaveformDisplayViewModel;

			if (view.SavePlayStartPoint > 0) {
				// 再生開始位置にカーソルを戻す
				view.CursorLine.Value = view.SavePlayStartPoint;
				view.CurrentTime = view.SoundListViewModel.Data.ElementAt((int)view.SavePlayStartPoint).Time.ToString("HH:mm:ss.fff");
				view.SavePlayPhraseId = string.Empty;

				view.Scroll(view.CursorLine.Value);
			}

			view.SavePlayStartPoint = 0;
		}

		#endregion
	}
}
