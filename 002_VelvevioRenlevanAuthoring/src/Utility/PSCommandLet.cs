/*
 * Works out the user's two-letter language code by running PowerShell cmdlets in a private
 * runspace. GetCurrentLanguage first reads the user language list, then the default input method
 * override. When an override is found, its first four characters are matched against each
 * language's first input method tip. The matching entry, or otherwise the list's first entry,
 * supplies the first two letters of its LanguageTag. ExcePS runs each cmdlet after setting the
 * CurrentUser execution policy to RemoteSigned, then puts back the policy it read beforehand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace Velvevio.Renlevan.Authoring.Utility
{
    /// <summary>OS言語設定取得クラス</summary>
    public static class PSCommandLet
    {
        /// <summary>
        /// 使用言語-2文字-例：ja をかえす
        ///                     日本語キーボードが無い場合は記述順の最初の項目でja。
        /// </summary>
        public static string GetCurrentLanguage()
        {
            string langID = string.Empty;
            string ret    = string.Empty;
            // The entries are read late-bound through dynamic, so LanguageTag and InputMethodTips
            // resolve at run time against whatever objects the cmdlet returns.
            List<dynamic> winUserLanguageList = new List<dynamic>();
            dynamic langinfo = null;
            Collection<PSObject>    psCmdResult = new Collection<PSObject>();

            // 言語・入力関連のオブジェクトを取得する
            foreach (PSObject wuli in PSCommandLet.ExcePS("Get-WinUserLanguageList"))
            {
                // Only the last returned object is kept (a list of WinUserLanguage, read through its properties).
                winUserLanguageList = ((System.Collections.IEnumerable)wuli.BaseObject).Cast<dynamic>().ToList();
            }

            // 現在使用中の言語を取得する
            // 今は入力ツール自体が無く使用中の言語が取得できないので。
            psCmdResult = null;
            psCmdResult = PSCommandLet.ExcePS("Get-WinDefaultInputMethodOverride");
            if (psCmdResult == null || psCmdResult.Count == 0 || psCmdResult[0] == null)
            {
                // KeyboradIDが取れない局合はwinUserLanguageListの先頭を返す
                langinfo = winUserLanguageList[0];
            }
            else
            {
                // Keyboradの言語ID取得。[言語ID：キーボードID] 例：0411：00000411
                foreach (PSObject po in psCmdResult)
                {
                    // When several override objects come back, the InputMethodTip of the last one
                    // wins.
                    langID = (string)po.Properties["InputMethodTip"].Value;
                }

                // A shorter value skips the search and leaves langinfo null, so the fallback below
                // picks the list's first entry.
                if (langID.Length >= 4)
                {
                    // KeyboradIDが取れた場合はさらにwinUserLanguageListから検索する
                    // 先頭4文字に合致するlanguageTagを探す。
                    //    -- 使用キーボードでは言語IDは判別できない。（例：0409：00000411、0411：00000411
                    langID = langID.Substring(0, 4);

                    //    -- 4文字マッチする項目があるか検索
                    IEnumerable<dynamic> wuoSelected = winUserLanguageList.Where(x => x.InputMethodTips[0].StartsWith(langID));
                    // The Where filter is lazy, so Count() and First() each run the match again.
                    // Example: an override of "0411:00000411" is cut to "0411" and selects the
                    // first entry whose first tip starts with "0411".
                    if (wuoSelected.Count() > 0)
                    {
                        // あったら設定する(マッチする言語IDを持つ言語タグのリストが２つ以上なら先頭をとる)
                        langinfo = wuoSelected.First();
                    }
                }

                if (langinfo == null)
                {
                    //なかったらもとの記述順の最初をとる
                    langinfo = winUserLanguageList[0];
                }
            }

            // A tag such as "ja-JP" yields "ja". An empty string is returned when no entry was
            // chosen or the tag is shorter than two characters.
            if (langinfo != null && langinfo.LanguageTag.Length >= 2)
            {
                ret     = langinfo.LanguageTag.Substring(0, 2);
            }

            return ret;
        }

        /// <summary>
        /// Returns the output of the last queued command whose result was non-empty with a non-null
        /// first item, or null when none qualified. The policy commands count too, so the main
        /// cmdlet's output is kept unless the restoring Set-ExecutionPolicy itself returns objects.
        /// </summary>
        private static Collection<PSObject> ExcePS(string pscommand)
        {
            Collection<PSObject> result = null;

            using (Runspace rs = RunspaceFactory.CreateRunspace())
            {
                rs.Open();
                using (PowerShell ps = PowerShell.Create())
                {
                    List<PSCommand> commandQueue = new List<PSCommand>();

                    // 現在の実行ポリシーを保存する
                    ps.Runspace = rs;
                    ps.Commands = new PSCommand().
                        AddCommand("Get-ExecutionPolicy").
                        AddParameter("Scope", "CurrentUser");
                    // The CurrentUser policy is read before anything changes it, so the last
                    // queued command can restore exactly this value.
                    string originalPolicy = ps.Invoke()[0].ToString();

                    // コマンドレットを使える状態にする
                    commandQueue.Add(new PSCommand().
                        AddCommand("Set-ExecutionPolicy").
                        AddParameter("Scope", "CurrentUser").
                        AddArgument("RemoteSigned"));


                    // メインのコマンドを実行キューに登録する。
                    // 言語情報取得
                    commandQueue.Add(new PSCommand().AddCommand(pscommand));
                    // 状態を元に戻す。
                    commandQueue.Add(new PSCommand().
                        AddCommand("Set-ExecutionPolicy").
                        AddParameter("Scope", "CurrentUser").
                        AddArgument(originalPolicy));


                    // キューイングされたコマンドを実行する。
                    foreach (PSCommand pc in commandQueue)
                    {
                        // One PowerShell instance is reused: each assignment replaces the previous
                        // command set, and Invoke runs it in the single opened runspace.
                        ps.Commands = pc;
                        ps.Runspace = rs;

                        Collection<PSObject> psr = ps.Invoke();
                        if (psr != null && psr.Count != 0 && psr[0] != null)
                        {
                            result = psr;
                        }
                    }
                }
            }

            return result;
        }
    }
}
