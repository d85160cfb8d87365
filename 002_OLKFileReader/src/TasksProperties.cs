/*
 * Holds key names and record shapes for task, note, calendar, folder and attachment data. In each
 * *Prop class, every public static string field holds a value equal to its own field name.
 * TasksProp's keys match TasksItem's fields one to one, except TaskFilePath. TasksItem, NotesItem
 * and CalItem are plain field holders with no behavior, so any filling or conversion happens in
 * the code that uses them.
 */
using System;
using System.Threading.Tasks;

namespace OLKFileReader
{
    /// <summary>
    /// Nineteen keys, each spelled exactly as its field name, including IsFlaged, IsOverDued and
    /// IsReccuring. The fields are static but not readonly, so assigning one changes that key for
    /// every user.
    /// </summary>
    public class TasksProp
    {

        #region Tasks mail properties
        public static string ParentId = "ParentId";
        public static string ItemId = "ItemId";
        public static string Categories = "Categories";
        public static string HtmlBody = "HtmlBody";
        public static string TextBody = "TextBody";
        public static string RtfBody = "RtfBody";
        public static string CreationTime = "CreationTime";
        public static string LastModificationTime = "LastModificationTime";
        public static string Subject = "Subject";
        public static string NumberOfCategories = "NumberOfCategories";
        public static string StartDate = "StartDate";
        public static string DueDate = "DueDate";
        public static string RemainderTime = "RemainderTime";
        public static string CompletedTime = "CompletedTime";
        public static string IsFlaged = "IsFlaged";
        public static string IsOverDued = "IsOverDued";
        public static string IsCompleted = "IsCompleted";
        public static string IsReccuring = "IsReccuring";
        public static string Priority = "Priority";
        #endregion
    }

    /// <summary>
    /// Task record. Unset DateTime fields hold DateTime.MinValue and unset bools hold false, so an
    /// unset date looks the same as a stored minimum date.
    /// </summary>
    public class TasksItem
    {
        #region Task Properties
        public string TaskFilePath;
        public string ParentId;
        public string ItemId;
        /// <summary>
        /// Stored as a short, so counts above 32767 do not fit.
        /// </summary>
        public short NumberOfCategories;
        public string Categories;
        public string HtmlBody;
        public string TextBody;
        public string RtfBody;
        public DateTime CreationTime;
        public DateTime LastModificationTime;
        public string Subject;
        public DateTime StartDate;
        public DateTime DueDate;
        public DateTime RemainderTime;
        public DateTime CompletedTime;
        public bool IsFlaged;
        public bool IsOverDued;
        public bool IsCompleted;
        public bool IsReccuring;
        public string Priority;
        #endregion
    }

    /// <summary>
    /// Note record with TasksItem's text, identity and timestamp fields, but no task dates, flags
    /// or priority; NoteFilePath takes the place of TaskFilePath.
    /// </summary>
    public class NotesItem
    {
        #region Note properties
        public string NoteFilePath;
        public string ParentId;
        public string ItemId;
        public short NumberOfCategories;
        public string Categories;
        public string HtmlBody;
        public string TextBody;
        public string RtfBody;
        public DateTime CreationTime;
        public DateTime LastModificationTime;
        public string Subject;
        #endregion
    }

    /// <summary>
    /// Calendar record of mixed types: IsRecurring, AllDayEvent, Unread, ReminderTime and Duration
    /// are strings, while ReminderSet and IsPrivate are bool, so readers must parse the string
    /// flags themselves.
    /// </summary>
    public class CalItem
    {
        #region Calendar related properties
        public string TimeZone;
        public DateTime CreationTime;
        /// <summary>
        /// Typed as object, so callers must cast it to whatever type was stored.
        /// </summary>
        public object RecurrenceObject;
        public string ReminderTime;
        public string Status;
        public string Categories;
        public string Duration;
        public string IsRecurring;
        public bool ReminderSet;
        #endregion
        public string ParentId;
        public string ItemId;
        public string Subject;
        public string To;
        public string From;
        public string Location;
        public string Body;
        public string AttachmentName;
        public DateTime StartDateTime;
        public DateTime LastModificationTime;
        public DateTime EndDateTime;
        public string AllDayEvent;
        public string CalFilePath;
        public int Size;
        public string Unread;
        public string AttachmentFilePath;
        public string Organizer;
        public string ResponseStatus;
        public int FolderType;
        public bool IsPrivate;

    }

    /// <summary>
    /// Folder key names, each equal to its field name.
    /// </summary>
    public class FolderProp
    {
        public static string ParentId = "ParentId";
        public static string FolderName = "FolderName";
        public static string FolderId = "FolderId";
        public static string FolderType = "FolderType";

        public static string FolderCreationTime = "FolderCreationTime";
        public static string FolderModificationTime = "FolderModificationTime";
    }
    /// <summary>
    /// Attachment key names, each equal to its field name.
    /// </summary>
    public class AttachmentProp
    {
        public static string AttachmentType = "AttachmentType";
        public static string AttachmentName = "AttachmentName";
        public static string AttachmentId = "AttachmentId";
        public static string AttachmentFileName = "AttachmentFileName";
        public static string AttachmentSourceFileNo = "AttachmentSourceFileNo";
    }
}
