/*
 * Scans a tree of olk14 item files, turns each file into a messaging item raised to listeners, and
 * reports progress from 10 to 100 percent. AdvanceScan first indexes every olk14 file under
 * m_strSrcFilePath by file name. It then reads folder files into m_objHshTable and raises folder
 * events, then reads messages, events, contacts, notes and tasks in that order, each through a
 * read, parse and process loop. QuickScan reaches similar item readers by matching directory names
 * instead of using the index. AdvanceParentScan and AdvanceScanForSingleFile work from
 * m_strSrcFilePath before scanning, and every item loop stops early once m_blStopScanning is set.
 */
using System;
using System.Collections;
using System.IO;

using System.Collections.Generic;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using System.Data;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using System.Diagnostics;
using Chilkat;
using System.Linq;
using log4net;
using System.Runtime.CompilerServices;


namespace OLKFileReader
{
    public partial class OLKReader11 : IOLKReader
    {
        /// <summary>
        /// Treats m_strSrcFilePath as a file path and climbs from its directory while folder names
        /// end in K, M, B and T in turn. If the folder above those four is one of the listed names,
        /// that folder is chosen and the scan root becomes its parent. Example: for
        /// Root\Messages\aT\aB\aM\aK\x.olk14Message every suffix matches, Messages is chosen and
        /// AdvanceScan runs on Root. If any step fails to match, the root is the file's own
        /// directory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AdvanceParentScan(ScanParams p_objScanParams)
        {
            // Holds the path whose parent becomes the scan root. It stays the source file path
            // unless the whole suffix chain and the name check below both match.
            string AdvanceParentScanStrFilePath = m_strSrcFilePath;
            try
            {

                string strFolderName = "";

                // Near a drive root GetDirectoryName returns null and GetFileName then gives null,
                // so EndsWith throws. The catch only logs, so the fallback root is used.
                string strPath = Path.GetDirectoryName(AdvanceParentScanStrFilePath);
                strFolderName = Path.GetFileName(strPath);
                if (strFolderName.EndsWith("K"))
                {
                    strPath = Path.GetDirectoryName(strPath);
                    strFolderName = Path.GetFileName(strPath);
                    if (strFolderName.EndsWith("M"))
                    {
                        strPath = Path.GetDirectoryName(strPath);
                        strFolderName = Path.GetFileName(strPath);
                        if (strFolderName.EndsWith("B"))
                        {
                            strPath = Path.GetDirectoryName(strPath);
                            strFolderName = Path.GetFileName(strPath);
                            if (strFolderName.EndsWith("T"))
                            {
                                strPath = Path.GetDirectoryName(strPath);
                                strFolderName = Path.GetFileName(strPath);
                                // Matching is exact and case-sensitive. A name outside this list
                                // leaves the file path unchanged even when all four suffixes
                                // matched.
                                switch (strFolderName)
                                {
                                    case "Messages":
                                    case "Folders":
                                    case "Events":
                                    case "Calendar Attachments":
                                    case "Categories":
                                    case "Fold":
                                    case "Contacts":
                                    case "Images":
                                    case "Imap Sync":
                                    case "Mail Accounts":
                                    case "Main":
                                    case "Message Attachments":
                                    case "Message Sources":
                                        AdvanceParentScanStrFilePath = strPath;
                                        break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }

            // Runs after the try, so the root is reassigned even when the climb threw. The
            // unchanged file path yields its own directory, and a chosen item folder yields its
            // parent.
            m_strSrcFilePath = Path.GetDirectoryName(AdvanceParentScanStrFilePath);
            return AdvanceScan(p_objScanParams);
        }

        /// <summary>
        /// Handles a single olk14 file. m_strSrcFilePath serves both as the directory for the
        /// mailbox name and the index and as the file whose extension picks a reader. The
        /// one-element array is filled with that file and passed to at most one item reader, since
        /// the extensions differ. The comparison is ordinal, so ".OLK14MESSAGE" matches none of
        /// them. Returns true when no exception escapes, even if no extension matched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AdvanceScanForSingleFile(ScanParams p_objScanParams)
        {
            bool isScan = false;
            string strFilePath = m_strSrcFilePath;
            m_StrFileName = strFilePath;
            try
            {
                m_objLogger.Error("Advance Scan");
                m_blScanningIsInProgress = true;
                DirectoryInfo olkFolder = new DirectoryInfo(m_strSrcFilePath);
                FileInfo[] f_AllOlk14Files = new FileInfo[1];
                // For a file path, DirectoryInfo.Name is the file name with its extension. That
                // name replaces the full path stored just above and labels the mailbox raised
                // next.
                m_StrFileName = olkFolder.Name;
                raiseMailboxFoundEvent();
                // Rebuilds m_dicAllOlkFilePaths from the tree below m_strSrcFilePath. Lookups such
                // as getMessageSourceFilePathFromDictionary read this index.
                getDictAllOlkPaths();

                if (m_blStopScanning == false)
                {
                    //Read All Folders
                    readAllOlkFolders(f_AllOlk14Files);
                }
                string extension = System.IO.Path.GetExtension(strFilePath);

                if (extension.Equals(".olk14Message"))
                {
                    f_AllOlk14Files[0] = new FileInfo(strFilePath);
                    readAllOlkMessages(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                if (extension.Equals(".olk14Event"))
                {
                    f_AllOlk14Files[0] = new FileInfo(strFilePath);
                    readAllOlkEvents(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                //Read all Contacts
                if (extension.Equals(".olk14Contact"))
                {
                    f_AllOlk14Files[0] = new FileInfo(strFilePath);
                    readAllOlkContacts(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                //Reading All Notes
                if (extension.Equals(".olk14Note"))
                {
                    f_AllOlk14Files[0] = new FileInfo(strFilePath);
                    readAllOlkNotes(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                if (extension.Equals(".olk14Task"))
                {
                    f_AllOlk14Files[0] = new FileInfo(strFilePath);
                    readAllOlkTasks(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                isScan = true;
                // Cleared only on success. When an exception is caught, this method leaves the
                // in-progress flag true.
                m_blScanningIsInProgress = false;
            }
            catch (Exception e)
            {
                isScan = false;
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return isScan;
        }

        /// <summary>
        /// Runs a full scan driven by the file-name index. Folders are read and raised first,
        /// progress is set to 10, and each item type then reads every indexed file with its
        /// extension. Each item reader counts from zero again, so its computed percent restarts
        /// near 10. It is reported only once it exceeds m_PreviousPercent. Returns true unless an
        /// exception escapes a step, and the item readers catch their own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AdvanceScan(ScanParams p_objScanParams)
        {
            bool isScan = false;
            short percent = 0;
            try
            {
                m_objLogger.Error("AdvanceScan");
                m_blScanningIsInProgress = true;

                DirectoryInfo olkFolder = new DirectoryInfo(m_strSrcFilePath);
                m_StrFileName = olkFolder.Name;
                // The mailbox event is raised with the root folder name before the index is built.
                raiseMailboxFoundEvent();
                getDictAllOlkPaths();
                //Getting All Folder Files
                FileInfo[] f_AllOlk14Files = getAllOlkFiles(".olk14Folder");

                if (m_blStopScanning == false)
                {
                    //Read All Folders
                    readAllOlkFolders(f_AllOlk14Files);
                }
                f_AllOlk14Files = null;
                // Folders account for the first 10 percent, and each item reader maps its own
                // progress onto 10 to 100.
                percent = 10;

                updateReaderPercent(percent);
                // EML mode only switches blIscreateEml on. Nothing in this method switches it off
                // for a later scan in another mode.
                if (p_objScanParams.m_objMode.Equals(Mode.EMLMode))
                {
                    blIscreateEml = true;
                }            
                 f_AllOlk14Files = getAllOlkFiles(".olk14Message");
                // getAllOlkFiles returns null if its query failed. Length then throws, and the
                // catch below ends the scan with false.
                if (f_AllOlk14Files.Length!=0)
                {
                    //read all messages
                    readAllOlkMessages(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                f_AllOlk14Files = getAllOlkFiles(".olk14Event");
                if (f_AllOlk14Files.Length != 0)
                {
                    //Read all Calender for To_Do
                    readAllOlkEvents(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                f_AllOlk14Files = getAllOlkFiles(".olk14Contact");
                if (f_AllOlk14Files.Length != 0)
                {
                    //Read all Contacts
                    readAllOlkContacts(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                f_AllOlk14Files = getAllOlkFiles(".olk14Note");
                if (f_AllOlk14Files.Length != 0)
                {
                    //Reading All Notes
                    readAllOlkNotes(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                f_AllOlk14Files = getAllOlkFiles(".olk14Task");
                if (f_AllOlk14Files.Length != 0)
                {
                    readAllOlkTasks(f_AllOlk14Files);
                    f_AllOlk14Files = null;
                }
                isScan = true;
                m_blScanningIsInProgress = false;
            }
            catch (Exception e)
            {
                isScan = false;
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return isScan;
        }


        /// <summary>
        /// Reads each task file into a DataTable, fills a TasksItem from it, and passes it to
        /// ProcessSingleTask with its zero-based index. Categories are loaded first if
        /// m_dicCategories is empty. An exception on any file ends the loop for all remaining files
        /// and is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkTasks(FileInfo[] f_AllOlk14Files)
        {
            DataTable dtTasksItemTable = null;
            uint calCount = 0;
            int TotalCalCount = 0;
            short percent = 0;
            if (m_dicCategories.Count == 0)
            {
                m_readAllNoteCategories();
            }
            try
            {
                TotalCalCount = f_AllOlk14Files.Length;

                // The task folder path comes from the first file only. An empty array throws here,
                // so callers check Length first.
                m_TaskFolderPath = f_AllOlk14Files[0].DirectoryName;

                foreach (FileInfo f_olk14File in f_AllOlk14Files)
                {
                    if (m_blStopScanning == true)
                        break;
                    dtTasksItemTable = readOlk14Task(f_olk14File.FullName);

                    TasksItem objTask = new TasksItem();
                    objTask.TaskFilePath = f_olk14File.FullName;
                    readDataTableForTask(dtTasksItemTable, ref objTask);

                    ProcessSingleTask(ref objTask, calCount);

                    calCount = calCount + 1;
                    // Integer arithmetic maps progress to 10 to 100. Example: after 50 of 200
                    // files, 4500/200 is 22, plus 10 gives 32. After the last file it is exactly
                    // 100, so the short cast cannot overflow.
                    percent = (short)((calCount * 90) / TotalCalCount + 10);

                    // Reports only when the value rises above m_PreviousPercent. A reader that
                    // restarts near 10 stays silent until it passes the previous high.
                    if (percent > m_PreviousPercent)
                    {

                        updateReaderPercent(percent);
                    }

                    dtTasksItemTable = null;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Runs the same loop as readAllOlkTasks for note files, loading categories if none are
        /// held yet. The note folder path is taken from the first file, so an empty array throws
        /// and is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkNotes(FileInfo[] f_AllOlk14Files)
        {
            DataTable dtNotesItemTable = null;
            uint calCount = 0;
            int TotalCalCount = 0;
            short percent = 0;
            if (m_dicCategories.Count == 0)
            {
                m_readAllNoteCategories();
            }
            try
            {
                TotalCalCount = f_AllOlk14Files.Length;

                m_NoteFolderPath = f_AllOlk14Files[0].DirectoryName;


                foreach (FileInfo f_olk14File in f_AllOlk14Files)
                {
                    if (m_blStopScanning == true)
                        break;
                    dtNotesItemTable = readOlk14Note(f_olk14File.FullName);

                    NotesItem objNote = new NotesItem();
                    objNote.NoteFilePath = f_olk14File.FullName;
                    readDataTableForNote(dtNotesItemTable, ref objNote);

                    ProcessSingleNote(ref objNote, calCount);

                    calCount = calCount + 1;
                    percent = (short)((calCount * 90) / TotalCalCount + 10);

                    if (percent > m_PreviousPercent)
                    {

                        updateReaderPercent(percent);
                    }

                    dtNotesItemTable = null;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Runs the same loop for contact files without loading categories. It stores the first
        /// file's directory in m_CalFolderPath, so an empty array throws before the loop and is
        /// only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkContacts(FileInfo[] f_AllOlk14Files)
        {
            DataTable dtCalendarContacsItemTable = null;
            uint calCount = 0;
            int TotalCalCount = 0;
            short percent = 0;
            try
            {
                TotalCalCount = f_AllOlk14Files.Length;
                m_CalFolderPath = f_AllOlk14Files[0].DirectoryName;
                foreach (FileInfo f_olk14File in f_AllOlk14Files)
                {
                    if (m_blStopScanning == true)
                        break;
                    dtCalendarContacsItemTable = readOlk14Contact(f_olk14File.FullName);

                    ContactsItem objContact = new ContactsItem();
                    objContact.ContactFilePath = f_olk14File.FullName;
                    readDataTableForContact(dtCalendarContacsItemTable, ref objContact);

                    ProcessSingleContact(ref objContact, calCount);

                    calCount = calCount + 1;
                    percent = (short)((calCount * 90) / TotalCalCount + 10);

                    if (percent > m_PreviousPercent)
                    {

                        updateReaderPercent(percent);
                    }

                    dtCalendarContacsItemTable = null;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }

        }

        /// <summary>
        /// Runs the same loop for event files. No folder path is taken from the first file, so an
        /// empty array simply skips the loop with no exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkEvents(FileInfo[] p_AllOlk14Files)
        {
            DataTable dtCalendarItemTable = null;
            uint calCount = 0;
            int TotalCalCount = 0;
            short percent = 0;
            try
            {
                TotalCalCount = p_AllOlk14Files.Length;
                foreach (FileInfo f_olk14File in p_AllOlk14Files)
                {
                    if (m_blStopScanning == true)
                        break;
                    dtCalendarItemTable = readOlk14Calender(f_olk14File.FullName);

                    CalItem objCal = new CalItem();
                    objCal.CalFilePath = f_olk14File.FullName;
                    readDataTableForEvent(dtCalendarItemTable, ref objCal);

                    ProcessSingleCalender(ref objCal, calCount);

                    calCount = calCount + 1;
                    percent = (short)((calCount * 90) / TotalCalCount + 10);

                    if (percent > m_PreviousPercent)
                    {

                        updateReaderPercent(percent);
                    }

                    dtCalendarItemTable = null;
                }
            }
            catch (Exception e)
            {
                // The total is still zero only if the failure came before the length was read, for
                // example with a null array.
                if (TotalCalCount == 0)
                {
                    m_objLogger.Error("Message Count :" + TotalCalCount);
                }
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }

        }

        //Method to read all Olk Messages from all Folders
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkMessages(FileInfo[] f_AllOlk14Files)
        {
            // Runs the same loop for message files, building an EmailItem per file through
            // readOlk14File and readDataTable and passing it to ProcessSingleMail.
            DataTable dtMessage = null;
            uint msgCount = 0;
            int TotalMsgCount = 0;
            short percent = 0;

            try
            {
                TotalMsgCount = f_AllOlk14Files.Length;

                foreach (FileInfo f_olk14File in f_AllOlk14Files)
                {
                    if (m_blStopScanning == true)
                        break;
                    dtMessage = readOlk14File(f_olk14File.FullName);


                    EmailItem objEmail = new EmailItem();
                    objEmail.olkFilePath = f_olk14File.FullName;
                    readDataTable(dtMessage, ref objEmail);

                    ProcessSingleMail(ref objEmail, msgCount);

                    msgCount = msgCount + 1;
                    percent = (short)((msgCount * 90) / TotalMsgCount + 10);

                    if (percent > m_PreviousPercent)
                    {

                        updateReaderPercent(percent);
                    }

                    dtMessage = null;
                }
            }
            catch (Exception e)
            {
                // msgCount is zero here whenever TotalMsgCount is zero, so this logs the count
                // that was never reached.
                if (TotalMsgCount == 0)
                {
                    m_objLogger.Error("Message Count :" + msgCount);
                }
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        //Method to Read Folder File Content and get list of folders
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkFolders(FileInfo[] f_AllOlk15Files)
        {

            // Rebuilds m_objHshTable from scratch on every call, merging each folder file's table
            // into it. It then raises one folder-found event with the whole table and raises any
            // waiting folders after that.
            DataTable dtFolder = null;
            try
            {
                m_objHshTable = new Hashtable();

                foreach (FileInfo f_olk14File in f_AllOlk15Files)
                {

                    if (m_blStopScanning == true)
                        break;

                    dtFolder = readOlk14File(f_olk14File.FullName);

                    getValueFromDataTableToHshTable(ref dtFolder, ref m_objHshTable);
                }
                raiseFolderFoundEvent(ref m_objHshTable);

                // The count is captured once. Each pass raises waiting folders and then updates
                // the list, so the loop runs as many times as the list held at the start, whatever
                // the calls do to it.
                int x = lstWaitingFolders.Count;

                for (int i = 0; i < x; i++)
                {
                    raiseWaitingFolderFoundEvent(ref m_objHshTable);
                    updateWaitinglistFolder();
                }

                // Cleared after all raises, so the next call starts with an empty raised list.
                lstraisedFolders.Clear();
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }

        }
        /// <summary>
        /// Selects paths from the index whose file-name key ends with the pattern, so ".olk14Task"
        /// returns every indexed task file. The query is enumerated twice, once by Count and once
        /// by foreach, over the same unchanged dictionary, so sizing and filling agree. Returns
        /// null, not an empty array, if anything throws. File order follows the dictionary's
        /// enumeration.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FileInfo[] getAllOlkFiles(string p_strpattern)
        {
            FileInfo[] arrIAllFiles = null;

            try
            {

                int index = 0;
             var arrFiles = m_dicAllOlkFilePaths.Where(dirPair => dirPair.Key.EndsWith(p_strpattern)).Select(dirPair => dirPair.Value);
                arrIAllFiles = new FileInfo[arrFiles.Count()];
                foreach (var path in arrFiles)
                {
                    arrIAllFiles[index] = new FileInfo(path);
                    index++;
                }


            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }

            return arrIAllFiles;
        }

        /// <summary>
        /// Clears and refills m_dicAllOlkFilePaths as file name to full path for the ten listed
        /// extensions, searching all subdirectories. If an error is thrown, it is logged and the
        /// index is left partly filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getDictAllOlkPaths()
        {

            try
            {
                if (m_dicAllOlkFilePaths.Count != 0)
                {
                    m_dicAllOlkFilePaths.Clear();
                }

                // The wildcard can also return names whose extension only starts with .olk14, and
                // the switch keeps exact matches only. Distinct drops repeated paths, and ToArray
                // finishes enumeration before any dictionary write.
                foreach (var strfilePath in (System.IO.Directory.EnumerateFiles(m_strSrcFilePath, "*.olk14*", SearchOption.AllDirectories)).Distinct().ToArray())
                {
                    string extension = System.IO.Path.GetExtension(strfilePath);
                    switch (extension)
                    {
                        case ".olk14Message":
                        case ".olk14Folder":
                        case ".olk14Event":
                        case ".olk14Contact":
                        case ".olk14CalAttach":
                        case ".olk14MsgAttach":
                        case ".olk14MsgSource":
                        case ".olk14Image":
                        case ".olk14Note":
                        case ".olk14Task":
                            {
                                // Keys are bare file names, and indexer assignment replaces
                                // instead of throwing. Two files with the same name in different
                                // folders leave only the one enumerated last.
                                m_dicAllOlkFilePaths[Path.GetFileName(strfilePath)] = strfilePath;
                                break;
                            }



                    }
                }



            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
           
        }


        /// <summary>
        /// For a .olk14Message path, looks up its source file under a key built from the fixed
        /// prefix, the given name and .olk14MsgSource. For example, name 42 gives
        /// x27_42.olk14MsgSource. Any other extension returns an empty string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getMessageSourceFilePathFromDictionary(string p_strSourceFileName, string p_strOlkFilePath)
        {
            string strMessageSourcePath = "";


            string key = "";
            try
            {
                string extension = Path.GetExtension(p_strOlkFilePath);



                if (extension == ".olk14Message")
                {
                    key = "x27_" + p_strSourceFileName + ".olk14MsgSource";
                    strMessageSourcePath = m_dicAllOlkFilePaths[key];
                }

            }
            catch (Exception e)
            {
                // A missing key makes the indexer throw while the path is still empty. A new
                // exception naming the key then leaves this method, so the two log lines below do
                // not run for that case.
                if (strMessageSourcePath.Equals(""))
                {
                    throw new Exception("--------------Message Source File : " + key + " Not Found--------");
                }
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }

            return strMessageSourcePath;

        }
        #region QuickScan method

        /// <summary>
        /// Scans by directory names instead of the file index. Recursive GetDirectories finds
        /// folders whose names start with Folder, Messages, Events, Contacts, Notes or Tasks and
        /// hands each set to its reader. The wildcard is a prefix match, so "Folder*" also finds
        /// "Folders". Categories are loaded once after the folders, and progress is set to 10
        /// before the items. Returns true unless an exception escapes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool QuickScan(ScanParams p_objScanParams)
        {
            bool isScan = false;

            DirectoryInfo olkFolder = null;
            short percent = 0;
            try
            {
                m_blScanningIsInProgress = true;
                m_strSrcFilePath.Split('\\');
                olkFolder = new DirectoryInfo(m_strSrcFilePath);

                m_StrFileName = olkFolder.Name;
                raiseMailboxFoundEvent();

                //Getting All Folder Files
                DirectoryInfo[] arrDirectories = olkFolder.GetDirectories("Folder*", SearchOption.AllDirectories);


                //Read All Folders
                readAllFolders(arrDirectories);
                arrDirectories = null;

                if (m_dicCategories.Count == 0)
                {
                    m_readAllNoteCategories();
                }
                percent = 10;

                updateReaderPercent(percent);
                if (p_objScanParams.m_objMode.Equals(Mode.EMLMode))
                {
                    blIscreateEml = true;
                }
                 arrDirectories = olkFolder.GetDirectories("Messages*", SearchOption.AllDirectories);
                if (arrDirectories.Length != 0)
                {
                    //read all messages
                    readAllMessages(arrDirectories);

                    arrDirectories = null;
                }


                arrDirectories = olkFolder.GetDirectories("Events*", SearchOption.AllDirectories);
                if (arrDirectories.Length != 0)
                {
                    //Read all Calender for To_Do
                    readAllEvent(arrDirectories);
                    arrDirectories = null;
                }
                arrDirectories = olkFolder.GetDirectories("Contacts*", SearchOption.AllDirectories);
                if (arrDirectories.Length != 0)
                {
                    //Read all Contacts
                    readAllContact(arrDirectories);
                    arrDirectories = null;
                }
                arrDirectories = olkFolder.GetDirectories("Notes*", SearchOption.AllDirectories);
                if (arrDirectories.Length != 0)
                {
                    //Reading All Notes
                    readAllNote(arrDirectories);
                    arrDirectories = null;
                }
                arrDirectories = olkFolder.GetDirectories("Tasks*", SearchOption.AllDirectories);
                if (arrDirectories.Length != 0)
                {
                    readAllTask(arrDirectories);
                    arrDirectories = null;
                }

                isScan = true;


                m_blScanningIsInProgress = false;

            }
            catch (Exception e)
            {
                isScan = false;
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }



            return isScan;

        }

        /// <summary>
        /// Reads only the task files found exactly four directory levels below the first matched
        /// Tasks directory. It descends with getDirectoryInfo at each level and lists *.olk14Task
        /// files with getAllFiles at the fourth, so files at other depths and other entries of
        /// f_Alldir are not read. Progress uses the total from getAllTaskCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllTask(DirectoryInfo[] f_Alldir)
        {
            DataTable dtTasksItemTable = null;
            uint objTaskCount = 0;

            short TotAlTasksCount = 0;
            short percent = 0;
            if (m_dicCategories.Count == 0)
            {
                m_readAllNoteCategories();
            }
            try
            {
                TotAlTasksCount = getAllTaskCount(f_Alldir);


                // Only the first matched directory is walked. For example,
                // Tasks\a\b\c\d\x.olk14Task is read, but Tasks\a\x.olk14Task is not.
                string path = f_Alldir[0].FullName;
                DirectoryInfo[] f_AllDir1;
                DirectoryInfo[] f_AllDir2;
                DirectoryInfo[] f_AllDir3;
                DirectoryInfo[] f_AllDir4;


                f_AllDir1 = getDirectoryInfo(path);


                for (int r = 0; r < f_AllDir1.Length; r++)
                {

                    if (m_blStopScanning == true)
                        break;
                    string path1 = f_AllDir1[r].FullName;
                    f_AllDir2 = getDirectoryInfo(path1);


                    for (int c = 0; c < f_AllDir2.Length; c++)
                    {

                        if (m_blStopScanning == true)
                            break;
                        string path2 = f_AllDir2[c].FullName;
                        f_AllDir3 = getDirectoryInfo(path2);


                        for (int a = 0; a < f_AllDir3.Length; a++)
                        {
                            if (m_blStopScanning == true)
                                break;
                            string path3 = f_AllDir3[a].FullName;
                            f_AllDir4 = getDirectoryInfo(path3);

                            for (int m = 0; m < f_AllDir4.Length; m++)
                            {

                                string fileExt = "*.olk14Task";
                                FileInfo[] arrFiles = getAllFiles(f_AllDir4[m].FullName, fileExt);
                                foreach (FileInfo f_olk14File in arrFiles)
                                {
                                    if (m_blStopScanning == true)
                                        break;
                                    dtTasksItemTable = readOlk14Task(f_olk14File.FullName);

                                    TasksItem objTask = new TasksItem();
                                    objTask.TaskFilePath = f_olk14File.FullName;
                                    readDataTableForTask(dtTasksItemTable, ref objTask);

                                    ProcessSingleTask(ref objTask, objTaskCount);

                                    objTaskCount = objTaskCount + 1;
                                    // Uses the same 10 to 100 mapping as the index-based readers,
                                    // with the precomputed total. After 3 of 12 tasks, 270/12 is
                                    // 22, which gives 32.
                                    percent = (short)((objTaskCount * 90) / TotAlTasksCount + 10);

                                    if (percent > m_PreviousPercent)
                                    {

                                        updateReaderPercent(percent);
                                    }
                                    dtTasksItemTable = null;

                                }

                            }
                        }
                    }
                }


            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Builds a TaskItem whose TaskID combines the reader, mailbox, parent and item ids, and
        /// maps the parsed properties onto it. When GetParams carries an email filter, the event is
        /// raised only if applyFilter sets isApplyFilter, and otherwise it is always raised.
        /// Returns true only when the raise reports success, and false on any exception. Scan
        /// callers pass no GetParams, so they take the unfiltered branch.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ProcessSingleTask(ref TasksItem objTask, uint p_TaskCount, GetParams p_objGetParams = null)
        {

            bool responce = false;
            Dictionary<object, string> dicMoldToTask = null;
            TaskItem objTaskItem = null;
            TORTEZA.SysMessagingItems.TaskID objTaskID = null;
            bool isApplyFilter = false;
            try
            {
                objTaskItem = new TaskItem();
                objTaskID = new TaskID(m_strReaderID, m_strMailBoxID, objTask.ParentId, objTask.ItemId, FolderType.FOLDER_TASK);
                objTaskItem.Task_ID = objTaskID;
                objTaskItem.m_objIPMClassType = IPMClassType.TASK;

                SysMapTaskProperties(ref objTaskItem, ref objTask);

                // Records TaskID to file path under the parent id only while a scan is in
                // progress, so calls made outside a scan do not add to m_dicMappingFlderToMail.
                if (m_blScanningIsInProgress)
                {
                    if (!m_dicMappingFlderToMail.ContainsKey(objTask.ParentId))
                    {
                        Dictionary<object, string> dicTitle = new Dictionary<object, string>();
                        dicTitle.Add(objTaskID, objTask.TaskFilePath);
                        m_dicMappingFlderToMail.Add(objTask.ParentId, dicTitle);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(objTask.ParentId, out dicMoldToTask);
                        // If the inner dictionary already holds an equal TaskID, Add throws. The
                        // catch then returns false and the task is not raised.
                        dicMoldToTask.Add(objTaskID, objTask.TaskFilePath);

                    }
                }

                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                {
                    SysReader2CommanMethods objSysReader2CommanMethods = new SysReader2CommanMethods();
                    objSysReader2CommanMethods.applyFilter(ref isApplyFilter, p_objGetParams, objTaskItem, MailItemType.TASK);
                    if (isApplyFilter)
                    {
                        if (raiseTaskFoundEvent(ref objTaskItem, ref objTask, p_TaskCount))
                        {
                            responce = true;
                        }

                    }
                }
                else if (raiseTaskFoundEvent(ref objTaskItem, ref objTask, p_TaskCount))
                {
                    responce = true;

                }


            }
            catch (Exception e)
            {
                responce = false;
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            finally
            {
                objTaskItem = null;
                objTaskID = null;
            }
            return responce;
        }

        /// <summary>
        /// Copies only values that are set, meaning non-empty strings and dates after MinValue, so
        /// the TaskItem keeps its own values otherwise. It then chooses a body format, derives a
        /// status from the dates, and maps the priority. Any exception is logged and leaves the
        /// item partly mapped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SysMapTaskProperties(ref TaskItem sysTasksItem, ref TasksItem objTask)
        {
            try
            {
                sysTasksItem.Complete = objTask.IsCompleted;

                // A completed task is forced to 100 percent. An incomplete one keeps whatever
                // PercentComplete it already had.
                if (objTask.IsCompleted)
                {
                    sysTasksItem.PercentComplete = 100;
                }
                if (sysTasksItem.DateCompleted>DateTime.MinValue)
                {
                    sysTasksItem.DateCompleted = objTask.CompletedTime;
                }
                if (!string.IsNullOrEmpty(objTask.TaskFilePath))
                {
                    sysTasksItem.SourceFilePath = objTask.TaskFilePath;
                }
                if (!string.IsNullOrEmpty(objTask.Categories))
                {
                    // Trailing separators are dropped, so "Work;Home;" becomes "Work;Home".
                    sysTasksItem.Categories = objTask.Categories.TrimEnd(';');
                }
                if (objTask.CreationTime > DateTime.MinValue)
                {
                    sysTasksItem.CreationTime = objTask.CreationTime;
                }
                if (objTask.CompletedTime > DateTime.MinValue)
                {
                    sysTasksItem.DateCompleted = objTask.CompletedTime;
                }
                if (objTask.StartDate > DateTime.MinValue)
                {
                    sysTasksItem.StartDate = objTask.StartDate;
                }
                if (objTask.DueDate > DateTime.MinValue)
                {
                    sysTasksItem.DueDate = objTask.DueDate;
                }
                if (objTask.RemainderTime > DateTime.MinValue)
                {
                    // ReminderSet turns true only together with a real reminder time.
                    sysTasksItem.ReminderTime = objTask.RemainderTime;
                    sysTasksItem.ReminderSet = true;
                }
                if (!string.IsNullOrEmpty(objTask.Subject))
                {
                    sysTasksItem.Subject = objTask.Subject;
                }
                if (!string.IsNullOrEmpty(objTask.HtmlBody)
                    
                    )
                {
                    // HTML is chosen when HtmlBody contains any of these markers, compared
                    // upper-cased so case does not matter; "<div>hi</div>" matches on "</DIV>".
                    // Otherwise RTF is used if RtfBody carries an rtf header, and plain TextBody
                    // is the last resort.
                    if (objTask.HtmlBody.ToUpper().Contains("HTML")||
                        objTask.HtmlBody.ToUpper().Contains("</FONT>") ||
                        objTask.HtmlBody.ToUpper().Contains("</DIV>") ||
                        objTask.HtmlBody.ToUpper().Contains("</SPAN>"))
                    {
                        sysTasksItem.BodyFormat = (uint)Bodyformat.HTML;
                        sysTasksItem.HTMLBody = objTask.HtmlBody;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(objTask.RtfBody) &&
                            objTask.RtfBody.ToUpper().Contains("{\\RTF")
                            )
                        {
                            sysTasksItem.BodyFormat = (uint)Bodyformat.RTF;
                            sysTasksItem.RTFBody = objTask.RtfBody;
                        }
                        else
                        {
                            sysTasksItem.BodyFormat = (uint)Bodyformat.TEXT;
                            sysTasksItem.Body = objTask.TextBody;
                        }
                    }
                }
                else
                {
                        // Without an HTML body, the same RTF-then-text fallback applies.
                        if (!string.IsNullOrEmpty(objTask.RtfBody) &&
                           objTask.RtfBody.ToUpper().Contains("{\\RTF")
                           )
                    {
                        sysTasksItem.BodyFormat = (uint)Bodyformat.RTF;
                        sysTasksItem.RTFBody = objTask.RtfBody;
                    }
                    else
                    {
                        sysTasksItem.BodyFormat = (uint)Bodyformat.TEXT;
                        sysTasksItem.Body = objTask.TextBody;
                    }

                }
                // Status is derived from the mapped dates against the current time. Complete wins,
                // a start before now with a due date after now gives in progress, and a start
                // after now gives not started. Example: a task started and due both before now
                // matches no branch and keeps its existing Status.
                if (sysTasksItem.Complete)
                {
                    sysTasksItem.Status = Status.COMPLETED;
                }
                else if(sysTasksItem.DueDate>DateTime.Now &&sysTasksItem.StartDate <DateTime.Now)
                {
                    sysTasksItem.Status = Status.IN_PROGRESS;
                }
                else if(sysTasksItem.StartDate>DateTime.Now)
                {
                    sysTasksItem.Status = Status.NOT_STARTED;
                }
                // "1" maps to Priority 1 and Importance 2, and "-1" maps to -1 and 0. Any other
                // non-empty text maps to 0 and 1, and an empty or null priority leaves both
                // unchanged.
                if (!string.IsNullOrEmpty(objTask.Priority))
                {
                    if (objTask.Priority == "1")
                    {
                        sysTasksItem.Priority = 1;
                        sysTasksItem.Importance = 2;
                    }
                    else if (objTask.Priority == "-1")
                    {
                        sysTasksItem.Priority = -1;
                        sysTasksItem.Importance = 0;
                    }
                    else
                    {
                        sysTasksItem.Priority = 0;
                        sysTasksItem.Importance = 1;
                    }
                        
                }

            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }
        #endregion


    }

}
