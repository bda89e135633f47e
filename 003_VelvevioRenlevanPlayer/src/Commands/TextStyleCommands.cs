/*
 * Exposes six commands that change how the text view looks: font size, ruby and image visibility,
 * and text, background and highlight colours. Each command is created on first access and then
 * cached in a static field. Every handler reaches the browser control through the shared
 * WindowStateManager.TextViewModel and writes the chosen value into Properties.Settings.Default.
 * Only the font size can-check tests that the view model and control exist; the other handlers
 * dereference them directly, so they need a loaded text view. The font size handler leaves range
 * and name checks to its can-check.
 */
using Velvevio.Renlevan.Player.Commons.Types;
using Velvevio.Renlevan.Player.Models;
using System;

namespace Velvevio.Renlevan.Player.Commands
{
    public static class TextStyleCommands
    {
        /// <summary>
        /// Holds the instance built by the property below; it stays null until that property is
        /// first read.
        /// </summary>
        private static BaseCommandGenericArg<string> fontSizeChangedCommand;

        public static BaseCommandGenericArg<string> FontSizeChangedCommand
        {
            get
            {
                // The ?? assignment builds the command once, so later reads and every binding
                // share the same instance.
                return fontSizeChangedCommand ??
                    (fontSizeChangedCommand = new BaseCommandGenericArg<string>(OnFontSizeChanged, CanFontSizeChanged));
            }
        }
        private static BaseCommandGenericArg<object> rubyVisibleChangedCommand;

        public static BaseCommandGenericArg<object> RubyVisibleChangedCommand
        {
            get
            {
                return rubyVisibleChangedCommand ??
                    (rubyVisibleChangedCommand = new BaseCommandGenericArg<object>(OnRubyVisibleChanged, CanRubyVisibleChanged));
            }
        }

        private static BaseCommandGenericArg<object> imageVisibleChangedCommand;

        public static BaseCommandGenericArg<object> ImageVisibleChangedCommand
        {
            get
            {
                return imageVisibleChangedCommand ??
                    (imageVisibleChangedCommand = new BaseCommandGenericArg<object>(OnImageVisibleChanged, CanImageVisibleChanged));
            }
        }

        private static BaseCommandGenericArg<int[]> textColorChangedCommand;

        public static BaseCommandGenericArg<int[]> TextColorChangedCommand
        {
            get
            {
                // The three colour commands are built with a null can-check.
                return textColorChangedCommand ??
                    (textColorChangedCommand = new BaseCommandGenericArg<int[]>(OnTextColorChanged, null));
            }
        }


        private static BaseCommandGenericArg<int[]> backColorChangedCommand;

        public static BaseCommandGenericArg<int[]> BackColorChangedCommand
        {
            get
            {
                return backColorChangedCommand ??
                    (backColorChangedCommand = new BaseCommandGenericArg<int[]>(OnBackColorChanged, null));
            }
        }

        private static BaseCommandGenericArg<int[]> selectColorChangedCommand;

        public static BaseCommandGenericArg<int[]> SelectColorChangedCommand
        {
            get
            {
                return selectColorChangedCommand ??
                    (selectColorChangedCommand = new BaseCommandGenericArg<int[]>(OnSelectColorChanged, null));
            }
        }

        /// <summary>
        /// Returns false when there is no text view model or browser control, so the command is
        /// disabled until a text view exists.
        /// </summary>
        private static bool CanFontSizeChanged(string mode)
        {
            var vm = WindowStateManager.TextViewModel;
            if (vm == null || vm.BrowserControl == null)
            {
                return false;
            }

            // mode is "larger", "smaller" or a FontSizeEnum member name; Equals is called on it,
            // so it must not be null.
            if (mode.Equals("larger"))
            {
                if (vm.BrowserControl.FontSize == Velvevio.Controls.Browser.FontSizeEnum.XXLarge)
                {
                    return false;
                }
            }
            else if (mode.Equals("smaller"))
            {
                if (vm.BrowserControl.FontSize == Velvevio.Controls.Browser.FontSizeEnum.XXSmall)
                {
                    return false;
                }
            }
            else
            {
                // Any other string must parse as a FontSizeEnum member: "Large" passes, while a
                // string that is not a member name makes Enum.Parse throw, and the method returns
                // false.
                try
                {
                    Enum.Parse(typeof(Velvevio.Controls.Browser.FontSizeEnum), mode);
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Applies a one-step change or a named size, then stores the result in the user settings.
        /// </summary>
        private static void OnFontSizeChanged(string mode)
        {
            var vb = WindowStateManager.TextViewModel.BrowserControl;
            if (mode.Equals("larger"))
            {
                // Default is never stepped with ++ or --: "larger" moves it to Large and
                // "smaller" moves it to Small.
                if (vb.FontSize == Velvevio.Controls.Browser.FontSizeEnum.Default)
                {
                    vb.FontSize = Velvevio.Controls.Browser.FontSizeEnum.Large;
                }
                else
                {
                    // ++ and -- step through the numeric values, so the members from XXSmall to
                    // XXLarge must stay consecutive. The can-check stops stepping at either end.
                    vb.FontSize++;
                }
            }
            else if (mode.Equals("smaller"))
            {
                if (vb.FontSize == Velvevio.Controls.Browser.FontSizeEnum.Default)
                {
                    vb.FontSize = Velvevio.Controls.Browser.FontSizeEnum.Small;
                }
                else
                {
                    vb.FontSize--;
                }
            }
            else
            {
                // Reuses the same parse that CanFontSizeChanged checked, so a name it rejected
                // would throw here.
                vb.FontSize = (Velvevio.Controls.Browser.FontSizeEnum)Enum.Parse(typeof(Velvevio.Controls.Browser.FontSizeEnum), mode);
            }

            // Default is stored as null, so no user size is kept. Any other size is stored by
            // member name, which the Enum.Parse branch can read back.
            if (vb.FontSize == Velvevio.Controls.Browser.FontSizeEnum.Default)
            {
                Properties.Settings.Default.UserFontSize = null;
            }
            else
            {
                Properties.Settings.Default.UserFontSize = vb.FontSize.ToString();
            }
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        private static bool CanRubyVisibleChanged(object mode)
        {
            return true;
        }
        private static void OnRubyVisibleChanged(object isVisible)
        {
            // A true argument hides ruby text and false shows it; the argument must be a boxed
            // bool or the cast throws.
            if ((bool)isVisible)
            {
                WindowStateManager.TextViewModel.BrowserControl.IsRubyTextVisible = false;
            }
            else
            {
                WindowStateManager.TextViewModel.BrowserControl.IsRubyTextVisible = true;
            }
            // Saves the argument itself, not the control's new IsRubyTextVisible value, which is
            // its opposite.
            Player.Properties.Settings.Default.UserRubyVisible = (bool)isVisible;
        }

        /// <summary>
        /// Always returns true.
        /// </summary>
        private static bool CanImageVisibleChanged(object mode)
        {
            return true;
        }
        private static void OnImageVisibleChanged(object isVisible)
        {
            // Same inversion as the ruby handler: true hides images and false shows them.
            if ((bool)isVisible)
            {
                WindowStateManager.TextViewModel.BrowserControl.IsImageVisible = false;
            }
            else
            {
                WindowStateManager.TextViewModel.BrowserControl.IsImageVisible = true;
            }
            Player.Properties.Settings.Default.UserImageVisible = (bool)isVisible;
        }

        /// <summary>
        /// colorElems needs at least three entries, taken as red, green and blue, each 0 to 255, or
        /// FromArgb throws; alpha is fixed at 255, so {255, 0, 0} gives opaque red.
        /// </summary>
        private static void OnTextColorChanged(int[] colorElems)
        {
            var vb = WindowStateManager.TextViewModel.BrowserControl;
            vb.SingleFontColor = System.Drawing.Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);
            // Reads the colour back from the control before saving it to the user setting.
            Properties.Settings.Default.UserTextColor = vb.SingleFontColor;
        }

        /// <summary>
        /// Same three-entry rule as the text colour handler, applied to the background colour.
        /// </summary>
        private static void OnBackColorChanged(int[] colorElems)
        {
            var vb = WindowStateManager.TextViewModel.BrowserControl;
            vb.SingleBackColor = System.Drawing.Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);
            Properties.Settings.Default.UserBackColor = vb.SingleBackColor;
        }

        /// <summary>
        /// Same three-entry rule, applied to the highlight colour.
        /// </summary>
        private static void OnSelectColorChanged(int[] colorElems)
        {
            var vb = WindowStateManager.TextViewModel.BrowserControl;
            vb.SingleHighlightColor = System.Drawing.Color.FromArgb(colorElems[0], colorElems[1], colorElems[2]);
            Properties.Settings.Default.UserSelectColor = vb.SingleHighlightColor;
        }
    }
}
