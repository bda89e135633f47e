/*
 * Reads registry values and the Windows display and input languages at startup, derives
 * application settings from them and saves them. InitialSettings runs its steps in a fixed order.
 * The restricted-TTS flag and the authentication value are read first, then the languages, because
 * ApplySettings branches on the restricted flag and the input language, and the organization
 * lookup branches on the authentication value. Every step reads and writes Settings.Default, which
 * is saved only once all steps have succeeded. Registry values come from a key path chosen by OS
 * bitness.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using Velvevio.Renlevan.Authoring.Properties;
using Velvevio.Renlevan.Authoring.Commons;
using System.Windows.Forms;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>
    /// 機能設定クラス
    /// </summary>
    public static class FunctionSettings
    {
        /// <summary>
        /// 機能設定
        /// </summary>
        public static void InitialSettings()
        {
            // 制限ＴＴＳ機能判断処理
            RestrictedFunction();

            //ライセンス判断処理
            LicenseCheck();

            // 表示言語判断処理
            LanguageSetting();

            // アプリケーション設定項目調整
            ApplySettings();

			// 組織名称取得
			if (!GetOrganizationName())
			{
				// Thrown only when the stored organization data cannot be decrypted; the Save call
				// below is then skipped.
				throw new Exception();	// ライセンスの整合性エラー
			}

			// 設定を保存
			Settings.Default.Save();   // 2019.03.01 Update
        }

        /// <summary>
        /// レジストリ読み込み
        /// </summary>
        /// <param name="keyName">レジストリキー文字列</param>
        /// <param name="regValueName">レジストリ値名称</param>
        /// <returns>レジストリ値</returns>
        public static bool GetRegValue(string keyName, string regValueName)
        {
            bool bRet = false;
            try
            {
                // キーを開き値を取得
                RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(keyName, false);
                if (baseKey == null)
                {
                    return bRet;
                }
                // Returns true only when the value under HKLM is the integer 1. A missing key
                // returns false directly. A missing value (null) or a non-integer value makes this
                // cast throw, and the catch turns that into false.
                int wkValue = (int)baseKey.GetValue(regValueName);

                // キーを閉じる
                baseKey.Close();

                if (wkValue == 1)
                {
                    bRet = true;
                }
            }
            catch
            {
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// レジストリ読み込み
        /// </summary>
        /// <param name="keyName">レジストリキー文字列</param>
        /// <param name="regValueName">レジストリ値名称</param>
        /// <returns>レジストリ値</returns>
        public static int GetRegAuthentication(string keyName, string regValueName)
        {
            int bRet = 0;
            try
            {
                // キーを開き値を取得
                RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(keyName, false);
                if (baseKey == null)
                {
                    return bRet;
                }
                // Returns the stored integer. It returns 0 when the key is missing, or when the
                // value is missing or not an integer, because the cast throws and the catch
                // returns the initial 0.
                bRet = (int)baseKey.GetValue(regValueName);

                // キーを閉じる
                baseKey.Close();
            }
            catch
            {
                return bRet;
            }

            return bRet;
        }


        /// <summary>
        /// レジストリ読み込み
        /// </summary>
        /// <param name="keyName">レジストリキー文字列</param>
        /// <param name="regValueName">レジストリ値名称</param>
        /// <returns>レジストリ値</returns>
        public static byte[] GetRegGroupName(string keyName, string regValueName)
        {
            // When the key cannot be opened or a read throws, the result is this new 4096-byte
            // array of zeros, not null.
            byte[] bRet = new byte[4096];

            try
            {
                // キーを開き値を取得
                RegistryKey baseKey = Registry.LocalMachine.OpenSubKey(keyName, false);    // localMachinedeトライ
                if (baseKey == null)
                {
                    return bRet;
                }
                // A missing value makes GetValue return null, and casting null succeeds, so null
                // is returned in that case. A non-binary value makes the cast throw, which returns
                // the 4096-byte default.
                bRet = (byte[])baseKey.GetValue(regValueName);

                // キーを閉じる
                baseKey.Close();
            }
            catch
            {
                return bRet;
            }

            return bRet;
        }

        /// <summary>
        /// 制限ＴＴＳ機能判断処理
        /// </summary>
        private static void RestrictedFunction()
        {
            // レジストリ情報取得
            string keyName = GetRegKeyName();
            string valName = Settings.Default.RestrictedTTSRegistryKey;
            // Restricted mode is on only when the registry value equals 1.
            Settings.Default.RestrictedTtsFunction = GetRegValue(keyName, valName);
        }

        /// <summary>
        /// ライセンスチェック処理
        /// </summary>
        private static void LicenseCheck()
        {
            // レジストリ情報取得
            string keyName = GetRegKeyName();
            string valName = Settings.Default.AuthenticationRegistryKey;
            // Authentication falls back to 0 when the registry value cannot be read.
            Settings.Default.Authentication = GetRegAuthentication(keyName, valName);
        }

        // 64bitかどうかでパスを変更
        private static string GetRegKeyName()
        {
            string keyName;
            if (!CommonFunctions.Is64bitOs())   // 2020.03.02 Update
            {
                // 32bit
                keyName = Resources.RegistryKeyPath;
            }
            else
            {
                // 64bit
                keyName = Resources.RegistryKeyPath64;
            }
            return keyName;
        }
        /// <summary>
        /// 設定項目の値を整備する
        /// </summary>
        private static void ApplySettings()
        {
            // 制限機能機能判定（ここ後に制限機能制御）
            if (Settings.Default.RestrictedTtsFunction == true)
            {
                // ルビ関連
                Settings.Default.PasteSettingStyleRuby = false;         // ルビスタイル設定値初期化
                Settings.Default.PasteSettingRuby = 0;                  // ルビ貼付け設定値【削除】
                Settings.Default.UserTextImportRuby = 0;                // ルビ変換設定値【削除】
                Settings.Default.PdfImportMonoRuby = false;             // PDFルビ変換方式
                Settings.Default.BuildBookAllRubyOutput = false;        // 全てルビを振る
                Settings.Default.BuildBookOriginalRubyOutput = false;   // 原文のルビをそのまま使用する
                Settings.Default.BuildBookNoRubyOutput = true;          // ルビ出力無し

                // TTS系の設定初期化
                Settings.Default.BuildBook202Xhtml11 = false;

                // ＴＴＳ機能ボイス(合成音１～４）に設定されていたら、ＢＴＣのテキスト読み上げに変更する。
                if (Settings.Default.NormalVoiceType == 1 ||
                    Settings.Default.NormalVoiceType == 2 ||
                    Settings.Default.NormalVoiceType == 3 ||
                    Settings.Default.NormalVoiceType == 4)
                {
                    // Voice types 1 to 4 are switched to type 8 along with the first available
                    // SAPI voice. If SapiVoices holds no voice, voice[0] throws and
                    // InitialSettings stops before saving.
                    Settings.Default.NormalVoiceType = 8;
                    Commons.TtsSettings tmpTts = new Commons.TtsSettings();
                    string[] voice = tmpTts.SapiVoices;
                    Settings.Default.NormalSapiVoice = voice[0];    // 最初のボイスに変更
                }
                // ＴＴＳ機能ボイス(合成音１～４）に設定されていたら、ＢＴＣのテキスト読み上げに変更する。
                if (Settings.Default.SkipVoiceType == 1 ||
                    Settings.Default.SkipVoiceType == 2 ||
                    Settings.Default.SkipVoiceType == 3 ||
                    Settings.Default.SkipVoiceType == 4)
                {
                    // The skippable voice gets the same replacement, checked on its own, so each
                    // setting changes only when it holds one of types 1 to 4.
                    Settings.Default.SkipVoiceType = 8;
                    Commons.TtsSettings tmpTts = new Commons.TtsSettings();
                    string[] voice = tmpTts.SapiVoices;
                    Settings.Default.SkippableSapiVoice = voice[0];    // 最初のボイスに変更
                }
            }
            else
            {
                // 制限機能OFF
                Settings.Default.BuildBook202Xhtml11 = true;
            }

            // 読上サンプルテキストの初期化
            if (Settings.Default.InputLanguage == 0)
            {
                // 入力言語が日本語の場合
                if (Settings.Default.SampleText == string.Empty)
                {
                    //  読上サンプルテキストが空白の場合
                    Settings.Default.SampleText = Resources.TTSSampleText;
                }
            }
            else if (Settings.Default.InputLanguage == 1)
            {
                // 入力言語が英語の場合
                if (Settings.Default.SampleText_En == string.Empty)
                {
                    //  読上サンプルテキストが空白の場合
                    Settings.Default.SampleText_En = Resources.TTSSampleText;
                }
            }
            else if (Settings.Default.InputLanguage == 2)
            {
                // 入力言語がアラビアの場合
                if (Settings.Default.SampleText_Ar == string.Empty)
                {
                    //  読上サンプルテキストが空白の場合
                    Settings.Default.SampleText_Ar = Resources.TTSSampleText;
                }
            }

            // ＰＤＦのOCR入力言語調整
            if (Settings.Default.InputLanguage == 0)
            {
                // 日本語の場合
                Settings.Default.PdfViewerOcrTextLanguage = Settings.Default.PdfViewerOcrTextLanguage_Ja;
                // LanguageSetting always sets InputLanguage to 0, 1 or 2, so exactly one of these
                // branches runs. That branch overwrites the font, heading and phrase defaults at
                // every start.
                Settings.Default.DefaultFontFamily = "ＭＳ ゴシック";       // 生ＤＡＩＳＹに付与するフォントファミリを指定する
                Settings.Default.DefaultHeadingText = "見出し";
                Settings.Default.DefaultPhraseText = "フレーズ";
            }
            else if (Settings.Default.InputLanguage == 1)
            {
                // 英語の場合
                Settings.Default.PdfViewerOcrTextLanguage = Settings.Default.PdfViewerOcrTextLanguage_En;
                Settings.Default.DefaultFontFamily = "'Times New Roman','ＭＳ ゴシック'";                      // エディタのフォント調整（長音が間延びする）
                Settings.Default.DefaultHeadingText = "Heading";
                Settings.Default.DefaultPhraseText = "Phrase";
				// Indent conversion is switched off for English and Arabic input at every start,
				// while the Japanese branch leaves the three indent flags as stored.
				Settings.Default.IsConvertIndent = false;							// 「字下げを変換する」初期化
                Settings.Default.IsPasteConvertIndent = false;						// 貼付け機能の「字下げを変換する」初期化
				Settings.Default.IsImportConvertIndent = false;						// テキスト変換機能の「字下げを変換する」初期化
			}
			else if (Settings.Default.InputLanguage == 2)
			{
				// アラビアの場合
				Settings.Default.PdfViewerOcrTextLanguage = Settings.Default.PdfViewerOcrTextLanguage_Ar;
				// Arabic input uses a single font, and the heading and phrase defaults below are
				// literal Arabic text.
				Settings.Default.DefaultFontFamily = "'Times New Roman'";                      // エディタのフォント調整（長音が間延びする）
				Settings.Default.DefaultHeadingText = "عنوان";
				Settings.Default.DefaultPhraseText = "عبارة";
				Settings.Default.IsConvertIndent = false;							// 「字下げを変換する」初期化
				Settings.Default.IsPasteConvertIndent = false;						// 貼付け機能の「字下げを変換する」初期化
				Settings.Default.IsImportConvertIndent = false;						// テキスト変換機能の「字下げを変換する」初期化
			}

			// Under restricted mode the SAPI singleton is set to use SAPI text-to-speech;
			// otherwise its flag is left as it was.
			if (Settings.Default.RestrictedTtsFunction)
            {
                SapiSingleton.Instance.IsUseSapiTts = true;
            }
        }

        /// <summary>
        /// 言語設定を行ないます
        /// </summary>
        private static void LanguageSetting()
        {
            // システムの言語取得設定（アプリケーションの表示言語として使用）
            string strLang = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
            // The display language maps ja to 0, ar to 2 and every other culture to 1.
            if (strLang == "ja")
            {
                Settings.Default.WindowsLanguage = 0;
            }
            else if (strLang == "ar")
            {
                Settings.Default.WindowsLanguage = 2;
            }
            else
            {
                Settings.Default.WindowsLanguage = 1;
            }

			// 入力言語取得設定（アラビア対応 2019.07.10 Upd）
			string stInLang = string.Empty;

			// If PSCommandLet.GetCurrentLanguage throws, the Windows Forms default input language
			// is used instead, and the same ja 0, ar 2, other 1 mapping is applied.
			try
			{
				// Windowsの入力言語を取得
				stInLang = PSCommandLet.GetCurrentLanguage();
			}
			catch
			{
				// 取得できない場合、WindowForm取得
				stInLang = InputLanguage.DefaultInputLanguage.Culture.TwoLetterISOLanguageName;
			}

			if (stInLang == "ja")
            {
                Settings.Default.InputLanguage = 0;
            }
			else if(stInLang == "ar")
			{
				Settings.Default.InputLanguage = 2;
			}
			else
			{
				Settings.Default.InputLanguage = 1;
			}
		}

        /// <summary>
        /// 組織名称取得
        /// </summary>
        /// <returns></returns>
        private static bool GetOrganizationName()
        {
            // 組織名称を初期化
            Settings.Default.OrganizationName = string.Empty;

            // ライセンスによる認証なしの場合
            if (Settings.Default.Authentication == (int)AUTHENTICATION.None)
            {
                // Without license authentication the organization name stays empty and the check
                // passes.
                return true;
            }

            // レジストリ情報取得
            string keyName = GetRegKeyName();
            string valName = Settings.Default.UserGroupRegistryKey;
            byte[] groupFactor = GetRegGroupName(keyName, valName);

            // A null array, returned when the registry value is absent, or an empty one also
            // counts as no organization and passes.
            if (groupFactor == null || groupFactor.Length == 0)  // 2020.02.28 Update
            {
                return true;
            }

            // 復号化処理
            Cryption cryption = new Cryption();
            Cryption.CryptionArgs cryptionArgs = new Cryption.CryptionArgs();
            cryptionArgs.Algorithm = Cryption.CryptionAlgorithm.AES;
            cryptionArgs.Key = Settings.Default.CryptKEY;
            cryptionArgs.EncryptedData = groupFactor;
            // The key comes from application settings, and the registry bytes must start with the
            // 16-byte IV. A false result makes InitialSettings throw.
            if (!cryption.DecriptForByte(cryptionArgs))  // 2020.02.20 Update 暗号化データ以外の場合の判断
            {
                Settings.Default.OrganizationName = string.Empty;
                return false;
            }
            string decryptData = (string)cryptionArgs.DecodedData;
            // An empty decrypted string is accepted and leaves OrganizationName empty.
            if (decryptData.Length == 0)
            {
                return true;
            }

            // 作業用変数を作成
            Settings.Default.OrganizationName = decryptData;

            return true;
        }


    }
}
