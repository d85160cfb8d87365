/*
 * Declares plain value types with no behavior: a numbered error code, a mail record holding
 * addresses, subject, body, timestamps, flag, reminder and attachment fields, a folder record of
 * name, type and ids, and a record header of type, identifier and size.
 */
using System;
using log4net;
using System.Xml.XPath;

namespace OLKFileReader
{
    enum olkException
    {
        /// <summary>
        /// The explicit value 1 leaves 0, the enum's default, without a named member.
        /// </summary>
        FOLDER_HIERARCHY_IS_NOT_PROPER = 1,
    }

    /// <summary>
    /// As a struct, an EmailItem is copied on assignment and when passed by value, so edits to a
    /// copy never reach the original.
    /// </summary>
    struct EmailItem
    {
        public string ParentId;
        public string ItemId;
        public string Subject;
        public string ConversationTopic;
        public string To;
        public string CC;
        public string Bcc;
        public string From;
        public string HeaderInfo;
        public string Body;
        public System.DateTime ReceivedTime;
        public System.DateTime SentTime;
        public System.DateTime LastModificationTime;
        public System.DateTime CreationTime;
        public string olkFilePath;
        public bool Unread;
        public string Importance;
        public string Categories;
        public string AttachmentName;
        public string AttachmentCount;
        /// <summary>
        /// Only this date is nullable, so it can be absent; the other DateTime fields default to
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime? FlagStartBy;
        public System.DateTime FlagDueBy;
        public DateTime ReminderTime;
        public DateTime CompletedTime;
        public bool ReminderSet;
        public string AttachmentSourceFileNo;
        public string MessageId;
        public string MessageSourceFileName;
        public string SentOnBehalfOfEmailAddress;
    }

    struct FolderObj
    {
        public string strFolderName;
        public string ParentFolderId;
        public string FolderType;
        public string FolderId;
    }

    /// <summary>
    /// DataType and Indentifier hold one byte in OLK14 records; the OLK15 code fills them from
    /// short and int values, so both are int.
    /// </summary>
    struct RecordInfo
    {
        public int DataType;
        public int Indentifier;
        public int Size;
    }

}
