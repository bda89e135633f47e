using System;
using System.IO;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// Dialog view model that imports a WAV or MP3 file as the recording of the section's phrases
    /// or of the phrases from the selected one on, aligned by speech recognition.
    /// </summary>
    public class ImportAudioViewModel : DialogViewModelBase
    {
        /// <summary>
        /// ファイルパス
        /// </summary>
        protected string filePath;

        /// <summary>
        /// セクション全体に取り込むか（falseは選択フレーズから）
        /// </summary>
        protected bool isSection = true;

        /// <summary>
        /// インポートコマンドバインド
        /// </summary>
        protected BaseCommand startCommand;

        #region プロパティ

        public BaseCommand StartCommand
        {
            get { return startCommand ?? (startCommand = new BaseCommand(new SimpleAction(this.OnStart), this.CanStart)); }
        }

        /// <summary>
        /// ファイルパス
        /// </summary>
        public string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        /// <summary>
        /// セクション全体に取り込むか
        /// </summary>
        public bool IsSection
        {
            get { return isSection; }
            set
            {
                isSection = value;
                OnPropertyChanged("IsSection");
                OnPropertyChanged("IsPhrase");
            }
        }

        /// <summary>
        /// 選択フレーズから取り込むか
        /// </summary>
        public bool IsPhrase
        {
            get { return !isSection; }
            set { IsSection = !value; }
        }

        #endregion

        /// <summary>
        /// インポート開始ボタン押下時処理
        /// </summary>
        /// <param name="parameter">引数</param>
        /// <returns>有効・無効／（true:有効 / false:無効）</returns>
        protected virtual bool CanStart(Object parameter)
        {
            return !string.IsNullOrEmpty(this.FilePath);
        }

        /// <summary>
        /// インポート開始ボタン押下時処理
        /// </summary>
        protected virtual void OnStart()
        {
            if (!Path.IsPathRooted(this.FilePath))
            {
                MessageManager.Warning(Resources.MessageWarningImportFileRelative);
                return;
            }
            string ext = Path.GetExtension(this.FilePath);
            if (!ext.Equals(".wav", StringComparison.OrdinalIgnoreCase) && !ext.Equals(".mp3", StringComparison.OrdinalIgnoreCase))
            {
                MessageManager.Error(Resources.MessageErrorImportFileType);
                return;
            }
            if (!File.Exists(this.FilePath))
            {
                MessageManager.Error(Resources.MessageErrorImportFileNotExists);
                return;
            }

            // The import reports its own result; the dialog closes once it has run.
            RecordSoundCommands.ImportFileCommnad.Execute(new object[] { this.FilePath, this.IsSection });
            this.DialogResult = true;
        }
    }
}
