// The maker's reader contract (IReader) and the delegates readers raise while they scan.
using System;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader
{
    /// <summary>
    /// Declares the callbacks a reader raises and the IReader contract. A reader is driven by Scan
    /// with ScanParams. Its list getters return uint, while GetMail and GetAttachment return a
    /// single item. Events report mailboxes, folders, mails, attachments, progress and completed
    /// folder items, and Serialize and DeSerialize each take a file path.
    /// </summary>
    public delegate void MailboxFound(object p_objMailbox);
    public delegate void FolderFound(object p_objFolder);
    /// <summary>
    /// Mailbox, folder and mail handlers receive a plain object and must cast it; the delegates
    /// that follow pass typed items.
    /// </summary>
    public delegate void MailFound(object p_objMail);
    public delegate void AttachmentFound(Attachment p_objAttachment);
    public delegate void UpdatePercentage(int p_iPercentage);
    public delegate void FolderItemsCompletion(ClsFolderCompletion p_objFolderCompletion);
    public delegate void CalendarFound(AppointmentItem p_objAppointment);
    public delegate void ContactFound(ContactItem p_objContact);
    public delegate void TaskFound(TaskItem p_objTask);
    public delegate void NoteFound(NoteItem p_objNote);
    public delegate void JournalFound(JournalItem p_objJournal);
    public delegate void DistributionListFound(DistListItem p_objDistList);

    /// <summary>
    /// A source reader: scans a source, raises what it finds and hands single items back on demand.
    /// </summary>
    public interface IReader
    {
        bool Scan(ScanParams p_objScanParams);
        bool Serialize(string p_strSerialiseFilePath);
        bool DeSerialize(string p_strDeSerialiseFilePath);
        uint GetAllMailBoxes();
        uint GetAllFolders(MailboxID p_objMailBoxId);
        uint GetFolderItems(FolderID p_objFolderIds);
        Mail GetMail(MailID p_objMailId);
        uint GetMailList(MailID[] p_objMailId);
        Attachment GetAttachment(AttachmentID p_objAttachmentID);
        uint GetAttachmentsFromAttachmentIds(AttachmentID[] p_objAttachmentIds);
        Guid GetReaderGuid();
        string GetReaderSubType();
        void Reset();
        bool StopProcess();

        event FolderItemsCompletion eFolderItemsCompletion;
        event AttachmentFound eGetAttachment;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event MailboxFound eGetMailbox;
        event UpdatePercentage eGetPercentage;
    }
}
