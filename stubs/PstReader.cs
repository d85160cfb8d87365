// Stand-in for the PST/OST/BAK reader: no served package reads PST, so it opens no store and finds no folders.
using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;

namespace Stubs
{
    public class PstReaderFactory : IReaderFactory2
    {
        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            return new PstReader(p_objCreateInstanceParams);
        }
    }

    public class PstReader : IReader2
    {
        private readonly Guid m_ReaderGuid = Guid.NewGuid();
        private readonly string m_strSourcePath;

        public PstReader(CreateParam p_objCreateParam)
        {
            m_strSourcePath = p_objCreateParam.m_strSourcePath;
        }

        public event FolderItemsCompletion eFolderItemsCompletion;
        public event AttachmentFound eGetAttachment;
        public event FolderFound eGetFolder;
        public event MailFound eGetMail;
        public event MailboxFound eGetMailbox;
        public event UpdatePercentage eGetPercentage;
        public event CalendarFound eventCalendarFound;
        public event ContactFound eventContactFound;
        public event DistributionListFound eventDistListFound;
        public event JournalFound eventJournalFound;
        public event NoteFound eventNoteFound;
        public event TaskFound eventTaskFound;

        // The store is not opened: no mailbox, folder or item is reported.
        public bool Scan(ScanParams p_objScanParams) { return true; }
        public uint GetAllMailBoxes() { return 0; }
        public uint GetAllFolders(MailboxID p_objMailBoxId) { return 0; }
        public uint GetFolderItems(FolderID p_objFolderIds) { return 0; }
        public uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds) { return 0; }
        public bool Serialize(string p_strSerialiseFilePath) { return false; }
        public bool DeSerialize(string p_strDeSerialiseFilePath) { return false; }
        public Guid GetReaderGuid() { return m_ReaderGuid; }
        public string GetReaderSubType() { return "PST"; }
        public void Reset() { }
        public bool StopProcess() { return true; }

        private Exception NotRead() { return new NotSupportedException("PST items are not read: " + m_strSourcePath); }
        public Mail GetMail(MailID p_objMailId) { throw NotRead(); }
        public uint GetMailList(MailID[] p_objMailId) { throw NotRead(); }
        public Attachment GetAttachment(AttachmentID p_objAttachmentID) { throw NotRead(); }
        public uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds) { throw NotRead(); }
        public Mail GetMail(GetParams p_objGetParams, MailID p_objMailId) { throw NotRead(); }
        public uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId) { throw NotRead(); }
        public AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID) { throw NotRead(); }
        public uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs) { throw NotRead(); }
        public ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID) { throw NotRead(); }
        public uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs) { throw NotRead(); }
        public DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID) { throw NotRead(); }
        public uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId) { throw NotRead(); }
        public JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID) { throw NotRead(); }
        public uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs) { throw NotRead(); }
        public NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID) { throw NotRead(); }
        public uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs) { throw NotRead(); }
        public TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID) { throw NotRead(); }
        public uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs) { throw NotRead(); }
    }
}
