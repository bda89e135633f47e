/*
 * Holds nine flags that say which kinds of content are skipped, each bound to its own entry in the
 * application settings. The constructor records whether edits save themselves, then loads every
 * flag from the settings. Each property setter stores the value, raises PropertyChanged, and, in
 * auto-save mode, writes the value straight back to its setting. Without auto-save the settings
 * stay unchanged until SaveSettings copies all nine flags across. Writes only change
 * Settings.Default in memory; persisting them needs a separate Save call, which this class does
 * not make.
 */
using Velvevio.Renlevan.Authoring.Properties;

namespace Velvevio.Renlevan.Authoring.Commons
{
    /// <summary>
    /// スキップ設定を保持するViewModel
    /// </summary>
    public class SkippableViewModel : ViewModelBase
    {
        #region 変数

        /// <summary>
        /// Backing fields for the nine skip flags; each stays false until LoadSettings runs.
        /// </summary>
        protected bool isNormaLPageSkip = false;
        protected bool isFrontPageSkip = false;
        protected bool isSpecialPageSkip = false;
        protected bool isNoteSkip = false;
        protected bool isReferenceNoteSkip = false;
        protected bool isProdNoteSkip = false;
        protected bool isSidebarSkip = false;
        protected bool isAnnotationSkip = false;
        protected bool isLineNoSkip = false;

        /// <summary>
        /// Controls whether each setter also writes its value to Settings.Default; fixed once by
        /// the constructor.
        /// </summary>
        protected bool isAutoSave = false;   

        #endregion

        #region 公開プロパティ

        /// <summary>
        /// Each setter below follows the same pattern: store, notify, then write to the setting in
        /// auto-save mode, notifying even when the value has not changed.
        /// </summary>
        public bool IsNormalPageSkip
        {
            get { return this.isNormaLPageSkip; }
            set
            {
                this.isNormaLPageSkip = value; OnPropertyChanged("IsNormalPageSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsNormalPageSkip = value;
                }
            }
        }

        public bool IsFrontPageSkip
        {
            get { return this.isFrontPageSkip; }
            set
            {
                this.isFrontPageSkip = value; OnPropertyChanged("IsFrontPageSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsFrontPageSkip = value;
                }
            }
        }

        /// <summary>
        /// Same pattern as the setters above, with a different setting and property name.
        /// </summary>
        public bool IsSpecialPageSkip
        {
            get { return this.isSpecialPageSkip; }
            set { this.isSpecialPageSkip = value; OnPropertyChanged("IsSpecialPageSkip"); 
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsSpecialPageSkip = value;
                }
            }
        }

        public bool IsNoteSkip
        {
            get { return this.isNoteSkip; }
            set
            {
                this.isNoteSkip = value; OnPropertyChanged("IsNoteSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsNoteSkip = value;
                }
            }
        }

        public bool IsReferenceNoteSkip
        {
            get { return this.isReferenceNoteSkip; }
            set
            {
                this.isReferenceNoteSkip = value; OnPropertyChanged("IsReferenceNoteSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsReferenceNoteSkip = value;
                }
            }
        }

        public bool IsProdNoteSkip
        {
            get { return this.isProdNoteSkip; }
            set
            {
                this.isProdNoteSkip = value; OnPropertyChanged("IsProdNoteSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsProdNoteSkip = value;
                }
            }
        }

        public bool IsSidebarSkip
        {
            get { return this.isSidebarSkip; }
            set
            {
                this.isSidebarSkip = value; OnPropertyChanged("IsSidebarSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsSidebarSkip = value;
                }
            }
        }

        public bool IsAnnotationSkip
        {
            get { return this.isAnnotationSkip; }
            set
            {
                this.isAnnotationSkip = value; OnPropertyChanged("IsAnnotationSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsAnnotationSkip = value;
                }
            }
        }

        /// <summary>
        /// Same pattern; the property name passed to OnPropertyChanged must match the property for
        /// bindings to update.
        /// </summary>
        public bool IsLineNoSkip
        {
            get { return this.isLineNoSkip; }
            set
            {
                this.isLineNoSkip = value; OnPropertyChanged("IsLineNoSkip");
                if (this.isAutoSave)
                {
                    Settings.Default.SkippableIsLineNoSkip = value;
                }
            }
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// 自動保存の有無を設定して、初期化
        /// </summary>
        /// <param name="autoSave">変更時に設定へ自動保存するかどうか</param>
        public SkippableViewModel(bool autoSave)
        {
            // isAutoSave must be set before LoadSettings, because loading runs through the
            // setters; with auto-save on, each loaded value is written back unchanged to its own
            // setting.
            this.isAutoSave = autoSave;
            this.LoadSettings();
        }

        /// <summary>
        /// スキップ情報の読み込み
        /// </summary>
        public void LoadSettings()
        {
            // Assigning through the properties rather than the fields raises change notifications
            // for all nine flags.
            this.IsNormalPageSkip = Settings.Default.SkippableIsNormalPageSkip;
            this.IsFrontPageSkip = Settings.Default.SkippableIsFrontPageSkip;
            this.IsSpecialPageSkip = Settings.Default.SkippableIsSpecialPageSkip;
            this.IsNoteSkip = Settings.Default.SkippableIsNoteSkip;
            this.IsReferenceNoteSkip = Settings.Default.SkippableIsReferenceNoteSkip;
            this.IsProdNoteSkip = Settings.Default.SkippableIsProdNoteSkip;
            this.IsSidebarSkip = Settings.Default.SkippableIsSidebarSkip;
            this.IsAnnotationSkip = Settings.Default.SkippableIsAnnotationSkip;
            this.IsLineNoSkip = Settings.Default.SkippableIsLineNoSkip;  
        }

        /// <summary>
        /// スキップ情報の保存
        /// </summary>
        public void SaveSettings()
        {
            // Copies all nine flags at once, which is how a view model built without auto-save
            // commits its changes.
            Settings.Default.SkippableIsNormalPageSkip = this.IsNormalPageSkip;
            Settings.Default.SkippableIsFrontPageSkip = this.IsFrontPageSkip;
            Settings.Default.SkippableIsSpecialPageSkip = this.IsSpecialPageSkip;
            Settings.Default.SkippableIsNoteSkip = this.IsNoteSkip;
            Settings.Default.SkippableIsReferenceNoteSkip = this.IsReferenceNoteSkip;
            Settings.Default.SkippableIsProdNoteSkip = this.IsProdNoteSkip;
            Settings.Default.SkippableIsSidebarSkip = this.IsSidebarSkip;
            Settings.Default.SkippableIsAnnotationSkip = this.IsAnnotationSkip;
            Settings.Default.SkippableIsLineNoSkip = this.IsLineNoSkip;
        }
        #endregion
    }
}
