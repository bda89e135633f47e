namespace VSDictionary
{
    partial class VSDicMain
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VSDicMain));
            this.menuMain = new System.Windows.Forms.MenuStrip();
            this.miFileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.miNewDic = new System.Windows.Forms.ToolStripMenuItem();
            this.miOpenDic = new System.Windows.Forms.ToolStripMenuItem();
            this.miSaveDic = new System.Windows.Forms.ToolStripMenuItem();
            this.miUwagakiSaveDic = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.miImport = new System.Windows.Forms.ToolStripMenuItem();
            this.miExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.miQuit = new System.Windows.Forms.ToolStripMenuItem();
            this.miTangoMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.miNewWord = new System.Windows.Forms.ToolStripMenuItem();
            this.miEditWord = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.miAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.miUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miHelpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.miVersion = new System.Windows.Forms.ToolStripMenuItem();
            this.grpList = new System.Windows.Forms.GroupBox();
            this.lblCount = new System.Windows.Forms.Label();
            this.btnDelete = new System.Windows.Forms.Button();
            this.dgvDic = new System.Windows.Forms.DataGridView();
            this.ItemNo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Word = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Pron = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtSearch = new System.Windows.Forms.TextBox();
            this.lblSearch = new System.Windows.Forms.Label();
            this.grpEdit = new System.Windows.Forms.GroupBox();
            this.cbSuper = new System.Windows.Forms.CheckBox();
            this.btnSpeak = new System.Windows.Forms.Button();
            this.btnGetYomi = new System.Windows.Forms.Button();
            this.lblAccentBar = new System.Windows.Forms.Label();
            this.grpExtension = new System.Windows.Forms.GroupBox();
            this.lblExtension = new System.Windows.Forms.Label();
            this.chkChouSon = new System.Windows.Forms.CheckBox();
            this.chkPrefKana = new System.Windows.Forms.CheckBox();
            this.chkIgnoreNextJoin = new System.Windows.Forms.CheckBox();
            this.chkIgnorePrevJoin = new System.Windows.Forms.CheckBox();
            this.chkRendaku = new System.Windows.Forms.CheckBox();
            this.grpParse = new System.Windows.Forms.GroupBox();
            this.lblParse = new System.Windows.Forms.Label();
            this.rdoParse5 = new System.Windows.Forms.RadioButton();
            this.rdoParse4 = new System.Windows.Forms.RadioButton();
            this.rdoParse3 = new System.Windows.Forms.RadioButton();
            this.rdoParse2 = new System.Windows.Forms.RadioButton();
            this.rdoParse1 = new System.Windows.Forms.RadioButton();
            this.rdoParse0 = new System.Windows.Forms.RadioButton();
            this.sldAccent = new System.Windows.Forms.TrackBar();
            this.txtPron = new System.Windows.Forms.TextBox();
            this.lblAccent = new System.Windows.Forms.Label();
            this.lblPron = new System.Windows.Forms.Label();
            this.txtWord = new System.Windows.Forms.TextBox();
            this.lblWord = new System.Windows.Forms.Label();
            this.btnExecute = new System.Windows.Forms.Button();
            this.grpMode = new System.Windows.Forms.GroupBox();
            this.rdoEditWord = new System.Windows.Forms.RadioButton();
            this.rdoNewWord = new System.Windows.Forms.RadioButton();
            this.btnQuit = new System.Windows.Forms.Button();
            this.dlgOpenFile = new System.Windows.Forms.OpenFileDialog();
            this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
            this.menuMain.SuspendLayout();
            this.grpList.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDic)).BeginInit();
            this.grpEdit.SuspendLayout();
            this.grpExtension.SuspendLayout();
            this.grpParse.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sldAccent)).BeginInit();
            this.grpMode.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuMain
            // 
            this.menuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miFileMenu,
            this.miTangoMenu,
            this.miHelpMenu});
            this.menuMain.Location = new System.Drawing.Point(0, 0);
            this.menuMain.Name = "menuMain";
            this.menuMain.Size = new System.Drawing.Size(794, 26);
            this.menuMain.TabIndex = 0;
            this.menuMain.Text = "menuStrip1";
            // 
            // miFileMenu
            // 
            this.miFileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNewDic,
            this.miOpenDic,
            this.miSaveDic,
            this.miUwagakiSaveDic,
            this.toolStripSeparator1,
            this.miImport,
            this.miExport,
            this.toolStripSeparator3,
            this.miQuit});
            this.miFileMenu.Name = "miFileMenu";
            this.miFileMenu.Size = new System.Drawing.Size(85, 22);
            this.miFileMenu.Text = "ファイル(&F)";
            // 
            // miNewDic
            // 
            this.miNewDic.Name = "miNewDic";
            this.miNewDic.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.miNewDic.Size = new System.Drawing.Size(237, 22);
            this.miNewDic.Text = "新規辞書作成(&N)";
            this.miNewDic.Click += new System.EventHandler(this.miNewDic_Click);
            // 
            // miOpenDic
            // 
            this.miOpenDic.Name = "miOpenDic";
            this.miOpenDic.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.miOpenDic.Size = new System.Drawing.Size(237, 22);
            this.miOpenDic.Text = "辞書を開く(&O)";
            this.miOpenDic.Click += new System.EventHandler(this.miOpenDic_Click);
            // 
            // miSaveDic
            // 
            this.miSaveDic.Name = "miSaveDic";
            this.miSaveDic.Size = new System.Drawing.Size(237, 22);
            this.miSaveDic.Text = "辞書に名前を付けて保存";
            this.miSaveDic.Click += new System.EventHandler(this.miSaveDic_Click);
            // 
            // miUwagakiSaveDic
            // 
            this.miUwagakiSaveDic.Name = "miUwagakiSaveDic";
            this.miUwagakiSaveDic.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.miUwagakiSaveDic.Size = new System.Drawing.Size(237, 22);
            this.miUwagakiSaveDic.Text = "辞書を上書き保存(&S)";
            this.miUwagakiSaveDic.Click += new System.EventHandler(this.miUwagakiSaveDic_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(234, 6);
            // 
            // miImport
            // 
            this.miImport.Name = "miImport";
            this.miImport.Size = new System.Drawing.Size(237, 22);
            this.miImport.Text = "CSVインポート(&I)";
            this.miImport.Click += new System.EventHandler(this.miImportCSV_Click);
            // 
            // miExport
            // 
            this.miExport.Name = "miExport";
            this.miExport.Size = new System.Drawing.Size(237, 22);
            this.miExport.Text = "CSVエクスポート(&E)";
            this.miExport.Click += new System.EventHandler(this.miExportCSV_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(234, 6);
            // 
            // miQuit
            // 
            this.miQuit.Name = "miQuit";
            this.miQuit.Size = new System.Drawing.Size(237, 22);
            this.miQuit.Text = "アプリケーションの終了(&X)";
            this.miQuit.Click += new System.EventHandler(this.miQuit_Click);
            // 
            // miTangoMenu
            // 
            this.miTangoMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miNewWord,
            this.miEditWord,
            this.toolStripSeparator2,
            this.miAdd,
            this.miUpdate,
            this.miDelete});
            this.miTangoMenu.Name = "miTangoMenu";
            this.miTangoMenu.Size = new System.Drawing.Size(62, 22);
            this.miTangoMenu.Text = "単語(&T)";
            // 
            // miNewWord
            // 
            this.miNewWord.Name = "miNewWord";
            this.miNewWord.Size = new System.Drawing.Size(177, 22);
            this.miNewWord.Text = "新規単語作成(&N)";
            this.miNewWord.Click += new System.EventHandler(this.miNewWord_Click);
            // 
            // miEditWord
            // 
            this.miEditWord.Name = "miEditWord";
            this.miEditWord.Size = new System.Drawing.Size(177, 22);
            this.miEditWord.Text = "単語リスト編集(&E)";
            this.miEditWord.Click += new System.EventHandler(this.miEditWord_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(174, 6);
            // 
            // miAdd
            // 
            this.miAdd.Name = "miAdd";
            this.miAdd.Size = new System.Drawing.Size(177, 22);
            this.miAdd.Text = "追加(&A)";
            this.miAdd.Click += new System.EventHandler(this.miAdd_Click);
            // 
            // miUpdate
            // 
            this.miUpdate.Name = "miUpdate";
            this.miUpdate.Size = new System.Drawing.Size(177, 22);
            this.miUpdate.Text = "更新(&U)";
            this.miUpdate.Click += new System.EventHandler(this.miUpdate_Click);
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(177, 22);
            this.miDelete.Text = "削除(&D)";
            this.miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // miHelpMenu
            // 
            this.miHelpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miVersion});
            this.miHelpMenu.Name = "miHelpMenu";
            this.miHelpMenu.Size = new System.Drawing.Size(75, 22);
            this.miHelpMenu.Text = "ヘルプ(&H)";
            // 
            // miVersion
            // 
            this.miVersion.Name = "miVersion";
            this.miVersion.Size = new System.Drawing.Size(178, 22);
            this.miVersion.Text = "バージョン情報(&A)";
            this.miVersion.Click += new System.EventHandler(this.miVersion_Click);
            // 
            // grpList
            // 
            this.grpList.Controls.Add(this.lblCount);
            this.grpList.Controls.Add(this.btnDelete);
            this.grpList.Controls.Add(this.dgvDic);
            this.grpList.Controls.Add(this.btnSearch);
            this.grpList.Controls.Add(this.txtSearch);
            this.grpList.Controls.Add(this.lblSearch);
            this.grpList.Location = new System.Drawing.Point(12, 27);
            this.grpList.Name = "grpList";
            this.grpList.Size = new System.Drawing.Size(386, 529);
            this.grpList.TabIndex = 1;
            this.grpList.TabStop = false;
            this.grpList.Text = "単語一覧";
            // 
            // lblCount
            // 
            this.lblCount.Location = new System.Drawing.Point(126, 503);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(247, 17);
            this.lblCount.TabIndex = 5;
            this.lblCount.Text = "N件中 n件表示";
            this.lblCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnDelete
            // 
            this.btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDelete.Location = new System.Drawing.Point(13, 500);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(96, 23);
            this.btnDelete.TabIndex = 4;
            this.btnDelete.TabStop = false;
            this.btnDelete.Text = "削除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // dgvDic
            // 
            this.dgvDic.AllowUserToAddRows = false;
            this.dgvDic.AllowUserToDeleteRows = false;
            this.dgvDic.AllowUserToResizeRows = false;
            this.dgvDic.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvDic.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dgvDic.ColumnHeadersHeight = 24;
            this.dgvDic.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvDic.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ItemNo,
            this.Word,
            this.Pron});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvDic.DefaultCellStyle = dataGridViewCellStyle2;
            this.dgvDic.Location = new System.Drawing.Point(13, 57);
            this.dgvDic.Name = "dgvDic";
            this.dgvDic.ReadOnly = true;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvDic.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dgvDic.RowHeadersVisible = false;
            this.dgvDic.RowTemplate.Height = 21;
            this.dgvDic.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvDic.Size = new System.Drawing.Size(360, 437);
            this.dgvDic.StandardTab = true;
            this.dgvDic.TabIndex = 3;
            this.dgvDic.Enter += new System.EventHandler(this.dgvDic_Enter);
            this.dgvDic.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvDic_CellDoubleClick);
            this.dgvDic.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.dgvDic_PreviewKeyDown);
            this.dgvDic.CurrentCellChanged += new System.EventHandler(this.dgvDic_CurrentCellChanged);
            this.dgvDic.SelectionChanged += new System.EventHandler(this.dgvDic_SelectionChanged);
            // 
            // ItemNo
            // 
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.ItemNo.DefaultCellStyle = dataGridViewCellStyle4;
            this.ItemNo.HeaderText = "項番";
            this.ItemNo.MaxInputLength = 6;
            this.ItemNo.Name = "ItemNo";
            this.ItemNo.ReadOnly = true;
            this.ItemNo.Width = 44;
            // 
            // Word
            // 
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.Word.DefaultCellStyle = dataGridViewCellStyle5;
            this.Word.HeaderText = "表記";
            this.Word.MaxInputLength = 15;
            this.Word.Name = "Word";
            this.Word.ReadOnly = true;
            this.Word.Width = 148;
            // 
            // Pron
            // 
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.Pron.DefaultCellStyle = dataGridViewCellStyle6;
            this.Pron.HeaderText = "読み";
            this.Pron.MaxInputLength = 15;
            this.Pron.Name = "Pron";
            this.Pron.ReadOnly = true;
            this.Pron.Width = 148;
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(296, 21);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(55, 24);
            this.btnSearch.TabIndex = 2;
            this.btnSearch.TabStop = false;
            this.btnSearch.Text = "検索";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtSearch
            // 
            this.txtSearch.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txtSearch.ImeMode = System.Windows.Forms.ImeMode.On;
            this.txtSearch.Location = new System.Drawing.Point(101, 24);
            this.txtSearch.MaxLength = 15;
            this.txtSearch.Name = "txtSearch";
            this.txtSearch.Size = new System.Drawing.Size(187, 19);
            this.txtSearch.TabIndex = 1;
            this.txtSearch.Leave += new System.EventHandler(this.txtSearch_Leave);
            this.txtSearch.Enter += new System.EventHandler(this.txtSearch_Enter);
            this.txtSearch.Validating += new System.ComponentModel.CancelEventHandler(this.txtSearch_Validating);
            // 
            // lblSearch
            // 
            this.lblSearch.AutoSize = true;
            this.lblSearch.Location = new System.Drawing.Point(25, 27);
            this.lblSearch.Name = "lblSearch";
            this.lblSearch.Size = new System.Drawing.Size(74, 12);
            this.lblSearch.TabIndex = 0;
            this.lblSearch.Text = "検索条件(&S)：";
            // 
            // grpEdit
            // 
            this.grpEdit.Controls.Add(this.cbSuper);
            this.grpEdit.Controls.Add(this.btnSpeak);
            this.grpEdit.Controls.Add(this.btnGetYomi);
            this.grpEdit.Controls.Add(this.lblAccentBar);
            this.grpEdit.Controls.Add(this.grpExtension);
            this.grpEdit.Controls.Add(this.grpParse);
            this.grpEdit.Controls.Add(this.sldAccent);
            this.grpEdit.Controls.Add(this.txtPron);
            this.grpEdit.Controls.Add(this.lblAccent);
            this.grpEdit.Controls.Add(this.lblPron);
            this.grpEdit.Controls.Add(this.txtWord);
            this.grpEdit.Controls.Add(this.lblWord);
            this.grpEdit.Location = new System.Drawing.Point(465, 27);
            this.grpEdit.Name = "grpEdit";
            this.grpEdit.Size = new System.Drawing.Size(317, 495);
            this.grpEdit.TabIndex = 3;
            this.grpEdit.TabStop = false;
            this.grpEdit.Text = "単語情報－新規";
            // 
            // cbSuper
            // 
            this.cbSuper.AutoSize = true;
            this.cbSuper.Location = new System.Drawing.Point(29, 132);
            this.cbSuper.Name = "cbSuper";
            this.cbSuper.Size = new System.Drawing.Size(139, 16);
            this.cbSuper.TabIndex = 7;
            this.cbSuper.Text = "この読みを必ず使用する";
            this.cbSuper.UseVisualStyleBackColor = true;
            // 
            // btnSpeak
            // 
            this.btnSpeak.Location = new System.Drawing.Point(15, 56);
            this.btnSpeak.Name = "btnSpeak";
            this.btnSpeak.Size = new System.Drawing.Size(42, 36);
            this.btnSpeak.TabIndex = 3;
            this.btnSpeak.TabStop = false;
            this.btnSpeak.Text = "再生";
            this.btnSpeak.UseVisualStyleBackColor = true;
            this.btnSpeak.Click += new System.EventHandler(this.btnSpeak_Click);
            // 
            // btnGetYomi
            // 
            this.btnGetYomi.Location = new System.Drawing.Point(15, 20);
            this.btnGetYomi.Name = "btnGetYomi";
            this.btnGetYomi.Size = new System.Drawing.Size(42, 36);
            this.btnGetYomi.TabIndex = 0;
            this.btnGetYomi.TabStop = false;
            this.btnGetYomi.Text = "読み取得";
            this.btnGetYomi.UseVisualStyleBackColor = true;
            this.btnGetYomi.Click += new System.EventHandler(this.btnGetYomi_Click);
            // 
            // lblAccentBar
            // 
            this.lblAccentBar.BackColor = System.Drawing.Color.Red;
            this.lblAccentBar.Location = new System.Drawing.Point(115, 63);
            this.lblAccentBar.Name = "lblAccentBar";
            this.lblAccentBar.Size = new System.Drawing.Size(11, 2);
            this.lblAccentBar.TabIndex = 7;
            // 
            // grpExtension
            // 
            this.grpExtension.Controls.Add(this.lblExtension);
            this.grpExtension.Controls.Add(this.chkChouSon);
            this.grpExtension.Controls.Add(this.chkPrefKana);
            this.grpExtension.Controls.Add(this.chkIgnoreNextJoin);
            this.grpExtension.Controls.Add(this.chkIgnorePrevJoin);
            this.grpExtension.Controls.Add(this.chkRendaku);
            this.grpExtension.Location = new System.Drawing.Point(15, 282);
            this.grpExtension.Name = "grpExtension";
            this.grpExtension.Size = new System.Drawing.Size(287, 203);
            this.grpExtension.TabIndex = 9;
            this.grpExtension.TabStop = false;
            this.grpExtension.Text = "拡張設定 (&K)";
            // 
            // lblExtension
            // 
            this.lblExtension.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblExtension.Location = new System.Drawing.Point(14, 135);
            this.lblExtension.Name = "lblExtension";
            this.lblExtension.Size = new System.Drawing.Size(260, 54);
            this.lblExtension.TabIndex = 5;
            // 
            // chkChouSon
            // 
            this.chkChouSon.AutoSize = true;
            this.chkChouSon.Location = new System.Drawing.Point(14, 107);
            this.chkChouSon.Name = "chkChouSon";
            this.chkChouSon.Size = new System.Drawing.Size(145, 16);
            this.chkChouSon.TabIndex = 4;
            this.chkChouSon.Text = "町、村をチョウ、ソンと読む";
            this.chkChouSon.UseVisualStyleBackColor = true;
            this.chkChouSon.Leave += new System.EventHandler(this.chkChouSon_Leave);
            this.chkChouSon.Enter += new System.EventHandler(this.chkChouSon_Enter);
            this.chkChouSon.CheckedChanged += new System.EventHandler(this.chkChouSon_CheckedChanged);
            // 
            // chkPrefKana
            // 
            this.chkPrefKana.AutoSize = true;
            this.chkPrefKana.Location = new System.Drawing.Point(14, 86);
            this.chkPrefKana.Name = "chkPrefKana";
            this.chkPrefKana.Size = new System.Drawing.Size(117, 16);
            this.chkPrefKana.TabIndex = 3;
            this.chkPrefKana.Text = "かな書きを優先する";
            this.chkPrefKana.UseVisualStyleBackColor = true;
            this.chkPrefKana.Leave += new System.EventHandler(this.chkPrefKana_Leave);
            this.chkPrefKana.Enter += new System.EventHandler(this.chkPrefKana_Enter);
            this.chkPrefKana.CheckedChanged += new System.EventHandler(this.chkPrefKana_CheckedChanged);
            // 
            // chkIgnoreNextJoin
            // 
            this.chkIgnoreNextJoin.AutoSize = true;
            this.chkIgnoreNextJoin.Location = new System.Drawing.Point(14, 65);
            this.chkIgnoreNextJoin.Name = "chkIgnoreNextJoin";
            this.chkIgnoreNextJoin.Size = new System.Drawing.Size(164, 16);
            this.chkIgnoreNextJoin.TabIndex = 2;
            this.chkIgnoreNextJoin.Text = "後の単語との結合を禁止する";
            this.chkIgnoreNextJoin.UseVisualStyleBackColor = true;
            this.chkIgnoreNextJoin.Leave += new System.EventHandler(this.chkIgnoreNextJoin_Leave);
            this.chkIgnoreNextJoin.Enter += new System.EventHandler(this.chkIgnoreNextJoin_Enter);
            this.chkIgnoreNextJoin.CheckedChanged += new System.EventHandler(this.chkIgnoreNextJoin_CheckedChanged);
            // 
            // chkIgnorePrevJoin
            // 
            this.chkIgnorePrevJoin.AutoSize = true;
            this.chkIgnorePrevJoin.Location = new System.Drawing.Point(14, 44);
            this.chkIgnorePrevJoin.Name = "chkIgnorePrevJoin";
            this.chkIgnorePrevJoin.Size = new System.Drawing.Size(164, 16);
            this.chkIgnorePrevJoin.TabIndex = 1;
            this.chkIgnorePrevJoin.Text = "前の単語との結合を禁止する";
            this.chkIgnorePrevJoin.UseVisualStyleBackColor = true;
            this.chkIgnorePrevJoin.Leave += new System.EventHandler(this.chkIgnorePrevJoin_Leave);
            this.chkIgnorePrevJoin.Enter += new System.EventHandler(this.chkIgnorePrevJoin_Enter);
            this.chkIgnorePrevJoin.CheckedChanged += new System.EventHandler(this.chkIgnorePrevJoin_CheckedChanged);
            // 
            // chkRendaku
            // 
            this.chkRendaku.AutoSize = true;
            this.chkRendaku.Location = new System.Drawing.Point(14, 23);
            this.chkRendaku.Name = "chkRendaku";
            this.chkRendaku.Size = new System.Drawing.Size(67, 16);
            this.chkRendaku.TabIndex = 0;
            this.chkRendaku.Text = "連濁する";
            this.chkRendaku.UseVisualStyleBackColor = true;
            this.chkRendaku.Leave += new System.EventHandler(this.chkRendaku_Leave);
            this.chkRendaku.Enter += new System.EventHandler(this.chkRendaku_Enter);
            this.chkRendaku.CheckedChanged += new System.EventHandler(this.chkRendaku_CheckedChanged);
            // 
            // grpParse
            // 
            this.grpParse.Controls.Add(this.lblParse);
            this.grpParse.Controls.Add(this.rdoParse5);
            this.grpParse.Controls.Add(this.rdoParse4);
            this.grpParse.Controls.Add(this.rdoParse3);
            this.grpParse.Controls.Add(this.rdoParse2);
            this.grpParse.Controls.Add(this.rdoParse1);
            this.grpParse.Controls.Add(this.rdoParse0);
            this.grpParse.Location = new System.Drawing.Point(15, 156);
            this.grpParse.Name = "grpParse";
            this.grpParse.Size = new System.Drawing.Size(288, 118);
            this.grpParse.TabIndex = 8;
            this.grpParse.TabStop = false;
            this.grpParse.Text = "品詞 (&O)";
            // 
            // lblParse
            // 
            this.lblParse.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblParse.Location = new System.Drawing.Point(13, 76);
            this.lblParse.Name = "lblParse";
            this.lblParse.Size = new System.Drawing.Size(263, 29);
            this.lblParse.TabIndex = 6;
            this.lblParse.Text = "会社名、団体名 など";
            this.lblParse.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rdoParse5
            // 
            this.rdoParse5.AutoSize = true;
            this.rdoParse5.Location = new System.Drawing.Point(192, 49);
            this.rdoParse5.Name = "rdoParse5";
            this.rdoParse5.Size = new System.Drawing.Size(71, 16);
            this.rdoParse5.TabIndex = 5;
            this.rdoParse5.TabStop = true;
            this.rdoParse5.Text = "呼称名詞";
            this.rdoParse5.UseVisualStyleBackColor = true;
            this.rdoParse5.Leave += new System.EventHandler(this.rdoParse5_Leave);
            this.rdoParse5.Enter += new System.EventHandler(this.rdoParse5_Enter);
            this.rdoParse5.CheckedChanged += new System.EventHandler(this.rdoParse5_CheckedChanged);
            // 
            // rdoParse4
            // 
            this.rdoParse4.AutoSize = true;
            this.rdoParse4.Location = new System.Drawing.Point(91, 49);
            this.rdoParse4.Name = "rdoParse4";
            this.rdoParse4.Size = new System.Drawing.Size(67, 16);
            this.rdoParse4.TabIndex = 4;
            this.rdoParse4.TabStop = true;
            this.rdoParse4.Text = "さ変名詞";
            this.rdoParse4.UseVisualStyleBackColor = true;
            this.rdoParse4.Leave += new System.EventHandler(this.rdoParse4_Leave);
            this.rdoParse4.Enter += new System.EventHandler(this.rdoParse4_Enter);
            this.rdoParse4.CheckedChanged += new System.EventHandler(this.rdoParse4_CheckedChanged);
            // 
            // rdoParse3
            // 
            this.rdoParse3.AutoSize = true;
            this.rdoParse3.Location = new System.Drawing.Point(14, 49);
            this.rdoParse3.Name = "rdoParse3";
            this.rdoParse3.Size = new System.Drawing.Size(71, 16);
            this.rdoParse3.TabIndex = 3;
            this.rdoParse3.TabStop = true;
            this.rdoParse3.Text = "普通名詞";
            this.rdoParse3.UseVisualStyleBackColor = true;
            this.rdoParse3.Leave += new System.EventHandler(this.rdoParse3_Leave);
            this.rdoParse3.Enter += new System.EventHandler(this.rdoParse3_Enter);
            this.rdoParse3.CheckedChanged += new System.EventHandler(this.rdoParse3_CheckedChanged);
            // 
            // rdoParse2
            // 
            this.rdoParse2.AutoSize = true;
            this.rdoParse2.Location = new System.Drawing.Point(192, 25);
            this.rdoParse2.Name = "rdoParse2";
            this.rdoParse2.Size = new System.Drawing.Size(83, 16);
            this.rdoParse2.TabIndex = 2;
            this.rdoParse2.TabStop = true;
            this.rdoParse2.Text = "固有名詞名";
            this.rdoParse2.UseVisualStyleBackColor = true;
            this.rdoParse2.Leave += new System.EventHandler(this.rdoParse2_Leave);
            this.rdoParse2.Enter += new System.EventHandler(this.rdoParse2_Enter);
            this.rdoParse2.CheckedChanged += new System.EventHandler(this.rdoParse2_CheckedChanged);
            // 
            // rdoParse1
            // 
            this.rdoParse1.AutoSize = true;
            this.rdoParse1.Location = new System.Drawing.Point(91, 25);
            this.rdoParse1.Name = "rdoParse1";
            this.rdoParse1.Size = new System.Drawing.Size(95, 16);
            this.rdoParse1.TabIndex = 1;
            this.rdoParse1.TabStop = true;
            this.rdoParse1.Text = "固有名詞姓地";
            this.rdoParse1.UseVisualStyleBackColor = true;
            this.rdoParse1.Leave += new System.EventHandler(this.rdoParse1_Leave);
            this.rdoParse1.Enter += new System.EventHandler(this.rdoParse1_Enter);
            this.rdoParse1.CheckedChanged += new System.EventHandler(this.rdoParse1_CheckedChanged);
            // 
            // rdoParse0
            // 
            this.rdoParse0.AutoSize = true;
            this.rdoParse0.Location = new System.Drawing.Point(14, 25);
            this.rdoParse0.Name = "rdoParse0";
            this.rdoParse0.Size = new System.Drawing.Size(71, 16);
            this.rdoParse0.TabIndex = 0;
            this.rdoParse0.TabStop = true;
            this.rdoParse0.Text = "固有名詞";
            this.rdoParse0.UseVisualStyleBackColor = true;
            this.rdoParse0.Leave += new System.EventHandler(this.rdoParse0_Leave);
            this.rdoParse0.Enter += new System.EventHandler(this.rdoParse0_Enter);
            this.rdoParse0.CheckedChanged += new System.EventHandler(this.rdoParse0_CheckedChanged);
            // 
            // sldAccent
            // 
            this.sldAccent.LargeChange = 1;
            this.sldAccent.Location = new System.Drawing.Point(96, 85);
            this.sldAccent.Maximum = 15;
            this.sldAccent.Name = "sldAccent";
            this.sldAccent.Size = new System.Drawing.Size(207, 45);
            this.sldAccent.TabIndex = 6;
            this.sldAccent.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
            this.sldAccent.ValueChanged += new System.EventHandler(this.sldAccent_ValueChanged);
            this.sldAccent.Leave += new System.EventHandler(this.sldAccent_Leave);
            this.sldAccent.Scroll += new System.EventHandler(this.sldAccent_Scroll);
            this.sldAccent.Enter += new System.EventHandler(this.sldAccent_Enter);
            // 
            // txtPron
            // 
            this.txtPron.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txtPron.ImeMode = System.Windows.Forms.ImeMode.Katakana;
            this.txtPron.Location = new System.Drawing.Point(113, 65);
            this.txtPron.MaxLength = 15;
            this.txtPron.Name = "txtPron";
            this.txtPron.Size = new System.Drawing.Size(187, 19);
            this.txtPron.TabIndex = 5;
            this.txtPron.TextChanged += new System.EventHandler(this.txtPron_TextChanged);
            this.txtPron.Leave += new System.EventHandler(this.txtPron_Leave);
            this.txtPron.Enter += new System.EventHandler(this.txtPron_Enter);
            this.txtPron.Validating += new System.ComponentModel.CancelEventHandler(this.txtPron_Validating);
            // 
            // lblAccent
            // 
            this.lblAccent.AutoSize = true;
            this.lblAccent.Location = new System.Drawing.Point(34, 101);
            this.lblAccent.Name = "lblAccent";
            this.lblAccent.Size = new System.Drawing.Size(61, 12);
            this.lblAccent.TabIndex = 2;
            this.lblAccent.Text = "アクセント無";
            this.lblAccent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblPron
            // 
            this.lblPron.AutoSize = true;
            this.lblPron.Location = new System.Drawing.Point(64, 68);
            this.lblPron.Name = "lblPron";
            this.lblPron.Size = new System.Drawing.Size(43, 12);
            this.lblPron.TabIndex = 4;
            this.lblPron.Text = "読み(&P)";
            // 
            // txtWord
            // 
            this.txtWord.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.txtWord.ImeMode = System.Windows.Forms.ImeMode.On;
            this.txtWord.Location = new System.Drawing.Point(113, 29);
            this.txtWord.MaxLength = 15;
            this.txtWord.Name = "txtWord";
            this.txtWord.Size = new System.Drawing.Size(187, 19);
            this.txtWord.TabIndex = 2;
            this.txtWord.TextChanged += new System.EventHandler(this.txtWord_TextChanged);
            this.txtWord.Leave += new System.EventHandler(this.txtWord_Leave);
            this.txtWord.Enter += new System.EventHandler(this.txtWord_Enter);
            this.txtWord.Validating += new System.ComponentModel.CancelEventHandler(this.txtWord_Validating);
            // 
            // lblWord
            // 
            this.lblWord.AutoSize = true;
            this.lblWord.Location = new System.Drawing.Point(63, 32);
            this.lblWord.Name = "lblWord";
            this.lblWord.Size = new System.Drawing.Size(46, 12);
            this.lblWord.TabIndex = 1;
            this.lblWord.Text = "表記(&W)";
            // 
            // btnExecute
            // 
            this.btnExecute.Location = new System.Drawing.Point(404, 264);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(55, 40);
            this.btnExecute.TabIndex = 4;
            this.btnExecute.Text = "←追加(&A)";
            this.btnExecute.UseVisualStyleBackColor = true;
            this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
            // 
            // grpMode
            // 
            this.grpMode.Controls.Add(this.rdoEditWord);
            this.grpMode.Controls.Add(this.rdoNewWord);
            this.grpMode.Location = new System.Drawing.Point(404, 27);
            this.grpMode.Name = "grpMode";
            this.grpMode.Size = new System.Drawing.Size(55, 103);
            this.grpMode.TabIndex = 2;
            this.grpMode.TabStop = false;
            this.grpMode.Text = "モード";
            // 
            // rdoEditWord
            // 
            this.rdoEditWord.Appearance = System.Windows.Forms.Appearance.Button;
            this.rdoEditWord.Location = new System.Drawing.Point(6, 60);
            this.rdoEditWord.Name = "rdoEditWord";
            this.rdoEditWord.Size = new System.Drawing.Size(43, 36);
            this.rdoEditWord.TabIndex = 0;
            this.rdoEditWord.TabStop = true;
            this.rdoEditWord.Text = "編集(&E)";
            this.rdoEditWord.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rdoEditWord.UseVisualStyleBackColor = true;
            this.rdoEditWord.CheckedChanged += new System.EventHandler(this.rdoEditWord_CheckedChanged);
            // 
            // rdoNewWord
            // 
            this.rdoNewWord.Appearance = System.Windows.Forms.Appearance.Button;
            this.rdoNewWord.Location = new System.Drawing.Point(6, 16);
            this.rdoNewWord.Name = "rdoNewWord";
            this.rdoNewWord.Size = new System.Drawing.Size(43, 36);
            this.rdoNewWord.TabIndex = 0;
            this.rdoNewWord.TabStop = true;
            this.rdoNewWord.Text = "新規(&N)";
            this.rdoNewWord.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rdoNewWord.UseVisualStyleBackColor = true;
            this.rdoNewWord.CheckedChanged += new System.EventHandler(this.rdoNewWord_CheckedChanged);
            // 
            // btnQuit
            // 
            this.btnQuit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnQuit.Location = new System.Drawing.Point(684, 528);
            this.btnQuit.Name = "btnQuit";
            this.btnQuit.Size = new System.Drawing.Size(94, 30);
            this.btnQuit.TabIndex = 5;
            this.btnQuit.Text = "終了";
            this.btnQuit.UseVisualStyleBackColor = true;
            this.btnQuit.Click += new System.EventHandler(this.btnQuit_Click);
            // 
            // dlgOpenFile
            // 
            this.dlgOpenFile.DefaultExt = "csv";
            this.dlgOpenFile.RestoreDirectory = true;
            // 
            // dlgSaveFile
            // 
            this.dlgSaveFile.DefaultExt = "csv";
            // 
            // VSDicMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(794, 568);
            this.Controls.Add(this.btnQuit);
            this.Controls.Add(this.grpMode);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.grpEdit);
            this.Controls.Add(this.grpList);
            this.Controls.Add(this.menuMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuMain;
            this.MaximizeBox = false;
            this.Name = "VSDicMain";
            this.Text = "ボイスソムリエ－ユーザー辞書ツール";
            this.Shown += new System.EventHandler(this.VSDicMain_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VSDicMain_FormClosed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.VSDicMain_FormClosing);
            this.menuMain.ResumeLayout(false);
            this.menuMain.PerformLayout();
            this.grpList.ResumeLayout(false);
            this.grpList.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvDic)).EndInit();
            this.grpEdit.ResumeLayout(false);
            this.grpEdit.PerformLayout();
            this.grpExtension.ResumeLayout(false);
            this.grpExtension.PerformLayout();
            this.grpParse.ResumeLayout(false);
            this.grpParse.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sldAccent)).EndInit();
            this.grpMode.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuMain;
        private System.Windows.Forms.ToolStripMenuItem miFileMenu;
        private System.Windows.Forms.ToolStripMenuItem miTangoMenu;
        private System.Windows.Forms.ToolStripMenuItem miHelpMenu;
        private System.Windows.Forms.ToolStripMenuItem miOpenDic;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem miImport;
        private System.Windows.Forms.ToolStripMenuItem miSaveDic;
        private System.Windows.Forms.ToolStripMenuItem miExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem miQuit;
        private System.Windows.Forms.ToolStripMenuItem miNewWord;
        private System.Windows.Forms.ToolStripMenuItem miAdd;
        private System.Windows.Forms.ToolStripMenuItem miVersion;
        private System.Windows.Forms.ToolStripMenuItem miDelete;
        private System.Windows.Forms.GroupBox grpList;
        private System.Windows.Forms.GroupBox grpEdit;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.TextBox txtSearch;
        private System.Windows.Forms.Label lblSearch;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.DataGridView dgvDic;
        private System.Windows.Forms.Button btnExecute;
        private System.Windows.Forms.TrackBar sldAccent;
        private System.Windows.Forms.TextBox txtPron;
        private System.Windows.Forms.Label lblPron;
        private System.Windows.Forms.TextBox txtWord;
        private System.Windows.Forms.Label lblWord;
        private System.Windows.Forms.GroupBox grpParse;
        private System.Windows.Forms.RadioButton rdoParse0;
        private System.Windows.Forms.Label lblAccent;
        private System.Windows.Forms.Label lblParse;
        private System.Windows.Forms.RadioButton rdoParse5;
        private System.Windows.Forms.RadioButton rdoParse4;
        private System.Windows.Forms.RadioButton rdoParse3;
        private System.Windows.Forms.RadioButton rdoParse2;
        private System.Windows.Forms.RadioButton rdoParse1;
        private System.Windows.Forms.GroupBox grpExtension;
        private System.Windows.Forms.Label lblExtension;
        private System.Windows.Forms.CheckBox chkChouSon;
        private System.Windows.Forms.CheckBox chkPrefKana;
        private System.Windows.Forms.CheckBox chkIgnoreNextJoin;
        private System.Windows.Forms.CheckBox chkIgnorePrevJoin;
        private System.Windows.Forms.CheckBox chkRendaku;
        private System.Windows.Forms.ToolStripMenuItem miNewDic;
        private System.Windows.Forms.ToolStripMenuItem miEditWord;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem miUpdate;
        private System.Windows.Forms.GroupBox grpMode;
        private System.Windows.Forms.RadioButton rdoEditWord;
        private System.Windows.Forms.RadioButton rdoNewWord;
        private System.Windows.Forms.Button btnQuit;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.DataGridViewTextBoxColumn ItemNo;
        private System.Windows.Forms.DataGridViewTextBoxColumn Word;
        private System.Windows.Forms.DataGridViewTextBoxColumn Pron;
        private System.Windows.Forms.OpenFileDialog dlgOpenFile;
        private System.Windows.Forms.SaveFileDialog dlgSaveFile;
        private System.Windows.Forms.Label lblAccentBar;
        private System.Windows.Forms.Button btnSpeak;
        private System.Windows.Forms.Button btnGetYomi;
        private System.Windows.Forms.CheckBox cbSuper;
        private System.Windows.Forms.ToolStripMenuItem miUwagakiSaveDic;
    }
}
