/*
 * Presents one .olm archive to the host program as an IReader/IReader2 reader by forwarding every
 * call to a single ZipFile and re-raising its events through the interface events. The constructor
 * builds the ZipFile and its Mailbox before any scan, and wires all ZipFile events to private
 * handlers. Folders seen during a scan are cached by ID so that mails raised later get their
 * FolderPath from them. ZipFile's m_bStopProcess flag is the shared stop switch: StopProcess sets
 * it and Reset clears it. Scan reports the mailbox before scanning so that folders can attach to
 * it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.OLMReader.Reader
{
    /// <summary>
    /// Reads one .olm file through IReader2 by handing each call and event on to ZipFile.
    /// The file is one mailbox, named after the file.
    /// </summary>
    internal class OLMFileReader : IReader2, IReader
    {
        /// <summary>
        /// Does all reading; created once in the constructor and never replaced, so every interface
        /// call and event goes through this one object.
        /// </summary>
        private ZipFile m_objZipFile = null;
        /// <summary>
        /// Fresh per instance. Serialize and DeSerialize take it by reference, so either call may
        /// replace it, and GetReaderGuid then returns the replaced value.
        /// </summary>
        private Guid m_ReaderGuid;
        // The folders found, by folder ID: a mail takes its FolderPath from its folder.
        private Dictionary<string, Folder> m_objFolders = new Dictionary<string, Folder>();

        /// <summary>
        /// The reader GUID is also the reader part of the MailboxID, and a second GUID is the
        /// mailbox part. The mailbox name is the source file name without its extension, so
        /// "Archive.olm" gives "Archive".
        /// </summary>
        public OLMFileReader(CreateParam p_objCreateInstanceParams)
        {
            m_ReaderGuid = Guid.NewGuid();
            m_objZipFile = new ZipFile(p_objCreateInstanceParams.m_strSourcePath);
            m_objZipFile.m_sPathToSave = p_objCreateInstanceParams.m_strDestinationPath;
            m_objZipFile.m_objMailbox = new Mailbox();
            m_objZipFile.m_objMailbox.m_objMailboxID = new MailboxID(m_ReaderGuid.ToString(), Guid.NewGuid().ToString());
            m_objZipFile.m_objMailbox.m_strMailboxName = Path.GetFileNameWithoutExtension(p_objCreateInstanceParams.m_strSourcePath);

            // Subscribed once here. Each handler forwards only when the matching interface event
            // has subscribers, so events raised before the host subscribes are dropped.
            m_objZipFile.eGetMailBox += p_objZipFile_eGetMailBox;
            m_objZipFile.eFolder += p_objZipFile_eFolder;
            m_objZipFile.eMail += p_objZipFile_eMail;
            m_objZipFile.eAttachment += p_objZipFile_eAttachment;
            m_objZipFile.eCalendar += p_objZipFile_eCalendar;
            m_objZipFile.eContact += p_objZipFile_eContact;
            m_objZipFile.eTask += p_objZipFile_eTask;
            m_objZipFile.eNote += p_objZipFile_eNote;
            m_objZipFile.ePecentage += p_objZipFile_ePecentage;
            m_objZipFile.eGetFolderCompletion += p_objZipFile_eGetFolderCompletion;
        }

        #region IReader2 Methods

        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID)
        {
            return m_objZipFile.GetCalendar(p_objGetParams, p_objCalendarID);
        }
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs)
        {
            return m_objZipFile.GetCalendarList(p_objGetParams, p_objCalendarIDs);
        }
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID)
        {
            // p_objGetParams is not passed on for contacts, unlike calendars, notes and tasks.
            return m_objZipFile.GetContactObject(p_objContactID);
        }
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs)
        {
            return m_objZipFile.GetContactList(p_objContactIDs);
        }
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId)
        {
            throw new System.NotImplementedException();
        }
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Raises the folder's completion with the number of items read, as the program writes its
        /// report row for the folder then.
        /// </summary>
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds)
        {
            // The completion is raised only after ZipFile has returned, so it carries the final
            // item count. It is raised through the same handler that ZipFile's own completion
            // event uses.
            uint uiCount = m_objZipFile.GetFolderItems(p_objGetParams, p_objFolderIds);
            ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();
            objFolderCompletion.m_objFolderID = p_objFolderIds;
            objFolderCompletion.m_uiFolderItemsCnt = uiCount;
            p_objZipFile_eGetFolderCompletion(objFolderCompletion);
            return uiCount;
        }
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID)
        {
            throw new System.NotImplementedException();
        }
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs)
        {
            throw new System.NotImplementedException();
        }
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            return m_objZipFile.GetMail(p_objGetParams, p_objMailId);
        }
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId)
        {
            return m_objZipFile.GetMailList(p_objGetParams, p_objMailId);
        }
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID)
        {
            return m_objZipFile.getNote(p_objGetParams, p_objNoteID);
        }
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs)
        {
            return m_objZipFile.getNoteList(p_objGetParams, p_objNotesIDs);
        }
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID)
        {
            return m_objZipFile.GetTaskObject(p_objGetParams, p_objTaskID);
        }
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs)
        {
            return m_objZipFile.GetTaskList(p_objGetParams, p_objTaskIDs);
        }

        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;

        #endregion IReader2 Methods

        #region IReader Methods

        /// <summary>
        /// DeSerialize fills the source and destination paths, but they are discarded here. Only
        /// the reader GUID is kept.
        /// </summary>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            string strSrcPath = null, strDestPath = null;
            return m_objZipFile.DeSerialize(p_strDeSerialiseFilePath, ref strSrcPath, ref strDestPath, ref m_ReaderGuid);
        }
        public uint GetAllFolders(MailboxID p_objMailBoxId)
        {
            return m_objZipFile.GetAllFolders(p_objMailBoxId);
        }
        public uint GetAllMailBoxes()
        {
            return m_objZipFile.GetAllMailBoxes();
        }
        public Attachment GetAttachment(AttachmentID p_objAttachmentID)
        {
            return m_objZipFile.GetAttachment(p_objAttachmentID);
        }
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds)
        {
            return m_objZipFile.GetAttachmentsFromAttachmentIds(p_objAttachmentIds);
        }
        /// <summary>
        /// Unlike the overload that takes GetParams, this one raises no folder completion.
        /// </summary>
        public uint GetFolderItems(FolderID p_objFolderIds)
        {
            return m_objZipFile.GetFolderItems(p_objFolderIds);
        }
        public Mail GetMail(MailID p_objMailId)
        {
            return m_objZipFile.GetMail(p_objMailId);
        }
        public uint GetMailList(MailID[] p_objMailId)
        {
            return m_objZipFile.GetMailList(p_objMailId);
        }
        public Guid GetReaderGuid()
        {
            return m_ReaderGuid;
        }
        public string GetReaderSubType()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Clears the stop flag so that a Scan or Get call made after StopProcess runs again
        /// instead of ending at once.
        /// </summary>
        public void Reset()
        {
            m_objZipFile.m_bStopProcess = false;
        }
        /// <summary>
        /// The mailbox is reported first, so its folders find their parent.
        /// </summary>
        public bool Scan(ScanParams p_objScanParams)
        {
            // The mailbox count returned here is ignored. Only the scan result is returned.
            m_objZipFile.GetAllMailBoxes();
            return m_objZipFile.scan(p_objScanParams);
        }
        public bool Serialize(string p_strSerialiseFilePath)
        {
            return m_objZipFile.Serialize(p_strSerialiseFilePath, ref m_ReaderGuid);
        }
        public bool StopProcess()
        {
            // Sets the flag that ZipFile's loops check. The return value is that flag read back,
            // so it is always true.
            m_objZipFile.m_bStopProcess = true;
            return m_objZipFile.m_bStopProcess;
        }

        public event FolderItemsCompletion eFolderItemsCompletion;
        public event AttachmentFound eGetAttachment;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event MailboxFound eGetMailbox;
        public event UpdatePercentage eGetPercentage;

        #endregion IReader Methods

        #region ZipFile events

        private void p_objZipFile_eGetMailBox(object p_objMailbox)
        {
            if (this.eGetMailbox != null)
                this.eGetMailbox(p_objMailbox);
        }
        private void p_objZipFile_eFolder(object p_obj)
        {
            // Keyed by folder ID, so a later folder with the same ID replaces the earlier one. A
            // folder must arrive before its mails, or those mails keep their FolderPath unchanged.
            m_objFolders[((Folder)p_obj).m_objFolderID.m_strFolderID] = (Folder)p_obj;
            if (this.eGetFolder != null)
                this.eGetFolder(p_obj);
        }
        private void p_objZipFile_eMail(object p_obj)
        {
            Mail objMail = (Mail)p_obj;
            Folder objFolder;
            // A mail whose MailID names folder "F1" gets the cached folder's m_folderPath when
            // "F1" has been seen. Otherwise its FolderPath is left as ZipFile set it.
            if (m_objFolders.TryGetValue(objMail.m_objMailID.m_objFolderID.m_strFolderID, out objFolder))
                objMail.FolderPath = objFolder.m_folderPath;
            if (this.eGetMail != null)
                this.eGetMail(p_obj);
        }
        private void p_objZipFile_eAttachment(object p_obj)
        {
            // The casts throw InvalidCastException on the raising thread if ZipFile passes another
            // type.
            if (this.eGetAttachment != null)
                this.eGetAttachment((Attachment)p_obj);
        }
        private void p_objZipFile_eCalendar(object p_obj)
        {
            if (this.eventCalendarFound != null)
                this.eventCalendarFound((AppointmentItem)p_obj);
        }
        private void p_objZipFile_eContact(object p_obj)
        {
            if (this.eventContactFound != null)
                this.eventContactFound((ContactItem)p_obj);
        }
        private void p_objZipFile_eTask(object p_obj)
        {
            if (this.eventTaskFound != null)
                this.eventTaskFound((TaskItem)p_obj);
        }
        private void p_objZipFile_eNote(object p_obj)
        {
            if (this.eventNoteFound != null)
                this.eventNoteFound((NoteItem)p_obj);
        }
        private void p_objZipFile_ePecentage(int p_iPercentatge)
        {
            if (this.eGetPercentage != null)
                this.eGetPercentage(p_iPercentatge);
        }
        /// <summary>
        /// Called both by ZipFile's event and directly by GetFolderItems.
        /// </summary>
        private void p_objZipFile_eGetFolderCompletion(object p_oFlderCompletion)
        {
            if (this.eFolderItemsCompletion != null)
                this.eFolderItemsCompletion((ClsFolderCompletion)p_oFlderCompletion);
        }

        #endregion ZipFile events
    }
}
