/*
 * Main window of a user-dictionary editor. It loads, searches, edits and saves a VSDicDataList
 * shown in dgvDic, and calls the VSTools speech API to look up and play readings. On Shown it
 * finds the voice data and starts the engine, closing the form on failure, then opens the CSV
 * passed to the constructor if there is one. Edits go from the right-hand input controls through
 * InputDataCheck into AddData or UpdData, which change _DicList and patch the grid rows that carry
 * the item number in column 0. _CurrentItemNo, _IsEditValuesChanged and _IgnoreEventFlag are
 * shared by nearly every handler and tie selection, mode and edit state together.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Reflection;

namespace VSDictionary
{
    public partial class VSDicMain : System.Windows.Forms.Form
    {
        /// <summary>
        /// Work buffer size passed to VST_OpenVoice: 1000 * 1000 = 1,000,000.
        /// </summary>
        const int _WorkBufferSize = 1000 * 1000;

        /// <summary>
        /// Set by the text, slider, part-of-speech and extension-flag change handlers, including
        /// changes the code makes itself, so ShowDefaultData and ShowCurrentData clear it after
        /// filling the controls; CheckChange and ModeChange read it to decide whether to ask before
        /// discarding form edits.
        /// </summary>
        bool _IsEditValuesChanged;
        /// <summary>
        /// Item number of the word loaded into the edit form, 0 when none is loaded;
        /// ShowCurrentData skips reloading a row with this number, and UpdData, dgvDic_Enter and
        /// the CurrentCellChanged rollback use it to find that word's grid row.
        /// </summary>
        int _CurrentItemNo;
        /// <summary>
        /// While true, the mode radio handlers, SelectionChanged and CurrentCellChanged return at
        /// once; it is raised around code that changes radios, selection or rows itself, so those
        /// changes do not re-enter ModeChange or reload the form.
        /// </summary>
        bool _IgnoreEventFlag;
        /// <summary>
        /// The dictionary being edited; the grid only mirrors a filtered view of it, with item
        /// numbers in column 0 linking rows back to entries.
        /// </summary>
        VSDicDataList _DicList;
        /// <summary>
        /// File last opened or saved as; empty after a new dictionary, which makes overwrite save
        /// and save-on-close fall back to a file dialog.
        /// </summary>
        string _DicPath;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VSDicMain(string iDefaultCsvPath)
        {
            // Controls and their handlers must exist before the assignments below, because
            // InitSettings checks rdoNewWord and that raises rdoNewWord_CheckedChanged.
            InitializeComponent();

            _VSTTS_IsInitialized = false;
            _VoiceDataPath = string.Empty;
            _IsEditValuesChanged = false;
            _CurrentItemNo = 0;
            _IgnoreEventFlag = false;
            _DefaultCsvPath = iDefaultCsvPath;
            // Must be created before InitSettings, whose CountCheck reads _DicList.Count.
            _DicList = new VSDicDataList();
            _DicPath = "";
            // Through the radio's CheckedChanged event this runs ModeChange(0), so the form starts
            // in new-word mode with a blank, enabled input area and the count label filled.
            InitSettings();
        }

        IntPtr _VS = IntPtr.Zero;
        IntPtr _UT = IntPtr.Zero;
        #endregion

        #region 品詞説明スタティック定義
        /// <summary>
        /// When non-empty, VSDicMain_Shown opens this file once the engine has started.
        /// </summary>
        string _DefaultCsvPath = string.Empty;
        /// <summary>
        /// Help texts that the Enter and CheckedChanged handlers of the matching part-of-speech
        /// radio buttons and extension check boxes put into lblParse and lblExtension.
        /// </summary>
        const string
            Description_Parse0 = "会社名、団体名 など",
            Description_Parse1 = "人名（姓）、地名 など",
            Description_Parse2 = "人名（下の名前）",
            Description_Parse3 = "固有名詞以外の単語",
            Description_Parse4 = "「する」（さ変動詞）をつけて動詞化する単語",
            Description_Parse5 = "部長、課長 など",
            Description_Rendaku =
                "この単語が前の単語とアクセント結合したときに濁音化するかどうか。\n" +
                "（例：会社【かいしゃ】、株式会社【かぶしきがいしゃ】）",
            Description_IgnorePrevJoin = "この単語が前の単語とアクセント結合しないかどうか。",
            Description_IgnoreNextJoin = "この単語が後の単語とアクセント結合しないかどうか。",
            Description_PrefKana = "この単語が漢字・英字語だった場合に、読みで表記されてもこの単語とマッチさせる。" +
                "「蟷螂」のように仮名表記されやすい単語でチェックする。",
            Description_ChouSon = "この単語に「町」「村」が結合した場合に、「～チョウ」「～ソン」と読む。通常は「～マチ」「～ムラ」";
        #endregion

        #region 設定ファイルからのデータ読み込み

        /// <summary>
        /// 設定ファイルからのデータ読み込み
        /// </summary>
        private void InitSettings()
        {
            //モードをデフォルト設定に
            rdoNewWord.Checked = true;
            // The bar stays hidden until sldAccent_ValueChanged positions it for a non-zero
            // accent.
            lblAccentBar.Visible = false;
            CountCheck();
        }
        #endregion

        #region VSTTSEngine初期化処理
        /// <summary>
        /// True only after InitVSTTSEngine succeeds; SpeakPron, StopSpeak and TermVSTTSEngine do
        /// nothing while it is false.
        /// </summary>
        bool _VSTTS_IsInitialized;
        /// <summary>
        /// Filled by VSAPI_IsInstalled in VSDicMain_Shown and passed to VST_OpenVoice, so the
        /// installation check has to run before the engine is opened.
        /// </summary>
        string _VoiceDataPath;

        /// <summary>
        /// アプリケーションのパスを返す
        /// </summary>
        /// <returns>アプリケーションのパス</returns>
        private string GetAppPath()
        {
            // The directory of the executing assembly is where InitVSTTSEngine looks for VST.dll.
            string exeFileName = Assembly.GetExecutingAssembly().Location;
            return Path.GetDirectoryName(exeFileName);
        }

        /// <summary>
        /// VSTTS音声合成エンジン呼び出し初期化
        /// </summary>
        /// <returns>成功したらtrue、失敗したらfalse</returns>
        private bool InitVSTTSEngine()
        {
            // マウスカーソルを砂時計にする
            this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;
            this.Refresh();

            // VST.DLL ファイルが無い場合はエラーを返す
            string path = System.IO.Path.Combine(this.GetAppPath(), "VST.dll");
            // A missing library returns false before any native call, and VSDicMain_Shown turns
            // that into an error message and Close.
            if (!System.IO.File.Exists(path))
            {
                this.Cursor = Cursors.Default;    // マウスカーソルを元に戻す
                return false;
            }

            // Any exception from these two calls makes the method return false with the cursor
            // restored.
            try
            {
                VSTools.VSAPI.VST_InitTTS("YOUR_VST_LICENSE_KEY");
                VSTools.VSAPI.VST_OpenUtility(ref _UT);
            }
            catch (Exception)
            {
                this.Cursor = Cursors.Default;    // マウスカーソルを元に戻す
                return false;
            }

            // Opens the voice with the 1,000,000 work buffer, the voice data path found at startup
            // and the option registry path from VSTools.VSReg; its return code alone decides
            // success.
            int ret = VSTools.VSAPI.VST_OpenVoice(_WorkBufferSize, _VoiceDataPath, string.Empty, VSTools.VSReg.GetOptionRegPath(), ref _VS);
            this.Cursor = Cursors.Default;    // マウスカーソルを元に戻す
            this.Enabled = true;

            // Any code other than VS_ErrorNone returns false and leaves _VSTTS_IsInitialized
            // false.
            if (ret == VSTools.VSAPI.VS_ErrorNone)
            {
                //UT(Speak)機能を初期化
                VSTools.VSAPI.VSTV_SetOption(_VS, VSTools.VSAPI.vstOPT.VSTV_OPTION_UT, 1);
                this._VSTTS_IsInitialized = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// VSTTS音声合成エンジン呼び出し終了処理
        /// </summary>
        private void TermVSTTSEngine()
        {
            // Skipped when initialization never succeeded, so a failed start never reaches
            // VST_CloseUtility or VST_TermTTS.
            if (_VSTTS_IsInitialized)
            {
                //辞書更新終了
                VSTools.VSAPI.VST_CloseUtility(ref _UT);

                /* VST終了処理 */
                VSTools.VSAPI.VST_TermTTS();
            }
        }

        /// <summary>
        /// 現在のテキストボックス中の読みの再生
        /// </summary>
        private void SpeakPron()
        {
            // The box is rewritten with the normalized reading before the spoken text is built
            // from it.
            txtPron.Text = VSDicData.NormalizePronString(txtPron.Text);
            // MakePronText merges the reading with the slider's accent position (0 meaning no
            // accent) into the string that is spoken.
            string pron = VSDicData.MakePronText(txtPron.Text, sldAccent.Value);
            if (_VSTTS_IsInitialized)
            {
                // Cuts off any utterance still playing, so rapid slider scrolls start each reading
                // fresh.
                VSTools.VSAPI.VSTU_AbortUtility(_UT);
                string text = string.Format("【；{0}】", pron);
                VSTools.VSAPI.VSTU_TextTalker(_UT, _VS, text, IntPtr.Zero, 0, 0);
                Thread.Sleep(128);
            }
        }

        /// <summary>
        /// 再生を強制停止する
        /// </summary>
        private void StopSpeak()
        {
            // Called from FormClosing so playback stops before the exit prompt; does nothing if
            // the engine never started.
            if (_VSTTS_IsInitialized)
            {
                VSTools.VSAPI.VSTU_AbortUtility(_UT);
            }
        }
        #endregion

        #region フォーム・コントロールイベント

        /// <summary>
        /// フォーム表示時の処理（ただし毎回はしない）
        /// </summary>
        private void VSDicMain_Shown(object sender, System.EventArgs e)
        {
            // Startup order matters: the installation check fills _VoiceDataPath, InitVSTTSEngine
            // uses it, and only after both succeed is the default CSV opened.
            this.Cursor = Cursors.WaitCursor;
            this.Refresh();

            // Closing here still runs FormClosing and FormClosed; TermVSTTSEngine does nothing
            // then because the engine flag is still false.
            if (! VSTools.VSReg.VSAPI_IsInstalled(ref _VoiceDataPath))
            {
                this.Cursor = Cursors.Default;
                ErrorMessage("音声データが見つかりません。アプリケーションを終了します。");
                this.Close();
                return;
            }

            if (InitVSTTSEngine() == false)
            {
                this.Cursor = Cursors.Default;
                ErrorMessage("音声の初期化に失敗しました。アプリケーションを終了します。");
                this.Close();
                return;
            }

            // An empty path skips loading and leaves the empty dictionary created in the
            // constructor.
            if (_DefaultCsvPath.Length > 0)
            {
                _miOpenDic(_DefaultCsvPath);
            }
        }

        #region メッセージ再定義

        /// <summary>
        /// Each helper parents the box to this form with the window title as caption; the
        /// one-argument QuestionMessage uses OKCancel, so callers test for DialogResult.Cancel.
        /// </summary>
        private DialogResult ErrorMessage(string msg, MessageBoxButtons btns) { return MessageBox.Show(this, msg, this.Text, btns, MessageBoxIcon.Error); }
        private DialogResult ErrorMessage(string msg) { return MessageBox.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error); }
        private DialogResult WarningMessage(string msg, MessageBoxButtons btns) { return MessageBox.Show(this, msg, this.Text, btns, MessageBoxIcon.Warning); }
        private DialogResult WarningMessage(string msg) { return MessageBox.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning); }
        private DialogResult InfoMessage(string msg, MessageBoxButtons btns) { return MessageBox.Show(this, msg, this.Text, btns, MessageBoxIcon.Information); }
        private DialogResult InfoMessage(string msg) { return MessageBox.Show(this, msg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information); }
        private DialogResult QuestionMessage(string msg, MessageBoxButtons btns) { return MessageBox.Show(this, msg, this.Text, btns, MessageBoxIcon.Question); }
        private DialogResult QuestionMessage(string msg) { return MessageBox.Show(this, msg, this.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question); }
        #endregion

        #region メインメニュー

        #region ファイルメニュー

        /// <summary>
        /// 新規辞書作成メニューの制御
        /// </summary>
        private void miNewDic_Click(object sender, System.EventArgs e)
        {
            //現在の辞書が変更ありの場合は保存確認
            if (_DicList.IsChanged)
                if (QuestionMessage("辞書の変更は未保存です。処理を続行しますか？") == DialogResult.Cancel)
                    return;

            //辞書作成
            _DicList.CreateNewDic();

            //検索条件をクリア
            txtSearch.Text = string.Empty;
            // With no path, the next overwrite save asks for a file name instead of writing over
            // the previous file.
            _DicPath = "";
            // -1 redraws the list without making any row current.
            RefreshDicList(-1);
        }

        /// <summary>
        /// 一覧の再表示
        /// </summary>
        /// <param name="sel_mode">-1:選択しない 0:先頭を選択 それ以外:最終行を選択</param>
        private void RefreshDicList(int sel_mode)
        {
            this.Cursor = Cursors.WaitCursor;
            string search = this.txtSearch.Text;

            string[] search_words = search.Split(new char[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries);

            // The grid is cleared and hidden while it is refilled and shown again near the end.
            dgvDic.Rows.Clear();
            dgvDic.Visible = false;
            if (_DicList.Count > 0)
            {
                //検索条件が無い場合
                if (search_words.Length == 0)
                {
                    for (int i = 0; i < _DicList.Count; i++)
                    {
                        dgvDic.Rows.Add(_DicList[i].ItemNo, _DicList[i].Word, _DicList[i].Pron);
                    }
                }
                //検索条件がある場合
                else
                {
                    // A word is listed when any term occurs in its notation plus accent-free
                    // reading; break stops at the first hit, so a word matching several terms
                    // appears once. Example: terms 会社 and しゃ both match 株式会社 with reading
                    // カブシキガイシャ, which still yields one row.
                    for (int i = 0; i < _DicList.Count; i++)
                    {
                        for (int j = 0; j < search_words.Length; j++)
                        {
                            string word = _DicList[i].Word + " " + _DicList[i].PronWithoutAccent;
                            word = VSDicData.ConvWide(word);        // 全角ひらがなに統一
                            if (word.Contains(VSDicData.ConvWide(search_words[j])))       // 全角ひらがなに統一
                            {
                                dgvDic.Rows.Add(_DicList[i].ItemNo, _DicList[i].Word, _DicList[i].Pron);
                                break;
                            }
                        }
                    }
                }

                //ソート保持
                if (SortOrder.None != dgvDic.SortOrder)
                {
                    // Rows.Clear leaves the grid's sorted column and direction in place, so
                    // sorting again in the same direction keeps the user's ordering across
                    // refreshes.
                    if (dgvDic.SortOrder == SortOrder.Ascending)
                    {
                        dgvDic.Sort(dgvDic.SortedColumn, ListSortDirection.Ascending);
                    }
                    else
                    {
                        dgvDic.Sort(dgvDic.SortedColumn, ListSortDirection.Descending);
                    }
                }

                // Row selection and re-enabling the inputs happen only when at least one row is
                // visible.
                if (dgvDic.RowCount > 0)
                {
                    switch (sel_mode)
                    {
                        case 0:
                            // 最上到達
                            dgvDic.CurrentCell = dgvDic.Rows[0].Cells[0];
                            break;
                        case -1:
                            // 何もしない
                            break;
                        default:
                            // 最下到達
                            dgvDic.CurrentCell = dgvDic.Rows[dgvDic.RowCount - 1].Cells[0];
                            break;
                    }
                    SetInputEnabled(true);
                }
                else if (rdoEditWord.Checked)
                {
                    // In edit mode, when the dictionary has words but none match the search, the
                    // form is cleared and disabled because there is no row to edit.
                    ShowDefaultData();
                    SetInputEnabled(false);
                }
            }

            //スクロールのりしろバーを消す。
            dgvDic.ScrollBars = ScrollBars.None;
            //スクロールのりしろバーを表示します。
            dgvDic.ScrollBars = ScrollBars.Both;
            // The scroll bars are reset while the grid is still hidden, then it is shown and
            // repainted.
            dgvDic.Visible = true;
            dgvDic.Refresh();

            // Runs last because it reads the refilled dgvDic.RowCount.
            CountCheck();
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// UIの有効性をチェック
        /// </summary>
        private void CountCheck()
        {
            int count_all = _DicList.Count;
            int count_view = this.dgvDic.RowCount;
            // Example: 120 words with 7 shown gives "120件中 7件を表示".
            lblCount.Text = string.Format("{0}件中 {1}件を表示", count_all, count_view);

            // 65533 is the word cap. At 65533 or more, edit mode is forced and new words and CSV
            // import are disabled; below it but with no visible rows, new-word mode is forced and
            // editing is disabled because there is nothing to edit.
            bool is_below_max_rows = (count_all < 65533);
            bool is_rows = (count_view > 0);

            // 単語数が上限に達したら新規単語作成ボタンのみ禁止します。
            if (!is_below_max_rows)
            {
                //単語リスト編集ボタンへ強制移動
                rdoEditWord.Checked = true;
            }
            // 1個も単語が無い場合、単語リストに編集ボタンのみ禁止します
            else if (!is_rows)
            {
                //新規単語作成ボタンへ強制移動
                rdoNewWord.Checked = true;
            }

            // 辞書の単語数が65533に達していたら単語を新規で作れない。
            miNewWord.Enabled = is_below_max_rows;
            rdoNewWord.Enabled = is_below_max_rows;

            // 辞書の単語数が0だったら単語を編集できない
            miEditWord.Enabled = is_rows;
            rdoEditWord.Enabled = is_rows;

            // 辞書の単語数が65533に達していたらCSVインポートできない。
            miImport.Enabled = is_below_max_rows;
        }

        /// <summary>
        /// 辞書を開く
        /// </summary>
        private void miOpenDic_Click(object sender, System.EventArgs e)
        {
            //現在の辞書が変更ありの場合は保存確認
            if (_DicList.IsChanged)
                if (QuestionMessage("辞書の変更は未保存です。処理を続行しますか？") == DialogResult.Cancel)
                    return;

            // Asking about unsaved changes comes first, so cancelling that prompt never shows the
            // dialog.
            dlgOpenFile.Title = "辞書を開く";
            dlgOpenFile.Filter = "辞書ファイル (*.csv)|*.csv";
            dlgOpenFile.FilterIndex = 1;
            dlgOpenFile.InitialDirectory = VSDicIniFile.DicDataPath();

            // Cancelling the dialog leaves the current dictionary untouched.
            if (dlgOpenFile.ShowDialog() == DialogResult.OK)
            {
                _miOpenDic(dlgOpenFile.FileName);
            }
        }

        /// <summary>
        /// 辞書ファイルを開く
        /// </summary>
        /// <param name="iPathDicFile">開く辞書ファイル</param>
        private void _miOpenDic(string iPathDicFile)
        {
            string tFile = iPathDicFile;
            string tFolder = System.IO.Path.GetDirectoryName(tFile);
            // Remembers the folder so later open, save, import and export dialogs start there.
            VSDicIniFile.SetDicDataPath(tFolder);

            //辞書の場所
            _DicPath = tFile;

            //検索条件をクリアして辞書を開く
            txtSearch.Text = string.Empty;

            // The form is disabled during loading so no handler runs against a half-filled list.
            this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;
            this.Refresh();

            int error_count = 0;
            // OpenDic returns the number of rows loaded and reports failed rows through
            // error_count; both are shown in the message at the end.
            int success_count = _DicList.OpenDic(tFile, ref error_count);

            this.Cursor = Cursors.Default;
            this.Enabled = true;

            //一覧を表示
            RefreshDicList(0);

            //単語が有効ならばデフォルト単語編集ボタンへ設定する。
            if (0 < _DicList.Count)
            {
                // Switching to edit mode runs ModeChange(1), which loads the first row that
                // RefreshDicList(0) made current.
                rdoEditWord.Checked = true;
            }

            //読み込み結果を表示する。
            string tMessage = string.Format("辞書の読み込みが完了しました。\n\n成功：{0}件\n失敗：{1}件", success_count, error_count);
            InfoMessage(tMessage);
        }

        /// <summary>
        /// 辞書を保存
        /// </summary>
        private void miSaveDic_Click(object sender, System.EventArgs e)
        {
            dlgSaveFile.Title = "辞書を保存";
            dlgSaveFile.Filter = "辞書ファイル (*.csv)|*.csv";
            dlgSaveFile.FilterIndex = 1;
            dlgSaveFile.InitialDirectory = VSDicIniFile.DicDataPath();
            // Offers the name the dictionary was last saved under as the default.
            dlgSaveFile.FileName = _DicList.DicFile;

            //名前を付けて保存して、キャンセルだったら抜ける。
            if (dlgSaveFile.ShowDialog() == DialogResult.OK)
            {
                // SaveDic reads its target from dlgSaveFile.FileName, so the dialog result must
                // already be in place; _DicPath then records the chosen file for later overwrite
                // saves.
                SaveDic();
                _DicPath = dlgSaveFile.FileName;
            }
        }

        /// <summary>
        /// Overwrite save: with a known _DicPath it saves straight to that file, otherwise it
        /// behaves like save-as.
        /// </summary>
        private void miUwagakiSaveDic_Click(object sender, EventArgs e)
        {
            // Copied into the dialog because SaveDic takes its target from dlgSaveFile.FileName,
            // even when no dialog is shown.
            dlgSaveFile.FileName = _DicPath;
            if (dlgSaveFile.FileName != "")
            {
                SaveDic();
            }
            else {
                dlgSaveFile.Title = "辞書を保存";
                dlgSaveFile.Filter = "辞書ファイル (*.csv)|*.csv";
                dlgSaveFile.FilterIndex = 1;
                dlgSaveFile.InitialDirectory = VSDicIniFile.DicDataPath();
                dlgSaveFile.FileName = _DicList.DicFile;

                //名前を付けて保存して、キャンセルだったら抜ける。
                if (dlgSaveFile.ShowDialog() == DialogResult.OK)
                {
                    SaveDic();
                    _DicPath = dlgSaveFile.FileName;
                }
            }
        }

        /// <summary>
        /// 辞書の保存
        /// </summary>
        /// <returns>
        /// 成功:true
        /// 失敗:false</returns>
        public bool SaveDic()
        {
            // Precondition: dlgSaveFile.FileName holds the target CSV path; every caller in this
            // class sets it before calling.
            string tFile = dlgSaveFile.FileName;
            string tFolder = System.IO.Path.GetDirectoryName(tFile);
            VSDicIniFile.SetDicDataPath(tFolder);

            this.Cursor = Cursors.WaitCursor;
            this.Enabled = false;
            this.Refresh();

            // The extended CSV is written first, then VSD_ConvertUserDic builds a .dic file beside
            // it from that CSV, so user.csv produces user.dic.
            if (_DicList.ExportCsv(tFile, VSDicDataList.eCsvMode.ExtendCsvMode))
            {
                int ret = VSTools.VSAPI.VSD_ConvertUserDic(System.IO.Path.ChangeExtension(tFile, ".dic"), tFile);
                this.Cursor = Cursors.Default;
                this.Enabled = true;
                // IsChanged is cleared and DicFile recorded only when both the CSV write and the
                // conversion succeed.
                if (ret == VSTools.VSAPI.VS_ErrorNone)
                {
                    _DicList.IsChanged = false;
                    _DicList.DicFile = tFile;
                    InfoMessage("辞書の保存が完了しました。");
                }
                else
                {
                    ErrorMessage("辞書の保存に失敗しました。");
                    return false;
                }
            }
            else
            {
                this.Cursor = Cursors.Default;
                this.Enabled = true;
                ErrorMessage("辞書の保存に失敗しました。");
                return false;
            }

            return true;
        }
        /// <summary>
        /// Imports a CSV into the current dictionary and reports how many rows loaded and failed.
        /// </summary>
        private void miImportCSV_Click(object sender, System.EventArgs e)
        {
            // CheckChange guards unsaved edits in the input form, not unsaved dictionary changes.
            if (!CheckChange()) return;

            dlgOpenFile.Title = "CSVインポート";
            dlgOpenFile.Filter = "CSVファイル (*.csv)|*.csv";
            dlgOpenFile.FilterIndex = 1;
            dlgOpenFile.InitialDirectory = VSDicIniFile.DicDataPath();

            if (dlgOpenFile.ShowDialog() == DialogResult.OK)
            {
                string tFile = dlgOpenFile.FileName;
                string tFolder = System.IO.Path.GetDirectoryName(tFile);
                VSDicIniFile.SetDicDataPath(tFolder);

                //検索条件をクリアしてインポート
                txtSearch.Text = string.Empty;

                this.Cursor = Cursors.WaitCursor;
                this.Enabled = false;
                this.Refresh();

                int error_count = 0;
                // ImportCsv returns the number of rows taken and reports failures through
                // error_count; RefreshDicList(1) then makes the last row current.
                int success_count = _DicList.ImportCsv(tFile, ref error_count);

                //一覧を表示
                RefreshDicList(1);

                //読み込み結果を表示する。
                string tMessage = string.Format("CSVインポートが完了しました。\n\n成功：{0}件\n失敗：{1}件", success_count, error_count);

                this.Cursor = Cursors.Default;
                this.Enabled = true;
                InfoMessage(tMessage);
            }
        }
        /// <summary>
        /// Export writes a CSV without touching IsChanged, DicFile or _DicPath, so it does not
        /// count as saving the dictionary.
        /// </summary>
        private void miExportCSV_Click(object sender, System.EventArgs e)
        {
            dlgSaveFile.Title = "CSVエクスポート";
            dlgSaveFile.Filter = "CSVファイル (*.csv)|*.csv|Ver.1.05以前のCSVファイル (*.csv)|*.csv";
            dlgSaveFile.FilterIndex = 1;
            dlgSaveFile.InitialDirectory = VSDicIniFile.DicDataPath();

            //名前を付けて保存して、キャンセルだったら抜ける。
            if (dlgSaveFile.ShowDialog() == DialogResult.OK)
            {
                string tFile = dlgSaveFile.FileName;
                string tFolder = System.IO.Path.GetDirectoryName(tFile);
                VSDicIniFile.SetDicDataPath(tFolder);

                bool tIsSuccess = false;
                this.Cursor = Cursors.WaitCursor;
                this.Enabled = false;
                this.Refresh();
                // Both filters match *.csv, so only the chosen filter index picks the format: 1
                // gives the extended CSV that SaveDic also writes, 2 gives NormalCsvMode.
                if (dlgSaveFile.FilterIndex == 1)
                {
                    tIsSuccess = _DicList.ExportCsv(tFile, VSDicDataList.eCsvMode.ExtendCsvMode);
                }
                else
                {
                    tIsSuccess = _DicList.ExportCsv(tFile, VSDicDataList.eCsvMode.NormalCsvMode);
                }
                this.Cursor = Cursors.Default;
                this.Enabled = true;

                if (tIsSuccess)
                {
                    InfoMessage("CSVエクスポートが完了しました。");
                }
                else
                {
                    ErrorMessage("CSVエクスポートに失敗しました。");
                }
            }
        }

        /// <summary>
        /// Close goes through VSDicMain_FormClosing, which can still cancel the exit.
        /// </summary>
        private void miQuit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region 単語メニュー

        /// <summary>
        /// 新規作成をチェック
        /// </summary>
        private void miNewWord_Click(object sender, System.EventArgs e)
        {
            // Setting Checked raises rdoNewWord_CheckedChanged, which performs the actual mode
            // change.
            if (!rdoNewWord.Checked)
                rdoNewWord.Checked = true;
        }

        /// <summary>
        /// 編集をチェック
        /// </summary>
        private void miEditWord_Click(object sender, System.EventArgs e)
        {
            if (!rdoEditWord.Checked)
                rdoEditWord.Checked = true;
        }

        /// <summary>
        /// 入力データの整合性チェック
        /// </summary>
        /// <returns></returns>
        bool InputDataCheck()
        {
            // The reading is normalized before the emptiness check, and the normalized text is
            // what AddData and UpdData store.
            txtPron.Text = VSDicData.NormalizePronString(txtPron.Text);
            //表記or読みが無記入の場合
            if (this.txtWord.Text.Trim().Length == 0)
            {
                WarningMessage("表記を入力してください。");
                this.txtWord.Focus();
                return false;
            }

            if (this.txtPron.Text.Trim().Length == 0)
            {
                WarningMessage("読みを入力してください。");
                this.txtPron.Focus();
                return false;
            }

            //表記が重複していたらエラー
            if (rdoNewWord.Checked && _DicList.IsExistsWord(this.txtWord.Text.Trim()))
            {
                // The duplicate check runs only in new-word mode; in edit mode txtWord is
                // disabled, so the notation cannot change.
                WarningMessage("同一表記の単語が登録されています。");
                this.txtWord.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the checked radio to the stored part-of-speech string; with none checked it falls
        /// back to the rdoParse0 value, matching ShowCurrentData's default for unknown strings.
        /// </summary>
        string GetCurrentParse()
        {
            if (rdoParse0.Checked) return "固有名詞";
            if (rdoParse1.Checked) return "固有名詞姓地";
            if (rdoParse2.Checked) return "固有名詞名";
            if (rdoParse3.Checked) return "普通名詞";
            if (rdoParse4.Checked) return "さ変名詞";
            if (rdoParse5.Checked) return "呼称名詞";
            return "固有名詞";
        }

        /// <summary>
        /// 現在の入力欄を元に、辞書に単語を追加する。
        /// </summary>
        private void AddData()
        {
            //入力チェック
            if (InputDataCheck() == false) return;

            // The accent position is not stored on its own: SetPronText merges the slider value
            // into the reading.
            VSDicData data = new VSDicData();

            //自動採番
            data.Word = this.txtWord.Text.Trim();
            data.SetPronText(this.txtPron.Text, sldAccent.Value);
            data.Parse = GetCurrentParse();
            data.Rendaku = this.chkRendaku.Checked;
            data.IgnorePrevJoin = this.chkIgnorePrevJoin.Checked;
            data.IgnoreNextJoin = this.chkIgnoreNextJoin.Checked;
            data.PrefKana = this.chkPrefKana.Checked;
            data.ChouSon = this.chkChouSon.Checked;
            data.TekiyoModeIsSuper = this.cbSuper.Checked;
            // Both dates are set on creation; UpdData later refreshes only UpdateDate.
            data.CreateDate = DateTime.Now;
            data.UpdateDate = DateTime.Now;

            // data is passed by ref, and the grid row below uses data.ItemNo as it stands after
            // this call.
            _DicList.AddItem(ref data);

            this._IsEditValuesChanged = false;
            // The new row is appended at the end of the grid without checking it against the
            // current search text.
            this.dgvDic.Rows.Add(data.ItemNo, data.Word, data.Pron);

            //グリッドの選択を解除
            foreach (DataGridViewRow r in dgvDic.SelectedRows)
                r.Selected = false;

            //最終行を選択
            dgvDic.Rows[dgvDic.RowCount - 1].Selected = true;
            // Making the last row current in new-word mode does not load it, because
            // dgvDic_CurrentCellChanged acts only in edit mode.
            dgvDic.CurrentCell = dgvDic.Rows[dgvDic.RowCount - 1].Cells[0];

            // Once the count reaches 65533 this forces edit mode and disables new words.
            CountCheck();

            InfoMessage("辞書にデータを追加しました。");

            // The form is reset after the message, ready for the next word in the notation box.
            ShowDefaultData();
            this.txtWord.Focus();
        }

        private void miAdd_Click(object sender, System.EventArgs e)
        {
            AddData();
        }

        /// <summary>
        /// 現在の入力欄を元に、辞書の該当単語を更新する。
        /// </summary>
        private void UpdData()
        {
            //入力チェック
            if (InputDataCheck() == false) return;

            //選択している項番のIndexを取得
            int index = _DicList.GetIndex(_CurrentItemNo);

            // The notation is not written back: txtWord is disabled in edit mode, so only reading,
            // accent, part of speech and flags change.
            _DicList[index].SetPronText(this.txtPron.Text, sldAccent.Value);
            _DicList[index].Parse = GetCurrentParse();
            _DicList[index].Rendaku = this.chkRendaku.Checked;
            _DicList[index].IgnorePrevJoin = this.chkIgnorePrevJoin.Checked;
            _DicList[index].IgnoreNextJoin = this.chkIgnoreNextJoin.Checked;
            _DicList[index].PrefKana = this.chkPrefKana.Checked;
            _DicList[index].ChouSon = this.chkChouSon.Checked;
            _DicList[index].TekiyoModeIsSuper = this.cbSuper.Checked;

            _DicList[index].UpdateDate = DateTime.Now;
            // Marks the dictionary dirty so opening, creating or closing asks about saving.
            _DicList.IsChanged = true;
            _IsEditValuesChanged = false;

            int tItemNo;
            // Only the reading column (2) is refreshed, on the row whose column 0 matches
            // _CurrentItemNo; if the search has filtered that word out, no row matches and the
            // grid is left as it is.
            foreach (DataGridViewRow row in dgvDic.Rows)
            {
                tItemNo = 0;
                if ((int.TryParse(row.Cells[0].Value.ToString(), out tItemNo)) &&
                    (_CurrentItemNo == tItemNo))
                {
                    row.Cells[2].Value = _DicList[index].Pron;

                    //カレントを元にもどす
                    dgvDic.CurrentCell = row.Cells[0];

                    break;
                }
            }

            InfoMessage("辞書データを更新しました。");

            dgvDic.Focus();
        }

        private void miUpdate_Click(object sender, System.EventArgs e)
        {
            UpdData();
        }

        /// <summary>
        /// 該当単語を削除する
        /// </summary>
        private void DelData()
        {
            //削除対象が選択されているか確認する。
            if (this.dgvDic.SelectedRows.Count > 0)
            {
                //削除確認を促す・・・
                if (this.QuestionMessage("選択されている単語を削除してもよろしいですか？") == DialogResult.Cancel)
                    return;

                //削除実行

                this.Cursor = Cursors.WaitCursor;
                // The form is disabled only when several rows are deleted at once.
                if (dgvDic.SelectedRows.Count > 1)
                {
                    this.Enabled = false;
                }
                this.Refresh();

                // Suppresses selection, current-cell and mode handlers while rows are removed, so
                // removing rows neither reloads the edit form nor asks about edits for each row.
                this._IgnoreEventFlag = true;
                this._IsEditValuesChanged = false;
                //選択されている行のデータを、辞書から削除する。
                int tItemNo;
                foreach (DataGridViewRow row in this.dgvDic.SelectedRows)
                {
                    // Column 0 holds the item number; each entry is removed from _DicList and then
                    // its grid row.
                    tItemNo = (int)row.Cells[0].Value;
                    _DicList.Delete(tItemNo);
                    dgvDic.Rows.Remove(row);
                }
                //ここまで来たら、Deleteは終了とする。
                this._IgnoreEventFlag = false;

                //OKの場合の処理ここまで
                if (rdoEditWord.Checked)
                {
                    // After deletion in edit mode, the row that is now current, if any, is loaded
                    // into the form.
                    ShowCurrentData();
                }
                // Both delete controls stay off until SelectionChanged or ModeChange(1) turns them
                // on again.
                miDelete.Enabled = false;
                btnDelete.Enabled = false;

                this.Cursor = Cursors.Default;
                this.Enabled = true;

                // May switch to new-word mode if no rows remain visible.
                CountCheck();
            }
        }

        private void miDelete_Click(object sender, System.EventArgs e)
        {
            DelData();
        }
        #endregion

        #region ヘルプメニュー

        /// <summary>
        /// バージョン情報の参照
        /// </summary>
        private void miVersion_Click(object sender, System.EventArgs e)
        {
            // Shown modally; the main form waits until it closes.
            AboutBox frmAboutBox = new AboutBox();
            frmAboutBox.ShowDialog();
        }

        #endregion

        #endregion

        #region 単語検索
        /// <summary>
        /// 検索開始
        /// </summary>
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            // Re-filters with the current search text and makes the first match current.
            RefreshDicList(0);
        }

        #endregion

        #region モードチェンジ

        /// <summary>
        /// モードが新規単語作成に変更された場合
        /// </summary>
        private void rdoNewWord_CheckedChanged(object sender, System.EventArgs e)
        {
            // Ignored while ModeChange reverts the radio buttons, so the revert does not start
            // another mode change.
            if (_IgnoreEventFlag)
                return;

            if (this.rdoNewWord.Checked)
                ModeChange(0);
        }

        /// <summary>
        /// モードが単語リスト編集に変更された場合
        /// </summary>
        private void rdoEditWord_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_IgnoreEventFlag)
                return;

            if (this.rdoEditWord.Checked)
                ModeChange(1);
        }

        /// <summary>
        /// モード切り替え
        /// </summary>
        /// <param name="mode">0:新規 1:編集</param>
        private void ModeChange(int mode)
        {
            // 変更されていたらチェックをして、中断されたら強制的に前のモードに戻す
            if (_IsEditValuesChanged && CheckChange() == false)
            {
                // Re-checking the previous radio raises its CheckedChanged; the flag stops that
                // from re-entering ModeChange, and the previous mode stays in effect.
                _IgnoreEventFlag = true;
                if (mode == 0)
                    rdoEditWord.Checked = true;
                else
                    rdoNewWord.Checked = true;
                _IgnoreEventFlag = false;
                return;
            }

            // New-word mode: selection is cleared, only Add is enabled, the notation box is
            // unlocked and the form is blanked.
            if (mode == 0)
            {
                //選択している単語をクリア
                foreach (DataGridViewRow r in this.dgvDic.SelectedRows)
                    r.Selected = false;

                this.miNewWord.Checked = true;
                this.miEditWord.Checked = false;

                this.miAdd.Enabled = true;       //追加ボタンのみを有効
                this.miUpdate.Enabled = false;    //更新ボタンを無効
                this.miDelete.Enabled = false;    //削除ボタンを無効
                this.btnDelete.Enabled = false;
                this.grpEdit.Text = "単語情報－新規";    //タイトルを設定
                this.btnExecute.Text = "←追加\n(&A)";
                this.txtWord.Enabled = true;
                ShowDefaultData();
                SetInputEnabled(true);
            }
            else
            {
                //選択している単語をクリア
                foreach (DataGridViewRow r in this.dgvDic.SelectedRows)
                    r.Selected = false;

                // Edit mode needs a current row; without one the form is cleared and disabled.
                if (dgvDic.CurrentRow != null)
                {
                    dgvDic.CurrentRow.Selected = true;
                    this.miNewWord.Checked = false;
                    this.miEditWord.Checked = true;

                    this.miAdd.Enabled = false;    //追加ボタンを無効
                    this.miUpdate.Enabled = true;  //更新ボタンを有効
                    this.miDelete.Enabled = true;  //削除ボタンを有効
                    this.btnDelete.Enabled = true;
                    this.grpEdit.Text = "単語情報－編集";    //タイトルを設定
                    this.btnExecute.Text = "←更新\n(&U)";
                    this.txtWord.Enabled = false;    //単語編集の場合は文字を固定
                    ShowCurrentData();
                    SetInputEnabled(true);
                }
                else
                {
                    ShowDefaultData();
                    SetInputEnabled(false);
                }
            }
        }
        /// <summary>
        /// 表示項目をリセット
        /// </summary>
        private void ShowDefaultData()
        {
            this.txtWord.Text = string.Empty;
            this.txtPron.Text = string.Empty;

            // Resizes the slider for the now-empty reading before the accent is reset.
            CalcAccentBarWidth();
            this.sldAccent.Value = 0;
            this.lblAccentBar.Visible = false;
            this.rdoParse0.Checked = true;
            this.chkRendaku.Checked = false;
            this.chkIgnorePrevJoin.Checked = false;
            this.chkIgnoreNextJoin.Checked = false;
            this.chkPrefKana.Checked = false;
            this.chkChouSon.Checked = false;
            this.cbSuper.Checked = false;
            // Setting the controls above runs their change handlers, which mark edits pending;
            // clearing the flag afterwards keeps a blank form from counting as edited.
            this._IsEditValuesChanged = false;

            // 0 means no word loaded, so the next ShowCurrentData reloads even the same row.
            this._CurrentItemNo = 0;
        }

        /// <summary>
        /// 入力欄の有効無効の切り替え
        /// </summary>
        /// <param name="val">
        /// 有効:true
        /// 無効:false</param>
        private void SetInputEnabled(bool val)
        {
            // miUpdate follows the value only in edit mode; in new-word mode it keeps the state
            // ModeChange gave it.
            grpEdit.Enabled = val;
            btnExecute.Enabled = val;
            if (rdoEditWord.Checked)
                miUpdate.Enabled = val;
        }

        /// <summary>
        /// 現在選択されている項目を表示
        /// </summary>
        private void ShowCurrentData()
        {
            // Returns without change when there is no current row, the item number cannot be
            // parsed or the number is not in the dictionary.
            if (this.dgvDic.CurrentRow == null) return;

            int item_no = 0;
            if (!int.TryParse(this.dgvDic.CurrentRow.Cells[0].Value.ToString(), out item_no)) return;

            // Skips the reload when this word is already shown, so edits in progress on it are not
            // overwritten.
            if (item_no == _CurrentItemNo) return;

            //辞書を探して表示する
            int index = _DicList.GetIndex(item_no);

            if (index < 0) return;

            this.txtWord.Text = _DicList[index].Word;
            // The reading is shown without accent marks; the accent goes to the slider instead.
            this.txtPron.Text = _DicList[index].PronWithoutAccent;

            // CalcAccentBarWidth sets the slider's Maximum from the reading before the stored
            // position is assigned, because TrackBar.Value rejects values above Maximum.
            CalcAccentBarWidth();
            this.sldAccent.Value = _DicList[index].PronAccentPos;

            this.lblAccentBar.Visible = (this.sldAccent.Value != 0);

            string tParse = _DicList[index].Parse;
            switch (tParse)
            {
                case "固有名詞": this.rdoParse0.Checked = true; break;
                case "固有名詞姓地": this.rdoParse1.Checked = true; break;
                case "固有名詞名": this.rdoParse2.Checked = true; break;
                case "普通名詞": this.rdoParse3.Checked = true; break;
                case "さ変名詞": this.rdoParse4.Checked = true; break;
                case "呼称名詞": this.rdoParse5.Checked = true; break;
                default: this.rdoParse0.Checked = true; break;
            }

            this.chkRendaku.Checked = _DicList[index].Rendaku;
            this.chkIgnorePrevJoin.Checked = _DicList[index].IgnorePrevJoin;
            this.chkIgnoreNextJoin.Checked = _DicList[index].IgnoreNextJoin;
            this.chkPrefKana.Checked = _DicList[index].PrefKana;
            this.chkChouSon.Checked = _DicList[index].ChouSon;
            this.cbSuper.Checked = _DicList[index].TekiyoModeIsSuper;

            // Filling the controls marked edits pending through their handlers; clearing the flag
            // here means a freshly loaded word counts as unchanged.
            this._IsEditValuesChanged = false;

            this._CurrentItemNo = item_no;
        }

        /// <summary>
        /// 編集中のデータが有るか確認
        /// </summary>
        /// <returns>
        /// 続行:true
        /// 中止:false</returns>
        private bool CheckChange()
        {
            // If the user continues, the flag is cleared, so pending edits are discarded and later
            // checks do not ask again.
            if (_IsEditValuesChanged)
                if (QuestionMessage("編集中のデータは保存されていません。処理を続けますか？") == DialogResult.Cancel)
                    return false;

            _IsEditValuesChanged = false;

            return true;
        }

        /// <summary>
        /// モード開始ボタンの処理
        /// </summary>
        private void btnExecute_Click(object sender, System.EventArgs e)
        {
            //「新規単語作成」モードかそうでないか
            if (rdoNewWord.Checked)
                AddData();
            else
                UpdData();
        }
        #endregion

        #region 編集領域
        /// <summary>
        /// 削除開始
        /// </summary>
        private void btnDelete_Click(object sender, System.EventArgs e)
        {
            DelData();
        }

        /// <summary>
        /// アプリケーション終了
        /// </summary>
        private void btnQuit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// 終了時に未保存データがあるかどうかを確認する
        /// </summary>
        private void VSDicMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 再生を停止させる
            StopSpeak();

            if (_DicList.IsChanged)
            {
                // Yes saves to _DicPath or through a dialog and cancels the exit if saving fails
                // or the dialog is cancelled; No closes without saving; Cancel keeps the form
                // open.
                DialogResult r = QuestionMessage("辞書は変更されています。保存しますか？", MessageBoxButtons.YesNoCancel);
                //終了する
                if (r == DialogResult.Yes)
                {
                    dlgSaveFile.FileName = _DicPath;
                    //名前を付けて保存して、キャンセルだったら抜ける。
                    if (dlgSaveFile.FileName != "")
                    {
                        if (!this.SaveDic())
                        {
                            e.Cancel = true;
                            return;
                        }
                    } else
                    {
                        // 以下は上書きではなく初回「保存」と同じ。
                        dlgSaveFile.Title = "辞書を保存";
                        dlgSaveFile.Filter = "辞書ファイル (*.csv)|*.csv";
                        dlgSaveFile.FilterIndex = 1;
                        dlgSaveFile.InitialDirectory = VSDicIniFile.DicDataPath();
                        dlgSaveFile.FileName = _DicList.DicFile;

                        if (dlgSaveFile.ShowDialog() == DialogResult.OK)
                        {
                            if (!this.SaveDic())
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                        else
                        {
                            e.Cancel = true;
                            return;
                        }
                    }

                }
                //キャンセル
                else if (r == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
            }
        }

        void VSDicMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            // VST.DLL のUnLoadは、画面の終了後に行わないと
            // vst.dllの終了処理タイミング違いで、本体での
            // アプリケーションのハングアップが発生する模様。

            TermVSTTSEngine();
        }

        /// <summary>
        /// 品詞①
        /// </summary>
        private void rdoParse0_Enter(object sender, System.EventArgs e)
        {
            // Each part-of-speech radio shows its help text on focus and makes Enter press
            // btnExecute, adding or updating the word; Leave sets AcceptButton back to null.
            lblParse.Text = Description_Parse0;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }
        /// <summary>
        /// Any change of part of speech marks the form edited, including changes made by
        /// ShowCurrentData and ShowDefaultData.
        /// </summary>
        private void rdoParse0_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rdoParse0.Checked)
                lblParse.Text = Description_Parse0;
            else
                lblParse.Text = string.Empty;

            _IsEditValuesChanged = true;
        }
        private void rdoParse0_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// 品詞②
        /// </summary>
        private void rdoParse1_Enter(object sender, System.EventArgs e)
        {
            lblParse.Text = Description_Parse1;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }
        private void rdoParse1_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rdoParse1.Checked)
                lblParse.Text = Description_Parse1;
            else
                lblParse.Text = string.Empty;

            _IsEditValuesChanged = true;
        }
        private void rdoParse1_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// 品詞③
        /// </summary>
        private void rdoParse2_Enter(object sender, System.EventArgs e)
        {
            lblParse.Text = Description_Parse2;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }
        private void rdoParse2_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rdoParse2.Checked)
                lblParse.Text = Description_Parse2;
            else
                lblParse.Text = string.Empty;

            _IsEditValuesChanged = true;
        }
        private void rdoParse2_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// 品詞④
        /// </summary>
        private void rdoParse3_Enter(object sender, System.EventArgs e)
        {
            lblParse.Text = Description_Parse3;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }
        private void rdoParse3_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rdoParse3.Checked)
                lblParse.Text = Description_Parse3;
            else
                lblParse.Text = string.Empty;

            _IsEditValuesChanged = true;
        }
        private void rdoParse3_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// 品詞⑤
        /// </summary>
        private void rdoParse4_Enter(object sender, System.EventArgs e)
        {
            lblParse.Text = Description_Parse4;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }
        private void rdoParse4_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rdoParse4.Checked)
                lblParse.Text = Description_Parse4;
            else
                lblParse.Text = string.Empty;

            _IsEditValuesChanged = true;
        }
        private void rdoParse4_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// 品詞⑥
        /// </summary>
        private void rdoParse5_Enter(object sender, System.EventArgs e)
        {
            lblParse.Text = Description_Parse5;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }
        private void rdoParse5_CheckedChanged(object sender, System.EventArgs e)
        {
            if (this.rdoParse5.Checked)
                lblParse.Text = Description_Parse5;
            else
                lblParse.Text = string.Empty;

            _IsEditValuesChanged = true;
        }
        private void rdoParse5_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// 連濁する
        /// </summary>
        private void chkRendaku_Enter(object sender, System.EventArgs e)
        {
            // The extension check boxes share lblExtension, so each one writes its own help text
            // on focus and clears it on leaving.
            lblExtension.Text = Description_Rendaku;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }

        private void chkRendaku_Leave(object sender, System.EventArgs e)
        {
            lblExtension.Text = string.Empty;

            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// Like the other flag boxes, a change counts as an unsaved form edit.
        /// </summary>
        private void chkRendaku_CheckedChanged(object sender, System.EventArgs e)
        {
            _IsEditValuesChanged = true;
        }

        /// <summary>
        /// 前の単語と結合しない
        /// </summary>
        private void chkIgnorePrevJoin_Enter(object sender, System.EventArgs e)
        {
            lblExtension.Text = Description_IgnorePrevJoin;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }

        private void chkIgnorePrevJoin_Leave(object sender, System.EventArgs e)
        {
            lblExtension.Text = string.Empty;

            // ==mainボタンを戻す
            AcceptButton = null;
        }

        private void chkIgnorePrevJoin_CheckedChanged(object sender, System.EventArgs e)
        {
            _IsEditValuesChanged = true;
        }

        /// <summary>
        /// 次の単語と結合しない
        /// </summary>
        private void chkIgnoreNextJoin_Enter(object sender, System.EventArgs e)
        {
            lblExtension.Text = Description_IgnoreNextJoin;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }

        private void chkIgnoreNextJoin_Leave(object sender, System.EventArgs e)
        {
            lblExtension.Text = string.Empty;

            // ==mainボタンを戻す
            AcceptButton = null;
        }

        private void chkIgnoreNextJoin_CheckedChanged(object sender, System.EventArgs e)
        {
            _IsEditValuesChanged = true;
        }

        /// <summary>
        /// 表記が漢字・英字語だった場合に、読みで表記されてもこの単語とマッチさせる。
        /// </summary>
        private void chkPrefKana_Enter(object sender, System.EventArgs e)
        {
            lblExtension.Text = Description_PrefKana;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }

        private void chkPrefKana_Leave(object sender, System.EventArgs e)
        {
            lblExtension.Text = string.Empty;

            // ==mainボタンを戻す
            AcceptButton = null;
        }

        private void chkPrefKana_CheckedChanged(object sender, System.EventArgs e)
        {
            _IsEditValuesChanged = true;
        }

        /// <summary>
        /// 町村をチョウ、ソンと読む
        /// </summary>
        private void chkChouSon_Enter(object sender, System.EventArgs e)
        {
            lblExtension.Text = Description_ChouSon;

            //== mainボタンを[実行]にする！
            AcceptButton = btnExecute;
        }

        private void chkChouSon_Leave(object sender, System.EventArgs e)
        {
            lblExtension.Text = string.Empty;

            // ==mainボタンを戻す
            AcceptButton = null;
        }

        private void chkChouSon_CheckedChanged(object sender, System.EventArgs e)
        {
            _IsEditValuesChanged = true;
        }
        #endregion

        #region 単語リスト
        /// <summary>
        /// ダブルクリック対応
        /// </summary>
        private void dgvDic_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is the column header row, which is ignored.
            if (e.RowIndex < 0)
                return;

            // Asking here first clears the flag when the user continues, so the mode switch below
            // does not ask again.
            if (!CheckChange())
                return;

            if (this.dgvDic.RowCount <= 0)
                return;

            // If edit mode is already on, Checked does not change and no event is raised; the row
            // is then loaded through CurrentCellChanged.
            rdoEditWord.Checked = true;
        }

        /// <summary>
        /// 選択変更時の処理
        /// </summary>
        private void dgvDic_SelectionChanged(object sender, System.EventArgs e)
        {
            // Ignored during bulk deletion, which sets the delete controls itself afterwards.
            if (_IgnoreEventFlag) return;

            if (this.dgvDic.SelectedRows.Count > 0)
            {
                //削除可能で
                miDelete.Enabled = true;
                btnDelete.Enabled = true;
            }
            else
            {
                //削除禁止
                miDelete.Enabled = false;
                btnDelete.Enabled = false;
            }
        }

        /// <summary>
        /// カレントセルの変更時の処理
        /// </summary>
        private void dgvDic_CurrentCellChanged(object sender, EventArgs e)
        {
            if (_IgnoreEventFlag)
                return;

            // Only edit mode loads rows on navigation; in new-word mode moving through the list
            // leaves the form alone.
            if (rdoEditWord.Checked)
            {
                if (dgvDic.CurrentRow == null) return;
                int selected_item_no;
                int.TryParse(dgvDic.CurrentRow.Cells[0].Value.ToString(), out selected_item_no);

                // Skips the reload when the same word is already shown, as happens when
                // dgvDic_Enter makes that row current again.
                if (selected_item_no == _CurrentItemNo) return;

                if (CheckChange())
                    ShowCurrentData();
                else
                {
                    // If the user keeps the edits, selection moves back to the row of
                    // _CurrentItemNo under the flag and focus goes to the reading box; the current
                    // cell itself is not moved back.
                    int tItemNo;
                    _IgnoreEventFlag = true;
                    foreach (DataGridViewRow row in dgvDic.Rows)
                    {
                        tItemNo = 0;
                        int.TryParse(row.Cells[0].Value.ToString(), out tItemNo);
                        row.Selected = (tItemNo == _CurrentItemNo);
                    }
                    _IgnoreEventFlag = false;
                    txtPron.Focus();
                }
            }
        }

        /// <summary>
        /// 単語リスト上でキーを押されたことを検知
        /// </summary>
        private void dgvDic_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The Delete key deletes the selected rows after the same confirmation as the delete
            // button.
            if (e.KeyCode == Keys.Delete)
            {
                DelData();
            }
        }

        /// <summary>
        /// 単語リストにカーソルが移動したら、
        /// 編集中の項目と選択中の項目を再同期する
        /// </summary>
        private void dgvDic_Enter(object sender, System.EventArgs e)
        {
            // Setting CurrentCell to the loaded row raises CurrentCellChanged, which returns early
            // because the item number equals _CurrentItemNo.
            if (rdoEditWord.Checked)
            {
                int tItemNo;
                foreach (DataGridViewRow row in dgvDic.Rows)
                {
                    tItemNo = 0;
                    int.TryParse(row.Cells[0].Value.ToString(), out tItemNo);
                    if (tItemNo == _CurrentItemNo)
                    {
                        row.Selected = true;
                        dgvDic.CurrentCell = row.Cells[0];
                    }
                    else
                        row.Selected = false;
                }
            }
        }
        #endregion

        #region アクセントバー

        /// <summary>
        /// アクセントスライダーにフォーカスした時に、読み再生ボタンをデフォルトにする
        /// </summary>
        private void sldAccent_Enter(object sender, System.EventArgs e)
        {
            // While the slider has focus, Enter plays the reading with the current accent.
            this.AcceptButton = btnSpeak;
        }

        private void sldAccent_Leave(object sender, System.EventArgs e)
        {
            this.AcceptButton = null;
        }
        /// <summary>
        /// アクセント位置が変更された場合の処理
        /// </summary>
        private void sldAccent_ValueChanged(object sender, System.EventArgs e)
        {
            // Raised by code as well as by the user, so it also marks the form edited.
            int tValue = sldAccent.Value;
            if (tValue == 0)
            {
                lblAccent.Text = "アクセント無";
                lblAccentBar.Visible = false;
            }
            else
            {
                lblAccent.Text = "アクセント";

                int tPosX;
                int tWidth = 0;
                // CheckAccentPos returns a character column and gives a width in characters
                // through tWidth; 12 pixels per character matches the slider sizing in
                // CalcAccentBarWidth.
                tPosX = VSDicData.CheckAccentPos(txtPron.Text, tValue, out tWidth);

                // Example: tPosX 3 and tWidth 1 put the bar at txtPron.Left + 3 + 24 with width
                // 11, under the third character.
                lblAccentBar.Left = txtPron.Left + 3 + ((tPosX - tWidth) * 12);
                lblAccentBar.Width = (tWidth * 12) - 1;
                lblAccentBar.Visible = true;
            }
            _IsEditValuesChanged = true;
        }

        /// <summary>
        /// アクセント位置がスクロールされた場合の再生処理
        /// </summary>
        private void sldAccent_Scroll(object sender, System.EventArgs e)
        {
            // Scroll is raised by user moves, not by code setting Value, so only dragging the
            // slider plays the reading.
            SpeakPron();
        }
        #endregion

        #region テキストボックス

        #region 検索条件

        /// <summary>
        /// 検索条件でのエンターを制御
        /// </summary>
        private void txtSearch_Enter(object sender, System.EventArgs e)
        {
            // While the search box has focus, Enter runs the search.
            this.AcceptButton = btnSearch;
            txtSearch.SelectAll();
        }

        private void txtSearch_Leave(object sender, System.EventArgs e)
        {
            AcceptButton = null;
        }

        /// <summary>
        /// On leaving, the search text is replaced by what VSDicData.CheckWord returns.
        /// </summary>
        private void txtSearch_Validating(object sender, CancelEventArgs e)
        {
            string word = this.txtSearch.Text;
            txtSearch.Text = VSDicData.CheckWord(word);
        }
        #endregion

        #region 単語
        /// <summary>
        /// 単語入力欄にエンターが押された場合の制御
        /// </summary>
        private void txtWord_Enter(object sender, System.EventArgs e)
        {
            //単語入力エリアでは、Enterキーで読み取得とする
            this.AcceptButton = btnGetYomi;
            // Selecting all lets a new notation be typed over the old one.
            txtWord.SelectAll();
        }

        private void txtWord_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// On leaving, the notation is replaced by what VSDicData.CheckWord returns.
        /// </summary>
        private void txtWord_Validating(object sender, CancelEventArgs e)
        {
            string word = this.txtWord.Text;
            txtWord.Text = VSDicData.CheckWord(word);
        }

        private void txtWord_TextChanged(object sender, System.EventArgs e)
        {
            // Also raised when code sets the text, which is why loading a word clears the flag
            // afterwards.
            _IsEditValuesChanged = true;
        }
        #endregion

        #region 読み
        private void txtPron_Enter(object sender, System.EventArgs e)
        {
            // While the reading box has focus, Enter plays the reading.
            this.AcceptButton = btnSpeak;
            txtPron.SelectAll();
        }

        private void txtPron_Leave(object sender, System.EventArgs e)
        {
            // ==mainボタンを戻す
            AcceptButton = null;
        }

        /// <summary>
        /// Example: a 5-character reading gives Maximum 5 and a slider width of 5*12+27 = 87
        /// pixels; readings longer than VSDicData.MaxPronLength are capped there.
        /// </summary>
        private void CalcAccentBarWidth()
        {
            int bar_len;
            bar_len = txtPron.Text.Length;
            if (bar_len > VSDicData.MaxPronLength) bar_len = VSDicData.MaxPronLength;
            // Value is zeroed before Maximum can shrink below it, which also clears any accent set
            // earlier.
            sldAccent.Value = 0;
            sldAccent.Maximum = bar_len;
            sldAccent.Width = bar_len * 12 + 27;
        }

        /// <summary>
        /// Every text change, including assignments from code, resets the accent to 0, so callers
        /// that set both must assign the accent after the text.
        /// </summary>
        private void txtPron_TextChanged(object sender, System.EventArgs e)
        {
            CalcAccentBarWidth();

            _IsEditValuesChanged = true;
        }

        private void txtPron_Validating(object sender, CancelEventArgs e)
        {
            string pron = this.txtPron.Text;
            // On leaving, the reading is replaced by what VSDicData.CheckPronWithoutAccent
            // returns.
            txtPron.Text = VSDicData.CheckPronWithoutAccent(pron);
        }
        #endregion

        #endregion

        #region ボタン

        /// <summary>
        /// 単語⇔読み変換の実行
        /// </summary>
        private void btnGetYomi_Click(object sender, EventArgs e)
        {
            string pron = string.Empty;
            int accent = 0;
            // The trimmed notation is written back before Word2Pron fills pron and accent through
            // its ref parameters using the opened voice.
            this.txtWord.Text = this.txtWord.Text.Trim();
            VSDicData.Word2Pron(_VS, txtWord.Text, ref pron, ref accent);

            // The text goes first because its TextChanged resizes the slider and resets it to 0;
            // assigning the accent afterwards keeps it within the new Maximum.
            txtPron.Text = pron;
            sldAccent.Value = accent;
            // Plays the looked-up reading at once so it can be checked by ear.
            SpeakPron();
        }

        /// <summary>
        /// 読み再生を実行
        /// </summary>
        private void btnSpeak_Click(object sender, System.EventArgs e)
        {
            // Plays the reading as it stands, with the slider's accent.
            SpeakPron();
        }
        #endregion

        #endregion

    }
}
