/*
 * Runs a background search for mail-data files on behalf of a SearchFilesForm. ProcessSearch
 * stores the chosen drive and subfolder option in fields, shows the form's busy image and starts a
 * BackgroundWorker. Its DoWork either walks every drive or a single path through SearchDrive,
 * which raises eFileFound for each file whose extension matches a kind switched on in the
 * UserInput flags, and recurses into subfolders when asked. When the worker finishes, the
 * completion handler hides the busy image and enables the add button only if the grid has rows.
 * UserInput.ISStop is polled throughout, so a stop request ends the walk early.
 */
#region [Set Of Using Namespaces For Current Class.]

using System.ComponentModel;
using BrireNor.View;
using BrireNor.Classes;
using System.Data;
using System.IO;
using SysFramework.Tools;
using System.Windows.Forms;
using System;

#endregion
namespace BrireNor.Presenter
{
    class AddFileWithSearchOptionPresenter
    {

        #region [ Set Of Private Members of class [AddFileWithSearchOptionPresenter]. ]

        SearchFilesForm searchFilesForm = null;
        /// <summary>
        /// eFileFound is raised from inside DoWork, so subscribers run on the worker thread, not
        /// the form's thread.
        /// </summary>
        internal delegate void FileFound(string p_strFilePath);
        internal event FileFound eFileFound;
        /// <summary>
        /// Holds either the literal "All Drive", which selects every drive, or a path to search;
        /// DoWork reads it after ProcessSearch sets it.
        /// </summary>
        public string p_strDriveToSearch = null;
        /// <summary>
        /// When false, SearchDrive reports only the files directly inside the given path and never
        /// recurses.
        /// </summary>
        bool m_SearchInSubFolders;

        /// <summary>
        /// A new worker is created on every ProcessSearch call and the field is overwritten; any
        /// earlier worker is not cancelled here.
        /// </summary>
        public BackgroundWorker f_objSearchWorker = null;

        #endregion

        #region [ Set Of Constructor Of class [AddFileWithSearchOptionPresenter]. ]

        internal AddFileWithSearchOptionPresenter(SearchFilesForm searchFilesForm)
        {
            this.searchFilesForm = searchFilesForm;
        }

        #endregion

        internal void ProcessSearch(string p_DriveToSearch, bool p_SearchInSubFolders)
        {
            // Both fields must be set before RunWorkerAsync, because DoWork reads them from the
            // worker thread.
            m_SearchInSubFolders = p_SearchInSubFolders;

            p_strDriveToSearch = p_DriveToSearch;
            searchFilesForm.searchfilepicimg.Visible = true;
            f_objSearchWorker = new BackgroundWorker();
            f_objSearchWorker.WorkerReportsProgress = false;
            f_objSearchWorker.DoWork += new DoWorkEventHandler(F_objSearchWorker_DoWork);

            f_objSearchWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(F_objSearchWorker_RunWorkerCompleted);

            f_objSearchWorker.RunWorkerAsync();
        }

        private void F_objSearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            searchFilesForm.CheckForDGVZeroItem();
            searchFilesForm.searchfilepicimg.Visible = false;
            searchFilesForm.button1.Enabled = false;
            // The alert appears only when the grid is empty and the search was not stopped by the
            // user; in both empty cases the add button is disabled.
            if (searchFilesForm.IsGridEmpty)
            {
                if (!UserInput.ISStop)
                    SysUtil.ShowAlert(MessageClass.strAppTitle, "No Files present on Drive. Please search in another Drive.", Choice.Ok, IconType.Warning);
                searchFilesForm.Addfilebtn.Enabled = false;
            }
            else
            {
                searchFilesForm.Addfilebtn.Enabled = true;
            }
        }

        private void F_objSearchWorker_DoWork(object sender, DoWorkEventArgs e)
        {            
            // "All Drive" is tested first, so any other non-empty string is treated as a directory
            // path.
            if (p_strDriveToSearch.Equals("All Drive"))
            {
                SearchAllDrive();
            }
            else if (!string.IsNullOrEmpty(p_strDriveToSearch))
            {
                SearchDrive(p_strDriveToSearch);
            }
        }


        //creating row 
        internal void AddRow(ref DataTable p_objData, string p_strFilePath)
        {
            DataRow objRow = null;
            FileInfo objFileInfo = null;
            try
            {
                objFileInfo = new FileInfo(p_strFilePath);
                objRow = p_objData.NewRow();

                objRow["Select All"] = false;
                objRow["File Name"] = objFileInfo.Name;
                objRow["File Path"] = p_strFilePath;
                // Length / 1024 is integer division on bytes, so a 5,000,000-byte file is stored
                // as "4882".
                objRow["File Size(MB)"] = (objFileInfo.Length / 1024).ToString();

                // Any exception, such as a vanished file or a missing column, is swallowed and
                // that row is simply not added.
                p_objData.Rows.Add(objRow);
            }
            catch (Exception)
            {
            }
        }

        public void AddAllDrivesToComboBox(ref ComboBox comboBoxAllDriveLst)
        {
            DriveInfo[] drives = null;

            try
            {
                drives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in drives)
                {
                    comboBoxAllDriveLst.Items.Add(drive.Name);
                }
                // If no drives are found, setting index 0 throws; the catch leaves the combo box
                // empty with nothing selected.
                comboBoxAllDriveLst.SelectedIndex = 0;
            }
            catch (Exception)
            {
            }


        }

        private void SearchAllDrive()
        {
            DriveInfo[] drives = null;

            try
            {
                drives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in drives)
                {
                    // The stop flag is checked before each drive, so a drive already being walked
                    // finishes only through its own inner checks.
                    if (UserInput.ISStop)
                    {
                        break;
                    }

                    SearchDrive(drive.Name);
                }
            }
            catch (Exception)
            {
               
            }


        }

        private void SearchDrive(string p_strDriveToSearch)
        {
            string[] l_arrSubDir = null;
            string[] l_arrFile = null;

            string l_DriveToSearch = p_strDriveToSearch;

            try
            {
                FileAttributes objFileAttribute = File.GetAttributes(l_DriveToSearch);
                // The whole attribute value is compared to System exactly, so only an entry whose
                // attributes are solely System is skipped; System combined with Directory or
                // Hidden still gets listed.
                if (objFileAttribute != FileAttributes.System)
                    l_arrFile = Directory.GetFiles(l_DriveToSearch);
                   

                objFileAttribute = File.GetAttributes(l_DriveToSearch);
                if (objFileAttribute != FileAttributes.System)
                    l_arrSubDir = Directory.GetDirectories(l_DriveToSearch);  

                #region [ SEARCH IN ALL FILES]

                // Any exception in this folder, including listing failures, is caught at the end
                // of the method and abandons the rest of this folder only; the caller continues
                // with its next sibling.
                foreach (string l_file in l_arrFile)
                {

                    if (UserInput.ISStop)
                    {
                        break;
                    }

                    objFileAttribute = File.GetAttributes(l_file);
                    if (objFileAttribute != FileAttributes.System)
                    {
                        if (UserInput.ISPST)
                        {
                            // Extensions are lower-cased before comparing, so ".PST" also matches;
                            // each extension belongs to one flag only, so a file is raised at most
                            // once.
                            if (((Path.GetExtension(l_file).ToLower().Equals(".pst")) || (Path.GetExtension(l_file).ToLower().Equals(".ost"))) || ((Path.GetExtension(l_file).ToLower().Equals(".bak"))))
                            {
                                if (!string.IsNullOrEmpty(l_file))
                                {
                                    if (eFileFound != null) eFileFound(l_file);
                                }
                            }
                        }
                        if (UserInput.ISOLM)
                        {
                            if ((Path.GetExtension(l_file).ToLower().Equals(".olm")))
                            {
                                if (!string.IsNullOrEmpty(l_file))
                                {
                                    if (eFileFound != null) eFileFound(l_file);
                                }
                            }
                        }
                        if (UserInput.ISMSG)
                        {
                            if ((Path.GetExtension(l_file).ToLower().Equals(".msg")))
                            {
                                if (!string.IsNullOrEmpty(l_file))
                                {
                                    if (eFileFound != null) eFileFound(l_file);
                                }
                            }
                        }
                        if (UserInput.ISOLK)
                        {
                            string l_strExt = Path.GetExtension(l_file);
                            // Unlike the other filters, this comparison is case-sensitive, so
                            // ".OLK15MESSAGE" does not match.
                            if ((l_strExt.Equals(".olk15Message")) || (l_strExt.Equals(".olk14Message")))
                            {
                                if (!string.IsNullOrEmpty(l_file))
                                {
                                    if (eFileFound != null) eFileFound(l_file);
                                }
                            }
                        }
                    }
                }

                #endregion

                #region [ SEARCH IN ALL SUB FOLDER]

                // Recursion happens only when subfolder search is on and no stop has been
                // requested.
                if (m_SearchInSubFolders && !l_DriveToSearch.Equals("All Drive") && !UserInput.ISStop)
                {
                    if ((l_arrSubDir != null) && (0 != l_arrSubDir.Length))
                    {
                        foreach (string l_subDir in l_arrSubDir)
                        {

                            if (UserInput.ISStop)
                            {
                                break;
                            }

                            objFileAttribute = File.GetAttributes(l_subDir);
                            // Only true directories without the System or ReparsePoint bit are
                            // entered, so junctions and symbolic links are not followed and cannot
                            // send the walk into a loop.
                            if (((objFileAttribute & FileAttributes.Directory) == FileAttributes.Directory) && ((objFileAttribute & (FileAttributes.System | FileAttributes.ReparsePoint)) == 0))
                            {
                                // The second stop check catches a request made while the
                                // attributes were being read.
                                if (UserInput.ISStop)
                                {
                                    break;
                                }
                                //A SUB-DIRECTORY IS FOUND , CALL THE 'SearchDrive()' RECURSIVELY UNTILL ALL SUB-DIRECTORIES ARE FOUND.
                                SearchDrive(l_subDir);
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception)
            {

            }
        }

        //for all Drive
        private void SearchDrive()
        {

            DriveInfo[] drives = null;

            try
            {
                drives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in drives)
                {
                    // Unlike SearchAllDrive, this loop does not check ISStop between drives,
                    // although each nested SearchDrive call still checks it.
                    SearchDrive(drive.Name);
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
