// Stand-in for MailBee.NET's MIME message (MailBee.Mime.MailMessage), composed with MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace MailBee.Mime
{
    public class EmailAddress
    {
        public string Email;
        public string DisplayName;
    }

    public class EmailAddressCollection
    {
        internal InternetAddressList m_objList = new InternetAddressList();

        /// <summary>Adds one address or a list of addresses.</summary>
        public void Add(string p_strAddresses)
        {
            InternetAddressList objParsed;
            if (InternetAddressList.TryParse(p_strAddresses ?? "", out objParsed))
            {
                m_objList.AddRange(objParsed);
            }
        }
    }

    public class AttachmentCollection
    {
        internal List<MimePart> m_objParts = new List<MimePart>();

        /// <summary>Reads the file now, so it may be deleted right after.</summary>
        public void Add(string p_strFilePath)
        {
            MimePart objPart = new MimePart(MimeTypes.GetMimeType(p_strFilePath))
            {
                Content = new MimeContent(new MemoryStream(File.ReadAllBytes(p_strFilePath))),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = Path.GetFileName(p_strFilePath)
            };
            m_objParts.Add(objPart);
        }
    }

    public class MailMessage : IDisposable
    {
        public string MessageID;
        public string Subject;
        public string BodyPlainText;
        public string BodyHtmlText;
        public DateTime Date;
        public DateTime DateSent;
        public EmailAddress From = new EmailAddress();
        public EmailAddressCollection To = new EmailAddressCollection();
        public EmailAddressCollection Cc = new EmailAddressCollection();
        public EmailAddressCollection Bcc = new EmailAddressCollection();
        public AttachmentCollection Attachments = new AttachmentCollection();

        /// <summary>Size in bytes of the message as it would be saved.</summary>
        public int Size
        {
            get
            {
                using (MemoryStream objStream = new MemoryStream())
                {
                    Build().WriteTo(objStream);
                    return (int)objStream.Length;
                }
            }
        }

        /// <summary>The header section of the message as it would be saved.</summary>
        public string RawHeader
        {
            get { return Build().Headers.ToString(); }
        }

        public void SaveMessage(string p_strFilePath)
        {
            Build().WriteTo(p_strFilePath);
        }

        public void Dispose()
        {
        }

        private MimeMessage Build()
        {
            MimeMessage objMessage = new MimeMessage();
            if (!string.IsNullOrEmpty(From.Email))
            {
                objMessage.From.Add(new MailboxAddress(From.DisplayName ?? "", From.Email));
            }
            objMessage.To.AddRange(To.m_objList);
            objMessage.Cc.AddRange(Cc.m_objList);
            objMessage.Bcc.AddRange(Bcc.m_objList);
            objMessage.Subject = Subject ?? "";
            if (!string.IsNullOrEmpty(MessageID))
            {
                objMessage.MessageId = MessageID.Trim('<', '>');
            }
            DateTime dtDate = DateSent != DateTime.MinValue ? DateSent : Date;
            if (dtDate != DateTime.MinValue)
            {
                objMessage.Date = dtDate;
            }
            BodyBuilder objBody = new BodyBuilder();
            objBody.TextBody = BodyPlainText;
            objBody.HtmlBody = BodyHtmlText;
            foreach (MimePart objPart in Attachments.m_objParts)
            {
                objBody.Attachments.Add(objPart);
            }
            objMessage.Body = objBody.ToMessageBody();
            return objMessage;
        }
    }
}
