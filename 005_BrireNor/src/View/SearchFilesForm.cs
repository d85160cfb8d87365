/*
 * A dialog that fills a bound DataTable from a search running off the UI thread, then passes the
 * rows the user ticks to the main form's presenter. A search starts in btnSearch_Click with the
 * combo box text and the sub-folder option. Each hit comes back through the presenter's eFileFound
 * event. The handler moves it onto the UI thread before AddRow writes it into m_dtFiles, which the
 * grid shows. Stop and Close only raise the static UserInput.ISStop flag, which is shared with any
 * running search, and each new search lowers it again.
 */
using System;
using System.Data;
using System.Windows.Forms;
using BrireNor.Classes;
using BrireNor.Presenter;

namespace BrireNor.View
{
    /// <summary>
    /// Searches a drive (or all drives) for files of the chosen source type and adds the checked
    /// ones to the main grid. The search itself is AddFileWithSearchOptionPresenter's.
    /// </summary>
    public class SearchFilesForm : Form
    {
        internal PictureBox searchfilepicimg;
        internal Button button1;
        internal Button Addfilebtn;
        internal bool IsGridEmpty = true;
        internal ComboBox cmbDrives;
        internal CheckBox chkSubFolders;
        internal Button btnSearch;
        private Button btnClose;
        internal DataGridView dgvSearchResult;
        private DataGridViewCheckBoxColumn Column_Select;
        private DataGridViewTextBoxColumn Column_FileName;
        private DataGridViewTextBoxColumn Column_FilePath;
        private DataGridViewTextBoxColumn Column_FileSize;

        internal DataTable m_dtFiles = new DataTable();
        internal AddFileWithSearchOptionPresenter m_objPresenter;
        private MainFormPresenter m_objMainFormPresenter;

        public SearchFilesForm(MainFormPresenter p_objMainFormPresenter)
        {
            InitializeComponent();
            m_objMainFormPresenter = p_objMainFormPresenter;
            // These names are the keys used by the grid columns' DataPropertyName values and by
            // the row lookups in Addfilebtn_Click. Renaming one here without the others leaves a
            // grid column empty and makes the lookup throw.
            m_dtFiles.Columns.Add("Select All", typeof(bool));
            m_dtFiles.Columns.Add("File Name", typeof(string));
            m_dtFiles.Columns.Add("File Path", typeof(string));
            m_dtFiles.Columns.Add("File Size(MB)", typeof(string));
            dgvSearchResult.DataSource = m_dtFiles;
            m_objPresenter = new AddFileWithSearchOptionPresenter(this);
            m_objPresenter.eFileFound += SearchPresenter_eFileFound;
            // This entry is added before the presenter's drives, so it comes first. ProcessSearch
            // receives the combo text, so this exact string is what a search over every drive
            // gets.
            cmbDrives.Items.Add("All Drive");
            m_objPresenter.AddAllDrivesToComboBox(ref cmbDrives);
        }

        private void InitializeComponent()
        {
            this.cmbDrives = new ComboBox();
            this.chkSubFolders = new CheckBox();
            this.btnSearch = new Button();
            this.button1 = new Button();
            this.searchfilepicimg = new PictureBox();
            this.dgvSearchResult = new DataGridView();
            this.Column_Select = new DataGridViewCheckBoxColumn();
            this.Column_FileName = new DataGridViewTextBoxColumn();
            this.Column_FilePath = new DataGridViewTextBoxColumn();
            this.Column_FileSize = new DataGridViewTextBoxColumn();
            this.Addfilebtn = new Button();
            this.btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvSearchResult)).BeginInit();
            this.SuspendLayout();
            // A drive from the list, "All Drive", or a folder typed in.
            this.cmbDrives.Location = new System.Drawing.Point(12, 12);
            this.cmbDrives.Size = new System.Drawing.Size(220, 21);
            this.chkSubFolders.Text = "Search in sub-folders";
            this.chkSubFolders.Checked = false;
            this.chkSubFolders.Location = new System.Drawing.Point(244, 12);
            this.chkSubFolders.Size = new System.Drawing.Size(160, 22);
            this.btnSearch.Text = "&Search";
            this.btnSearch.Location = new System.Drawing.Point(412, 10);
            this.btnSearch.Size = new System.Drawing.Size(80, 25);
            this.btnSearch.Click += new EventHandler(this.btnSearch_Click);
            this.button1.Text = "S&top";
            this.button1.Enabled = false;
            this.button1.Location = new System.Drawing.Point(500, 10);
            this.button1.Size = new System.Drawing.Size(80, 25);
            this.button1.Click += new EventHandler(this.button1_Click);
            this.searchfilepicimg.Location = new System.Drawing.Point(590, 10);
            this.searchfilepicimg.Size = new System.Drawing.Size(24, 24);
            this.searchfilepicimg.Visible = false;
            this.dgvSearchResult.AutoGenerateColumns = false;
            this.dgvSearchResult.AllowUserToAddRows = false;
            this.dgvSearchResult.AllowUserToDeleteRows = false;
            this.dgvSearchResult.RowHeadersVisible = false;
            this.dgvSearchResult.Columns.AddRange(new DataGridViewColumn[] {
            this.Column_Select, this.Column_FileName, this.Column_FilePath, this.Column_FileSize});
            this.dgvSearchResult.Location = new System.Drawing.Point(12, 44);
            this.dgvSearchResult.Size = new System.Drawing.Size(600, 300);
            this.dgvSearchResult.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Column_Select.DataPropertyName = "Select All";
            this.Column_Select.HeaderText = "";
            this.Column_Select.Width = 30;
            this.Column_FileName.DataPropertyName = "File Name";
            this.Column_FileName.HeaderText = "File Name";
            this.Column_FileName.ReadOnly = true;
            this.Column_FileName.Width = 160;
            this.Column_FilePath.DataPropertyName = "File Path";
            this.Column_FilePath.HeaderText = "File Path";
            this.Column_FilePath.ReadOnly = true;
            this.Column_FilePath.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_FileSize.DataPropertyName = "File Size(MB)";
            this.Column_FileSize.HeaderText = "Size (KB)";
            this.Column_FileSize.ReadOnly = true;
            this.Column_FileSize.Width = 80;
            this.Addfilebtn.Text = "&Add Files";
            this.Addfilebtn.Enabled = false;
            this.Addfilebtn.Location = new System.Drawing.Point(444, 352);
            this.Addfilebtn.Size = new System.Drawing.Size(80, 25);
            this.Addfilebtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Addfilebtn.Click += new EventHandler(this.Addfilebtn_Click);
            this.btnClose.Text = "&Close";
            this.btnClose.Location = new System.Drawing.Point(532, 352);
            this.btnClose.Size = new System.Drawing.Size(80, 25);
            this.btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);
            this.ClientSize = new System.Drawing.Size(624, 388);
            this.Controls.Add(this.cmbDrives);
            this.Controls.Add(this.chkSubFolders);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.searchfilepicimg);
            this.Controls.Add(this.dgvSearchResult);
            this.Controls.Add(this.Addfilebtn);
            this.Controls.Add(this.btnClose);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Search Files";
            ((System.ComponentModel.ISupportInitialize)(this.dgvSearchResult)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Called when the search ends: the Add button needs at least one found file.
        /// </summary>
        internal void CheckForDGVZeroItem()
        {
            IsGridEmpty = m_dtFiles.Rows.Count == 0;
        }

        private void SearchPresenter_eFileFound(string p_strFilePath)
        {
            // Raised on the search worker; the table is bound to the grid, so it is filled on the UI thread.
            Invoke(new Action(() => m_objPresenter.AddRow(ref m_dtFiles, p_strFilePath)));
        }

        internal void btnSearch_Click(object sender, EventArgs e)
        {
            UserInput.ISStop = false;
            m_dtFiles.Rows.Clear();
            Addfilebtn.Enabled = false;
            button1.Enabled = true;
            m_objPresenter.ProcessSearch(cmbDrives.Text, chkSubFolders.Checked);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            UserInput.ISStop = true;
        }

        internal void Addfilebtn_Click(object sender, EventArgs e)
        {
            // Commits a check box that is still being edited, so the last tick reaches its DataRow
            // before the loop reads it; otherwise that file would be left out.
            dgvSearchResult.EndEdit();
            foreach (DataRow row in m_dtFiles.Rows)
            {
                if ((bool)row["Select All"])
                    m_objMainFormPresenter.AddFile((string)row["File Path"]);
            }
            m_objMainFormPresenter.EnableRemovebtns();
            // Read once, after every AddFile call, so one warning covers all the duplicates; then
            // cleared so the next add starts without it.
            if (m_objMainFormPresenter.fileAlredyAdded)
            {
                SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppTitle, "Few added files are already exist in the list. Duplicate files will be skipped.", SysFramework.Tools.Choice.Ok, SysFramework.Tools.IconType.Warning);
                m_objMainFormPresenter.fileAlredyAdded = false;
            }
            Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            UserInput.ISStop = true;
            Close();
        }
    }
}
