// Stands for Aspose.Email (paid MSG library): the MAPI members the MSG engine calls, read through the MsgReader package and written out as MIME with MimeKit.
using System;
using System.IO;
using MimeKit;
using MsgStorage = MsgReader.Outlook.Storage;

namespace Aspose.Email
{
    /// <summary>Licence object; nothing here needs or applies one.</summary>
    public class License
    {
    }

    /// <summary>How MapiMessage.Save writes the message.</summary>
    public class SaveOptions
    {
        public static readonly SaveOptions DefaultEml = new SaveOptions();
    }
}

namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        PlainText,
        Html,
        Rtf
    }

    public static class MapiPropertyTag
    {
        public const long PR_ATTACH_METHOD = 0x37050003L;
        public const long PR_ATTACH_CONTENT_ID = 0x3712001EL;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001FL;
    }

    /// <summary>The MAPI properties of a message or attachment, looked up by property tag.</summary>
    public class MapiPropertyCollection
    {
        private readonly MsgStorage m_objStorage;

        internal MapiPropertyCollection(MsgStorage p_objStorage)
        {
            m_objStorage = p_objStorage;
        }

        /// <summary>True when the property id of the tag (its high 16 bits) is stored.</summary>
        public bool ContainsKey(long p_lngTag)
        {
            // Only the 16-bit property id is looked up, so a tag and its other-typed twin, such as
            // PR_ATTACH_CONTENT_ID and PR_ATTACH_CONTENT_ID_W, give the same answer here;
            // Aspose.Email keys the collection by the whole tag, type included.
            return m_objStorage.GetMapiProperty(MapiPropertyContainer.PropertyId(p_lngTag)) != null;
        }
    }

    public class MapiPropertyContainer
    {
        internal readonly MsgStorage m_objStorage;

        internal MapiPropertyContainer(MsgStorage p_objStorage)
        {
            m_objStorage = p_objStorage;
            Properties = new MapiPropertyCollection(p_objStorage);
        }

        public MapiPropertyCollection Properties { get; private set; }

        internal static string PropertyId(long p_lngTag)
        {
            return ((p_lngTag >> 16) & 0xFFFF).ToString("X4");
        }

        public long GetPropertyLong(long p_lngTag)
        {
            return Convert.ToInt64(m_objStorage.GetMapiProperty(PropertyId(p_lngTag)));
        }

        public string GetPropertyString(long p_lngTag)
        {
            return m_objStorage.GetMapiProperty(PropertyId(p_lngTag)) as string;
        }
    }

    public class MapiAttachment : MapiPropertyContainer
    {
        internal MapiAttachment(MsgStorage.Attachment p_objAttachment) : base(p_objAttachment)
        {
        }
    }

    public class MapiMessage : MapiPropertyContainer, IDisposable
    {
        private readonly MsgStorage.Message m_objMessage;

        private MapiMessage(MsgStorage.Message p_objMessage) : base(p_objMessage)
        {
            m_objMessage = p_objMessage;
        }

        public static MapiMessage FromFile(string p_strFileName)
        {
            return new MapiMessage(new MsgStorage.Message(p_strFileName, FileAccess.Read));
        }

        /// <summary>PR_MESSAGE_CLASS, e.g. "IPM.Note", "IPM.StickyNote", "IPM.Activity".</summary>
        public string MessageClass
        {
            get { return m_objMessage.GetMapiProperty("001A") as string; }
        }

        public string Subject
        {
            get { return m_objMessage.Subject; }
        }

        public string Body
        {
            get { return m_objMessage.BodyText; }
        }

        public string[] Categories
        {
            get
            {
                string[] t_arrCategories = new string[m_objMessage.Categories == null ? 0 : m_objMessage.Categories.Count];
                if (m_objMessage.Categories != null)
                    m_objMessage.Categories.CopyTo(t_arrCategories, 0);
                return t_arrCategories;
            }
        }

        /// <summary>Writes the message as a MIME (.eml) file.</summary>
        public void Save(string p_strFileName, Aspose.Email.SaveOptions p_objOptions)
        {
            // The options are ignored and the message is always written as MIME, while
            // Aspose.Email's Save writes whichever format the SaveOptions name, MSG among them.
            ToMime(m_objMessage).WriteTo(p_strFileName);
        }

        private static MimeMessage ToMime(MsgStorage.Message p_objMessage)
        {
            MimeMessage t_objMime = new MimeMessage();
            if (p_objMessage.Sender != null && !string.IsNullOrEmpty(p_objMessage.Sender.Email))
                t_objMime.From.Add(new MailboxAddress(p_objMessage.Sender.DisplayName, p_objMessage.Sender.Email));
            foreach (MsgStorage.Recipient t_objRecipient in p_objMessage.Recipients)
            {
                MailboxAddress t_objAddress = new MailboxAddress(t_objRecipient.DisplayName, t_objRecipient.Email ?? "");
                if (t_objRecipient.Type == MsgReader.Outlook.RecipientType.Cc)
                    t_objMime.Cc.Add(t_objAddress);
                else if (t_objRecipient.Type == MsgReader.Outlook.RecipientType.Bcc)
                    t_objMime.Bcc.Add(t_objAddress);
                else
                    t_objMime.To.Add(t_objAddress);
            }
            t_objMime.Subject = p_objMessage.Subject ?? "";
            DateTimeOffset? t_objDate = p_objMessage.SentOn ?? p_objMessage.ReceivedOn ?? p_objMessage.CreationTime;
            if (t_objDate.HasValue)
                t_objMime.Date = t_objDate.Value;
            if (!string.IsNullOrEmpty(p_objMessage.Id))
                t_objMime.MessageId = p_objMessage.Id.Trim('<', '>');
            if (p_objMessage.Importance == MsgReader.Outlook.MessageImportance.High)
                t_objMime.Headers.Add("X-Priority", "1 (Highest)");
            else if (p_objMessage.Importance == MsgReader.Outlook.MessageImportance.Low)
                t_objMime.Headers.Add("X-Priority", "5 (Lowest)");

            BodyBuilder t_objBuilder = new BodyBuilder();
            t_objBuilder.TextBody = p_objMessage.BodyText;
            t_objBuilder.HtmlBody = p_objMessage.BodyHtml;
            foreach (object t_objItem in p_objMessage.Attachments)
            {
                MsgStorage.Attachment t_objAttach = t_objItem as MsgStorage.Attachment;
                if (t_objAttach != null)
                {
                    string t_strName = t_objAttach.FileName ?? "attachment";
                    MimeEntity t_objPart;
                    // An inline part with a content id goes with the HTML body (multipart/related).
                    if (t_objAttach.IsInline && !string.IsNullOrEmpty(t_objAttach.ContentId) && !string.IsNullOrEmpty(t_objBuilder.HtmlBody))
                        t_objPart = t_objBuilder.LinkedResources.Add(t_strName, t_objAttach.Data ?? new byte[0]);
                    else
                        t_objPart = t_objBuilder.Attachments.Add(t_strName, t_objAttach.Data ?? new byte[0]);
                    if (!string.IsNullOrEmpty(t_objAttach.ContentId))
                        t_objPart.ContentId = t_objAttach.ContentId;
                    continue;
                }
                MsgStorage.Message t_objInner = t_objItem as MsgStorage.Message;
                if (t_objInner != null)
                {
                    MessagePart t_objMessagePart = new MessagePart();
                    t_objMessagePart.Message = ToMime(t_objInner);
                    t_objMessagePart.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment);
                    t_objMessagePart.ContentDisposition.FileName = t_objInner.FileName;
                    t_objBuilder.Attachments.Add(t_objMessagePart);
                }
            }
            t_objMime.Body = t_objBuilder.ToMessageBody();
            return t_objMime;
        }

        public void Dispose()
        {
            m_objMessage.Dispose();
        }
    }
}
