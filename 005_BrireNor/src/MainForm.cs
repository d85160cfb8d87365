/*
 * Drives the main form's wizard pages, which turn a list of added mailbox files into an attachment
 * extraction run. btnNext_Click leaves the file list for the folder tree, clears the old scan
 * state and starts a background scan. Tree check events keep m_FolderList matched to the checked
 * nodes, and btnselectNext_Click decides whether the user may move on to the filter page.
 * btnNextafterFilter_Click copies the filter choices into static MessageClass settings and a new
 * CheckItemType, and a BackgroundWorker then passes m_FolderList, the item types and the
 * date-range dataTable to the batch manager's ExtractAttachmentStart. Completion handlers reset
 * flags, turn the stop button into a close button and delete temporary folders, while the Back
 * buttons return to earlier tabs and stop scans.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml.Linq;
using TORTEZA.MailExaminerCommon;
using SysFramework.Tools;
using BrireNor.Classes;
using BrireNor.Properties;
using log4net;
using BrireNor.View;

namespace BrireNor
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Moves from the folder-tree page to the filter page after reloading the naming-convention
        /// lists and copying the two exclude checkboxes into fields. The move is refused in four
        /// cases: m_folderprocess is still set by a running scan, the last scan produced an empty
        /// tree (m_fileCorruptedMsg), the user's last tree action was an uncheck that left no
        /// folders listed, or the destination box is empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnselectNext_Click(object sender, EventArgs e)
        {
            // A failure while loading the naming conventions is swallowed, so the checks below
            // still run and the page can open with empty combo boxes.
            try
            {
                // Journal items are not offered for OLM or OLK input. The checkbox is hidden and
                // also unchecked, so btnNextafterFilter_Click never sets bCkhJournal for those
                // formats.
                if (UserInput.ISOLM || UserInput.ISOLK)
                {
                    chbJournalFilter.Visible = false;
                    chbJournalFilter.Checked = false;
                }
                else
                {
                    chbJournalFilter.Visible = true;
                }
                m_bProcesBeforFilter = true;
                // Both naming combo boxes are emptied before they are refilled, so repeated visits
                // to the filter page do not append the XML entries a second time.
                if (sysCmbBxNameConvFldr.Items.Count > 0)
                {
                    sysCmbBxNameConvFldr.Items.Clear();
                }

                if (sysCmbAttachNamingConvention.Items.Count > 0)
                {
                    sysCmbAttachNamingConvention.Items.Clear();
                }

                var items = GetNamingConvFrmXML();
                AddNamingConvToComboBox(items);

                var itemsAttach = GetNamingConvAttachFrmXML();
                AddNamingConvAtachToComboBox(itemsAttach);
            }
            catch (Exception)
            {
            }

            // btnNextafterFilter_Click sets these two fields again from the same checkboxes just
            // before extraction.
            if (chbExludeDelItems.Checked)
            {
                m_ExcludeDeletedItems = true;
            }
            else
            {
                m_ExcludeDeletedItems = false;
            }

            if (chbExcludJunksFldr.Checked)
            {
                m_ExcludeJunksFolder = true;
            }
            else
            {
                m_ExcludeJunksFolder = false;
            }
            if (m_folderprocess)
            {
                SysUtil.ShowAlert(MessageClass.strAppName, "Folders are still loading, Please do not proceed.");
            }
            else if (m_fileCorruptedMsg)
            {
                SysUtil.ShowAlert(MessageClass.strAppName,
                                  "File is highly corrupted so you can't proceed.");
            }
            else if (m_flagSelectedFolder && m_FolderList.Count == 0)
            {
                // m_flagSelectedFolder is set when a node is unchecked and cleared when one is
                // checked, so this alert appears only when the last change was an uncheck that
                // emptied m_FolderList.
                SysUtil.ShowAlert(MessageClass.strAppName,
                                  "There is no Folder(s) selected. Please select Folder(s) for extract attachment.");
            }
            else
            {
                m_newpstcreate = true;

                // btnNext_Click fills this box with the desktop path, and btnDestNewPSTPath_Click
                // clears it when the chosen folder cannot be written. An empty box here therefore
                // means a rejected or erased destination.
                if (txtdestMergeNew.Text == "")
                {
                    SysUtil.ShowAlert(MessageClass.strAppName, "Destination path should not be empty.");
                }
                else
                {
                    sysSplitPSTChkb.Enabled = true;
                    m_OutlookProfName = "";
                    // This is the grey placeholder text. btnNextafterFilter_Click treats this
                    // exact string as no input when include/exclude filtering is ticked.
                    txtbxIncludeExclude.Text = "( For Example txt,doc,pdf )";
                    txtbxIncludeExclude.ForeColor = SystemColors.GrayText;
                    tabMergeOST.SelectedTab = tbFilter;
                }
            }
        }

        /// <summary>
        /// Returns from the folder tree to the file list page, but only after a Yes answer;
        /// answering No changes nothing. It stops the running scan, removes the tree's root node,
        /// re-enables adding files and resets the folder choice to all folders.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnBack_Click(object sender, EventArgs e)
        {
            try
            {
                if (SysUtil.ShowAlert(MessageClass.strAppName,
                                      "Are you sure that you want to go back ? If you go back scan data will be clear.", Choice.YesNo,
                                      IconType.Exclamation) == DialogResult.No)
                {
                    return;
                }
                btnPrevious.Visible = true;
                ToolStripMenuItem_AddFile.Enabled = true;
                ToolStripMenuItem_AddFolder.Enabled = true;
                stopScan();
                m_isScanDone = false;
                tabMergeOST.SelectedTab = tpAdd;
                if (tveFolderList.Nodes.Count > 0)
                {
                    // Each scan builds one root node, so removing index 0 empties the tree for the
                    // next scan.
                    tveFolderList.Nodes.RemoveAt(0);
                }
                pictureBox1.Visible = true;
                rdoMergeAllFolders.Checked = true;
                m_flagSelectedFolder = false;
            }
            catch (Exception)
            {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void stopScanSet()
        {
            m_objMainFormPresenter.m_objBatchOSTManager.stopScanSet(false);
        }

        /// <summary>
        /// Asks the batch manager to stop the file scan and clears m_folderprocess, so
        /// btnselectNext_Click stops reporting that folders are loading. If the stop call throws,
        /// the error is logged and the flag and busy picture keep their state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void stopScan()
        {
            try
            {
                m_objMainFormPresenter.m_objBatchOSTManager.stopScanFile(true);
                m_folderprocess = false;
                pictureBox1.Visible = false;
            }
            catch (Exception excep)
            {
                m_objLogFile.Error("stopScan()-> :" + excep.Message);
            }
        }

        /// <summary>
        /// Goes back from the filter page to the folder tree. It clears m_bProcesBeforFilter and
        /// m_filterType and empties both naming combo boxes, which btnselectNext_Click refills on
        /// the next forward move.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void button4_Click(object sender, EventArgs e)
        {
            try
            {
                m_bProcesBeforFilter = false;
                tabMergeOST.SelectedTab = tpMerge;
                m_filterType = false;
                if (sysCmbBxNameConvFldr.Items.Count > 0)
                {
                    sysCmbBxNameConvFldr.Items.Clear();
                }

                if (sysCmbAttachNamingConvention.Items.Count > 0)
                {
                    sysCmbAttachNamingConvention.Items.Clear();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Handles the remove-duplicate form's skip-checkbox event. DoEvents first lets pending UI
        /// messages run before any modal alert. A false value means every criterion was cleared,
        /// and only then is the warning shown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveDuplicateform_EventcheckChangeSkipCheckbox(bool val)
        {
            Application.DoEvents();
            try
            {
                if (val == false)
                {
                    SysUtil.ShowAlert(MessageClass.strAppTitle,
                                      "You have unselected all the criteria for remove duplicate,so It will not remove duplicate items.",
                                      Choice.Ok, IconType.Warning);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Lets the user pick a destination folder and tests write access by creating a randomly
        /// named file in it with DeleteOnClose, so the test file disappears when the using block
        /// disposes it. If the creation throws for any reason, the folder is rejected and both the
        /// textbox and m_DestinationPath are cleared. Cancelling the dialog keeps the earlier path.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnDestNewPSTPath_Click(object sender, EventArgs e)
        {
            try
            {
                openFolderBrowser.ShowNewFolderButton = true;
                DialogResult result = openFolderBrowser.ShowDialog();
                if (result == DialogResult.OK)
                {
                    txtdestMergeNew.Text = openFolderBrowser.SelectedPath;
                    m_DestinationPath = txtdestMergeNew.Text;
                    m_destinationDirPath = "";
                    try
                    {
                        using (
                            File.Create(
                                m_DestinationPath + "\\" + Path.GetRandomFileName(), 1, FileOptions.DeleteOnClose))
                        {
                        }
                    }
                    catch
                    {
                        SysUtil.ShowAlert(MessageClass.strAppTitle, "Access denied on selected destination.", Choice.Ok,
                                          IconType.Error);
                        txtdestMergeNew.Text = "";
                        m_DestinationPath = "";
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Moves from the file list to the folder tree page. It stops any earlier scan, clears the
        /// old tree and the folder list, resets every destination path to the desktop and requires
        /// at least one grid row. It then collects the file names and starts a BackgroundWorker
        /// scan, whose end is handled by F_objBagW_RunWorkerCompleted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // The demo notice here covers PST, OLM and configured Outlook input; MSG and OLK
                // get their own notice in btnNextafterFilter_Click.
                if (m_IsDemoVersion)
                {
                    if (UserInput.ISPST || UserInput.ISOLM || UserInput.OptoutlookConfigure)
                        SysUtil.ShowAlert(MessageClass.strAppTitle,
                                          "Demo Version will Consider First 5 Files and Extract 25 Attachments per File.",
                                          Choice.Ok, IconType.Warning);
                }

                chbExludeDelItems.Visible = false;
                chbExcludJunksFldr.Visible = false;

                btnPrevious.Visible = false;
                
                m_flagSelectedFolder = false;
                try
                {
                    // Any failure while stopping the old scan or clearing the tree is ignored, so
                    // the page change continues.
                    stopScan();
                    if (tveFolderList.Nodes.Count > 0)
                        tveFolderList.Nodes.RemoveAt(0);
                }
                catch (Exception)
                {
                }

                stopScanSet();

                // The busy picture appears and adding files is blocked only when files exist.
                // F_objBagW_RunWorkerCompleted hides the picture again, and btnBack_Click
                // re-enables the menu items.
                if (dataGridView_Display.RowCount > 0)
                {
                    pictureBox1.Visible = true;
                    ToolStripMenuItem_AddFile.Enabled = false;
                    ToolStripMenuItem_AddFolder.Enabled = false;
                }
                string desktopDir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                txtdestMergeNew.Text = desktopDir;
                m_DestinationPath = desktopDir;
                m_ReportDestPath = desktopDir;
                // tveFolderList_AfterCheck fills m_FolderList as nodes are checked, so paths from
                // an earlier file must not remain.
                m_FolderList.Clear();

                Application.DoEvents();
                // With an empty grid the desktop path has already been set, but no scan starts and
                // the page does not change.
                if (dataGridView_Display.RowCount < 1)
                {
                    SysUtil.ShowAlert(MessageClass.strAppTitle, "Please add at least One file to proceed.", Choice.Ok,
                                      IconType.Warning);
                    return;
                }
                // For MSG or OLK input added file by file, the folder-choice radios and panel4 are
                // hidden and the tree moves up to y=15 to use their space. Every other case shows
                // them and keeps the tree at y=38.
                if (UserInput.ISMSG || UserInput.ISOLK)
                {
                    chbExludeDelItems.Visible = false;
                    chbExcludJunksFldr.Visible = false;
                    if (UserInput.IsAddFile)
                    {
                        rdoMergeAllFolders.Visible = false;
                        rdoMergeSelectedFolders.Visible = false;
                        panel4.Visible = false;
                        tveFolderList.Size = new Size(740, 241);
                        tveFolderList.Location = new Point(9, 15);
                    }
                    else
                    {
                        rdoMergeAllFolders.Visible = true;
                        rdoMergeSelectedFolders.Visible = true;
                        panel4.Visible = true;
                        tveFolderList.Size = new Size(740, 241);
                        tveFolderList.Location = new Point(9, 38);
                    }
                }
                else
                {
                    tveFolderList.Size = new Size(740, 241);
                    tveFolderList.Location = new Point(9, 38);
                    chbExludeDelItems.Visible = false;
                    chbExcludJunksFldr.Visible = false;
                    rdoMergeAllFolders.Visible = true;
                    rdoMergeSelectedFolders.Visible = true;
                    panel4.Visible = true;
                }
                Application.DoEvents();
                FilesName.Clear();
                foreach (DataGridViewRow dgvr in dataGridView_Display.Rows)
                {
                    // Column 1 holds each file's path, and only the name without its extension is
                    // kept; for example, C:\mail\box.pst becomes box. A null cell throws here, and
                    // the outer catch logs the error, which ends the method before the scan
                    // starts.
                    string files = dgvr.Cells[1].Value.ToString();
                    files = Path.GetFileNameWithoutExtension(@files);
                    FilesName.Add(files);
                }

                // Selected-folders mode is forced and both radios are hidden, so the folder choice
                // comes only from the checked tree nodes in m_FolderList.
                rdoMergeSelectedFolders.Checked = true;
                rdoMergeAllFolders.Checked = false;

                rdoMergeSelectedFolders.Visible = false;
                rdoMergeAllFolders.Visible = false;

                // The worker is a local object. Because it is started from the UI thread, its
                // completion handler runs on that thread and may change controls directly.
                var FBagW = new BackgroundWorker();
                FBagW.DoWork += f_objBagW_DoWork;
                FBagW.RunWorkerCompleted += F_objBagW_RunWorkerCompleted;
                FBagW.RunWorkerAsync();
                m_isScanDone = true;
                tabMergeOST.SelectedTab = tpMerge;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " btnNext_Click()->", ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread when the folder scan ends. It clears m_folderprocess and the busy
        /// picture and records in m_fileCorruptedMsg whether the scan produced no tree nodes;
        /// btnselectNext_Click then uses that flag to block the filter page. OLK files added one at
        /// a time are shown collapsed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void F_objBagW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if ((UserInput.ISOLK && UserInput.IsAddFile)) tveFolderList.CollapseAll();
            m_folderprocess = false;
            pictureBox1.Visible = false;
            if (tveFolderList.Nodes.Count < 1)
            {
                SysUtil.ShowAlert(MessageClass.strAppTitle,
                                  "The file is highly corrupted. Please add the healthy file.", Choice.Ok, IconType.Warning);
                m_fileCorruptedMsg = true;
            }
            else
            {
                m_fileCorruptedMsg = false;
            }
        }

        /// <summary>
        /// Runs on both checking and unchecking because Checked is not tested. In either case the
        /// tree is enabled and both exclude checkboxes are ticked and enabled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void rdoMergeSelectedFolders_CheckedChanged(object sender, EventArgs e)
        {
            tveFolderList.Enabled = true;
            chbExludeDelItems.Checked = true;
            chbExludeDelItems.Enabled = true;
            chbExcludJunksFldr.Checked = true;
            chbExcludJunksFldr.Enabled = true;
        }

        /// <summary>
        /// Disables the tree whatever the radio state and forces an AfterCheck pass from the root.
        /// If the root is already checked, it is unchecked and then checked again, so the handler
        /// first removes the paths through the cascade and then adds them back for the whole tree.
        /// An empty tree makes Nodes[0] throw, and the error is logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void rdoMergeAllFolders_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rdoMergeAllFolders.Checked)
                {
                    chbExcludJunksFldr.Enabled = true;
                    chbExcludJunksFldr.Checked = true;
                    chbExludeDelItems.Enabled = true;
                    chbExludeDelItems.Checked = true;
                }
                tveFolderList.Enabled = false;
                TreeNode tn = tveFolderList.Nodes[0];
                if (tn.Checked == true)
                {
                    tn.Checked = false;
                    tn.Checked = true;
                }
                else
                {
                    tn.Checked = true;
                }
            }
            catch (Exception excep)
            {
                m_objLogFile.Error(CLASS_NAME + " rdoMergeAllFolders_CheckedChanged()->", excep);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tveFolderList_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeNode topParent = null;
            topParent = getRootFolder(e.Node);
            string path = e.Node.FullPath;
            path = path.Substring(path.IndexOf('\\') + 1);
        }

        /// <summary>
        /// Follows Parent links up to the top of the tree. A node without a parent is returned as
        /// it is, so a non-null input never yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TreeNode getRootFolder(TreeNode p_node)
        {
            TreeNode tmpNode = p_node;
            TreeNode parentNode = p_node;
            while (tmpNode.Parent != null)
            {
                parentNode = tmpNode.Parent;
                tmpNode = parentNode;
            }
            return parentNode;
        }

        /// <summary>
        /// Turns the filter page into run settings and starts extraction. Static MessageClass flags
        /// receive the hierarchy, include/exclude, single-folder, size-limit and naming options,
        /// and a new CheckItemType receives the ticked item kinds. The progress tab then opens and
        /// a BackgroundWorker runs F_objBGWork_DoWork. A failed check shows an alert and returns
        /// before the worker starts, but MessageClass values written earlier in the method keep
        /// their new settings.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnNextafterFilter_Click(object sender, EventArgs e)
        {
            // The button is relabelled here because F_objBGWork_RunWorkerCompleted turns it into a
            // Close button at the end of each run.
            btnstop.Text = "S&top";

            toolTip1.SetToolTip(btnstop, "Stop Extraction (Alt+T)");
            // Cleared on every run, so a size limit applies only when sysSplitPSTChkb is ticked
            // below.
            MessageClass.ExtractAttachmentUpTo = false;
            checkItemType = new CheckItemType();
            // Only the first column header follows the input type; if none of these flags is set,
            // the header keeps its earlier text.
            if(UserInput.ISPST) this.dataGridView_ExportDisplyReport.Columns[0].HeaderText = "PST | OST | BAK File";
            if (UserInput.ISMSG) this.dataGridView_ExportDisplyReport.Columns[0].HeaderText = "MSG File";
            if (UserInput.ISOLM) this.dataGridView_ExportDisplyReport.Columns[0].HeaderText = "OLM File";
            if (UserInput.ISOLK) this.dataGridView_ExportDisplyReport.Columns[0].HeaderText = "OLK File";
            // The two hierarchy flags are always set as opposites of each other.
            if (rdobtnWithinFldr.Checked)
            {
                MessageClass.MaintainFolderHierarchy = true;
                MessageClass.ISNoFldrHirarchy = false;
            }
            else
            {
                MessageClass.MaintainFolderHierarchy = false;
                MessageClass.ISNoFldrHirarchy = true;
            }
            // The extension text and the include/exclude mode are copied whether or not filtering
            // is on; FileType alone records whether they apply.
            if (chkbxIncludeExcludeOption.Checked)
            {
                MessageClass.FileType = true;
                MessageClass.filesExtensionString = txtbxIncludeExclude.Text;
                if (rbtnInclude.Checked)
                {
                    MessageClass.include = true;
                    MessageClass.exclude = false;
                }
                else
                {
                    MessageClass.include = false;
                    MessageClass.exclude = true;
                }
            }
            else
            {
                MessageClass.FileType = false;
                MessageClass.filesExtensionString = txtbxIncludeExclude.Text;
                if (rbtnInclude.Checked)
                {
                    MessageClass.include = true;
                    MessageClass.exclude = false;
                }
                else
                {
                    MessageClass.include = false;
                    MessageClass.exclude = true;
                }
            }
            if (this.ChkBCreateSingleFldr.Checked)
            {
                MessageClass.CreateSingleFolder = true;
            }
            else
            {
                MessageClass.CreateSingleFolder = false;
            }
            if (chkbxIncludeExcludeOption.Checked)
            {
                // The grey placeholder counts as empty, so the example list can never be used as a
                // real filter.
                if (txtbxIncludeExclude.Text.Equals("( For Example txt,doc,pdf )") || txtbxIncludeExclude.Text.Equals(""))
                {
                    SysUtil.ShowAlert(MessageClass.strAppName, "Please enter the file types that you want to Exclude/Include");
                    return;
                }

            }
            
            if (chbExludeDelItems.Checked)
            {
                m_ExcludeDeletedItems = true;
            }
            else
            {
                m_ExcludeDeletedItems = false;
            }

            if (chbExcludJunksFldr.Checked)
            {
                m_ExcludeJunksFolder = true;
            }
            else
            {
                m_ExcludeJunksFolder = false;
            }

            // At least one item type must be ticked; otherwise no run starts and checkItemType
            // keeps its default values.
            if (!chbMailFilter.Checked && !ckbCalFilter.Checked && !chbTaskFilter.Checked && !chbContactsFilter.Checked && !chbJournalFilter.Checked)
            {
                SysUtil.ShowAlert(MessageClass.strAppName, "Please select at least one Item type.");
            }
            else
            {
                if (chbMailFilter.Checked)
                {
                    checkItemType.bCkhMail = true;
                }
                else
                {
                    checkItemType.bCkhMail = false;
                }
                if (ckbCalFilter.Checked)
                {
                    checkItemType.bCkhCalendar = true;
                }
                else
                {
                    checkItemType.bCkhCalendar = false;
                }
                if (chbTaskFilter.Checked)
                {
                    checkItemType.bCkhTask = true;
                }
                else checkItemType.bCkhTask = false;
                if (chbContactsFilter.Checked)
                {
                    // The contacts checkbox covers both contact items and distribution lists.
                    checkItemType.bCkhContact = true;
                    checkItemType.bCkhDistList = true;
                }
                else
                {
                    checkItemType.bCkhContact = false;
                    checkItemType.bCkhDistList = false;
                }

                if (chbJournalFilter.Checked)
                {
                    checkItemType.bCkhJournal = true;
                }
                else
                {
                    checkItemType.bCkhJournal = false;
                }
                if (chbMailFilter.Checked ||
                    ckbCalFilter.Checked ||
                    chbTaskFilter.Checked ||
                    chbContactsFilter.Checked || chbJournalFilter.Checked)
                {
                    // m_filterType is only ever raised here; button4_Click clears it when the user
                    // goes back.
                    m_filterType = true;
                }
                if (this.sysSplitPSTChkb.Checked)
                {
                    if (string.IsNullOrEmpty(numericUpDown1.Text))
                    {
                        SysUtil.ShowAlert(MessageClass.strAppTitle, "Please select Attachment size to continue.", Choice.Ok, IconType.Warning);
                        return;
                    }
                    else
                    {
                        MessageClass.ExtractAttachmentUpTo = true;
                        // A selection in cmbSelectMbGb is required, because ToString is called on
                        // the selected item.
                        if (this.cmbSelectMbGb.SelectedItem.ToString() == "MB")
                        {
                            // numericUpDown1.Value is cast to int, so any fraction is dropped. In
                            // MB mode, 5 gives 5 * 1024 * 1024 = 5,242,880, and the int product
                            // fits only for values up to 2047.
                            MessageClass.AttachmentSizeInMb = ((int)this.numericUpDown1.Value) * 1024 * 1024;
                        }
                        else
                        {
                            MessageClass.AttachmentSizeInMb = ((int)this.numericUpDown1.Value) * 1024;
                        }
                    }
                }
                if (chkbxIncludeExcludeOption.Checked)
                {
                    string fileTypeString = txtbxIncludeExclude.Text;
                    if (rbtnInclude.Checked == true)
                    {
                        if (string.IsNullOrEmpty(fileTypeString))
                        {
                            SysUtil.ShowAlert(MessageClass.strAppTitle, "Please enter the file types that you want to Include.", Choice.Ok, IconType.Warning);
                            return;
                        }
                    }
                    else if (rbtnExclude.Checked == true)
                    {
                        if (string.IsNullOrEmpty(fileTypeString))
                        {
                            SysUtil.ShowAlert(MessageClass.strAppTitle, "Please enter the file types that you want to Exclude.", Choice.Ok, IconType.Warning);
                            return;
                        }
                    }
                }

                if (syschbNameConFldr.Checked)
                {
                    
                    // The folder naming text is copied only when its checkbox is ticked, while the
                    // attachment naming text below is always copied.
                    MessageClass.chbNamingConFolr = true;
                    MessageClass.FolderNamingConvStr = sysCmbBxNameConvFldr.Text;
                }
                else
                {
                    MessageClass.chbNamingConFolr = false;
                }

                //attachment naming convention
                MessageClass.AttachmentNamingConvStr = sysCmbAttachNamingConvention.Text;
                if (sysSplitPSTChkb.Checked)
                {
                    if (string.IsNullOrEmpty(numericUpDown1.Text))
                    {
                        SysUtil.ShowAlert(MessageClass.strAppName, "Please select Attachment size to continue.", Choice.Ok, IconType.Warning);
                        return;
                    }
                }
                // The report link and report path follow the chosen destination; when it is empty,
                // they keep the values set by btnNext_Click.
                if (!string.IsNullOrEmpty(m_DestinationPath))
                {
                    this.exportDestLinklbl.Text = m_DestinationPath;
                    this.m_ReportDestPath = m_DestinationPath;

                }

                if (m_IsDemoVersion)
                {
                    if(UserInput.ISOLK || UserInput.ISMSG)
                                        SysUtil.ShowAlert(MessageClass.strAppTitle, "Demo Version will Extract First 10 Attachments.",Choice.Ok,IconType.Warning);
                }

                // m_bProcessFlag marks a run as in progress before the tab switch and the worker
                // start.
                m_bProcessFlag = true;
                tabMergeOST.SelectedTab = tbMergeJoin;

                BackgroundWorker objBGWork = new BackgroundWorker();
                objBGWork.DoWork += F_objBGWork_DoWork;
                objBGWork.RunWorkerCompleted += F_objBGWork_RunWorkerCompleted;
                objBGWork.RunWorkerAsync();

            }
        }

        /// <summary>
        /// Finishes the extraction run on the UI thread. It forces the bar to 100, relabels the
        /// button as Close and reports success only when the worker raised no error and the batch
        /// manager's m_ISResult is false. It then resets m_ISResult for the next run and deletes
        /// temporary data, logging any exception from that cleanup.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void F_objBGWork_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                processCompleted = true;
                lblProgressbar.Text = "Completed";
                 try
                 {
                     if (progressBarMeregJoin.Value != 100)
                     {
                         progressBarMeregJoin.Value = 100;
                         Application.DoEvents();
                     }
                     btnstop.Text = "C&lose";
                     toolTip1.SetToolTip(btnstop, "Close buttton (Alt+L)");
                 }
                catch (Exception)
                 {
                 }
                processCompleted = true;
                if (processCompleted==true && e.Error == null && m_objMainFormPresenter.m_objBatchOSTManager.m_ISResult==false)
                {
                    SysUtil.ShowAlert(MessageClass.strAppName, "Attachments Extracted successfully.",Choice.Ok,IconType.Warning);
                }
                
                m_objMainFormPresenter.m_objBatchOSTManager.m_ISResult = false;

                // ProcessTempPath runs on each folder before its Directory.Delete. That delete is
                // not recursive and throws on a folder that is not empty; the empty catch absorbs
                // the error, and the remaining steps inside this try block are skipped.
                try
                {
                    ProcessTempPath(MessageClass.TempPath);
                    if (Directory.Exists(Application.StartupPath + "\\Report"))
                    {
                        ProcessTempPath(Application.StartupPath + "\\Report");
                        Directory.Delete(Application.StartupPath + "\\Report");

                    }
                    if (Directory.Exists(Application.StartupPath + "\\Temp"))
                    {
                        ProcessTempPath(Application.StartupPath + "\\Temp");
                        Directory.Delete(Application.StartupPath + "\\Temp");
                    }
                }
                catch (Exception)
                {
                }
                processCompleted = true;
                // Only the top-level files of UserInput.TempPath are deleted before the directory
                // itself. A missing directory makes GetFiles throw, and the outer catch logs it.
                string[] files = Directory.GetFiles(UserInput.TempPath);
                foreach (String pstFile in files)
                {
                    if (File.Exists(pstFile))
                        File.Delete(pstFile);
                }

                if (Directory.Exists(UserInput.TempPath))
                    Directory.Delete(UserInput.TempPath);

            }
            catch (Exception ex1)
            {
                m_objLogFile.Error("F_objBGWork_RunWorkerCompleted()-> :" + ex1.Message);
            }

        }

        /// <summary>
        /// Runs on the worker thread. Invoke waits until ResetProgress and ClearExportReport finish
        /// on the UI thread, so the progress and report are cleared before ExtractAttachmentStart
        /// receives the checked folders, the batch manager's folder path, the item types and the
        /// date-range table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void F_objBGWork_DoWork(object sender, DoWorkEventArgs e)
        {
            m_bProcessFlagStart = true;
            Invoke(new Action(ResetProgress));
            Invoke(new Action(ClearExportReport));
            m_objMainFormPresenter.m_objBatchOSTManager.ExtractAttachmentStart(m_FolderList,
                                    m_objMainFormPresenter.m_objBatchOSTManager.f_folderPath, checkItemType,dataTable);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkBox5_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the date-range dialog and logs any error from it, so the error does not reach the
        /// event loop.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnAddDateRange_Click(object sender, EventArgs e)
        {
            try
            {
                try
                {
                    showDateRangeFilter();
                }
                catch (Exception ex)
                {
                    m_objLogFile.Error("btnAddDateRange_Click()-> :" + ex.Message);
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Creates a new DateRange dialog on each call and subscribes the handler before the modal
        /// ShowDialog, so every range the dialog reports reaches DateRange_EventAddDateRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void showDateRangeFilter()
        {
            Application.DoEvents();
            dateRange = new DateRange();
            dateRange.EventAddDateRange += DateRange_EventAddDateRange;
            dateRange.ShowDialog();
            Application.DoEvents();
        }

        /// <summary>
        /// Stores one date range in three places: the visible grid, dataTable and the two lists.
        /// dataTable must have "startdate" and "enddate" columns and is what F_objBGWork_DoWork
        /// passes to extraction. The lists stay aligned by index because each range adds to both,
        /// and adding the same range twice stores it twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DateRange_EventAddDateRange(DateTime startDate, DateTime endDate)
        {
            sysDataGridView1.Rows.Add(new Object[] { startDate, endDate });

            DataRow dr = dataTable.NewRow();
            dr["startdate"] = startDate;
            dr["enddate"] = endDate;
            dataTable.Rows.Add(dr);

            startDatelist.Add(startDate);
            endDateList.Add(endDate);
            // The field is released after a range is reported; showDateRangeFilter creates a new
            // dialog on the next click.
            if (dateRange != null)
            {
                dateRange = null;
            }
        }

        /// <summary>
        /// Keeps m_FolderList equal to the checked folder paths. Each FullPath loses its first
        /// segment: "Root\Inbox\Work" becomes "Inbox\Work". A top node whose path has no backslash
        /// keeps its whole text, and the text "Root" is never added. Checking a node clears
        /// m_flagSelectedFolder and unchecking sets it, then checkTreeViewNode updates the
        /// children, whose own AfterCheck events repeat this down the subtree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tveFolderList_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                TreeNode curNode = e.Node;
                TreeNode topParent = null;
                topParent = getRootFolder(e.Node);
                if (e.Node.Checked == true)
                {
                    try
                    {
                        m_flagSelectedFolder = false;
                        string path = e.Node.FullPath;
                        path = path.Substring(path.IndexOf('\\') + 1);
                        // The Contains test keeps out duplicates when the cascade or the root
                        // toggle checks a node again.
                        if ((!m_FolderList.Contains(path)) && (!(path.Equals("Root"))))
                            m_FolderList.Add(path);
                    }
                    catch (Exception)
                    {
                    }
                    checkTreeViewNode(e.Node, e.Node.Checked);
                }
                else
                {
                    try
                    {
                        m_flagSelectedFolder = true;
                        string path = e.Node.FullPath;
                        path = path.Substring(path.IndexOf('\\') + 1);
                        // Removing a path that is not in the list has no effect, so unchecking an
                        // unlisted node changes nothing.
                        m_FolderList.Remove(path);
                    }
                    catch (Exception)
                    {
                    }

                    checkTreeViewNode(e.Node, e.Node.Checked);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("tveFolderList_AfterCheck :" + ex.Message);
                m_objLogFile.Error("tveFolderList_AfterCheck : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets only the direct children; deeper levels follow because each change raises
        /// AfterCheck, which calls this method again for that child. A child already in the target
        /// state is skipped, so its own subtree is not revisited.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkTreeViewNode(TreeNode node, Boolean isChecked)
        {
            try
            {
                foreach (TreeNode item in node.Nodes)
                {
                    if (item.Checked != isChecked)
                        item.Checked = isChecked;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("checkTreeViewNode :" + ex.Message);
                m_objLogFile.Error("checkTreeViewNode : " + ex.StackTrace);
            }
        }
    }
}
