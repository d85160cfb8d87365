/*
 * Scans a ZIP-structured archive file with several threads and reports, per folder, how many items
 * were found. scan normalises the thread count, reads the first local header, starts a thread
 * running DeQueueFileEntry, and splits the file into equal byte ranges, each handled by
 * ThreadProcSearchMails on the thread pool. It waits for every range's done event, then clears
 * m_breadQueue and signals m_objDqueueWaitEvent. After m_objDqueueEvent is signalled it walks
 * m_objFolderWiseList and raises eGetFolderCompletion once per folder. m_objLogFile and
 * m_objMailbox must be assigned before scan runs. Each event's add and remove accessors update the
 * handler list without locks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;

using Logger;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MemoryMappedFiles;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;

namespace TORTEZA.OLMReader
{
    public partial class ZipFile    // Declaring our ZipFile Class
    {
        #region Global Variables

        /// <summary>
        /// Class name used in ExceptionLogger entries
        /// </summary>
        public string CLASS_NAME = "ZipFile Class";

        /// <summary>
        /// Shared by every ZipFile instance and null until assigned from outside; scan and
        /// readFirstPKHeader log through it, including inside their catch blocks.
        /// </summary>
        public static ExceptionLogger m_objLogFile = null;

        internal string m_sPathToSave = string.Empty;
        internal string folderPath = string.Empty;

        public string FileName = string.Empty;
        internal string CurrentMBoxPath = string.Empty;
        internal string m_strCurrentEMLPath = string.Empty;

        private string[] f_strMarkers = null;

        #region Delegates

        /// <summary>
        /// Backing field for eMail; null while no handler is attached.
        /// </summary>
        private MailFoundDel m_evtMailFound;
        public event MailFoundDel eMail
        {
            // Takes a snapshot of the handler list, builds a new combined delegate, and stores it
            // only if the field still holds that snapshot. Delegates are immutable, so a
            // concurrent reader sees either the old list or the new one. If another thread changed
            // the field first, CompareExchange returns that newer value and the loop retries with
            // it, so neither handler is lost.
            add
            {
                MailFoundDel mailFoundDel = m_evtMailFound;
                MailFoundDel mailFoundDel2;
                do
                {
                    mailFoundDel2 = mailFoundDel;
                    MailFoundDel value2 = (MailFoundDel)Delegate.Combine(mailFoundDel2, value);
                    // CompareExchange returns the value the field held before the call; the loop
                    // ends only when that equals the snapshot, meaning this thread's write was the
                    // one applied.
                    mailFoundDel = Interlocked.CompareExchange<MailFoundDel>(ref m_evtMailFound, value2, mailFoundDel2);
                }
                while ((object)mailFoundDel != mailFoundDel2);
            }
            // Same retry loop as add, but Delegate.Remove drops the last matching handler.
            // Removing the only handler yields null, which puts the field back in its empty state;
            // removing a handler that was never added leaves the list unchanged.
            remove
            {
                MailFoundDel mailFoundDel = m_evtMailFound;
                MailFoundDel mailFoundDel2;
                do
                {
                    mailFoundDel2 = mailFoundDel;
                    MailFoundDel value2 = (MailFoundDel)Delegate.Remove(mailFoundDel2, value);
                    mailFoundDel = Interlocked.CompareExchange<MailFoundDel>(ref m_evtMailFound, value2, mailFoundDel2);
                }
                while ((object)mailFoundDel != mailFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for eFolder; its accessors use the same compare-and-swap loop as eMail.
        /// </summary>
        private FolderFoundDel m_evtFolderFound;
        public event FolderFoundDel eFolder
        {
            add
            {
                FolderFoundDel folderFoundDel = m_evtFolderFound;
                FolderFoundDel folderFoundDel2;
                do
                {
                    folderFoundDel2 = folderFoundDel;
                    FolderFoundDel value2 = (FolderFoundDel)Delegate.Combine(folderFoundDel2, value);
                    folderFoundDel = Interlocked.CompareExchange<FolderFoundDel>(ref m_evtFolderFound, value2, folderFoundDel2);
                }
                while ((object)folderFoundDel != folderFoundDel2);
            }
            remove
            {
                FolderFoundDel folderFoundDel = m_evtFolderFound;
                FolderFoundDel folderFoundDel2;
                do
                {
                    folderFoundDel2 = folderFoundDel;
                    FolderFoundDel value2 = (FolderFoundDel)Delegate.Remove(folderFoundDel2, value);
                    folderFoundDel = Interlocked.CompareExchange<FolderFoundDel>(ref m_evtFolderFound, value2, folderFoundDel2);
                }
                while ((object)folderFoundDel != folderFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for eAttachment, managed with the same lock-free pattern.
        /// </summary>
        private AttachmentFoundDel m_evtAttachmentFound;
        public event AttachmentFoundDel eAttachment
        {
            add
            {
                AttachmentFoundDel attachmentFoundDel = m_evtAttachmentFound;
                AttachmentFoundDel attachmentFoundDel2;
                do
                {
                    attachmentFoundDel2 = attachmentFoundDel;
                    AttachmentFoundDel value2 = (AttachmentFoundDel)Delegate.Combine(attachmentFoundDel2, value);
                    attachmentFoundDel = Interlocked.CompareExchange<AttachmentFoundDel>(ref m_evtAttachmentFound, value2, attachmentFoundDel2);
                }
                while ((object)attachmentFoundDel != attachmentFoundDel2);
            }
            remove
            {

                AttachmentFoundDel attachmentFoundDel = m_evtAttachmentFound;
                AttachmentFoundDel attachmentFoundDel2;
                do
                {
                    attachmentFoundDel2 = attachmentFoundDel;
                    AttachmentFoundDel value2 = (AttachmentFoundDel)Delegate.Remove(attachmentFoundDel2, value);
                    attachmentFoundDel = Interlocked.CompareExchange<AttachmentFoundDel>(ref m_evtAttachmentFound, value2, attachmentFoundDel2);
                } while ((object)attachmentFoundDel != attachmentFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for eCalendar, managed with the same lock-free pattern.
        /// </summary>
        private CalendarFoundDel m_evtCalendarFound;
        public event CalendarFoundDel eCalendar
        {
            add
            {
                CalendarFoundDel calendarFoundDel = m_evtCalendarFound;
                CalendarFoundDel calendarFoundDel2;
                do
                {
                    calendarFoundDel2 = calendarFoundDel;
                    CalendarFoundDel value2 = (CalendarFoundDel)Delegate.Combine(calendarFoundDel2, value);
                    calendarFoundDel = Interlocked.CompareExchange<CalendarFoundDel>(ref m_evtCalendarFound, value2, calendarFoundDel2);
                }
                while ((object)calendarFoundDel != calendarFoundDel2);
            }
            remove
            {
                CalendarFoundDel calendarFoundDel = m_evtCalendarFound;
                CalendarFoundDel calendarFoundDel2;
                do
                {
                    calendarFoundDel2 = calendarFoundDel;
                    CalendarFoundDel value2 = (CalendarFoundDel)Delegate.Remove(calendarFoundDel2, value);
                    calendarFoundDel = Interlocked.CompareExchange<CalendarFoundDel>(ref m_evtCalendarFound, value2, calendarFoundDel2);
                }
                while ((object)calendarFoundDel != calendarFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for eContact, managed with the same lock-free pattern.
        /// </summary>
        private ContactFoundDel m_evtContactFound;
        public event ContactFoundDel eContact
        {
            add
            {
                ContactFoundDel contactFoundDel = m_evtContactFound;
                ContactFoundDel contactFoundDel2;
                do
                {
                    contactFoundDel2 = contactFoundDel;
                    ContactFoundDel value2 = (ContactFoundDel)Delegate.Combine(contactFoundDel2, value);
                    contactFoundDel = Interlocked.CompareExchange<ContactFoundDel>(ref m_evtContactFound, value2, contactFoundDel2);
                }
                while ((object)contactFoundDel != contactFoundDel2);
            }
            remove
            {
                ContactFoundDel contactFoundDel = m_evtContactFound;
                ContactFoundDel contactFoundDel2;
                do
                {
                    contactFoundDel2 = contactFoundDel;
                    ContactFoundDel value2 = (ContactFoundDel)Delegate.Remove(contactFoundDel2, value);
                    contactFoundDel = Interlocked.CompareExchange<ContactFoundDel>(ref m_evtContactFound, value2, contactFoundDel2);
                }
                while ((object)contactFoundDel != contactFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for eTask, managed with the same lock-free pattern.
        /// </summary>
        private TaskFoundDel m_evtTaskFound;
        public event TaskFoundDel eTask
        {
            add
            {
                TaskFoundDel taskFoundDel = m_evtTaskFound;
                TaskFoundDel taskFoundDel2;
                do
                {
                    taskFoundDel2 = taskFoundDel;
                    TaskFoundDel value2 = (TaskFoundDel)Delegate.Combine(taskFoundDel2, value);
                    taskFoundDel = Interlocked.CompareExchange<TaskFoundDel>(ref m_evtTaskFound, value2, taskFoundDel2);
                }
                while ((object)taskFoundDel != taskFoundDel2);
            }
            remove
            {
                TaskFoundDel taskFoundDel = m_evtTaskFound;
                TaskFoundDel taskFoundDel2;
                do
                {
                    taskFoundDel2 = taskFoundDel;
                    TaskFoundDel value2 = (TaskFoundDel)Delegate.Remove(taskFoundDel2, value);
                    taskFoundDel = Interlocked.CompareExchange<TaskFoundDel>(ref m_evtTaskFound, value2, taskFoundDel2);
                }
                while ((object)taskFoundDel != taskFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for eNote, managed with the same lock-free pattern.
        /// </summary>
        private NoteFoundDel m_evtNoteFound;
        public event NoteFoundDel eNote
        {
            add
            {
                NoteFoundDel noteFoundDel = m_evtNoteFound;
                NoteFoundDel noteFoundDel2;
                do
                {
                    noteFoundDel2 = noteFoundDel;
                    NoteFoundDel value2 = (NoteFoundDel)Delegate.Combine(noteFoundDel2, value);
                    noteFoundDel = Interlocked.CompareExchange<NoteFoundDel>(ref m_evtNoteFound, value2, noteFoundDel2);
                }
                while ((object)noteFoundDel != noteFoundDel2);
            }
            remove
            {
                NoteFoundDel noteFoundDel = m_evtNoteFound;
                NoteFoundDel noteFoundDel2;
                do
                {
                    noteFoundDel2 = noteFoundDel;
                    NoteFoundDel value2 = (NoteFoundDel)Delegate.Remove(noteFoundDel2, value);
                    noteFoundDel = Interlocked.CompareExchange<NoteFoundDel>(ref m_evtNoteFound, value2, noteFoundDel2);
                }
                while ((object)noteFoundDel != noteFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for eJournal, managed with the same lock-free pattern.
        /// </summary>
        private JournalFoundDel m_evtJournalFound;
        public event JournalFoundDel eJournal
        {
            add
            {
                JournalFoundDel journalFoundDel = m_evtJournalFound;
                JournalFoundDel journalFoundDel2;
                do
                {
                    journalFoundDel2 = journalFoundDel;
                    JournalFoundDel value2 = (JournalFoundDel)Delegate.Combine(journalFoundDel2, value);
                    journalFoundDel = Interlocked.CompareExchange<JournalFoundDel>(ref m_evtJournalFound, value2, journalFoundDel2);
                }
                while ((object)journalFoundDel != journalFoundDel2);
            }
            remove
            {
                JournalFoundDel journalFoundDel = m_evtJournalFound;
                JournalFoundDel journalFoundDel2;
                do
                {
                    journalFoundDel2 = journalFoundDel;
                    JournalFoundDel value2 = (JournalFoundDel)Delegate.Remove(journalFoundDel2, value);
                    journalFoundDel = Interlocked.CompareExchange<JournalFoundDel>(ref m_evtJournalFound, value2, journalFoundDel2);
                }
                while ((object)journalFoundDel != journalFoundDel2);
            }
        }

        /// <summary>
        /// Backing field for ePecentage, managed with the same lock-free pattern.
        /// </summary>
        private UpdatePercentage m_evtUpdatePercentage;
        public event UpdatePercentage ePecentage
        {
            add
            {
                UpdatePercentage updatePercentage = m_evtUpdatePercentage;
                UpdatePercentage updatePercentage2;
                do
                {
                    updatePercentage2 = updatePercentage;
                    UpdatePercentage value2 = (UpdatePercentage)Delegate.Combine(updatePercentage2, value);
                    updatePercentage = Interlocked.CompareExchange<UpdatePercentage>(ref m_evtUpdatePercentage, value2, updatePercentage2);
                }
                while ((object)updatePercentage != updatePercentage2);
            }
            remove
            {
                UpdatePercentage updatePercentage = m_evtUpdatePercentage;
                UpdatePercentage updatePercentage2;
                do
                {
                    updatePercentage2 = updatePercentage;
                    UpdatePercentage value2 = (UpdatePercentage)Delegate.Remove(updatePercentage2, value);
                    updatePercentage = Interlocked.CompareExchange<UpdatePercentage>(ref m_evtUpdatePercentage, value2, updatePercentage2);
                }
                while ((object)updatePercentage != updatePercentage2);
            }
        }

        /// <summary>
        /// Backing field for eGetMailBox, managed with the same lock-free pattern.
        /// </summary>
        private MailboxFound m_evtMailboxFound;
        public event MailboxFound eGetMailBox
        {
            add
            {
                MailboxFound mailboxFound = m_evtMailboxFound;
                MailboxFound mailboxFound2;
                do
                {
                    mailboxFound2 = mailboxFound;
                    MailboxFound value2 = (MailboxFound)Delegate.Combine(mailboxFound2, value);
                    mailboxFound = Interlocked.CompareExchange<MailboxFound>(ref m_evtMailboxFound, value2, mailboxFound2);
                }
                while ((object)mailboxFound != mailboxFound2);
            }
            remove
            {
                MailboxFound mailboxFound = m_evtMailboxFound;
                MailboxFound mailboxFound2;
                do
                {
                    mailboxFound2 = mailboxFound;
                    MailboxFound value2 = (MailboxFound)Delegate.Remove(mailboxFound2, value);
                    mailboxFound = Interlocked.CompareExchange<MailboxFound>(ref m_evtMailboxFound, value2, mailboxFound2);
                }
                while ((object)mailboxFound != mailboxFound2);
            }
        }
        
        /// <summary>
        /// Backing field for eGetFolderCompletion; scan raises it once for each non-null folder
        /// entry after dequeuing finishes.
        /// </summary>
        private FolderItemsCompletion m_evtFolderItemsCompletion;
        public event FolderItemsCompletion eGetFolderCompletion
        {
            add
            {
                FolderItemsCompletion folderItemsCompletion = m_evtFolderItemsCompletion;
                FolderItemsCompletion folderItemsCompletion2;
                do
                {
                    folderItemsCompletion2 = folderItemsCompletion;
                    FolderItemsCompletion value2 = (FolderItemsCompletion)Delegate.Combine(folderItemsCompletion2, value);
                    folderItemsCompletion = Interlocked.CompareExchange<FolderItemsCompletion>(ref m_evtFolderItemsCompletion, value2, folderItemsCompletion2);
                }
                while ((object)folderItemsCompletion != folderItemsCompletion2);
            }
            remove
            {
                FolderItemsCompletion folderItemsCompletion = m_evtFolderItemsCompletion;
                FolderItemsCompletion folderItemsCompletion2;
                do
                {
                    folderItemsCompletion2 = folderItemsCompletion;
                    FolderItemsCompletion value2 = (FolderItemsCompletion)Delegate.Remove(folderItemsCompletion2, value);
                    folderItemsCompletion = Interlocked.CompareExchange<FolderItemsCompletion>(ref m_evtFolderItemsCompletion, value2, folderItemsCompletion2);
                }
                while ((object)folderItemsCompletion != folderItemsCompletion2);
            }
        }

        #endregion

        /// <summary>
        /// Created unsignalled. scan sets it only after m_breadQueue has been cleared, so anything
        /// that wakes on it already sees the flag as false. It is a manual-reset event and is not
        /// reset in this file, so once set it stays set.
        /// </summary>
        ManualResetEvent m_objDqueueWaitEvent = new ManualResetEvent(false);

        public ListDictionary m_objAttachmentEntries;
        public ListDictionary m_objEmailAttachmentEntries;

        internal Boolean m_bAttachmentPending;

        public ArrayList objAttachTemp;

        private AttachmentProperties m_objAttachProp;

        /// <summary>
        /// True while the range workers may still be producing entries; scan sets it to false only
        /// after every worker's done event has fired.
        /// </summary>
        private bool m_breadQueue = true;
        internal bool m_ObjIsSingleMode = true;
        private int m_intExitContext;
        public Mailbox m_objMailbox;

        internal ZipEntryOffset m_objContactXML, m_objCalendarXML, m_objTaskXML, m_objNoteXML;

        private Queue m_objQueue = new Queue();
        private Object m_objCurrentPercent = (Object)0;
        private ManualResetEvent m_objSingleEvent;
        private ManualResetEvent m_objDqueueEvent;

        String m_strZone = "";
        String m_strTimeToReturn = "00.00";

        public static int m_intErrorCount;

        /// <summary>
        /// scan reads this only after all work has finished, and turns an otherwise successful
        /// result into false.
        /// </summary>
        public bool m_bStopProcess = false;

        public int m_intPercentageCnt = 80;
        /// <summary>
        /// Characters the current platform forbids in file names, captured once per instance.
        /// </summary>
        private char[] f_invalid = Path.GetInvalidFileNameChars();

        /// <summary>
        /// Folder and attachment dictionaries are allocated in the constructor, so they are never
        /// null on a new instance.
        /// </summary>
        LeafNodeDictionary<String, Folder> m_objFolderList;
        LeafNodeDictionary<String, AttachmentEntry> m_objAttachmentsList;
        /// <summary>
        /// Keyed by folder key; each ObjectList holds that folder's type and item lists. scan
        /// enumerates it to compute the counts it reports.
        /// </summary>
        LeafNodeDictionary<string, ObjectList> m_objFolderWiseList = null;

        public ScanParams m_objScanParams;
        ThreadParams[] m_objThreadParams;
        scanObject m_objScanObject = null;

        /// <summary>
        /// The two bytes that follow the PK signature, in file order. Stays null if the file cannot
        /// be opened or does not start with the signature.
        /// </summary>
        byte[] m_BytArrExtractVer;

        /// <summary>
        /// 1024 * 1024 * 100 = 104,857,600 bytes. Files of this size or smaller are always scanned
        /// with one thread, whatever thread count was requested.
        /// </summary>
        public const int INT_MIN_SIZE_FOR_THREADING = 1024 * 1024 * 100;

        private bool bFirstTime = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Only records the path and allocates the collections; no file is opened until scan runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ZipFile(String p_strFileName)
        {
            FileName = p_strFileName;
            m_objAttachmentEntries = new ListDictionary();
            m_objEmailAttachmentEntries = new ListDictionary();
            m_objFolderList = new LeafNodeDictionary<String, Folder>();
            m_objAttachmentsList = new LeafNodeDictionary<String, AttachmentEntry>();
            m_objFolderWiseList = new LeafNodeDictionary<String, ObjectList>();
        }

        #endregion

        /// <summary>
        /// Returns false for an empty file, for any exception in the main path (which is logged),
        /// and when m_bStopProcess is set; otherwise returns true. A missing file makes
        /// FileInfo.Length throw, which lands in the logged false path. It blocks until the worker
        /// and dequeue phases have both completed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool scan(ScanParams p_objScanParams)
        {
            string strMethodName = "scan";

            SysReader2CommanMethods objSysReader2CommanMethods = null;

            try
            {
                // The same object the caller passed in is stored, so the thread-count adjustments
                // below are visible to the caller too.
                this.m_objScanParams = p_objScanParams;

                FileInfo objFileInfo = new FileInfo(FileName);
                long lFileSize = objFileInfo.Length;

                objSysReader2CommanMethods = new SysReader2CommanMethods();

                // A zero-length file returns before any thread, event or header read is set up.
                if (lFileSize <= 0)
                {
                    return false;
                }

                // A zero or negative requested count is raised to 1, which also keeps the division
                // below from dividing by zero.
                if (p_objScanParams.m_iNumOfThreadsInPool <= 0)
                {
                    p_objScanParams.m_iNumOfThreadsInPool = 1;
                }

                if (lFileSize <= INT_MIN_SIZE_FOR_THREADING)
                {
                    p_objScanParams.m_iNumOfThreadsInPool = 1;
                }

                /**
                 * GET the SCAN OBJECT
                 **/
                objSysReader2CommanMethods.GetScanObject(p_objScanParams.m_ObjScanObjectList, ref m_objScanObject); ;

                // Created fresh for each scan, before the dequeue thread starts. Because it is a
                // manual-reset event, a Set that happens before the WaitOne further down is not
                // lost.
                this.m_objDqueueEvent = new ManualResetEvent(false);
                // Runs synchronously, so m_BytArrExtractVer is settled before any worker thread is
                // started.
                readFirstPKHeader();

                //start the thread proc for dequeue thread.
                Thread objDqueueThread = new Thread(DeQueueFileEntry);
                // A Thread created this way is a foreground thread, so the process stays alive
                // until DeQueueFileEntry returns. It starts before any producer is queued.
                objDqueueThread.Start();

                // Integer division drops the remainder. For example, 250,000,000 bytes over 3
                // threads gives 83,333,333 per range: [0, 83,333,333), [83,333,333, 166,666,666)
                // and [166,666,666, 249,999,999). Each worker also receives the full length in
                // m_lTotalFileSize.
                long lChunkSizePerThread = lFileSize / p_objScanParams.m_iNumOfThreadsInPool;

                long lStartChunk = 0;

                m_objThreadParams = new ThreadParams[p_objScanParams.m_iNumOfThreadsInPool];

                // Each range gets its own ThreadParams, holding its index, bounds and an
                // unsignalled done event, before it is handed to the pool.
                for (int iPoolInIndex = 0; iPoolInIndex < p_objScanParams.m_iNumOfThreadsInPool; iPoolInIndex++)
                {
                    m_objThreadParams[iPoolInIndex] = new ThreadParams();
                    m_objThreadParams[iPoolInIndex].m_iThreadContext = iPoolInIndex;
                    m_objThreadParams[iPoolInIndex].m_lTotalFileSize = lFileSize;

                    m_objThreadParams[iPoolInIndex].m_lStartChunk = lStartChunk;
                    m_objThreadParams[iPoolInIndex].m_lEndChunk = lStartChunk + lChunkSizePerThread;
                    m_objThreadParams[iPoolInIndex].m_doneEvent = new ManualResetEvent(false);

                    // Each range starts where the previous one ended, so ranges are contiguous and
                    // do not overlap.
                    lStartChunk += lChunkSizePerThread;

                    ThreadPool.QueueUserWorkItem(ThreadProcSearchMails, m_objThreadParams[iPoolInIndex]);
                }

                // Waits on the done events in index order. The order does not matter because
                // manual-reset events stay signalled. scan blocks here until every queued worker
                // has set its event.
                foreach (ThreadParams objParams in m_objThreadParams)
                {
                    objParams.m_doneEvent.WaitOne();
                }

                m_objLogFile.LogInformation("Scan:enqueue entries completed.\n");
                // Clearing the flag before calling Set is required: a thread woken by
                // m_objDqueueWaitEvent must already see that no more entries are coming. The
                // following WaitOne then blocks until m_objDqueueEvent is signalled.
                this.m_breadQueue = false;

                m_objDqueueWaitEvent.Set();
            
                //waiting for dequeue to complete.
                m_objDqueueEvent.WaitOne();

                m_objLogFile.LogInformation("Scan:Dequeue entries completed.\n");

                // This block has its own catch, so a failure while counting or reporting folders
                // never changes scan's return value; the remaining folders are simply not
                // reported.
                try
                {
                    //Logic to find node wise final count.
                    if (m_objFolderWiseList != null && m_objFolderWiseList.Count > 0)
                    {
                        ObjectList p_objEntries = null;
                        ClsFolderCompletion objFolderCompletion = null;
                        FolderID objFolderID = null;
                        int iFoldersCnt = 0;

                        // Reset is called before the first MoveNext so the enumeration starts from
                        // the first entry.
                        PrinoVexDictEnum<string, ObjectList> enumDictFolderEntries = m_objFolderWiseList.GetEnumerator();

                        enumDictFolderEntries.Reset();
                        while (enumDictFolderEntries.MoveNext())
                        {
                            // Reset for each folder so a folder whose count throws, or whose type
                            // matches no case, reports 0 rather than the previous folder's count.
                            iFoldersCnt = 0;

                            KeyValuePair<string, ObjectList> keyPairListParentFolder = (KeyValuePair<string, ObjectList>)enumDictFolderEntries.Current;

                            p_objEntries = keyPairListParentFolder.Value;

                            objFolderCompletion = new ClsFolderCompletion();

                            // A null ObjectList is skipped, and no completion event is raised for
                            // that key.
                            if(p_objEntries != null)
                            {
                                // Identifies the folder by the mailbox's reader ID, mailbox ID,
                                // the dictionary key and the folder type. If m_objMailbox is null
                                // this throws into the outer catch, and no further folders are
                                // reported.
                                objFolderID = new FolderID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, keyPairListParentFolder.Key, p_objEntries.folderType);

                                objFolderCompletion.m_objFolderID = objFolderID;

                                try
                                {
                                    // Email folders count entries in their mail list. Contact,
                                    // calendar, note and task folders sum the IDs held across
                                    // their entries. Any other folder type keeps the count at 0.
                                    switch (p_objEntries.folderType)
                                    {
                                        case FolderType.FOLDER_TYPE_EMAIL:
                                            {
                                                if (p_objEntries.m_objMailList != null)
                                                {
                                                    iFoldersCnt = p_objEntries.m_objMailList.Count;
                                                }
                                            } break;

                                        case FolderType.FOLDER_TYPE_CONTACT:
                                            {
                                                // A null list is not an error here: GetElementCount
                                                // catches the failure from the null dictionary and
                                                // returns 0.
                                                iFoldersCnt = GetElementCount(p_objEntries.m_objListContact);
                                            } break;

                                        case FolderType.FOLDER_TYPE_CALENDAR:
                                            {
                                                iFoldersCnt = GetElementCount(p_objEntries.m_objListCalendar);
                                            } break;

                                        case FolderType.FOLDER_TYPE_NOTE:
                                            {
                                                iFoldersCnt = GetElementCount(p_objEntries.m_objListNote);
                                            } break;

                                        case FolderType.FOLDER_TYPE_TASK:
                                            {
                                                iFoldersCnt = GetElementCount(p_objEntries.m_objListTask);
                                            } break;


                                    }
                                }
                                catch (Exception ex)
                                {
                                }

                                // The count is never negative, because it is either a collection
                                // Count or a sum of them, so the cast to uint keeps its value.
                                objFolderCompletion.m_uiFolderItemsCnt = (uint)iFoldersCnt;

                                // Raised synchronously on the scan thread, once per non-null
                                // folder, after all items have been dequeued.
                                if (this.m_evtFolderItemsCompletion != null)
                                {
                                    this.m_evtFolderItemsCompletion(objFolderCompletion);
                                }
                            }                             
                        }

                        p_objEntries = null;
                        objFolderCompletion = null;
                        objFolderID = null;
                    }
                }
                catch(Exception ex)
                {
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, Ex);
                return false;
            }
            finally
            {
                strMethodName = null;
            }
            // A stop request reports failure even when the scan itself ran to the end, and an
            // exception above returns false.
            if (m_bStopProcess)
                {
                    return false;
                }
                return true;
        }

        /// <summary>
        /// Adds up the ID-list sizes of every entry in the dictionary. Entries with a null or empty
        /// list add nothing. For example, entries holding 3 IDs, a null entry and 2 IDs give 5. If
        /// enumeration throws, including on a null dictionary, the total gathered so far is
        /// returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetElementCount(LeafNodeDictionary<String, ZipFileObjectEntry> leafNodeDictionary)
        {
            int iCount = 0;
            ZipFileObjectEntry zipFileObjectEntry = null;

            try
            {
                PrinoVexDictEnum<string, ZipFileObjectEntry> dictEnumDictFolder = leafNodeDictionary.GetEnumerator();

                dictEnumDictFolder.Reset();
                while (dictEnumDictFolder.MoveNext())
                {
                    zipFileObjectEntry = ((KeyValuePair<string, ZipFileObjectEntry>)dictEnumDictFolder.Current).Value;
                    if (zipFileObjectEntry != null)
                    {
                        if (zipFileObjectEntry.m_objIdList != null && zipFileObjectEntry.m_objIdList.Count > 0)
                        {
                            iCount += (int)zipFileObjectEntry.m_objIdList.Count;
                        }
                    }
                }
            }
            catch(Exception ex)
            {
            }

            return (int)iCount;
        }

        /// <summary>
        /// Native import with ANSI marshalling; ExactSpelling makes the runtime look up exactly
        /// this name, without trying A or W suffixes. destLen is passed by ref, so the native side
        /// can write a length back to the caller.
        /// </summary>
        [DllImport("SysToolsZipLib.dll", CharSet = CharSet.Ansi, ExactSpelling = true)]
        public static extern int uncompress(byte[] dest, ref int destLen, byte[] source, int sourceLen);

        /// <summary>
        /// Reads the first 8 bytes and, if they begin with a local file header signature, keeps the
        /// next two bytes in m_BytArrExtractVer. Failures are logged rather than thrown, so scan
        /// continues even when the header cannot be read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readFirstPKHeader()
        {
            string strMethodName = "readFirstPKHeader";

            CFile objScanFile = null;
            byte[] bytHeader = null;
            int offSet = 0;

            //read the local file header signature (50 4B 03 04) and the extract version after it.

            try
            {
                // Opening the file can fail. The early return below still passes through the
                // finally block, so the CFile is disposed either way.
                objScanFile = new CFile(FileName);
                //open file for memory map.
                if (!objScanFile.OpenFile())
                    return;

                // Eight bytes are read, but only the first six are examined.
                objScanFile.ReadData(out bytHeader, 0, (int)8);

                // 80, 75, 3, 4 are the decimal forms of the signature bytes. If they do not match,
                // the stored version is left unchanged, which is null unless an earlier call set
                // it.
                if ((bytHeader[offSet]) == 80 &&
                       (bytHeader[offSet + 1]) == 75 &&
                       (bytHeader[offSet + 2]) == 3 &&
                       (bytHeader[offSet + 3]) == 4)
                {
                    // A new two-byte array is created on each match, and the bytes are copied in
                    // file order without converting them to a number.
                    m_BytArrExtractVer = new byte[2];
                    m_BytArrExtractVer[0] = bytHeader[offSet + 4];
                    m_BytArrExtractVer[1] = bytHeader[offSet + 5];
                }
            }
            catch (Exception Ex)
            {
                m_objLogFile.LogError(CLASS_NAME, strMethodName, Ex);
            }
            finally
            {
                // Disposing here releases the file on every path: success, signature mismatch,
                // open failure and exception.
                if (objScanFile != null)
                {
                    objScanFile.Dispose();
                }
                objScanFile = null;
            }
        }
    }
}
