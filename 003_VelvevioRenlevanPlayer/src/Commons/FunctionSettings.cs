/*
 * Fills Properties.Settings.Default at startup from the local-machine registry, the UI culture and
 * the input language, then saves it. The steps run in a fixed order because later ones read what
 * earlier ones wrote: ApplySettings reads the TTS restriction and input language, and
 * GetOrganizationName reads the authentication value. The organization name is stored encrypted in
 * the registry and decrypted with the configured key; if that decryption fails, InitialSettings
 * throws before saving. Registry paths come from resources, chosen by pointer size.
 */
using System;
using System.Threading;
using Microsoft.Win32;
using Velvevio.Renlevan.Player.Commons;
using Velvevio.Renlevan.Player.Commons.Types;
using Velvevio.Renlevan.Player.Models;

namespace Velvevio.Renlevan.Player.Commons
{
	/// <summary>
	/// 起動状態保持クラス
	/// </summary>
	public static class FunctionSettings
	{
		/// <summary>
		/// 起動状態の初期化
		/// </summary>
		public static void InitialSettings()
		{
			RestrictedFunction();
			LicenseCheck();
			LanguageSetting();
			ApplySettings();

			bool ret = GetOrganizationName();
			if (!ret)
			{
				// A failed decryption ends initialization with an exception, and the Save below
				// does not run.
				throw new System.Exception();
			}

			Properties.Settings.Default.Save();
		}

		/// <summary>
		/// レジストリ値取得
		/// </summary>
		/// <param name="keyName">キー名</param>
		/// <param name="regValueName">取得値名</param>
		public static bool GetRegValue(string keyName, string regValueName)
		{
            Boolean retValue = false;

			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyName, false);
				if (regKey == null)
				{
					return retValue;
				}
				// A missing value unboxes null and a non-integer value fails the cast; both throw
				// and are caught, so only a stored integer 1 gives true.
				int regValue = (int)regKey.GetValue(regValueName);
				regKey.Close();

				if (regValue == 1)
				{
					retValue = true;
				}
			}
			catch
			{
				retValue = false;
			}

			return retValue;
		}

		/// <summary>
		/// 認証フラグ値取得
		/// </summary>
		/// <param name="keyName">キー名</param>
		/// <param name="regValueName">取得値名</param>
		public static int GetRegAuthentication(string keyName, string regValueName)
		{
			int retValue = 0;

			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyName, false);
				if (regKey == null)
				{
					return retValue;
				}
				// Returns the stored integer as is, or 0 when the key is absent or the value can't
				// be read as an integer.
				retValue = (int)regKey.GetValue(regValueName);
				regKey.Close();
			}
			catch
			{
				return retValue;
			}

			return retValue;
		}

		/// <summary>
		/// グループ名取得
		/// </summary>
		/// <param name="keyName">キー名</param>
		/// <param name="regValueName">取得値名</param>
		public static byte[] GetRegGroupName(string keyName, string regValueName)
		{
			// Callers get this fresh 4096-byte buffer when the key is absent or reading throws,
			// and null when the key exists but the value does not.
			byte[] retValue = new byte[4096];

			try
			{
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyName, false);
				if (regKey == null)
				{
					return retValue;
				}
				retValue = (byte[])regKey.GetValue(regValueName);
				regKey.Close();
			}
			catch
			{
				return retValue;
			}

			return retValue;
		}

		/// <summary>
		/// 制限機能
		/// </summary>
		private static void RestrictedFunction()
		{
			//レジストリからチェックする値を取得する
			string keyName = GetRegKeyName();
			string valueName = Velvevio.Renlevan.Player.Properties.Settings.Default.RestrictedTTSRegistryKey;
            Boolean res = FunctionSettings.GetRegValue(keyName, valueName);
			// Stores the restriction flag for ApplySettings to read.
			Velvevio.Renlevan.Player.Properties.Settings.Default.RestrictedTtsFunction = res;
		}

		/// <summary>
		/// ライセンス認証の確認
		/// </summary>
		private static void LicenseCheck()
		{
			//レジストリからチェックする値を取得する
			string keyName = GetRegKeyName();
			string valueName = Velvevio.Renlevan.Player.Properties.Settings.Default.AuthenticationRegistryKey;
			int res = FunctionSettings.GetRegAuthentication(keyName, valueName);
			Velvevio.Renlevan.Player.Properties.Settings.Default.Authentication = res;
		}

		/// <summary>
		/// レジストリキー名を取得する
		/// </summary>
		private static string GetRegKeyName()
		{
			string keyName;
			// Chooses RegistryKeyPath64 when the process has 8-byte pointers and RegistryKeyPath
			// otherwise.
			if (!Is64bitOs())
			{
				keyName = Velvevio.Renlevan.Player.Properties.Resources.RegistryKeyPath;
			}
			else
			{
				keyName = Velvevio.Renlevan.Player.Properties.Resources.RegistryKeyPath64;
			}
			return keyName;
		}

		/// <summary>
		/// Language Setting
		/// </summary>
		private static void LanguageSetting()
		{
			//WindowsLanguage
			string winLanguage = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
			// Only 'ja' and 'ar' get their own value; every other UI language, such as 'en' or
			// 'fr', maps to Other.
			if (winLanguage == "ja")
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.WindowsLanguage = (int)InputLanguages.Japanese;
			}
			else if (winLanguage == "ar")
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.WindowsLanguage = (int)InputLanguages.Arabic;
			}
			else
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.WindowsLanguage = (int)InputLanguages.Other;
			}

			//InputLanguage
			string language = "";
			try
			{
				// The PowerShell lookup can return an empty string, which maps to Other below;
				// only an exception falls back to the system default input language.
				language = PSCommandLet.GetCurrentLanguage();
			}
			catch
			{
				language = System.Windows.Forms.InputLanguage.DefaultInputLanguage.Culture.TwoLetterISOLanguageName;
			}
			if (language == "ja")
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.InputLanguage = (int)InputLanguages.Japanese;

			}
			else if (language == "ar")
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.InputLanguage = (int)InputLanguages.Arabic;
			}
			else
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.InputLanguage = (int)InputLanguages.Other;
			}
		}

		/// <summary>
		/// グループ企業名を取得し設定する
		/// </summary>
		private static bool GetOrganizationName()
		{
			// Cleared first, so each early return leaves an empty organization name.
			Velvevio.Renlevan.Player.Properties.Settings.Default.OrganizationName = string.Empty;

			//未認証の時
			if (Velvevio.Renlevan.Player.Properties.Settings.Default.Authentication == (int)Authentications.NoAuthentication)
			{
				return true;
			}

			string keyName = GetRegKeyName();
			string valueName = Velvevio.Renlevan.Player.Properties.Settings.Default.UserGroupRegistryKey;
			byte[] value = FunctionSettings.GetRegGroupName(keyName, valueName);
			//レジストリ値の保証がない時
			if (value == null || value.Length == 0)
			{
				// A missing registry value counts as success with no organization name.
				return true;
			}

			//復号
			Cryption cry = new Cryption();
			Cryption.CryptionArgs args = new Cryption.CryptionArgs();
			args.Algorithm = Cryption.CryptionAlgorithm.AES;
			// The key is read from settings as text; DecriptForByte uses its UTF-8 bytes and
			// expects the IV in the value's first 16 bytes.
			args.Key = Velvevio.Renlevan.Player.Properties.Settings.Default.CryptKEY;
			args.EncryptedData = value;
			if(!cry.DecriptForByte(args))
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.OrganizationName = string.Empty;
				return false;               
			}

			string group = (string)args.DecodedData;
			// A successful decryption to an empty string is accepted and leaves the name empty.
			if (group.Length == 0)
			{
				return true;
			}
			Velvevio.Renlevan.Player.Properties.Settings.Default.OrganizationName = group;
			return true;
		}

		/// <summary>
		/// 64ビットOSかどうかの判定
		/// </summary>
		private static bool Is64bitOs()
		{
			bool bRet = false;

			// Any pointer size other than 4 or 8 falls through and returns false.
			if (IntPtr.Size == 4)
			{
				bRet = false;
			}
			else if (IntPtr.Size == 8)
			{
				bRet = true;
			}

			return bRet;
		}

		/// <summary>
		/// 各条件による制限
		/// </summary>
		private static void ApplySettings()
		{
			//TTS制限
			if (Velvevio.Renlevan.Player.Properties.Settings.Default.RestrictedTtsFunction)
			{
				// The restriction only ever turns ruby display off; it never turns it back on.
				Velvevio.Renlevan.Player.Properties.Settings.Default.UserRubyVisible = false;
			}

			//Font
			if (Velvevio.Renlevan.Player.Properties.Settings.Default.InputLanguage == (int)Velvevio.Renlevan.Player.Commons.Types.InputLanguages.Japanese)
			{
				// Font family strings follow the input language: MS Gothic alone for Japanese,
				// Times New Roman with MS Gothic behind it for Other, and Times New Roman alone
				// for Arabic.
				Velvevio.Renlevan.Player.Properties.Settings.Default.DefaultFontFamily = "ＭＳ ゴシック";
			}
			else if (Velvevio.Renlevan.Player.Properties.Settings.Default.InputLanguage == (int)Velvevio.Renlevan.Player.Commons.Types.InputLanguages.Other)
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.DefaultFontFamily = "'Times New Roman','ＭＳ ゴシック'";
			}
			else if (Velvevio.Renlevan.Player.Properties.Settings.Default.InputLanguage == (int)Velvevio.Renlevan.Player.Commons.Types.InputLanguages.Arabic)
			{
				Velvevio.Renlevan.Player.Properties.Settings.Default.DefaultFontFamily = "'Times New Roman'";
			}
		}
	}
}
