/*
 * Backs the license management dialog with six commands that activate, deactivate and show
 * information for a main license and an option license through NRActivation. Each command is built
 * on first access and pairs an execute method with a can-execute check. The checks read only the
 * activation flags kept in the registry, not the live activation state. The execute methods pass 0
 * for the main license and 1 for the option license, confirm the outcome on a new NRActivation
 * instance, and write the matching registry flag only when both steps agree, which keeps the flags
 * and the enabled buttons in step. Deactivating the main license first removes an active option
 * license, after the user confirms, and then closes the application.
 */
using System.Windows;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using Velvevio.Renlevan.Authoring.Utility;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.PDFViewer;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// [ビューモデルクラス]
    /// ライセンス管理ダイアログビューモデルクラスです。
    /// </summary>
    public class LicenseManageViewModel : DialogViewModelBase
    {
        #region フィールド ====================================

        /// <summary>ライセンス有効化▲コマンドフィールド</summary>
        protected BaseCommand licenseActivateCommand = null;
        /// <summary>ライセンス無効化▲コマンドフィールド</summary>
        protected BaseCommand licenseDeactivateCommand = null;
        /// <summary>ライセンス情報▲コマンドフィールド</summary>
        protected BaseCommand licenseInformationCommand = null;
        /// <summary>オプションライセンス有効化▲コマンドフィールド</summary>
        protected BaseCommand optionLicenseActivateCommand = null;
        /// <summary>オプションライセンス無効化▲コマンドフィールド</summary>
        protected BaseCommand optionLicenseDeactivateCommand = null;
        /// <summary>オプションライセンス情報▲コマンドフィールド</summary>
        protected BaseCommand optionLicenseInformationCommand = null;
        /// <summary>ライセンス管理用オブジェクト▲フィールド</summary>
        NRActivation activation;

        #endregion

        #region コンストラクタ ================================

        /// <summary>
        /// [コンストラクタ]
        /// ライセンス管理ダイアログビューモデルクラスを初期化する。
        /// </summary>
        public LicenseManageViewModel()
        {
        }
        #endregion

        #region プロパティ =====================================
        /// <summary>プロパティ▲トライアル使用中？</summary>
        public bool IsTrial
        {
            // Asks CanCommand every time instead of keeping a value, so raising PropertyChanged
            // for IsTrial after a main license change is enough for bindings to read the new
            // state.
            get
            {
                return CanCommand.IsTrialMode();
            }
        }
        #endregion

        #region コマンドプロパティ =============================

        /// <summary>ライセンス有効化▲コマンドプロパティ</summary>
        public BaseCommand LicenseActivateCommand
        {
            get
            {
                // The command is created once and then reused, so every binding sees the same
                // instance with CanLicenseActivate attached; the other five command properties
                // follow the same pattern.
                if (licenseActivateCommand == null)
                {
                    licenseActivateCommand = new BaseCommand(new SimpleAction(OnLicenseActivate),
                                                             CanLicenseActivate);
                }
                return licenseActivateCommand;
            }
        }

        /// <summary>ライセンス無効化▲コマンドプロパティ</summary>
        public BaseCommand LicenseDeactivateCommand
        {
            get
            {
                if (licenseDeactivateCommand == null)
                {
                    licenseDeactivateCommand = new BaseCommand(new SimpleAction(OnLicenseDeactivate),
                                                               CanLicenseDeactivate);
                }
                return licenseDeactivateCommand;
            }
        }
        /// <summary>ライセンス情報▲コマンドプロパティ</summary>
        public BaseCommand LicenseInformationCommand
        {
            get
            {
                if (licenseInformationCommand == null)
                {
                    licenseInformationCommand = new BaseCommand(new SimpleAction(OnLicenseInformation),
                                                                CanLicenseInformation);
                }
                return licenseInformationCommand;
            }
        }

        /// <summary>オプションライセンス有効化▲コマンドプロパティ</summary>
        public BaseCommand OptionLicenseActivateCommand
        {
            get
            {
                if (optionLicenseActivateCommand == null)
                {
                    optionLicenseActivateCommand = new BaseCommand(new SimpleAction(OnOptionLicenseActivate),
                                                                   CanOptionLicenseActivate);
                }
                return optionLicenseActivateCommand;
            }
        }

        /// <summary>オプションライセンス無効化▲コマンドプロパティ</summary>
        public BaseCommand OptionLicenseDeactivateCommand
        {
            get
            {
                if (optionLicenseDeactivateCommand == null)
                {
                    optionLicenseDeactivateCommand = new BaseCommand(new SimpleAction(OnOptionLicenseDeactivate),
                                                                     CanOptionLicenseDeactivate);
                }
                return optionLicenseDeactivateCommand;
            }
        }
        /// <summary>オプションライセンス情報▲コマンドプロパティ</summary>
        public BaseCommand OptionLicenseInformationCommand
        {
            get
            {
                if (optionLicenseInformationCommand == null)
                {
                    optionLicenseInformationCommand = new BaseCommand(new SimpleAction(OnOptionLicenseInformation),
                                                                      CanOptionLicenseInformation);
                }
                return optionLicenseInformationCommand;
            }
        }
        #endregion

        #region メソッド =======================================

        /// <summary>
        /// [メソッド]
        /// ライセンス有効化▲コマンド実行可能かを判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能状態：true 、実行不可状態：false</returns>
        protected virtual bool CanLicenseActivate(object parameter)
        {
            // Activation is offered only while the main license flag in the registry is unset;
            // OnLicenseActivate sets that flag and OnLicenseDeactivate clears it.
            if (NRActivation.IsLicenceActivationFromRegistry() == true)
            {
                // レジストリから有効化フラグを取得できた場合は、ライセンスは有効化済みなので、実行不可にする
                return false;
            }

            return true;
        }
        /// <summary>
        /// [メソッド]
        /// ライセンス有効化▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnLicenseActivate()
        {
            // The return value of the registration alone does not decide the outcome: a new
            // NRActivation is also asked about license 0, and the flag is written only when both
            // report true. If either reports false, nothing is recorded and IsTrial is not raised,
            // so the dialog stays as it was.
            bool isActivate = NRActivation.ActivateRegister(0);
            activation = new NRActivation();
            if ((isActivate == true) &&
                (activation.IsLicenceActivation(0) == true))
            {
                // 有効化成功かつ、有効化確認もOKの場合は、レジストリに有効化フラグを記録する
                NRActivation.SetLicenceActivationToRegistry(true);

                // プロパティ変更通知を発行する
                OnPropertyChanged("IsTrial");
            }  
        }

        /// <summary>
        /// [メソッド]
        /// ライセンス無効化▲コマンド実行可能かを判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能状態：true 、実行不可状態：false</returns>
        protected virtual bool CanLicenseDeactivate(object parameter)
        {
            // Mirror image of CanLicenseActivate, so for any value of the registry flag exactly
            // one of activation and deactivation is executable.
            if (NRActivation.IsLicenceActivationFromRegistry() == true)
            {
                // レジストリから有効化フラグを取得できた場合は、ライセンスは有効化済みなので、実行可能とする
                return true;
            }

            return false;
        }
        /// <summary>
        /// [メソッド]
        /// ライセンス無効化▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnLicenseDeactivate()
        {
            // This instance is used both for the option license checks and, further down, for
            // confirming that the main license was removed.
            activation = new NRActivation();
            // An active option license has to be removed before the main license. The user is
            // asked first, and choosing Cancel returns at once with both licenses untouched.
            if (activation.IsLicenceActivation(1) == true)
            {
                // オプションライセンスが有効化されている場合は、オプションライセンスも合わせて無効化する旨の確認メッセージを表示する
                if (MessageManager.QuestionOKCancel(Resources.OptionLicenseDeactivateMessage) == MessageBoxResult.OK)
                {
                    // 確認メッセージによりOK選択時は、オプションライセンスを無効化にする
                    if (NRActivation.ActivateRemove(1) == false)
                    {
                        // 無効化は処理不可能な場合、後続処理を中止する
                        return;
                    }
                    // Removal is confirmed on the same instance. If license 1 still reports
                    // active, the method returns without touching the main license or the
                    // registry.
                    if (activation.IsLicenceActivation(1) == false)
                    {
                        // オプションライセンスの無効化が成功した場合、レジストリのオプションライセンス有効化フラグをOFFにする
                        NRActivation.SetOptionLicenceActivationToRegistry(false);

                        // 図書編集選択ダイアログを閉じる
						targetWindow.Close();

                        // もし、パスワード図書の内容が表示されている場合は、ビューワも閉じる
                        PdfViewerDialog viewer = WindowStateManager.PdfViewerDialog;
                        // WindowStateManager holds no viewer when none is open, so the null check
                        // lets this path run when there is no viewer to close.
                        if (viewer != null)
                        {
                            viewer.Close();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // 確認メッセージにより、キャンセルと判定された場合は、ライセンスを無効化しない
                    return;
                }
            }

            // 続いて、メインライセンスの無効化を実施する
            if (NRActivation.ActivateRemove(0) &&
                 (activation.IsLicenceActivation(0) == false))
            {
                // ライセンス無効化が成功した場合、メインライセンスの有効化フラグをOFFする
                NRActivation.SetLicenceActivationToRegistry(false);

                // プロパティ変更通知を発行
                OnPropertyChanged("IsTrial");

                // 「次回起動時にライセンスが効力を発揮します」メッセージを表示し、アプリ終了
                MessageManager.Information(Resources.LicenceDeactivateMessageCompleted);
                // This is reached only after the main license was removed, the removal was
                // confirmed, the flag was cleared and the message was shown. If the removal or its
                // confirmation fails, the flag stays set and the application stays open.
                ApplicationCommands.ApplicationCloseCommand.Execute();
            }
        }

        /// <summary>
        /// [メソッド]
        /// ライセンス情報▲コマンド実行可能かを判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能状態：true 、実行不可状態：false</returns>
        protected virtual bool CanLicenseInformation(object parameter)
        {
            // 常に実行可能とする
            return true;
        }
        /// <summary>
        /// [メソッド]
        /// ライセンス情報▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnLicenseInformation()
        {
            // Main license information does not depend on any registry flag; CanLicenseInformation
            // always returns true.
            NRActivation.ActivateInformation(0);
        }

        /// <summary>
        /// [メソッド]
        /// オプションライセンス有効化▲コマンド実行可能かを判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能状態：true 、実行不可状態：false</returns>
        protected virtual bool CanOptionLicenseActivate(object parameter)
        {
            // メインライセンスが有効化状態かどうかをチェックする
            bool isMainLicenseActivation = NRActivation.IsLicenceActivationFromRegistry();
            // Option activation needs the main flag set and the option flag unset. For example,
            // main set and option unset gives true, main set and option set gives false, and main
            // unset gives false whatever the option flag holds.
            if (isMainLicenseActivation == true)
            {
                // オプションライセンスが有効化済みかどうかをチェックする
                bool isOptionLicenseActivation = NRActivation.IsOptionLicenceActivationFromRegistry();
                if (isOptionLicenseActivation == true)
                {
                    // オプションライセンス有効化と判定された場合は、オプションライセンス有効化▲コマンドは実行不可とする
                    return false;
                }

                // 未有効化と判定された場合は、オプションライセンス有効化▲コマンドは実行可能とする
                return true;
            }

            // メインライセンスが無効化の場合は、オプションライセンス有効化▲コマンドは実行不可とする
            return false;
        }
        /// <summary>
        /// [メソッド]
        /// オプションライセンス有効化▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnOptionLicenseActivate()
        {
            // Same register, confirm and record sequence as OnLicenseActivate, but with argument 1
            // and the option flag. Unlike the main license path, no IsTrial notification is
            // raised.
            bool isActivate = NRActivation.ActivateRegister(1);
            activation = new NRActivation();
            if ((isActivate == true) &&
                (activation.IsLicenceActivation(1) == true))
            {
                // 有効化成功かつ、有効化確認もOKの場合は、レジストリにオプションライセンス有効化フラグを記録する
                NRActivation.SetOptionLicenceActivationToRegistry(true);
            }  
        }

        /// <summary>
        /// [メソッド]
        /// オプションライセンス無効化▲コマンド実行可能かを判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能状態：true 、実行不可状態：false</returns>
        protected virtual bool CanOptionLicenseDeactivate(object parameter)
        {
            // オプションライセンスが有効化状態かどうかをチェックする
            bool isOptionLicenseActivation = NRActivation.IsOptionLicenceActivationFromRegistry();
            // Option deactivation depends only on the option flag, not on the main license flag.
            if (isOptionLicenseActivation == true)
            {
                // オプションライセンス有効化と判定された場合は、オプションライセンス無効化▲コマンドは実行可能とする
                return true;
            }

            // 無効化と判定された場合は、オプションライセンス無効化▲コマンドは実行不可とする
            return false;

        }
        /// <summary>
        /// [メソッド]
        /// オプションライセンス無効化▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnOptionLicenseDeactivate()
        {
            // When the removal is confirmed, the option flag is cleared and the same window and
            // viewer closing steps as in OnLicenseDeactivate follow. If the removal or its check
            // fails, the flag and all windows are left as they are.
            bool isActivate = NRActivation.ActivateRemove(1);
            activation = new NRActivation();
            if ((isActivate == true) &&
                (activation.IsLicenceActivation(1) == false))
            {
                // 無効化成功かつ、無効化確認もOKの場合は、レジストリのオプションライセンス有効化フラグをOFFにする
                NRActivation.SetOptionLicenceActivationToRegistry(false);

				// 図書編集選択ダイアログを閉じる
				targetWindow.Close();
				
                // パスワード図書の内容が表示されている場合は、ビューワも閉じる
                PdfViewerDialog viewer = WindowStateManager.PdfViewerDialog;
                if (viewer != null)
                {
                    viewer.Close();
                }
            }  
        }

        /// <summary>
        /// [メソッド]
        /// オプションライセンス情報▲コマンド実行可能かを判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能状態：true 、実行不可状態：false</returns>
        protected virtual bool CanOptionLicenseInformation(object parameter)
        {
            // オプションライセンスが有効化状態かどうかをチェックする
            bool isOptionLicenseActivation = NRActivation.IsOptionLicenceActivationFromRegistry();
            // Unlike main license information, option license information is disabled while the
            // option flag is unset.
            if (isOptionLicenseActivation == true)
            {
                // オプションライセンス有効化と判定された場合は、オプションライセンス情報▲コマンドは実行可能とする
                return true;
            }

            // 無効化と判定された場合は、オプションライセンス情報▲コマンドは実行不可とする
            return false;
        }
        /// <summary>
        /// [メソッド]
        /// オプションライセンス情報▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnOptionLicenseInformation()
        {
            // Argument 1 selects the option license, as in the other option-license calls.
            NRActivation.ActivateInformation(1);
        }
        #endregion
    }
}
