/*
 * Reads a batch of mailbox source files through a ReaderManager and passes each item that survives
 * filtering to a WriterManager, while keeping the Windows Forms grids, labels, progress bar and
 * folder tree in step. MergeJoin fills filePath and asks ReaderManager for one reader per source.
 * The reader's mailbox, folder and item events come back to the handlers here. Those handlers
 * record folders by ID and by path, build tree nodes, apply the date-range and demo limits, and
 * forward items. ExtractAttachmentStart then walks every file and its selected folder paths and
 * saves one set of CSV reports per file. UI work is marshalled through Control.Invoke because
 * reader events can arrive on worker threads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader;
using TORTEZA.Writer.ReportGenerate;
using System.Collections;
using System.Data;
using System.Threading;
using System.IO;
using log4net;
using BrireNor.Classes;
using BrireNor.View;
using TORTEZA.MailExaminerCommon;

namespace BrireNor.Model
{
    public class BatchOSTManager
    {
        /// <summary>
        /// One static log4net logger is shared by every instance. All error paths here log through
        /// it, and so do the start and end markers of an export, which are written at Error level.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("OSTManager");
        #region Class-Declarations
        /// <summary>
        /// Prefix for log messages, joined with the method name, for example "OSTManager
        /// -&gt;Export".
        /// </summary>
        private string CLASS_NAME = "OSTManager";
        /// <summary>
        /// The constructor replaces this instance with one bound to this manager and the form. Only
        /// the constructor's instance gets the event subscriptions made in RegisterReaderMgrEvents.
        /// </summary>
        private ReaderManager m_objReaderManager = new ReaderManager();
        public WriterManager m_objWriterManager = null;
        private MainForm m_objMainForm = null;
        private Folder objFolder = null;
        public ReportDetails ExportReport = null;
        public ReportDetails FailedReport = null;
        public ReportDetails LongPathReport = null;
        public ReportDetails DuplicateItemsReport = null;
        /// <summary>
        /// Generator for ExportReport, FailedReport and LongPathReport. ExtractAttachmentStart
        /// swaps in a new generator for each file, so rows added during a file go to that file's
        /// generator.
        /// </summary>
        public IReport m_obj_report = new ReportGenerator();
        /// <summary>
        /// Stays null until ExtractAttachmentStart creates it. InitializeDuplicateItemsReport
        /// writes through this generator, so calling it earlier fails inside that method's try
        /// block, and the failure is only logged.
        /// </summary>
        public IReport m_obj_report1 = null;
        #endregion
        /// <summary>
        /// File name, with extension, of the source in progress. UpdateRow uses it as the first
        /// cell of a new status row, and the report initializers use it as the CSV base name.
        /// </summary>
        public string m_FileNameReport = "";
        #region variable Declarations
        /// <summary>
        /// Distinct source paths, in grid order, added by MergeJoin. ExtractAttachmentStart walks
        /// this list and copies its Count into TotalFile.
        /// </summary>
        public ArrayList filePath = new ArrayList();
        public ArrayList ExportedFolderList = new ArrayList();
        public ImageList m_ImageList = null;
        /// <summary>
        /// Starts at -1 so that the first mailbox-found event brings it to 0.
        /// </summary>
        public int mailboxCnt = -1;
        /// <summary>
        /// Index of the row in dataGridView_ExportDisplyReport that UpdateRow1 marks finished.
        /// ExtractAttachmentStart adds one after each file, and UpdateRow appends rows in the same
        /// order, so the index and the rows stay paired.
        /// </summary>
        public int fileCount = 0;
        public int TotalFile = 0;
        public int pendingCount = 0;
        /// <summary>
        /// Suffix counter for repeated folder paths. It is reset to 0 on each mailbox-found event
        /// and raised by incrementFolderIfDuplicate.
        /// </summary>
        public int dupFolderCount = 0;
        /// <summary>
        /// Static, so every instance shares it. It counts the files started in the current
        /// ExtractAttachmentStart run, is compared against 5 for the demo limit, and is set back to
        /// 0 when that method ends.
        /// </summary>
        public static int fileCnt = 0;
        /// <summary>
        /// Number of distinct source paths MergeJoin accepted in demo mode. It is compared with
        /// PST_OLK_DemoLimit before each grid row.
        /// </summary>
        public int Democount = 0;
        /// <summary>
        /// Upper bound on the distinct files MergeJoin accepts when m_IsDemoVersion is set. Rows
        /// past this bound are passed over, not read.
        /// </summary>
        public static int PST_OLK_DemoLimit = 5;
         /// <summary>
         /// Reader of the file ExtractAttachmentStart is working on, looked up in
         /// ReaderManager.ReaderList by source path. The item handlers call StopProcess on it once
         /// a demo cap is reached.
         /// </summary>
         IReader2 m_objReader = null;
        #endregion
        #region Event Declarations
        public event m_DeleUpdatePer m_eveUpdatePer;
        public event m_DeleUpdatePer1 m_eveUpdatePer1;
        public event m_DelUpdtRow m_eveUpdateRow;
        public event m_DelUpdtRow1 m_eveUpdateRow1;
        public event m_DelUpdateFileCnt EventUpdateFileCnt;
        public event m_DelUpdateFileCnt EventUpdateTotalFileCnt;
        public event m_DelUpdateFileCnt EventUpdateInProgressFileCnt;
        public event m_DelUpdateFileCnt EventUpdateFailCnt;
        public event DisplayCalCount EventCalCount;
        public event UpdateMergedPSTInfo EventUpdateMergedPSTInfo;
        #endregion
        #region MergePST variables
        public TreeNode m_objMergePSTRootNode;
        public TreeNode m_objChildNode;
        /// <summary>
        /// Root node of the merge view. addMainRootNode1 sets it. addNodesToTreeView, addRootNode,
        /// NodeExist and updateViewSubnode all work under it and need it to be non-null.
        /// </summary>
        public TreeNode m_mainRootNode = null;
        /// <summary>
        /// Folder paths chosen for extraction. ExtractAttachmentStart sets this from one of its two
        /// path lists before the file loop.
        /// </summary>
        public ArrayList m_folderLists = new ArrayList();
        public bool m_bIsNewRootNode = false;
        /// <summary>
        /// Value that UpdatePer writes to progressBarMeregJoin. Callers set it before invoking
        /// UpdatePer, and exactly 100 marks the export complete.
        /// </summary>
        public float m_iPercentage = 0;
        /// <summary>
        /// Base value added to each per-row share in CalculatePercentage and
        /// m_objReaderManager_eveUpdatePercent.
        /// </summary>
        public float m_completedPercentage = 0;
        private int m_CountFile = 0;
        /// <summary>
        /// Zero-based index of the row Export is processing. updateMailsCount only touches the grid
        /// row whose index equals it.
        /// </summary>
        private int m_FileCount = 0;
        private int m_ConventionIndex = 0;
        /// <summary>
        /// Demo cap checked with &lt;= against m_DemoCount, so items pass while the count is 0
        /// through 25.
        /// </summary>
        public int m_DemoVersion = 25;
        /// <summary>
        /// Demo cap checked with &lt; against UserInput.Democount, so items pass while that count
        /// is 0 through 9.
        /// </summary>
        public int m_DemoVersionMSG = 10;
        /// <summary>
        /// Copied by updateMailCount from the item count written into the matching report row. The
        /// demo checks compare it with m_DemoVersion.
        /// </summary>
        public int m_DemoCount = 0;
        /// <summary>
        /// Counts folders taken into a join. In GetFolderItems it counts only folders holding at
        /// least one item.
        /// </summary>
        private int m_JoinedFolderCount = 0;
        /// <summary>
        /// Raised once per folder visited, including folders that are skipped. The
        /// folder-completion handler divides it by f_folderPath.Count to get the percentage.
        /// </summary>
        public int m_FolderCompleted = 0;
        private float m_percentage_Completed = 0;
        private int m_RowCount = 0;
        private int m_GridViewFileCnt = 0;
        private int m_NoOfOSTFile = 0;
        private int f_Index = 0;
        /// <summary>
        /// Files finished by ExtractAttachmentStart. UpdateNumberofFileDone shows it when
        /// UserInput.ISMSG is off.
        /// </summary>
        public int done = 0;
        /// <summary>
        /// Holds 1 while a file is being read and 0 after it. UpdateInProgressCnt shows this value.
        /// </summary>
        private int inProgressCnt = 0;
        /// <summary>
        /// Shown in the NumberofError label by UpdateFailCnt. Both updateFailCount and
        /// updateDuplicateCount overwrite it.
        /// </summary>
        public int m_TotalDuplicateCnt = 0;
        #endregion
        public bool m_IsDemoVersion = false;
        /// <summary>
        /// Set when fileCnt passes 5 in demo mode. That file still gets a status row and a
        /// completion mark, but none of its folders are read.
        /// </summary>
        public bool m_DemoLimiteExceeded = false;
        /// <summary>
        /// Result of the last reader stop request. While it is true, ExtractAttachmentStart stops
        /// its file loop, and the progress methods do not push their final 100.
        /// </summary>
        public bool m_ISResult = false;
        /// <summary>
        /// Set by the scan-complete handler when it pushes 100. Once it is true, StopProcess does
        /// nothing and returns false.
        /// </summary>
        private bool m_ScanComplete = false;
        public bool m_IsReadrComplete = false;
        /// <summary>
        /// Set by StopProcess. After that, Export creates no writers or readers for the remaining
        /// rows, GetFolderItems leaves its loop, and the scan-complete handler ignores its event.
        /// </summary>
        public bool m_ProcessStopped = false;
        public string m_SrcPath = null;
        public string m_DestPath = null;
        private string m_FileName = null;
        private string m_NamingConvention = null;
        private string m_ExportTypeAs = null;
        private string m_ArrayFileNames = null;
        public string m_SourceFilename = null;

        #region Message.cs
        /// <summary>
        /// Text for the status column. UpdateRow1 sets it to Stopped or Completed for one row and
        /// then puts it back to "In Progress".
        /// </summary>
        private string m_Status = "In Progress";
        internal ExportedPSTDetails m_objExportedPSTDetails;
        #endregion
        #region New_Classes
        public string m_currentFolderPath = string.Empty;
        /// <summary>
        /// Folders of the current mailbox keyed by folder ID string. It is cleared on each
        /// mailbox-found event and filled by the folder-found handler. GetFolderItems walks it and
        /// looks up parent folders in it.
        /// </summary>
        public Dictionary<string, Folder> m_FolderInfo = new Dictionary<string, Folder>();
        /// <summary>
        /// Folders keyed by their trimmed, possibly suffixed path, across the whole scan.
        /// ExtractAttachmentStart resolves each selected path through it. MergeJoin and
        /// stopScanFile clear it.
        /// </summary>
        public Dictionary<string, Folder> m_FolderList = new Dictionary<string, Folder>();
        /// <summary>
        /// Every path added to m_FolderList, in the order found. It is used to spot repeated paths
        /// and as the denominator of folder progress.
        /// </summary>
        public ArrayList f_folderPath = new ArrayList();
        public Dictionary<int, string> m_FileInfo = new Dictionary<int, string>();
        public Dictionary<string, System.IO.FileStream> f_objdictionary = new Dictionary<string, FileStream>();
        public TreeNode m_ParentNode;
        public string mailboxName;
        public bool m_bIsMerge;
        public bool m_bJoin;
        public bool scanStop;
        /// <summary>
        /// Each row holds a minimum date in column 0 and a maximum date in column 1. An empty table
        /// turns date filtering off. ExtractAttachmentStart replaces the table with its dataTable
        /// argument.
        /// </summary>
        public DataTable dateRangetd = new DataTable();
        #endregion
        public string m_destinationPath;
        public bool IsStopCliked = false;
        #region Constructor
        /// <summary>
        /// The ReaderManager must exist before RegisterReaderMgrEvents subscribes to it. The
        /// WriterManager is published through the static UserInput.objWriterManager, so a second
        /// BatchOSTManager replaces the writer reachable there.
        /// </summary>
        public BatchOSTManager(MainForm p_objMainForm, bool p_IsDemoVersion)
        {
            m_objMainForm = p_objMainForm;
            m_IsDemoVersion = p_IsDemoVersion;
            m_objReaderManager = new ReaderManager(this, m_objMainForm);
            RegisterReaderMgrEvents();
            m_objWriterManager = new WriterManager(this, m_objMainForm);
            UserInput.objWriterManager = m_objWriterManager;
        }
        #endregion
        #region New_Code

        #region Export

        /// <summary>
        /// Processes every row of dataGridView_Display in order. Cell 1 supplies the source path,
        /// and each row gets a writer and a reader. Counters and flags are reset first, so a second
        /// run starts clean.
        /// </summary>
        public void Export(string p_ExportType, string p_NamingConvntn, string p_DestPath, int p_ConvntnIndex)
        {
            string p_funName = "Export";
            m_CountFile = 0;
            int r = 0;
            m_ISResult = false;
            m_ScanComplete = false;
            m_ProcessStopped = false;
            m_ExportTypeAs = p_ExportType;
            bool m_CreateLog = false;
            m_objLogFile.Error("<--- Export Started --->");
            // ButtonSettings is marshalled only when Export runs off the UI thread. When Export is
            // called on the UI thread, the columns keep their sort mode.
            if (m_objMainForm.dataGridView_DisplayExport.InvokeRequired)
            {
                m_objMainForm.dataGridView_DisplayExport.Invoke(new ButtonEnabling(ButtonSettings));
            }

            int rowCnt = m_objMainForm.dataGridView_Display.Rows.Count;

            string[] fileNames = new string[rowCnt];
            List<string> fileTypes = new List<string>();
            // Counts repeats of each source path. The first occurrence stores 0, and each later
            // one adds 1.
            Dictionary<string, int> dicFileCnts = new Dictionary<string, int>();
            Dictionary<string, string> fileTypeFileName = new Dictionary<string, string>();
            try
            {
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_Display.Rows)
                {
                    if (dicFileCnts.ContainsKey(dgvRow.Cells[1].Value.ToString()))
                    {
                        dicFileCnts[dgvRow.Cells[1].Value.ToString()] = dicFileCnts[dgvRow.Cells[1].Value.ToString()] + 1;
                        // Each repeat appends the character "1". A path listed three times ends
                        // with count 2 and the string "11".
                        fileTypeFileName[dgvRow.Cells[1].Value.ToString()] = (fileTypeFileName.ContainsKey(dgvRow.Cells[1].Value.ToString()) ? fileTypeFileName[dgvRow.Cells[1].Value.ToString()] : string.Empty) + 1.ToString();
                    }
                    else
                    {
                        dicFileCnts.Add(dgvRow.Cells[1].Value.ToString(), 0);
                    }
                    m_CreateLog = false;
                    r = 0;
                    m_CountFile = m_CountFile + 1;
                    m_RowCount = m_RowCount + 1;
                    // One-based m_CountFile becomes a zero-based row index: the first row gives 0,
                    // the second gives 1.
                    m_FileCount = m_CountFile - 1;
                    m_DestPath = p_DestPath;
                    m_SrcPath = (String)dgvRow.Cells[1].Value;
                    m_NamingConvention = p_NamingConvntn;
                    m_ConventionIndex = p_ConvntnIndex;
                    m_FileName = Path.GetFileName(m_SrcPath);
                    m_FileNameReport = m_FileName;
                    string FileName = m_FileName;
                    m_GridViewFileCnt = m_GridViewFileCnt + 1;
                    int result = dicFileCnts[dgvRow.Cells[1].Value.ToString()];
                    // Blocks the calling thread for one second per row, so ten rows add ten
                    // seconds before their work starts.
                    Thread.Sleep(1000);
                    // After a stop, the remaining rows still update the counters and paths above
                    // but get no writer or reader.
                    if (!m_ProcessStopped)
                    {
                        if (m_objMainForm.dataGridView_DisplayExport.InvokeRequired)
                        {
                            m_objMainForm.dataGridView_DisplayExport.Invoke(new m_DelUpdtRow(UpdateRow));
                        }
                        
                        // The writer for the export type is prepared before the reader for this
                        // source is requested. The item handlers forward to m_objWriterManager.
                        m_objWriterManager.GetWriter(p_ExportType, m_SrcPath, p_DestPath, m_NamingConvention, m_ConventionIndex);
                        m_objReaderManager.GetReader(m_SrcPath, m_DestPath);
                    }

                    m_objReaderManager.eveScanComplete += this.m_objReaderManager_eveScanComplete;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
            finally
            {
                // Runs once after the whole loop, even when a row throws, so the writer object is
                // released on both paths.
                m_objWriterManager.m_IWriterObj.Release();
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// Locks every column of the export grid against sorting while rows are added.
        /// SortAfterExport sets them back to Automatic.
        /// </summary>
        public void ButtonSettings()
        {
            foreach (DataGridViewColumn item in m_objMainForm.dataGridView_DisplayExport.Columns)
            {
                m_objMainForm.dataGridView_DisplayExport.Columns[item.Name].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
        }
        #region Reader

        #region Private_Methods
        /// <summary>
        /// Pushes the progress to 100 when the reader reports that its scan is complete. It does so
        /// only if no stop was requested, the export bar is not already at 100, and the call came
        /// from a worker thread. Only in that case is m_ScanComplete set, which later makes
        /// StopProcess a no-op.
        /// </summary>
        private void m_objReaderManager_eveScanComplete()
        {
            string p_funName = "m_objReaderManager_eveScanComplete";
            try
            {
                if (!m_ProcessStopped)
                {
                    if (m_objMainForm.progressBar_ExportReport.Value != 100)
                    {
                        if (m_objMainForm.progressBar_ExportReport.InvokeRequired)
                        {
                            m_ScanComplete = true;
                            m_iPercentage = 100;
                            //// Display Progress Bar.
                            m_objMainForm.progressBar_ExportReport.Invoke(new m_DeleUpdatePer(UpdatePer));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        #endregion
        #region Attachments
        /// <summary>
        /// Walks the current mailbox's folders in m_FolderInfo and asks the reader manager's reader
        /// for each folder's items. In join mode it first adds a tree node for the folder under the
        /// merge root. An exception for one join-mode folder is caught, so the loop moves on to the
        /// next folder.
        /// </summary>
        public void GetFolderItems()
        {
            Folder f_objFolder = null;
            try
            {
                foreach (Folder objFolder in m_FolderInfo.Values)
                {
                    // Counted before the stop check, so the folder at which the loop breaks is
                    // still counted.
                    m_FolderCompleted++;
                    if (m_ProcessStopped)
                        break;
                    if (m_objWriterManager.m_bJoin)
                    {
                        try
                        {
                            // In a demo join, only non-empty folders count. When the third one
                            // arrives the count becomes 3, progress is forced to 100 and the loop
                            // ends, so at most two non-empty folders are read. Empty folders are
                            // still read.
                            if (objFolder.FolderItemCount >= 1)
                                m_JoinedFolderCount++;
                            if (m_objWriterManager.m_bJoin && m_IsDemoVersion)
                            {
                                if (m_JoinedFolderCount > 2)
                                {
                                    CalculatePercentage(100);
                                    break;
                                }
                            }

                            // Turns the folder type into the code addtoTreeView uses to pick an
                            // icon. Mail-like folders map to 0, calendar to 1, notes and sticky
                            // notes to 2, tasks to 3, contacts to 4 and journal to 5. Types not
                            // listed keep 0.
                            int folderType = 0;
                            switch (objFolder.m_FolderType)
                            {
                                case FolderType.FOLDER_TYPE_INBOX:
                                    folderType = 0;
                                    break;
                                case FolderType.FOLDER_TYPE_CALENDAR:
                                    folderType = 1;
                                    break;
                                case FolderType.FOLDER_TYPE_NOTES:
                                    folderType = 2;
                                    break;
                                case FolderType.FOLDER_TYPE_TASKS:
                                    folderType = 3;
                                    break;
                                case FolderType.FOLDER_TYPE_CONTACT:
                                    folderType = 4;
                                    break;
                                case FolderType.FOLDER_TYPE_JOURNAL:
                                    folderType = 5;
                                    break;
                                case FolderType.FOLDER_TYPE_PERSONAL_STICKNOTES:
                                    folderType = 2;
                                    break;
                                case FolderType.FOLDER_TYPE_PERSONAL_DISTLIST:
                                    folderType = 0;
                                    break;
                                case FolderType.FOLDER_TYPE_PERSONAL_CONVERSTNHISTORY:
                                    folderType = 0;
                                    break;
                                default:
                                    break;
                            }
                            // Takes the last segment of the destination path. MergeJoin sets
                            // m_DestPath to "\Temp", which gives "\Temp" here and "Temp" after the
                            // trim. A path with no backslash makes Substring(-1) throw, the
                            // per-folder catch absorbs it, and that folder is skipped.
                            string lastSourcePath = m_DestPath.Substring(m_DestPath.LastIndexOf("\\"));
                            lastSourcePath = lastSourcePath.TrimStart(new char[] { '\\' });
                            // When the parent folder is known, the parent path is the parent's
                            // folder path under the destination segment. Otherwise the folder sits
                            // at the top, and its parent path is the mailbox name without its
                            // extension, for example "Team.data" becoming "Temp\Team".
                            if (m_FolderInfo.ContainsKey(objFolder.m_parentFolderID))
                            {
                                m_FolderInfo.TryGetValue(objFolder.m_parentFolderID, out f_objFolder);
                                if (f_objFolder != null)
                                {
                                    addNodesToTreeView(objFolder.m_strFolderName, folderType, lastSourcePath + "\\" + f_objFolder.m_folderPath.TrimEnd(new char[] { '\\' }), lastSourcePath + "\\" + objFolder.m_folderPath.TrimEnd(new char[] { '\\' }), objFolder.FolderItemCount);
                                }
                            }
                            else
                            {
                                // A mailbox name with no dot makes Substring(0, -1) throw, so that
                                // folder is skipped by the per-folder catch.
                                string folderpath = lastSourcePath + "\\" + objFolder.m_strMailboxName.Substring(0, objFolder.m_strMailboxName.LastIndexOf('.'));
                                addNodesToTreeView(objFolder.m_strFolderName, folderType, folderpath, lastSourcePath + "\\" + objFolder.m_folderPath.TrimEnd(new char[] { '\\' }), objFolder.FolderItemCount);
                            }
                            // Set before the read so that the folder-completion handler, fired by
                            // the reader, reports this folder's path.
                            m_currentFolderPath = objFolder.m_folderPath;
                            m_objReaderManager.m_objIReader2.GetFolderItems(m_objReaderManager.m_objGetScanParams.m_objGetParams, objFolder.m_objFolderID);
                        }
                        catch (Exception ex)
                        { }
                    }
                    else
                    {
                        m_currentFolderPath = objFolder.m_folderPath;
                        m_objReaderManager.m_objIReader2.GetFolderItems(m_objReaderManager.m_objGetScanParams.m_objGetParams, objFolder.m_objFolderID);
                    }
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Appends a status row holding the current file name, two zero counts and "In Progress".
        /// It touches the grid, so it must run on the UI thread. Rows are appended in the order
        /// files start, which keeps fileCount pointing at the right row.
        /// </summary>
        private void UpdateRow()
        {
            string p_funName = "UpdateRow";
            try
            {
                m_Status = "In Progress";
                m_objMainForm.dataGridView_ExportDisplyReport.Rows.Add(m_FileNameReport, 0, 0, m_Status);
                m_objMainForm.dataGridView_ExportDisplyReport.Refresh();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Marks the row at fileCount as Stopped or Completed. The form's stop flag is cleared
        /// afterwards, so only the file running when Stop was clicked shows Stopped. For example,
        /// if Stop is clicked during the second of three files, the second row reads Stopped and
        /// the third row Completed.
        /// </summary>
        private void UpdateRow1()
        {
            string p_funName = "UpdateRow";
            try
            {
                if (m_objMainForm.IsStopCliked)
                    m_Status = "Stopped";
                else
                    m_Status = "Completed";
                m_objMainForm.dataGridView_ExportDisplyReport.Rows[fileCount].Cells[3].Value = m_Status;
                m_objMainForm.dataGridView_ExportDisplyReport.Refresh();
                m_Status = "In Progress";
                m_objMainForm.IsStopCliked = false;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Sets the pending-files label. In ISMSG mode it shows File_Information.Filecnt; otherwise
        /// it shows TotalFile, which ExtractAttachmentStart lowers by one after each file.
        /// </summary>
        public void UpdateNumberofTotalFileDone()
        {
            if (UserInput.ISMSG)
                m_objMainForm.CntNuberofFilePending.Text = File_Information.Filecnt.ToString();
            else
                m_objMainForm.CntNuberofFilePending.Text = this.TotalFile.ToString();
        }

        /// <summary>
        /// Sets the finished-files label. In ISMSG mode it shows File_Information.done; otherwise
        /// it shows this manager's done count.
        /// </summary>
        public void UpdateNumberofFileDone()
        {
            if (UserInput.ISMSG)
            {
                m_objMainForm.CntLblNumberoffileDone.Text = File_Information.done.ToString();
            }
            else
                m_objMainForm.CntLblNumberoffileDone.Text = this.done.ToString();
        }

        private void UpdateInProgressCnt()
        {
            m_objMainForm.NumberofInProgress.Text = this.inProgressCnt.ToString();
        }

        /// <summary>
        /// Shows m_TotalDuplicateCnt in the error label. It must run on the UI thread.
        /// </summary>
        private void UpdateFailCnt()
        {
            m_objMainForm.NumberofError.Text = this.m_TotalDuplicateCnt.ToString();
        }

        /// <summary>
        /// Shows the result group with m_DestPath and a Report folder beside it. For example,
        /// "D:\Out\Merged.x" gives "D:\Out\Report". Any failure is swallowed.
        /// </summary>
        private void UpdateMergedPSTDetails()
        {
            string p_funName = null;
            try
            {
                m_objMainForm.grpBox_ExportReport.Visible = true;
                m_objMainForm.lbl_MergedPSTPath.Visible = true;
                m_objMainForm.lnklbl_MergedPSTPathvalue.Visible = true;
                m_objMainForm.lnklbl_MergedPSTPathvalue.Text = m_DestPath;
                m_objMainForm.lbl_ReportPath.Visible = true;
                m_objMainForm.lnklbl_ReportPathvalue.Visible = true;
                m_objMainForm.lnklbl_ReportPathvalue.Text = Path.GetDirectoryName(m_DestPath) + "\\Report";
            }
            catch (Exception ex)
            {
            }

        }
        #endregion

        #region Events_Reader
        /// <summary>
        /// Each handler is removed before it is added. Removing a handler that is not attached does
        /// nothing, so calling this again leaves exactly one subscription per event, including the
        /// repeated distribution-list pair. The scan-complete event is not handled here; Export
        /// subscribes to it.
        /// </summary>
        private void RegisterReaderMgrEvents()
        {
            string p_funName = "RegisterReaderMgrEvents";
            try
            {
                if (m_objReaderManager != null)
                {
                    m_objReaderManager.eveCalFound -= this.m_objReaderManager_eveCalFound;
                    m_objReaderManager.eveCalFound += this.m_objReaderManager_eveCalFound;

                    m_objReaderManager.eveContFound -= this.m_objReaderManager_eveContFound;
                    m_objReaderManager.eveContFound += this.m_objReaderManager_eveContFound;

                    m_objReaderManager.eveDistListFound -= this.m_objReaderManager_eveDistListFound;
                    m_objReaderManager.eveDistListFound += this.m_objReaderManager_eveDistListFound;

                    m_objReaderManager.eveFolderFound -= this.m_objReaderManager_eveFolderFound;
                    m_objReaderManager.eveFolderFound += this.m_objReaderManager_eveFolderFound;

                    m_objReaderManager.eveFolderItemsCompletion -= this.m_objReaderManager_eveFolderItemsCompletion;
                    m_objReaderManager.eveFolderItemsCompletion += this.m_objReaderManager_eveFolderItemsCompletion;

                    m_objReaderManager.eveJrnlFound -= this.m_objReaderManager_eveJrnlFound;
                    m_objReaderManager.eveJrnlFound += this.m_objReaderManager_eveJrnlFound;

                    m_objReaderManager.eveMailBoxFound -= this.m_objReaderManager_eveMailBoxFound;
                    m_objReaderManager.eveMailBoxFound += this.m_objReaderManager_eveMailBoxFound;

                    m_objReaderManager.eveMailFound -= this.m_objReaderManager_eveMailFound;
                    m_objReaderManager.eveMailFound += this.m_objReaderManager_eveMailFound;

                    m_objReaderManager.eveNotesFound -= this.m_objReaderManager_eveNotesFound;
                    m_objReaderManager.eveNotesFound += this.m_objReaderManager_eveNotesFound;

                    m_objReaderManager.eveDistListFound -= this.m_objReaderManager_eveDistListFound;
                    m_objReaderManager.eveDistListFound += this.m_objReaderManager_eveDistListFound;

                    m_objReaderManager.eveTskFound -= this.m_objReaderManager_eveTskFound;
                    m_objReaderManager.eveTskFound += this.m_objReaderManager_eveTskFound;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        #endregion
        #region export report
        /// <summary>
        /// This event is triggered when a long file path is found while extracting items.
        /// </summary>
        /// <param name="LongPath">Original path</param>
        /// <param name="newPath">New Path</param>
        public void LongFilePathFound(string LongPath, string newPath)
        {
            try
            {
                // Commas become underscores so that each value stays in one cell of the CSV. For
                // example, "a,b" is written as "a_b".
                LongPath = LongPath.Replace(',', '_');
                newPath = newPath.Replace(',', '_');
                // Created on the first long path of a file. ExtractAttachmentStart sets
                // LongPathReport back to null for each file, so every file gets its own long-path
                // CSV.
                if (LongPathReport == null)
                    InitializeLongPathReport(m_FileNameReport, m_objMainForm.m_ReportDestPath);
                List<string> data = new List<string>();
                data.Add(LongPath);
                data.Add(newPath);
                m_obj_report.AddDetails(LongPathReport, data);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// Runs when the reader finishes a folder. If the writer recorded a destination for the
        /// folder, it adds one export-report row. It then resets the writer's per-folder counters
        /// so the next folder starts from zero, and updates progress from the count of folders
        /// completed.
        /// </summary>
        private void m_objReaderManager_eveFolderItemsCompletion(TORTEZA.MailExaminerCommon.ClsFolderCompletion p_ClsFolderCompletion)
        {
            string p_funName = "m_objReaderManager_eveFolderItemsCompletion";
            try
            {
                if (ExportReport == null)
                    InitailizeExportReportDetails(m_FileNameReport, m_objMainForm.m_ReportDestPath);
                // Folders for which the writer set no destination path add no report row, but
                // their counters are still reset below.
                if (!string.IsNullOrEmpty(m_objWriterManager.ReportDestinationPath))
                {
                    List<string> lstData = new List<string>();
                    lstData.Add(m_currentFolderPath);
                    lstData.Add(m_objWriterManager.ReportDestinationPath);
                    lstData.Add(m_objWriterManager.TotalAttachmentCnt.ToString());
                    lstData.Add(m_objWriterManager.ExportAttachCnt.ToString());
                    lstData.Add(m_objWriterManager.m_FailCnt.ToString());
                    m_obj_report.AddDetails(ExportReport, lstData);
                }
                // These resets must follow the report row: the row reads the counts first, and the
                // next folder's counts would otherwise build on this folder's.
                m_objWriterManager.m_MailCnt = 0;
                m_objWriterManager.m_ConCount = 0;
                m_objWriterManager.m_CalCount = 0;
                m_objWriterManager.m_TaskCnt = 0;
                m_objWriterManager.m_NoteCnt = 0;
                m_objWriterManager.m_JournalCnt = 0;
                m_objWriterManager.m_DistListCnt = 0;
                m_objWriterManager.m_FolderDuplicateCnt = 0;
                m_objWriterManager.m_FailCnt = 0;
                m_objWriterManager.TotalAttachmentCnt = 0;
                m_objWriterManager.ExportAttachCnt = 0;
                m_objWriterManager.ReportDestinationPath = null;
                // Share of folders done, scaled to 100. For example, 3 of 12 paths gives 25, which
                // CalculatePercentage then divides by the number of grid rows.
                m_percentage_Completed = ((float)m_FolderCompleted / f_folderPath.Count) * 100;
                CalculatePercentage(m_percentage_Completed);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        #endregion

        /// <summary>
        /// Passes notes to the writer only once UserInput.ISStart is set. No date filter is
        /// applied. In demo mode the ISOLK case is capped by UserInput.Democount below 10 and other
        /// sources by m_DemoCount up to 25. Notes past the cap are dropped, and the reader is not
        /// stopped.
        /// </summary>
        private void m_objReaderManager_eveNotesFound(NoteItem p_objNote)
        {
            string p_funName = "m_objReaderManager_eveNotesFound";
            try
            {
                if (UserInput.ISStart)
                {
                    if (m_IsDemoVersion)
                    {
                        // The join and non-join branches apply the same check, so m_bJoin does not
                        // change what happens to a note.
                        if (UserInput.ISOLK)
                        {
                            if (m_objWriterManager.m_bJoin)
                            {
                                if (UserInput.Democount < m_DemoVersionMSG)
                                {
                                    NoteItem tempNotes = p_objNote;
                                    m_objWriterManager.EveNoteFound(tempNotes);
                                }
                            }
                            else
                            {
                                if (UserInput.Democount < m_DemoVersionMSG)
                                {
                                    NoteItem tempNotes = p_objNote;
                                    m_objWriterManager.EveNoteFound(tempNotes);
                                }
                            }
                        }
                        else
                        {
                            if (m_objWriterManager.m_bJoin)
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    NoteItem tempNotes = p_objNote;
                                    m_objWriterManager.EveNoteFound(tempNotes);
                                }
                            }
                            else
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    NoteItem tempNotes = p_objNote;
                                    m_objWriterManager.EveNoteFound(tempNotes);
                                }
                            }
                        }
                    }
                    else
                    {
                        NoteItem tempNotes = p_objNote;
                        m_objWriterManager.EveNoteFound(tempNotes);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        private void m_objReaderManager_eveMailBoxFound(object p_obj)
        {
            // Suffix numbering for repeated folder paths starts again for each mailbox.
            dupFolderCount = 0;
            mailboxCnt = mailboxCnt + 1;
            string p_funName = "m_objReaderManager_eveMailBoxFound";
            try
            {
                m_FolderInfo.Clear();
                Mailbox tempMailbox = (Mailbox)p_obj;
                // The tree is a UI control, so the handler calls itself again on the UI thread
                // through Invoke and returns. The steps above this check run before that second
                // call.
                if (m_objMainForm.tveFolderList.InvokeRequired)
                {
                    m_objMainForm.tveFolderList.Invoke(new ReaderManager.MailboxFound(m_objReaderManager_eveMailBoxFound), new object[] { p_obj });
                    return;
                }
                try
                {
                    Mailbox objMailbox = (Mailbox)p_obj;
                    TagProperties tagProp = new TagProperties();
                    tagProp.ParentID = objMailbox.m_objMailboxID.m_strMailboxID;
                    tagProp.Path = objMailbox.m_strMailboxName;
                    tagProp.Name = objMailbox.m_objMailboxID.m_strMailboxID;
                    TreeNode treeNode = null;
                    // The first mailbox creates a checked "Root" node named "101". Every mailbox
                    // then goes under Nodes[0], named by its mailbox ID, so that Find by that ID
                    // can locate it as a parent.
                    if (m_objMainForm.tveFolderList.Nodes.Count == 0)
                    {
                        treeNode = new TreeNode("Root");
                        treeNode.Name = "101";
                        treeNode.Checked = true;
                        m_objMainForm.tveFolderList.Nodes.Add(treeNode);
                    }
                    TreeNode parentNode = m_objMainForm.tveFolderList.Nodes[0];
                    treeNode = new TreeNode(objMailbox.m_strMailboxName); ;
                    // Folder nodes are later found by searching for their parent ID among node
                    // names, which is why each mailbox node's Name holds the mailbox ID.
                    treeNode.Name = objMailbox.m_objMailboxID.m_strMailboxID;
                    treeNode.Tag = tagProp;
                    treeNode.Checked = true;
                    parentNode.Nodes.Add(treeNode);
                    // With ISMSG and IsAddFile both set, the root stays collapsed. Otherwise the
                    // whole tree is expanded after each mailbox.
                    if (UserInput.ISMSG && UserInput.IsAddFile)
                    {
                        m_objMainForm.tveFolderList.Nodes[0].Collapse();
                    }
                    else
                    {
                        m_objMainForm.tveFolderList.Nodes[0].Expand();
                        m_objMainForm.tveFolderList.Nodes[0].ExpandAll();
                    }
                }
                catch (Exception ex)
                {
                }
                // Kept for addMainRootNode1 and addMainRootNode, which compare node names against
                // it. An empty name leaves the previous value.
                if (!string.IsNullOrEmpty(tempMailbox.m_strMailboxName))
                {
                    this.mailboxName = tempMailbox.m_strMailboxName;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        /// <summary>
        /// Adds a top-level node and stores it in m_ParentNode, where addSubFolders starts, so this
        /// must be called first.
        /// </summary>
        public void addRootNode(string p_RootNode)
        {
            this.m_ParentNode = m_objMainForm.tveFolderList.Nodes.Add(p_RootNode);
        }
        /// <summary>
        /// Walks a backslash-separated path from m_ParentNode. At each level it reuses the child
        /// with the same Text or creates a new one checked as IsPrevChecked. For example, with
        /// "Inbox\Work" and an existing Inbox, it descends into Inbox and creates Work beneath it.
        /// </summary>
        public void addSubFolders(string strfolder, bool IsPrevChecked)
        {
            string[] path = strfolder.Split('\\');
            TreeNode lastNode = this.m_ParentNode;
            try
            {
                // Empty segments are skipped, so leading, trailing or doubled backslashes add no
                // nameless nodes.
                foreach (string p in path)
                {
                    if (string.IsNullOrEmpty(p))
                    {
                        continue;
                    }
                    TreeNode treeNode = new TreeNode(p);
                    treeNode.Text = p;
                    // NodeExists already found a child with this Text, so the scan below stops on
                    // that child and descends into it.
                    if (NodeExists(lastNode, p))
                    {
                        int i = 0;
                        while (i < lastNode.Nodes.Count)
                        {
                            if (lastNode.Nodes[i].Text == p)
                            {
                                lastNode = lastNode.Nodes[i];
                                break;
                            }
                            else
                            {
                                i++;
                            }
                        }
                    }
                    else
                    {
                        // New nodes are checked or unchecked according to the caller's flag rather
                        // than always checked.
                        TreeNode child = new TreeNode(p);
                        child.Checked = IsPrevChecked;
                        int position = lastNode.Nodes.Add(child);
                        child = lastNode.Nodes[position];
                        // A new node with a multi-segment path takes its parent's image key. A
                        // single-segment node keeps an empty key. In both cases the selected key
                        // copies the node's own key.
                        if (string.IsNullOrEmpty(child.ImageKey))
                        {
                            if (path.Length > 1)
                            {
                                child.ImageKey = lastNode.ImageKey;
                                child.SelectedImageKey = child.ImageKey;
                            }
                            else
                            {
                                child.SelectedImageKey = child.ImageKey;
                            }
                        }

                        lastNode = child;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(ex.Message);
                m_objLogFile.Error(ex.StackTrace);
            }
        }
        /// <summary>
        /// Looks only at the direct children of parentNode and compares Text with ==, which is
        /// case-sensitive.
        /// </summary>
        public bool NodeExists(TreeNode parentNode, string key)
        {
            int i = 0;
            foreach (TreeNode node in parentNode.Nodes)
            {
                i = i + 1;
                if (node.Text == key)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Handles each folder the reader finds. It normalizes the path, skips view, search,
        /// free-busy and shadow folders, and registers the folder by ID and by path, renaming a
        /// repeated path with a suffix. It then adds a tree node under the node named after the
        /// folder's parent ID.
        /// </summary>
        private void m_objReaderManager_eveFolderFound(object p_obj)
        {
            string p_funName = "m_objReaderManager_eveFolderFound";
            try
            {
                this.objFolder = (Folder)p_obj;
                if (objFolder != null)
                {
                    // Surrounding backslashes are removed first, then the "IPMRoot\" prefix. For
                    // example, "\IPMRoot\Inbox\" becomes "IPMRoot\Inbox" and then "Inbox".
                    string strPath = objFolder.m_folderPath.Trim(new char[] { '\\' });
                    if (strPath.Contains("IPMRoot\\"))
                    {
                        strPath = strPath.Replace("IPMRoot\\", "").Trim();
                    }
                    // These checks are case-sensitive on the path as written.
                    if (strPath.Contains("IPM_COMMON_VIEWS") || strPath.Contains("IPM_VIEWS") || strPath.Contains("Search Root"))
                        return;
                    // The path is lower-cased before these checks, so a MessageClass constant can
                    // only match if it has no capital letters.
                    if ((strPath.ToLower().Contains(MessageClass.FreeBusyCache) || strPath.ToLower().Contains(MessageClass.FreebusyData)) || strPath.ToLower().Contains(MessageClass.GoogleShadowHierarchies))
                        return;
                    
                    // Off the UI thread this method runs twice, once here and once through Invoke
                    // with the same folder. The ID check keeps the second pass from registering
                    // the folder again.
                    if (!m_FolderInfo.ContainsKey(objFolder.m_objFolderID.m_strFolderID))
                    {
                        m_FolderInfo.Add(objFolder.m_objFolderID.m_strFolderID, objFolder);
                        if (!f_folderPath.Contains(strPath))
                        {
                            f_folderPath.Add(strPath);
                            m_FolderList.Add(strPath, objFolder);
                        }
                        else
                        {
                            // The suffix counts repeats within the mailbox, not per path. If
                            // "Inbox\A" and then "Inbox\B" both repeat, they become "Inbox\A(1)"
                            // and "Inbox\B(2)". The folder's display name becomes the last
                            // segment, such as "A(1)".
                            string duplicateFolderPath = incrementFolderIfDuplicate(strPath);
                            try
                            {
                                if (!string.IsNullOrEmpty(duplicateFolderPath))
                                {
                                    string[] paths = duplicateFolderPath.Split('\\');
                                    if (paths != null && paths.Length > 0)
                                    {
                                        int index = paths.Length;
                                        objFolder.m_strFolderName = paths[index - 1];
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            }
                            // The suffixed path replaces the folder's own path, so later lookups,
                            // the report rows and the tree tag all use it.
                            f_folderPath.Add(duplicateFolderPath);
                            objFolder.m_folderPath = duplicateFolderPath;
                            m_FolderList.Add(duplicateFolderPath, objFolder);
                        }
                    }
                    // All bookkeeping above happens on the calling thread. Only the tree changes
                    // are moved to the UI thread.
                    if (m_objMainForm.tveFolderList.InvokeRequired)
                    {
                        m_objMainForm.tveFolderList.Invoke(new ReaderManager.FolderFound(m_objReaderManager_eveFolderFound), new object[] { objFolder });
                        return;
                    }

                    try
                    {
                        Folder objFolder = (Folder)p_obj;
                        TagProperties tagProp = new TagProperties();
                        tagProp.FolderID = objFolder.m_objFolderID;
                        tagProp.ParentID = objFolder.m_parentFolderID;
                        tagProp.Path = objFolder.m_folderPath;
                        tagProp.Name = objFolder.m_strFolderName;
                        TreeNode treeNode = null;
                        // If the tree is still empty, this folder becomes the root, labelled with
                        // its mailbox name.
                        if (m_objMainForm.tveFolderList.Nodes.Count == 0)
                        {
                            treeNode = new TreeNode(objFolder.m_strMailboxName); ;
                            treeNode.Name = tagProp.FolderID.m_strFolderID;
                            treeNode.Tag = tagProp;
                            treeNode.Checked = true;
                            m_objMainForm.tveFolderList.Nodes.Add(treeNode);

                        }
                        else
                        {
                            // Searches every descendant of the first root's children for nodes
                            // named after the parent ID. If there is no match, no node is added.
                            TreeNode[] result = m_objMainForm.tveFolderList.Nodes[0].Nodes.Find(tagProp.ParentID.ToString(), true);
                            if (result.Length == 0)
                            {

                            }
                            else
                            {
                                // With one match, or more than 25, the node goes under result[0].
                                // With n matches for n from 2 to 25, it goes under result[n-1],
                                // the last entry Find returned. The block for each count is
                                // otherwise identical.
                                if (result.Length == 2)
                                {
                                    TreeNode foundNode = result[1];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    // Uses the first key of imlTreeIconss, so that image list must
                                    // contain at least one image. If it does not, the exception is
                                    // logged and no node is added.
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 3)
                                {
                                    TreeNode foundNode = result[2];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 4)
                                {
                                    TreeNode foundNode = result[3];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 5)
                                {
                                    TreeNode foundNode = result[4];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 6)
                                {
                                    TreeNode foundNode = result[5];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 7)
                                {
                                    TreeNode foundNode = result[6];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 8)
                                {
                                    TreeNode foundNode = result[7];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 9)
                                {
                                    TreeNode foundNode = result[8];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 10)
                                {
                                    TreeNode foundNode = result[9];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 11)
                                {
                                    TreeNode foundNode = result[10];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 12)
                                {
                                    TreeNode foundNode = result[11];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 13)
                                {
                                    TreeNode foundNode = result[12];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 14)
                                {
                                    TreeNode foundNode = result[13];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 15)
                                {
                                    TreeNode foundNode = result[14];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 16)
                                {
                                    TreeNode foundNode = result[15];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 17)
                                {
                                    TreeNode foundNode = result[16];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 18)
                                {
                                    TreeNode foundNode = result[17];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 19)
                                {
                                    TreeNode foundNode = result[18];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 20)
                                {
                                    TreeNode foundNode = result[19];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 21)
                                {
                                    TreeNode foundNode = result[20];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 22)
                                {
                                    TreeNode foundNode = result[21];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 23)
                                {
                                    TreeNode foundNode = result[22];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 24)
                                {
                                    TreeNode foundNode = result[23];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else if (result.Length == 25)
                                {
                                    TreeNode foundNode = result[24];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                                else
                                {
                                    // Covers the single-match case, and also more than 25 matches,
                                    // both using the first entry Find returned.
                                    TreeNode foundNode = result[0];
                                    treeNode = new TreeNode(tagProp.Name);
                                    treeNode.Name = tagProp.FolderID.m_strFolderID;
                                    treeNode.Tag = tagProp;
                                    treeNode.ImageKey = m_objMainForm.imlTreeIconss.Images.Keys[0].ToString();
                                    treeNode.Checked = true;
                                    foundNode.Nodes.Add(treeNode);
                                }
                            }
                            // The tree is collapsed or expanded again after each folder is added,
                            // following the same rule as in the mailbox handler.
                            if (UserInput.ISMSG && UserInput.IsAddFile)
                                m_objMainForm.tveFolderList.Nodes[0].Collapse();
                            else
                                m_objMainForm.tveFolderList.Nodes[0].ExpandAll();
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(CLASS_NAME + "-->" + p_funName, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        /// <summary>
        /// Appends the next per-mailbox count in parentheses. For example, with dupFolderCount at
        /// 0, "Inbox" becomes "Inbox(1)" and the counter moves to 1.
        /// </summary>
        private string incrementFolderIfDuplicate(string folderPath)
        {
            string FolderDuplicate = string.Empty;
            try
            {
                dupFolderCount++;
                FolderDuplicate = folderPath + "(" + dupFolderCount.ToString() + ")";
            }
            catch (Exception)
            {
            }
            return FolderDuplicate;
        }
        public void createSubNode(TreeNode mainRootnode, Folder p_folderobj)
        {
            try
            {
                string[] delimiters = { "\\" };
                string ImageKey = "\\";
                string parentNodeName = "\\";
                string[] strFolderArray = p_folderobj.m_folderPath.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                int count = 0;
                TreeNode treeNode = mainRootnode;
                foreach (string str in strFolderArray)
                {
                    if (str.Equals(treeNode.Text))
                        continue;
                    TreeNode subNode = new TreeNode(str);
                    subNode.Tag = str;
                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Forwards mail to the writer once UserInput.ISStart is set, after the date filter on the
        /// sent date. In demo mode it stops the current reader once a cap is passed. The cap
        /// depends on the source flags set in UserInput.
        /// </summary>
        private void m_objReaderManager_eveMailFound(object p_obj)
        {
            string p_funName = "m_objReaderManager_eveMailFound";
            try
            {
                bool result = false;
                if (UserInput.ISStart)
                {
                    bool isMessageFilterDate = false;
                    Mail tempMail = (Mail)p_obj;
                    // A mail passes if its sent date falls inside any one row's range, bounds
                    // included. Time of day is dropped: a mail sent at 23:59 on the last day of a
                    // range still passes.
                    if (dateRangetd.Rows.Count > 0)
                    {
                        foreach (DataRow row in dateRangetd.Rows)
                        {
                            DateTime minDate = (DateTime)row.ItemArray[0];
                            DateTime maxDate = (DateTime)row.ItemArray[1];
                            // Only the mail's date is truncated, so a minimum bound stored with a
                            // time of day excludes mail sent earlier on that same day.
                            if (minDate <= tempMail.SentOn.Date && maxDate >= tempMail.SentOn.Date)
                            {
                                isMessageFilterDate = true;
                                break;
                            }
                            else
                            {
                                isMessageFilterDate = false;
                            }
                        }
                    }
                    if (isMessageFilterDate || dateRangetd.Rows.Count == 0)
                    {
                        result = true;
                        if (m_IsDemoVersion)
                        {
                            // When ISPST, ISOLM or OptoutlookConfigure is set, the cap is
                            // m_DemoCount up to 25. Past it, the reader is stopped instead of the
                            // mail being written.
                            if (UserInput.ISPST || UserInput.ISOLM || UserInput.OptoutlookConfigure)
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    m_objWriterManager.EveMailFound(p_obj);
                                }
                                else
                                    m_objReader.StopProcess();
                            }
                            else
                            {
                                // Other sources use UserInput.Democount, which must stay below 10
                                // for the mail to be written.
                                if (UserInput.Democount < m_DemoVersionMSG)
                                {
                                    m_objWriterManager.EveMailFound(p_obj);
                                }
                                else
                                {
                                    if (UserInput.ISMSG)
                                    {
                                        // When the cap is reached for ISMSG sources, the done
                                        // count jumps to every file, either the grid rows or the
                                        // folder's file count, and the pending count goes to 0.
                                        // The labels then show the batch as finished once the
                                        // reader is stopped.
                                        if (UserInput.IsAddFile)
                                            File_Information.done = int.Parse(m_objMainForm.dataGridView_Display.RowCount.ToString());
                                        else
                                            File_Information.done = File_Information.AddFolderFileCnt;
                                        File_Information.Filecnt = 0;
                                    }
                                    m_objReader.StopProcess();
                                }
                            }
                        }
                        else
                        {
                            m_objWriterManager.EveMailFound(p_obj);
                        }
                        if (UserInput.ISMSG)
                        {
                            if (!result)
                            {
                                File_Information.done++;
                                if (File_Information.Filecnt != 0)
                                    File_Information.Filecnt--;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        /// <summary>
        /// Maps a reader's per-file percentage onto the export bar. Each grid row gets an integer
        /// share of 100, and the file's percentage is divided by that share using integer division.
        /// </summary>
        private void m_objReaderManager_eveUpdatePercent(int p_iPercentatge)
        {
            string p_funName = "m_objReaderManager_eveUpdatePercent";
            int currentCnt = m_objMainForm.dataGridView_Display.Rows.Count;
            // For example, 4 rows give a share of 25, and a file at 60 percent adds 60 / 25 = 2.
            // With 3 rows the share is 33. With no rows, the division throws before the try block,
            // so the exception reaches the caller.
            currentCnt = 100 / currentCnt;
            try
            {
                // Integer division: the result stays below 100 unless the reported percentage
                // reaches a full share of 100 in whole steps.
                m_iPercentage = m_completedPercentage + (p_iPercentatge / currentCnt);
                if (m_iPercentage != 100)
                {
                    if (m_objMainForm.progressBar_ExportReport.InvokeRequired)
                    {
                        //// Display Progress Bar.
                        m_objMainForm.progressBar_ExportReport.Invoke(new m_DeleUpdatePer(UpdatePer));
                    }
                }
                // Exactly 100 is still pushed unless a stop already set m_ISResult.
                if (m_iPercentage == 100 && !m_ISResult)
                {
                    m_objMainForm.progressBar_ExportReport.Invoke(new m_DeleUpdatePer(UpdatePer));
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }

        }

        /// <summary>
        /// Calculates the percentage and updates the progress bar.
        /// </summary>
        /// <param name="p_iPercentatge"></param>
        private void CalculatePercentage(float p_iPercentatge)
        {
            // Uses float division, so no share is rounded away. For example, with 2 grid rows, 50
            // becomes 25. With one row, 100 reaches the final 100 that UpdatePer treats as
            // completion.
            string p_funName = "m_objReaderManager_eveUpdatePercent";
            float currentCnt = m_objMainForm.dataGridView_Display.Rows.Count;
            try
            {
                m_iPercentage = m_completedPercentage + (p_iPercentatge / currentCnt);
                if (m_iPercentage != 100)
                {
                    if (m_objMainForm.progressBarMeregJoin.InvokeRequired)
                    {
                        //// Display Progress Bar.
                        m_objMainForm.progressBarMeregJoin.Invoke(new m_DeleUpdatePer(UpdatePer));
                    }
                }
                if (m_iPercentage == 100 && !m_ISResult)
                {
                    m_objMainForm.progressBarMeregJoin.Invoke(new m_DeleUpdatePer(UpdatePer));
                }
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }

        }
        #region Required for MergePST
        /// <summary>
        ///this method add mailboxes to TreeView for Merge PST
        /// </summary>
        /// <param name="p_mainNode"></param>
        public void addMainNode(string p_mainNode)
        {
            // Runs addMainRootNode1 on the UI thread through the form's Invoke. Failures are
            // logged at Debug level only.
            try
            {
                m_objMainForm.Invoke(new AddMainNode(addMainRootNode1), new object[] { p_mainNode });
            }
            catch (Exception ex)
            {
                m_objLogFile.Debug(" RecieverClass -> addMainNode() : " + ex.Message);
                m_objLogFile.Debug(" Stack Strace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// this method add mailboxnames intreeview for merge pst.
        /// </summary>
        /// <param name="p_rootName"></param>
        public void addMainRootNode1(string p_rootName)
        {
            // Builds the merge root only for the mailbox named in mailboxName, which the
            // mailbox-found handler sets. If mailboxName is still null, Equals throws and the
            // error is logged. The nested Invoke runs synchronously when the call is already on
            // the UI thread.
            try
            {
                if (mailboxName.Equals(p_rootName))
                {
                    TreeNode tn = new TreeNode(p_rootName);
                    tn.Tag = p_rootName;
                    m_mainRootNode = tn;
                    m_objMainForm.Invoke(new updateTreeView(treeViewUpdate));
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Reciever class addMainRootNode()" + ex.Message);
                m_objLogFile.Error("Stacktrace" + ex.StackTrace);
            }
            
        }

        /// <summary>
        /// this method add rootname to mailbox in merge PST.
        /// </summary>
        /// <param name="p_rootName"></param>
        public void addMainRootNode(string p_rootName)
        {
            // Names equal to the current mailbox name are ignored. Any other name is passed to
            // updateViewSubnode on the UI thread.
            try
            {
                if (!p_rootName.Equals(mailboxName))
                {
                    m_objMainForm.Invoke(new updateTreeSubNoteView(updateViewSubnode), p_rootName);
                }
            }
            catch (Exception ex)
            {
            }
        }
        public void updateViewSubnode(string subnode)
        {
            m_objMainForm.tveFolderList.Nodes.Add(m_mainRootNode.Nodes.Add(subnode));
        }
        /// <summary>
        /// This method set the mailbox node in treeview.
        /// </summary>
        public void treeViewUpdate()
        {
            // Adds the stored merge root to the tree, turns on check boxes and expands every node.
            // m_mainRootNode must already be set by addMainRootNode1.
            m_objMainForm.tveFolderList.Nodes.Add(m_mainRootNode);
            m_objMainForm.tveFolderList.CheckBoxes = true;
            m_objMainForm.tveFolderList.ExpandAll();
        }

        /// <summary>
        /// method to add nodes(folder) to treeView in MergePST.
        /// </summary>
        /// <param name="p_folderName"></param>
        /// <param name="p_defaultitemtype"></param>
        /// <param name="p_parentPath"></param>
        /// <param name="p_childPath"></param>
        public void addNodesToTreeView(string p_folderName, int p_defaultitemtype, string p_parentPath, string p_childPath, int p_itemCount)
        {
            // Finds the node whose Tag equals p_parentPath and adds the folder under it through
            // addtoTreeView on the UI thread. Trailing backslashes are ignored on both sides, so
            // "Temp\Team" matches a tag of "Temp\Team\". Only top-level children are checked
            // first.
            try
            {
                TreeNode searchNode = new TreeNode();
                foreach (TreeNode tn in m_mainRootNode.Nodes)
                {
                    if (p_parentPath.TrimEnd(new char[] { '\\' }).Equals(tn.Tag.ToString().TrimEnd(new char[] { '\\' })))
                    {
                        m_objMainForm.Invoke(new Mergenode(addtoTreeView), new object[] { p_folderName, p_defaultitemtype, tn, p_parentPath, p_childPath, p_itemCount });
                        return;
                    }
                    // If no top-level child matches, the deeper search covers only the subtree of
                    // the last child checked. With no children, searchNode stays a fresh empty
                    // node and nothing is added.
                    searchNode = tn;
                }
                nodesearch(searchNode, p_folderName, p_defaultitemtype, p_parentPath, p_childPath, p_itemCount);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RecieverClass - addNodesToTreeView() : " + ex.Message);
                m_objLogFile.Error("StackTrace() : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// method to search and add Node to TreeView.
        /// </summary>
        /// <param name="p_folderName"></param>
        /// <param name="p_defaultitemtype"></param>
        /// <param name="p_parentPath"></param>
        /// <param name="p_childPath"></param>
        public void nodesearch(TreeNode p_treenode, string p_folderName, int p_defaultitemtype, string p_parentPath, string p_childPath, int p_itemcnt)
        {
            // Depth-first search under p_treenode, comparing each node's Tag with trailing
            // backslashes removed. A match adds the folder under that node and ends the search at
            // that level.
            try
            {
                if (p_treenode.Nodes.Count != 0)
                {
                    foreach (TreeNode tn in p_treenode.Nodes)
                    {
                        if (p_parentPath.TrimEnd(new char[] { '\\' }).Equals(tn.Tag.ToString().TrimEnd(new char[] { '\\' })))
                        {
                            m_objMainForm.Invoke(new Mergenode(addtoTreeView), new object[] { p_folderName, p_defaultitemtype, tn, p_parentPath, p_childPath, p_itemcnt });
                            return;
                        }
                        nodesearch(tn, p_folderName, p_defaultitemtype, p_parentPath, p_childPath, p_itemcnt);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RecieverClass - nodesearch() : " + ex.Message);
                m_objLogFile.Error(" StackTrace() : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// method to create new subnodes in treeview.
        /// </summary>
        /// <param name="p_folderPath"></param>
        /// <param name="p_itemType"></param>
        /// <param name="p_parentName"></param>
        public void createNewTree(string p_folderPath, int p_itemType, string p_parentName, int p_count)
        {
            // Builds tree nodes for every segment of a folder path. For "\a\b\c\d", a goes to
            // addNodesToTreeView with parent "\", b to addMainRootNode, c to addRootNodeToTreeView
            // with path "\\a\b\c", and d to addNodesToTreeView with parent "\\a\b\c". The item
            // count is kept only for the last segment.
            try
            {
                string[] delimiters = { "\\" };
                string childPath = "\\";
                string parentPath = "\\";
                string[] folderPath = p_folderPath.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                int flen = folderPath.Length - 1;
                // Marks that a new root node is being built for this path.
                m_bIsNewRootNode = true;
                for (int i = 0; i < folderPath.Length; i++)
                {
                    if (i != flen)
                    {
                        p_count = 0;
                    }
                    childPath = childPath + @"\" + folderPath[i];

                    if (i == 1)
                        addMainRootNode(folderPath[i]);
                    else if (i == 2)
                    {
                        addRootNodeToTreeView(folderPath[i], p_itemType, childPath, folderPath[i - 1], p_count);
                    }
                    else
                        addNodesToTreeView(folderPath[i], p_itemType, parentPath, childPath, p_count);
                    parentPath = parentPath + @"\" + folderPath[i];
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RecieverClass - createNewTree() : " + ex.Message);
                m_objLogFile.Error("StackTrace " + ex.StackTrace);
            }

        }

        /// <summary>
        ///  method to add root node called from RecieverClass through invoke
        /// </summary>
        /// <param name="p_folderName"></param>
        /// <param name="p_derfaultitemType"></param>
        /// <param name="p_folderPath"></param>
        /// <param name="p_parent"></param>
        public void addRootNodeToTreeView(string p_folderName, int p_derfaultitemType, string p_folderPath, string p_parent, int p_itemCount)
        {
            // Creates the node and keeps it in m_objMergePSTRootNode. addRootNode then runs on the
            // UI thread, with p_folderPath passed as its parent argument so that the path becomes
            // the node's Tag. The two DoEvents calls let queued UI messages run before returning.
            try
            {
                m_objMergePSTRootNode = new TreeNode(p_folderName);
                string p_strNodeText = null;
                m_objMainForm.Invoke(new MergePSTAddRootNode(addRootNode), new object[] { m_objMergePSTRootNode, p_folderName, p_folderPath, p_itemCount });
                Application.DoEvents();
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RecieverClass - addRootNode() : " + ex.Message);
                m_objLogFile.Error("StackTrace : " + ex.StackTrace);
            }

        }

        /// <summary>
        /// method to add root node to treeView
        /// </summary>
        /// <param name="p_objMergePstRootNode"></param>
        /// <param name="p_folderName"></param>
        public void addRootNode(TreeNode p_objMergePstRootNode, string p_folderName, string p_parent, int p_folderItemCount)
        {
            // Fills in a node made by addRootNodeToTreeView and adds it under m_mainRootNode. The
            // label carries the item count in brackets, such as "Inbox[12]", and is bare when the
            // count is 0.
            try
            {
                // Decodes the percent escapes for "/" and "%". "%2F" is handled before "%25", so
                // each escape is undone once: "a%2Fb" becomes "a/b", while "%252F" becomes "%2F"
                // rather than "/".
                p_parent = p_parent.Replace("%2F", "/");
                p_parent = p_parent.Replace("%25", "%");
                Application.DoEvents();
                if (p_folderItemCount > 0)
                    p_objMergePstRootNode.Text = p_folderName + "[" + p_folderItemCount.ToString() + "]";
                else
                    p_objMergePstRootNode.Text = p_folderName;
                p_objMergePstRootNode.Tag = p_parent;
                p_objMergePstRootNode.ImageIndex = 13;
                p_objMergePstRootNode.SelectedImageIndex = 13;
                TreeNode node = m_mainRootNode.LastNode;
                m_mainRootNode.Nodes.Add(p_objMergePstRootNode);
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RecieverClass - addRootNode() : " + ex.Message);
            }
        }

        /// <summary>
        /// Method to check Whether node is exist or not
        /// </summary>
        /// <param name="p_folderName"></param>
        /// <returns></returns>
        public bool NodeExist(string p_folderName)
        {
            // Checks only the direct children of m_mainRootNode by exact Text. A label with a
            // count, such as "Inbox[12]", does not equal "Inbox".
            try
            {
                foreach (TreeNode treenode in m_mainRootNode.Nodes)
                {
                    if (treenode.Text.Equals(p_folderName))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// method to add items in treeview for MergePST
        /// </summary>
        /// <param name="p_folderName"></param>
        /// <param name="p_folderType"></param>
        /// <param name="P_TreeNode"></param>
        /// <param name="p_parentPath"></param>
        /// <param name="p_childPath"></param>
        public void addtoTreeView(string p_folderName, int p_folderType, TreeNode P_TreeNode, string p_parentPath, string p_childPath, int p_itemcount)
        {
            // Adds one folder node under P_TreeNode. Its label is the trimmed name, followed by a
            // tab and the item count in brackets when the count is above 0. Its Tag is the parent
            // path plus the name, with the percent escapes decoded as in addRootNode.
            try
            {
                TreeNode merNode = new TreeNode();

                p_folderName = p_folderName.Trim();
                if (p_itemcount > 0)
                    merNode.Text = p_folderName + "\t[" + p_itemcount.ToString() + "]";
                else
                    merNode.Text = p_folderName;

                string tagPath = p_parentPath + @"\" + p_folderName;
                tagPath = tagPath.Replace("%2F", "/");
                tagPath = tagPath.Replace("%25", "%");


                merNode.Tag = tagPath;
                // The image index follows the type code from GetFolderItems. Code 0 is further
                // split by exact, case-sensitive folder name. Codes outside 0 to 5 leave the
                // node's default image.
                switch (p_folderType)
                {
                    case 0:
                        if (p_folderName == "Inbox")
                        {
                            merNode.ImageIndex = 7;
                            merNode.SelectedImageIndex = 7;
                        }
                        else if (p_folderName == "Junk E-mail")
                        {
                            merNode.ImageIndex = 4;
                            merNode.SelectedImageIndex = 4;
                        }
                        else if (p_folderName == "Drafts")
                        {
                            merNode.ImageIndex = 9;
                            merNode.SelectedImageIndex = 9;
                        }
                        else if (p_folderName == "Deleted Items")
                        {
                            merNode.ImageIndex = 11;
                            merNode.SelectedImageIndex = 11;
                        }
                        else if (p_folderName == "Outbox")
                        {
                            merNode.ImageIndex = 12;
                            merNode.SelectedImageIndex = 12;
                        }
                        else if (p_folderName == "Sent Items")
                        {
                            merNode.ImageIndex = 5;
                            merNode.SelectedImageIndex = 5;
                        }
                        else
                        {
                            merNode.ImageIndex = 14;
                            merNode.SelectedImageIndex = 14;
                        }
                        break;
                    case 1:
                        merNode.ImageIndex = 2;
                        merNode.SelectedImageIndex = 2;
                        break;
                    case 2:
                        merNode.ImageIndex = 3;
                        merNode.SelectedImageIndex = 3;
                        break;
                    case 3:
                        merNode.ImageIndex = 6;
                        merNode.SelectedImageIndex = 6;
                        break;
                    case 4:
                        merNode.ImageIndex = 8;
                        merNode.SelectedImageIndex = 8;
                        break;
                    case 5:
                        merNode.ImageIndex = 10;
                        merNode.SelectedImageIndex = 10;
                        break;
                }

                P_TreeNode.Nodes.Add(merNode);
                m_objMainForm.tveFolderList.ExpandAll();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(" RecieverClass - addtoTreeView() : " + ex.Message);
                m_objLogFile.Error(" StackTrace : " + ex.StackTrace);
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Writes m_iPercentage to progressBarMeregJoin, truncated, so 99.9 shows as 99. At exactly
        /// 100 it also sets the form's processCompleted flag and logs the end markers. It must run
        /// on the UI thread.
        /// </summary>
        private void UpdatePer()
        {
            string p_funName = "UpdatePer";
            try
            {
                m_objExportedPSTDetails = m_objMainForm.m_objExportedPSTDetails;
                //// Update progress bar.
                if (m_iPercentage != 100)
                {
                    m_objMainForm.progressBarMeregJoin.Value = (int)m_iPercentage;
                }
                if (m_iPercentage == 100)
                {
                    m_objMainForm.progressBarMeregJoin.Value = (int)m_iPercentage;
                    m_objMainForm.processCompleted = true;
                    m_objLogFile.Error("<--- Export Completed --->");
                    m_objLogFile.Error("************************  END TIME : " + DateTime.Now.TimeOfDay.ToString() + "  ************************");
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }

        }

        /// <summary>
        /// After exporting,sort the DATAGRIDVIEW.
        /// </summary>
        private void SortAfterExport()
        {
            // Gives every column of the export grid automatic sorting again, undoing
            // ButtonSettings.
            foreach (DataGridViewColumn item in m_objMainForm.dataGridView_DisplayExport.Columns)
            {
                m_objMainForm.dataGridView_DisplayExport.Columns[item.Name].SortMode = DataGridViewColumnSortMode.Automatic;
            }
        }
        #endregion
        /// <summary>
        /// This function handles a calendar item found in the source.
        /// </summary>
        /// <param name="p_objAppointment">The found appointment item.</param>
        private void m_objReaderManager_eveCalFound(AppointmentItem p_objAppointment)
        {
            // Same flow as the mail handler, but the date filter uses the appointment's start
            // date. Outside ISOLK, demo mode caps on m_DemoCount up to 25. With ISOLK it caps on
            // UserInput.Democount below 10. Passing either cap stops the current reader.
            string p_funName = "m_objReaderManager_eveCalFound";
            try
            {
                if (UserInput.ISStart)
                {
                    bool isMessageFilterDate = false;
                    AppointmentItem tempCal = (AppointmentItem)p_objAppointment;
                    if (dateRangetd.Rows.Count > 0)
                    {
                        foreach (DataRow row in dateRangetd.Rows)
                        {
                            DateTime minDate = (DateTime)row.ItemArray[0];
                            DateTime maxDate = (DateTime)row.ItemArray[1];
                            if (minDate <= tempCal.Start.Date && maxDate >= tempCal.Start.Date)
                            {
                                isMessageFilterDate = true;
                                break;
                            }
                            else
                            {
                                isMessageFilterDate = false;
                            }
                        }
                    }
                    if (isMessageFilterDate || dateRangetd.Rows.Count == 0)
                    {
                        if (m_IsDemoVersion)
                        {
                            if (!UserInput.ISOLK)
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    m_objWriterManager.EveCalFound(p_objAppointment);
                                }
                                else
                                    m_objReader.StopProcess();
                            }
                            else
                            {
                                if (UserInput.Democount < m_DemoVersionMSG)
                                    m_objWriterManager.EveCalFound(p_objAppointment);
                                else
                                    m_objReader.StopProcess();
                            }
                        }
                        else
                        {
                            m_objWriterManager.EveCalFound(p_objAppointment);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Contacts filter on the date of CreationTime, ends inclusive.
        /// </summary>
        private void m_objReaderManager_eveContFound(ContactItem p_objContact)
        {
            // In demo mode, non-ISOLK sources pass while m_DemoCount is at most 25. ISOLK sources
            // pass while UserInput.Democount is below 10. The first item past the cap stops the
            // current reader rather than being dropped quietly.
            string p_funName = "m_objReaderManager_eveContFound";
            try
            {
                if (UserInput.ISStart)
                {
                    bool isMessageFilterDate = false;
                    ContactItem tempCont = p_objContact;
                    if (dateRangetd.Rows.Count > 0)
                    {
                        foreach (DataRow row in dateRangetd.Rows)
                        {
                            DateTime minDate = (DateTime)row.ItemArray[0];
                            DateTime maxDate = (DateTime)row.ItemArray[1];
                            if (minDate <= tempCont.CreationTime.Date && maxDate >= tempCont.CreationTime.Date)
                            {
                                isMessageFilterDate = true;
                                break;
                            }
                            else
                            {
                                isMessageFilterDate = false;
                            }
                        }
                    }
                    if (isMessageFilterDate || dateRangetd.Rows.Count == 0)
                    {
                        if (m_IsDemoVersion)
                        {
                            if (!UserInput.ISOLK)
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    m_objWriterManager.EveContFound(p_objContact);
                                }
                                else
                                    m_objReader.StopProcess();
                            }
                            else
                            {
                                if (UserInput.Democount < m_DemoVersionMSG)
                                    m_objWriterManager.EveContFound(p_objContact);
                                else
                                    m_objReader.StopProcess();
                            }
                        }
                        else
                        {
                            m_objWriterManager.EveContFound(p_objContact);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Journal items filter on the date of CreationTime, ends inclusive.
        /// </summary>
        private void m_objReaderManager_eveJrnlFound(JournalItem p_objJournal)
        {
            // Applies the same two demo caps as the contact handler. An item past the cap stops
            // the current reader. Without demo mode, every journal item that passes the date
            // filter goes to the writer.
            string p_funName = "m_objReaderManager_eveJrnlFound";
            try
            {
                if (UserInput.ISStart)
                {
                    bool isMessageFilterDate = false;
                    JournalItem tempJournal = p_objJournal;
                    if (dateRangetd.Rows.Count > 0)
                    {
                        foreach (DataRow row in dateRangetd.Rows)
                        {
                            DateTime minDate = (DateTime)row.ItemArray[0];
                            DateTime maxDate = (DateTime)row.ItemArray[1];
                            if (minDate <= tempJournal.CreationTime.Date && maxDate >= tempJournal.CreationTime.Date)
                            {
                                isMessageFilterDate = true;
                                break;
                            }
                            else
                            {
                                isMessageFilterDate = false;
                            }
                        }
                    }
                    if (isMessageFilterDate || dateRangetd.Rows.Count == 0)
                    {
                        if (m_IsDemoVersion)
                        {
                            if (!UserInput.ISOLK)
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    m_objWriterManager.EveJrnlFound(p_objJournal);
                                }
                                else
                                    m_objReader.StopProcess();
                            }
                            else
                            {
                                if (UserInput.Democount < m_DemoVersionMSG)
                                    m_objWriterManager.EveJrnlFound(p_objJournal);
                                else
                                    m_objReader.StopProcess();
                            }
                        }
                        else
                        {
                            m_objWriterManager.EveJrnlFound(p_objJournal);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Tasks filter on the date of CreationTime, ends inclusive.
        /// </summary>
        private void m_objReaderManager_eveTskFound(TaskItem p_objTask)
        {
            // Applies the same caps and stop rule as the other item handlers. The handler does
            // nothing until ExtractAttachmentStart has set UserInput.ISStart.
            string p_funName = "m_objReaderManager_eveTskFound";
            try
            {
                if (UserInput.ISStart)
                {
                    bool isMessageFilterDate = false;
                    TaskItem tempTask = p_objTask;
                    if (dateRangetd.Rows.Count > 0)
                    {
                        foreach (DataRow row in dateRangetd.Rows)
                        {
                            DateTime minDate = (DateTime)row.ItemArray[0];
                            DateTime maxDate = (DateTime)row.ItemArray[1];
                            if (minDate <= tempTask.CreationTime.Date && maxDate >= tempTask.CreationTime.Date)
                            {
                                isMessageFilterDate = true;
                                break;
                            }
                            else
                            {
                                isMessageFilterDate = false;
                            }
                        }
                    }
                    if (isMessageFilterDate || dateRangetd.Rows.Count == 0)
                    {
                        if (m_IsDemoVersion)
                        {
                            if (!UserInput.ISOLK)
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    m_objWriterManager.EveTaskFound(p_objTask);
                                }
                                else
                                    m_objReader.StopProcess();
                            }
                            else
                            {
                                if (UserInput.Democount < m_DemoVersionMSG)
                                    m_objWriterManager.EveTaskFound(p_objTask);
                                else
                                    m_objReader.StopProcess();
                            }
                        }
                        else
                        {
                            m_objWriterManager.EveTaskFound(p_objTask);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Distribution lists filter on the date of CreationTime, ends inclusive.
        /// </summary>
        private void m_objReaderManager_eveDistListFound(DistListItem p_objDistList)
        {
            // Applies the same caps and stop rule as the other item handlers. Items before
            // UserInput.ISStart is set are ignored, and the reader is not stopped for them.
            string p_funName = "m_objReaderManager_eveDistListFound";
            try
            {
                if (UserInput.ISStart)
                {
                    bool isMessageFilterDate = false;
                    DistListItem tempDistList = p_objDistList;
                    if (dateRangetd.Rows.Count > 0)
                    {
                        foreach (DataRow row in dateRangetd.Rows)
                        {
                            DateTime minDate = (DateTime)row.ItemArray[0];
                            DateTime maxDate = (DateTime)row.ItemArray[1];
                            if (minDate <= tempDistList.CreationTime.Date && maxDate >= tempDistList.CreationTime.Date)
                            {
                                isMessageFilterDate = true;
                                break;
                            }
                            else
                            {
                                isMessageFilterDate = false;
                            }
                        }
                    }
                    if (isMessageFilterDate || dateRangetd.Rows.Count == 0)
                    {
                        if (m_IsDemoVersion)
                        {
                            if (!UserInput.ISOLK)
                            {
                                if (m_DemoCount <= m_DemoVersion)
                                {
                                    m_objWriterManager.EveDistListItemFound(p_objDistList);
                                }
                                else
                                    m_objReader.StopProcess();
                            }
                            else
                            {
                                if (UserInput.Democount < m_DemoVersionMSG)
                                    m_objWriterManager.EveDistListItemFound(p_objDistList);
                                else
                                    m_objReader.StopProcess();
                            }
                        }
                        else
                        {
                            m_objWriterManager.EveDistListItemFound(p_objDistList);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        #endregion

        #region Public_Methods

        /// <summary>
        /// Stop Process.
        /// </summary>
        /// <returns>
        ///     if sucess return <c>true</c> 
        ///     if faliure return <c>false</c>
        /// </returns>
        public bool StopProcess()
        {
            // Only works while the scan has not completed. It asks the reader manager to stop,
            // keeps the result in m_ISResult so ExtractAttachmentStart ends its loop at the next
            // file, resets the scan counters and empties the temporary folders. It returns false
            // when nothing was stopped.
            string p_funName = "StopProcess";
            bool result = false;
            try
            {
                if (!m_ScanComplete)
                {
                    try
                    {
                        result = m_objReaderManager.StopReaderProcess();
                        m_ISResult = result;
                        m_iPercentage = 100;
                        m_iPercentage = 0;
                        m_objReaderManager.ScanCount = 0;
                        m_objReaderManager.m_recordCount = 0;
                        try
                        {
                            m_objMainForm.ProcessTempPath(MessageClass.TempPath);
                            if (Directory.Exists(Application.StartupPath + "\\Report"))
                            {
                                m_objMainForm.ProcessTempPath(Application.StartupPath + "\\Report");
                                // Directory.Delete without recursion removes only an empty
                                // directory, so it follows ProcessTempPath. If that fails, the
                                // exception is swallowed and m_ProcessStopped is still set.
                                Directory.Delete(Application.StartupPath + "\\Report");
                            }
                            if (Directory.Exists(Application.StartupPath + "\\Temp"))
                            {
                                m_objMainForm.ProcessTempPath(Application.StartupPath + "\\Temp");
                                Directory.Delete(Application.StartupPath + "\\Temp");
                            }
                        }
                        catch (Exception)
                        { }
                        m_ProcessStopped = true;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }

            return result;
        }
        #endregion
        /// <summary>
        /// This function updates the item count of a mailbox by item type.
        /// </summary>
        /// <param name="p_iCount">Item count.</param>
        /// <param name="p_objItemInfo">Item information holding the item type.</param>
        /// <param name="p_MailBoxName">Mailbox name.</param>
        public void DisplayCount(int p_iCount, ItemInfo p_objItemInfo, string p_MailBoxName)
        {
            // Routes a count to the updater for the item type. Every updater writes the same
            // Column_Item_count cell of the matching row, so the row shows the latest count of
            // whatever type arrived last. Notes go to the contact updater, and unknown types go to
            // the calendar updater.
            string p_funName = "DisplayCount";
            try
            {
                switch (p_objItemInfo.Type)
                {
                    case ItemType.ITEM_TYPE_APPOINTMENT:
                        updateCalCount(p_iCount, p_MailBoxName);
                        break;
                    case ItemType.ITEM_TYPE_CONTACT:
                        updateContCount(p_iCount, p_MailBoxName);
                        break;
                    case ItemType.ITEM_TYPE_JOURNAL:
                        updateJrnlCount(p_iCount, p_MailBoxName);
                        break;
                    case ItemType.ITEM_TYPE_MAIL:
                        updateMailCount(p_iCount, p_MailBoxName);
                        break;
                    case ItemType.ITEM_TYPE_TASK:
                        updateTaskCount(p_iCount, p_MailBoxName);
                        break;
                    case ItemType.ITEM_TYPE_DISTLIST:
                        updateDistListCount(p_iCount, p_MailBoxName);
                        break;
                    case ItemType.ITEM_TYPE_NOTE:
                        updateContCount(p_iCount, p_MailBoxName);
                        break;
                    default:
                        updateCalCount(p_iCount, p_MailBoxName);
                        break;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Adds one row to the given report through the current generator, which
        /// ExtractAttachmentStart replaces for each file.
        /// </summary>
        public void updateReport(ReportDetails p_reportDetails, List<string> p_reportValues)
        {
            m_obj_report.AddDetails(p_reportDetails, p_reportValues);
        }

        /// <summary>
        /// Writes the mail count into dataGridView_DisplayExport, but only on the row that matches
        /// both the file name and the index m_FileCount. For ISOLM sources ".olm" is appended
        /// first, so "Box" matches a row named "Box.olm".
        /// </summary>
        public void updateMailsCount(int p_MailCount, string p_strMailBoxName)
        {
            string p_funName = "updateMailsCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }

                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_DisplayExport.Rows)
                {
                    if ((dgvRow.Cells["Column_OSTName"].Value.ToString() == p_strMailBoxName) && m_FileCount == dgvRow.Index)
                    {
                        dgvRow.Cells["Column_Mail"].Value = p_MailCount.ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }

        }

        /// <summary>
        /// Updates only the first row whose file name matches. If two rows share a name, only the
        /// earlier one is updated.
        /// </summary>
        private void updateCalCount(int p_Count, string p_strMailBoxName)
        {
            string p_funName = "updateCalCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_Item_count"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        /// <summary>
        /// Stores the count, then shows it through UpdateFailCnt only when the call comes from a
        /// worker thread. On the UI thread the label is not refreshed here.
        /// </summary>
        public void updateFailCount(int p_FailCnt)
        {
            m_TotalDuplicateCnt = p_FailCnt;
            if (m_objMainForm.NumberofError.InvokeRequired)
            {
                m_objMainForm.NumberofInProgress.Invoke(new m_DelUpdateFailCnt(UpdateFailCnt));
            }
        }
        /// <summary>
        /// Writes the duplicate count into the first matching row and copies it into
        /// m_TotalDuplicateCnt, which the error label shows.
        /// </summary>
        public void updateDuplicateCount(int p_DuplicateCount, string p_strMailBoxName)
        {
            string p_funName = "updateCalCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_duplicate_items"].Value = p_DuplicateCount;
                        m_TotalDuplicateCnt = p_DuplicateCount;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Besides updating the row, it copies the count into m_DemoCount. The demo checks in the
        /// item handlers compare against that value.
        /// </summary>
        public void updateMailCount(int p_Count, string p_strMailBoxName)
        {
            string p_funName = "updateMailCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_Item_count"].Value = p_Count;
                        m_DemoCount = p_Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }


        /// <summary>
        /// Also receives note counts from DisplayCount. It writes into the same item-count column
        /// as every other type.
        /// </summary>
        private void updateContCount(int p_Count, string p_strMailBoxName)
        {
            string p_funName = "updateContCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }

                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_Item_count"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Matches on the row's file name, with ".olm" appended for ISOLM sources. The first
        /// matching row wins.
        /// </summary>
        private void updateJrnlCount(int p_Count, string p_strMailBoxName)
        {
            string p_funName = "updateJrnlCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_Item_count"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Matches and writes in the same way as the other count updaters. Any failure, such as a
        /// null cell value, is only logged.
        /// </summary>
        private void updateTaskCount(int p_Count, string p_strMailBoxName)
        {
            string p_funName = "updateTaskCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_Item_count"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Same matching rule as the other count updaters. Distribution-list counts overwrite the
        /// shared item-count cell.
        /// </summary>
        private void updateDistListCount(int p_Count, string p_strMailBoxName)
        {
            string p_funName = "updateDistListCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_Item_count"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Same matching rule as the other count updaters, writing the shared item-count cell.
        /// </summary>
        private void updateStickyNoteCount(int p_Count, string p_strMailBoxName)
        {
            string p_funName = "updateStickyNoteCount";
            try
            {
                if (UserInput.ISOLM)
                {
                    p_strMailBoxName += ".olm";
                }
                foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_ExportDisplyReport.Rows)
                {
                    if (dgvRow.Cells["Column_PST_file_name"].Value.ToString() == p_strMailBoxName)
                    {
                        dgvRow.Cells["Column_Item_count"].Value = p_Count;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        #region merge_join
        /// <summary>
        /// Clears the previous scan's paths, readers and folder maps, then requests a reader for
        /// each source. In ISMSG add-file mode it requests one reader for UserInput.TempPath.
        /// Otherwise it uses each grid row's cell 1 path and gives every reader the destination
        /// "\Temp".
        /// </summary>
        public void MergeJoin()
        {
            string p_funName = "MergeJoin";
            try
            {
                filePath.Clear();
                m_objReaderManager.ReaderList.Clear();
                f_folderPath.Clear();
                m_FolderList.Clear();
                if (UserInput.IsAddFile && UserInput.ISMSG)
                {
                    m_objReaderManager.GetReader(UserInput.TempPath, m_DestPath);
                    if (!filePath.Contains(UserInput.TempPath))
                        filePath.Add(UserInput.TempPath);
                }
                else
                {
                    foreach (DataGridViewRow dgvRow in m_objMainForm.dataGridView_Display.Rows)
                    {
                        if (m_IsDemoVersion)
                        {
                            // In demo mode rows are passed over once Democount reaches
                            // PST_OLK_DemoLimit. Only a path not already in filePath raises the
                            // count, though a repeated path is still handed to GetReader.
                            if (Democount < PST_OLK_DemoLimit)
                            {
                                string fileName = (string)dgvRow.Cells[1].Value;
                                m_SrcPath = fileName;
                                m_SourceFilename = Path.GetFileName(m_SrcPath);
                                m_DestPath = "\\Temp";
                                // Checked before each row's reader is requested, so a stop set
                                // through stopScanSet or stopScanFile ends the loop at the next
                                // row.
                                if (scanStop)
                                {
                                    break;
                                }
                                m_objReaderManager.GetReader(fileName, m_DestPath);
                                if (!filePath.Contains(fileName))
                                {
                                    Democount++;
                                    filePath.Add(fileName);
                                }
                            }
                        }
                        else
                        {
                            string fileName = (string)dgvRow.Cells[1].Value;
                            m_SrcPath = fileName;
                            m_SourceFilename = Path.GetFileName(m_SrcPath);
                            m_DestPath = "\\Temp";
                            if (scanStop)
                            {
                                break;
                            }
                            m_objReaderManager.GetReader(fileName, m_DestPath);
                            if (!filePath.Contains(fileName))
                                filePath.Add(fileName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }


        /// <summary>
        /// Only sets the flag that MergeJoin checks before each row. It does not stop a reader that
        /// is already running.
        /// </summary>
        public void stopScanSet(bool flag)
        {
            scanStop = flag;
        }

        /// <summary>
        /// When flag is true, it also asks the reader manager to stop. If the stop succeeds, it
        /// clears the path list, the readers and the folder maps, leaving ExtractAttachmentStart
        /// nothing to process.
        /// </summary>
        public void stopScanFile(bool flag)
        {
            string p_funName = "stoScanFile";
            scanStop = flag;
            if (scanStop)
            {
                bool isStoped = m_objReaderManager.StopReaderProcess();
                if (isStoped)
                {
                    try
                    {
                        filePath.Clear();
                        m_objReaderManager.ReaderList.Clear();
                        f_folderPath.Clear();
                        m_FolderList.Clear();
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
                    }
                }
            }
        }
        /// <summary>
        /// Fetches the  data asynchronously
        /// </summary>
        /// <param name="p_folderList">List contains the folder</param>
        /// <param name="checkItemType">item type selected by the user</param>
        /// <param name="dataTable">contains the selected date range</param>
        public void ExtractAttachmentStart(ArrayList p_folderList, ArrayList p_foldersPath, CheckItemType checkItemType, DataTable dataTable)
        {
            // Reads every file in filePath through its own reader and folder paths. For each file
            // it adds and completes a status row, updates the counters and saves that file's
            // reports. UserInput.ISStart is set before anything else, since the item handlers drop
            // everything until it is set.
            string p_funName = "ExtractAttachmentStart";
            bool m_blShowOutlookDetails = m_objMainForm.withoutlook;
            string m_strProfileName = m_objMainForm.m_OutlookProfName;
            int filepathCount = filePath.Count;
            m_destinationPath = m_objMainForm.m_DestinationPath;
            UserInput.ISStart = true;
            try
            {
                dateRangetd = dataTable;
                // An empty path list ends the call at once. A null list gets past this check.
                if (p_foldersPath != null && p_foldersPath.Count == 0)
                {
                    return;
                }
                
                // The net rule of the branches below is this: p_folderList is used when it is not
                // empty, otherwise p_foldersPath is used. An unchecked rdoMergeSelectedFolders
                // then overrides both with p_foldersPath.
                if (p_folderList.Count == 0 && !(p_folderList.Count > p_foldersPath.Count))
                    m_folderLists = p_foldersPath;
                else
                {
                    if (p_folderList.Count - filepathCount > 0 && !(p_folderList.Count - filepathCount > p_foldersPath.Count))
                        m_folderLists = p_folderList;
                    else
                        m_folderLists = p_folderList;
                }
                    
                if (!m_objMainForm.rdoMergeSelectedFolders.Checked)
                {
                    m_folderLists = p_foldersPath;
                }
                m_objReaderManager.m_objGetScanParams.m_objGetParams.ObjectFilter.ObjChkItemType = checkItemType;
                // Nothing is read unless MergeJoin or other code has created readers. Without
                // readers the method only stores its arguments.
                if (m_objReaderManager.ReaderList.Count > 0)
                {
                    this.m_obj_report1 = new ReportGenerator();
                    if (UserInput.IsAddFile)
                        File_Information.Filecnt = int.Parse(m_objMainForm.dataGridView_Display.RowCount.ToString());
                    else
                        File_Information.Filecnt = File_Information.AddFolderFileCnt;
                    this.TotalFile = filePath.Count;
                    foreach (string filepath in filePath)
                    {
                        // A run that an earlier stop has flagged asks the current reader to stop
                        // again and reads no further file.
                        if (m_ISResult)
                        {
                            m_ISResult = m_objReader.StopProcess();
                            break;
                        }
                        fileCnt++;
                        // In demo mode the first five files of a run are read. From the sixth on,
                        // fileCnt is above 5, and those files get status rows but no folder reads.
                        if (m_IsDemoVersion)
                        {
                            if (fileCnt > 5)
                            {
                                m_DemoLimiteExceeded = true;
                            }
                            else
                            {
                                m_DemoLimiteExceeded = false;
                            }
                        }
                        // Finds the reader by source path. If the path has no reader, m_objReader
                        // becomes null, and each folder of that file fails in the catch below and
                        // is only logged.
                        m_objReaderManager.ReaderList.TryGetValue(filepath, out m_objReader);
                        string p_FileName = Path.GetFileName(filepath);
                        this.m_FileNameReport = p_FileName;
                        string tempFileName = Path.GetFileNameWithoutExtension(p_FileName);
                        string mergeFileName = this.m_destinationPath + "\\" + tempFileName;
                        // Each file gets a new generator and no reports yet. The handlers create
                        // reports on first use, so each file writes its own CSVs.
                        m_obj_report = new ReportGenerator();
                        ExportReport = null;
                        FailedReport = null;
                        LongPathReport = null;
                        if (m_objMainForm.dataGridView_ExportDisplyReport.InvokeRequired)
                        {
                            m_objMainForm.dataGridView_DisplayExport.Invoke(new m_DelUpdtRow(UpdateRow));
                        }
                        if (m_objMainForm.CntLblNumberoffileDone.InvokeRequired)
                        {
                            m_objMainForm.CntLblNumberoffileDone.Invoke(new m_DelUpdateTotalFileCnt(UpdateNumberofTotalFileDone));
                        }
                        if (m_objMainForm.NumberofInProgress.InvokeRequired)
                        {
                            this.inProgressCnt = 1;
                            m_objMainForm.NumberofInProgress.Invoke(new m_DelUpdateInProgressFileCnt(UpdateInProgressCnt));
                        }
                        if (!m_DemoLimiteExceeded)
                        {
                            foreach (string folderPath in m_folderLists)
                            {
                                Folder objFolder = null;
                                try
                                {
                                    // Counted before the exclusion checks, so skipped folders
                                    // still raise the folder progress count.
                                    m_FolderCompleted++;
                                    // Junk folders are skipped when the form asks for it. They are
                                    // matched by MessageClass.JunkFolders or the literal "Junk
                                    // Email", with case-sensitive substring checks.
                                    if (m_objMainForm.m_ExcludeJunksFolder && (folderPath.Contains(MessageClass.JunkFolders) || folderPath.Contains("Junk Email")))
                                    {
                                        continue;
                                    }

                                    if (m_objMainForm.m_ExcludeDeletedItems && folderPath.Contains(MessageClass.DeletedItems))
                                    {
                                        continue;
                                    }
                                    if ((folderPath.ToLower().Contains(MessageClass.FreebusyData) || folderPath.ToLower().Contains(MessageClass.FreeBusyCache)) || folderPath.ToLower().Contains(MessageClass.GoogleShadowHierarchies))
                                    {
                                        continue;
                                    }

                                    // A selected path missing from m_FolderList leaves objFolder
                                    // null. The journal check then throws, and the catch logs and
                                    // skips the path.
                                    m_FolderList.TryGetValue(folderPath, out objFolder);
                                    if (objFolder.m_FolderType == FolderType.FOLDER_TYPE_JOURNAL)
                                    {
                                        continue;
                                    }

                                    // Only folders of this file are read: the folder must come
                                    // from this file's reader (sources of one name, and a DMG's
                                    // stores named after their own folders, are told apart so) and
                                    // its path must not be the bare file name without extension.
                                    p_FileName = Path.GetFileNameWithoutExtension(p_FileName);
                                    if (objFolder != null && !folderPath.Equals(p_FileName) && objFolder.m_objFolderID.m_objMailboxId.m_strReaderID == m_objReader.GetReaderGuid().ToString())
                                    {
                                        m_JoinedFolderCount++;
                                        m_currentFolderPath = folderPath;
                                        // When the disk is flagged full, the folder is counted as
                                        // joined but neither announced nor read.
                                        if (MessageClass.isDiskFull)
                                        {
                                            continue;
                                        }
                                        // The writer is told about the folder before its items are
                                        // read, so the items that follow are written in that
                                        // folder's context.
                                        m_objWriterManager.EveFolderFound(objFolder);
                                        this.m_objReader.GetFolderItems(m_objReaderManager.m_objGetScanParams.m_objGetParams, objFolder.m_objFolderID);
                                    }
                                }
                                catch (Exception innerEx)
                                {
                                    m_objLogFile.Error(CLASS_NAME + " ->" + p_funName + "==>Reader Object Null=>", innerEx);
                                }
                            }
                        }
                        // Only reports created during this file are saved. A file that produced no
                        // rows writes no CSV.
                        if (ExportReport != null)
                            m_obj_report.SaveReport(ExportReport);
                        if (FailedReport != null)
                            m_obj_report.SaveReport(FailedReport);
                        if (LongPathReport != null)
                            m_obj_report.SaveReport(LongPathReport);
                        if (m_objMainForm.dataGridView_ExportDisplyReport.InvokeRequired)
                        {
                            m_objMainForm.dataGridView_DisplayExport.Invoke(new m_DelUpdtRow1(UpdateRow1));
                        }
                        // done and TotalFile move by one per file, so the done and pending labels
                        // always add up to the number of paths.
                        done++;
                        this.TotalFile--;
                        if (m_objMainForm.CntLblNumberoffileDone.InvokeRequired)
                        {
                            m_objMainForm.CntLblNumberoffileDone.Invoke(new m_DelUpdateFileCnt(UpdateNumberofFileDone));
                        }
                        if (m_objMainForm.CntLblNumberoffileDone.InvokeRequired)
                        {
                            m_objMainForm.CntLblNumberoffileDone.Invoke(new m_DelUpdateTotalFileCnt(UpdateNumberofTotalFileDone));
                        }
                        if (m_objMainForm.NumberofInProgress.InvokeRequired)
                        {
                            this.inProgressCnt = 0;
                            m_objMainForm.NumberofInProgress.Invoke(new m_DelUpdateInProgressFileCnt(UpdateInProgressCnt));
                        }
                        fileCount = fileCount + 1;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName + "==>", ex);
            }
            // Outside the try block, so the run counter is reset even when the loop throws. The
            // next run's demo check then starts from zero.
            fileCnt = 0;
        }
        #endregion

        /// <summary>
        /// Creates the export CSV at "&lt;destination&gt;\Export Report\&lt;source&gt;.csv". Its
        /// five columns match, in order, the five values the folder-completion handler adds. For
        /// example, destination "D:\R" with source "a.box" gives "D:\R\Export Report\a.box.csv".
        /// </summary>
        public void InitailizeExportReportDetails(string p_str_Source, string p_str_Destination)
        {
            string p_funName = "InitailizeReportDetails";
            try
            {
                List<string> f_strReportCols = new List<string>();
                ExportReport = new ReportDetails();
                ExportReport.m_format = m_ReportFormat.CSV;

                ExportReport.m_reportPath = p_str_Destination + "\\Export Report\\" + p_str_Source + ".csv";
                ExportReport.m_Source = p_str_Source;
                ExportReport.m_Destination = p_str_Destination;

                // Add columns.
                f_strReportCols.Add("Source Path");
                f_strReportCols.Add("Destination Path");
                f_strReportCols.Add("Attachment Count");
                f_strReportCols.Add("Export Count");
                f_strReportCols.Add("Failed Count");
                m_obj_report.GenerateReport(ExportReport, f_strReportCols);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        public void InitializeDuplicateItemsReport(string p_str_Source, string p_str_Destination)
        {
            string p_funName = "InitializeDuplicateItemsReport";
            try
            {
                // The source argument is replaced, so every call writes to
                // "<destination>\Report\Duplicate Report\Duplicate.csv". The report is built with
                // m_obj_report1, which must already exist.
                p_str_Source = "Duplicate";
                List<string> f_strReportCols = new List<string>();
                DuplicateItemsReport = new ReportDetails();
                DuplicateItemsReport.m_format = m_ReportFormat.CSV;

                DuplicateItemsReport.m_reportPath = p_str_Destination + "\\Report\\Duplicate Report\\" + p_str_Source + ".csv";
                DuplicateItemsReport.m_ReportType = ReportType.duplicate;
                DuplicateItemsReport.m_Source = p_str_Source;
                DuplicateItemsReport.m_Destination = p_str_Destination;

                // Add columns.
                f_strReportCols.Add("FileName");
                f_strReportCols.Add("FolderName");
                f_strReportCols.Add("Subject");
                f_strReportCols.Add("Sender Address");
                m_obj_report1.GenerateReport(DuplicateItemsReport, f_strReportCols);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        /// <summary>
        /// Creates the long-path CSV at "&lt;destination&gt;\LongPath Report\&lt;source&gt;.csv".
        /// Its two columns match the original and new paths added by LongFilePathFound.
        /// </summary>
        public void InitializeLongPathReport(string p_str_Source, string p_str_Destination)
        {
            string p_funName = "InitializeLongReport";
            try
            {
                List<string> f_strReportCols = new List<string>();
                LongPathReport = new ReportDetails();
                LongPathReport.m_format = m_ReportFormat.CSV;

                LongPathReport.m_reportPath = p_str_Destination + "\\LongPath Report\\" + p_str_Source + ".csv";
                LongPathReport.m_ReportType = ReportType.duplicate;
                LongPathReport.m_Source = p_str_Source;
                LongPathReport.m_Destination = p_str_Destination;

                // Add columns.
                f_strReportCols.Add("Original Path");
                f_strReportCols.Add("New Path");
                m_obj_report.GenerateReport(LongPathReport, f_strReportCols);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }
        /// <summary>
        /// Creates the failure CSV at "&lt;destination&gt;\Fail Report\&lt;source&gt;.csv", with
        /// columns for the source folder path, subject and error. It is built with the generator
        /// current for the file.
        /// </summary>
        public void InitailizeFailReportDetails(string p_str_Source, string p_str_Destination)
        {
            string p_funName = "InitailizeReportDetails";
            try
            {
                List<string> f_strReportCols = new List<string>();
                FailedReport = new ReportDetails();
                FailedReport.m_format = m_ReportFormat.CSV;

                FailedReport.m_reportPath = p_str_Destination + "\\Fail Report\\" + p_str_Source + ".csv";
                FailedReport.m_ReportType = ReportType.failed;
                FailedReport.m_Source = p_str_Source;
                FailedReport.m_Destination = p_str_Destination;

                // Add columns.
                f_strReportCols.Add("Source Folder Path");
                f_strReportCols.Add("Subject");
                f_strReportCols.Add("Error");
                m_obj_report.GenerateReport(FailedReport, f_strReportCols);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// This method is used for checking the installed Outlook version.
        /// </summary>
        public void CheckOutlook()
        {
            // Passes the check to WriterManager.CheckOutlookVersion. Any exception is swallowed,
            // so callers get no sign of failure.
            try
            {
                m_objWriterManager.CheckOutlookVersion();
            }
            catch (Exception ex)
            {

            }
        }
        #region Delegates
        /// <summary>
        /// Delegate types used with Control.Invoke to run tree changes on the UI thread. The
        /// object[] passed to Invoke must match the parameter order and types of the target, for
        /// example Mergenode with addtoTreeView and MergePSTAddRootNode with addRootNode.
        /// </summary>
        public delegate void updateTreeView();
        public delegate void updateTreeSubNoteView(string treenode);
        public delegate void AddMainNode(string p_rootname);
        public delegate void MergePSTAddRootNode(TreeNode p_objRootNode, string f_folderName, string p_parent, int p_folderItemCount);
        public delegate void MergePSTTreeView(string p_strNodeText, TreeNode p_objRootNode, System.Collections.ArrayList subFolderList, long l_lngTotalItems);
        public delegate void Mergenode(string p_foldername, int p_foldertype, TreeNode p_TreeNode, string p_parentPath, string p_childPath, int p_itemCount);

        /// <summary>
        /// Stored in TreeNode.Tag for the mailbox and folder nodes of tveFolderList. On mailbox
        /// nodes, ParentID and Name both hold the mailbox ID, Path holds the mailbox name and
        /// FolderID is left null.
        /// </summary>
        internal class TagProperties
        {
            internal FolderID FolderID;
            internal string ParentID;
            internal string Path;
            internal string Name;

        }
        #endregion
        public delegate void AllowSortingAfterExport();
        public delegate void ButtonEnabling();
        public delegate void DisplayPercent(long percent);
        public delegate void ButtonEnablingAfterDrivefull();
        /// <summary>
        /// Parameterless delegate types used to marshal the row, counter and progress updaters onto
        /// the UI thread through Control.Invoke.
        /// </summary>
        public delegate void m_DelUpdateTotalFileCnt();
        public delegate void m_DelUpdateFileCnt();
        public delegate void DisplayCalCount(int iCalCount);
        public delegate void m_DelUpdtRow();
        public delegate void m_DelUpdtRow1();
        public delegate void m_DeleUpdatePer();
        public delegate void m_DeleUpdatePer1();
        public delegate void m_DelUpdateInProgressFileCnt();
        public delegate void m_DelUpdateFailCnt();
        public delegate void UpdateMergedPSTInfo();
    }
}
