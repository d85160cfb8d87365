// The maker's item model shared by the readers and the program: mail, calendar, contact, task,
// note, journal and distribution-list items, their IDs, folders, mailboxes and recurrence.
using System;
using System.Collections;

namespace TORTEZA.SysMessagingItems
{
    #region IDs

    /// <summary>
    /// Defines the data the readers hand out and the program consumes: IDs that locate an item by
    /// reader, mailbox and folder, mailbox and folder records, the item classes with their
    /// recurrence details, and the enums they use. Every item ID derives from GenericItemID, which
    /// records its runtime type name and builds a "reader|mailbox|folder|item" key that the typed
    /// IDs' static parsers split back. AttachmentID picks the ID class of its owning item from an
    /// IPMClassType. The ID and container classes are [Serializable], while the item and recurrence
    /// classes carry no such attribute.
    /// </summary>
    [Serializable]
    public class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;

        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }
    }

    [Serializable]
    public class FolderID
    {
        /// <summary>
        /// Joins the parts of unique folder and item keys; reader, folder and item IDs must not
        /// contain it, or SplitUniqueID cuts the key in the wrong place.
        /// </summary>
        public const string SEPARATOR = "|";

        public MailboxID m_objMailboxId;
        public string m_strFolderID;
        /// <summary>
        /// Holds the int of a FolderType; the three-argument constructor leaves it 0, the value
        /// every mail-folder spelling shares.
        /// </summary>
        public int m_FolderType;

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            m_objMailboxId = new MailboxID(p_strReaderID, p_strMailboxID);
            m_strFolderID = p_strFolderID;
        }

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, FolderType p_objFolderType)
            : this(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            // The cast stores FolderType.Calendar, for instance, as 5.
            m_FolderType = (int)p_objFolderType;
        }

        public string GetUniqueFolderID()
        {
            // Reader "r", mailbox "m" and folder "f" give "r|m|f"; a null part adds nothing, which
            // leaves an empty slot between separators.
            return m_objMailboxId.m_strReaderID + SEPARATOR + m_objMailboxId.m_strMailboxID + SEPARATOR + m_strFolderID;
        }
    }

    // Base of every item ID: the folder holding the item and the runtime type name of the ID.
    [Serializable]
    public class GenericItemID
    {
        public FolderID m_objFolderID;
        public string m_strGenericID;

        public GenericItemID()
        {
            // GetType() gives the most derived type even inside this base constructor, so a MailID
            // records its own full name rather than GenericItemID's.
            m_strGenericID = GetType().FullName;
        }

        public GenericItemID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
            : this()
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
        }

        public GenericItemID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, FolderType p_objFolderType)
            : this()
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID, p_objFolderType);
        }

        /// <summary>
        /// Needs m_objFolderID set; IDs built with a parameterless constructor have it null, and
        /// this then throws NullReferenceException.
        /// </summary>
        protected string UniqueID(string p_strItemID)
        {
            return m_objFolderID.GetUniqueFolderID() + FolderID.SEPARATOR + p_strItemID;
        }

        // Splits "reader|mailbox|folder|item" back into its parts; the mailbox part may hold the separator.
        protected static string[] SplitUniqueID(string p_strUniqueID)
        {
            // For "r|m|x|f|i" the first separator sits at 1 and the last at 7, and searching back
            // from 6 finds the folder separator at 5.
            int iFirst = p_strUniqueID.IndexOf(FolderID.SEPARATOR);
            int iLast = p_strUniqueID.LastIndexOf(FolderID.SEPARATOR);
            int iFolder = p_strUniqueID.LastIndexOf(FolderID.SEPARATOR, iLast - 1);
            // Those positions give "r", "m|x", "f" and "i". A key with fewer than three separators
            // produces a negative index or length, and Substring throws.
            return new string[]
            {
                p_strUniqueID.Substring(0, iFirst),
                p_strUniqueID.Substring(iFirst + 1, iFolder - iFirst - 1),
                p_strUniqueID.Substring(iFolder + 1, iLast - iFolder - 1),
                p_strUniqueID.Substring(iLast + 1)
            };
        }
    }

    [Serializable]
    public class MailID : GenericItemID
    {
        public string m_strMailID;

        /// <summary>
        /// Leaves m_objFolderID and m_strMailID null, with only the type name set.
        /// </summary>
        public MailID()
        { }

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            m_strMailID = p_strMailID;
        }

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID, FolderType p_objFolderType)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_objFolderType)
        {
            m_strMailID = p_strMailID;
        }
    }

    [Serializable]
    public class AppointmentID : GenericItemID
    {
        public string strCalendarID;

        public AppointmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strCalendarID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strCalendarID = p_strCalendarID;
        }

        public AppointmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strCalendarID, FolderType p_objFolderType)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_objFolderType)
        {
            strCalendarID = p_strCalendarID;
        }

        public string GetUniqueID()
        {
            return UniqueID(strCalendarID);
        }

        /// <summary>
        /// The unique key doubles as the text form, so string concatenation or logging prints
        /// "reader|mailbox|folder|item".
        /// </summary>
        public override string ToString()
        {
            return GetUniqueID();
        }

        /// <summary>
        /// Reverses GetUniqueID: "r|m|f|c" gives reader r, mailbox m, folder f and calendar ID c.
        /// The folder type is not part of the key, so m_FolderType comes back 0.
        /// </summary>
        public static AppointmentID GetAppointmentIDObject(string p_strUniqueID)
        {
            string[] arrParts = SplitUniqueID(p_strUniqueID);
            return new AppointmentID(arrParts[0], arrParts[1], arrParts[2], arrParts[3]);
        }
    }

    [Serializable]
    public class ContactID : GenericItemID
    {
        public string strContactID;

        public ContactID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strContactID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strContactID = p_strContactID;
        }

        public ContactID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strContactID, FolderType p_objFolderType)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_objFolderType)
        {
            strContactID = p_strContactID;
        }

        public string GetUniqueID()
        {
            return UniqueID(strContactID);
        }

        public override string ToString()
        {
            return GetUniqueID();
        }

        /// <summary>
        /// Same parse as for appointments, and the folder type is lost here too.
        /// </summary>
        public static ContactID GetContactIDObject(string p_strUniqueID)
        {
            string[] arrParts = SplitUniqueID(p_strUniqueID);
            return new ContactID(arrParts[0], arrParts[1], arrParts[2], arrParts[3]);
        }
    }

    [Serializable]
    public class NoteID : GenericItemID
    {
        public string strNoteID;

        /// <summary>
        /// Leaves m_objFolderID null, so GetUniqueID throws until a folder is assigned.
        /// </summary>
        public NoteID()
        { }

        public NoteID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strNoteID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strNoteID = p_strNoteID;
        }

        public NoteID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strNoteID, FolderType p_objFolderType)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_objFolderType)
        {
            strNoteID = p_strNoteID;
        }

        public string GetUniqueID()
        {
            return UniqueID(strNoteID);
        }

        public override string ToString()
        {
            return GetUniqueID();
        }

        /// <summary>
        /// Same four-part parse; the rebuilt ID carries folder type 0.
        /// </summary>
        public static NoteID GetNoteIDObject(string p_strUniqueID)
        {
            string[] arrParts = SplitUniqueID(p_strUniqueID);
            return new NoteID(arrParts[0], arrParts[1], arrParts[2], arrParts[3]);
        }
    }

    [Serializable]
    public class TaskID : GenericItemID
    {
        public string strTaskID;

        public TaskID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strTaskID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strTaskID = p_strTaskID;
        }

        public TaskID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strTaskID, FolderType p_objFolderType)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID, p_objFolderType)
        {
            strTaskID = p_strTaskID;
        }

        public string GetUniqueID()
        {
            return UniqueID(strTaskID);
        }

        public override string ToString()
        {
            return GetUniqueID();
        }

        public static TaskID GetTaskIDObject(string p_strUniqueID)
        {
            string[] arrParts = SplitUniqueID(p_strUniqueID);
            return new TaskID(arrParts[0], arrParts[1], arrParts[2], arrParts[3]);
        }
    }

    [Serializable]
    public class JournalID : GenericItemID
    {
        public string strJournalID;

        /// <summary>
        /// This is the only constructor; unlike the other item IDs, there is no folder-type
        /// overload, key method or parser.
        /// </summary>
        public JournalID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strJournalID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strJournalID = p_strJournalID;
        }
    }

    /// <summary>
    /// Adds nothing to GenericItemID and gets only the parameterless base constructor, so
    /// m_objFolderID starts null and must be assigned.
    /// </summary>
    [Serializable]
    public class DistributionListID : GenericItemID
    {
    }

    [Serializable]
    public class AttachmentID
    {
        /// <summary>
        /// Its class follows the owning item: AppointmentID, ContactID or MailID, depending on the
        /// constructor and type used.
        /// </summary>
        public GenericItemID m_objItemID;
        public string m_strAttachmentID;
        /// <summary>
        /// The five-argument constructor leaves it at 0, an email value.
        /// </summary>
        public IPMClassType m_objItemType;

        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID)
        {
            // Always a MailID here, whatever kind of item owns the attachment.
            m_objItemID = new MailID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID);
            m_strAttachmentID = p_strAttachmentID;
        }

        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID, IPMClassType p_objItemType)
        {
            // IPM_CLASS_APPOINTMENT and OL_Calendar share 1 with IPM_APPOINTMENT, so they take
            // this branch too, and IPM_Contact and IPM_CLASS_CONTACT likewise take the contact
            // branch.
            if (p_objItemType == IPMClassType.IPM_APPOINTMENT)
            {
                m_objItemID = new AppointmentID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID);
            }
            else if (p_objItemType == IPMClassType.CONTACT)
            {
                m_objItemID = new ContactID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID);
            }
            else
            {
                // Tasks, notes and every other type fall back to a MailID.
                m_objItemID = new MailID(p_strReaderID, p_strMailboxID, p_strFolderID, p_strItemID);
            }
            m_strAttachmentID = p_strAttachmentID;
            m_objItemType = p_objItemType;
        }
    }

    #endregion

    #region Containers

    [Serializable]
    public class Mailbox
    {
        public MailboxID m_objMailboxID;
        public string m_strMailboxName;
    }

    [Serializable]
    public class Folder
    {
        public FolderID m_objFolderID;
        public string m_strMailboxName;
        /// <summary>
        /// The parent is a plain string ID, not a FolderID.
        /// </summary>
        public string m_parentFolderID;
        public string m_strFolderName;
        public string m_folderPath;
        public FolderType m_FolderType;
        public int FolderItemCount { get; set; }

        public Folder(FolderID p_objFolderID, string p_strMailboxName, string p_strParentFolderID, string p_strFolderName)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strMailboxName;
            m_parentFolderID = p_strParentFolderID;
            m_strFolderName = p_strFolderName;
        }
    }

    #endregion

    #region Items

    /// <summary>
    /// Holds the fields every item kind shares; Attachments is an untyped ArrayList, and
    /// MailManipulator reads only the Attachment objects in it.
    /// </summary>
    public class GenericMessageItem
    {
        public ArrayList Attachments { get; set; }
        /// <summary>
        /// A field rather than a property, unlike its neighbours; it defaults to 0, the email class
        /// value.
        /// </summary>
        public IPMClassType m_objIPMClassType;
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        public string Categories { get; set; }
        public string FolderPath { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string AbsoluteFilePath { get; set; }
        public DateTime CreationTime { get; set; }
        public DateTime ReceivedTime { get; set; }
        public DateTime LastModificationTime { get; set; }
        /// <summary>
        /// For mails read from an .eml, this is the file's byte length.
        /// </summary>
        public int Size { get; set; }
    }

    public class Mail : GenericMessageItem
    {
        /// <summary>
        /// MailManipulator never assigns it, which is how a preset Mail keeps its ID through a
        /// read.
        /// </summary>
        public MailID m_objMailID;
        /// The same folder path as FolderPath: the MSG and OLM readers set this name, the OLK
        /// readers FolderPath, and the writer reads both.
        public string m_strFolderPath { get { return FolderPath; } set { FolderPath = value; } }
        public string m_strEMLFilePath { get; set; }
        public string ConversationTopic { get; set; }
        public string SentOnBehalfOfName { get; set; }
        public string SentOnBehalfOfEmailAddress { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string ReplyTo { get; set; }
        public string FlagRequest { get; set; }
        public string InternetMessageID { get; set; }
        public string TransportMessageHeader { get; set; }
        /// <summary>
        /// GetMD5Value only returns the digest and does not fill this property.
        /// </summary>
        public string MD5 { get; set; }
        public bool UnRead { get; set; }
        public bool ReminderSet { get; set; }
        /// <summary>
        /// After an .eml read this equals SentOn.
        /// </summary>
        public DateTime ReceivedDateTime { get; set; }
        public DateTime SentOn { get; set; }
        public DateTime ReminderTime { get; set; }
        public DateTime FlagCompleted { get; set; }
        public DateTime FlagDueBy { get; set; }
        /// <summary>
        /// Nullable, unlike the other flag dates, so a missing start is null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? FlagStartBy { get; set; }
        public int BodyFormat { get; set; }
        public int Importance { get; set; }
        public int FlagStatus { get; set; }
        public byte[] ByteArrHtmlBody { get; set; }
    }

    public class AppointmentItem : GenericMessageItem
    {
        public AppointmentID Appointment_ID { get; set; }
        public string Location { get; set; }
        public string TimeZone { get; set; }
        public string StartTimeZone { get; set; }
        public string EndTimeZone { get; set; }
        public string StartTimeZoneOffset { get; set; }
        public string EndTimeZoneOffset { get; set; }
        public string Organizer { get; set; }
        public string RequiredAttendees { get; set; }
        public string OptionalAttendees { get; set; }
        public string Resources { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string SourceFilePath { get; set; }
        /// <summary>
        /// Written by SetRecurrenceString, and left untouched when the recurrence cannot be
        /// described.
        /// </summary>
        public string RecurrenceString { get; set; }
        public bool AllDayEvent { get; set; }
        public bool IsPrivate { get; set; }
        public bool IsRecurring { get; set; }
        public bool ReminderSet { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public DateTime ReminderTime { get; set; }
        public int Duration { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public int BodyFormat { get; set; }
        public int BusyStatus { get; set; }
        public int ResponseStatus { get; set; }
        public int MeetingStatus { get; set; }
        public int Sensitivity { get; set; }
        public AppoinmentType AppoinmentType { get; set; }
        /// <summary>
        /// SetRecurrenceString needs this set and IsRecurring true before it writes anything.
        /// </summary>
        public Recurrence RecurrenceObject { get; set; }
    }

    public class ContactItem : GenericMessageItem
    {
        public ContactID Contact_ID { get; set; }
        /// <summary>
        /// A separate property from the inherited FolderPath; setting one does not change the
        /// other.
        /// </summary>
        public string FoldePath { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string FullName { get; set; }
        public string Suffix { get; set; }
        public string Title { get; set; }
        public string NickName { get; set; }
        public string FileAs { get; set; }
        public string Email1Address { get; set; }
        public string Email2Address { get; set; }
        public string Email3Address { get; set; }
        public string CompanyName { get; set; }
        public string Companies { get; set; }
        public string JobTitle { get; set; }
        public string Department { get; set; }
        public string OfficeLocation { get; set; }
        public string WebPage { get; set; }
        public string BusinessHomePage { get; set; }
        public string IMAddress { get; set; }
        public string Hobby { get; set; }
        public string Spouse { get; set; }
        public string Children { get; set; }
        public string Notes { get; set; }
        public string Custom1 { get; set; }
        public string Custom2 { get; set; }
        public string Custom3 { get; set; }
        public string Custom4 { get; set; }
        public string HomeAddressStreet { get; set; }
        public string HomeAddressCity { get; set; }
        public string HomeAddressState { get; set; }
        public string HomeAddressPostalCode { get; set; }
        public string HomeAddressCountry { get; set; }
        public string BusinessAddressStreet { get; set; }
        public string BusinessAddressCity { get; set; }
        public string BusinessAddressState { get; set; }
        public string BusinessAddressPostalCode { get; set; }
        public string BusinessAddressCountry { get; set; }
        public string HomeTelephoneNumber { get; set; }
        public string Home2TelephoneNumber { get; set; }
        public string BusinessTelephoneNumber { get; set; }
        public string Business2TelephoneNumber { get; set; }
        public string AssistantTelephoneNumber { get; set; }
        public string MobileTelephoneNumber { get; set; }
        public string PagerNumber { get; set; }
        public string PrimaryTelephoneNumber { get; set; }
        public string OtherTelephoneNumber { get; set; }
        public string HomeFaxNumber { get; set; }
        public string BusinessFaxNumber { get; set; }
        public DateTime Birthday { get; set; }
        public DateTime Anniversary { get; set; }
        public DateTime ReminderTime { get; set; }
        /// <summary>
        /// Typed as the BodyFormat enum, while mail, appointment and note items keep the format as
        /// int and tasks keep it as uint.
        /// </summary>
        public BodyFormat BodyFormat { get; set; }
    }

    public class TaskItem : GenericMessageItem
    {
        public TaskID Task_ID { get; set; }
        public string SourceFilePath { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime DateCompleted { get; set; }
        public DateTime ReminderTime { get; set; }
        public bool Complete { get; set; }
        public bool ReminderSet { get; set; }
        public bool IsRecurring { get; set; }
        public int Importance { get; set; }
        public int Priority { get; set; }
        public int PercentComplete { get; set; }
        public uint BodyFormat { get; set; }
        /// <summary>
        /// Status aliases share values, so Status.Completed and Status.Complete compare equal.
        /// </summary>
        public Status Status { get; set; }
        /// <summary>
        /// Tasks name their recurrence ObjectRecurrence and appointments name theirs
        /// RecurrenceObject; SetRecurrenceString reads only the latter.
        /// </summary>
        public Recurrence ObjectRecurrence { get; set; }
    }

    public class NoteItem : GenericMessageItem
    {
        public NoteID Note_ID { get; set; }
        public string SourceFilePath { get; set; }
        public int BodyFormat { get; set; }
    }

    public class JournalItem : GenericMessageItem
    {
        public JournalID Journal_ID { get; set; }
        public string ConversationTopic { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public string ReplyRecipientNames { get; set; }
        public DateTime SentOn { get; set; }
        public int Importance { get; set; }
    }

    public class DistListItem : GenericMessageItem
    {
        public string DLName { get; set; }
        public ArrayList Members { get; set; }
    }

    public class DistListEntry
    {
        public string Name { get; set; }
        public string EmailID { get; set; }
    }

    public class Attachment
    {
        public AttachmentID Attachment_ID { get; set; }
        /// <summary>
        /// FillMail always sets it, possibly to an empty array, and CreateMimeMessage writes a null
        /// one as empty content.
        /// </summary>
        public byte[] AsArray { get; set; }
        /// <summary>
        /// FillMail copies the length of AsArray here, but GetMD5Value measures AsArray itself.
        /// </summary>
        public int FileSize { get; set; }
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public string Extension { get; set; }
        public string PathName { get; set; }
        public string SourceFileName { get; set; }
        public string Attachment_Path { get; set; }
        public string ContentID { get; set; }
        public bool Hidden { get; set; }
        /// <summary>
        /// CreateMimeMessage writes a nested message only when this is true and EmbeddedMessage
        /// holds a Mail.
        /// </summary>
        public bool IsEmbeded { get; set; }
        public bool AttachmentContactPhoto { get; set; }
        /// <summary>
        /// Typed as object; FillMail stores a Mail here.
        /// </summary>
        public object EmbeddedMessage { get; set; }
    }

    public class ItemInfo
    {
        public string FolderPath { get; set; }
        public string Subject { get; set; }
        public string SavedFilePath { get; set; }
        public ItemType Type { get; set; }
    }

    #endregion

    #region Recurrence

    public class Recurrence
    {
        /// <summary>
        /// Chooses which of the four pattern objects SetRecurrenceString reads; the other three are
        /// ignored.
        /// </summary>
        public RecType RecurrencePattern { get; set; }
        public MoveRecurrence MoveRecurrence { get; set; }
        public DateTime RecurrenceStartDate { get; set; }
        /// <summary>
        /// Appears in the description only when the chosen pattern's NoEndDate is false.
        /// </summary>
        public DateTime RecurrenceEndDate { get; set; }
        public int Duration { get; set; }
        public Daily DailyRecurrence { get; set; }
        public Weekly WeeklyRecurrence { get; set; }
        public Monthly MonthlyRecurrence { get; set; }
        public Yearly YearlyRecurrence { get; set; }
    }

    public class Daily
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public bool NoEndDate { get; set; }
        /// <summary>
        /// When true, SetRecurrenceString ignores Interval.
        /// </summary>
        public bool EveryWeekDay { get; set; }
    }

    public class Weekly
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public bool NoEndDate { get; set; }
        /// <summary>
        /// Text rather than a flag set; DayNames parses it as a list of day numbers.
        /// </summary>
        public string WeekDays { get; set; }
    }

    public class Monthly
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public bool NoEndDate { get; set; }
        public RecSubType RecSubType { get; set; }
        /// <summary>
        /// A string; any non-empty value, even "0", makes SetRecurrenceString use it in place of
        /// the weekday names.
        /// </summary>
        public string DayOfMonth { get; set; }
        public string RepeatforUnit { get; set; }
        public int Week { get; set; }
        /// <summary>
        /// Read through DayNames, like Weekly.WeekDays.
        /// </summary>
        public string Week_Day { get; set; }
    }

    public class Yearly
    {
        public int Interval { get; set; }
        public int Occurrence { get; set; }
        public bool EndAfter { get; set; }
        public bool EndBy { get; set; }
        public bool NoEndDate { get; set; }
        public RecSubType RecSubType { get; set; }
        public string DayOfMonth { get; set; }
        public string RepeatforUnit { get; set; }
        /// <summary>
        /// An unset value is 0, whose only name is ERR, so the description then prints "ERR".
        /// </summary>
        public Months MonthOfYearEnum { get; set; }
        public WeekDays WeekDaysEnum { get; set; }
        /// <summary>
        /// Also ERR when unset; FIFTH, Fifth and Last share 5, so a fifth week and the last week
        /// cannot be told apart.
        /// </summary>
        public Weeks WeekEnum { get; set; }
    }

    #endregion

    #region Enums

    // Where the parts spell one value differently, every spelling is kept with the one value; the
    // name ToString() gives for a value is placed where the runtime's name lookup lands.

    public enum FolderType
    {
        /// <summary>
        /// Aliases compare equal, so Calender == Calendar, and two aliases cannot label separate
        /// cases of one switch because the compiler sees a duplicate value.
        /// </summary>
        None = 0, e_NORMAL = 0, MailFolder = 0, MESSAGE = 0, Email = 0, FOLDER_TYPE_EMAIL = 0, FOLDER_TYPE_MESSAGES = 0,
        Inbox = 1, FOLDER_TYPE_INBOX = 1,
        SentItems = 2, e_SENT = 2,
        Drafts = 3, e_Drafts = 3,
        e_DELETED = 4, DeletedItems = 4,
        Calender = 5, e_CALENDAR = 5, Calendar = 5, APPOINTMENT = 5, FOLDER_TYPE_CALENDAR = 5,
        Contact = 6, Contacts = 6, CONTACT = 6, FOLDER_TYPE_CONTACT = 6,
        Tasks = 7, FOLDER_TASK = 7, olFolderTasks = 7, TaskFolder = 7, FOLDER_TYPE_TASK = 7, FOLDER_TYPE_TASKS = 7, Task = 7,
        olFolderNotes = 8, NoteFolder = 8, FOLDER_TYPE_NOTE = 8, FOLDER_TYPE_NOTES = 8, Notes = 8,
        Journal = 9, FOLDER_TYPE_JOURNAL = 9,
        FOLDER_TYPE_PERSONAL_STICKNOTES = 10,
        FOLDER_TYPE_PERSONAL_DISTLIST = 11,
        FOLDER_TYPE_PERSONAL_CONVERSTNHISTORY = 12
    }

    public enum IPMClassType
    {
        /// <summary>
        /// Zero, the default of any new field of this type, means email.
        /// </summary>
        EN_EMAIL = 0, e_Mail = 0, ipmMessageItem_EML = 0, EMAIL = 0,
        IPM_CLASS_APPOINTMENT = 1, IPM_APPOINTMENT = 1, OL_Calendar = 1,
        IPM_CLASS_CONTACT = 2, CONTACT = 2, IPM_Contact = 2,
        TASK = 3, Task = 3, olIPM_Task = 3,
        Notes = 4, NoteItem = 4, olIPM_Note = 4,
        IPM__MICROSOFT_FORMS = 5,
        ipmAttachment = 6
    }

    public enum ItemType
    {
        /// <summary>
        /// No explicit values, so these run from 0 for mail to 6 for distribution lists, each with
        /// a single spelling.
        /// </summary>
        ITEM_TYPE_MAIL, ITEM_TYPE_APPOINTMENT, ITEM_TYPE_CONTACT, ITEM_TYPE_TASK, ITEM_TYPE_NOTE, ITEM_TYPE_JOURNAL, ITEM_TYPE_DISTLIST
    }

    // Folder kinds of calendar records, as the int a FolderID keeps.
    public static class ItemTypes
    {
        /// <summary>
        /// 0, shared with every mail-folder spelling.
        /// </summary>
        public const int FOLDER_TYPE_IPM = (int)FolderType.FOLDER_TYPE_EMAIL;
        public const int FOLDER_TYPE_CALENDAR = (int)FolderType.FOLDER_TYPE_CALENDAR;
        /// <summary>
        /// 13 lies past FolderType's last value, 12, so casting it to FolderType prints "13".
        /// </summary>
        public const int FOLDER_TYPE_HOLIDAYS = 13;
    }

    // Kinds of OLK 2011 event records.
    public static class OfflineExchangeFolder
    {
        /// <summary>
        /// Plain int constants rather than an enum, so nothing restricts a variable holding them to
        /// these three values.
        /// </summary>
        public const int Exchange_Appointment = 0;
        public const int Exchange_Meeting = 1;
        public const int Exchange_Task = 2;
    }

    public enum BodyFormat
    {
        /// <summary>
        /// Text, HTML and RTF run 1 to 3 here and in the five format enums below, so a value casts
        /// from one to another unchanged; 0 has no name in any of them.
        /// </summary>
        Text = 1, e_TextFormat = 1,
        HTML = 2, e_HTMLFormat = 2,
        RTF = 3, e_RTFFormat = 3
    }

    public enum Bodyformat { TEXT = 1, HTML = 2, RTF = 3 }

    public enum BodyType { ENUM_BODYTYPE_PLAIN = 1, ENUM_BODYTYPE_HTML = 2, ENUM_BODYTYPE_RTF = 3 }

    public enum MessageBodyFormat { Plain = 1, Html = 2 }

    public enum OlBodyFormat { olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }

    public enum MESSAGE_BODY_FORMAT { olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }

    /// <summary>
    /// Only 0 and 2 are named; 1 casts to an unnamed value and prints as "1", and the same holds
    /// for ImportanceType.
    /// </summary>
    public enum MessageImportance { e_Low = 0, e_High = 2 }

    public enum ImportanceType { Item_got_Low_Priority = 0, Item_got_High_Priority = 2 }

    public enum FollowupFlagStatus { e_Complete = 1, e_Marked = 2 }

    /// <summary>
    /// Both busy enums use 0 to 3 in the same order, so a value casts from one to the other
    /// unchanged.
    /// </summary>
    public enum OlBusyStatus { olFree = 0, olTentative = 1, olBusy = 2, olOutOfOffice = 3 }

    public enum BusyStatusTypes { pencilFree = 0, pencilTentative = 1, pencilBusy = 2, pencilOOF = 3 }

    public enum OlResponseStatus { olResponseOrganized = 1 }

    public enum ResponseFlags { ReplyReceived = 1 }

    public enum Status
    {
        NOT_STARTED = 0, NotStarted = 0,
        IN_PROGRESS = 1, InProgress = 1,
        COMPLETED = 2, Completed = 2, Complete = 2
    }

    /// <summary>
    /// No explicit values: Single is 0 and therefore the default.
    /// </summary>
    public enum AppoinmentType { Single, AllDayEvent }

    public enum MoveRecurrence
    {
        /// <summary>
        /// A single value, 0, with two spellings.
        /// </summary>
        NORMAL = 0, Off = 0
    }

    public enum RecType
    {
        /// <summary>
        /// SetRecurrenceString switches on the Daily, Weekly, Monthly and Yearly spellings, and any
        /// alias reaches the same case.
        /// </summary>
        DAILY = 0, RecDaily = 0, Daily = 0,
        WEEKLY = 1, RecWeekly = 1, Weekly = 1,
        MONTHLY = 2, RecMonthly = 2, Monthly = 2,
        YEARLY = 3, Yearly = 3, RecYearly = 3
    }

    public enum RecSubType
    {
        /// <summary>
        /// Only two values; each alias of 0, and each alias of 1, compares equal to the others.
        /// </summary>
        TheDay = 0, YEARLY = 0, DayNthMonth = 0, Regeneration = 0, AbsMonth = 0,
        ThePattern = 1, MONTHLY = 1, RelMonth = 1, WeekDaysMonth = 1, Recurring = 1
    }

    public enum Months
    {
        /// <summary>
        /// ERR is 0, the value of an unset field; the months run 1 to 12 like DateTime.Month, so a
        /// month number casts straight across.
        /// </summary>
        ERR = 0,
        JAN = 1, January = 1,
        February = 2, FEB = 2,
        March = 3, MAR = 3,
        APR = 4, April = 4,
        MAY = 5, May = 5,
        JUN = 6, June = 6,
        July = 7, JUL = 7,
        August = 8, AUG = 8,
        SEP = 9, September = 9,
        October = 10, OCT = 10,
        November = 11, NOV = 11,
        December = 12, DEC = 12
    }

    public enum WeekDays
    {
        /// <summary>
        /// 0 to 6 follow DayOfWeek's numbering, with Sunday first.
        /// </summary>
        Sunday = 0, SUNDAY = 0,
        Monday = 1, MONDAY = 1,
        TUESDAY = 2, Tuesday = 2,
        Wednesday = 3, WEDNESDAY = 3,
        Thursday = 4, THURSDAY = 4,
        FRIDAY = 5, Friday = 5,
        Saturday = 6, SATURDAY = 6,
        /// <summary>
        /// 7 to 9 group several days and have no DayOfWeek counterpart; DayNames leaves such
        /// numbers as digits.
        /// </summary>
        AllDay = 7, DAY = 7, EveryDay = 7,
        WeekDay = 8, WEEKDAY = 8, Weekdays = 8,
        WeekendDay = 9, WEEKENDDAY = 9, Weekenddays = 9
    }

    public enum Weeks
    {
        /// <summary>
        /// ERR is 0, the value of an unset field.
        /// </summary>
        ERR = 0,
        FIRST = 1, First = 1,
        Second = 2, SECOND = 2,
        Third = 3, THIRD = 3,
        FOURTH = 4, Fourth = 4,
        FIFTH = 5, Last = 5, Fifth = 5
    }

    #endregion
}
