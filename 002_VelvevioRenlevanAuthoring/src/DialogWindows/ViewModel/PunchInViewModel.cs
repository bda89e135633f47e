/*
 * Lets the user pick, from a list of phrase numbers, the phrase to use in place of the current
 * one, play the picked phrase and confirm. The caller has to set PunchInPhraseIds before
 * ComboBoxItemPunchInPhrase is first read, because the combo box items are built once from
 * phraseIds and then cached. PunchInPhrase holds an index into that list, and PunchInPhraseNo and
 * OnPlayPhrase turn it back into the phrase number held in the chosen item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Velvevio.Renlevan.Authoring.Commands;
using Velvevio.Renlevan.Authoring.Commons;
using System;

namespace Velvevio.Renlevan.Authoring.DialogWindows.ViewModel
{
    /// <summary>
    /// [ビューモデルクラス]
    /// フレーズ挿げ変えダイアログビューモデルクラスです。
    /// </summary>
    public class PunchInViewModel : DialogViewModelBase
    {
        #region フィールド =====================================
        /// <summary>指定挿げ変え先フレーズ保持用フィールド</summary>
        protected int punchInPhrase;
        /// <summary>再生▲コマンド▲フィールド</summary>
        protected BaseCommand playCommand = null;
        /// <summary>OK▲コマンド▲フィールド</summary>
        protected BaseCommand okCommand;
        /// <summary>コンボボックス用 挿げ変え候補保持用</summary>
        protected ObservableCollection<ComboBoxItem> comboboxItemPunchInPhraseCollection = null;
        #endregion

        #region コンストラクタ =================================

        #endregion

        #region プロパティ =====================================
        /// <summary>プロパティプロパティ▲指定挿げ変え先フレーズ(コンボボックスのインデックス値)</summary>
        public int PunchInPhrase
        {
            get
            {
                return punchInPhrase;
            }
            set
            {
                punchInPhrase = value;
                OnPropertyChanged("PunchInPhrase");
            }
        }
        /// <summary>プロパティ▲フレーズ番号</summary>
        public int PunchInPhraseNo
        {
            // Looks up the cached item at the PunchInPhrase index and parses its ValueString. For
            // example, with ids [12, 15] and PunchInPhrase 1 this returns 15. The combo items have
            // to be built before this is read.
            get { return Convert.ToInt32(comboboxItemPunchInPhraseCollection[punchInPhrase].ValueString); }
        }
        /// <summary>プロパティ▲選択リスト用フレーズ番号リスト</summary>
        public List<int> PunchInPhraseIds
        {
            // Write-only: the ids feed only the combo items, so replacing them after those items
            // are built changes nothing.
            set { phraseIds = value; }
        }
        /// <summary>プロパティ▲入力支援▲項目設定</summary>
        public ObservableCollection<ComboBoxItem> ComboBoxItemPunchInPhrase
        {
            get
            {
                if (comboboxItemPunchInPhraseCollection == null)
                {
                    int index = 0;
                    ObservableCollection<ComboBoxItem> collection = new ObservableCollection<ComboBoxItem>();
                    foreach (int i in phraseIds)
                    {
                        // Each item gets its position in the list (0, 1, 2 and so on) as the first
                        // argument and the phrase number as text for both string arguments. For
                        // example, ids [12, 15] give (0, "12", "12") and (1, "15", "15").
                        collection.Add(new ComboBoxItem(index++, i.ToString(), i.ToString()));
                    }
                    comboboxItemPunchInPhraseCollection = collection;
                }
                return comboboxItemPunchInPhraseCollection;
            }
        }
        #endregion

        #region コマンドプロパティ =============================
        /// <summary>再生▲コマンドプロパティ</summary>
        public BaseCommand PlayCommand =>
           playCommand ??
           (playCommand = new BaseCommand(new SimpleAction(OnPlayPhrase), null));


        /// <summary>OK▲コマンドプロパティ</summary>
        public BaseCommand OKCommand =>
            okCommand ??
            (okCommand = new BaseCommand(new SimpleAction(OnOK), CanOK));

        #endregion
        #region メソッド =======================================
        /// <summary>
        /// [メソッド]
        /// 再生▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnPlayPhrase()
        {
			// Same index-to-number conversion as PunchInPhraseNo, so the play command receives the
			// phrase number, not the combo index.
			int phraseNo = Convert.ToInt32(comboboxItemPunchInPhraseCollection[punchInPhrase].ValueString);
			PlaySoundCommands.PhrasePlayByPunchInCommand.Execute(phraseNo);
        }

        /// <summary>
        /// [メソッド]
        /// OK▲コマンド実行可能かを判定する
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>実行可能状態：true 、実行不可状態：false</returns>
        protected virtual bool CanOK(object parameter)
        {
            return true;
        }
        /// <summary>
        /// [メソッド]
        /// OK▲コマンド実行メソッドです。
        /// </summary>
        protected virtual void OnOK()
        {
            // OK only reports success; the caller reads the choice through PunchInPhraseNo.
            DialogResult = true;
        }

        /// <summary>フレーズ番号保持用</summary>
        protected List<int> phraseIds = new List<int>();

	    #endregion
    }
}
