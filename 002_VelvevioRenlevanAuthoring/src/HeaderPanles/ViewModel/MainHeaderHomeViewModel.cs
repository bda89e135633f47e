/*
 * Exposes the home tab of the main header as bindable properties, most of which read and write
 * application settings in Properties.Settings.Default rather than keeping state of their own.
 * Paired options such as horizontal/vertical layout, phrase/group ruby and project/section auto
 * ruby share one setting, so each setter raises change notifications for both names. Decoration,
 * itemization and column options follow a radio-button pattern: the getter recomputes its flag
 * from the stored setting, and a setter given true forwards the choice to a StyleCommands command.
 * The constructor registers the instance with WindowStateManager, preloads the font-color icons
 * and resets layout settings that the current input language does not allow.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Velvevio.Controls.Browser;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.DialogWindows.ViewModel;
using Velvevio.Renlevan.Authoring.SubWindows.ViewModel;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Utility.Content;
using Velvevio.Utility.Content.Element;

namespace Velvevio.Renlevan.Authoring.HeaderPanles.ViewModel
{
    /// <summary>
    /// メインヘッダのホーム画面の ViewModel クラスです。
    /// </summary>
    public class MainHeaderHomeViewModel : MainHeaderViewModelBase
    {

        /// <summary>
        /// サブウィンドウの変数部分の ViewModel を定義します。
        /// </summary>
        protected ProjectViewModel.SectionHeader headerViewModel;
        #region フォント編集タブ

        /// <summary>
        /// PhraseSeparate用 ViewModelを定義します。
        /// </summary>
        protected PhraseSeparateViewModel separateViewModel;
        /// <summary>
        /// Brush that caches the underline color; it stays null until UnderLineColor is first read
        /// or written.
        /// </summary>
        private SolidColorBrush underLineColor;
        /// <summary>
        /// Backing flags for the emphasis radio buttons; each getter overwrites its flag from the
        /// stored setting on every read, so this initial true is replaced at the first read.
        /// </summary>
        private bool isEmphasisDot = true;
        private bool isEmphasisCircle;
        private bool isEmphasisSesame;
        private bool isEmphasisDoubleCircle;
        private bool isEmphasisTriangle;
        private SolidColorBrush characterColor;
        /// <summary>
        /// Backing flags for the itemization radio buttons, overwritten from UserItemizationType on
        /// every read in the same way.
        /// </summary>
        private bool isItemizationNone = true;
        private bool isItemizationDisc;
        private bool isItemizationSquare;
        private bool isItemizationCircle;
        /// <summary>
        /// Backing flags for the column radio buttons, overwritten from UserColumnType on every
        /// read; the SetColumn methods also write them directly.
        /// </summary>
        private bool isColumnTwo = true;
        private bool isColumnThree;
        private bool isColumnFour;

        /// <summary>
        /// Font-color icons built in the constructor, one per color code and in the same order as
        /// the code list, so both arrays have the same length.
        /// </summary>
        private BitmapImage[] fontColorLargeImages;
        private BitmapImage[] fontColorSmallImages;

        /// <summary>
        /// MainHeaderViewModel クラスのインスタンスを初期化します。
        /// </summary>
        public MainHeaderHomeViewModel()
        {
            // Registration must come first because the checks at the end of the constructor reach
            // this instance through WindowStateManager.MainHeaderHomeViewModel rather than through
            // this.
            WindowStateManager.MainHeaderHomeViewModel = this;

            // Six-digit hex codes that become part of each icon path; their order fixes each
            // icon's array index, and the first entry is the fallback that FontColorLargeImage and
            // FontColorSmallImage return when no code matches.
            string[] colors = new string[]
                {
                    "ffffff", "000000", "eeece1", "1f497d", "4f8abd",
                    "c0504d", "9bbb59", "8064a2", "4bacc6", "f79646",
                    "ff0000", "ffff00", "008000", "0000ff", "4b0082", "ee82ee"
                };

            this.fontColorLargeImages = new BitmapImage[colors.Length];
            this.fontColorSmallImages = new BitmapImage[colors.Length];

            for (int i = 0; i < colors.Length; ++i)
            {
                // UriSource is assigned between BeginInit and EndInit so the image is initialized
                // with its source; the paths keep the lowercase codes, which the later lookup
                // matches case-insensitively.
                this.fontColorLargeImages[i] = new BitmapImage();
                this.fontColorLargeImages[i].BeginInit();
                this.fontColorLargeImages[i].UriSource = new Uri(string.Format("/Images/Large/font-color-{0}.png", colors[i]), UriKind.Relative);
                this.fontColorLargeImages[i].EndInit();

                this.fontColorSmallImages[i] = new BitmapImage();
                this.fontColorSmallImages[i].BeginInit();
                this.fontColorSmallImages[i].UriSource = new Uri(string.Format("/Images/Small/font-color-{0}.png", colors[i]), UriKind.Relative);
                this.fontColorSmallImages[i].EndInit();
            }

            // When InputLanguage is 1 vertical layout is not offered, so the stored setting is
            // reset to horizontal; this writes Properties.Settings and raises both layout
            // notifications.
            if (!this.IsInputLanguageVisibility)
            {
                WindowStateManager.MainHeaderHomeViewModel.IsVerticalMode = false;
            }
            // When InputLanguage is 0 or 1 direction change is not offered, so the stored setting
            // is reset to left-to-right.
            if (!this.IsLanguageDirectionVisibility)
            {
                WindowStateManager.MainHeaderHomeViewModel.IsRightToLeftMode = false;
            }
        }

        /// <summary>
        /// Orders SectionViewModel.ViewModelItem objects by ascending No, using No's own CompareTo.
        /// </summary>
        private class SectionViewModelItemSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                // Both arguments must be ViewModelItem instances, since as yields null for any
                // other object and No is then read from null.
                SectionViewModel.ViewModelItem a = x as SectionViewModel.ViewModelItem;
                SectionViewModel.ViewModelItem b = y as SectionViewModel.ViewModelItem;
                // For items with No 2 and No 5 the result is negative, so the item with No 2 sorts
                // first.
                return (a.No.CompareTo(b.No));
            }
        }
        /// <summary>
        /// サブウィンドウの見出し部分の ViewModel を取得、設定します。
        /// </summary>
        public ProjectViewModel.SectionHeader HeaderViewModel
        {
            // Creates the header view model on first read without raising a change notification;
            // only an explicit set notifies bindings.
            get { return this.headerViewModel ?? (this.headerViewModel = new ProjectViewModel.SectionHeader()); }
            set
            {
                // Replacing the instance notifies bindings; assigning null lets the next read
                // create a fresh one.
                this.headerViewModel = value;
                this.OnPropertyChanged("HeaderViewModel");
            }
        }
        #endregion

        /// <summary>
        /// 横組み表示設定時にオン
        /// </summary>
        public bool IsHorizontalMode
        {
            // Horizontal and vertical layout are two views of the single IsVerticalMode setting,
            // so one is always the negation of the other.
            get { return !Properties.Settings.Default.IsVerticalMode; }
            set
            {
                // Both names are notified so a pair of bound radio buttons stays consistent; for
                // example, setting this to true stores false and makes IsVerticalMode read false.
                Properties.Settings.Default.IsVerticalMode = !value;
                this.OnPropertyChanged("IsHorizontalMode");
                this.OnPropertyChanged("IsVerticalMode");
            }
        }
        /// <summary>
        /// 縦組み表示設定時にオン
        /// </summary>
        public bool IsVerticalMode
        {
            get { return Properties.Settings.Default.IsVerticalMode; }
            set
            {
                // There is no equality check, so every assignment, including the constructor's
                // reset, raises both notifications.
                Properties.Settings.Default.IsVerticalMode = value;
                this.OnPropertyChanged("IsHorizontalMode");
                this.OnPropertyChanged("IsVerticalMode");
            }
        }
        /// <summary>
        /// 右から左に表示設定時にオン
        /// </summary>
        public bool IsRightToLeftMode
        {
            // Right-to-left and left-to-right share the IsRightToLeftMode setting and notify each
            // other in the same way as the layout pair above.
            get { return Properties.Settings.Default.IsRightToLeftMode; }
            set
            {
                Properties.Settings.Default.IsRightToLeftMode = value;
                this.OnPropertyChanged("IsRightToLeftMode");
                this.OnPropertyChanged("IsLeftToRightMode");
            }
        }
        /// <summary>
        /// 左から右に表示設定時にオン
        /// </summary>
        public bool IsLeftToRightMode
        {
            get { return !Properties.Settings.Default.IsRightToLeftMode; }
            set
            {
                Properties.Settings.Default.IsRightToLeftMode = !value;
                this.OnPropertyChanged("IsRightToLeftMode");
                this.OnPropertyChanged("IsLeftToRightMode");
            }
        }
        /// <summary>
        /// 縦組み設定が可能かを示す値を取得します。
        /// 英語の場合はfalseを返却します。
        /// </summary>
        public bool IsInputLanguageVisibility
        {
            // True for every InputLanguage value except 1; the constructor uses a false result to
            // force horizontal layout.
            get { return Properties.Settings.Default.InputLanguage != 1; }
        }
        /// <summary>
        /// 組方向変更設定が可能かを示す値を取得します。
        /// EUCJP横組みの場合はfalseを返却します。
        /// </summary>
        public bool IsLanguageDirectionVisibility
        {
            get
            {
                // Only the values 0 and 1 disable direction change; any other value, such as 2,
                // returns true.
                if ((Properties.Settings.Default.InputLanguage == 0)
                    || (Properties.Settings.Default.InputLanguage == 1))
                {
                    return false;
                }

                return true;
            }
        }

        #region フォント編集タブ ItemSource
        /// <summary>
        /// 下線種別が実線の場合に設定
        /// </summary>
        public bool IsUnderLineSolid
        {
            // The getter reads only the stored style; the setter never writes that setting itself
            // but hands the choice to UnderlineStyleChangeCommand.
            get { return Properties.Settings.Default.UserUnderLineStyle == DecorationEnum.UnderLineSolid; }
            set
            {
                // Only a true value, sent to the newly checked radio button, runs the command; the
                // false sent to the previously checked button only re-notifies, which makes its
                // binding re-read the setting.
                if (value)
                {
                    StyleCommands.UnderlineStyleChangeCommand.Execute(DecorationEnum.UnderLineSolid);
                }
                this.OnPropertyChanged("IsUnderLineSolid");
            }
        }
        /// <summary>
        /// 下線種別が点線の場合に設定
        /// </summary>
        public bool IsUnderLineDot
        {
            // Same pattern as IsUnderLineSolid, for the dotted style.
            get { return Properties.Settings.Default.UserUnderLineStyle == DecorationEnum.UnderLineDotted; }
            set
            {
                if (value)
                {
                    StyleCommands.UnderlineStyleChangeCommand.Execute(DecorationEnum.UnderLineDotted);
                }
                this.OnPropertyChanged("IsUnderLineDot");
            }
        }
        /// <summary>
        /// 下線種別が破線の場合に設定
        /// </summary>
        public bool IsUnderLineDash
        {
            // Same pattern as IsUnderLineSolid, for the dashed style.
            get { return Properties.Settings.Default.UserUnderLineStyle == DecorationEnum.UnderLineDashed; }
            set
            {
                if (value)
                {
                    StyleCommands.UnderlineStyleChangeCommand.Execute(DecorationEnum.UnderLineDashed);
                }
                this.OnPropertyChanged("IsUnderLineDash");
            }
        }
        /// <summary>
        /// 下線種別が二重線の場合に設定
        /// </summary>
        public bool IsUnderLineDouble
        {
            // Same pattern as IsUnderLineSolid, for the double style.
            get { return Properties.Settings.Default.UserUnderLineStyle == DecorationEnum.UnderLineDouble; }
            set
            {
                if (value)
                {
                    StyleCommands.UnderlineStyleChangeCommand.Execute(DecorationEnum.UnderLineDouble);
                }
                this.OnPropertyChanged("IsUnderLineDouble");
            }
        }
        /// <summary>
        /// 下線色が指定されている場合に設定
        /// </summary>
        public Color UnderLineColor
        {
            get
            {
                // The brush is built from UserUnderLineColor only once; later reads return the
                // cached brush's color even if the stored setting changes.
                if (this.underLineColor == null)
                {
                    this.underLineColor = new SolidColorBrush(Color.FromArgb(Properties.Settings.Default.UserUnderLineColor.A,
                                                                             Properties.Settings.Default.UserUnderLineColor.R,
                                                                             Properties.Settings.Default.UserUnderLineColor.G,
                                                                             Properties.Settings.Default.UserUnderLineColor.B));
                }
                return this.underLineColor.Color;
            }
            set
            {
                // The setter writes into the brush that the getter creates, creating it first if
                // the getter has not run yet.
                if (this.underLineColor == null)
                {
                    // The setter writes into the same cached brush that the getter uses, creating
                    // it first if no read has happened yet.
                    this.underLineColor = new SolidColorBrush();
                }
                this.underLineColor.Color = value;

                // Only R, G and B are sent, so alpha is dropped: a value with A=128, R=255, G=0,
                // B=0 sends { 255, 0, 0 }, while the cached brush keeps A=128.
                StyleCommands.UnderlineColorChangeCommand.Execute(
                    new int[] { value.R, value.G, value.B } );

                this.OnPropertyChanged("UnderLineColor");
            }
        }
        /// <summary>
        /// 傍点種別が点の場合に設定
        /// </summary>
        public bool IsEmphasisDot
        {
            get
            {
                // The flag is recomputed from the stored emphasis type on every read, so after a
                // set, the value that bindings see depends on what the setting holds, not on the
                // value that was assigned.
                if (Properties.Settings.Default.UserEmphasisType.Equals(DecorationEnum.EmphasisDot))
                {
                    isEmphasisDot = true;
                }
                else
                {
                    isEmphasisDot = false;
                }

                return isEmphasisDot;
            }
            //プロパティ変数が"設定"ではなく"保存"されて使われている理由はラジオボタンのCheck状態を装飾の状態に合わせるため
            set
            {
                isEmphasisDot = value;
                // The change is announced before the command runs; a false assignment stops after
                // the notification without touching the setting.
                this.OnPropertyChanged("IsEmphasisDot");

                if (isEmphasisDot == true)
                {
                    StyleCommands.EmphasisStyleChangeCommand.Execute(DecorationEnum.EmphasisDot);
                }
            }
        }
        /// <summary>
        /// 傍点種別が丸の場合に設定
        /// </summary>
        public bool IsEmphasisCircle
        {
            get
            {
                // Same recompute-on-read pattern as IsEmphasisDot, for the circle type.
                if (Properties.Settings.Default.UserEmphasisType.Equals(DecorationEnum.EmphasisCircle))
                {
                    isEmphasisCircle = true;
                }
                else
                {
                    isEmphasisCircle = false;
                }

                return isEmphasisCircle;
            }
            set
            {
                isEmphasisCircle = value;
                this.OnPropertyChanged("IsEmphasisCircle");

                if (isEmphasisCircle == true)
                {
                    StyleCommands.EmphasisStyleChangeCommand.Execute(DecorationEnum.EmphasisCircle);
                }
            }
        }
        /// <summary>
        /// 傍点種別が胡麻の場合に設定
        /// </summary>
        public bool IsEmphasisSesame
        {
            get
            {
                // Same recompute-on-read pattern as IsEmphasisDot, for the sesame type.
                if (Properties.Settings.Default.UserEmphasisType.Equals(DecorationEnum.EmphasisSesame))
                {
                    isEmphasisSesame = true;
                }
                else
                {
                    isEmphasisSesame = false;
                }

                return isEmphasisSesame;
            }
            set
            {
                isEmphasisSesame = value;
                this.OnPropertyChanged("IsEmphasisSesame");

                if (isEmphasisSesame == true)
                {
                    StyleCommands.EmphasisStyleChangeCommand.Execute(DecorationEnum.EmphasisSesame);
                }
            }
        }
        /// <summary>
        /// 傍点種別が二重丸の場合に設定
        /// </summary>
        public bool IsEmphasisDoubleCircle
        {
            get
            {
                // Same recompute-on-read pattern as IsEmphasisDot, for the double circle type.
                if (Properties.Settings.Default.UserEmphasisType.Equals(DecorationEnum.EmphasisDoubleCircle))
                {
                    isEmphasisDoubleCircle = true;
                }
                else
                {
                    isEmphasisDoubleCircle = false;
                }

                return isEmphasisDoubleCircle;
            }
            set
            {
                isEmphasisDoubleCircle = value;
                this.OnPropertyChanged("IsEmphasisDoubleCircle");

                if (isEmphasisDoubleCircle == true)
                {
                    StyleCommands.EmphasisStyleChangeCommand.Execute(DecorationEnum.EmphasisDoubleCircle);
                }
            }
        }
        /// <summary>
        /// 傍点種別が三角の場合に設定
        /// </summary>
        public bool IsEmphasisTriangle
        {
            get
            {
                // Same recompute-on-read pattern as IsEmphasisDot, for the triangle type.
                if (Properties.Settings.Default.UserEmphasisType.Equals(DecorationEnum.EmphasisTriangle))
                {
                    isEmphasisTriangle = true;
                }
                else
                {
                    isEmphasisTriangle = false;
                }

                return isEmphasisTriangle;
            }
            set
            {
                isEmphasisTriangle = value;
                this.OnPropertyChanged("IsEmphasisTriangle");

                if (isEmphasisTriangle == true)
                {
                    StyleCommands.EmphasisStyleChangeCommand.Execute(DecorationEnum.EmphasisTriangle);
                }
            }
        }
        /// <summary>
        /// 文字色が指定されている場合に設定
        /// </summary>
        public Color CharacterColor
        {
            get
            {
                if (this.characterColor == null)
                {
                    // Built once from UserCharactorColor, like the underline brush; later reads
                    // return the cached color.
                    this.characterColor = new SolidColorBrush(Color.FromArgb(Properties.Settings.Default.UserCharactorColor.A,
                                                                              Properties.Settings.Default.UserCharactorColor.R,
                                                                              Properties.Settings.Default.UserCharactorColor.G,
                                                                              Properties.Settings.Default.UserCharactorColor.B));
                }

                return this.characterColor.Color;
            }
            set
            {
                if (this.characterColor == null)
                {
                    this.characterColor = new SolidColorBrush();
                }
                this.characterColor.Color = value;

                // Alpha is dropped here as well; only R, G and B reach
                // CharacterColorChangeCommand.
                StyleCommands.CharacterColorChangeCommand.Execute(
                    new int[] { value.R, value.G, value.B } );

                this.OnPropertyChanged("CharacterColor");
                // The icon properties are derived from CharacterColor, so they are notified too;
                // otherwise the bound icons would keep showing the previous color.
                this.OnPropertyChanged("FontColorLargeImage");
                this.OnPropertyChanged("FontColorSmallImage");
            }
        }

        public BitmapImage FontColorLargeImage
        {
            get
            {
                // Formats the current color as six uppercase hex digits; for R=0x1F, G=0x49,
                // B=0x7D this gives 1F497D, which matches font-color-1f497d.png because the search
                // ignores case.
                string color = 
                    string.Format("{0:X2}{1:X2}{2:X2}", CharacterColor.R, CharacterColor.G, CharacterColor.B);

                for (int i = 0; i < fontColorLargeImages.Length; ++i)
                {
                    // IndexOf searches the whole path string, so a match anywhere in it counts,
                    // and the first matching icon in array order wins.
                    if (0 <= fontColorLargeImages[i].UriSource.OriginalString.IndexOf(color, StringComparison.OrdinalIgnoreCase))
                    {
                        return this.fontColorLargeImages[i];
                    }
                }

                // A color with no icon, such as 123456, falls back to the first icon in the array.
                return this.fontColorLargeImages[0];
            }
        }

        public BitmapImage FontColorSmallImage
        {
            get
            {
                // Same lookup against the small icons, with the same fallback to index 0.
                string color = 
                    string.Format("{0:X2}{1:X2}{2:X2}", CharacterColor.R, CharacterColor.G, CharacterColor.B);

                for (int i = 0; i < fontColorSmallImages.Length; ++i)
                {
                    if (0 <= fontColorSmallImages[i].UriSource.OriginalString.IndexOf(color, StringComparison.OrdinalIgnoreCase))
                    {
                        return this.fontColorSmallImages[i];
                    }
                }

                return this.fontColorSmallImages[0];
            }
        }

        /// <summary>
        /// 語句ごとルビが選択されている場合に設定
        /// </summary>
        public bool IsPhraseRuby
        {
            get
            { return Properties.Settings.Default.IsPhraseRuby; }
            set
            {
                // The equality guard means that assigning the current value again neither notifies
                // nor runs the command.
                if (Properties.Settings.Default.IsPhraseRuby != value)
                {
                    Properties.Settings.Default.IsPhraseRuby = value;
                    this.OnPropertyChanged("IsPhraseRuby");
                    this.OnPropertyChanged("IsGroupRuby");

                    // Only switching to phrase ruby runs SetRubyTypeCommand, with false; switching
                    // the other way goes through IsGroupRuby, which passes true.
                    if (Properties.Settings.Default.IsPhraseRuby)
                    {
                        // ルビ編集タブ、状態反応はここから
                        StyleCommands.SetRubyTypeCommand.Execute(false);
                    }
                }
            }
        }
        /// <summary>
        /// グループ指定ルビが設定されている場合に設定
        /// </summary>
        public bool IsGroupRuby
        {
            get { return !Properties.Settings.Default.IsPhraseRuby; }
            set
            {
                // Compares against the inverse because group ruby is stored as IsPhraseRuby false;
                // for example, setting true while IsPhraseRuby is true stores false, notifies both
                // names and runs SetRubyTypeCommand with true.
                if (Properties.Settings.Default.IsPhraseRuby != !value)
                {
                    Properties.Settings.Default.IsPhraseRuby = !value;
                    this.OnPropertyChanged("IsPhraseRuby");
                    this.OnPropertyChanged("IsGroupRuby");

                    if (!Properties.Settings.Default.IsPhraseRuby)
                    {
                        // ルビ編集タブ、状態反応はここから
                        StyleCommands.SetRubyTypeCommand.Execute(true);
                    }
                }
            }
        }
        /// <summary>
        /// プロジェクト自動ルビが選択されている場合に設定
        /// </summary>
        public bool IsProjectAutoRuby
        {
            get { return Properties.Settings.Default.IsProjectAutoRuby; }
            set
            {
                // Project and section auto ruby share IsProjectAutoRuby and notify each other; no
                // command runs, so the choice only changes the stored setting.
                if (Properties.Settings.Default.IsProjectAutoRuby != value)
                {
                    Properties.Settings.Default.IsProjectAutoRuby = value;
                    this.OnPropertyChanged("IsProjectAutoRuby");
                    this.OnPropertyChanged("IsSectionAutoRuby");
                }
            }
        }
        /// <summary>
        /// セクション自動ルビが選択されている場合に設定
        /// </summary>
        public bool IsSectionAutoRuby
        {
            get { return !Properties.Settings.Default.IsProjectAutoRuby; }
            set
            {
                // Uses a negated comparison as IsGroupRuby does: setting true while
                // IsProjectAutoRuby is true stores false.
                if (Properties.Settings.Default.IsProjectAutoRuby != !value)
                {
                    Properties.Settings.Default.IsProjectAutoRuby = !value;
                    this.OnPropertyChanged("IsProjectAutoRuby");
                    this.OnPropertyChanged("IsSectionAutoRuby");
                }
            }
        }
        /// <summary>
        /// 文字送り式ルビ振り編集モードに設定されている場合にオン
        /// </summary>
        public bool IsTextuallyRubyMode
        {
            get
            {
                return Properties.Settings.Default.IsTextuallyRubyMode;
            }
            set
            {
                // An independent flag with no paired property; only a real change is stored and
                // notified.
                if (Properties.Settings.Default.IsTextuallyRubyMode != value)
                {
                    Properties.Settings.Default.IsTextuallyRubyMode = value;
                    this.OnPropertyChanged("IsTextuallyRubyMode");
                }
            }
        }
        /// <summary>
        /// モノルビ編集モードに設定されている場合にオン
        /// </summary>
        public bool IsMonoRubyMode
        {
            get
            {
                return Properties.Settings.Default.IsMonoRubyMode;
            }
            set
            {
                // Stored separately from IsTextuallyRubyMode; nothing here makes the two modes
                // exclusive.
                if (Properties.Settings.Default.IsMonoRubyMode != value)
                {
                    Properties.Settings.Default.IsMonoRubyMode = value;
                    this.OnPropertyChanged("IsMonoRubyMode");
                }
            }
        }
        /// <summary>
        /// 項目設定が「なし」の場合に設定
        /// </summary>
        public bool IsItemizationNone
        {
            get
            {
                // Itemization flags follow the emphasis pattern: they are recomputed from
                // UserItemizationType on every read, and a true assignment forwards the type to
                // ItemizationStyleChangeCommand.
                if (Properties.Settings.Default.UserItemizationType.Equals(ListEnum.UL_NONE))
                {
                    isItemizationNone = true;
                }
                else
                {
                        isItemizationNone = false;
                }

                return isItemizationNone;
            }
            set
            {
                isItemizationNone = value;
                this.OnPropertyChanged("IsItemizationNone");

                // A false assignment, sent to the button being unchecked, runs nothing.
                if (isItemizationNone == true)
                {
                    StyleCommands.ItemizationStyleChangeCommand.Execute(ListEnum.UL_NONE);
                }
            }
        }
        /// <summary>
        /// 項目設定が「黒丸」の場合に設定
        /// </summary>
        public bool IsItemizationDisc
        {
            get
            {
                // Same pattern as IsItemizationNone, for the disc type.
                if (Properties.Settings.Default.UserItemizationType.Equals(ListEnum.UL_DISC))
                {
                    isItemizationDisc = true;
                }
                else
                {
                    isItemizationDisc = false;
                }

                return isItemizationDisc;
            }
            set
            {
                isItemizationDisc = value;
                this.OnPropertyChanged("IsItemizationDisc");

                if (isItemizationDisc == true)
                {
                    StyleCommands.ItemizationStyleChangeCommand.Execute(ListEnum.UL_DISC);
                }
            }
        }
        /// <summary>
        /// 項目設定が「黒四角」の場合に設定
        /// </summary>
        public bool IsItemizationSquare
        {
            get
            {
                // Same pattern as IsItemizationNone, for the square type.
                if (Properties.Settings.Default.UserItemizationType.Equals(ListEnum.UL_SQUARE))
                {
                    isItemizationSquare = true;
                }
                else
                {
                    isItemizationSquare = false;
                }

                return isItemizationSquare;
            }
            set
            {
                isItemizationSquare = value;
                this.OnPropertyChanged("IsItemizationSquare");

                if (isItemizationSquare == true)
                {
                    StyleCommands.ItemizationStyleChangeCommand.Execute(ListEnum.UL_SQUARE);
                }
            }
        }
        /// <summary>
        /// 項目設定が「白丸」の場合に設定
        /// </summary>
        public bool IsItemizationCircle
        {
            get
            {
                // Same pattern as IsItemizationNone, for the circle type.
                if (Properties.Settings.Default.UserItemizationType.Equals(ListEnum.UL_CIRCLE))
                {
                    isItemizationCircle = true;
                }
                else
                {
                    isItemizationCircle = false;
                }

                return isItemizationCircle;
            }
            set
            {
                isItemizationCircle = value;
                this.OnPropertyChanged("IsItemizationCircle");

                if (isItemizationCircle == true)
                {
                    StyleCommands.ItemizationStyleChangeCommand.Execute(ListEnum.UL_CIRCLE);
                }
            }
        }
        /// <summary>
        /// 段組数が二段の場合に設定
        /// </summary>
        public bool IsColumnTwo
        {
            get
            {
                // Column flags use the same pattern, with UserColumnType and
                // ColumnStyleChangeCommand.
                if (Properties.Settings.Default.UserColumnType.Equals(ColumnEnum.CL_TWO))
                {
                    isColumnTwo = true;
                }
                else
                {
                    isColumnTwo = false;
                }

                return isColumnTwo;
            }
            set
            {
                isColumnTwo = value;
                this.OnPropertyChanged("IsColumnTwo");

                if (isColumnTwo == true)
                {
                    StyleCommands.ColumnStyleChangeCommand.Execute(ColumnEnum.CL_TWO);
                }
            }
        }
        /// <summary>
        /// 段組数が三段の場合に設定
        /// </summary>
        public bool IsColumnThree
        {
            get
            {
                // Same pattern as IsColumnTwo, for three columns.
                if (Properties.Settings.Default.UserColumnType.Equals(ColumnEnum.CL_THREE))
                {
                    isColumnThree = true;
                }
                else
                {
                    isColumnThree = false;
                }

                return isColumnThree;
            }
            set
            {
                isColumnThree = value;
                this.OnPropertyChanged("IsColumnThree");

                if (isColumnThree == true)
                {
                    StyleCommands.ColumnStyleChangeCommand.Execute(ColumnEnum.CL_THREE);
                }
            }
        }
        /// <summary>
        /// 段組数が四段の場合に設定
        /// </summary>
        public bool IsColumnFour
        {
            get { 
                // Same pattern as IsColumnTwo, for four columns.
                if (Properties.Settings.Default.UserColumnType.Equals(ColumnEnum.CL_FOUR))
                {
                    isColumnFour = true;
                }
                else
                {
                    isColumnFour = false;
                }

                return isColumnFour;
            }
            set { 
                isColumnFour = value;
                this.OnPropertyChanged("IsColumnFour");

                if (isColumnFour == true)
                {
                    StyleCommands.ColumnStyleChangeCommand.Execute(ColumnEnum.CL_FOUR);
                }
            }
        }
        /// <summary>
        /// PhraseSperate 変数 の ViewModel を取得、設定します。
        /// </summary>
        protected PhraseSeparateViewModel SeparateViewModel
        {
            // Created lazily on first read; assigning null makes the next read create a new
            // instance.
            get { return this.separateViewModel ?? (this.separateViewModel = new PhraseSeparateViewModel()); }
            set
            {
                // Unlike HeaderViewModel, replacing this instance raises no notification.
                this.separateViewModel = value;
            }
        }

        /// <summary>
        /// ルビタイプ変更の列挙を通知する処理です
        /// </summary>
        public void RubyTypeMenuOpening()
        {
            // Re-announces the four ruby properties so that the menu items re-read the current
            // settings each time the menu opens.
            this.OnPropertyChanged("IsGroupRuby");
            this.OnPropertyChanged("IsPhraseRuby");
            this.OnPropertyChanged("IsTextuallyRubyMode");
            this.OnPropertyChanged("IsMonoRubyMode");
        }
        #endregion

        #region ダブルタップによる段組設定の表示変更
        /// <summary>　2段にフラグを切り替える
        /// </summary>
        public void SetColumnTwo()
        {
            // Unlike the IsColumnTwo setter, this runs the command before notifying, so bindings
            // re-read the getter after the command has run; that read overwrites the field
            // assigned here.
            isColumnTwo = true;
            StyleCommands.ColumnStyleChangeCommand.Execute(ColumnEnum.CL_TWO);
            this.OnPropertyChanged("IsColumnTwo");
        }
        /// <summary>　3段にフラグを切り替える
        /// </summary>
        public void SetColumnThree()
        {
            // Only IsColumnThree is notified; the other column flags are recomputed only when
            // bindings next read them.
            isColumnThree = true;
            StyleCommands.ColumnStyleChangeCommand.Execute(ColumnEnum.CL_THREE);
            this.OnPropertyChanged("IsColumnThree");
        }
        /// <summary>　4段にフラグを切り替える
        /// </summary>
        public void SetColumnFour()
        {
            // Same order as SetColumnTwo: write the field, run the command for four columns, then
            // notify IsColumnFour.
            isColumnFour = true;
            StyleCommands.ColumnStyleChangeCommand.Execute(ColumnEnum.CL_FOUR);
            this.OnPropertyChanged("IsColumnFour");
        }
        #endregion

        #region Profile,Projectの存在チェック
        /// <summary>
        /// dps,dpiのいずれかに設定されているパスが存在しないと判定された場合のダイアログ
        /// </summary>
        void ShowDialogNoExistProjectFolder()
        {
            // Checks each registered project's path. The first missing folder runs
            // CallProjectRemoveCommand with this view model and ends the loop, so the command runs
            // at most once per call, and an empty project list runs nothing.
            foreach (ProjectElement item in DaisyAuthoringSingleton.Instance.GetProjectElements())
            {
                // Directory.Exists also returns false for null or empty paths and for paths the
                // process cannot access, so such projects also trigger the command.
                if (!Directory.Exists(item.ProjectPath))
                {
                    CallWindowCommands.CallProjectRemoveCommand.Execute(this);
                    return;
                }
            }
        }
        #endregion

    }
}
