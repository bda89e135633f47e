/*
 * Code-behind for a second ribbon tab, plus three view models for ribbon tabs. The tab sets a new
 * MainHeaderToolViewModel as its DataContext each time it loads. MainHeaderPlayRecordViewModel
 * stores itself in WindowStateManager, subscribes to the build-book dialog so it can reload its
 * skippable item, builds its button images, and pushes the saved play speed and play volume into
 * the play-sound commands. Its speed and volume setters save each new value to the user settings
 * and forward a converted integer to the play or record commands. The Increase/Decrease methods go
 * through those setters, so they get the same clamping and saving. MainHeaderInsertViewModel and
 * MainHeaderEditViewModel add no members of their own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.CustomTool;
using Infragistics.Windows.Ribbon;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;

namespace Velvevio.Renlevan.Authoring.HeaderPanles
{
    /// <summary>
    /// MainHeaderToolControl.xaml の相互作用ロジック
    /// </summary>
    public partial class MainHeaderToolControl : RibbonTabItem
    {
      
        public MainHeaderToolControl()
        {
            this.InitializeComponent();
        }

        #region Event hander

        private void RibbonTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, and each time it replaces the DataContext with a new
            // view model.
            this.DataContext = new MainHeaderToolViewModel();
        }

        #endregion
    }
}

namespace Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel
{
    /// <summary>
    /// Declares only an empty constructor, so everything the bindings use comes from
    /// MainHeaderViewModelBase.
    /// </summary>
    public class MainHeaderInsertViewModel : MainHeaderViewModelBase
    {
        #region Constructor

        public MainHeaderInsertViewModel()
        {
        }

        #endregion
    }

    public class MainHeaderPlayRecordViewModel : MainHeaderViewModelBase
    {
        private BitmapImage editPlaySettingLargeImage;
        private BitmapImage playSettingLargeImage;

        private BitmapImage editPlaySettingSmallImage;
        private BitmapImage playSettingSmallImage;

        /// <summary>
        /// Changing this flag through IsPlaySetting raises change notifications for the two image
        /// properties and IsUsePlaySetting, along with its own.
        /// </summary>
        private bool isPlaySetting = false;

        private bool isSequentialPlay = false;

        private int selectedIndex;
        private int selectedEditIndex;

        private bool isPunchInRecord = false;

		private SkippableViewModel skippableItem = new SkippableViewModel(true);

        /// <summary>
        /// Speed and the two volumes start from the saved user settings. Their setters write any
        /// change back to those same settings.
        /// </summary>
        private double playSpeed = Velvevio.Renlevan.Authoring.Properties.Settings.Default.PlaySpeed;
        private double playVolume = Velvevio.Renlevan.Authoring.Properties.Settings.Default.PlayVolume;
        private double mikeVolume = Velvevio.Renlevan.Authoring.Properties.Settings.Default.RecordVolume;

        #region Constructor
        public MainHeaderPlayRecordViewModel()
        {
            // Each new instance replaces the one stored in WindowStateManager, and its handler is
            // also added to the static DialogAfter event.
            WindowStateManager.MainHeaderPlayRecordViewModel = this;

            CallWindowCommands.CallBuildBookCommand.DialogAfter += new EventHandler(CallBuildBookCommand_DialogAfter);

            this.CreatePlaySettingImage();

            // Converts the saved speed to a step index by dividing by 25, truncating, and
            // subtracting 2. For example, 100 gives 4 - 2 = 2, and 110 gives (int)4.4 - 2 = 2.
            // Volume is rounded to the nearest integer, so 3.6 becomes 4.
            PlaySoundCommands.SpeedChangeCommand.Execute((int)(this.playSpeed / 25.0) - 2);
            PlaySoundCommands.VolumeChangeCommand.Execute((int)Math.Round(this.playVolume));
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// True when the saved easy-mode setting is off. The property is read-only and raises no
        /// change notification, so bindings keep the value they first read.
        /// </summary>
        public bool IsEasyRecord
        {
            get 
            {
                return !Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsEasyMode;
            }         
        }

		public Commons.SkippableViewModel SkippableItem
		{
			get { return this.skippableItem; }
		}

        /// <summary>
        /// The phrase window's view model, whose selected phrase the voice type combo box edits.
        /// </summary>
        public SubWindows.ViewModel.PhraseViewModel PhraseViewModel
        {
            // Reads WindowStateManager on each access, so it reflects whatever phrase view model
            // is registered at that moment.
            get { return WindowStateManager.PhraseViewModel; }
        }

        public BitmapImage EditSettingLargeImage
        {
            get
            {
                if (this.IsPlaySetting)
                {
                    return this.editPlaySettingLargeImage;
                }
                else
                {
                    return this.editPlaySettingLargeImage;
                }
            }
        }

        public BitmapImage PlaySettingSmallImage
        {
            get
            {
                if (this.IsPlaySetting)
                {
                    return this.editPlaySettingSmallImage;
                }
                else
                {
                    return this.editPlaySettingSmallImage;
                }
            }
        }

        public bool IsPlaySetting
        {
            get { return this.isPlaySetting; }

            set 
            { 
                // There is no equality check here: every assignment raises notifications for this
                // property and the three properties derived from it.
                this.isPlaySetting = value;
                this.OnPropertyChanged("IsPlaySetting");
                this.OnPropertyChanged("IsUsePlaySetting");
                this.OnPropertyChanged("EditSettingLargeImage");
                this.OnPropertyChanged("PlaySettingSmallImage");
            }
        }

        public bool IsUsePlaySetting
        {
            get
            {
                return false;
            }
        }

        public bool IsSequentialPlay
        {
            get { return this.isSequentialPlay; }
            set
            {
                // The play command runs only on an actual change, so assigning the current value
                // does not execute it again.
                if (this.isSequentialPlay != value)
                {
                    this.isSequentialPlay = value;
                    OnPropertyChanged("IsSequentialPlay");

                    PlaySoundCommands.PlayChangeCommand.Execute(this.isSequentialPlay);
                }
            }
        }
        public bool IsPunchInRecord
        {
            get { return this.isPunchInRecord; }
            set
            {
                if (this.isPunchInRecord != value)
                {
                    this.isPunchInRecord = value;
                    this.OnPropertyChanged("IsPunchInRecord");

                    // As with sequential play, the record command receives the new flag only when
                    // the value changes.
                    RecordSoundCommands.PunchInRecordChangeCommand.Execute(this.isPunchInRecord);
                }
            }
        }

        public bool IsMikeEnabled
        {
            get 
            {
                // Disabled only while the recording singleton reports Recording. No notification
                // is raised when that status changes, so bindings update only when they read the
                // property again.
                if (RecordSoundSingleton.Instance.RecordStatus == RecordSoundSingleton.REC_STATUS.Recording)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }     
        }


        public int SelectedPlayIndex
        {
            get { return this.selectedIndex; }
            set
            {
                this.selectedIndex = value;
                OnPropertyChanged("SelectedPlayIndex");
            }
        }
        public int SelectedEditIndex
        {
            get { return this.selectedEditIndex; }
            set
            {
                this.selectedEditIndex = value;
                OnPropertyChanged("SelectedEditIndex");
            }
        }
        public double PlayVolume
        {
            get
            {
                return this.playVolume;
            }
            set
            {
                // Negative values are clamped to 0, and there is no upper bound. Example: 0.4
                // minus 1 gives -0.6, which is clamped to 0. That differs from 0.4, so 0 is
                // stored, saved and sent to the command.
                if (value < 0)
                {
                    value = 0;
                }

                if (this.playVolume != value)
                {
                    this.playVolume = value;
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.PlayVolume = value;
                    PlaySoundCommands.VolumeChangeCommand.Execute((int)Math.Round(this.playVolume));
                    OnPropertyChanged("PlayVolume");
                }
            }
        }
        public double PlaySpeed
        {
            get { return this.playSpeed; }
            set
            {
                // Unlike the volumes, speed is not clamped. Every change is saved and converted
                // with the same step formula as the constructor: 125 gives 5 - 2 = 3, and 75 gives
                // 3 - 2 = 1.
                if (this.playSpeed != value)
                {
                    this.playSpeed = value;
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.PlaySpeed = value;
                    PlaySoundCommands.SpeedChangeCommand.Execute((int)(this.playSpeed / 25.0) - 2);
                    OnPropertyChanged("PlaySpeed");
                }
            }
        }
        public double MikeVolume
        {
            get { return this.mikeVolume; }
            set
            {
                // Clamped the same way as PlayVolume, but saved as RecordVolume and sent to the
                // record command rather than the play command.
                if ( value < 0 )
                {
                    value = 0;
                }

                if (this.mikeVolume != value)
                {
                    this.mikeVolume = value;
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.RecordVolume = value;
                    RecordSoundCommands.VolumeChangeCommand.Execute((int)Math.Round(this.mikeVolume));
                    OnPropertyChanged("MikeVolume");
                }
            }
        } 

        public bool IsCleanupAll
        {
            get
            {
                // IsCleanupAll and IsCleanupSection are two views of the single IsCleanupAll
                // setting, and one is always the negation of the other.
                return Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsCleanupAll;
            }
            set
            {
                if ( Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsCleanupAll != value )
                {
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsCleanupAll = value;
                    OnPropertyChanged("IsCleanupAll");
                    OnPropertyChanged("IsCleanupSection");
                }
            }
        }
        public bool IsCleanupSection
        {
            get
            {
                return !Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsCleanupAll;
            }
            set
            {
                // Compares the negated setting with the new value so that only a real change
                // writes the setting. Either setter then notifies both properties, which keeps
                // paired radio-button bindings in step.
                if ( !Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsCleanupAll != value )
                {
                    Velvevio.Renlevan.Authoring.Properties.Settings.Default.IsCleanupAll = !value;
                    OnPropertyChanged("IsCleanupAll");
                    OnPropertyChanged("IsCleanupSection");
                }
            }
        }
        #endregion

        #region コマンド

        public void IncreasePlayVolume()
        {
            // Goes through the PlayVolume setter, so clamping at 0, saving and the volume command
            // all apply. A step is 1 for the volumes and 25 for the speed, so each speed step
            // moves the command index by exactly one.
            this.PlayVolume += 1;
        }

        public void DecreasePlayVolume()
        {
            this.PlayVolume -= 1;
        }

        public void IncreasePlaySpeed()
        {
            this.PlaySpeed += 25;
        }

        public void DecreasePlaySpeed()
        {
            this.PlaySpeed -= 25;
        }

        public void IncreaseMikeVolume()
        {
            this.MikeVolume += 1;
        }

        public void DecreaseMikeVolume()
        {
            this.MikeVolume -= 1;
        }

        #endregion

        #region Event handler

        protected virtual void CallBuildBookCommand_DialogAfter(object sender, EventArgs e)
        {
            //新規作成、ブック設定からフォントの設定が変更された場合を考慮する必要がある
            this.SkippableItem.LoadSettings();
        }
       
        #endregion

        #region private methods

        /// <summary>
        /// 録音・再生ボタンのイメージファイルを生成する
        /// </summary>
        protected virtual void CreatePlaySettingImage()
        {

            //大
            this.editPlaySettingLargeImage = new System.Windows.Media.Imaging.BitmapImage();
            // BitmapImage properties can be set only between BeginInit and EndInit. Each image
            // gets its relative pack URI inside that pair, and the image is initialized when
            // EndInit is called.
            this.editPlaySettingLargeImage.BeginInit();
            this.editPlaySettingLargeImage.UriSource = new Uri(@"/Images/Large/edit-setting.png", UriKind.Relative);
            this.editPlaySettingLargeImage.EndInit();

            this.playSettingLargeImage = new System.Windows.Media.Imaging.BitmapImage();
            this.playSettingLargeImage.BeginInit();
            this.playSettingLargeImage.UriSource = new Uri(@"/Images/Large/play-setting.png", UriKind.Relative);
            this.playSettingLargeImage.EndInit();

            //小

            this.editPlaySettingSmallImage = new System.Windows.Media.Imaging.BitmapImage();
            this.editPlaySettingSmallImage.BeginInit();
            this.editPlaySettingSmallImage.UriSource = new Uri(@"/Images/Small/edit-setting.png", UriKind.Relative);
            this.editPlaySettingSmallImage.EndInit();

            this.playSettingSmallImage = new System.Windows.Media.Imaging.BitmapImage();
            this.playSettingSmallImage.BeginInit();
            this.playSettingSmallImage.UriSource = new Uri(@"/Images/Small/play-setting.png", UriKind.Relative);
            this.playSettingSmallImage.EndInit();

        }

        #endregion
    }
    /// <summary>
    /// Like MainHeaderInsertViewModel, it declares only an empty constructor and relies on
    /// MainHeaderViewModelBase for everything else.
    /// </summary>
    public class MainHeaderEditViewModel : MainHeaderViewModelBase
    {
        #region Constructor

        public MainHeaderEditViewModel()
        {
        }

        #endregion
    }
}
