/*
 * Drives the trial-licence dialog. The notice text and the continue-button caption are recomputed
 * on every read from the trial check on the NRActivation instance made in the constructor. Two
 * lazily built commands close the dialog. Continuing the trial closes it with a true result at
 * once. Activation runs the internet registration through NRActivation's static members; only when
 * the instance then reports the licence as activated does it record that in the registry and close
 * with true. IsDialogEnable is turned off on each closing path, so bound controls go inactive once
 * a result is set.
 */
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Utility;
using System;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// ライセンス認証（試用期間）ダイアログのビューモデルクラス
    /// </summary>
    public class LicenceActivateTrialViewModel : DialogViewModelBase
    {
        #region メンバ変数
        /// <summary>試用続行クリックコマンド</summary>
        protected BaseCommand trialContinueCommand;
        /// <summary>ライセンス認証クリックコマンド</summary>
        protected BaseCommand licenceActivateCommand;
        ///<summary>ダイアログの有効無効</summary>
        protected bool isDialogEnable = true;
        /// <summary>試用期間文言読み込み</summary>
        private string trialPeriodText = null;
        /// <summary>試用期間文言アクティベーション読み込み</summary>
        private NRActivation activation = null;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LicenceActivateTrialViewModel()
        {
            //試用期間文言
            this.activation = new NRActivation();
        }
        #endregion

        #region プロパティ
        /// <summary>
        /// アイコンのパスを返す
        /// </summary>
        public string IconPath
        {
            get 
            {
                return "/Images/Large/application.png";
            }
        }

        /// <summary>
        ///試用期間の文字列を返す。
        /// </summary>
        public string TrialPeriodText
        {
            // Evaluated on every read rather than cached: the trialPeriodText field is overwritten
            // each time and the freshly built string is returned. During the trial, the period
            // resource is used as a format string with TrialRemainingDays as its argument. After
            // the trial ends, the fixed end-of-trial text is returned instead.
            get
            {
                //試用期間判定
                if (this.activation.IsTrialPeriod(0))
                {
                    //試用期間の場合の文言
                    this.trialPeriodText
                        = string.Format(
                            Properties.Resources.LicenceActivateTrialPeriod,
                            this.activation.TrialRemainingDays);

                    return this.trialPeriodText;
                }
                else
                {
                    //試用期間終了の場合の文言
                    this.trialPeriodText
                        = Properties.Resources.LicenceActivateTrialPeriodEnd;
                    return this.trialPeriodText;
                }
            }
        }
        /// <summary>
        ///試用続行ボタンの文字列を返す。
        /// </summary>
        public string TrialButtonText
        {
            // Uses the same IsTrialPeriod(0) test as TrialPeriodText, so the caption and the
            // notice switch together once the trial is over.
            get
            {
                //試用期間判定
                if (this.activation.IsTrialPeriod(0))
                    return Properties.Resources.LicenceActivateTrialButtonCaption;
                else
                    return Properties.Resources.LicenceActivateTrialEndButtonCaption;
            }
        }

        /// <summary>
        /// ダイアログの有効無効
        /// </summary>
        public bool IsDialogEnable
        {
            get { return isDialogEnable; }
            // Raises the change notification so that controls bound to IsDialogEnable follow the
            // new value.
            set
            {
                isDialogEnable = value;
                OnPropertyChanged("IsDialogEnable");
            }
        }
        ///<summary>ボタン：試用続行コマンド</summary>
        public BaseCommand TrialContinueCommand
        {
            get
            {
                // Created on first access and reused afterwards, so every binding gets the same
                // command instance; CanTrialContinue always allows execution.
                trialContinueCommand = trialContinueCommand ?? new BaseCommand(new SimpleAction(OnTrialContinue), new Predicate<object>(CanTrialContinue));
                return trialContinueCommand;
            }
        }
        ///<summary>ボタン：ライセンス認証コマンド</summary>
        public BaseCommand LicenceActivateCommand
        {
            get
            {
                licenceActivateCommand = licenceActivateCommand ?? new BaseCommand(new SimpleAction(OnLicenceActivate), new Predicate<object>(CanLicenceActivate));
                return licenceActivateCommand;
            }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 試用続行クリック有効／無効
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true:クリック可／false:クリック不可</returns>
        protected virtual bool CanTrialContinue(object parameter) { return true; }

        /// <summary>
        /// 試用続行
        /// </summary>
        protected virtual void OnTrialContinue()
        {
            // A second invocation after the dialog has been disabled does nothing, so the result
            // is set only once along this path.
            if (!this.IsDialogEnable) return;
            this.IsDialogEnable = false;
            this.DialogResult = true;
        }


        /// <summary>
        /// ライセンス認証クリック有効／無効
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>true:クリック可／false:クリック不可</returns>
        protected virtual bool CanLicenceActivate(object parameter) { return true; }

        /// <summary>
        /// アクティベートのメイン処理
        /// </summary>
        protected virtual void OnLicenceActivate()
        {
            //ライセンス認証
            NRActivation.InitActivation(0);
            //認証処理を実施する。
            if (NRActivation.MyActivate.ActivateRegisterInternet())
            {
                //ライセンス認証判定
                if (true == this.activation.IsLicenceActivation(0))
                {
                    //ライセンス認証が行われていると判定したら、レジストリに登録
                    NRActivation.SetLicenceActivationToRegistry(true);
                    // Reached only when the internet registration succeeds and the follow-up
                    // IsLicenceActivation(0) check confirms activation. On any other outcome the
                    // method returns without a message and leaves DialogResult unset.
                    this.IsDialogEnable = false;
                    this.DialogResult = true;
                }
            }
        }
     #endregion


    }
}
