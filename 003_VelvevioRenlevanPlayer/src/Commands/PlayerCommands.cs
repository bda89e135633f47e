/*
 * Connects the UI's WPF commands to a DAISY book player and an audio player, both reached through
 * singletons, and keeps the shared playback state in static members. Initialize attaches the
 * handlers first. After that, the player's text and audio events store the current phrase in
 * CurrentText, CurrentElement, BeginPos and EndPos, then run UpdateSpeakingTextCommand, which
 * speaks only while IsPlaying is set. When a sound finishes, the completion callback asks the
 * player for the next phrase, which raises those events again and keeps playback going.
 * Start/stop, text update and stop all take one lock. The navigation commands raise IsMoving,
 * which the completion callback and the start/stop handler clear.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Forms;
using Velvevio.Renlevan.Player.Models;
using Velvevio.Renlevan.Player.Commons;
using Velvevio.Utility.Content;
using Velvevio.Utility.Audio;
using Velvevio.Utility.Event;
using Velvevio.Utility.Content.Element;
using static Velvevio.Utility.Content.Single.ContentInfo;
using Velvevio.Renlevan.Player.ViewModels;
using Velvevio.Renlevan.Player.Properties;

namespace Velvevio.Renlevan.Player.Commands
{
  /// <summary>
  /// Every command property below is created on first read and cached in its backing field, so each
  /// binding sees the same instance; most pair an execute handler with one of the Can*Move or
  /// CanPlay predicates.
  /// </summary>
  public static class PlayerCommands
  {
    /// <summary>
    /// 再生状態が変化したときに発生する
    /// </summary>
    public static event EventHandler PlayingStateChanged;

    /// <summary>
    /// 再生/停止コマンド
    /// </summary>
    public static BaseCommand StartOrStopPlayerCommand
    {
      get
      {
        // CanPlay enables this command only while the section view model has at least one item,
        // which means a book has been loaded.
        if (startOrStopPlayerCommand == null) startOrStopPlayerCommand = new BaseCommand(new SimpleAction(OnStartOrStopPlayer), CanPlay);
        return startOrStopPlayerCommand;
      }
    }
    private static BaseCommand startOrStopPlayerCommand = null;

    /// <summary>
    /// 音量変更コマンド
    /// </summary>
    public static BaseCommandGenericArg<int> VolumeChangeCommand
    {
      get
      {
        if (volumeChangeCommand == null) volumeChangeCommand = new BaseCommandGenericArg<int>(OnVolumeChange);
        return volumeChangeCommand;
      }
    }
    private static BaseCommandGenericArg<int> volumeChangeCommand = null;

    /// <summary>
    /// 速度変更コマンド
    /// </summary>
    public static BaseCommandGenericArg<int> SpeedChangeCommand
    {
      get
      {
        if (speedChangeCommand == null) speedChangeCommand = new BaseCommandGenericArg<int>(OnSpeedChange);
        return speedChangeCommand;
      }
    }
    private static BaseCommandGenericArg<int> speedChangeCommand = null;
    
    /// <summary>
    /// 発声テキスト更新コマンド
    /// </summary>
    public static BaseCommand UpdateSpeakingTextCommand
    {
      get
      {
        if (updateSpeakingTextCommand == null) updateSpeakingTextCommand = new BaseCommand(new SimpleAction(OnUpdateSpeakingText));
        return updateSpeakingTextCommand;
      }
    }
    private static BaseCommand updateSpeakingTextCommand = null;
    
    /// <summary>
    /// 停止コマンド
    /// </summary>
    public static BaseCommand StopPlayerCommand
    {
      get
      {
        if (stopPlayerCommand == null) stopPlayerCommand = new BaseCommand(new SimpleAction(OnStopPlayer));
        return stopPlayerCommand;
      }
    }
    private static BaseCommand stopPlayerCommand = null;
    
    /// <summary>
    /// 再生状態
    /// </summary>
    public static bool IsPlaying { get; set; }

    /// <summary>
    /// 移動中状態
    /// </summary>
    public static bool IsMoving { get; set; }

    #region Section

    /// <summary>
    /// 前のセクションコマンド
    /// </summary>
    public static BaseCommand PrevSectionCommand
    {
      get
      {
        if (prevSectionCommand == null) prevSectionCommand = new BaseCommand(new SimpleAction(OnPrevSection), CanSectionMove);
        return prevSectionCommand;
      }
    }
    private static BaseCommand prevSectionCommand = null;

    /// <summary>
    /// 次のセクションコマンド
    /// </summary>
    public static BaseCommand NextSectionCommand
    {
      get
      {
        if (nextSectionCommand == null) nextSectionCommand = new BaseCommand(new SimpleAction(OnNextSection), CanSectionMove);
        return nextSectionCommand;
      }
    }
    private static BaseCommand nextSectionCommand = null;
    
    /// <summary>
    /// ジャンプ（セクション）コマンド
    /// </summary>
    public static BaseCommandGenericArg<SectionElement> JumpSectionCommand
    {
      get
      {
        if (jumpSectionCommand == null) jumpSectionCommand = new BaseCommandGenericArg<SectionElement>(OnJumpSection);
        return jumpSectionCommand;
      }
    }
    private static BaseCommandGenericArg<SectionElement> jumpSectionCommand = null;
    
    #endregion
    
    #region Block
    
    /// <summary>
    /// 前のブロックコマンド
    /// </summary>
    public static BaseCommand PrevBlockCommand
    {
      get
      {
        if (prevBlockCommand == null) prevBlockCommand = new BaseCommand(new SimpleAction(OnPrevBlock), CanBlockMove);
        return prevBlockCommand;
      }
    }
    private static BaseCommand prevBlockCommand = null;
    
    /// <summary>
    /// 次のブロックコマンド
    /// </summary>
    public static BaseCommand NextBlockCommand
    {
      get
      {
        if (nextBlockCommand == null) nextBlockCommand = new BaseCommand(new SimpleAction(OnNextBlock), CanBlockMove);
        return nextBlockCommand;
      }
    }
    private static BaseCommand nextBlockCommand = null;
    
    #endregion

    #region Page
    
    /// <summary>
    /// 前のページコマンド
    /// </summary>
    public static BaseCommand PrevPageCommand
    {
      get
      {
        if (prevPageCommand == null) prevPageCommand = new BaseCommand(new SimpleAction(OnPrevPage), CanPageMove);
        return prevPageCommand;
      }
    }
    private static BaseCommand prevPageCommand = null;
    
    /// <summary>
    /// 次のページコマンド
    /// </summary>
    public static BaseCommand NextPageCommand
    {
      get
      {
        if (nextPageCommand == null) nextPageCommand = new BaseCommand(new SimpleAction(OnNextPage), CanPageMove);
        return nextPageCommand;
      }
    }
    private static BaseCommand nextPageCommand = null;
    
    /// <summary>
    /// ジャンプ（リスト）コマンド
    /// </summary>
    public static BaseCommandGenericArg<SkippableElement> JumpPageCommand
    {
      get
      {
        if (jumpPageCommand == null) jumpPageCommand = new BaseCommandGenericArg<SkippableElement>(OnJumpPage, CanPageMove);
        return jumpPageCommand;
      }
    }
    private static BaseCommandGenericArg<SkippableElement> jumpPageCommand = null;

    #endregion
    
    #region Phrase

    /// <summary>
    /// 前のフレーズコマンド
    /// </summary>
    public static BaseCommand PrevPhraseCommand
    {
      get
      {
        if (prevPhraseCommand == null) prevPhraseCommand = new BaseCommand(new SimpleAction(OnPrevPhrase), CanPhraseMove);
        return prevPhraseCommand;
      }
    }
    private static BaseCommand prevPhraseCommand = null;

    /// <summary>
    /// 次のフレーズコマンド
    /// </summary>
    public static BaseCommand NextPhraseCommand
    {
      get
      {
        if (nextPhraseCommand == null) nextPhraseCommand = new BaseCommand(new SimpleAction(OnNextPhrase), CanPhraseMove);
        return nextPhraseCommand;
      }
    }
    private static BaseCommand nextPhraseCommand = null;
    
    /// <summary>
    /// ジャンプ（フレーズ）コマンド
    /// </summary>
    public static PlayStopBaseCommandGenericArg<string[]> JumpPhraseCommand
    {
      get
      {
        if (jumpPhraseCommand == null) jumpPhraseCommand = new PlayStopBaseCommandGenericArg<string[]>(OnJumpPhrase, CanPhraseMove);
        return jumpPhraseCommand;
      }
    }
    private static PlayStopBaseCommandGenericArg<string[]> jumpPhraseCommand = null;

    public static PlayStopBaseCommandGenericArg<string[]> JumpTextCommand
    {
      get
      {
        if (jumpTextCommand == null) jumpTextCommand = new PlayStopBaseCommandGenericArg<string[]>(OnJumpText, CanPhraseMove);
        return jumpTextCommand;
      }
    }
    private static PlayStopBaseCommandGenericArg<string[]> jumpTextCommand = null;
    
    #endregion

    #region Event
    
    /// <summary>
    /// Set by the sound-completed callback and reset by SpeakCurrentText before it pauses, so
    /// SpeakCurrentText can tell when the paused sound has reported completion.
    /// </summary>
    private static ManualResetEventSlim resetEvent = new ManualResetEventSlim();
    
    /// <summary>
    /// Shared by OnStartOrStopPlayer, OnUpdateSpeakingText and OnStopPlayer, so a toggle, a text
    /// update and a stop cannot interleave their reads and writes of IsPlaying and the audio state.
    /// </summary>
    private static object thisLock = new Object();
    
    /// <summary>
    /// 利用開始時に呼ばれるメソッド
    /// </summary>
    public static void Initialize()
    {
      // Until these handlers are attached, text and audio events from the player never reach
      // CurrentText or the speak path, and completed sounds do not advance to the next phrase.
      DaisyPlayerSingleton.Instance.SendException += new EventHandler<SimpleEventArgs<Exception>>(Instance_SendException);
      DaisyPlayerSingleton.Instance.PlayText += new EventHandler<SimpleEventArgs<DaisyPlayer.PlayTextArgs>>(Instance_PlayText);
      DaisyPlayerSingleton.Instance.PlayAudio += new EventHandler<SimpleEventArgs<DaisyPlayer.PlayAudioArgs>>(Instance_PlayAudio);
      DaisyPlayerSingleton.Instance.UpdateText += new EventHandler<SimpleEventArgs<DaisyPlayer.PlayTextArgs>>(Instance_UpdateText);
      DaisyPlayerSingleton.Instance.ChangeSection += new EventHandler<SimpleEventArgs<BaseElement>>(Instance_ChangeSection);
      DaisyPlayerSingleton.Instance.ChangePage += new EventHandler<SimpleEventArgs<BaseElement>>(Instance_ChangePage);
      DaisyPlayerSingleton.Instance.BeginContent += new EventHandler(Instance_BeginContent);
      DaisyPlayerSingleton.Instance.EndContent += new EventHandler(Instance_EndContent);

      // These two callbacks drive continuous playback and the level meter; they are delegate types
      // from the audio library, not EventHandler.
      AudioPlayerSingleton.Instance.SoundPlayCompletedEvent += new EndCallBack(Instance_SoundPlayCompletedEvent);
      AudioPlayerSingleton.Instance.PeakLevelChangedEvent += new PeakCallBack(Instance_PeakLevelChangedEvent);
    }
    
    /// <summary>
    /// 本開きコマンド
    /// </summary>
    public static void Open()
    {
      // A null or empty book path makes Open do nothing, with no message.
      if (!string.IsNullOrEmpty(CommonFunctions.DaisyBookPath))
      {
        // Open returning false means the path was not a readable book, so the else branch reports
        // an unsupported file type.
        if (DaisyPlayerSingleton.Instance.Open(CommonFunctions.DaisyBookPath, CommonFunctions.GetAppDataPath(), CommonFunctions.IsClearBook))
        {
          // オーサリングツール以外のgeneratorは再生させない
          if (!Regex.IsMatch(DaisyPlayerSingleton.Instance.ContentInfo.Generator, "^Velvevio Renlevan Authoring ver .*"))
          {
            // セッションを終了
            Close();
            // The error is shown after Close has already reset the current element, text and
            // highlights.
            MessageManager.Error(Resources.MessageErrorUnsupportedGeneratingTools);
          }

          // Runs before the three view models load, so their lists start from IsSkip values
          // already taken from the user settings.
          RefleshSkippable();

          // 章
          WindowStateManager.SectionViewModel.OnLoadData();
          // ページ
          WindowStateManager.PageViewModel.OnLoadData();
          // ページ以外のページリスト
          WindowStateManager.SkippableViewModel.OnLoadData();
        }
        else
        {
          // Reached only when the player could not open the path.
          MessageManager.Error(Resources.MessageErrorUnsupportedOpenFileType);
        }
      }
    }
    
    /// <summary>
    /// 本閉じるコマンド
    /// </summary>
    public static void Close()
    {
      // The player is closed only while IsAnalyze is true, but the current phrase and highlights
      // below are reset in every case.
      if (DaisyPlayerSingleton.Instance.IsAnalyze)
      {
        DaisyPlayerSingleton.Instance.Close();
      }
      
      // These are cleared before RefleshPhrase so that the highlight refresh in all four views
      // runs against an empty current phrase.
      CurrentElement = null;
      CurrentText = string.Empty;
      RefleshPhrase();
      
      (WindowStateManager.MainWindow.DataContext as MainWindowViewModel).RefleshWindowTitle();
    }
    
    /// <summary>
    /// Closes the player unconditionally, then detaches handlers; removing a newly built delegate
    /// works because delegate equality compares the target and the method.
    /// </summary>
    public static void Filnalize()
    {
      DaisyPlayerSingleton.Instance.Close();

      DaisyPlayerSingleton.Instance.SendException -= new EventHandler<SimpleEventArgs<Exception>>(Instance_SendException);
      DaisyPlayerSingleton.Instance.PlayText -= new EventHandler<SimpleEventArgs<DaisyPlayer.PlayTextArgs>>(Instance_PlayText);
      DaisyPlayerSingleton.Instance.PlayAudio -= new EventHandler<SimpleEventArgs<DaisyPlayer.PlayAudioArgs>>(Instance_PlayAudio);
      DaisyPlayerSingleton.Instance.UpdateText -= new EventHandler<SimpleEventArgs<DaisyPlayer.PlayTextArgs>>(Instance_UpdateText);
      DaisyPlayerSingleton.Instance.EndContent -= new EventHandler(Instance_EndContent);

      AudioPlayerSingleton.Instance.SoundPlayCompletedEvent -= new EndCallBack(Instance_SoundPlayCompletedEvent);
      AudioPlayerSingleton.Instance.PeakLevelChangedEvent -= new PeakCallBack(Instance_PeakLevelChangedEvent);
    }

    public static void Instance_PlayText(object sender, SimpleEventArgs<DaisyPlayer.PlayTextArgs> e)
    {
      // Text and TextAndAudio modes speak on text events. Audio and TextAndAudio modes speak on audio
      // events, so in TextAndAudio mode both can trigger a speak. Nothing is spoken unless IsPlaying is true.
      if (DaisyPlayerSingleton.Instance.PlayMode == DaisyPlayer.PLAY_MODE.Text || DaisyPlayerSingleton.Instance.PlayMode == DaisyPlayer.PLAY_MODE.TextAndAudio)
      {
        // 再生中の場合は自動で発声ストーリームが更新される。
        // ただし再生以外の場合は発声するためのストリームを取得する（発声はしない）
        UpdateSpeakingTextCommand.Execute();
      }
    }
    
    /// <summary>
    /// Stores the phrase and refreshes the highlights but never speaks; speaking is left to
    /// Instance_PlayText and Instance_PlayAudio.
    /// </summary>
    public static void Instance_UpdateText(object sender, SimpleEventArgs<DaisyPlayer.PlayTextArgs> e)
    {
      // セッションに再生中のThread情報を登録
      CurrentElement = e.Value.TextElement;
      CurrentText = e.Value.TextValue;
      RefleshPhrase();
    }
    
    /// <summary>
    /// In audio playback CurrentText carries the audio file path instead of phrase text, and
    /// BeginPos/EndPos carry the clip range taken from MillsBegin/MillsEnd; SpeakCurrentText passes
    /// all three to SpeakAsync.
    /// </summary>
    static void Instance_PlayAudio(object sender, SimpleEventArgs<DaisyPlayer.PlayAudioArgs> e)
    {
      // セッションに再生中のThread情報を登録
      CurrentText = e.Value.AudioElement.AudioPath;
      // Both positions are cast to uint before being stored.
      BeginPos = (uint)e.Value.AudioElement.MillsBegin;
      EndPos = (uint)e.Value.AudioElement.MillsEnd;

      // Same mode rule as Instance_PlayText, applied to audio events: Audio and TextAndAudio modes
      // speak here.
      if (DaisyPlayerSingleton.Instance.PlayMode == DaisyPlayer.PLAY_MODE.Audio || DaisyPlayerSingleton.Instance.PlayMode == DaisyPlayer.PLAY_MODE.TextAndAudio)
      {
        // 再生中の場合は自動で発声ストーリームが更新される。
        // ただし再生以外の場合は発声するためのストリームを取得する（発声はしない）
        UpdateSpeakingTextCommand.Execute();
      }
    }
    
    /// <summary>
    /// 再生完了イベント
    /// </summary>
    /// <param name="value">終了メッセージ</param>
    static void Instance_SoundPlayCompletedEvent(int value)
    {
      // While playing, asking for the next phrase raises the text/audio events, which speak it,
      // and this callback fires again at its end; this loop is what makes playback continuous.
      if (IsPlaying)
      {
        // 再生中のときだけ次のフレーズを再生するように
        DaisyPlayerSingleton.Instance.NextPhrase(true);
      }
      else
      {
        // 本アプリから Awesomium.Core.WebCore.Shutdown() がコールされるとこのコードを通るようになってしまうので強制終了する。
        AudioPlayerSingleton.Instance.State = AudioPlayerSingleton.PLAY_STATUS.Stop;
      }

      // Clearing IsMoving marks the move as finished, and setting resetEvent ends the wait loop in
      // SpeakCurrentText before its 500 ms limit.
      IsMoving = false;
      resetEvent.Set();
    }
    
    /// <summary>
    /// ピークレベル変更時イベント
    /// </summary>
    /// <param name="levelR"></param>
    /// <param name="levelL"></param>
    /// <param name="elapsedTime"></param>
    static void Instance_PeakLevelChangedEvent(int levelR, int levelL, int elapsedTime)
    {
      // The meter shows the louder channel; for example levelR 30 and levelL 45 give a PeakLevel
      // of 45. The meter update is skipped when no view model exists, but the elapsed time is
      // still forwarded.
      LevelMeterViewModel model = WindowStateManager.LevelViewModel;
      if (model != null) model.PeakLevel = levelR >= levelL ? levelR : levelL;
      
      DaisyPlayerSingleton.Instance.SetElapsedTime(elapsedTime);
    }
    
    /// <summary>
    /// ユーザに例外通知
    /// </summary>
    /// <param name="sender">イベント送信者</param>
    /// <param name="e">例外</param>
    static void Instance_SendException(object sender, SimpleEventArgs<Exception> e)
    {
      // The exception is rethrown on whichever thread raised the event, and this handler does not
      // catch it.
      throw e.Value;
    }

    static void Instance_ChangeSection(object sender, SimpleEventArgs<BaseElement> e)
    {
      // The section list highlights the entry whose NaviID matches the element the player moved
      // into.
      WindowStateManager.SectionViewModel.OnHighlight(e.Value.NaviID);
    }

    static void Instance_ChangePage(object sender, SimpleEventArgs<BaseElement> e)
    {
      // Same as the section handler, but for the page list.
      WindowStateManager.PageViewModel.OnHighlight(e.Value.NaviID);
    }
    
    static void Instance_BeginContent(object sender, EventArgs e)
    {
      // The player may raise this event off the UI thread. In that case the work is queued to the
      // main window's dispatcher with BeginInvoke, which returns without waiting; on the UI thread
      // it runs at once.
      if (WindowStateManager.MainWindow.Dispatcher.Thread != System.Threading.Thread.CurrentThread)
      {
        WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new Action(FirstPhrasae));
      }
      else
      {
        FirstPhrasae();
      }      
    }
    
    static void Instance_EndContent(object sender, EventArgs e)
    {
      // Uses the same dispatcher check as Instance_BeginContent, so the stop and the step back
      // always run on the UI thread.
      if (WindowStateManager.MainWindow.Dispatcher.Thread != System.Threading.Thread.CurrentThread)
      {
        WindowStateManager.MainWindow.Dispatcher.BeginInvoke(new Action(StopPlayAndLastPhrasae));
      }
      else
      {
        StopPlayAndLastPhrasae();
      }
    }
    
    /// <summary>
    /// Calls NextPhrase(true) from the start of the content to load the first phrase.
    /// </summary>
    static void FirstPhrasae()
    {
      DaisyPlayerSingleton.Instance.NextPhrase(true);
    }
    
    /// <summary>
    /// Speech is cancelled and the state set to Stop, and IsPlaying is cleared, all before
    /// PrevPhrase. Because IsPlaying is already false, the events PrevPhrase raises only update
    /// CurrentText and the highlights, leaving the cursor on the last phrase without speaking it.
    /// </summary>
    static void StopPlayAndLastPhrasae()
    {
      AudioPlayerSingleton.Instance.SpeakAsyncCancelAll();
      AudioPlayerSingleton.Instance.State = AudioPlayerSingleton.PLAY_STATUS.Stop;

      OnPlayingStateChanged(false);
      DaisyPlayerSingleton.Instance.PrevPhrase(true);
    }
    #endregion
    
    #region Command 
    
    /// <summary>
    /// 再生/停止コマンド
    /// </summary>
    static void OnStartOrStopPlayer()
    {
      // Runs under thisLock so the audio state read below cannot change between the read and the
      // switch.
      lock (thisLock)
      {
        // This state is read once and can be overridden below; for example, a pause after a move
        // is treated as Stop.
        AudioPlayerSingleton.PLAY_STATUS state = AudioPlayerSingleton.Instance.State;

        // 移動完了してから停止処理を実施（一時停止するとなんか動作がたまにおかしくなるので）
        if (IsMoving && !IsPlaying)
        {
          // A move made while not playing has already replaced CurrentText. Treating the state as
          // Stop makes the Stop branch speak the new phrase from its start instead of resuming the
          // old paused audio.
          state = AudioPlayerSingleton.PLAY_STATUS.Stop;
        }

        // The toggle ends any move in progress, so the next toggle uses the real audio state.
        IsMoving = false;
        // 再生中？
        if (!IsPlaying)
        {
          // Example: not playing, state Pause and no move gives Resume and IsPlaying true; not
          // playing and state Stop (or overridden to Stop) gives a fresh SpeakCurrentText.
          switch (state)
          {
            // 停止状態だったら
            case AudioPlayerSingleton.PLAY_STATUS.Stop:
              SpeakCurrentText();
              break;

            // 一時停止状態だったら
            case AudioPlayerSingleton.PLAY_STATUS.Pause:
              // 再生状態に変更する
              AudioPlayerSingleton.Instance.State = AudioPlayerSingleton.PLAY_STATUS.Play;
              AudioPlayerSingleton.Instance.Resume();
              break;

            // 再生状態だったら
            case AudioPlayerSingleton.PLAY_STATUS.Play:
              break;
          }

          // Reached from every non-playing branch, so the toggle always sets IsPlaying, even when
          // the audio was already in Play.
          OnPlayingStateChanged(true);
          return;
        }
        else
        {
          // When playing, only the Play state is paused; Stop and Pause change nothing except that
          // IsPlaying becomes false below.
          switch (state)
          {
            // 停止状態だったら
            case AudioPlayerSingleton.PLAY_STATUS.Stop:
              break;

            // 一時停止状態だったら
            case AudioPlayerSingleton.PLAY_STATUS.Pause:
              break;

            // 再生状態だったら
            case AudioPlayerSingleton.PLAY_STATUS.Play:
              AudioPlayerSingleton.Instance.State = AudioPlayerSingleton.PLAY_STATUS.Pause;
              AudioPlayerSingleton.Instance.Pause();
              break;
          }
        }

        OnPlayingStateChanged(false);
      }
    }
    
    /// <summary>
    /// 音量変更コマンド
    /// </summary>
    /// <param name="volume"></param>
    static void OnVolumeChange(int volume)
    {
      // The value is passed to the audio player without a range check. SpeakCurrentText also sends
      // the ribbon volume through this command before every phrase.
      AudioPlayerSingleton.Instance.MasterVolume = volume;
    }
    
    /// <summary>
    /// 速度変更コマンド
    /// </summary>
    /// <param name="speed"></param>
    static void OnSpeedChange(int speed)
    {
      // The value is passed to the audio player without a range check.
      AudioPlayerSingleton.Instance.PlaySpeed = speed;
    }
    
    /// <summary>
    /// 発声テキスト更新コマンド
    /// </summary>
    static void OnUpdateSpeakingText()
    {
      // This shares the lock with start/stop. When not playing, the text and audio events only
      // update CurrentText, and the phrase is spoken later when the user presses play.
      lock (thisLock)
      {
        // 再生中に呼ばれるはずのメソッドです。
        if (IsPlaying)
        {
          // 発声中のテキストを更新
          SpeakCurrentText();
        }
      }
    }
    
    /// <summary>
    /// 停止コマンド
    /// </summary>
    static void OnStopPlayer()
    {
      // Clears IsPlaying (raising PlayingStateChanged only if it was set) and cancels queued
      // speech unless the audio is already stopped.
      lock (thisLock)
      {
        AudioPlayerSingleton.PLAY_STATUS state = AudioPlayerSingleton.Instance.State;

        if (IsPlaying)
        {
          OnPlayingStateChanged(false);
        }

        if (state != AudioPlayerSingleton.PLAY_STATUS.Stop)
        {
          AudioPlayerSingleton.Instance.SpeakAsyncCancelAll();
        }
      }
    }
    
    /// <summary>
    /// 現在の発声テキストを更新する
    /// </summary>
    static void SpeakCurrentText()
    {
      // A null CurrentText means no phrase has been reported yet, so nothing is spoken.
      if (CurrentText == null) return;

      // If audio is playing or paused, it is paused first. The code then waits for the completion
      // callback, so the old sound finishes its handling before the new one starts.
      if (AudioPlayerSingleton.Instance.State != AudioPlayerSingleton.PLAY_STATUS.Stop)
      {
        resetEvent.Reset();
        AudioPlayerSingleton.Instance.Pause();
        // Example: if the wait starts at tick 1000, it ends at the first check after tick 1500, or
        // earlier once resetEvent is set. Subtracting TickCount values still gives the elapsed
        // time after the counter wraps.
        int tick = Environment.TickCount;
        // Wait(0) only polls the event, and DoEvents keeps the UI message loop running while the
        // handler waits.
        while (!resetEvent.Wait(0) && Environment.TickCount - tick <= 500)
        { 
          // メインスレッドで Pause をかけると Pause がかからないため応急処置
          System.Windows.Forms.Application.DoEvents();
        }
      }

      // The state is set to Play before SpeakAsync, so a later toggle sees Play and pauses instead
      // of starting again.
      AudioPlayerSingleton.Instance.State = AudioPlayerSingleton.PLAY_STATUS.Play;
      // The ribbon volume is rounded half to even, so 72.5 becomes 72 and 73.5 becomes 74.
      VolumeChangeCommand.Execute((int) Math.Round(WindowStateManager.HomeRibbonViewModel.PlayVolume));
      AudioPlayerSingleton.Instance.SpeakAsync(CurrentText, BeginPos, EndPos);
    }

    /// <summary>
    /// 前のセクションコマンド
    /// </summary>
    static void OnPrevSection()
    {
      // IsMoving is raised before the move, so a toggle pressed while stopped during the move
      // speaks the new phrase fresh. The flag is cleared by the next completion callback or the
      // next toggle; the same pattern is used by every navigation handler below.
      IsMoving = true;
      DaisyPlayerSingleton.Instance.PrevSection(true);
    }
    
    /// <summary>
    /// 次のセクションコマンド
    /// </summary>
    static void OnNextSection()
    {
      IsMoving = true;
      DaisyPlayerSingleton.Instance.NextSection(true);
    }
    
    /// <summary>
    /// ジャンプ（セクション）コマンド
    /// </summary>
    static void OnJumpSection(SectionElement element)
    {
      // The element comes straight from the command parameter and is passed on without a check.
      IsMoving = true;
      DaisyPlayerSingleton.Instance.JumpSection(element, true);
    }
    
    /// <summary>
    /// 前のブロックコマンド
    /// </summary>
    static void OnPrevBlock()
    {
      // CanBlockMove enables this only when a book is loaded and the player reports that blocks
      // exist.
      IsMoving = true;
      DaisyPlayerSingleton.Instance.PrevBlock(true);
    }
    
    /// <summary>
    /// 次のブロックコマンド
    /// </summary>
    static void OnNextBlock()
    {
      IsMoving = true;
      DaisyPlayerSingleton.Instance.NextBlock(true);
    }
    
    /// <summary>
    /// 前のページコマンド
    /// </summary>
    static void OnPrevPage()
    {
      IsMoving = true;
      DaisyPlayerSingleton.Instance.PrevPage(true);
    }
    
    /// <summary>
    /// 次のページコマンド
    /// </summary>
    static void OnNextPage()
    {
      IsMoving = true;
      DaisyPlayerSingleton.Instance.NextPage(true);
    }
    
    /// <summary>
    /// ジャンプ（リスト）コマンド
    /// </summary>
    static void OnJumpPage(SkippableElement element)
    {
      // The element comes from the skippable list and is passed to JumpPage, which is gated by
      // CanPageMove.
      IsMoving = true;
      DaisyPlayerSingleton.Instance.JumpPage(element, true);
    }
    
    /// <summary>
    /// 前のフレーズコマンド
    /// </summary>
    static void OnPrevPhrase()
    {
      IsMoving = true;
      DaisyPlayerSingleton.Instance.PrevPhrase(true);
    }
    
    /// <summary>
    /// 次のフレーズコマンド
    /// </summary>
    static void OnNextPhrase()
    {
      IsMoving = true;
      DaisyPlayerSingleton.Instance.NextPhrase(true);
    }
    
    /// <summary>
    /// ジャンプ（フレーズ）コマンド
    /// </summary>
    static void OnJumpPhrase(string[] values)
    {
      // values must hold at least one element. When values[0] is non-empty, it must hold two. An
      // empty values[0] skips the jump, but IsMoving stays set.
      IsMoving = true;
      if (!string.IsNullOrEmpty(values[0])) DaisyPlayerSingleton.Instance.JumpSync(values[0], values[1], true);
    }

    static void OnJumpText(string[] values)
    {
      // Same argument rules as OnJumpPhrase, but the pair is passed to JumpText instead of
      // JumpSync.
      IsMoving = true;
      if (!string.IsNullOrEmpty(values[0])) DaisyPlayerSingleton.Instance.JumpText(values[0], values[1], true);
    }

    /// <summary>
    /// The parameter is ignored. Moving is allowed once the section list has items, which is how a
    /// loaded book is detected here and in CanPhraseMove and CanPlay.
    /// </summary>
    static bool CanSectionMove(object parameter)
    {
      // 前提条件
      SectionViewModel model = WindowStateManager.SectionViewModel;
      if (model == null || model.Items.Count <= 0) return false;

      // 前提条件クリア
      return true;
    }

    static bool CanBlockMove(object parameter)
    {
      // 前提条件
      SectionViewModel model = WindowStateManager.SectionViewModel;
      // Adds a second test on top of the section check: the player must report at least one block.
      if (model == null || model.Items.Count <= 0) return false;

      // 前提条件クリア
      return DaisyPlayerSingleton.Instance.ExistBlock;
    }

    static bool CanPageMove(object parameter)
    {
      // 前提条件
      PageViewModel model = WindowStateManager.PageViewModel;
      // Both the page view model and the player's page array must be non-empty; a null array
      // counts as no pages.
      if (model == null || model.Items.Count <= 0) return false;
      
      BaseElement[] pages = DaisyPlayerSingleton.Instance.GetPages();
      if (pages == null || pages.Count() <= 0) return false;

      // 前提条件クリア
      return true;
    }

    /// <summary>
    /// Uses the same test as CanSectionMove.
    /// </summary>
    static bool CanPhraseMove(object parameter)
    {
      // 前提条件
      SectionViewModel model = WindowStateManager.SectionViewModel;
      if (model == null || model.Items.Count <= 0) return false;

      // 前提条件クリア
      return true;
    }
    
    /// <summary>
    /// Uses the same test as CanSectionMove, so Play is disabled until sections have loaded.
    /// </summary>
    static bool CanPlay(object parameter)
    {
      // 前提条件
      SectionViewModel model = WindowStateManager.SectionViewModel;
      if (model == null || model.Items.Count <= 0) return false;

      // 前提条件クリア
      return true;
    }
    #endregion
    
    #region Plyer Setting

    /// <summary>
    /// Holds phrase text after a text event or an audio path after an audio event, whichever came
    /// last; Close sets it to an empty string.
    /// </summary>
    public static string CurrentText { get; set; }
    /// <summary>
    /// Written from outside, but read only by SpeakCurrentText when it passes the clip range to
    /// SpeakAsync.
    /// </summary>
    public static uint BeginPos { private get; set; }
    public static uint EndPos { private get; set; }
    
    /// <summary>
    /// Set from each UpdateText event and cleared by Close.
    /// </summary>
    public static TextElement CurrentElement { get; set; }
    #endregion

    #region Private methods

    /// <summary>
    /// Refreshes the highlight in the text, section, page and skippable views; called after every
    /// phrase update and on Close.
    /// </summary>
    static void RefleshPhrase()
    {
      // ハイライト
      WindowStateManager.TextViewModel.OnHighlight();
      WindowStateManager.SectionViewModel.OnHighlight();
      WindowStateManager.PageViewModel.OnHighlight();
      WindowStateManager.SkippableViewModel.OnHighlight();
    }

    static void OnPlayingStateChanged(bool isplay)
    {
      // PlayingStateChanged fires only on a real change, with a null sender; for example, calling
      // with false while already false raises nothing.
      if (IsPlaying != isplay)
      {
        IsPlaying = isplay;
        if (PlayingStateChanged != null) PlayingStateChanged(null, new EventArgs());
      }
    }
    
    /// <summary>
    /// 設定値チェック
    /// 「この本では使用されていないのに」設定されている値を未設定に変更
    /// </summary>
    static void RefleshSkippable()
    {
      // Copies the user's skip settings into each skippable item of the loaded book, choosing the
      // setting by element type.
      foreach (SkippableData data in DaisyPlayerSingleton.Instance.SkippableData)
      {
        switch(data.SkippableType)
        {
          case ElementType.Page:
            // For the generic Page type, the page kind comes from the item's Value: "normal",
            // "front" or "special". Any other Value leaves IsSkip unchanged.
            switch (data.Value)
            {
              case "normal":
                data.IsSkip = Settings.Default.IsNormalPageSkip;
                break;
              case "front":
                data.IsSkip = Settings.Default.IsFrontPageSkip;
                break;
              case "special":
                data.IsSkip = Settings.Default.IsSpecialPageSkip;
                break;
            }
            break;
          // These page types already carry their kind, so each maps directly to the same setting
          // used by the Page branch.
          case ElementType.PageNormal:
            data.IsSkip = Settings.Default.IsNormalPageSkip;
            break;
          case ElementType.PageFront:
            data.IsSkip = Settings.Default.IsFrontPageSkip;
            break;
          case ElementType.PageSpecial:
            data.IsSkip = Settings.Default.IsSpecialPageSkip;
            break;
          // Types that no case matches keep their current IsSkip.
          case ElementType.Note:
            data.IsSkip = Settings.Default.IsNoteSkip;
            break;
          case ElementType.Noteref:
            data.IsSkip = Settings.Default.IsReferenceNoteSkip;
            break;
          case ElementType.Prodnote:
            data.IsSkip = Settings.Default.IsProdNoteSkip;
            break;
          case ElementType.Sidebar:
            data.IsSkip = Settings.Default.IsSidebarSkip;
            break;
          case ElementType.Annotation:
            data.IsSkip = Settings.Default.IsAnnotationSkip;
            break;
          case ElementType.LineNumber:
            data.IsSkip = Settings.Default.IsLineNoSkip;
            break;
        }
      }
    }
    #endregion
  }
}
