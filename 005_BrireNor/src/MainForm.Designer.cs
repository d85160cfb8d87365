using BrireNor.Classes;
using BrireNor.Properties;

namespace BrireNor
{
    partial class MainForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.ToolStripMenuItem_AddFile = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_AddFolder = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_AddList = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_Search = new System.Windows.Forms.ToolStripMenuItem();
            this.tabMergeOST = new System.Windows.Forms.TabControl();
            this.tpAdd = new System.Windows.Forms.TabPage();
            this.tpMerge = new System.Windows.Forms.TabPage();
            this.tbFilter = new System.Windows.Forms.TabPage();
            this.tbMergeJoin = new System.Windows.Forms.TabPage();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.imlTreeIconss = new System.Windows.Forms.ImageList(this.components);
            this.openFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            // tpAdd
            this.grpSourceType = new System.Windows.Forms.GroupBox();
            this.rdoPST = new System.Windows.Forms.RadioButton();
            this.rdoMSG = new System.Windows.Forms.RadioButton();
            this.rdoOLM = new System.Windows.Forms.RadioButton();
            this.rdoOLK = new System.Windows.Forms.RadioButton();
            this.dataGridView_Display = new System.Windows.Forms.DataGridView();
            this.Column_Icon = new System.Windows.Forms.DataGridViewImageColumn();
            this.Column_FilePath = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Size = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.pictureBox_folder = new System.Windows.Forms.PictureBox();
            this.button_Remove = new System.Windows.Forms.Button();
            this.button_RemoveAll = new System.Windows.Forms.Button();
            this.btnPrevious = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            // tpMerge
            this.panel4 = new System.Windows.Forms.Panel();
            this.rdoMergeAllFolders = new System.Windows.Forms.RadioButton();
            this.rdoMergeSelectedFolders = new System.Windows.Forms.RadioButton();
            this.tveFolderList = new System.Windows.Forms.TreeView();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.chbExludeDelItems = new System.Windows.Forms.CheckBox();
            this.chbExcludJunksFldr = new System.Windows.Forms.CheckBox();
            this.lblDestination = new System.Windows.Forms.Label();
            this.txtdestMergeNew = new System.Windows.Forms.TextBox();
            this.btnDestNewPSTPath = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnselectNext = new System.Windows.Forms.Button();
            // tbFilter
            this.grpItemTypes = new System.Windows.Forms.GroupBox();
            this.chbMailFilter = new System.Windows.Forms.CheckBox();
            this.ckbCalFilter = new System.Windows.Forms.CheckBox();
            this.chbTaskFilter = new System.Windows.Forms.CheckBox();
            this.chbContactsFilter = new System.Windows.Forms.CheckBox();
            this.chbJournalFilter = new System.Windows.Forms.CheckBox();
            this.grpOptions = new System.Windows.Forms.GroupBox();
            this.rdobtnWithinFldr = new System.Windows.Forms.RadioButton();
            this.rdobtnWithoutFldr = new System.Windows.Forms.RadioButton();
            this.ChkBCreateSingleFldr = new System.Windows.Forms.CheckBox();
            this.sysSplitPSTChkb = new System.Windows.Forms.CheckBox();
            this.numericUpDown1 = new System.Windows.Forms.NumericUpDown();
            this.cmbSelectMbGb = new System.Windows.Forms.ComboBox();
            this.grpFileTypes = new System.Windows.Forms.GroupBox();
            this.chkbxIncludeExcludeOption = new System.Windows.Forms.CheckBox();
            this.rbtnInclude = new System.Windows.Forms.RadioButton();
            this.rbtnExclude = new System.Windows.Forms.RadioButton();
            this.txtbxIncludeExclude = new System.Windows.Forms.TextBox();
            this.grpDateRange = new System.Windows.Forms.GroupBox();
            this.btnAddDateRange = new System.Windows.Forms.Button();
            this.sysDataGridView1 = new System.Windows.Forms.DataGridView();
            this.Column_StartDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_EndDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grpNaming = new System.Windows.Forms.GroupBox();
            this.syschbNameConFldr = new System.Windows.Forms.CheckBox();
            this.sysCmbBxNameConvFldr = new System.Windows.Forms.ComboBox();
            this.lblAttachNaming = new System.Windows.Forms.Label();
            this.sysCmbAttachNamingConvention = new System.Windows.Forms.ComboBox();
            this.button4 = new System.Windows.Forms.Button();
            this.btnNextafterFilter = new System.Windows.Forms.Button();
            // tbMergeJoin
            this.lblProgressbar = new System.Windows.Forms.Label();
            this.progressBarMeregJoin = new System.Windows.Forms.ProgressBar();
            this.dataGridView_ExportDisplyReport = new System.Windows.Forms.DataGridView();
            this.Column_PST_file_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Item_count = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_duplicate_items = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblFilePending = new System.Windows.Forms.Label();
            this.CntNuberofFilePending = new System.Windows.Forms.Label();
            this.lblFileDone = new System.Windows.Forms.Label();
            this.CntLblNumberoffileDone = new System.Windows.Forms.Label();
            this.lblInProgress = new System.Windows.Forms.Label();
            this.NumberofInProgress = new System.Windows.Forms.Label();
            this.lblError = new System.Windows.Forms.Label();
            this.NumberofError = new System.Windows.Forms.Label();
            this.lblExportDest = new System.Windows.Forms.Label();
            this.exportDestLinklbl = new System.Windows.Forms.LinkLabel();
            this.grpBox_ExportReport = new System.Windows.Forms.GroupBox();
            this.lbl_MergedPSTPath = new System.Windows.Forms.Label();
            this.lnklbl_MergedPSTPathvalue = new System.Windows.Forms.LinkLabel();
            this.lbl_ReportPath = new System.Windows.Forms.Label();
            this.lnklbl_ReportPathvalue = new System.Windows.Forms.LinkLabel();
            this.dataGridView_DisplayExport = new System.Windows.Forms.DataGridView();
            this.Column_OSTName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Mail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.progressBar_ExportReport = new System.Windows.Forms.ProgressBar();
            this.btnstop = new System.Windows.Forms.Button();
            this.menuStrip1.SuspendLayout();
            this.tabMergeOST.SuspendLayout();
            this.tpAdd.SuspendLayout();
            this.tpMerge.SuspendLayout();
            this.tbFilter.SuspendLayout();
            this.tbMergeJoin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Display)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ExportDisplyReport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DisplayExport)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_AddFile, this.ToolStripMenuItem_AddFolder, this.ToolStripMenuItem_AddList, this.ToolStripMenuItem_Search});
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Size = new System.Drawing.Size(792, 24);
            this.ToolStripMenuItem_AddFile.Text = "Add &File";
            this.ToolStripMenuItem_AddFile.Click += new System.EventHandler(this.ToolStripMenuItem_AddFile_Click);
            this.ToolStripMenuItem_AddFolder.Text = "Add F&older";
            this.ToolStripMenuItem_AddFolder.Click += new System.EventHandler(this.ToolStripMenuItem_AddFolder_Click);
            this.ToolStripMenuItem_AddList.Text = "Add from &List File";
            this.ToolStripMenuItem_AddList.Click += new System.EventHandler(this.ToolStripMenuItem_AddList_Click);
            this.ToolStripMenuItem_Search.Text = "&Search Files";
            this.ToolStripMenuItem_Search.Click += new System.EventHandler(this.ToolStripMenuItem_Search_Click);
            // 
            // tabMergeOST
            // 
            this.tabMergeOST.Controls.Add(this.tpAdd);
            this.tabMergeOST.Controls.Add(this.tpMerge);
            this.tabMergeOST.Controls.Add(this.tbFilter);
            this.tabMergeOST.Controls.Add(this.tbMergeJoin);
            this.tabMergeOST.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabMergeOST.Location = new System.Drawing.Point(0, 24);
            this.tabMergeOST.Size = new System.Drawing.Size(792, 506);
            this.tabMergeOST.Name = "tabMergeOST";
            this.tabMergeOST.SelectedIndex = 0;
            // Pages are sized before their anchored children are placed.
            this.tpAdd.Size = new System.Drawing.Size(784, 480);
            this.tpMerge.Size = new System.Drawing.Size(784, 480);
            this.tbFilter.Size = new System.Drawing.Size(784, 480);
            this.tbMergeJoin.Size = new System.Drawing.Size(784, 480);
            this.tpAdd.Text = "Add Files";
            this.tpMerge.Text = "Folders";
            this.tbFilter.Text = "Options";
            this.tbMergeJoin.Text = "Extraction";
            // 
            // imlTreeIconss
            // 
            this.imlTreeIconss.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imlTreeIconss.ImageSize = new System.Drawing.Size(16, 16);
            this.imlTreeIconss.Images.Add("Inbox", Resources.Inbox);
            this.imlTreeIconss.Images.Add("Outbox", Resources.Outbox);
            this.imlTreeIconss.Images.Add("SentItems", Resources.SentItems);
            this.imlTreeIconss.Images.Add("Drafts", Resources.Drafts);
            this.imlTreeIconss.Images.Add("DeletedItems", Resources.DeletedItems);
            this.imlTreeIconss.Images.Add("Calendars", Resources.Calendars);
            this.imlTreeIconss.Images.Add("contact", Resources.contact);
            this.imlTreeIconss.Images.Add("Tasks", Resources.Tasks);
            // 
            // tpAdd: source type, file grid, buttons
            // 
            this.grpSourceType.Controls.Add(this.rdoPST);
            this.grpSourceType.Controls.Add(this.rdoMSG);
            this.grpSourceType.Controls.Add(this.rdoOLM);
            this.grpSourceType.Controls.Add(this.rdoOLK);
            this.grpSourceType.Location = new System.Drawing.Point(8, 6);
            this.grpSourceType.Size = new System.Drawing.Size(768, 48);
            this.grpSourceType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grpSourceType.Text = "Source type";
            this.rdoPST.Location = new System.Drawing.Point(12, 18);
            this.rdoPST.Size = new System.Drawing.Size(150, 24);
            this.rdoPST.Text = "PST / OST / BAK";
            this.rdoMSG.Location = new System.Drawing.Point(180, 18);
            this.rdoMSG.Size = new System.Drawing.Size(80, 24);
            this.rdoMSG.Text = "MSG";
            this.rdoOLM.Location = new System.Drawing.Point(280, 18);
            this.rdoOLM.Size = new System.Drawing.Size(80, 24);
            this.rdoOLM.Text = "OLM";
            this.rdoOLK.Location = new System.Drawing.Point(380, 18);
            this.rdoOLK.Size = new System.Drawing.Size(200, 24);
            this.rdoOLK.Text = "OLK (Outlook for Mac)";
            this.rdoPST.CheckedChanged += new System.EventHandler(this.rdoSourceType_CheckedChanged);
            this.rdoMSG.CheckedChanged += new System.EventHandler(this.rdoSourceType_CheckedChanged);
            this.rdoOLM.CheckedChanged += new System.EventHandler(this.rdoSourceType_CheckedChanged);
            this.rdoOLK.CheckedChanged += new System.EventHandler(this.rdoSourceType_CheckedChanged);
            this.rdoPST.Checked = true;
            this.dataGridView_Display.AllowUserToAddRows = false;
            this.dataGridView_Display.AllowUserToDeleteRows = false;
            this.dataGridView_Display.ReadOnly = true;
            this.dataGridView_Display.RowHeadersVisible = false;
            this.dataGridView_Display.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Display.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Icon, this.Column_FilePath, this.Column_Size});
            this.dataGridView_Display.Location = new System.Drawing.Point(8, 60);
            this.dataGridView_Display.Size = new System.Drawing.Size(768, 376);
            this.dataGridView_Display.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.Column_Icon.HeaderText = "";
            this.Column_Icon.Width = 24;
            this.Column_FilePath.HeaderText = "File Path";
            this.Column_FilePath.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Size.HeaderText = "Size (KB)";
            this.Column_Size.Width = 100;
            this.pictureBox_folder.Location = new System.Drawing.Point(376, 230);
            this.pictureBox_folder.Size = new System.Drawing.Size(32, 32);
            this.pictureBox_folder.Visible = false;
            this.button_Remove.Location = new System.Drawing.Point(8, 444);
            this.button_Remove.Size = new System.Drawing.Size(90, 26);
            this.button_Remove.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.button_Remove.Text = "&Remove";
            this.button_Remove.Enabled = false;
            this.button_Remove.Click += new System.EventHandler(this.button_Remove_Click);
            this.button_RemoveAll.Location = new System.Drawing.Point(104, 444);
            this.button_RemoveAll.Size = new System.Drawing.Size(90, 26);
            this.button_RemoveAll.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.button_RemoveAll.Text = "Remove &All";
            this.button_RemoveAll.Enabled = false;
            this.button_RemoveAll.Click += new System.EventHandler(this.button_RemoveAll_Click);
            // btnPrevious led back to a start page; the source-type choice now sits on this page, so it is not placed.
            this.btnPrevious.Text = "< &Previous";
            this.btnNext.Location = new System.Drawing.Point(686, 444);
            this.btnNext.Size = new System.Drawing.Size(90, 26);
            this.btnNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnNext.Text = "&Next >";
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            this.tpAdd.Controls.Add(this.pictureBox_folder);
            this.tpAdd.Controls.Add(this.grpSourceType);
            this.tpAdd.Controls.Add(this.dataGridView_Display);
            this.tpAdd.Controls.Add(this.button_Remove);
            this.tpAdd.Controls.Add(this.button_RemoveAll);
            this.tpAdd.Controls.Add(this.btnNext);
            // 
            // tpMerge: folder tree and destination
            // 
            this.panel4.Controls.Add(this.rdoMergeAllFolders);
            this.panel4.Controls.Add(this.rdoMergeSelectedFolders);
            this.panel4.Location = new System.Drawing.Point(9, 8);
            this.panel4.Size = new System.Drawing.Size(740, 26);
            this.rdoMergeAllFolders.Location = new System.Drawing.Point(0, 2);
            this.rdoMergeAllFolders.Size = new System.Drawing.Size(120, 22);
            this.rdoMergeAllFolders.Text = "All folders";
            this.rdoMergeAllFolders.CheckedChanged += new System.EventHandler(this.rdoMergeAllFolders_CheckedChanged);
            this.rdoMergeSelectedFolders.Location = new System.Drawing.Point(130, 2);
            this.rdoMergeSelectedFolders.Size = new System.Drawing.Size(140, 22);
            this.rdoMergeSelectedFolders.Text = "Selected folders";
            this.rdoMergeSelectedFolders.CheckedChanged += new System.EventHandler(this.rdoMergeSelectedFolders_CheckedChanged);
            this.tveFolderList.CheckBoxes = true;
            this.tveFolderList.ImageList = this.imlTreeIconss;
            this.tveFolderList.Location = new System.Drawing.Point(9, 38);
            this.tveFolderList.Size = new System.Drawing.Size(740, 241);
            this.tveFolderList.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.tveFolderList_AfterCheck);
            this.tveFolderList.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tveFolderList_AfterSelect);
            this.pictureBox1.Location = new System.Drawing.Point(364, 140);
            this.pictureBox1.Size = new System.Drawing.Size(32, 32);
            this.pictureBox1.Visible = false;
            this.chbExludeDelItems.Location = new System.Drawing.Point(9, 286);
            this.chbExludeDelItems.Size = new System.Drawing.Size(180, 22);
            this.chbExludeDelItems.Text = "Exclude Deleted Items";
            this.chbExcludJunksFldr.Location = new System.Drawing.Point(200, 286);
            this.chbExcludJunksFldr.Size = new System.Drawing.Size(200, 22);
            this.chbExcludJunksFldr.Text = "Exclude Junk E-mail folder";
            this.lblDestination.Location = new System.Drawing.Point(9, 320);
            this.lblDestination.Size = new System.Drawing.Size(80, 20);
            this.lblDestination.Text = "Destination:";
            this.txtdestMergeNew.Location = new System.Drawing.Point(92, 317);
            this.txtdestMergeNew.Size = new System.Drawing.Size(560, 20);
            this.txtdestMergeNew.ReadOnly = true;
            this.btnDestNewPSTPath.Location = new System.Drawing.Point(659, 315);
            this.btnDestNewPSTPath.Size = new System.Drawing.Size(90, 24);
            this.btnDestNewPSTPath.Text = "&Browse...";
            this.btnDestNewPSTPath.Click += new System.EventHandler(this.btnDestNewPSTPath_Click);
            this.btnBack.Location = new System.Drawing.Point(8, 444);
            this.btnBack.Size = new System.Drawing.Size(90, 26);
            this.btnBack.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.btnBack.Text = "< &Back";
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.btnselectNext.Location = new System.Drawing.Point(686, 444);
            this.btnselectNext.Size = new System.Drawing.Size(90, 26);
            this.btnselectNext.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnselectNext.Text = "&Next >";
            this.btnselectNext.Click += new System.EventHandler(this.btnselectNext_Click);
            this.tpMerge.Controls.Add(this.pictureBox1);
            this.tpMerge.Controls.Add(this.panel4);
            this.tpMerge.Controls.Add(this.tveFolderList);
            this.tpMerge.Controls.Add(this.chbExludeDelItems);
            this.tpMerge.Controls.Add(this.chbExcludJunksFldr);
            this.tpMerge.Controls.Add(this.lblDestination);
            this.tpMerge.Controls.Add(this.txtdestMergeNew);
            this.tpMerge.Controls.Add(this.btnDestNewPSTPath);
            this.tpMerge.Controls.Add(this.btnBack);
            this.tpMerge.Controls.Add(this.btnselectNext);
            // 
            // tbFilter: item types, options, file types, date ranges, naming
            // 
            this.grpItemTypes.Text = "Item types";
            this.grpItemTypes.Location = new System.Drawing.Point(8, 6);
            this.grpItemTypes.Size = new System.Drawing.Size(380, 74);
            this.chbMailFilter.Text = "Mails";
            this.chbMailFilter.Checked = true;
            this.chbMailFilter.Location = new System.Drawing.Point(12, 18);
            this.chbMailFilter.Size = new System.Drawing.Size(110, 22);
            this.ckbCalFilter.Text = "Calendars";
            this.ckbCalFilter.Location = new System.Drawing.Point(130, 18);
            this.ckbCalFilter.Size = new System.Drawing.Size(110, 22);
            this.chbTaskFilter.Text = "Tasks";
            this.chbTaskFilter.Location = new System.Drawing.Point(250, 18);
            this.chbTaskFilter.Size = new System.Drawing.Size(110, 22);
            this.chbContactsFilter.Text = "Contacts";
            this.chbContactsFilter.Location = new System.Drawing.Point(12, 44);
            this.chbContactsFilter.Size = new System.Drawing.Size(110, 22);
            this.chbJournalFilter.Text = "Journals";
            this.chbJournalFilter.Location = new System.Drawing.Point(130, 44);
            this.chbJournalFilter.Size = new System.Drawing.Size(110, 22);
            this.grpItemTypes.Controls.Add(this.chbMailFilter);
            this.grpItemTypes.Controls.Add(this.ckbCalFilter);
            this.grpItemTypes.Controls.Add(this.chbTaskFilter);
            this.grpItemTypes.Controls.Add(this.chbContactsFilter);
            this.grpItemTypes.Controls.Add(this.chbJournalFilter);
            this.grpOptions.Text = "Options";
            this.grpOptions.Location = new System.Drawing.Point(8, 86);
            this.grpOptions.Size = new System.Drawing.Size(380, 130);
            this.rdobtnWithinFldr.Text = "Keep the folder hierarchy";
            this.rdobtnWithinFldr.Checked = true;
            this.rdobtnWithinFldr.Location = new System.Drawing.Point(12, 18);
            this.rdobtnWithinFldr.Size = new System.Drawing.Size(180, 22);
            this.rdobtnWithoutFldr.Text = "No folder hierarchy";
            this.rdobtnWithoutFldr.Location = new System.Drawing.Point(200, 18);
            this.rdobtnWithoutFldr.Size = new System.Drawing.Size(170, 22);
            this.ChkBCreateSingleFldr.Text = "Put all attachments in a single folder";
            this.ChkBCreateSingleFldr.Location = new System.Drawing.Point(12, 44);
            this.ChkBCreateSingleFldr.Size = new System.Drawing.Size(300, 22);
            this.sysSplitPSTChkb.Text = "Extract attachments up to";
            this.sysSplitPSTChkb.Location = new System.Drawing.Point(12, 72);
            this.sysSplitPSTChkb.Size = new System.Drawing.Size(190, 22);
            this.numericUpDown1.Location = new System.Drawing.Point(206, 72);
            this.numericUpDown1.Size = new System.Drawing.Size(70, 20);
            this.numericUpDown1.Minimum = new decimal(1);
            this.numericUpDown1.Maximum = new decimal(1024);
            this.numericUpDown1.Value = new decimal(10);
            this.cmbSelectMbGb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbSelectMbGb.Items.AddRange(new object[] { "MB", "KB" });
            this.cmbSelectMbGb.Location = new System.Drawing.Point(284, 71);
            this.cmbSelectMbGb.Size = new System.Drawing.Size(60, 21);
            this.cmbSelectMbGb.SelectedIndex = 0;
            this.grpOptions.Controls.Add(this.rdobtnWithinFldr);
            this.grpOptions.Controls.Add(this.rdobtnWithoutFldr);
            this.grpOptions.Controls.Add(this.ChkBCreateSingleFldr);
            this.grpOptions.Controls.Add(this.sysSplitPSTChkb);
            this.grpOptions.Controls.Add(this.numericUpDown1);
            this.grpOptions.Controls.Add(this.cmbSelectMbGb);
            this.grpFileTypes.Text = "Attachment file types";
            this.grpFileTypes.Location = new System.Drawing.Point(8, 222);
            this.grpFileTypes.Size = new System.Drawing.Size(380, 100);
            this.chkbxIncludeExcludeOption.Text = "Filter attachments by file type";
            this.chkbxIncludeExcludeOption.Location = new System.Drawing.Point(12, 18);
            this.chkbxIncludeExcludeOption.Size = new System.Drawing.Size(250, 22);
            this.rbtnInclude.Text = "Include";
            this.rbtnInclude.Checked = true;
            this.rbtnInclude.Location = new System.Drawing.Point(12, 44);
            this.rbtnInclude.Size = new System.Drawing.Size(90, 22);
            this.rbtnExclude.Text = "Exclude";
            this.rbtnExclude.Location = new System.Drawing.Point(110, 44);
            this.rbtnExclude.Size = new System.Drawing.Size(90, 22);
            this.txtbxIncludeExclude.Location = new System.Drawing.Point(12, 70);
            this.txtbxIncludeExclude.Size = new System.Drawing.Size(356, 20);
            this.grpFileTypes.Controls.Add(this.chkbxIncludeExcludeOption);
            this.grpFileTypes.Controls.Add(this.rbtnInclude);
            this.grpFileTypes.Controls.Add(this.rbtnExclude);
            this.grpFileTypes.Controls.Add(this.txtbxIncludeExclude);
            this.grpDateRange.Text = "Date range";
            this.grpDateRange.Location = new System.Drawing.Point(396, 6);
            this.grpDateRange.Size = new System.Drawing.Size(380, 180);
            this.btnAddDateRange.Text = "Add Date &Range";
            this.btnAddDateRange.Location = new System.Drawing.Point(12, 18);
            this.btnAddDateRange.Size = new System.Drawing.Size(130, 26);
            this.btnAddDateRange.Click += new System.EventHandler(this.btnAddDateRange_Click);
            this.sysDataGridView1.AllowUserToAddRows = false;
            this.sysDataGridView1.ReadOnly = true;
            this.sysDataGridView1.RowHeadersVisible = false;
            this.sysDataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.sysDataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_StartDate, this.Column_EndDate});
            this.sysDataGridView1.Location = new System.Drawing.Point(12, 50);
            this.sysDataGridView1.Size = new System.Drawing.Size(356, 120);
            this.Column_StartDate.HeaderText = "Start Date";
            this.Column_EndDate.HeaderText = "End Date";
            this.grpDateRange.Controls.Add(this.btnAddDateRange);
            this.grpDateRange.Controls.Add(this.sysDataGridView1);
            this.grpNaming.Text = "Naming";
            this.grpNaming.Location = new System.Drawing.Point(396, 192);
            this.grpNaming.Size = new System.Drawing.Size(380, 130);
            this.syschbNameConFldr.Text = "Folder naming convention";
            this.syschbNameConFldr.Location = new System.Drawing.Point(12, 18);
            this.syschbNameConFldr.Size = new System.Drawing.Size(250, 22);
            this.sysCmbBxNameConvFldr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sysCmbBxNameConvFldr.Location = new System.Drawing.Point(12, 42);
            this.sysCmbBxNameConvFldr.Size = new System.Drawing.Size(356, 21);
            this.lblAttachNaming.Text = "Attachment naming convention";
            this.lblAttachNaming.Location = new System.Drawing.Point(12, 74);
            this.lblAttachNaming.Size = new System.Drawing.Size(250, 18);
            this.sysCmbAttachNamingConvention.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.sysCmbAttachNamingConvention.Location = new System.Drawing.Point(12, 96);
            this.sysCmbAttachNamingConvention.Size = new System.Drawing.Size(356, 21);
            this.grpNaming.Controls.Add(this.syschbNameConFldr);
            this.grpNaming.Controls.Add(this.sysCmbBxNameConvFldr);
            this.grpNaming.Controls.Add(this.lblAttachNaming);
            this.grpNaming.Controls.Add(this.sysCmbAttachNamingConvention);
            this.button4.Location = new System.Drawing.Point(8, 444);
            this.button4.Size = new System.Drawing.Size(90, 26);
            this.button4.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.button4.Text = "< &Back";
            this.button4.Click += new System.EventHandler(this.button4_Click);
            this.btnNextafterFilter.Location = new System.Drawing.Point(686, 444);
            this.btnNextafterFilter.Size = new System.Drawing.Size(90, 26);
            this.btnNextafterFilter.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnNextafterFilter.Text = "&Extract";
            this.btnNextafterFilter.Click += new System.EventHandler(this.btnNextafterFilter_Click);
            this.tbFilter.Controls.Add(this.grpItemTypes);
            this.tbFilter.Controls.Add(this.grpOptions);
            this.tbFilter.Controls.Add(this.grpFileTypes);
            this.tbFilter.Controls.Add(this.grpDateRange);
            this.tbFilter.Controls.Add(this.grpNaming);
            this.tbFilter.Controls.Add(this.button4);
            this.tbFilter.Controls.Add(this.btnNextafterFilter);
            // 
            // tbMergeJoin: progress and report
            // 
            this.lblProgressbar.Location = new System.Drawing.Point(8, 8);
            this.lblProgressbar.Size = new System.Drawing.Size(400, 18);
            this.progressBarMeregJoin.Location = new System.Drawing.Point(8, 28);
            this.progressBarMeregJoin.Size = new System.Drawing.Size(768, 20);
            this.dataGridView_ExportDisplyReport.AllowUserToAddRows = false;
            this.dataGridView_ExportDisplyReport.ReadOnly = true;
            this.dataGridView_ExportDisplyReport.RowHeadersVisible = false;
            this.dataGridView_ExportDisplyReport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_PST_file_name, this.Column_Item_count, this.Column_duplicate_items, this.Column_Status});
            this.dataGridView_ExportDisplyReport.Location = new System.Drawing.Point(8, 56);
            this.dataGridView_ExportDisplyReport.Size = new System.Drawing.Size(768, 220);
            this.Column_PST_file_name.Name = "Column_PST_file_name";
            this.Column_PST_file_name.HeaderText = "PST | OST | BAK File";
            this.Column_PST_file_name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Item_count.Name = "Column_Item_count";
            this.Column_Item_count.HeaderText = "Items";
            this.Column_duplicate_items.Name = "Column_duplicate_items";
            this.Column_duplicate_items.HeaderText = "Duplicates";
            this.Column_Status.Name = "Column_Status";
            this.Column_Status.HeaderText = "Status";
            this.lblFilePending.Text = "Total files:";
            this.lblFilePending.Location = new System.Drawing.Point(8, 284);
            this.lblFilePending.Size = new System.Drawing.Size(80, 18);
            this.CntNuberofFilePending.Text = "0";
            this.CntNuberofFilePending.Location = new System.Drawing.Point(90, 284);
            this.CntNuberofFilePending.Size = new System.Drawing.Size(80, 18);
            this.lblFileDone.Text = "Done:";
            this.lblFileDone.Location = new System.Drawing.Point(180, 284);
            this.lblFileDone.Size = new System.Drawing.Size(60, 18);
            this.CntLblNumberoffileDone.Text = "0";
            this.CntLblNumberoffileDone.Location = new System.Drawing.Point(240, 284);
            this.CntLblNumberoffileDone.Size = new System.Drawing.Size(80, 18);
            this.lblInProgress.Text = "In progress:";
            this.lblInProgress.Location = new System.Drawing.Point(330, 284);
            this.lblInProgress.Size = new System.Drawing.Size(80, 18);
            this.NumberofInProgress.Text = "0";
            this.NumberofInProgress.Location = new System.Drawing.Point(410, 284);
            this.NumberofInProgress.Size = new System.Drawing.Size(80, 18);
            this.lblError.Text = "Errors:";
            this.lblError.Location = new System.Drawing.Point(500, 284);
            this.lblError.Size = new System.Drawing.Size(60, 18);
            this.NumberofError.Text = "0";
            this.NumberofError.Location = new System.Drawing.Point(560, 284);
            this.NumberofError.Size = new System.Drawing.Size(80, 18);
            this.lblExportDest.Text = "Destination:";
            this.lblExportDest.Location = new System.Drawing.Point(8, 310);
            this.lblExportDest.Size = new System.Drawing.Size(80, 18);
            this.exportDestLinklbl.Location = new System.Drawing.Point(90, 310);
            this.exportDestLinklbl.Size = new System.Drawing.Size(686, 18);
            this.exportDestLinklbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            this.grpBox_ExportReport.Text = "Report";
            this.grpBox_ExportReport.Location = new System.Drawing.Point(8, 334);
            this.grpBox_ExportReport.Size = new System.Drawing.Size(768, 66);
            this.grpBox_ExportReport.Visible = false;
            this.lbl_MergedPSTPath.Text = "Output:";
            this.lbl_MergedPSTPath.Location = new System.Drawing.Point(12, 18);
            this.lbl_MergedPSTPath.Size = new System.Drawing.Size(70, 18);
            this.lnklbl_MergedPSTPathvalue.Location = new System.Drawing.Point(84, 18);
            this.lnklbl_MergedPSTPathvalue.Size = new System.Drawing.Size(670, 18);
            this.lnklbl_MergedPSTPathvalue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            this.lbl_ReportPath.Text = "Report:";
            this.lbl_ReportPath.Location = new System.Drawing.Point(12, 40);
            this.lbl_ReportPath.Size = new System.Drawing.Size(70, 18);
            this.lnklbl_ReportPathvalue.Location = new System.Drawing.Point(84, 40);
            this.lnklbl_ReportPathvalue.Size = new System.Drawing.Size(670, 18);
            this.lnklbl_ReportPathvalue.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
            this.grpBox_ExportReport.Controls.Add(this.lbl_MergedPSTPath);
            this.grpBox_ExportReport.Controls.Add(this.lnklbl_MergedPSTPathvalue);
            this.grpBox_ExportReport.Controls.Add(this.lbl_ReportPath);
            this.grpBox_ExportReport.Controls.Add(this.lnklbl_ReportPathvalue);
            // The export grid and its bar belong to the export path (BatchOSTManager.Export); they stay hidden.
            this.dataGridView_DisplayExport.AllowUserToAddRows = false;
            this.dataGridView_DisplayExport.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_OSTName, this.Column_Mail});
            this.Column_OSTName.Name = "Column_OSTName";
            this.Column_OSTName.HeaderText = "File";
            this.Column_Mail.Name = "Column_Mail";
            this.Column_Mail.HeaderText = "Mails";
            this.dataGridView_DisplayExport.Location = new System.Drawing.Point(8, 404);
            this.dataGridView_DisplayExport.Size = new System.Drawing.Size(300, 30);
            this.dataGridView_DisplayExport.Visible = false;
            this.progressBar_ExportReport.Location = new System.Drawing.Point(320, 404);
            this.progressBar_ExportReport.Size = new System.Drawing.Size(300, 20);
            this.progressBar_ExportReport.Visible = false;
            this.btnstop.Location = new System.Drawing.Point(686, 444);
            this.btnstop.Size = new System.Drawing.Size(90, 26);
            this.btnstop.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnstop.Text = "S&top";
            this.btnstop.Click += new System.EventHandler(this.btnstop_Click);
            this.tbMergeJoin.Controls.Add(this.lblProgressbar);
            this.tbMergeJoin.Controls.Add(this.progressBarMeregJoin);
            this.tbMergeJoin.Controls.Add(this.dataGridView_ExportDisplyReport);
            this.tbMergeJoin.Controls.Add(this.lblFilePending);
            this.tbMergeJoin.Controls.Add(this.CntNuberofFilePending);
            this.tbMergeJoin.Controls.Add(this.lblFileDone);
            this.tbMergeJoin.Controls.Add(this.CntLblNumberoffileDone);
            this.tbMergeJoin.Controls.Add(this.lblInProgress);
            this.tbMergeJoin.Controls.Add(this.NumberofInProgress);
            this.tbMergeJoin.Controls.Add(this.lblError);
            this.tbMergeJoin.Controls.Add(this.NumberofError);
            this.tbMergeJoin.Controls.Add(this.lblExportDest);
            this.tbMergeJoin.Controls.Add(this.exportDestLinklbl);
            this.tbMergeJoin.Controls.Add(this.grpBox_ExportReport);
            this.tbMergeJoin.Controls.Add(this.dataGridView_DisplayExport);
            this.tbMergeJoin.Controls.Add(this.progressBar_ExportReport);
            this.tbMergeJoin.Controls.Add(this.btnstop);
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(792, 530);
            this.MinimumSize = new System.Drawing.Size(808, 569);
            this.Controls.Add(this.tabMergeOST);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = MessageClass.strAppTitle + MessageClass.strAppVersion;
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Display)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sysDataGridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_ExportDisplyReport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_DisplayExport)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown1)).EndInit();
            this.tpAdd.ResumeLayout(false);
            this.tpMerge.ResumeLayout(false);
            this.tpMerge.PerformLayout();
            this.tbFilter.ResumeLayout(false);
            this.tbMergeJoin.ResumeLayout(false);
            this.tabMergeOST.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_AddFile;
        internal System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_AddFolder;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_AddList;
        private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_Search;
        internal System.Windows.Forms.TabControl tabMergeOST;
        internal System.Windows.Forms.TabPage tpAdd;
        internal System.Windows.Forms.TabPage tpMerge;
        internal System.Windows.Forms.TabPage tbFilter;
        internal System.Windows.Forms.TabPage tbMergeJoin;
        private System.Windows.Forms.ToolTip toolTip1;
        internal System.Windows.Forms.ImageList imlTreeIconss;
        private System.Windows.Forms.FolderBrowserDialog openFolderBrowser;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.GroupBox grpSourceType;
        internal System.Windows.Forms.RadioButton rdoPST;
        internal System.Windows.Forms.RadioButton rdoMSG;
        internal System.Windows.Forms.RadioButton rdoOLM;
        internal System.Windows.Forms.RadioButton rdoOLK;
        internal System.Windows.Forms.DataGridView dataGridView_Display;
        private System.Windows.Forms.DataGridViewImageColumn Column_Icon;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_FilePath;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Size;
        internal System.Windows.Forms.PictureBox pictureBox_folder;
        internal System.Windows.Forms.Button button_Remove;
        internal System.Windows.Forms.Button button_RemoveAll;
        private System.Windows.Forms.Button btnPrevious;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Panel panel4;
        internal System.Windows.Forms.RadioButton rdoMergeAllFolders;
        internal System.Windows.Forms.RadioButton rdoMergeSelectedFolders;
        internal System.Windows.Forms.TreeView tveFolderList;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.CheckBox chbExludeDelItems;
        private System.Windows.Forms.CheckBox chbExcludJunksFldr;
        private System.Windows.Forms.Label lblDestination;
        internal System.Windows.Forms.TextBox txtdestMergeNew;
        private System.Windows.Forms.Button btnDestNewPSTPath;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnselectNext;
        private System.Windows.Forms.GroupBox grpItemTypes;
        internal System.Windows.Forms.CheckBox chbMailFilter;
        internal System.Windows.Forms.CheckBox ckbCalFilter;
        internal System.Windows.Forms.CheckBox chbTaskFilter;
        internal System.Windows.Forms.CheckBox chbContactsFilter;
        internal System.Windows.Forms.CheckBox chbJournalFilter;
        private System.Windows.Forms.GroupBox grpOptions;
        internal System.Windows.Forms.RadioButton rdobtnWithinFldr;
        private System.Windows.Forms.RadioButton rdobtnWithoutFldr;
        internal System.Windows.Forms.CheckBox ChkBCreateSingleFldr;
        internal System.Windows.Forms.CheckBox sysSplitPSTChkb;
        internal System.Windows.Forms.NumericUpDown numericUpDown1;
        internal System.Windows.Forms.ComboBox cmbSelectMbGb;
        private System.Windows.Forms.GroupBox grpFileTypes;
        internal System.Windows.Forms.CheckBox chkbxIncludeExcludeOption;
        internal System.Windows.Forms.RadioButton rbtnInclude;
        internal System.Windows.Forms.RadioButton rbtnExclude;
        internal System.Windows.Forms.TextBox txtbxIncludeExclude;
        private System.Windows.Forms.GroupBox grpDateRange;
        private System.Windows.Forms.Button btnAddDateRange;
        internal System.Windows.Forms.DataGridView sysDataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_StartDate;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_EndDate;
        private System.Windows.Forms.GroupBox grpNaming;
        internal System.Windows.Forms.CheckBox syschbNameConFldr;
        internal System.Windows.Forms.ComboBox sysCmbBxNameConvFldr;
        private System.Windows.Forms.Label lblAttachNaming;
        internal System.Windows.Forms.ComboBox sysCmbAttachNamingConvention;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button btnNextafterFilter;
        private System.Windows.Forms.Label lblProgressbar;
        internal System.Windows.Forms.ProgressBar progressBarMeregJoin;
        internal System.Windows.Forms.DataGridView dataGridView_ExportDisplyReport;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_PST_file_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Item_count;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_duplicate_items;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Status;
        private System.Windows.Forms.Label lblFilePending;
        internal System.Windows.Forms.Label CntNuberofFilePending;
        private System.Windows.Forms.Label lblFileDone;
        internal System.Windows.Forms.Label CntLblNumberoffileDone;
        private System.Windows.Forms.Label lblInProgress;
        internal System.Windows.Forms.Label NumberofInProgress;
        private System.Windows.Forms.Label lblError;
        internal System.Windows.Forms.Label NumberofError;
        private System.Windows.Forms.Label lblExportDest;
        internal System.Windows.Forms.LinkLabel exportDestLinklbl;
        internal System.Windows.Forms.GroupBox grpBox_ExportReport;
        internal System.Windows.Forms.Label lbl_MergedPSTPath;
        internal System.Windows.Forms.LinkLabel lnklbl_MergedPSTPathvalue;
        internal System.Windows.Forms.Label lbl_ReportPath;
        internal System.Windows.Forms.LinkLabel lnklbl_ReportPathvalue;
        internal System.Windows.Forms.DataGridView dataGridView_DisplayExport;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_OSTName;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Mail;
        internal System.Windows.Forms.ProgressBar progressBar_ExportReport;
        internal System.Windows.Forms.Button btnstop;
    }
}
