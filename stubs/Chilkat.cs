// Stands for Chilkat .NET (paid mail library): the Chilkat.Email members the MSG and OLK readers call, parsing MIME with MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace Chilkat
{
    /// <summary>
    /// One MIME message. Parts are sorted as Chilkat sorts them: attachments, related items
    /// (the parts of a multipart/related other than its HTML root) and attached messages
    /// (message/rfc822 parts).
    /// </summary>
    public class Email : IDisposable
    {
        private MimeMessage m_objMessage = new MimeMessage();
        private List<MimePart> m_objAttachments = new List<MimePart>();
        private List<MimePart> m_objRelated = new List<MimePart>();
        private List<MessagePart> m_objAttachedMessages = new List<MessagePart>();

        public Email()
        {
        }

        private Email(MimeMessage p_objMessage)
        {
            Load(p_objMessage);
        }

        public bool LoadEml(string p_strPath)
        {
            try
            {
                Load(MimeMessage.Load(p_strPath));
                return true;
            }
            catch (Exception)
            {
                // Any failure gives false here, as in Chilkat, but nothing like Chilkat's
                // LastErrorText records why.
                return false;
            }
        }

        private void Load(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
            m_objAttachments.Clear();
            m_objRelated.Clear();
            m_objAttachedMessages.Clear();
            Walk(p_objMessage.Body, null);
        }

        private void Walk(MimeEntity p_objEntity, Multipart p_objParent)
        {
            Multipart t_objMultipart = p_objEntity as Multipart;
            if (t_objMultipart != null)
            {
                foreach (MimeEntity t_objChild in t_objMultipart)
                    Walk(t_objChild, t_objMultipart);
                return;
            }
            MessagePart t_objMessagePart = p_objEntity as MessagePart;
            if (t_objMessagePart != null)
            {
                m_objAttachedMessages.Add(t_objMessagePart);
                return;
            }
            MimePart t_objPart = p_objEntity as MimePart;
            if (t_objPart == null || IsBody(t_objPart))
                return;
            MultipartRelated t_objRelated = p_objParent as MultipartRelated;
            if (t_objRelated != null && t_objRelated.Root != t_objPart)
                m_objRelated.Add(t_objPart);
            else
                m_objAttachments.Add(t_objPart);
        }

        private static bool IsBody(MimePart p_objPart)
        {
            return p_objPart is TextPart && !p_objPart.IsAttachment && p_objPart.FileName == null
                && (p_objPart.ContentType.IsMimeType("text", "plain") || p_objPart.ContentType.IsMimeType("text", "html"));
        }

        private static byte[] GetData(MimePart p_objPart)
        {
            using (MemoryStream t_objStream = new MemoryStream())
            {
                if (p_objPart.Content != null)
                    p_objPart.Content.DecodeTo(t_objStream);
                return t_objStream.ToArray();
            }
        }

        private static string FormatAddress(InternetAddress p_objAddress)
        {
            MailboxAddress t_objMailbox = p_objAddress as MailboxAddress;
            if (t_objMailbox != null && string.IsNullOrEmpty(t_objMailbox.Name))
                return t_objMailbox.Address;
            return p_objAddress.ToString();
        }

        public string Subject
        {
            get { return m_objMessage.Subject; }
        }

        /// <summary>The From address as "Name &lt;address&gt;".</summary>
        public string From
        {
            get { return m_objMessage.From.Count > 0 ? FormatAddress(m_objMessage.From[0]) : ""; }
        }

        public string FromAddress
        {
            get { return m_objMessage.From.Mailboxes.Select(m => m.Address).FirstOrDefault() ?? ""; }
        }

        public string FromName
        {
            get { return m_objMessage.From.Count > 0 ? m_objMessage.From[0].Name ?? "" : ""; }
        }

        public string ReplyTo
        {
            get { return m_objMessage.ReplyTo.Count > 0 ? FormatAddress(m_objMessage.ReplyTo[0]) : ""; }
        }

        /// <summary>The Date header in local time.</summary>
        public DateTime LocalDate
        {
            get { return m_objMessage.Date.LocalDateTime; }
        }

        /// <summary>The whole header block as text.</summary>
        public string Header
        {
            get { return m_objMessage.Headers.ToString(); }
        }

        /// <summary>Size in bytes of the message as MIME text.</summary>
        public int Size
        {
            get
            {
                using (MemoryStream t_objStream = new MemoryStream())
                {
                    m_objMessage.WriteTo(t_objStream);
                    return (int)t_objStream.Length;
                }
            }
        }

        public string GetHeaderField(string p_strName)
        {
            return m_objMessage.Headers[p_strName];
        }

        public bool HasHtmlBody()
        {
            return m_objMessage.HtmlBody != null;
        }

        public string GetHtmlBody()
        {
            return m_objMessage.HtmlBody;
        }

        public bool HasPlainTextBody()
        {
            return m_objMessage.TextBody != null;
        }

        public string GetPlainTextBody()
        {
            return m_objMessage.TextBody;
        }

        public int NumTo
        {
            get { return m_objMessage.To.Count; }
        }

        public int NumCC
        {
            get { return m_objMessage.Cc.Count; }
        }

        public int NumBcc
        {
            get { return m_objMessage.Bcc.Count; }
        }

        public string GetTo(int p_iIndex)
        {
            return FormatAddress(m_objMessage.To[p_iIndex]);
        }

        public string GetCC(int p_iIndex)
        {
            return FormatAddress(m_objMessage.Cc[p_iIndex]);
        }

        public string GetBcc(int p_iIndex)
        {
            return FormatAddress(m_objMessage.Bcc[p_iIndex]);
        }

        public int NumAttachments
        {
            get { return m_objAttachments.Count; }
        }

        public string GetAttachmentFilename(int p_iIndex)
        {
            return m_objAttachments[p_iIndex].FileName;
        }

        public byte[] GetAttachmentData(int p_iIndex)
        {
            return GetData(m_objAttachments[p_iIndex]);
        }

        public string GetAttachmentContentID(int p_iIndex)
        {
            return m_objAttachments[p_iIndex].ContentId;
        }

        public int NumRelatedItems
        {
            get { return m_objRelated.Count; }
        }

        public string GetRelatedFilename(int p_iIndex)
        {
            return m_objRelated[p_iIndex].FileName;
        }

        public byte[] GetRelatedData(int p_iIndex)
        {
            return GetData(m_objRelated[p_iIndex]);
        }

        public string GetRelatedContentID(int p_iIndex)
        {
            return m_objRelated[p_iIndex].ContentId;
        }

        public int NumAttachedMessages
        {
            get { return m_objAttachedMessages.Count; }
        }

        public string GetAttachedMessageFilename(int p_iIndex)
        {
            MessagePart t_objPart = m_objAttachedMessages[p_iIndex];
            if (t_objPart.ContentDisposition != null && t_objPart.ContentDisposition.FileName != null)
                return t_objPart.ContentDisposition.FileName;
            return t_objPart.ContentType.Name;
        }

        public Email GetAttachedMessage(int p_iIndex)
        {
            MessagePart t_objPart = m_objAttachedMessages[p_iIndex];
            return t_objPart.Message == null ? null : new Email(t_objPart.Message);
        }

        public void Dispose()
        {
            m_objMessage.Dispose();
        }
    }
}
