/*
 * Presents one reader over Outlook for Mac OLK stores, found either directly at a source folder or
 * file or inside a disk image that is first extracted by a storage reader. Scan records each store
 * in a static dictionary keyed by this reader's GUID and runs one inner reader per store. Before
 * the inner scans, it counts the item files in the tree to fix a total. The inner readers' events
 * come back through handlers that forward them, map the running item count onto 10 to 100 percent,
 * and store each store's mailbox id. The Get methods then use that mailbox id to send a request to
 * the inner reader that owns the store, so they can only find items after Scan has run and the
 * mailbox events have arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using MailExaminerCommon = TORTEZA.MailExaminerCommon;
using SysMessaging = TORTEZA.SysMessagingItems;
using log4net;
using OLKFileReader;
using System.IO;
using System.Reflection;
using TORTEZA.FileSystemItems;
using TORTEZA.Storage;
using TORTEZA.StorageReaderManager;


namespace Reader_DMG_OLK
{
    partial class DMG_OLK_Reader : DMG_OLK_Manager, IReader2, IReader
    {
        #region Private Variables
        /// <summary>
        /// One static logger, shared by every instance of this reader, under a fixed logger name.
        /// </summary>
        internal static log4net.ILog m_objLogger = log4net.LogManager.GetLogger("DMG_OLK Reader");
        /// <summary>
        /// Set to true by StopProcess and set back to false by Reset.
        /// </summary>
        internal bool m_blStopScanning = false;
        /// <summary>
        /// Total number of items expected across all stores. It is the denominator of every
        /// progress calculation. Scan sets it to zero, and the counting methods then add to it with
        /// +=.
        /// </summary>
        private short m_AllmsgCount = 0;
        /// <summary>
        /// Number of items reported by the inner readers during the current scan. It is the
        /// numerator of the progress calculation, and Scan resets it to zero.
        /// </summary>
        private short m_MsgCnt = 0;
        /// <summary>
        /// Most recent percentage computed by an item handler, or the fixed 10 that Scan sets
        /// before the inner scans start.
        /// </summary>
        internal short iPercent = 0;
        /// <summary>
        /// Last percentage passed to updateReaderPercent. The item handlers report a new value only
        /// when it is higher than this, so their progress never moves backward.
        /// </summary>
        internal short m_PreviousPercent = 0;
        /// <summary>
        /// Cleared by Reset together with the stop flag.
        /// </summary>
        protected bool m_blRest = false;
        /// <summary>
        /// String form of m_ReaderGuid. CreateNormalParams passes it as the ReaderID of the storage
        /// reader parameters.
        /// </summary>
        public string m_Readerguid = null;
        /// <summary>
        /// Static, so every instance shares it. It holds the inner reader that Scan created most
        /// recently, and both StopProcess and Reset act only on that one.
        /// </summary>
        internal static IReader2 m_IReaderObj = null;
        #endregion Private Variables
        /// <summary>
        /// String form of the reader GUID, set once in the constructor.
        /// </summary>
        private string m_strReaderID = null;
        /// <summary>
        /// Set from the destination path in the constructor. AddListOFOLKFolderPath looks here for
        /// the subfolder named after this reader's GUID.
        /// </summary>
        private string m_strTempFolderPath = null;

        //The OLK source path
        internal string m_strOLKFilePath = null;
        /// <summary>
        /// Static registry of stores, shared by all instances. Each key is the GUID string of the
        /// wrapper that added the entry. Each value is an array of per-store records holding the
        /// folder path, the inner reader, a scanning-done flag and the mailbox id. The Get methods
        /// search every entry, whichever instance added it.
        /// </summary>
        internal static Dictionary<string, OLkFileProperties[]> m_ListOfOLKFilePath = new Dictionary<string, OLkFileProperties[]>();

        #region IReader2 Methods

        /// <summary>
        /// This method gets the Appointment Item.
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objCalendarID"></param>
        /// <returns>Returns the Appointment Item.</returns>
        public SysMessaging.AppointmentItem GetCalendar(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.AppointmentID p_objCalendarID)
        {
            // Stays null when nothing matches or an exception is logged, and that null is what the
            // caller receives.
            SysMessaging.AppointmentItem l_AppointMent = null;
            try
            {
                // With no stores registered, which is the case before Scan, the method returns
                // null without calling any inner reader.
                if (m_ListOfOLKFilePath.Count > 0)
                {
                    // Walks every wrapper's array, because the calendar id carries only a mailbox
                    // id and not the key of the dictionary entry.
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        OLkFileProperties[] objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // A store's m_MailBoxId is filled in by p_IReaderObj_eGetMailbox when
                            // its inner reader reports a mailbox. Until that happens, the store
                            // can't be matched here.
                            if (objFileProp[indexFileProp].m_MailBoxId == p_objCalendarID.m_objFolderID.m_objMailboxId.m_strMailboxID)
                            {
                                // The cast assumes every stored inner reader implements IReader2,
                                // as the factory instances created in Scan do.
                                IReader2 m_objReader = (IReader2)objFileProp[indexFileProp].m_IReaderObject;
                                // The loops keep going after a match. If several stores share the
                                // mailbox id, the result from the last matching store is the one
                                // returned.
                                l_AppointMent = m_objReader.GetCalendar(p_objGetParams, p_objCalendarID);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions from the lookup or from the inner reader are logged rather than
                // rethrown, so the caller gets null instead.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }

            // Returns the appointment from the matching inner reader, or null.
            return l_AppointMent;
        }
        public uint GetCalendarList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.AppointmentID[] p_objCalendarIDs)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// This method gets the Contact Item.
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objContactID"></param>
        /// <returns>Returns the Contact Item.</returns>
        public SysMessaging.ContactItem GetContact(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.ContactID p_objContactID)
        {
            // Null unless a store with the contact's mailbox id is found and its inner reader
            // returns a contact.
            SysMessaging.ContactItem l_Contact = null;
            try
            {
                if (m_ListOfOLKFilePath.Count > 0)
                {
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        OLkFileProperties[] objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // The contact's mailbox id is read through its folder id, by the same
                            // route the calendar, mail, note and task ids use.
                            if (objFileProp[indexFileProp].m_MailBoxId == p_objContactID.m_objFolderID.m_objMailboxId.m_strMailboxID)
                            {
                                IReader2 m_objReader = (IReader2)objFileProp[indexFileProp].m_IReaderObject;
                                // If more than one store matches, a later match overwrites the
                                // contact from an earlier one.
                                l_Contact = m_objReader.GetContact(p_objGetParams, p_objContactID);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures are logged and the method still returns whatever l_Contact holds.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            // Returns the contact found, or null.
            return l_Contact;
        }
        public uint GetContactList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.ContactID[] p_objContactIDs)
        {
            throw new System.NotImplementedException();
        }
        public uint GetDistributionItemsList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.DistributionListID[] p_objMailId)
        {
            throw new System.NotImplementedException();
        }
        public SysMessaging.DistListItem GetDistributionList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.DistributionListID p_objDistributionListID)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// This method passes the request on to the reader of the mailbox the folder belongs to.
        /// </summary>
        /// <param name="p_objGetParams"> indicates to get few or all properties, indicates
        ///  if the method is called recursively.</param>
        /// <returns>Returns 1.</returns>
        public uint GetFolderItems(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.FolderID p_objFolderIds)
        {
            // The items are not returned from here. The inner reader raises them as events, and
            // the handlers wired in RegisterCommonCntrlEvents pass those events on.
            try
            {
                OLkFileProperties[] objFileProp = null;
                IReader2 m_objReader = null;
                // With no stores registered, the method does nothing and still returns 1.
                if (m_ListOfOLKFilePath.Count > 0)
                {
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // A FolderID carries the mailbox id directly, so there is one level
                            // less nesting than in the item lookups.
                            if (objFileProp[indexFileProp].m_MailBoxId == p_objFolderIds.m_objMailboxId.m_strMailboxID)
                            {
                                m_objReader = (IReader2)objFileProp[indexFileProp].m_IReaderObject;
                                // Every store whose mailbox id matches is asked for the folder's
                                // items, not only the first one.
                                m_objReader.GetFolderItems(p_objGetParams, p_objFolderIds);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are logged, and the fixed return value below hides them from the caller.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            // Returns 1 in every case, whether or not a store matched or an error occurred.
            return 1;
        }
        public SysMessaging.JournalItem GetJournal(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.JournalID p_objJournalID)
        {
            throw new System.NotImplementedException();
        }
        public uint GetJournalList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.JournalID[] p_objJournalIDs)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// This method gets the email Item.
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMailId"></param>
        /// <returns>Returns the email Item.</returns>
        public SysMessaging.Mail GetMail(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.MailID p_objMailId)
        {
            // Null unless a matching store's inner reader returns a mail.
            SysMessaging.Mail l_objMail = null;
            try
            {
                // Returns null before Scan has registered any store.
                if (m_ListOfOLKFilePath.Count > 0)
                {
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        OLkFileProperties[] objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // The comparison is ordinal string equality on the mailbox id string.
                            if (objFileProp[indexFileProp].m_MailBoxId == p_objMailId.m_objFolderID.m_objMailboxId.m_strMailboxID)
                            {
                                IReader2 m_objReader = (IReader2)objFileProp[indexFileProp].m_IReaderObject;
                                // Asks the inner reader that owns the mailbox for the mail. A
                                // later match overwrites an earlier one.
                                l_objMail = m_objReader.GetMail(p_objGetParams, p_objMailId);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged, and l_objMail may still be null at this point.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }

            // Returns the mail, or null when nothing matched.
            return l_objMail;
        }
        public uint GetMailList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.MailID[] p_objMailId)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// This method gets the Note Item.
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objNoteId"></param>
        /// <returns>Returns the Note Item.</returns>
        public SysMessaging.NoteItem GetNote(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.NoteID p_objNoteID)
        {
            // Null unless a store with the note's mailbox id supplies the note.
            SysMessaging.NoteItem l_NoteItem = null;
            try
            {
                if (m_ListOfOLKFilePath.Count > 0)
                {
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        OLkFileProperties[] objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // Matching depends on p_IReaderObj_eGetMailbox having recorded the
                            // mailbox id for the store during Scan.
                            if (objFileProp[indexFileProp].m_MailBoxId == p_objNoteID.m_objFolderID.m_objMailboxId.m_strMailboxID)
                            {
                                IReader2 m_objReader = (IReader2)objFileProp[indexFileProp].m_IReaderObject;
                                // When several stores share the mailbox id, the last one's answer
                                // wins.
                                l_NoteItem = m_objReader.GetNote(p_objGetParams, p_objNoteID);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions are logged and not passed on.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }

            // Returns the note, or null.
            return l_NoteItem;
        }
        public uint GetNoteList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.NoteID[] p_objNotesIDs)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// This method gets the Task Item.
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objTaskID"></param>
        /// <returns>Returns the Task Item.</returns>
        public SysMessaging.TaskItem GetTask(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.TaskID p_objTaskID)
        {
            // Null unless a matching store's inner reader returns the task.
            SysMessaging.TaskItem l_TaskItem = null;
            try
            {
                if (m_ListOfOLKFilePath.Count > 0)
                {
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        OLkFileProperties[] objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // The task's mailbox id is compared with each store's recorded mailbox
                            // id.
                            if (objFileProp[indexFileProp].m_MailBoxId == p_objTaskID.m_objFolderID.m_objMailboxId.m_strMailboxID)
                            {
                                IReader2 m_objReader = (IReader2)objFileProp[indexFileProp].m_IReaderObject;
                                // Each matching store is queried in turn, and the last result is
                                // the one kept.
                                l_TaskItem = m_objReader.GetTask(p_objGetParams, p_objTaskID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the method falls through to return the current value.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            // Returns the task, or null.
            return l_TaskItem;
        }
        public uint GetTaskList(MailExaminerCommon.GetParams p_objGetParams, SysMessaging.TaskID[] p_objTaskIDs)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// This event is fired once the Calendar item is found.
        /// </summary>   
        public event CalendarFound eventCalendarFound;
        /// <summary>
        /// This event is fired once the Contact item is found.
        /// </summary>
        public event ContactFound eventContactFound;
        /// <summary>
        /// This event is fired once the Contact List item is found.
        /// </summary>   
        public event DistributionListFound eventDistListFound;
        /// <summary>
        /// This event is fired once the Journal item is found.
        /// </summary>   
        public event JournalFound eventJournalFound;
        /// <summary>
        /// This event is fired once the Note item is found.
        /// </summary>
        public event NoteFound eventNoteFound;
        /// <summary>
        /// This event is fired once the Task item is found.
        /// </summary>   
        public event TaskFound eventTaskFound;
        #endregion IReader2 Methods

        #region IReader Methods

        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            throw new System.NotImplementedException();
        }
        public uint GetAllFolders(SysMessaging.MailboxID p_objMailBoxId)
        {
            throw new System.NotImplementedException();
        }
        public uint GetAllMailBoxes()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Routes the request in the same way as the item lookups, except that the mailbox id sits
        /// one level deeper: attachment, then item, then folder, then mailbox.
        /// </summary>
        public SysMessaging.Attachment GetAttachment(SysMessaging.AttachmentID p_objAttachmentID)
        {
            // Declared outside the try so the loop can reuse them. Nothing outside the loop reads
            // them.
            OLkFileProperties[] objFileProp = null;
            SysMessaging.Attachment l_AttachMent = null;
            IReader2 m_objReader = null;
            try
            {
                // With an empty registry, the method returns null without asking any inner reader.
                if (m_ListOfOLKFilePath.Count > 0)
                {
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // Works only after the owning store's mailbox id has been recorded by
                            // the mailbox handler.
                            if (objFileProp[indexFileProp].m_MailBoxId == p_objAttachmentID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID)
                            {
                                m_objReader = (IReader2)objFileProp[indexFileProp].m_IReaderObject;
                                // The inner reader is called through IReader2, and a later match
                                // replaces an earlier attachment.
                                l_AttachMent = m_objReader.GetAttachment(p_objAttachmentID);
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure is logged, and null or the last attachment found is returned.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            // Returns the attachment, or null.
            return l_AttachMent;
        }
        public uint GetAttachmentsFromAttachmentIds(SysMessaging.AttachmentID[] p_objAttachmentIds)
        {
            throw new System.NotImplementedException();
        }
        public uint GetFolderItems(SysMessaging.FolderID p_objFolderIds)
        {
            throw new System.NotImplementedException();
        }
        public SysMessaging.Mail GetMail(SysMessaging.MailID p_objMailId)
        {
            throw new System.NotImplementedException();
        }
        public uint GetMailList(SysMessaging.MailID[] p_objMailId)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Returns the GUID made in the constructor. Scan uses the same value as this wrapper's
        /// dictionary key and as the parent id passed to every inner reader.
        /// </summary>
        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }
        public string GetReaderSubType()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Clears both flags and resets the inner reader held in the shared static field. That is
        /// only the inner reader created most recently, by any instance.
        /// </summary>
        public void Reset()
        {
            // Cleared alongside the stop flag.
            m_blRest = false;
            m_blStopScanning = false;
            // Before the first Scan there is no inner reader yet, so only the flags are cleared.
            if (m_IReaderObj != null)
            {
                m_IReaderObj.Reset();
            }
        }
        /// <summary>
        /// A source that is a directory, or whose extension contains "olk", is read directly by a
        /// single inner reader. Any other source is treated as a disk image. The image is first
        /// extracted by the storage reader into the destination folder, and then one inner reader
        /// is started for each extracted Data folder. Returns false when an inner scan or the
        /// extraction reports failure, or when an exception is logged.
        /// </summary>
        public bool Scan(MailExaminerCommon.ScanParams p_objScanParams)
        {
            // Reused for the single-store entry and while walking the registry in the image
            // branch.
            OLkFileProperties[] objFileProp = null;
            string strReaderinterface = null;
            // The counters are reset because the counting methods add to m_AllmsgCount and the
            // item handlers increment m_MsgCnt. Without the reset, a second Scan would carry over
            // the old totals.
            m_AllmsgCount = 0;
            m_MsgCnt = 0;
            // A single factory creates every inner reader during this scan.
            OLKFileReaderFactory l_ReaderFactory = new OLKFileReaderFactory();
            // One parameter object is shared by every step. In the image branch its
            // m_strSourcePath is overwritten for each store before that store's inner reader is
            // created.
            MailExaminerCommon.CreateParam p_objCreateInstanceParams = new MailExaminerCommon.CreateParam();
            try
            {
                // The source can be a folder, a file whose extension contains "olk", or a disk
                // image.
                p_objCreateInstanceParams.m_strSourcePath = m_strSrcFilePath;
                p_objCreateInstanceParams.m_strDestinationPath = m_strDestFolderPath;
                // Each inner reader is told which wrapper it belongs to.
                p_objCreateInstanceParams.m_ParentWrapperReaderID = m_ReaderGuid;

                // Interface identifier string passed to the factory's CreateInstance. The image
                // branch passes the same value.
                strReaderinterface = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
                //check for file or folder.
                FileAttributes attr = File.GetAttributes(p_objCreateInstanceParams.m_strSourcePath);
                //detect whether its a directory or file
                if ((attr & FileAttributes.Directory) == FileAttributes.Directory || Path.GetExtension(p_objCreateInstanceParams.m_strSourcePath).Contains("olk"))
                {
                    // Direct branch: a folder, or a file whose extension contains "olk" such as
                    // ".olk15Message", goes to one inner reader without any extraction.
                    m_IReaderObj = ((IReaderFactory2)l_ReaderFactory).CreateInstance(p_objCreateInstanceParams, strReaderinterface);
                    // Events are wired before Scan so that the first items and the mailbox event
                    // already reach this wrapper's handlers.
                    RegisterCommonCntrlEvents(m_IReaderObj);

                    //value will set into key with guid and FolderPath
                    if (!m_ListOfOLKFilePath.ContainsKey(m_ReaderGuid.ToString()))
                    {
                        // One record for the single store. It is marked as scanned because it is
                        // scanned here and not in the image loop. If this GUID's key already
                        // exists from an earlier Scan, the old record is kept and no new one is
                        // added.
                        objFileProp = new OLkFileProperties[1];
                        objFileProp[0] = new OLkFileProperties();
                        objFileProp[0].m_IReaderObject = m_IReaderObj;
                        objFileProp[0].isScaningDone = true;
                        objFileProp[0].strFolderPath = m_strSrcFilePath;
                        // The mailbox handler matches this path against strFolderPath, so this
                        // store receives the mailbox id that the inner reader reports.
                        m_strOLKFilePath = m_strSrcFilePath;
                        m_ListOfOLKFilePath.Add(m_ReaderGuid.ToString(), objFileProp);
                    }

                    //calulate the total message count here
                    if (p_objScanParams.m_objScanType == default(MailExaminerCommon.ScanType))
                    {
                        // The default scan type counts item files through the fixed folder
                        // structure. Any other type counts matching files anywhere under the path.
                        CalCulateToTalNoOfOLKFile(p_objCreateInstanceParams.m_strSourcePath);
                    }
                    else
                    {
                        // Counts by file pattern, so stores that lack the usual folder structure
                        // are still counted.
                        CalCulateToTalNoOfOLKFileForAdvanceScan(p_objCreateInstanceParams.m_strSourcePath);
                    }
                    
                    
                    // The first 10 percent is reported before any item arrives. The item handlers
                    // then spread the items over 10 to 100.
                    iPercent = 10;                    
                    updateReaderPercent(iPercent);
                    
                    //IReader manager Scan
                    if (!m_IReaderObj.Scan(p_objScanParams))
                    {
                        // A failed inner scan ends Scan with false. The store's record stays in
                        // the dictionary.
                        return false;
                    }
                }
                else
                {
                    // Image branch: a storage reader is loaded from a DLL and extracts the OLK
                    // data into the destination folder.
                    IStorageReader l_objGenericReader = null;
                    StorageReaderManager l_objSRReader = new StorageReaderManager();
                    StorageReaderParams l_objSrPrarms = new StorageReaderParams();
                    // The storage reader manager creates the reader from this factory class name
                    // and from the DLL that sits in the same folder as the running assembly.
                    l_objSrPrarms.FactoryClassName = "DMGReaderFactory";
                    // The path is built by appending to the directory of the executing assembly.
                    l_objSrPrarms.DllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\DMGReader.dll";

                    // Must have one slot, because CreateNormalParams writes its parameter block
                    // into index 0.
                    object[] objParms = new object[1];
                    // Fills objParms[0] with the source image path and this reader's id.
                    CreateNormalParams(ref p_objCreateInstanceParams, ref objParms);
                    l_objSrPrarms.Parameters = objParms;

                    // Gets the storage reader that StartIStorageReaderScan runs.
                    l_objGenericReader = l_objSRReader.GetStorageReader(l_objSrPrarms);
                    //generic Reader Manager Scan
                    if (!StartIStorageReaderScan(l_objGenericReader))
                    {
                        // Returns false when the storage reader reports a failed extraction.
                        return false;
                    }
                    // Once extraction is done, registers one record for each Data folder found
                    // under this reader's GUID folder. The records start unscanned.
                    AddListOFOLKFolderPath();
                    // Resets the reported percentage to 0, so m_PreviousPercent is 0 and any later
                    // rise is reported.
                    updateReaderPercent(0);
                    // If no store was registered, nothing is counted or scanned, and Scan still
                    // returns true.
                    if (m_ListOfOLKFilePath != null && m_ListOfOLKFilePath.Count > 0)
                    {
                        //calulate the total message count here
                        if (p_objScanParams.m_objScanType == default(MailExaminerCommon.ScanType))
                        {
                            // Counts across the whole destination folder, not just this reader's
                            // GUID subfolder.
                            CalCulateToTalNoOfOLKFile(p_objCreateInstanceParams.m_strDestinationPath);
                        }
                        else
                        {
                            CalCulateToTalNoOfOLKFileForAdvanceScan(p_objCreateInstanceParams.m_strDestinationPath);
                        }

                        // Marks 10 percent as done before the first inner reader starts.
                        iPercent = 10;
                        updateReaderPercent(iPercent);
                        // The walk covers every entry in the shared registry, including other
                        // instances' entries. Records already marked as scanned are skipped.
                        foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                        {
                            objFileProp = item.Value;
                            for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                            {
                                OLkFileProperties lObjFileProperties = objFileProp[indexFileProp];
                                // The shared parameter object is pointed at this store's folder
                                // before the factory creates its reader.
                                p_objCreateInstanceParams.m_strSourcePath = lObjFileProperties.strFolderPath;
                                // Set before the inner scan, so the mailbox event raised during
                                // that scan is stored on this record.
                                m_strOLKFilePath = p_objCreateInstanceParams.m_strSourcePath;
                                // Only stores that no reader has scanned yet get an inner reader.
                                if (lObjFileProperties.isScaningDone == false)
                                {
                                    strReaderinterface = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";
                                    // Every inner reader is given this wrapper's GUID as its
                                    // parent.
                                    p_objCreateInstanceParams.m_ParentWrapperReaderID = m_ReaderGuid;

                                    // The new reader replaces the static m_IReaderObj, so
                                    // StopProcess and Reset now reach only this store's reader.
                                    m_IReaderObj = ((IReaderFactory2)l_ReaderFactory).CreateInstance(p_objCreateInstanceParams, strReaderinterface);
                                    if (m_ListOfOLKFilePath.ContainsKey(item.Key))
                                    {
                                        // This reads back the array of the entry being walked, so
                                        // the index always points at the store being scanned.
                                        m_ListOfOLKFilePath.TryGetValue(item.Key, out objFileProp);
                                        // Records the reader, so later Get requests for this
                                        // store's mailbox are sent to it.
                                        objFileProp[indexFileProp].m_IReaderObject = m_IReaderObj;
                                        // Marked as scanned before the scan runs, so a later Scan
                                        // skips this record even if this scan fails.
                                        objFileProp[indexFileProp].isScaningDone = true;

                                    }
                                    // Wired before Scan so that no item or mailbox event from this
                                    // store is missed.
                                    RegisterCommonCntrlEvents(m_IReaderObj);
                                    if (!m_IReaderObj.Scan(p_objScanParams))
                                    {
                                        // The first failing store stops the walk. Records after it
                                        // stay unscanned and keep no reader.
                                        return false;
                                    }
                                }

                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Any exception, for example from File.GetAttributes on a missing path, is logged
                // and turned into a false result.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
                return false;
            }
            // True when every inner scan, and in the image case the extraction too, reported
            // success.
            return true;
        }
        /// <summary>
        /// Builds this reader's records from the extracted tree. Of the direct subfolders of the
        /// temp folder, only the one named after this reader's GUID is used. Every folder at any
        /// depth below it whose name starts with "Data" becomes one record holding its full path.
        /// </summary>
        private void AddListOFOLKFolderPath()
        {
            try
            {
                OLkFileProperties[] objFileProp = null;
                // Throws if the temp folder doesn't exist. The catch below logs that, and no
                // record is added.
                string[] rootPath = Directory.GetDirectories(m_strTempFolderPath);
                for (int indexRoot = 0; indexRoot < rootPath.Length; indexRoot++)
                {
                    // Compares the folder's last path segment with the GUID string in its default
                    // hyphenated form.
                    if(Path.GetFileName(rootPath[indexRoot]) == m_ReaderGuid.ToString())
                    {
                        DirectoryInfo objDirInfo = new DirectoryInfo(rootPath[indexRoot]);                        
                        // The search reaches every depth, so a Data folder nested inside another
                        // Data folder also gets its own record.
                        DirectoryInfo[] objOLKMessageDirectory = objDirInfo.GetDirectories("Data*", SearchOption.AllDirectories);
                        // If no Data folder is found, an empty array is still added. Scan then
                        // finds nothing to scan for this key.
                        objFileProp = new OLkFileProperties[objOLKMessageDirectory.Length];
                        for (int indexChild = 0; indexChild < objOLKMessageDirectory.Length; indexChild++)
                        {
                            objFileProp[indexChild] = new OLkFileProperties();
                            objFileProp[indexChild].strFolderPath = objOLKMessageDirectory[indexChild].FullName;
                        }
                        // Dictionary.Add throws ArgumentException if this GUID's key is already
                        // present. The catch logs it, and the existing records stay.
                        m_ListOfOLKFilePath.Add(m_ReaderGuid.ToString(), objFileProp);
                    }                    
                }
            }
            catch(Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Runs the extraction with a filter that selects only OLK content and writes into the
        /// destination folder. It returns false only when the storage reader's Scan reports
        /// failure.
        /// </summary>
        private bool StartIStorageReaderScan(IStorageReader p_objGenericReader)
        {
            FSReaderScanParams l_objFSReaderScanParams = null;
            SCAN_FILTER l_objScanfilter = new SCAN_FILTER();
            IStorageReader l_Reader = null;
            bool returnFlag = true;
            try
            {
                l_objFSReaderScanParams = new FSReaderScanParams();
                // Restricts the storage reader to OLK data.
                l_objScanfilter.OLK = true;
                l_objFSReaderScanParams.ScanFilter = l_objScanfilter;
                // The extracted files go to the destination folder, which is where
                // AddListOFOLKFolderPath later looks.
                l_objFSReaderScanParams.TmpStoragePath = m_strDestFolderPath;

                if (p_objGenericReader != null)
                {
                    l_Reader = (IStorageReader)p_objGenericReader;
                    // The storage reader's own result decides the return value.
                    if (!l_Reader.Scan(l_objFSReaderScanParams))
                    {
                        returnFlag = false;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return returnFlag;
        }
        /// <summary>
        /// Packs the source path and this reader's id string into a StorageParams block and stores
        /// it in objParams[0], which the storage reader manager uses when creating the reader.
        /// </summary>
        private void CreateNormalParams(ref MailExaminerCommon.CreateParam p_objCreateInstanceParams, ref object[] objParams)
        {
            try
            {
                //DRFQ
                StorageParams l_objStorageParams = new StorageParams();
                l_objStorageParams.FileSystemReaderParams = new TORTEZA.FileSystemItems.FileSystemReaderParams();
                // The disk image path is given as the drive file path.
                l_objStorageParams.FileSystemReaderParams.DriveFilePath = p_objCreateInstanceParams.m_strSourcePath;
                l_objStorageParams.FileSystemReaderParams.ReaderID = m_Readerguid;
                // The caller must supply an array with at least one element.
                objParams[0] = l_objStorageParams;
            }
            catch(Exception ex)
            {
                // On failure, only the stack trace is logged, and objParams[0] is left as it was.
                m_objLogger.Error(ex.StackTrace.ToString());
            }            
        }
        
        /// <summary>
        /// This method is used to calculate the Total no of *.olkReader
        /// </summary>
        /// <param name="p_OLKFilePath"></param>
        private void CalCulateToTalNoOfOLKFile(string p_OLKFilePath)
        {
            try
            {                
                DirectoryInfo info = new DirectoryInfo(p_OLKFilePath);                

                // These prefix patterns match names that start with the given text at any depth.
                // "Note*" matches a folder named "Notes" as well.
                DirectoryInfo[] l_f_olkmsgdir = info.GetDirectories("Messages*", SearchOption.AllDirectories);
                DirectoryInfo[] l_f_Eventdir = info.GetDirectories("Events*", SearchOption.AllDirectories);
                DirectoryInfo[] l_f_Notedir = info.GetDirectories("Note*", SearchOption.AllDirectories);
                DirectoryInfo[] l_f_Taskdir = info.GetDirectories("Task*", SearchOption.AllDirectories);
                DirectoryInfo[] l_f_Contactdir = info.GetDirectories("Contact*", SearchOption.AllDirectories);

                // If no Folders directory or folder file exists, ISOLKReader11 throws. The catch
                // then logs it and adds nothing for this path.
                if (ISOLKReader11(p_OLKFilePath))
                {
                    // The 2014 counters expect the item files four folder levels below the type
                    // folder.
                    m_AllmsgCount += getAllMessageCount(l_f_olkmsgdir);
                    m_AllmsgCount += getAllEventsCount(l_f_Eventdir);
                    m_AllmsgCount += getAllNotesCount(l_f_Notedir);
                    m_AllmsgCount += getAllTasksCount(l_f_Taskdir);
                    m_AllmsgCount += getAllContactsCount(l_f_Contactdir);
                }
                else
                {
                    // The other counters expect the item files one folder level below the type
                    // folder.
                    m_AllmsgCount += getAllMessageCount_16(l_f_olkmsgdir);
                    m_AllmsgCount += getAllEventsCount_16(l_f_Eventdir);
                    m_AllmsgCount += getAllNotesCount_16(l_f_Notedir);
                    m_AllmsgCount += getAllTasksCount_16(l_f_Taskdir);
                    m_AllmsgCount += getAllContactsCount_16(l_f_Contactdir);
                }
            }
            catch (Exception ex)
            {
                // A failure partway through keeps the counts already added.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Counts files matching the pattern at any depth under the path. Distinct removes repeated
        /// paths, and the total is cast to short. Any exception gives 0.
        /// </summary>
        private short getOlkFileCount(string p_OLKFilePath, string p_extPattern)
        {
            string[] files = null;
            short fileCount = 0;
            try
            {
                // EnumerateFiles with AllDirectories searches the whole subtree. For example, 3
                // matches in one folder and 2 in a subfolder give 5.
                files = Directory.EnumerateFiles(p_OLKFilePath, p_extPattern, System.IO.SearchOption.AllDirectories).Distinct().ToArray();
                if (files != null)
                    fileCount = (short)files.Length;
            }
            catch
            {
                //keep it n empty
            }
            // Returns 0 when the path can't be read.
            files = null;
            return fileCount;
        }

        /// <summary>
        /// Used for non-default scan types. It counts the item files of the five types by extension
        /// anywhere under the path, using the olk14 patterns when ISOLKReader11AdvanceScan finds
        /// any olk14 file and the olk15 patterns otherwise.
        /// </summary>
        private void CalCulateToTalNoOfOLKFileForAdvanceScan(string p_OLKFilePath)
        {
            try
            {
                if(ISOLKReader11AdvanceScan(p_OLKFilePath))
                {
                    // For example, 4 .olk14Message and 2 .olk14Event files add 6 to the total, and
                    // the other three types add their own counts.
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk14Message");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk14Event");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk14Contact");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk14Note");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk14Task");
                }
                else
                {
                    // Reached when no olk14 folder, message, note, event, task or contact file
                    // exists under the path.
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk15Message");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk15Event");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk15Contact");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk15Note");
                    m_AllmsgCount += getOlkFileCount(p_OLKFilePath, "*.olk15Task");
                }
                
            }
            catch(Exception ex)
            {
                // getOlkFileCount catches its own errors, so this catch sees only errors from the
                // version check.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Counts .olk15Event files in each direct subfolder of the first Events folder found.
        /// Files lying directly in that folder, or deeper than one level, are not counted.
        /// </summary>
        private short getAllEventsCount_16(DirectoryInfo[] f_Eventdir)
        {
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // An empty array means no Events folder exists, so the count is 0.
            if (f_Eventdir.Length == 0)
                return 0;
            try
            {
                // Only the first matching folder is used, even if the search found several.
                string strPath = f_Eventdir[0].FullName;
                // If the folder can't be listed, this is null and the Length check below throws
                // into the catch, which returns 0.
                DirectoryInfo[] l_dir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_dir.Length; l_idx1++)
                {
                    string l_thousandlvldir = l_dir[l_idx1].FullName;
                    string strSearchPattern = "*.olk15Event";
                    // For example, subfolders holding 2 and 3 event files give 5 in total.
                    l_finfo = getAllFiles(l_thousandlvldir, strSearchPattern);
                    // getAllFiles returns null when a folder can't be read. The Length access then
                    // throws and ends the loop, and the count gathered so far is returned.
                    l_total_count += (short)l_finfo.Length;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }
        /// <summary>
        /// Counts .olk15Note files one subfolder level below the first Note folder found.
        /// </summary>
        private short getAllNotesCount_16(DirectoryInfo[] f_Notedir)
        {   
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Note folder gives 0.
            if (f_Notedir.Length == 0)
                return 0;
            try
            {
                // Only the first matching Note folder is used.
                string strPath = f_Notedir[0].FullName;
                DirectoryInfo[] l_dir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_dir.Length; l_idx1++)
                {
                    string l_thousandlvldir = l_dir[l_idx1].FullName;
                    string strSearchPattern = "*.olk15Note";
                    // Only the files of each direct subfolder are searched. getAllFiles does not
                    // recurse.
                    l_finfo = getAllFiles(l_thousandlvldir, strSearchPattern);
                    l_total_count += (short)l_finfo.Length;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }
        /// <summary>
        /// Counts .olk15Task files one subfolder level below the first Task folder found.
        /// </summary>
        private short getAllTasksCount_16(DirectoryInfo[] f_Taskdir)
        {
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Task folder gives 0.
            if (f_Taskdir.Length == 0)
                return 0;
            try
            {
                // Only the first match is used.
                string strPath = f_Taskdir[0].FullName;
                DirectoryInfo[] l_dir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_dir.Length; l_idx1++)
                {
                    string l_thousandlvldir = l_dir[l_idx1].FullName;
                    string strSearchPattern = "*.olk15Task";
                    // Each direct subfolder's task files add to the total.
                    l_finfo = getAllFiles(l_thousandlvldir, strSearchPattern);
                    l_total_count += (short)l_finfo.Length;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }
        /// <summary>
        /// Counts .olk15Contact files one subfolder level below the first Contact folder found.
        /// </summary>
        private short getAllContactsCount_16(DirectoryInfo[] f_Contactdir)
        {
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Contact folder gives 0.
            if (f_Contactdir.Length == 0)
                return 0;
            try
            {
                // Only the first match is used.
                string strPath = f_Contactdir[0].FullName;
                DirectoryInfo[] l_dir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_dir.Length; l_idx1++)
                {
                    string l_thousandlvldir = l_dir[l_idx1].FullName;
                    string strSearchPattern = "*.olk15Contact";
                    // Each direct subfolder's contact files add to the total.
                    l_finfo = getAllFiles(l_thousandlvldir, strSearchPattern);
                    l_total_count += (short)l_finfo.Length;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }
        /// <summary>
        /// Counts .olk14Event files in the 2014 layout, which has four levels of subfolders below
        /// the first Events folder. A file at Events/a/b/c/d/x.olk14Event is counted, while files
        /// at shallower levels are not.
        /// </summary>
        private short getAllEventsCount(DirectoryInfo[] f_Eventdir)
        {
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Events folder gives 0.
            if (f_Eventdir.Length == 0)
                return 0;
            try
            {
                string strPath = f_Eventdir[0].FullName;
                // First level below the type folder.
                DirectoryInfo[] l_thousandlvldir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_thousandlvldir.Length; l_idx1++)
                {
                    string l_aftrethouslvldir = l_thousandlvldir[l_idx1].FullName;
                    // Second level.
                    DirectoryInfo[] l_afterthousdir = getDirectoryInfo(l_aftrethouslvldir);
                    for (int l_idx2 = 0; l_idx2 < l_afterthousdir.Length; l_idx2++)
                    {
                        string l_FinalLvldir1 = l_afterthousdir[l_idx2].FullName;
                        // Third level.
                        DirectoryInfo[] l_FinalLvldir = getDirectoryInfo(l_FinalLvldir1);
                        for (int l_idx3 = 0; l_idx3 < l_FinalLvldir.Length; l_idx3++)
                        {
                            string l_StrFinalLvldir = l_FinalLvldir[l_idx3].FullName;
                            // Fourth level, whose folders hold the files.
                            DirectoryInfo[] f_StrFinalLvldir = getDirectoryInfo(l_StrFinalLvldir);
                            for (int l_idxCnt = 0; l_idxCnt < f_StrFinalLvldir.Length; l_idxCnt++)
                            {
                                string strSearchPattern = "*.olk14Event";
                                // Each fourth-level folder is searched without recursion.
                                l_finfo = getAllFiles(f_StrFinalLvldir[l_idxCnt].FullName, strSearchPattern);
                                l_total_count += (short)l_finfo.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }

            return l_total_count;
        }
        /// <summary>
        /// Counts .olk14Note files four subfolder levels below the first Note folder found.
        /// </summary>
        private short getAllNotesCount(DirectoryInfo[] f_Notedir)
        {   
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Note folder gives 0.
            if (f_Notedir.Length == 0)
                return 0;
            try
            {
                string strPath = f_Notedir[0].FullName;
                // The nested loops go down one subfolder level each, as in the event counter.
                DirectoryInfo[] l_thousandlvldir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_thousandlvldir.Length; l_idx1++)
                {
                    string l_aftrethouslvldir = l_thousandlvldir[l_idx1].FullName;
                    DirectoryInfo[] l_afterthousdir = getDirectoryInfo(l_aftrethouslvldir);
                    for (int l_idx2 = 0; l_idx2 < l_afterthousdir.Length; l_idx2++)
                    {
                        string l_FinalLvldir1 = l_afterthousdir[l_idx2].FullName;
                        DirectoryInfo[] l_FinalLvldir = getDirectoryInfo(l_FinalLvldir1);
                        for (int l_idx3 = 0; l_idx3 < l_FinalLvldir.Length; l_idx3++)
                        {
                            string l_StrFinalLvldir = l_FinalLvldir[l_idx3].FullName;
                            DirectoryInfo[] f_StrFinalLvldir = getDirectoryInfo(l_StrFinalLvldir);
                            for (int l_idxCnt = 0; l_idxCnt < f_StrFinalLvldir.Length; l_idxCnt++)
                            {
                                // Files are taken only from the fourth-level folders.
                                string strSearchPattern = "*.olk14Note";
                                l_finfo = getAllFiles(f_StrFinalLvldir[l_idxCnt].FullName, strSearchPattern);
                                // A null result from getDirectoryInfo or getAllFiles throws into
                                // the catch, which keeps the partial count.
                                l_total_count += (short)l_finfo.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }
        /// <summary>
        /// Counts .olk14Task files four subfolder levels below the first Task folder found.
        /// </summary>
        private short getAllTasksCount(DirectoryInfo[] f_Taskdir)
        {            
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Task folder gives 0.
            if (f_Taskdir.Length == 0)
                return 0;
            try
            {
                string strPath = f_Taskdir[0].FullName;
                // The walk goes through the first, second and third subfolder levels to the
                // fourth.
                DirectoryInfo[] l_thousandlvldir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_thousandlvldir.Length; l_idx1++)
                {
                    string l_aftrethouslvldir = l_thousandlvldir[l_idx1].FullName;
                    DirectoryInfo[] l_afterthousdir = getDirectoryInfo(l_aftrethouslvldir);
                    for (int l_idx2 = 0; l_idx2 < l_afterthousdir.Length; l_idx2++)
                    {
                        string l_FinalLvldir1 = l_afterthousdir[l_idx2].FullName;
                        DirectoryInfo[] l_FinalLvldir = getDirectoryInfo(l_FinalLvldir1);
                        for (int l_idx3 = 0; l_idx3 < l_FinalLvldir.Length; l_idx3++)
                        {
                            string l_StrFinalLvldir = l_FinalLvldir[l_idx3].FullName;
                            DirectoryInfo[] f_StrFinalLvldir = getDirectoryInfo(l_StrFinalLvldir);
                            for (int l_idxCnt = 0; l_idxCnt < f_StrFinalLvldir.Length; l_idxCnt++)
                            {
                                // Only the fourth-level folders' task files are counted.
                                string strSearchPattern = "*.olk14Task";
                                l_finfo = getAllFiles(f_StrFinalLvldir[l_idxCnt].FullName, strSearchPattern);
                                l_total_count += (short)l_finfo.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }


            return l_total_count;
        }
        /// <summary>
        /// Counts .olk14Contact files four subfolder levels below the first Contact folder found.
        /// </summary>
        private short getAllContactsCount(DirectoryInfo[] f_Contactdir)
        {            
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Contact folder gives 0.
            if (f_Contactdir.Length == 0)
                return 0;
            try
            {
                string strPath = f_Contactdir[0].FullName;
                // Same four-level walk as the other 2014 counters.
                DirectoryInfo[] l_thousandlvldir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_thousandlvldir.Length; l_idx1++)
                {
                    string l_aftrethouslvldir = l_thousandlvldir[l_idx1].FullName;
                    DirectoryInfo[] l_afterthousdir = getDirectoryInfo(l_aftrethouslvldir);
                    for (int l_idx2 = 0; l_idx2 < l_afterthousdir.Length; l_idx2++)
                    {
                        string l_FinalLvldir1 = l_afterthousdir[l_idx2].FullName;
                        DirectoryInfo[] l_FinalLvldir = getDirectoryInfo(l_FinalLvldir1);
                        for (int l_idx3 = 0; l_idx3 < l_FinalLvldir.Length; l_idx3++)
                        {
                            string l_StrFinalLvldir = l_FinalLvldir[l_idx3].FullName;
                            DirectoryInfo[] f_StrFinalLvldir = getDirectoryInfo(l_StrFinalLvldir);
                            for (int l_idxCnt = 0; l_idxCnt < f_StrFinalLvldir.Length; l_idxCnt++)
                            {
                                // Only the fourth-level folders' contact files are counted.
                                string strSearchPattern = "*.olk14Contact";
                                l_finfo = getAllFiles(f_StrFinalLvldir[l_idxCnt].FullName, strSearchPattern);
                                l_total_count += (short)l_finfo.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }

        /// <summary>
        /// Adds to m_AllmsgCount the items of every registered store that is not yet marked as
        /// scanned, counting each store's folder with the same structure-based logic as
        /// CalCulateToTalNoOfOLKFile.
        /// </summary>
        private void CalCulateTolTalNoOfOLKFile()
        {
            try
            {
                OLkFileProperties[] objFileProp=null;
                // Goes through the shared registry, including the entries of other instances.
                foreach(KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                {

                    objFileProp = item.Value;
                    for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                    {
                        // Stores that are already scanned are left out of the total.
                        if (objFileProp[indexFileProp].isScaningDone == false)
                        {
                            DirectoryInfo info = new DirectoryInfo(objFileProp[indexFileProp].strFolderPath);

                            DirectoryInfo[] l_f_olkmsgdir = info.GetDirectories("Messages*", SearchOption.AllDirectories);
                            DirectoryInfo[] l_f_Eventdir = info.GetDirectories("Events*", SearchOption.AllDirectories);
                            DirectoryInfo[] l_f_Notedir = info.GetDirectories("Note*", SearchOption.AllDirectories);
                            DirectoryInfo[] l_f_Taskdir = info.GetDirectories("Task*", SearchOption.AllDirectories);
                            DirectoryInfo[] l_f_Contactdir = info.GetDirectories("Contact*", SearchOption.AllDirectories);

                            // A store without a folder file throws here. The catch below ends the
                            // whole loop, and later stores are not counted.
                            if (ISOLKReader11(objFileProp[indexFileProp].strFolderPath))
                            {
                                m_AllmsgCount += getAllMessageCount(l_f_olkmsgdir);
                                m_AllmsgCount += getAllEventsCount(l_f_Eventdir);
                                m_AllmsgCount += getAllNotesCount(l_f_Notedir);
                                m_AllmsgCount += getAllTasksCount(l_f_Taskdir);
                                m_AllmsgCount += getAllContactsCount(l_f_Contactdir);
                            }
                            else
                            {
                                m_AllmsgCount += getAllMessageCount_16(l_f_olkmsgdir);
                                m_AllmsgCount += getAllEventsCount_16(l_f_Eventdir);
                                m_AllmsgCount += getAllNotesCount_16(l_f_Notedir);
                                m_AllmsgCount += getAllTasksCount_16(l_f_Taskdir);
                                m_AllmsgCount += getAllContactsCount_16(l_f_Contactdir);
                            }

                        }
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Returns true when the first folder file in the first Folders directory has an extension
        /// containing ".olk14". For example, "Inbox.olk14Folder" gives true and "Inbox.olk15Folder"
        /// gives false.
        /// </summary>
        private bool ISOLKReader11(string p_OLKFilePath)
        {
            bool lblIsOLK2014 = false;
            DirectoryInfo info = new DirectoryInfo(p_OLKFilePath);            
            // The search covers every depth, and only the first match is used.
            DirectoryInfo[] f_olkfolderdir = info.GetDirectories("Folders*", SearchOption.AllDirectories);            
            // Throws IndexOutOfRangeException when no Folders directory exists. This method
            // doesn't catch it, so it reaches the caller's catch.
            string[] files = Directory.GetFiles(f_olkfolderdir[0].FullName, "*Folder", SearchOption.AllDirectories);
            string buf = files[0].ToString();
            // Keeps the text from the last dot onward. For example, "C:\x\Inbox.olk14Folder" gives
            // ".olk14Folder".
            string fileExt = buf.Remove(0, buf.LastIndexOf('.'));
            if (fileExt.Contains(".olk14"))
                lblIsOLK2014 = true;
            return lblIsOLK2014;
        }

        /// <summary>
        /// Returns true when any olk14 folder, message, note, event, task or contact file exists at
        /// any depth. The patterns are tried in that order, and the first one with a match decides.
        /// </summary>
        private bool ISOLKReader11AdvanceScan(string p_OLKFilePath)
        {            
            // The enumeration is lazy, so each Count() call below walks the tree again.
            var files = Directory.EnumerateFiles(p_OLKFilePath, "*.olk14Folder", System.IO.SearchOption.AllDirectories);
            if(!(files.Count() > 0))
                 files = Directory.EnumerateFiles(p_OLKFilePath, "*.olk14Message", System.IO.SearchOption.AllDirectories);
            if (!(files.Count() > 0))
                files = Directory.EnumerateFiles(p_OLKFilePath, "*.olk14Note", System.IO.SearchOption.AllDirectories);
            if (!(files.Count() > 0))
                files = Directory.EnumerateFiles(p_OLKFilePath, "*.olk14Event", System.IO.SearchOption.AllDirectories);
            if (!(files.Count() > 0))
                files = Directory.EnumerateFiles(p_OLKFilePath, "*.olk14Task", System.IO.SearchOption.AllDirectories);
            if (!(files.Count() > 0))
                files = Directory.EnumerateFiles(p_OLKFilePath, "*.olk14Contact", System.IO.SearchOption.AllDirectories);
            
            // False only when none of the six olk14 patterns matched.
            if(files.Count()>0)
                return true;
            return false;            
        }
        /// <summary>
        /// Counts .olk15Message files one subfolder level below the first Messages folder found.
        /// </summary>
        private short getAllMessageCount_16(DirectoryInfo[] f_Alldir)
        {            
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Messages folder gives 0.
            if (f_Alldir.Length == 0)
                return 0; 
            try
            {
                // Only the first matching folder is used.
                string strPath = f_Alldir[0].FullName;
                DirectoryInfo[] l_dir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_dir.Length; l_idx1++)
                {
                    string l_thousandlvldir = l_dir[l_idx1].FullName;
                    string strSearchPattern = "*.olk15Message";
                    // Each direct subfolder's message files add to the total.
                    l_finfo = getAllFiles(l_thousandlvldir, strSearchPattern);
                    l_total_count += (short)l_finfo.Length;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }

        /// <summary>
        /// Raises eGetPercentage when it has subscribers and records the value as m_PreviousPercent
        /// either way, so the rising-only check in the item handlers works even with no listener.
        /// </summary>
        private void updateReaderPercent(short iPercentage)
        {
            try
            {
                if (this.eGetPercentage != null)
                    this.eGetPercentage((int)iPercentage);

                // Skipped if a subscriber throws, because control then jumps to the catch.
                m_PreviousPercent = iPercentage;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Counts .olk14Message files four subfolder levels below the first Messages folder found,
        /// using the same layout as the other 2014 counters.
        /// </summary>
        private short getAllMessageCount(DirectoryInfo[] f_Alldir)
        {            
            short l_total_count = 0;
            FileInfo[] l_finfo = null;
            // No Messages folder gives 0.
            if (f_Alldir.Length == 0)
                return 0;
            try
            {
                string strPath = f_Alldir[0].FullName;
                // The walk goes down the first three subfolder levels to reach the fourth.
                DirectoryInfo[] l_thousandlvldir = getDirectoryInfo(strPath);
                for (int l_idx1 = 0; l_idx1 < l_thousandlvldir.Length; l_idx1++)
                {
                    string l_aftrethouslvldir = l_thousandlvldir[l_idx1].FullName;
                    DirectoryInfo[] l_afterthousdir = getDirectoryInfo(l_aftrethouslvldir);
                    for (int l_idx2 = 0; l_idx2 < l_afterthousdir.Length; l_idx2++)
                    {
                        string l_FinalLvldir1 = l_afterthousdir[l_idx2].FullName;
                        DirectoryInfo[] l_FinalLvldir = getDirectoryInfo(l_FinalLvldir1);
                        for (int l_idx3 = 0; l_idx3 < l_FinalLvldir.Length; l_idx3++)
                        {
                            string l_StrFinalLvldir = l_FinalLvldir[l_idx3].FullName;
                            DirectoryInfo[] f_StrFinalLvldir = getDirectoryInfo(l_StrFinalLvldir);
                            for (int l_idxCnt = 0; l_idxCnt < f_StrFinalLvldir.Length; l_idxCnt++)
                            {
                                string strSearchPattern = "*.olk14Message";
                                // Only the fourth-level folders' message files are counted.
                                l_finfo = getAllFiles(f_StrFinalLvldir[l_idxCnt].FullName, strSearchPattern);
                                l_total_count += (short)l_finfo.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_total_count;
        }
        /// <summary>
        /// Lists the direct subfolders of a path. It returns null when listing fails, and the
        /// calling counters' loops then throw into their own catch.
        /// </summary>
        private DirectoryInfo[] getDirectoryInfo(string p_strPath)
        {
            DirectoryInfo l_dirinfo = null;
            DirectoryInfo[] l_dir = null;
            try
            {
                l_dirinfo = new DirectoryInfo(p_strPath);
                // Not recursive: only one level is listed.
                l_dir = l_dirinfo.GetDirectories();

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                if (l_dirinfo != null)
                    l_dirinfo = null;
            }
            return l_dir;
        }
        /// <summary>
        /// Lists the files directly in a folder that match the pattern. It returns null when the
        /// folder can't be read.
        /// </summary>
        private FileInfo[] getAllFiles(string f_ThousandLevelDir, string strSearchPattern)
        {
            FileInfo[] l_finfo = null;
            try
            {
                DirectoryInfo l_dir1 = new DirectoryInfo(f_ThousandLevelDir);
                // GetFiles without a search option looks only at the top directory.
                l_finfo = l_dir1.GetFiles(strSearchPattern);
                l_dir1 = null;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_finfo;
        }

        /// <summary>
        /// This method registers all the events in the wrapper.
        /// </summary>
        /// <param name="f_IReaderObj"></param>
        private void RegisterCommonCntrlEvents(IReader2 f_IReaderObj)
        {
            // A null reader is skipped. Each call adds a new set of handlers.
            if (f_IReaderObj != null)
            {
                // Mailbox events fill in the store's mailbox id, which the Get methods use for
                // routing.
                f_IReaderObj.eGetMailbox += new MailboxFound(p_IReaderObj_eGetMailbox);
                f_IReaderObj.eFolderItemsCompletion += new FolderItemsCompletion(p_IReaderObj_eFolderItemsCompletion);
                f_IReaderObj.eGetFolder += new FolderFound(p_IReaderObj_eGetFolder);
                // The inner reader's percentage goes to a handler that ignores it, so only this
                // wrapper's item-based progress reaches its own subscribers.
                f_IReaderObj.eGetPercentage += new UpdatePercentage(p_IReaderObj_eGetPercentage_Wraaper);
                // Nine inner events are wired here. The journal, distribution-list and attachment
                // events are not.
                f_IReaderObj.eGetMail += new MailFound(p_IReaderObj_eGetMail);
                f_IReaderObj.eventContactFound += new ContactFound(p_IReaderObj_eventContactFound);
                f_IReaderObj.eventTaskFound += new TaskFound(p_IReaderObj_eventTaskFound);
                f_IReaderObj.eventCalendarFound += new CalendarFound(p_IReaderObj_eventCalendarFound);
                f_IReaderObj.eventNoteFound += new NoteFound(p_IReaderObj_eventNoteFound);
            }
        }
        /// <summary>
        /// This method gets fired when it encounters any Event Container. 
        /// </summary>
        /// <param name="p_objAppointment"></param>
        private void p_IReaderObj_eventCalendarFound(SysMessaging.AppointmentItem p_objAppointment)
        {
            // Forwards the appointment, counts it, and maps the count onto 10 to 100 percent. For
            // example, 50 of 200 items gives 50*90/200 = 22, plus 10, which is 32. The
            // multiplication is done in int, so it can exceed the short range.
            try
            {
                if (this.eventCalendarFound != null)
                    this.eventCalendarFound(p_objAppointment);
                m_MsgCnt++;
                // A zero total makes this division throw. The empty catch absorbs that after the
                // item has been forwarded and counted, so no percentage is reported.
                iPercent = (short)(((m_MsgCnt * 90) / m_AllmsgCount) + 10);
                // Only increases are reported, which avoids repeating the same percentage.
                if (iPercent > m_PreviousPercent)
                    updateReaderPercent(iPercent);
            }
            catch(Exception)
            {
            }
        }
        /// <summary>
        /// This method gets fired when it encounters any Contact Container. 
        /// </summary>
        /// <param name="p_objContact"></param>
        private void p_IReaderObj_eventContactFound(SysMessaging.ContactItem p_objContact)
        {
            // Forwards the contact and advances progress in the same way as the calendar handler.
            try
            {
                if (this.eventContactFound != null)
                    this.eventContactFound(p_objContact);

                m_MsgCnt++;
                // For example, 90 of 90 items gives 90*90/90+10 = 100.
                iPercent = (short)(((m_MsgCnt * 90) / m_AllmsgCount) + 10);
                if (iPercent > m_PreviousPercent)
                    updateReaderPercent(iPercent);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This method gets fired when it encounters any Task Container. 
        /// </summary>
        /// <param name="p_objTask"></param>
        private void p_IReaderObj_eventTaskFound(SysMessaging.TaskItem p_objTask)
        {
            // Forwards the task, counts it, and reports progress only when it rises.
            try
            {
                if (this.eventTaskFound != null)
                    eventTaskFound(p_objTask);

                m_MsgCnt++;
                // Integer division rounds down. For example, 1 of 300 items gives 0+10 = 10, which
                // is not above 10, so nothing is reported.
                iPercent = (short)(((m_MsgCnt * 90) / m_AllmsgCount) + 10);
                if (iPercent > m_PreviousPercent)
                    updateReaderPercent(iPercent);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This method gets fired when it encounters any Note Container. 
        /// </summary>
        /// <param name="p_objNote"></param>
        private void p_IReaderObj_eventNoteFound(SysMessaging.NoteItem p_objNote)
        {
            // Forwards the note, counts it, and reports progress only when it rises.
            try
            {
                if (this.eventNoteFound != null)
                    eventNoteFound(p_objNote);
                 m_MsgCnt++;
                // Exceptions, including those from subscribers, are swallowed by the empty catch.
                iPercent = (short)(((m_MsgCnt * 90) / m_AllmsgCount) + 10);
                if (iPercent > m_PreviousPercent)
                    updateReaderPercent(iPercent);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Receives the percentage of the inner reader and ignores it. 
        /// </summary>
        /// <param name="p_iPercentatge"></param>
        private void p_IReaderObj_eGetPercentage_Wraaper(int p_iPercentatge)
        {
        }
        /// <summary>
        /// This method gets fired when it encounters any Email Container. 
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_IReaderObj_eGetMail(object p_obj)
        {
            // Casts to Mail, so an object of another type throws. With no try/catch here, that
            // exception goes back to the inner reader.
            if (this.eGetMail != null)
                this.eGetMail((SysMessaging.Mail)p_obj);

            // Mails are counted even when the total is zero.
            m_MsgCnt++;
            // Same 10..100 progress mapping as the other item handlers. There is no try/catch
            // here, so progress is only computed when m_AllmsgCount is not zero.
            if (m_AllmsgCount != 0)
            {
                iPercent = (short)(((m_MsgCnt * 90) / m_AllmsgCount) + 10);
                if (iPercent > m_PreviousPercent)
                    updateReaderPercent(iPercent);
            }
        }
        /// <summary>
        /// This method gets fired when it encounters any Mailbox. 
        /// </summary>
        /// <param name="p_obj"></param>
        private void p_IReaderObj_eGetMailbox(object p_obj)
        {
            // Forwards the mailbox, then stores its mailbox id on every registered record whose
            // folder path equals m_strOLKFilePath and that has no id yet. Scan sets that path just
            // before each inner scan, which ties the reported mailbox to the store being scanned.
            OLkFileProperties[] objFileProp = null;
            try
            {
                // Subscribers see the mailbox before its id is recorded.
                if (this.eGetMailbox != null)
                    this.eGetMailbox(p_obj);

                // Throws when the object is not a Mailbox. The catch logs it, and no id is
                // recorded.
                SysMessaging.Mailbox l_mailbox = (SysMessaging.Mailbox)p_obj;
                if (m_ListOfOLKFilePath != null && m_ListOfOLKFilePath.Count > 0)
                {
                    foreach (KeyValuePair<string, OLkFileProperties[]> item in m_ListOfOLKFilePath)
                    {
                        objFileProp = item.Value;
                        for (int indexFileProp = 0; indexFileProp < objFileProp.Length; indexFileProp++)
                        {
                            // The comparison covers every instance's records, so records with the
                            // same path anywhere in the registry also get the id.
                            if (m_strOLKFilePath == objFileProp[indexFileProp].strFolderPath)
                            {
                                // Only the first mailbox reported for a store is kept.
                                if (string.IsNullOrEmpty(objFileProp[indexFileProp].m_MailBoxId))
                                    objFileProp[indexFileProp].m_MailBoxId = l_mailbox.m_objMailboxID.m_strMailboxID;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        private void p_IReaderObj_eFolderItemsCompletion(MailExaminerCommon.ClsFolderCompletion p_ClsFolderCompletion)
        {
                // Passes the inner reader's folder-completion notice straight on to this wrapper's
                // subscribers.
                this.eFolderItemsCompletion(p_ClsFolderCompletion);
        }   
        private void p_IReaderObj_eGetPercentage(int p_iPercentatge)
        {
            // Passes a percentage through to subscribers unchanged.
            if (this.eGetPercentage != null)
                this.eGetPercentage(p_iPercentatge);
        }
        public bool Serialize(string p_strSerialiseFilePath)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Stops the inner reader held in the static field, which is the one most recently created,
        /// then sets the stop flag and returns it, which is always true.
        /// </summary>
        public bool StopProcess()
        {
            if (m_IReaderObj != null)
            {
                m_IReaderObj.StopProcess();
            }
            m_blStopScanning = true;
            return m_blStopScanning;
        }
        /// <summary>
        /// Raised from p_IReaderObj_eFolderItemsCompletion for each folder an inner reader
        /// completes.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion;
        public event AttachmentFound eGetAttachment;
        public event FolderFound eGetFolder;
        /// <summary>
        /// Raised for each mail an inner reader reports.
        /// </summary>
        public event MailFound eGetMail;
        /// <summary>
        /// Raised for each mailbox before its id is recorded on the matching store.
        /// </summary>
        public event MailboxFound eGetMailbox;
        /// <summary>
        /// Raised by updateReaderPercent with values from 0 to 100 computed by this wrapper.
        /// </summary>
        public event UpdatePercentage eGetPercentage;

        #endregion IReader Methods

        #region Public Variables

        //The Destination OLK path
        internal string m_strFolderPath;
        /// <summary>
        /// The folder the storage reader extracts into. Scan passes it as the destination to every
        /// inner reader.
        /// </summary>
        public string m_strDestFolderPath
        {
            get { return m_strFolderPath; }
            set { m_strFolderPath = value; }
        }
        //The OLK source path
        internal string m_SrcFilePath;
        /// <summary>
        /// The path Scan inspects, which is either an OLK folder or file or a disk image.
        /// </summary>
        public string m_strSrcFilePath
        {
            get { return m_SrcFilePath; }
            set { m_SrcFilePath = value; }
        }
        internal Guid m_Guid;
        /// <summary>
        /// Identifies this wrapper. It is the dictionary key, the parent id of each inner reader,
        /// and the name of the extraction subfolder that AddListOFOLKFolderPath searches.
        /// </summary>
        public Guid m_ReaderGuid
        {
            get { return m_Guid; }
            set { m_Guid = value; }
        }
        #endregion Public Variables

        /// <summary>
        /// Each instance gets a new GUID, so each wrapper's dictionary key and extraction subfolder
        /// are its own. The temp folder is the destination folder.
        /// </summary>
        public DMG_OLK_Reader(MailExaminerCommon.CreateParam p_objCreateInstanceParams)
        {
            m_ReaderGuid = Guid.NewGuid();
            m_Readerguid = Convert.ToString(m_ReaderGuid);
            // Loads the log4net configuration from the application's configuration file each time
            // an instance is created.
            log4net.Config.XmlConfigurator.Configure();
            m_strReaderID = Convert.ToString(m_ReaderGuid);
            m_strSrcFilePath = p_objCreateInstanceParams.m_strSourcePath;
            m_strDestFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
            // AddListOFOLKFolderPath searches this folder, and it is the same as the destination
            // the storage reader extracts to.
            m_strTempFolderPath = p_objCreateInstanceParams.m_strDestinationPath;
        }
    }
}
