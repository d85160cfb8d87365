/*
 * Scans an Outlook olk15 data store and passes each parsed item to the ProcessSingle* handlers.
 * AdvanceScan and AdvanceScanForSingleFile first index every olk15 file under the source path by
 * file name in m_dicAllOlkFilePaths, then pull folders, messages, events, contacts, notes and
 * tasks out of that index. QuickScan instead finds directories by name and hands them to
 * directory-based readers. Each item reader turns a binary file into a one-row DataTable, copies
 * it into an item object and reports progress on a 10–100 scale after 10 is set for folders. The
 * task reader readOlk15Task shows the record layout: a header count, fixed-size record headers,
 * then record bodies decoded by data type.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.CompilerServices;

using Reader = TORTEZA.Reader;
using MailExaminerCommon = TORTEZA.MailExaminerCommon;
using log4net;
using log4net.Config;

namespace OLKFileReader
{
    internal partial class OLKReader16 : IOLKReader, Reader.Reader2.IReader2, Reader.IReader
    {
        /// <summary>
        /// Advance Scan for Single File. (for .olk15Message / .olk15Event / .olk15Contact / .olk15Task / .olk15Note)
        /// </summary>
        /// <param name="p_objScanParams"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AdvanceScanForSingleFile(MailExaminerCommon.ScanParams p_objScanParams)
        {
            bool blReturn = false;
            // m_strSrcFilePath is treated as a single item file here, so its extension picks the
            // reader below.
            string singleFilepath = this.m_strSrcFilePath;
            m_StrFileName = singleFilepath;
            try
            {
                m_objLogger.Error("Advance Scan");
                m_blScanningIsInProgress = true;
                // DirectoryInfo.Name is the last path segment, so for a file path it yields the
                // file name that replaces the full path stored in m_StrFileName just above.
                DirectoryInfo dirinfoPath = new DirectoryInfo(this.m_strSrcFilePath);
                // A one-slot array lets the single file go through the same array-based readers as
                // the folder scan.
                FileInfo[] f_AllOlk15Files = new FileInfo[1];
                m_StrFileName = dirinfoPath.Name;

                // The mailbox event is raised before any folder or item so later events have a
                // container to attach to.
                raiseMailboxFoundEvent();

                // Rebuilds the file-name-to-path index that the readers and the message source
                // lookup depend on.
                getDictAllOlkPaths();

                if (!m_blStopScanning)
                {
                    // The single-slot array is still empty at this point; readAllOlkFolders
                    // catches and logs any exception itself, so the item branches below still run.
                    readAllOlkFolders(f_AllOlk15Files);
                }

                // Path.GetExtension keeps the leading dot, and Equals is case-sensitive, so only
                // an exact extension such as ".olk15Task" selects a reader.
                string s = System.IO.Path.GetExtension(singleFilepath);
                // The extension branches are mutually exclusive, so at most one runs; this matters
                // because each one sets the shared array to null afterwards.
                if (s.Equals(".olk15Message"))
                {
                    f_AllOlk15Files[0] = (new FileInfo(singleFilepath));
                    readAllOlkMessages(f_AllOlk15Files);
                    // Drops the reference once the reader has consumed it.
                    f_AllOlk15Files = null;
                }

                if (s.Equals(".olk15Event"))
                {
                    f_AllOlk15Files[0] = (new FileInfo(singleFilepath));
                    readAllOlkEvents(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                if (s.Equals(".olk15Contact"))
                {
                    f_AllOlk15Files[0] = (new FileInfo(singleFilepath));
                    readAllOlkContact(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                if (s.Equals(".olk15Task"))
                {
                    f_AllOlk15Files[0] = (new FileInfo(singleFilepath));
                    readAllOlkTasks(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                if (s.Equals(".olk15Note"))
                {
                    f_AllOlk15Files[0] = (new FileInfo(singleFilepath));
                    readAllOlkNotes(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                // The in-progress flag is cleared only on the success path; after an exception it
                // stays true.
                blReturn = true;
                m_blScanningIsInProgress = false;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends the scan and is reported as false after
                // logging message and stack trace.
                blReturn = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return blReturn;
        }

        /// <summary>
        /// Advance Scan for Folder
        /// </summary>
        /// <param name="p_objScanParams"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AdvanceScan(MailExaminerCommon.ScanParams p_objScanParams)
        {
            bool blReturn = false;
            // Progress is a short from 0 to 100; 10 is reserved for the folder stage and each item
            // stage fills 10 to 100.
            short Percent = 0;
            try
            {
                m_objLogger.Error("AdvanceScan Scan");
                m_blScanningIsInProgress = true;

                // The source path is a directory here; its last segment becomes the mailbox name
                // used by raiseMailboxFoundEvent.
                DirectoryInfo dirinfoPath = new DirectoryInfo(this.m_strSrcFilePath);
                m_StrFileName = dirinfoPath.Name;

                raiseMailboxFoundEvent();

                // Must run before getAllOlkFiles, which only filters this index and never touches
                // the disk.
                getDictAllOlkPaths();

                // Folder files are read first so every folder event is raised before any item is
                // processed.
                FileInfo[] f_AllOlk15Files = getAllOlkFiles(".olk15Folder");

                if (!m_blStopScanning)
                {
                    readAllOlkFolders(f_AllOlk15Files);
                }

                f_AllOlk15Files = null;
                Percent = 10;
                // Marks the end of the folder stage at 10 percent.
                this.updateReaderPercent(Percent);

                // In Eml mode the flag is set before messages are read so message processing can
                // see it.
                if (p_objScanParams.m_objMode.Equals(MailExaminerCommon.Mode.Eml))
                {
                    this.blIscreateEml = true;
                }

                // Each category is looked up by extension and skipped when the index has no
                // matching files, which also keeps the item readers from indexing element 0 of an
                // empty array.
                f_AllOlk15Files = this.getAllOlkFiles(".olk15Message");
                if (f_AllOlk15Files.Length != 0)
                {
                    this.readAllOlkMessages(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                f_AllOlk15Files = this.getAllOlkFiles(".olk15Event");
                if (f_AllOlk15Files.Length != 0)
                {
                    this.readAllOlkEvents(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                f_AllOlk15Files = this.getAllOlkFiles(".olk15Contact");
                if (f_AllOlk15Files.Length != 0)
                {
                    this.readAllOlkContact(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                f_AllOlk15Files = this.getAllOlkFiles(".olk15Note");
                if (f_AllOlk15Files.Length != 0)
                {
                    this.readAllOlkNotes(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                f_AllOlk15Files = this.getAllOlkFiles(".olk15Task");
                if (f_AllOlk15Files.Length != 0)
                {
                    this.readAllOlkTasks(f_AllOlk15Files);
                    f_AllOlk15Files = null;
                }

                blReturn = true;
                m_blScanningIsInProgress = false;
            }
            catch (Exception ex)
            {
                blReturn = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            // Set after both the success and failure paths.
            m_orphanCount = 1;
            return blReturn;
        }

        /// <summary>
        /// Reads all Folders from the given files and raises the folder found events.
        /// </summary>
        /// <param name="f_AllOlk15Files"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkFolders(FileInfo[] f_AllOlk15Files)
        {
            DataTable objdt = null;
            try
            {
                // A fresh table per call, so folders from an earlier scan are not raised again.
                m_objHshTable = new Hashtable();
                foreach (FileInfo file in f_AllOlk15Files)
                {
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    // Each folder file is parsed into a DataTable and its values merged into the
                    // shared m_objHshTable, which raiseFolderFoundEvent then reads.
                    objdt = readOlk15File(file.FullName);
                    this.getValueFromDataTableToHshTable(ref objdt, ref m_objHshTable);
                }
                // Runs after the loop, also when it ended early on the stop flag, so folders
                // collected so far are still raised.
                raiseFolderFoundEvent(ref m_objHshTable);

                // The count is taken once, so the loop makes exactly that many passes even if the
                // waiting list changes while events are raised; for three waiting folders there
                // are three raise-and-update passes.
                int waitingCount = lstWaitingFolders.Count;
                for (int i = 0; i < waitingCount; i++)
                {
                    raiseWaitingFolderFoundEvent(ref m_objHshTable);
                    updateWaitinglistFolder();
                }
                // Clears the record of raised folders once all waiting folders have had their
                // passes.
                lstraisedFolders.Clear();
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads all Messages from the given files.
        /// </summary>
        /// <param name="f_AllOlk15Files"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkMessages(FileInfo[] f_AllOlk15Files)
        {
            DataTable objdt = null;
            uint nCount = 0;
            int iMailCount = 0;
            short percent = 0;
            try
            {
                // The total count is the divisor for the progress formula below.
                iMailCount = f_AllOlk15Files.Length;
                foreach (FileInfo file in f_AllOlk15Files)
                {
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    // Each file becomes a DataTable, is copied into a new EmailItem carrying its
                    // source path, and is handed to ProcessSingleMail with its zero-based index.
                    objdt = readOlk15File(file.FullName);
                    EmailItem objMailItem = new EmailItem();
                    objMailItem.olkFilePath = file.FullName;
                    readDataTable(objdt, ref objMailItem);
                    ProcessSingleMail(ref objMailItem, nCount, null);
                    nCount++;

                    // Maps the processed count onto 10–100 with integer division: 3 of 4 messages
                    // gives 3*90/4 = 67, plus 10 = 77; the last message always gives 100.
                    percent = (short)((((nCount * 90) / iMailCount) + 10));
                    // Only increases over m_PreviousPercent are reported, which keeps the value
                    // moving forward across categories that each restart at 10.
                    if (percent > m_PreviousPercent)
                    {
                        updateReaderPercent(percent);
                    }
                    objdt = null;
                }
            }
            catch (Exception ex)
            {
                // iMailCount is still zero only if reading the array length threw, because an
                // empty array never enters the loop.
                if (iMailCount == 0)
                {
                    m_objLogger.Error("Message Count :" + nCount);
                }
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads all Events from the given files.
        /// </summary>
        /// <param name="p_AllOlk15Files"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkEvents(FileInfo[] p_AllOlk15Files)
        {
            DataTable objdt = null;
            uint nCount = 0;
            int iMailCount = 0;
            short percent = 0;
            try
            {
                iMailCount = p_AllOlk15Files.Length;
                foreach (FileInfo file in p_AllOlk15Files)
                {
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    // Events use their own parser, readOlk15Calender, and their own table-to-item
                    // mapping before ProcessSingleCalender.
                    objdt = readOlk15Calender(file.FullName);
                    CalItem objCalenderItem = new CalItem();
                    objCalenderItem.CalFilePath = file.FullName;
                    readDataTableForEvent(objdt, ref objCalenderItem);
                    ProcessSingleCalender(ref objCalenderItem, nCount, null);
                    nCount++;

                    // Same 10–100 scaling as messages, counted only over event files.
                    percent = (short)((((nCount * 90) / iMailCount) + 10));
                    if (percent > this.m_PreviousPercent)
                    {
                        updateReaderPercent(percent);
                    }
                    objdt = null;
                }
            }
            catch (Exception ex)
            {
                // As in the message reader, this branch is reached only when reading the array
                // length threw.
                if (iMailCount == 0)
                {
                    m_objLogger.Error("Message Count :" + iMailCount);
                }
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads all Contacts from the given files.
        /// </summary>
        /// <param name="f_AllOlk15Files"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkContact(FileInfo[] f_AllOlk15Files)
        {
            DataTable objdt = null;
            uint nCount = 0;
            int iMailCount = 0;
            short percent = 0;
            try
            {
                iMailCount = f_AllOlk15Files.Length;
                // Stores the directory of the first contact file in m_CalFolderPath; an empty
                // array throws here and the catch below logs it.
                m_CalFolderPath = f_AllOlk15Files[0].DirectoryName;
                foreach (FileInfo file in f_AllOlk15Files)
                {
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    // Each contact file is parsed, copied into a ContactsItem that keeps its file
                    // path, and handed to ProcessSingleContact.
                    objdt = readOlk15Contact(file.FullName);
                    ContactsItem objContactItem = new ContactsItem();
                    objContactItem.ContactFilePath = file.FullName;
                    readDataTableForContact(objdt, ref objContactItem);
                    ProcessSingleContact(ref objContactItem, nCount, null);
                    nCount++;

                    // Same progress scaling as the other readers: with 10 contacts the fifth
                    // reports 5*90/10+10 = 55.
                    percent = (short)((((nCount * 90) / iMailCount) + 10));
                    if (percent > this.m_PreviousPercent)
                    {
                        updateReaderPercent(percent);
                    }
                    objdt = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads all Notes from the given files.
        /// </summary>
        /// <param name="f_AllOlk15Files"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkNotes(FileInfo[] f_AllOlk15Files)
        {
            DataTable objdt = null;
            uint nCount = 0;
            int iMailCount = 0;
            short percent = 0;
            // Categories are loaded once, before notes are read, so category ids in note records
            // can be resolved; this call is outside the try, so its exceptions reach the caller.
            if (m_dicCategories.Count == 0)
            {
                this.m_readAllCategories();
            }
            try
            {
                iMailCount = f_AllOlk15Files.Length;
                // Records the directory of the first note file; an empty array throws here and is
                // logged by the catch below.
                m_NoteFolderPath = f_AllOlk15Files[0].DirectoryName;
                foreach (FileInfo file in f_AllOlk15Files)
                {
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    // Each note file is parsed, copied into a NotesItem with its path, and handed
                    // to ProcessSingleNote.
                    objdt = readOlk15Note(file.FullName);
                    NotesItem objNoteItem = new NotesItem();
                    objNoteItem.NoteFilePath = file.FullName;
                    readDataTableForNote(objdt, ref objNoteItem);
                    ProcessSingleNote(ref objNoteItem, nCount, null);
                    nCount++;

                    // Same 10–100 scaling, over note files only.
                    percent = (short)((((nCount * 90) / iMailCount) + 10));
                    if (percent > this.m_PreviousPercent)
                    {
                        updateReaderPercent(percent);
                    }
                    objdt = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads all Tasks from the given files.
        /// </summary>
        /// <param name="f_AllOlk15Files"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllOlkTasks(FileInfo[] f_AllOlk15Files)
        {
            DataTable objdt = null;
            uint nCount = 0;
            int iTaskCount = 0;
            short percent = 0;

            // Task records carry category ids, so the category dictionary must be filled before
            // readOlk15Task resolves them; this call is outside the try.
            if (m_dicCategories.Count == 0)
            {
                this.m_readAllCategories();
            }

            try
            {
                iTaskCount = f_AllOlk15Files.Length;
                // The directory of the first task file becomes m_TaskFolderPath; an empty array
                // throws and is logged below.
                this.m_TaskFolderPath = f_AllOlk15Files[0].DirectoryName;
                foreach (FileInfo file in f_AllOlk15Files)
                {
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    // Each task file becomes a one-row DataTable from readOlk15Task, which
                    // readDataTableForTask copies into a TasksItem before ProcessSingleTask.
                    objdt = readOlk15Task(file.FullName);
                    TasksItem objTaskItem = new TasksItem();
                    objTaskItem.TaskFilePath = file.FullName;
                    readDataTableForTask(objdt, ref objTaskItem);
                    ProcessSingleTask(ref objTaskItem, nCount, null);
                    nCount++;

                    // With 2 tasks the first reports 1*90/2+10 = 55 and the second 100.
                    percent = (short)((((nCount * 90) / iTaskCount) + 10));
                    if (percent > this.m_PreviousPercent)
                    {
                        updateReaderPercent(percent);
                    }
                    objdt = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Gets all olk15 files from the path dictionary whose names end with the given pattern.
        /// </summary>
        /// <param name="p_strpattern"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private FileInfo[] getAllOlkFiles(string p_strpattern)
        {
            FileInfo[] f_AllOlk15Files = null;
            try
            {
                int nCount = 0;
                // Keys are file names, so filtering by suffix selects one item type; for
                // ".olk15Task" only task files match, never attachment or image files.
                var f_Olk15Files = m_dicAllOlkFilePaths.Where(f => f.Key.EndsWith(p_strpattern)).Select(f => f.Value);
                // Count() runs the query once to size the array and the foreach runs it again to
                // fill it.
                f_AllOlk15Files = new FileInfo[f_Olk15Files.Count()];
                foreach (var dr in f_Olk15Files)
                {
                    f_AllOlk15Files[nCount] = new FileInfo(dr);
                    nCount++;
                }
            }
            catch (Exception)
            {
            }
            // Any exception is swallowed, so the caller gets null if the allocation was not
            // reached.
            return f_AllOlk15Files;
        }

        /// <summary>
        /// Gets the file paths of all olk15 files from the source path, keyed by file name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getDictAllOlkPaths()
        {
            try
            {
                // Clearing first means entries from an earlier scan do not survive into this one.
                if (m_dicAllOlkFilePaths.Count != 0)
                {
                    m_dicAllOlkFilePaths.Clear();
                }

                // The wildcard "*.olk15*" is broad, so the switch below keeps only the listed
                // extensions, matched exactly.
                var colPath = Directory.EnumerateFiles(m_strSrcFilePath, "*.olk15*", SearchOption.AllDirectories).Distinct();
                foreach (var path in colPath.ToArray<string>())
                {
                    switch (Path.GetExtension(path))
                    {
                        case ".olk15Folder":
                        case ".olk15Message":
                        case ".olk15MsgAttachment":
                        case ".olk15MsgSource":
                        case ".olk15Event":
                        case ".olk15CalAttachment":
                        case ".olk15Contact":
                        case ".olk15Image":
                        case ".olk15Note":
                        case ".olk15Task":
                            // The key is the bare file name, so two files with the same name in
                            // different folders share one entry and the one enumerated later wins.
                            m_dicAllOlkFilePaths[Path.GetFileName(path)] = path;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Builds the GUID file name from the second comma separated part of the given name and looks up the message source or attachment path in the path dictionary.
        /// </summary>
        /// <param name="p_strFileName"></param>
        /// <param name="p_strOlkFilePath"></param>
        /// <param name="p_blIsAtt"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getMessageSourceFilePathFromDictionary(string p_strFileName, string p_strOlkFilePath, bool p_blIsAtt)
        {
            string p_strMessageSourceFilePath = string.Empty;
            try
            {
                // The second comma-separated part carries the identifier; a name without a comma
                // throws IndexOutOfRangeException, which is logged, and an empty string is
                // returned.
                var p_MesFileName = p_strFileName.Split(',');
                var input = p_MesFileName[1];
                // Adds hyphens in GUID layout; each insert position accounts for the hyphens
                // already added: "aaaaaaaabbbbccccddddeeeeeeeeeeee" becomes
                // "aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee".
                input = input.Insert(8, "-").Insert(13, "-").Insert(18, "-").Insert(23, "-");
                // The flag picks the suffix, so the same identifier resolves to either a message
                // source file or an attachment file.
                if (!p_blIsAtt)
                {
                    // A lookup that finds no entry raises an exception, which is logged, and the
                    // method returns an empty string.
                    p_strMessageSourceFilePath = m_dicAllOlkFilePaths[input + ".olk15MsgSource"].ToString();
                }
                else
                {
                    p_strMessageSourceFilePath = m_dicAllOlkFilePaths[input + ".olk15MsgAttachment"].ToString();
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return p_strMessageSourceFilePath;
        }

        /// <summary>
        /// IReader2 Quick Scan Interface implementation.
        /// </summary>
        /// <param name="p_objScanParams"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool QuickScan(MailExaminerCommon.ScanParams p_objScanParams)
        {
            bool blReturn = false;
            short Percent = 0;
            try
            {
                // Unlike AdvanceScan, this scan does not build the file-name index; it works from
                // directories whose names match fixed prefixes.
                m_blScanningIsInProgress = true;
                DirectoryInfo dirinfoPath = new DirectoryInfo(this.m_strSrcFilePath);
                m_StrFileName = dirinfoPath.Name;

                raiseMailboxFoundEvent();

                // Directory names are matched by prefix at any depth, so every directory whose
                // name starts with "Folder" is included.
                DirectoryInfo[] dirinfoFolder = dirinfoPath.GetDirectories("Folder*", SearchOption.AllDirectories);

                if (!m_blStopScanning)
                {
                    readAllFolders(dirinfoFolder);
                }

                dirinfoFolder = null;

                // Categories are loaded once before any item directory is read, so the item
                // readers find the dictionary filled.
                if (m_dicCategories.Count == 0)
                {
                    this.m_readAllCategories();
                }
                
                Percent = 10;
                this.updateReaderPercent(Percent);

                if (p_objScanParams.m_objMode.Equals(MailExaminerCommon.Mode.Eml))
                {
                    this.blIscreateEml = true;
                }

                // Each item category is read only when at least one matching directory exists, in
                // the order messages, events, contacts, notes, tasks.
                dirinfoFolder = dirinfoPath.GetDirectories("Messages*", SearchOption.AllDirectories);
                if (dirinfoFolder.Length != 0)
                {
                    this.readAllMessages(dirinfoFolder);
                    dirinfoFolder = null;
                }

                dirinfoFolder = dirinfoPath.GetDirectories("Events*", SearchOption.AllDirectories);
                if (dirinfoFolder.Length != 0)
                {
                    this.readAllEvent(dirinfoFolder);
                    dirinfoFolder = null;
                }

                dirinfoFolder = dirinfoPath.GetDirectories("Contacts*", SearchOption.AllDirectories);
                if (dirinfoFolder.Length != 0)
                {
                    this.readAllContact(dirinfoFolder);
                    dirinfoFolder = null;
                }

                dirinfoFolder = dirinfoPath.GetDirectories("Notes*", SearchOption.AllDirectories);
                if (dirinfoFolder.Length != 0)
                {
                    this.readAllNote(dirinfoFolder);
                    dirinfoFolder = null;
                }

                dirinfoFolder = dirinfoPath.GetDirectories("Tasks*", SearchOption.AllDirectories);
                if (dirinfoFolder.Length != 0)
                {
                    this.readAllTask(dirinfoFolder);
                    dirinfoFolder = null;
                }

                blReturn = true;
                // As in AdvanceScan, the flag is cleared only when no exception occurred.
                m_blScanningIsInProgress = false;
            }
            catch (Exception ex)
            {
                blReturn = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return blReturn;
        }

        /// <summary>
        /// Read All Tasks
        /// </summary>
        /// <param name="p_Alldir"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllTask(DirectoryInfo[] p_Alldir)
        {
            DataTable objdt = null;
            uint nCount = 0;
            short iMailCount = 0;
            short Percent = 0;
            DirectoryInfo[] SbDir = p_Alldir;

            if (m_dicCategories.Count == 0)
            {
                this.m_readAllCategories();
            }

            try
            {
                // The total task count from getAllTaskCount is the divisor for progress; it is a
                // short, so the count must fit in a short.
                iMailCount = this.getAllTaskCount(SbDir);
                // Only the first matched directory is passed to getDirectoryInfo, and its parent
                // becomes m_TaskFolderPath.
                string fullname = SbDir[0].FullName;
                m_TaskFolderPath = Path.GetDirectoryName(fullname);

                DirectoryInfo[] dirPlaceWise = getDirectoryInfo(fullname);
                for (int i = 0; i < dirPlaceWise.Length; i++)
                {
                    // Checked per directory and per file, because the inner break only leaves the
                    // file loop and this check then ends the directory loop.
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    string strolk15pattern = "*.olk15Task";

                    foreach (FileInfo file in this.getAllFiles(dirPlaceWise[i].FullName, strolk15pattern))
                    {
                        if (m_blStopScanning)
                        {
                            break;
                        }
                        // Per file the steps match readAllOlkTasks: parse, copy into a TasksItem
                        // with its path, then ProcessSingleTask with the running index.
                        objdt = readOlk15Task(file.FullName);
                        TasksItem objTaskItem = new TasksItem();
                        objTaskItem.TaskFilePath = (file.FullName);
                        readDataTableForTask(objdt, ref objTaskItem);
                        this.ProcessSingleTask(ref objTaskItem, nCount, null);
                        nCount++;

                        // The running index spans all directories, so 4 of 8 tasks spread over two
                        // directories still gives 4*90/8+10 = 55.
                        Percent = (short)((((nCount * 90) / iMailCount) + 10));
                        if (Percent > this.m_PreviousPercent)
                        {
                            this.updateReaderPercent(Percent);
                        }
                        objdt = null;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }

        }

        /// <summary>
        /// Read olk15Task file and return its all values with the help of recordInfo Struct into a DataTable dt.
        /// </summary>
        /// <param name="p_StringFilePath"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable readOlk15Task(string p_StringFilePath)
        {
            BinaryReader br = null;
            DataTable dt = null;
            ArrayList ar = null;
            try
            {
                // Reading the stream through the BinaryReader means closing the reader in finally
                // also closes this FileStream.
                FileStream f = new FileStream(p_StringFilePath, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(f);
                dt = new DataTable();
                RecordInfo objReaderRecordInfo;
                // Every record of the file is written into this single row, which is added to the
                // table only after all records are read.
                DataRow objroWREcordInfo = dt.NewRow();

                // The record count is read from a fixed byte offset of 40.
                br.BaseStream.Position = 40;
                int iCounter = 0;

                ar = new ArrayList();
                // Two Int32 values follow: the number of record headers and the size of the data
                // body.
                UInt32 iRecordCount = (UInt32)br.ReadInt32();
                /*	 Total Size of databody */
                int iRetDataSectionSize = br.ReadInt32();
                long iRecordBeginPosition = br.BaseStream.Position;
                // Skips four bytes, so the first record header starts 12 bytes after offset 40.
                br.BaseStream.Position += 4;
                // Each header is 8 bytes: a 1-byte identifier, 2 skipped bytes, a 1-byte data type
                // and a 4-byte body size; all headers come before any body.
                for (int i = 0; i < iRecordCount; i++)
                {
                    objReaderRecordInfo = new RecordInfo();
                    /*Ell identifier */
                    objReaderRecordInfo.Indentifier = (byte)br.ReadByte();
                    /*reserved*/
                    br.BaseStream.Position += 2;
                    /* Data Record Type*/
                    objReaderRecordInfo.DataType = (byte)br.ReadByte();
                    objReaderRecordInfo.Size = br.ReadInt32();

                    // Headers are kept in file order because the bodies that follow are read in
                    // the same order.
                    ar.Insert(iCounter++, objReaderRecordInfo);
                }
                string value = string.Empty;
                // Second pass over the bodies; the stream position must stay in step with the
                // headers, so each record either reads or skips its body.
                for (int j = 0; j < ar.Count; j++)
                {
                    string strValue = string.Empty;
                    byte[] ar1 = null;
                    RecordInfo objRncReaderReordInfo = (RecordInfo)ar[j];
                    String strcolname = string.Empty;
                    // Column names are resolved only for task files; for any other path every body
                    // is skipped and the row stays empty.
                    if (p_StringFilePath.Contains(".olk15Task"))
                    {
                        strcolname = getColumnNameForTask(objRncReaderReordInfo);
                    }
                    if (!string.IsNullOrEmpty(strcolname))
                    {
                        int iRdiType = objRncReaderReordInfo.DataType;
                        switch (iRdiType)
                        {
                            case (int)DataRecordType.ItemId:
                                /*String ID*/
                                try
                                {
                                    // Reads a fixed four bytes as an integer id rather than Size
                                    // bytes, and stores it as text for identifier 0 or 82.
                                    int leh = br.ReadInt32();
                                    if (objRncReaderReordInfo.Indentifier == 0 || objRncReaderReordInfo.Indentifier == 82)
                                    {
                                        if (!dt.Columns.Contains(strcolname))
                                        {
                                            dt.Columns.Add(strcolname);
                                        }
                                        objroWREcordInfo[strcolname] = leh.ToString();
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            case (int)DataRecordType.TypeUnicode:
                                /*String Subject / Body*/
                                try
                                {
                                    // Reads Size bytes as UTF-16 little-endian text; a 10-byte
                                    // body yields five characters.
                                    ar1 = br.ReadBytes(objRncReaderReordInfo.Size);
                                    strValue = Encoding.Unicode.GetString(ar1, 0, ar1.Length);
                                    if (objRncReaderReordInfo.Indentifier == 1 || objRncReaderReordInfo.Indentifier == 11)
                                    {
                                        if (!dt.Columns.Contains(strcolname))
                                        {
                                            dt.Columns.Add(strcolname);
                                        }
                                    }
                                    objroWREcordInfo[strcolname] = strValue;
                                }
                                catch (Exception exc)
                                {
                                    m_objLogger.Error(exc.StackTrace);
                                }
                                break;
                            case (int)DataRecordType.TypeUnknown:
                                /*String Category*/
                                ar1 = br.ReadBytes(objRncReaderReordInfo.Size);
                                try
                                {
                                    if (objRncReaderReordInfo.Indentifier == 128)
                                    {
                                        // Each category id is four bytes, so a 12-byte body gives
                                        // three ids at offsets 0, 4 and 8; the count is cast to a
                                        // byte.
                                        byte catSize = (byte)(objRncReaderReordInfo.Size / 4);
                                        int[] catArr = new int[catSize];
                                        for (int i = 0; i < catSize; i++)
                                        {
                                            int base32 = BitConverter.ToInt32(ar1, i * 4);
                                            catArr[i] = base32;
                                        }
                                        if (!dt.Columns.Contains(strcolname))
                                        {
                                            dt.Columns.Add(strcolname);
                                        }

                                        // readCategoriesForDataTable turns the ids into category
                                        // values in the row, using the category data loaded before
                                        // the scan.
                                        readCategoriesForDataTable(catSize, catArr, ref objroWREcordInfo, strcolname, ref dt);
                                    }
                                }
                                catch (Exception exc)
                                {
                                    m_objLogger.Error(exc.StackTrace);
                                }
                                break;
                            case (int)DataRecordType.TypeNewdateTime:
                                /*Date time*/
                                try
                                {
                                    // The first eight bytes of the body are read as a double and
                                    // converted by FromUnixTime; the column is created typed as
                                    // DateTime.
                                    ar1 = br.ReadBytes(objRncReaderReordInfo.Size);
                                    DateTime timestampBase32 = FromUnixTime(BitConverter.ToDouble(ar1, 0));
                                    if (!dt.Columns.Contains(strcolname))
                                    {
                                        DataColumn column = new DataColumn(strcolname, typeof(System.DateTime));
                                        dt.Columns.Add(column);
                                    }
                                    objroWREcordInfo[strcolname] = timestampBase32;
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            case (int)DataRecordType.TypeBoolean:
                                /*Bool value i.e. IsCompleted, IsReccuring*/
                                try
                                {
                                    // Reads a single byte; a zero byte stores true and any other
                                    // value stores false.
                                    byte boolByte = br.ReadByte();
                                    if (!dt.Columns.Contains(strcolname))
                                    {
                                        dt.Columns.Add(strcolname, typeof(System.Boolean));
                                    }
                                    if (boolByte == 0)
                                    {
                                        objroWREcordInfo[strcolname] = true;
                                    }
                                    else
                                    {
                                        objroWREcordInfo[strcolname] = false;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            case (int)DataRecordType.TypeShort:
                                try
                                {
                                    // Reads two bytes; 2 is stored as 1, 4 as -1 and any other
                                    // value as 0, in a column created without a type.
                                    short Recordimp = br.ReadInt16();
                                    if (!dt.Columns.Contains(strcolname))
                                    {
                                        dt.Columns.Add(strcolname);
                                    }

                                    if (Recordimp == 2)
                                    {
                                        objroWREcordInfo[strcolname] = 1;
                                    }
                                    else if (Recordimp == 4)
                                    {
                                        objroWREcordInfo[strcolname] = -1;
                                    }
                                    else
                                    {
                                        objroWREcordInfo[strcolname] = 0;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                break;
                            default:
                                // Records whose data type has no case here are skipped by their
                                // declared size to keep the stream aligned.
                                br.BaseStream.Position += objRncReaderReordInfo.Size;
                                break;
                        }
                    }
                    else
                    {
                        // Records with no column name are skipped the same way.
                        br.BaseStream.Position += objRncReaderReordInfo.Size;
                    }
                }
                // If an exception escapes the outer try before this line, the row is never added
                // and the table comes back empty, or null if the file could not be opened.
                dt.Rows.Add(objroWREcordInfo);
            }
            catch (Exception)
            {
            }
            finally
            {
                // br is null when opening the file failed, so there is nothing to close.
                if (br != null)
                {
                    br.Close();
                }
            }
            return dt;

        }

        /// <summary>
        /// Reads the Record Identifier of the given olk15Task record and assigns an appropriate Column name.
        /// </summary>
        /// <param name="p_record"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getColumnNameForTask(RecordInfo p_record)
        {
            // An empty result tells readOlk15Task to skip the record's body.
            String strcolname = string.Empty;
            try
            {
                // The name depends on both the data type and the identifier; the same identifier
                // can mean different fields, such as 11 for the HTML body under TypeUnicode and
                // the due date under TypeNewdateTime.
                switch (p_record.DataType)
                {
                    case (int)DataRecordType.ItemId:
                        if (p_record.Indentifier == 0)
                        {
                            strcolname = TasksProp.ItemId;
                        }
                        else if (p_record.Indentifier == 82)
                        {
                            strcolname = TasksProp.ParentId;
                        }

                        break;
                    case (int)DataRecordType.TypeUnicode:
                        if (p_record.Indentifier == 1)
                        {
                            strcolname = TasksProp.Subject;
                        }
                        else if (p_record.Indentifier == 11)
                        {
                            strcolname = TasksProp.HtmlBody;
                        }
                        break;

                    case (int)DataRecordType.TypeUnknown:
                        if (p_record.Indentifier == 128)
                        {
                            strcolname = TasksProp.Categories;
                        }
                        break;

                    // Every date record gets a name: unmapped identifiers fall back to a generated
                    // name, so identifier 5 becomes "TypeNewdateTime:5", while 13 and 14 use fixed
                    // hex-style names.
                    case (int)DataRecordType.TypeNewdateTime:
                        if (p_record.Indentifier == 4)
                        {
                            strcolname = TasksProp.CreationTime;
                        }
                        else if (p_record.Indentifier == 9)
                        {
                            strcolname = TasksProp.StartDate;
                        }
                        else if (p_record.Indentifier == 10)
                        {
                            strcolname = TasksProp.CompletedTime;
                        }
                        else if (p_record.Indentifier == 11)
                        {
                            strcolname = TasksProp.DueDate;
                        }
                        else if (p_record.Indentifier == 12)
                        {
                            strcolname = TasksProp.RemainderTime;
                        }
                        else if (p_record.Indentifier == 13)
                        {
                            strcolname = "TypeNewdateTime:0x0D";
                        }
                        else if (p_record.Indentifier == 14)
                        {
                            strcolname = "TypeNewdateTime:0x0E";
                        }
                        else
                        {
                            strcolname = "TypeNewdateTime:" + p_record.Indentifier;
                        }
                        break;
                    // Unmapped boolean identifiers also get a generated name, so identifier 7
                    // becomes "Bool : -7" and its byte is still stored.
                    case (int)DataRecordType.TypeBoolean:
                        if (p_record.Indentifier == 8)
                        {
                            strcolname = TasksProp.IsCompleted;
                        }
                        else if (p_record.Indentifier == 6)
                        {
                            strcolname = TasksProp.IsReccuring;
                        }
                        else
                        {
                            strcolname = "Bool : -" + p_record.Indentifier;
                        }
                        break;
                    // Only identifier 129 is named for short records; other short records are
                    // skipped.
                    case (int)DataRecordType.TypeShort:
                        if (p_record.Indentifier == 129)
                        {
                            strcolname = TasksProp.Priority;
                        }
                        break;

                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            // Any exception is logged and the name assigned so far is returned, possibly empty.
            return strcolname;
        }
    }
}
