using System.Windows.Input;

namespace Velvevio.Renlevan.Authoring.DialogWindows
{
    /// <summary>
    /// RubyDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RubyDialog
    {
        /// <summary>
        /// Initializes a new instance of the RubyDialog class.
        /// </summary>
        public RubyDialog()
        {
            InitializeComponent();
        }

        private void TbxRuby_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // IMEモードの上書きが効かないケースが99%なので、モードチェンジを一瞬挟むことで対処
            InputMethod.Current.ImeConversionMode = ImeConversionModeValues.DoNotCare; //注1
            InputMethod.Current.ImeState = InputMethodState.On;    //注2 Settings.Default.InputLanguageのチェックはアプリケーション側で行う事
            InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Roman;         //注3
        }

        private void TbxTarget_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The target field turns the IME on in alphanumeric mode, without the intermediate
            // DoNotCare step used for the ruby field.
            InputMethod.Current.ImeState = InputMethodState.On;    //注2
            InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Alphanumeric;  //注3
        }
    }
}
