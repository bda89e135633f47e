/*
 * These are the view models behind the main window's header panels, and only the settings one
 * carries behavior. MainHeaderSettingViewModel exposes user preferences from the application's
 * Settings.Default as bindable properties. Its setters write back to those settings, run the
 * matching command from TextEditCommands or PlaySoundCommands, and then raise change
 * notifications. Border colors are cached in brushes created lazily from the stored colors, and
 * the font list is built once from the system font families. Constructing it registers the
 * instance in WindowStateManager, which it also reads to hand out the other sub-window view models
 * and to decide whether the sync check command may run.
 */
namespace Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel {
    using System;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Infragistics.Windows.Editors;

    using Velvevio.Renlevan.Authoring;
    using Velvevio.Renlevan.Authoring.Commands;
    using Velvevio.Renlevan.Authoring.Commons;
    using Velvevio.Renlevan.Authoring.SubWindows;
    using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;

    using System.Windows;

    #region MainHeaderSettingViewModel

    public class MainHeaderSettingViewModel : MainHeaderViewModelBase {
        #region 宣言

        /// <summary>
        /// Created on the first read of FontComboItems and never rebuilt afterwards, so the list
        /// reflects the fonts present at that moment.
        /// </summary>
        protected ComboBoxItemsProvider fontComboItems;
        /// <summary>
        /// Each border brush stays null until its color getter first runs, and the matching setter
        /// writes into that brush, so the getter must have been read before the setter is used.
        /// </summary>
        protected SolidColorBrush sectionBorderColor;
        protected SolidColorBrush skippableBorderColor;
        protected SolidColorBrush groupBorderColor; // [2.0.0.0] #ELS 20130508 グループ枠線
        protected SolidColorBrush phraseBorderColor;
        protected SolidColorBrush paragraphBorderColor;
        /// <summary>
        /// Lazily created by the HeaderViewModel getter unless a value has been assigned first.
        /// </summary>
        protected Velvevio.Renlevan.Authoring.SubWindows.ViewModel.ProjectViewModel.SectionHeader headerViewModel;
        protected BaseCommand callScannerSettingCommand;
        #endregion

        #region 定数
        #endregion

        #region コンストラクタ
        public MainHeaderSettingViewModel() {
            // Makes this instance reachable elsewhere through WindowStateManager; constructing
            // another instance replaces the earlier reference.
            WindowStateManager.MainHeaderSettingViewModel = this;
        }

        #endregion

        #region プロパティ

        #region MainWindow

        #region IsEasyMode
        public bool IsEasyMode
        {
            // Easy and normal mode are two views of one stored flag, so IsNormalMode always
            // returns the negation of this value.
            get { return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEasyMode; }

            set
            {
                // Assigning true raises notifications for both modes so bindings re-read
                // Settings.Default; assigning false does nothing, and the value itself is not
                // written here.
                if (value == true)
                {
                    OnPropertyChanged("IsEasyMode");
                    OnPropertyChanged("IsNormalMode");
                }
            }
        }
        #endregion
        #region IsNormalMode
        public bool IsNormalMode
        {
            get { return !Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEasyMode; }

            set {
                // Behaves like the IsEasyMode setter: only true triggers the paired notifications.
                if (value == true) {
                    OnPropertyChanged("IsEasyMode");
                    OnPropertyChanged("IsNormalMode");
                }
            }
        }
        #endregion

        #region TextEdit
        public ComboBoxItemsProvider FontComboItems {
            get {
                if (fontComboItems == null) {
                    fontComboItems = new ComboBoxItemsProvider();
                    var fonts = System.Windows.Media.Fonts.SystemFontFamilies;
                    // One extra slot holds the default-font label at index 0, so with 3 system
                    // families the array has 4 entries and the families fill indexes 1 to 3.
                    var names = new string[fonts.Count + 1];
                    // デフォルトフォント
                    names[0] = Velvevio.Renlevan.Authoring.Properties.Resources.DefaultFontName;
                    int i = 1;
                    foreach (var f in fonts) {
                        // Takes the family name whose language maps to the same LCID as the
                        // current UI culture, stopping at the first match.
                        foreach (var lang in f.FamilyNames.Keys) {
                            if (lang.GetEquivalentCulture().LCID == System.Threading.Thread.CurrentThread.CurrentUICulture.LCID) {
                                names[i] = f.FamilyNames[lang];
                                break;
                            }
                        }
                        // Without a name for the UI culture the slot is still null, so the
                        // family's Source string is used instead.
                        if (names[i] == null) {
                            names[i] = f.Source;
                        }
                        i++;
                    }
                    fontComboItems.ItemsSource = names;
                }
                return fontComboItems;
            }
        }

        public string SelectedFontItem {
            get {
                var set = Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserFontFamily;
                // An unset preference selects the default-font label at index 0.
                if (set == null) {
                    return (((string[])(FontComboItems.ItemsSource))[0]);
                }

                // Only an exact, case-sensitive match on the stored display name is returned; a
                // stored name absent from the list falls back to index 0.
                foreach (string s in FontComboItems.ItemsSource) {
                    if (s.Equals(set)) {
                        return s;
                    }
                }

                return (((string[])(FontComboItems.ItemsSource))[0]);
            }
            set {
                string font = value;
                // The display name is stored as chosen, including the default-font label, so the
                // getter can match it against the list later.
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserFontFamily = font;

                // デフォルトフォントは設定ファイルから取り出す
                if (font.Equals(Velvevio.Renlevan.Authoring.Properties.Resources.DefaultFontName)) {
                    // The label is only for display; the command receives the real family name
                    // held in DefaultFontFamily instead.
                    font = Velvevio.Renlevan.Authoring.Properties.Settings.Default.DefaultFontFamily;
                }
                TextEditCommands.FontFamilyChangedCommand.Execute(font);
                OnPropertyChanged("SelectedFontItem");
            }
        }
        #endregion

        #region IsBorderVisible

        /// <summary>文区切りの可視／不可視を決定するフラグです。</summary>
        public bool IsBorderVisible {
            get {
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserBorderVisible;
            }
        }

        #endregion


        #region IsAutoPlay

        /// <summary>波形表示部の発話範囲の自動再生をするかどうかを決定するフラグです。</summary>
        public bool IsAutoPlay {
            get {
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay;
            }
            set {

                // Only a real change updates the setting, runs AutoPlayChangeCommand with the new
                // value and notifies both this property and the waveform view model; assigning the
                // current value does nothing.
                if (Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay != value) {
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay = value;
                    
                    PlaySoundCommands.AutoPlayChangeCommand.Execute(Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsAutoPlay);
                    OnPropertyChanged("IsAutoPlay");
                    WindowStateManager.WaveformDisplayViewModel.OnPropertyChanged();
                }
            }
        }

        #endregion


        #region IsPronTextVisible

        /// <summary>フル＆テキストのテキスト表示する可否です。</summary>
        public bool IsPronTextVisible {
            get {
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserPronTextVisible;
            }
        }

        #endregion


        #region IsRubyTextVisible

        /// <summary>フル＆テキストのルビテキストを表示する可否です。</summary>
        public bool IsRubyTextVisible {
            get {
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserRubyTextVisible;
            }
        }

        #endregion


        #region IsTextualRubyVisible

        public bool IsTextuallyRubyVisible
        {
            get {
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserTextuallyRubyVisible;
            }
        }

        #endregion
        #region SectionBorderColor

        public Color SectionBorderColor {
            get {
                if (sectionBorderColor == null) {
                    // The brush is built once from the stored A, R, G and B components; later
                    // reads return the cached brush color without consulting the setting again.
                    sectionBorderColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSectionBorderColor.A,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSectionBorderColor.R,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSectionBorderColor.G,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSectionBorderColor.B));
                }

                return sectionBorderColor.Color;
            }
            set {
                // Writes into the cached brush, which exists only after the getter has run at
                // least once.
                sectionBorderColor.Color = value;
                // The command gets red, green and blue as ints; for example a color with A=255,
                // R=10, G=20, B=30 is sent as {10, 20, 30}, so alpha is not passed on.
                TextEditCommands.SectionColorChangedCommand.Execute(new int[] { value.R, value.G, value.B });
                OnPropertyChanged("SectionBorderColor");
            }
        }

        #endregion
        #region SkippableBorderColor

        public Color SkippableBorderColor {
            get {
                if (skippableBorderColor == null) {
                    // Same lazy construction as the section brush, sourced from
                    // UserSkippableBorderColor.
                    skippableBorderColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSkippableBorderColor.A,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSkippableBorderColor.R,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSkippableBorderColor.G,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserSkippableBorderColor.B));
                }

                return skippableBorderColor.Color;
            }
            set {
                skippableBorderColor.Color = value;
                // As with the section color, only R, G and B reach the command.
                TextEditCommands.SkippableBorderColorChangedCommand.Execute(new int[] { value.R, value.G, value.B });
                OnPropertyChanged("SkippableBorderColor");

            }
        }

        #endregion
        #region GroupBorderColor

        public Color GroupBorderColor {
            get {
                if (groupBorderColor == null) {
                    // Same lazy construction, sourced from UserGroupBorderColor.
                    groupBorderColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserGroupBorderColor.A,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserGroupBorderColor.R,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserGroupBorderColor.G,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserGroupBorderColor.B));
                }

                return groupBorderColor.Color;
            }
            set {
                groupBorderColor.Color = value;
                // Sends R, G and B to GroupBorderColorChangedCommand; alpha is dropped.
                TextEditCommands.GroupBorderColorChangedCommand.Execute(new int[] { value.R, value.G, value.B });
                OnPropertyChanged("GroupBorderColor");

            }
        }

        #endregion
        #region PhraseBorderColor

        public Color PhraseBorderColor {
            get {
                if (phraseBorderColor == null) {
                    // The phrase brush is seeded from UserBorderColor rather than a
                    // phrase-specific setting.
                    phraseBorderColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserBorderColor.A,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserBorderColor.R,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserBorderColor.G,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserBorderColor.B));
                }
                return phraseBorderColor.Color;
            }
            set {
                phraseBorderColor.Color = value;
                // Phrase color changes go through BorderColorChangedCommand, the same setting
                // family as UserBorderColor.
                TextEditCommands.BorderColorChangedCommand.Execute(new int[] { value.R, value.G, value.B });
                OnPropertyChanged("PhraseBorderColor");

            }
        }

        #endregion
        #region ParagraphBorderColor

        public Color ParagraphBorderColor {
            get {
                if (paragraphBorderColor == null) {
                    // Same lazy construction, sourced from UserParagraphBorderColor.
                    paragraphBorderColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserParagraphBorderColor.A,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserParagraphBorderColor.R,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserParagraphBorderColor.G,
                        Velvevio.Renlevan.Authoring.Properties.Settings.Default.UserParagraphBorderColor.B));
                }

                return paragraphBorderColor.Color;
            }
            set {
                paragraphBorderColor.Color = value;
                // Sends R, G and B to ParagraphBorderColorChangedCommand; alpha is dropped.
                TextEditCommands.ParagraphBorderColorChangedCommand.Execute(new int[] { value.R, value.G, value.B });
                OnPropertyChanged("ParagraphBorderColor");

            }
        }



        #endregion

        #endregion //MainWindow
        #region 追加

        //追加
        #region HeaderViewModel
        public Velvevio.Renlevan.Authoring.SubWindows.ViewModel.ProjectViewModel.SectionHeader HeaderViewModel {
            // Created on first read when nothing is assigned; assigning null makes the next read
            // create a fresh instance.
            get { return headerViewModel ?? (headerViewModel = new Velvevio.Renlevan.Authoring.SubWindows.ViewModel.ProjectViewModel.SectionHeader()); }
            set {
                headerViewModel = value;
                OnPropertyChanged("HeaderViewModel");
            }
        }
        #endregion
        #region EditDaisy2
        public bool IsEditDaisy2
        {
            get { return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditDaisy2; }
            set
            {
                // Written straight to Settings.Default with no equality check, so every assignment
                // raises a notification, even when the value is unchanged.
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditDaisy2 = value;
                OnPropertyChanged("IsEditDaisy2");
            }
        }
        #endregion
        #region EditDaisy3
        public bool IsEditDaisy3
        {
            get { return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditDaisy3; }
            set
            {
                // Same direct write-and-notify pattern as IsEditDaisy2.
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditDaisy3 = value;
                OnPropertyChanged("IsEditDaisy3");
            }
        }
        #endregion
        #region EditEpub3
        public bool IsEditEpub3
        {
            get { return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditEpub3; }
            set
            {
                // Same direct write-and-notify pattern as IsEditDaisy2.
                Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEditEpub3 = value;
                OnPropertyChanged("IsEditEpub3");
            }
        }
        #endregion
        #region ProjectViewModel
        public SubWindowViewModelBase ProjectViewModel
        {
            // This and the following sub-window properties forward to WindowStateManager on every
            // read and raise no change notification of their own.
            get { return WindowStateManager.ProjectViewModel; }
        }
        #endregion
        #region SectionViewModel
        public SubWindowViewModelBase SectionViewModel
        {
            get { return WindowStateManager.SectionViewModel; }
        }
        #endregion
        #region PageSkippableViewModel
        public SubWindowViewModelBase PageSkippableViewModel
        {
            get { return WindowStateManager.PageSkippableViewModel; }
        }
        #endregion
        #region PhraseViewModel
        public SubWindowViewModelBase PhraseViewModel
        {
            get { return WindowStateManager.PhraseViewModel; }
        }
        #endregion
        #region SentenceEditViewModel
        public SubWindowViewModelBase SentenceEditViewModel
        {
            get { return WindowStateManager.SentenceEditViewModel; }
        }
        #endregion
        #region WaveformDisplayViewModel
        public WaveformDisplayViewModel WaveformDisplayViewModel
        {
            get { return WindowStateManager.WaveformDisplayViewModel; }
        }
        #endregion
        #region LevelViewModel
        public SubWindowViewModelBase LevelViewModel
        {
            get { return WindowStateManager.LevelViewModel; }
        }
        #endregion
        #region CheckSyncCommand
        private BaseCommand checkSyncCommand;
        public BaseCommand CheckSyncCommand
        {
            // Created on first use, with CanCheckSync deciding whether it can execute.
            get { return checkSyncCommand ?? (checkSyncCommand = new BaseCommand(new SimpleAction(OnCheckSync), new Predicate<object>(CanCheckSync))); }
        }
        #endregion

        #endregion //追加
        #endregion
        #region メソッド

        /// <summary>
        /// スキャナ設定処理
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        protected bool CallScannerSetting(object parameter) {
            // Scanner settings are refused while recording is in progress.
            if (CanCommand.IsRecording()) {
                return false;
            }

            return true;
        }

        #region CheckSync

        private bool CanCheckSync(object parameter)
        {
            Velvevio.Renlevan.Authoring.SubWindows.ViewModel.ProjectViewModel projectViewModel = WindowStateManager.ProjectViewModel;
            // Needs a project view model with a selected item; the remaining checks run only after
            // that.
            if (projectViewModel == null || projectViewModel.SelectedItem == null)
                return false;

            // Recording, PDF viewer mode and the state reported by IsOpenPlayOderDialog each
            // disable the command before the backup flag is consulted.
            if (CanCommand.IsRecording()) return false;
            if (CanCommand.IsPDFViewerMode()) return false;
            if(CanCommand.IsOpenPlayOderDialog()) return false;
            // Past those checks, a project marked as backup also disables the command.
            return !projectViewModel.IsBackup;
        }

        private void OnCheckSync()
        {
        }

        #endregion
        #endregion
    }

    #endregion MainHeaderSettingViewModel

    #region MainHeaderStyleViewModel
    /// <summary>
    /// Adds no members beyond MainHeaderViewModelBase.
    /// </summary>
    public class MainHeaderStyleViewModel : MainHeaderViewModelBase {
        #region 宣言

        #endregion

        #region 定数

        #endregion

        #region コンストラクタ
        public MainHeaderStyleViewModel() {

        }

        #endregion

        #region プロパティ
        #endregion

        #region メソッド
        #endregion

    }
    #endregion

    #region MainHeaderToolViewModel

    /// <summary>
    /// Adds no members beyond MainHeaderViewModelBase.
    /// </summary>
    public class MainHeaderToolViewModel : MainHeaderViewModelBase {
        #region 宣言

        #endregion

        #region 定数

        #endregion

        #region コンストラクタ
        public MainHeaderToolViewModel() {

        }
        #endregion

        #region プロパティ
        #endregion

        #region メソッド
        #endregion

    }
    #endregion

}
