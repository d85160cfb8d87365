/*
 * Fills the main form's grid with mailbox sources and hands export work to a BatchOSTManager.
 * Static UserInput flags select the source type: PST, OST, BAK and OLM files are listed one row
 * per file, while MSG and OLK folders get one row per folder showing the folder's total size. Each
 * row holds an icon, the full path in column 1 and the size in kilobytes, and a path already in
 * column 1 is not added again. Sources can come from a single path, a recursive folder scan or a
 * text file of paths. Only the constructor taking a MainForm sets the view and creates the
 * manager; the other constructors leave both null, and the grid and export methods depend on them.
 */
using log4net;
using BrireNor.Classes;
using BrireNor.Model;
using BrireNor.Properties;
using BrireNor.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SysFramework.Tools;


namespace BrireNor.Presenter
{
    public class MainFormPresenter
    {
        #region Public Delegate...
        /// <summary>
        /// The logger is static and named MainForm, so every presenter instance logs under that
        /// name.
        /// </summary>
        public static log4net.ILog m_objLogFile = LogManager.GetLogger("MainForm");

        #endregion

        #region Declarations

        string CLASS_NAME = "MainFormPresenter";
        /// <summary>
        /// Created in the MainForm constructor and used for export, stop and Outlook checks; it
        /// stays null when another constructor was used.
        /// </summary>
        internal BatchOSTManager m_objBatchOSTManager = null;
        
        internal MainForm m_objMainFormView = null;
        internal ExportedPSTDetails m_objExportedPSTDetails = null;
        private string m_ExportType;
        private string m_NamingConvntn;
        private string m_DestPath;
        private int m_CIndex = 0;
        private bool m_IsDemoVersion = false;
        /// <summary>
        /// Set when AddFile or AddFolder meets a path already in the grid. Only AddFolder shows the
        /// duplicate warning and clears the flag, so a duplicate found by AddFile is reported by
        /// the next AddFolder call.
        /// </summary>
        public bool fileAlredyAdded=false;

        #endregion // Declarations

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_objMainForm"></param>
        public MainFormPresenter(MainForm p_objMainForm, bool p_IsDemoVersion)
        {
            m_objMainFormView = p_objMainForm;
            m_IsDemoVersion = p_IsDemoVersion;

            // The manager receives the same form and demo flag, so the two fields above are
            // assigned before it is built.
            m_objBatchOSTManager = new BatchOSTManager(m_objMainFormView, m_IsDemoVersion);
        }
        public MainFormPresenter(AddFileForm p_objAddFile)
        {
        }
        #endregion // Constructor

        #region Core Methods...
        public MainFormPresenter()
        { }
        /// <summary>
        /// Subtracted from File_Information.AddFolderFileCnt on each folder add in the folder-row
        /// branch. AddFolder resets it to zero only when the home or back button was clicked.
        /// </summary>
        public static int counter;

        /// <summary>
        ///This method adds the file to the ViewBlock.
        /// </summary>
        /// <param name="p_strFilePath"></param>
        public void AddFile(string p_strFilePath)
        {
            string funcName = "AddFile";

            try
            {
                // These flags mark that a single file was added, and they are set before the path
                // is checked, so they change even when the path is then rejected.
                if (UserInput.ISMSG)
                    UserInput.IsAddFile = true;

                if (UserInput.ISPST)
                    UserInput.IsAddFilePST = true;

                if (UserInput.ISOLM)
                    UserInput.IsAddFileOLM = true;

                // Empty paths and paths of 240 characters or more are dropped with no row and no
                // message.
                if (!string.IsNullOrEmpty(p_strFilePath) && (p_strFilePath.Length < 240))
                {
                    int intRowCnt = 0;

                    // Length throws if the file does not exist; the outer catch logs it and no row
                    // is added.
                    FileInfo fileInfo = new FileInfo(p_strFilePath);

                    string f_FileName = fileInfo.Name;
                    long f_FileSize = fileInfo.Length;

                    //Add row in grid.
                    if (m_objMainFormView.dataGridView_Display.RowCount > 0)
                    {
                        //while file path is already added it will not add agin.
                        foreach (DataGridViewRow f_GridRow in m_objMainFormView.dataGridView_Display.Rows)
                        {
                            try
                            {
                                // Column 1 holds the full path. A row whose cell is null throws
                                // and is passed over by the empty catch, and the scan stops at the
                                // first exact match.
                                if (f_GridRow.Cells[1].Value.ToString() == p_strFilePath)
                                {
                                    intRowCnt++;
                                    break;
                                }
                            }
                            catch (Exception exc)
                            {
                            }
                        }

                        if (intRowCnt == 0)
                        {
                            // Size is stored as whole kilobytes by integer division: 1,500 bytes
                            // gives 1, and a file under 1,024 bytes gives 0.
                            m_objMainFormView.dataGridView_Display.Rows.Add(Resources.Outlook_16, p_strFilePath, f_FileSize / 1024);
                        }
                        else
                        {
                            fileAlredyAdded = true;
                        }
                    }
                    else
                    {
                        m_objMainFormView.dataGridView_Display.Rows.Add(Resources.Outlook_16, p_strFilePath, f_FileSize / 1024);
                    }


                    if (UserInput.ISMSG)
                    {
                        try
                        {
                            // MSG files are also copied into a Root folder beside the running
                            // assembly, which is created on first use.
                            UserInput.TempPath = Path.GetDirectoryName((Assembly.GetExecutingAssembly().Location)) + "\\Root";
                            if (!System.IO.Directory.Exists(UserInput.TempPath))
                                System.IO.Directory.CreateDirectory(UserInput.TempPath);

                            // File.Copy does not overwrite. A second file with the same name, such
                            // as C:\a\x.msg after D:\b\x.msg, fails silently, so Root keeps the
                            // first copy while the grid still gets the new row.
                            System.IO.File.Copy(p_strFilePath, UserInput.TempPath + "\\" + System.IO.Path.GetFileName(p_strFilePath));
                        }
                        catch (Exception)
                        { }
                    }
                }
            }
            catch (Exception exc)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + funcName, exc);
            }
        }

        /// <summary>
        /// Reports a file as in use when it cannot be opened for reading with read sharing. Any
        /// exception counts as in use, including a missing file or denied access. The stream is
        /// closed in finally so the check leaves no handle open.
        /// </summary>
        protected virtual bool IsFileInUse(FileInfo file)
        {
            FileStream stream = null;
            try
            {
                stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch (Exception ex)
            {
                return true;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

            return false;
        }

        /// <summary>
        ///This method adds the folder items to the ViewBlock.
        /// </summary>
        /// <param name="p_strFolderPath"></param>
        public void AddFolder(string p_strFolderPath)
        {
            string funcName = "AddFolder";

            try
            {
                // IterateFolder never returns null; it gives an empty list when nothing matched,
                // so the Count checks below work on every path.
                List<FileInfo> folderContents = IterateFolder(p_strFolderPath);

                // PST and OLM sources are listed one row per file; every other case falls to the
                // folder-row branch below.
                if (UserInput.ISPST || UserInput.ISOLM)
                {
                    int fileCount = 0;

                    if (folderContents.Count != 0)
                    {
                        foreach (FileInfo f_FileInfo in folderContents)
                        {
                            int intRowCnt = 0;
                            string f_FileName = f_FileInfo.Name;

                            long f_FileSize = f_FileInfo.Length;

                            // Files that cannot be opened are counted and skipped, and a single
                            // warning after the loop covers all of them.
                            bool blnCheck = IsFileInUse(f_FileInfo);
                            if ( blnCheck )
                            {
                                fileCount++;
                            }
                            //Add row in grid.
                            else
                            {
                                // With rows present, the remove buttons are enabled and every row
                                // is compared with this file's path. Unlike in AddFile, the scan
                                // does not stop at the first match.
                                if (m_objMainFormView.dataGridView_Display.RowCount > 0)
                                {
                                    m_objMainFormView.Invoke(new System.Action(() =>
                                    {
                                        m_objMainFormView.button_Remove.Enabled = true;
                                        m_objMainFormView.button_RemoveAll.Enabled = true;
                                    }));
                                    //while file path is already added it will not add agin.
                                    foreach (DataGridViewRow f_GridRow in m_objMainFormView.dataGridView_Display.Rows)
                                    {
                                        try
                                        {
                                            if (f_GridRow.Cells[1].Value.ToString() == f_FileInfo.FullName)
                                            {
                                                intRowCnt++;
                                            }
                                        }
                                        catch (Exception exc)
                                        {
                                            MainFormPresenter.m_objLogFile.Error(CLASS_NAME + " ->" + funcName, exc);
                                        }
                                    }
                                    if (intRowCnt == 0)
                                    {
                                        m_objMainFormView.Invoke(new System.Action(() => m_objMainFormView.dataGridView_Display.Rows.Add(Resources.Outlook_16, f_FileInfo.FullName, f_FileSize / 1024)));
                                    }
                                    else
                                    {
                                        fileAlredyAdded = true;
                                    }
                                }
                                else
                                {
                                    // This branch runs only while the grid is empty, so it adds
                                    // the first row. Later files in the loop then go through the
                                    // duplicate check above.
                                    m_objMainFormView.Invoke(new System.Action(() => m_objMainFormView.dataGridView_Display.Rows.Add(Resources.Outlook_16, f_FileInfo.FullName, f_FileSize / 1024)));

                                    // The first file added from a folder switches the flags from
                                    // single-file to folder mode.
                                    UserInput.IsAddFile = false;
                                    UserInput.IsAddFolder = true;
                                    EnableRemovebtns();
                                }
                            }
                        }

                        if (fileCount > 0)
                        {
                            SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppTitle, "The file(s) is been open/accessed in some other application.", Choice.Ok, IconType.Warning);
                        }
                    }
                    else
                    {
                        // When both ISPST and ISOLM are set, an empty folder raises two warnings.
                        if (UserInput.ISPST)
                            SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppTitle, "The selected folder does not have pst | ost files.", Choice.Ok, IconType.Warning);

                        if (UserInput.ISOLM)
                            SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppTitle, "The selected folder does not have olm files.", Choice.Ok, IconType.Warning);

                    }
                }
                else
                {
                    // MSG and OLK sources, and any case with neither the PST nor the OLM flag, add
                    // the folder itself as one row instead of its files.
                    if (folderContents.Count != 0)
                    {
                        int folderCount = folderContents.Count;
                        // After the home or back button, the counters restart at zero. Only
                        // IsHomeButtonClicked is cleared here; IsBackButtonClicked is left as it
                        // is.
                        if (UserInput.IsHomeButtonClicked || UserInput.IsBackButtonClicked)
                        {
                            folderCount = 0;
                            File_Information.AddFolderFileCnt = 0;
                            File_Information.Filecnt = 0;
                            counter = 0;
                            UserInput.IsHomeButtonClicked = false;
                        }

                        // Both branches add the folder's matched file count less counter. With a
                        // running count of 5, a folder of 3 matched files and counter 0, the count
                        // becomes 8; after a reset it becomes 3. Only the non-reset branch
                        // switches the flags to folder mode.
                        if (folderCount == 0)
                        {
                            File_Information.AddFolderFileCnt = File_Information.AddFolderFileCnt + folderContents.Count;
                            File_Information.AddFolderFileCnt = File_Information.AddFolderFileCnt - counter;
                        }
                        else
                        {
                            File_Information.AddFolderFileCnt = File_Information.AddFolderFileCnt + folderCount - counter;
                            UserInput.IsAddFolder = true;
                            UserInput.IsAddFile = false;
                        }

                        // The row's size sums every file under the folder, not only the matched
                        // ones, and the result is also left in the public OLKFolderSize field.
                        OLKFolderSize = GetDirectorySize(p_strFolderPath);

                        // Grid changes in AddFolder go through Invoke on the form, which runs them
                        // on the form's UI thread.
                        m_objMainFormView.Invoke(new System.Action (()=> m_objMainFormView.dataGridView_Display.Rows.Add(Resources.Outlook_16, p_strFolderPath, OLKFolderSize / 1024)));

                        EnableRemovebtns();

                    }
                    else
                    {
                        if (UserInput.ISMSG)
                        {
                            SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppTitle, "The selected folder does not have msg files.", Choice.Ok, IconType.Warning);
                        }
                        else
                        {
                            SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppTitle, "The selected folder does not have olk files.", Choice.Ok, IconType.Warning);
                        }
                    }
                }
            // Whichever branch ran, the folder picture is hidden and the remove buttons are
            // enabled when the grid has rows.
            m_objMainFormView.pictureBox_folder.Visible = false;
            if (m_objMainFormView.dataGridView_Display.RowCount > 0) {
                m_objMainFormView.button_Remove.Enabled = true;
                m_objMainFormView.button_RemoveAll.Enabled = true;
            }
            /*Showing alert messages based on added files already exist in the list*/
            if (fileAlredyAdded == true){
                SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppTitle, "Few added files are already exist in the list. Duplicate files will be skipped.", Choice.Ok, IconType.Warning);
                fileAlredyAdded = false;  /*Resetting the Value to False */
                }

            }
            catch (Exception exc)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + funcName, exc);
            }
        }

        /// <summary>
        ///  Recursively iterate a folder and sub-folders extracted file for exporting.
        /// </summary>
        /// <param name="p_FolderPath"> Folder path which has to be iterated. </param>
        /// <returns> List of files for exporting.</returns>
        private List<FileInfo> IterateFolder(string p_FolderPath)
        {
            // Each folder contributes its matches for every set type flag, in the order pst, ost,
            // bak, msg, olm and the two OLK name endings. The files of its subfolders follow,
            // depth first.
            List<FileInfo> foldercontents = new List<FileInfo>();

            DirectoryInfo folderPath = null;

            try
            {
                // A failure while listing one folder's files is swallowed, the files already
                // gathered are kept, and the folder's subfolders are still visited.
                try
                {
                    folderPath = new DirectoryInfo(p_FolderPath);

                    if (UserInput.ISPST)
                    {
                        FileInfo[] pstFiles = folderPath.GetFiles("*.pst");
                        foldercontents.AddRange(pstFiles);

                        FileInfo[] ostFiles = folderPath.GetFiles("*.ost");
                        foldercontents.AddRange(ostFiles);
                        
                        FileInfo[] bakFiles = folderPath.GetFiles("*.bak");
                        foldercontents.AddRange(bakFiles);
                    }
                    if (UserInput.ISMSG)
                    {
                        FileInfo[] allMsgFiles = folderPath.GetFiles("*.msg");
                        foldercontents.AddRange(allMsgFiles);
                    }
                    if (UserInput.ISOLM)
                    {
                        FileInfo[] allMsgFiles = folderPath.GetFiles("*.olm");
                        foldercontents.AddRange(allMsgFiles);
                    }
                    if (UserInput.ISOLK)
                    {
                        // These patterns have no dot, so they match any name ending in the given
                        // text.
                        FileInfo[] allMsgFiles = folderPath.GetFiles("*olk15MsgSource");
                        foldercontents.AddRange(allMsgFiles);
                        FileInfo[] allMsgFiles2k16 = folderPath.GetFiles("*olk14Message");
                        foldercontents.AddRange(allMsgFiles2k16);

                    }

                }
                catch (Exception exc)
                {
                }

                // If folderPath could not be created or GetDirectories fails, the outer catch logs
                // it and the list gathered so far is returned.
                foreach (DirectoryInfo f_Directory in folderPath.GetDirectories())
                {
                    foldercontents.AddRange(IterateFolder(f_Directory.FullName));
                }

            }
            catch (Exception exc)
            {
                m_objLogFile.Error(" RecieverClass - IterateFolder() : " + exc.Message);
            }
            finally
            {
                if (folderPath != null)
                    folderPath = null;
            }

            return foldercontents;
        }

        ///<summary>
        ///Method adds the files listed in the given file to grid view.
        ///</summary>
        public void AddCSVFile(string f_FilePath)
        {
            string funcName = "AddCSVFile";

            string getFilePath = f_FilePath;
            // The reader is opened and the first line read before the try, so a missing or
            // unreadable list file throws to the caller instead of being logged.
            StreamReader reader = new StreamReader(getFilePath);
            string lineContent = reader.ReadLine();
            try
            {
                while (lineContent != null)
                {
                    // Each line must be the full path of an existing file; other lines, blank ones
                    // included, are skipped without a message.
                    if (File.Exists(lineContent))
                    {
                        int intRowCnt = 0;
                        FileInfo fileInfo = new FileInfo(lineContent);

                        string f_FileName = fileInfo.Name;
                        long f_FileSize = fileInfo.Length;

                        //Add row in grid.
                        if (m_objMainFormView.dataGridView_Display.RowCount > 0)
                        {
                            //while file path is already added it will not add agin.
                            foreach (DataGridViewRow f_GridRow in m_objMainFormView.dataGridView_Display.Rows)
                            {
                                try
                                {
                                    // The path is in column 1, as AddFile and AddFolder keep it.
                                    if (f_GridRow.Cells[1].Value.ToString() == lineContent)
                                    {
                                        intRowCnt++;
                                    }
                                }
                                catch (Exception exc)
                                {
                                    m_objLogFile.Error(CLASS_NAME + " ->" + funcName, exc);
                                }
                            }
                            // Duplicates are skipped here without setting fileAlredyAdded, so no
                            // warning is shown for them.
                            if (intRowCnt == 0)
                            {
                                m_objMainFormView.dataGridView_Display.Rows.Add(Resources.Outlook_16, lineContent, f_FileSize / 1024);
                            }
                        }
                        else
                        {
                            m_objMainFormView.dataGridView_Display.Rows.Add(Resources.Outlook_16, lineContent, f_FileSize / 1024);
                        }
                    }
                    lineContent = reader.ReadLine();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ReadCSVFile :" + ex.Message);

            }
            finally
            {
                // Closing the reader in finally releases the list file even when a line fails.
                reader.Close();
            }
        }


        #region StartExport...
        /// <summary>
        /// ExportType==PST with Outlook or PST without Outlook
        /// </summary>
        public void StartExport(string p_ExportType, string p_NamingConvntn, string p_DestPath, int p_ConventionIndex)
        {
            // The arguments are kept in fields before the call, and any exception from the export
            // is swallowed without logging.
            m_ExportType = p_ExportType;
            m_NamingConvntn = p_NamingConvntn;
            m_DestPath = p_DestPath;
            m_CIndex = p_ConventionIndex;

            try
            {
                m_objBatchOSTManager.Export(p_ExportType, p_NamingConvntn, p_DestPath, m_CIndex);
            }
            catch (Exception exc)
            {
            }
        }

        #endregion

        #region Mpresenter_StopProcess...

        /// <summary>
        /// Stop the export.
        /// </summary>
        public void Mpresenter_StopProcess()
        {
            // Unlike the other manager calls, this one has no try block, so an exception from
            // StopProcess reaches the caller.
            m_objBatchOSTManager.StopProcess();
        }

        #endregion

        #region CheckOutlookDetails...

        /// <summary>
        /// Checks Outlook through the batch manager.
        /// </summary>
        public void CheckOutlookDetails()
        {
            try
            {
                // Exceptions from CheckOutlook are swallowed, so the caller gets no sign of a
                // failure.
                m_objBatchOSTManager.CheckOutlook();
            }
            catch (Exception exc)
            {
            }
        }



        public long GetDirectorySize(string folderPath)
        {
            DirectoryInfo di = new DirectoryInfo(folderPath);
            // Sums file lengths in bytes over the folder and all its subfolders, and an empty tree
            // gives 0. An unreadable subfolder throws, and AddFolder's catch logs that before any
            // row is added.
            return di.EnumerateFiles("*", SearchOption.AllDirectories).Sum(fi => fi.Length);
        }

        public void EnableRemovebtns()
        {
            // Both buttons follow whether the grid has rows, and each change is made through
            // Invoke on the form.
            if (m_objMainFormView.dataGridView_Display.RowCount > 0)
            {
                m_objMainFormView.Invoke((MethodInvoker)(() => m_objMainFormView.button_Remove.Enabled = true));
                m_objMainFormView.Invoke((MethodInvoker)(() => m_objMainFormView.button_RemoveAll.Enabled = true));
            }
            else
            {
                m_objMainFormView.Invoke((MethodInvoker)(() => m_objMainFormView.button_Remove.Enabled = false));
                m_objMainFormView.Invoke((MethodInvoker)(() => m_objMainFormView.button_RemoveAll.Enabled = false));
            }
        }

        /// <summary>
        /// Holds the byte size of the last folder added by AddFolder's folder-row branch, starting
        /// at 0.
        /// </summary>
        public long OLKFolderSize = 0;
        #endregion
        #endregion //Core Methods...
    }
}
