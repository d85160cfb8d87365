using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using TORTEZA.MailExaminerCommon;
using SysFramework.Tools;
using BrireNor.Classes;
using BrireNor.Presenter;
using BrireNor.View;
using log4net;

namespace BrireNor
{
    /// <summary>
    /// The rest of MainForm: its fields, constructor and the members MainForm.cs and the Model call.
    /// </summary>
    public partial class MainForm
    {
        #region Declarations

        private static readonly ILog m_objLogFile = LogManager.GetLogger("MainForm");
        private string CLASS_NAME = "MainForm";

        // Nothing registers the program, so the demo limits stay in force.
        private bool m_IsDemoVersion = true;

        internal MainFormPresenter m_objMainFormPresenter = null;
        internal ExportedPSTDetails m_objExportedPSTDetails = null;

        /// <summary>
        /// Checked folder paths (without the root) kept in step by tveFolderList_AfterCheck.
        /// </summary>
        private ArrayList m_FolderList = new ArrayList();

        /// <summary>
        /// Source file names (no folder, no extension) in grid order; WriterManager reads them by file index.
        /// </summary>
        internal static List<string> FilesName = new List<string>();
        internal static StreamWriter m_strmwrFile = null;

        /// <summary>
        /// Date ranges chosen on the filter page: columns "startdate" and "enddate".
        /// </summary>
        private DataTable dataTable = new DataTable();
        private List<DateTime> startDatelist = new List<DateTime>();
        private List<DateTime> endDateList = new List<DateTime>();
        private DateRange dateRange = null;
        private CheckItemType checkItemType = new CheckItemType();

        private bool m_bProcesBeforFilter = false;
        private bool m_folderprocess = false;
        private bool m_fileCorruptedMsg = false;
        private bool m_flagSelectedFolder = false;
        private bool m_newpstcreate = false;
        private bool m_isScanDone = false;
        private bool m_filterType = false;
        private bool m_bProcessFlag = false;
        private bool m_bProcessFlagStart = false;

        internal bool m_ExcludeDeletedItems = false;
        internal bool m_ExcludeJunksFolder = false;
        internal bool processCompleted = false;
        internal bool IsStopCliked = false;
        internal bool withoutlook = false;
        internal string m_DestinationPath = "";
        internal string m_ReportDestPath = "";
        internal string m_OutlookProfName = "";
        private string m_destinationDirPath = "";

        #endregion

        public MainForm()
        {
            InitializeComponent();
            // Under Mono a control has a window only once shown, and without one InvokeRequired is
            // false. The scan and extraction workers test InvokeRequired on these (a page not yet
            // shown, or hidden), so their windows are made now.
            foreach (Control control in new Control[] { tveFolderList, dataGridView_DisplayExport, progressBar_ExportReport })
            {
                IntPtr handle = control.Handle;
            }
            dataTable.Columns.Add("startdate", typeof(DateTime));
            dataTable.Columns.Add("enddate", typeof(DateTime));
            m_objMainFormPresenter = new MainFormPresenter(this, m_IsDemoVersion);
        }

        #region Scan and extraction

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objBagW_DoWork(object sender, DoWorkEventArgs e)
        {
            // While the readers fill the tree, btnselectNext_Click refuses to go on.
            m_folderprocess = true;
            m_objMainFormPresenter.m_objBatchOSTManager.MergeJoin();
        }

        /// <summary>
        /// Runs on the UI thread before extraction: the progress bar starts from nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetProgress()
        {
            processCompleted = false;
            progressBarMeregJoin.Value = 0;
            lblProgressbar.Text = "Extracting attachments...";
        }

        /// <summary>
        /// Runs on the UI thread before extraction: the report of an earlier run is cleared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearExportReport()
        {
            dataGridView_ExportDisplyReport.Rows.Clear();
            grpBox_ExportReport.Visible = false;
        }

        /// <summary>
        /// Empties a folder (files and sub-folders) and keeps the folder itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ProcessTempPath(string p_strFolderPath)
        {
            if (!Directory.Exists(p_strFolderPath))
                return;
            foreach (string file in Directory.GetFiles(p_strFolderPath))
                File.Delete(file);
            foreach (string folder in Directory.GetDirectories(p_strFolderPath))
                Directory.Delete(folder, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnstop_Click(object sender, EventArgs e)
        {
            // After completion the button reads "Close".
            if (btnstop.Text == "C&lose")
            {
                Close();
                return;
            }
            IsStopCliked = true;
            m_objMainFormPresenter.Mpresenter_StopProcess();
        }

        #endregion

        #region Naming conventions

        private List<string> GetNamingConvFrmXML()
        {
            return GetNamingConvFrmXML(MessageClass.NamingConvXMLFilePath);
        }

        private List<string> GetNamingConvAttachFrmXML()
        {
            return GetNamingConvFrmXML(MessageClass.NamingConvAttachXMLFilePath);
        }

        /// <summary>
        /// Reads the Name attribute of each NamingConvention element of XML\&lt;file&gt; beside the program.
        /// </summary>
        private List<string> GetNamingConvFrmXML(string p_strFileName)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", p_strFileName);
            return XDocument.Load(path).Root.Elements("NamingConvention").Select(item => (string)item.Attribute("Name")).ToList();
        }

        private void AddNamingConvToComboBox(List<string> p_Items)
        {
            sysCmbBxNameConvFldr.Items.AddRange(p_Items.ToArray());
            if (sysCmbBxNameConvFldr.Items.Count > 0)
                sysCmbBxNameConvFldr.SelectedIndex = 0;
        }

        private void AddNamingConvAtachToComboBox(List<string> p_Items)
        {
            sysCmbAttachNamingConvention.Items.AddRange(p_Items.ToArray());
            if (sysCmbAttachNamingConvention.Items.Count > 0)
                sysCmbAttachNamingConvention.SelectedIndex = 0;
        }

        #endregion

        #region Source type and file list

        private void rdoSourceType_CheckedChanged(object sender, EventArgs e)
        {
            UserInput.ISPST = rdoPST.Checked;
            UserInput.ISMSG = rdoMSG.Checked;
            UserInput.ISOLM = rdoOLM.Checked;
            UserInput.ISOLK = rdoOLK.Checked;
        }

        /// <summary>
        /// Open-dialog filter for the chosen source type.
        /// </summary>
        private string SourceFileFilter()
        {
            if (UserInput.ISMSG)
                return "MSG Files (*.msg)|*.msg";
            if (UserInput.ISOLM)
                return "OLM Files (*.olm)|*.olm";
            if (UserInput.ISOLK)
                return "OLK Message Files and DMG Images|*.olk15Message;*.olk14Message;*.olk15MsgSource;*.dmg";
            return "Outlook Data Files (*.pst;*.ost;*.bak)|*.pst;*.ost;*.bak";
        }

        private void ToolStripMenuItem_AddFile_Click(object sender, EventArgs e)
        {
            openFileDialog.Filter = SourceFileFilter();
            openFileDialog.Multiselect = true;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            foreach (string file in openFileDialog.FileNames)
                m_objMainFormPresenter.AddFile(file);
            m_objMainFormPresenter.EnableRemovebtns();
            if (m_objMainFormPresenter.fileAlredyAdded)
            {
                SysUtil.ShowAlert(MessageClass.strAppTitle, "Few added files are already exist in the list. Duplicate files will be skipped.", Choice.Ok, IconType.Warning);
                m_objMainFormPresenter.fileAlredyAdded = false;
            }
        }

        private void ToolStripMenuItem_AddFolder_Click(object sender, EventArgs e)
        {
            openFolderBrowser.ShowNewFolderButton = false;
            if (openFolderBrowser.ShowDialog() != DialogResult.OK)
                return;
            pictureBox_folder.Visible = true;
            Application.DoEvents();
            m_objMainFormPresenter.AddFolder(openFolderBrowser.SelectedPath);
        }

        private void ToolStripMenuItem_AddList_Click(object sender, EventArgs e)
        {
            openFileDialog.Filter = "List Files (*.csv;*.txt)|*.csv;*.txt|All Files (*.*)|*.*";
            openFileDialog.Multiselect = false;
            if (openFileDialog.ShowDialog() != DialogResult.OK)
                return;
            m_objMainFormPresenter.AddCSVFile(openFileDialog.FileName);
            m_objMainFormPresenter.EnableRemovebtns();
        }

        private void ToolStripMenuItem_Search_Click(object sender, EventArgs e)
        {
            using (SearchFilesForm searchFilesForm = new SearchFilesForm(m_objMainFormPresenter))
            {
                searchFilesForm.ShowDialog(this);
            }
        }

        private void button_Remove_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridView_Display.SelectedRows)
            {
                RemoveMsgCopy(row);
                dataGridView_Display.Rows.Remove(row);
            }
            m_objMainFormPresenter.EnableRemovebtns();
        }

        private void button_RemoveAll_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dataGridView_Display.Rows)
                RemoveMsgCopy(row);
            dataGridView_Display.Rows.Clear();
            m_objMainFormPresenter.EnableRemovebtns();
        }

        /// <summary>
        /// An added MSG file is scanned from its copy in UserInput.TempPath, so the copy goes with the row.
        /// </summary>
        private void RemoveMsgCopy(DataGridViewRow p_Row)
        {
            if (!UserInput.ISMSG || UserInput.TempPath == null)
                return;
            string copy = Path.Combine(UserInput.TempPath, Path.GetFileName(p_Row.Cells[1].Value.ToString()));
            if (File.Exists(copy))
                File.Delete(copy);
        }

        private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string folder = ((LinkLabel)sender).Text;
            try
            {
                if (Directory.Exists(folder))
                    Process.Start(folder);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " LinkLabel_LinkClicked()->", ex);
            }
        }

        #endregion
    }
}
