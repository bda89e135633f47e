/*
 * Finds the user's current input language through PowerShell and returns its two-letter code.
 * GetCurrentLanguage reads the user language list and the default input method override, matches
 * the override's first four characters against each language's first input method tip, falls back
 * to the first listed language, and cuts its tag to two letters. ExcePS runs each cmdlet in a new
 * runspace with the CurrentUser execution policy set to RemoteSigned and restored afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Velvevio.Renlevan.Player.Commons
{
	/// <summary>
	/// PowerShell活用
	/// </summary>
	public static class PSCommandLet
	{
		/// <summary>
		/// 言語取得
		/// </summary>
		public static string GetCurrentLanguage()
		{
			string langID = string.Empty;
			string retStr = string.Empty;
			List<dynamic> winUserLanguageList = new List<dynamic>();
			dynamic winLanguage = null;
			// If ExcePS returns null this foreach throws; LanguageSetting in FunctionSettings
			// catches it and uses the default input language.
			foreach (PSObject psObj in ExcePS("Get-WinUserLanguageList"))
			{
				winUserLanguageList = ((System.Collections.IEnumerable)psObj.BaseObject).Cast<dynamic>().ToList();
			}
			Collection<PSObject> psObjLang = null;
			psObjLang = ExcePS("Get-WinDefaultInputMethodOverride");
			
			if (psObjLang == null || psObjLang.Count == 0 || psObjLang[0] == null)
			{
				winLanguage = winUserLanguageList[0];
			}
			else
			{
				foreach (PSObject psObj in psObjLang)
				{
					langID = (string)psObj.Properties["InputMethodTip"].Value;
				}
				if (langID.Length >= 4)
				{
					// Only the first four characters are compared: a tip 'abcd:efgh' matches any
					// language whose first tip starts with 'abcd'.
					langID = langID.Substring(0, 4);
					IEnumerable<dynamic> q = from x in winUserLanguageList where x.InputMethodTips[0].StartsWith(langID) select x;
					if (q.Count() > 0)
					{
						winLanguage = q.First();
					}
				}
				if (winLanguage == null)
				{
					winLanguage = winUserLanguageList[0];
				}
			}
			if (winLanguage != null && winLanguage.LanguageTag.Length >= 2)
			{
				// A tag such as 'ja-JP' gives 'ja'; a tag shorter than two characters leaves the
				// result empty.
				retStr = winLanguage.LanguageTag.Substring(0, 2);
			}

			return retStr;
		}

		/// <summary>
		/// PowerShellコマンド実行
		/// </summary>
		/// <param name="pscommand">コマンド</param>
		/// <returns>コレクション</returns>
		private static Collection<PSObject> ExcePS(string pscommand)
		{
			Collection<PSObject> retCollection = null;
			using (Runspace rs = RunspaceFactory.CreateRunspace())
			{
				rs.Open();
				using (PowerShell ps = PowerShell.Create())
				{
					ps.Runspace = rs;
					ps.Commands = new PSCommand().AddCommand("Get-ExecutionPolicy").AddParameter("Scope", "CurrentUser");
					Collection<PSObject> prevPolicyResult = ps.Invoke();
					// The policy found beforehand is restored by the third command; 'Undefined' is
					// used when none was returned.
					object prevPolicy = (prevPolicyResult != null && prevPolicyResult.Count != 0 && prevPolicyResult[0] != null) ? prevPolicyResult[0].BaseObject.ToString() : "Undefined";
					List<PSCommand> commandList = new List<PSCommand>();
					commandList.Add(new PSCommand().AddCommand("Set-ExecutionPolicy").AddParameter("Scope", "CurrentUser").AddArgument("RemoteSigned"));
					commandList.Add(new PSCommand().AddCommand(pscommand));
					commandList.Add(new PSCommand().AddCommand("Set-ExecutionPolicy").AddParameter("Scope", "CurrentUser").AddArgument(prevPolicy));
					foreach (PSCommand command in commandList)
					{
						ps.Commands = command;
						ps.Runspace = rs;

						Collection<PSObject> rc = ps.Invoke();
						// Each command with non-empty output replaces the result, so the caller
						// gets the output of the last such command, or null if none had any.
						if (rc != null && rc.Count != 0 && rc[0] != null)
						{
							retCollection = rc;
						}
					}
				}
			}

			return retCollection;
		}
	}
}
