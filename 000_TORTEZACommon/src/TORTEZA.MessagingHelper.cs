// The maker's mail helpers: a Mail written to and read back from an .eml file (through MimeKit),
// its MD5 key and the readable text of an appointment's recurrence.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MimeKit;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Converts between the Mail model and MIME messages through MimeKit. Writing builds a
    /// MimeMessage from a Mail, recursing into embedded mails, and saves it with CRLF line ends.
    /// Reading loads an .eml, fills a Mail and recurses into attached messages, leaving the result
    /// in the public m_objMail; a caller may preset that field and should read it only after a true
    /// return. Address lists cross between the two as "; "-joined text, quoted so that they parse
    /// back. Failures in either direction are caught and returned as false, and GetMD5Value and
    /// SetRecurrenceString share no state with the conversion.
    /// </summary>
    public class MailManipulator
    {
        /// The mail the last MailHeaderPropertiesMapping* call read; null when that read failed.
        public Mail m_objMail;

        /// <summary>
        /// Writes the mail, its attachments and embedded mails as an .eml file at p_strEmlPath.
        /// </summary>
        public bool convertEmailItemToEml(ref Mail p_objMail, string p_strEmlPath, string p_strTempFolder)
        {
            try
            {
                // Clone gives a copy whose line-ending setting can change without touching the
                // library's shared default options.
                FormatOptions l_objOptions = FormatOptions.Default.Clone();
                l_objOptions.NewLineFormat = NewLineFormat.Dos;
                // Any failure while building or writing, such as a bad path, lands in the catch
                // below as false, and no exception reaches the caller.
                CreateMimeMessage(p_objMail).WriteTo(l_objOptions, p_strEmlPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the .eml into m_objMail (kept when set beforehand, so its ID stays), with its
        /// attachments except those the filter leaves out; embedded mails become Mail objects.
        /// </summary>
        public bool MailHeaderPropertiesMapping(string p_strEmlPath, string p_strFolderPath, string p_strTempFolder, AttachFilterOptions p_objAttachFilter)
        {
            try
            {
                MimeMessage l_objMessage = MimeMessage.Load(p_strEmlPath);
                if (m_objMail == null)
                    m_objMail = new Mail();
                // FillMail overwrites only the fields it maps; on a reused Mail, others such as
                // UnRead, MD5 or m_objMailID keep their values, including those left from an
                // earlier read on this instance.
                FillMail(m_objMail, l_objMessage, p_objAttachFilter);
                // This is the byte length of the .eml file on disk, not of the decoded content;
                // the unchecked cast from long wraps for files past int.MaxValue bytes.
                m_objMail.Size = (int)new FileInfo(p_strEmlPath).Length;
                // A null path leaves the folder path already on the Mail, which is how the
                // single-path overload below keeps it.
                if (p_strFolderPath != null)
                    m_objMail.m_strFolderPath = p_strFolderPath;
                return true;
            }
            catch (Exception)
            {
                // A Mail set beforehand is dropped as well, so it must be set again before a retry
                // if its ID should survive.
                m_objMail = null;
                return false;
            }
        }

        /// <summary>
        /// Reads with no folder path and no filter, so every attachment is kept and the folder path
        /// stays as it was.
        /// </summary>
        public bool MailHeaderPropertiesMappingUsingChilkat(string p_strEmlPath, string p_strDestinationPath, string p_strTempFolder)
        {
            return MailHeaderPropertiesMapping(p_strEmlPath, null, p_strTempFolder, null);
        }

        /// <summary>
        /// MD5 (hex) of the fields that tell one mail from another: ID, subject, sender,
        /// recipients, sent time, bodies and attachment names and sizes.
        /// </summary>
        public string GetMD5Value(Mail p_objMail)
        {
            // Fields are separated by '|'; a null field appends nothing, so a null subject and an
            // empty subject give the same key.
            StringBuilder l_objKey = new StringBuilder();
            // SentOn enters as its tick count, which ignores DateTimeKind, so one moment held once
            // as local time and once as UTC yields two different keys.
            l_objKey.Append(p_objMail.InternetMessageID).Append('|').Append(p_objMail.Subject).Append('|')
                .Append(p_objMail.SenderEmailAddress).Append('|').Append(p_objMail.To).Append('|')
                .Append(p_objMail.CC).Append('|').Append(p_objMail.BCC).Append('|')
                .Append(p_objMail.SentOn.Ticks).Append('|').Append(p_objMail.Body).Append('|').Append(p_objMail.HTMLBody);
            // Each attachment adds "|name:length", with 0 for a null byte array; order counts, so
            // the same attachments listed differently hash differently.
            if (p_objMail.Attachments != null)
            {
                foreach (Attachment l_objAttachment in p_objMail.Attachments.OfType<Attachment>())
                    l_objKey.Append('|').Append(l_objAttachment.FileName).Append(':').Append(l_objAttachment.AsArray == null ? 0 : l_objAttachment.AsArray.Length);
            }
            using (MD5 l_objMD5 = MD5.Create())
            {
                byte[] l_bytHash = l_objMD5.ComputeHash(Encoding.UTF8.GetBytes(l_objKey.ToString()));
                // BitConverter writes dash-separated uppercase hex pairs, and removing the dashes
                // leaves the 32-character digest.
                return BitConverter.ToString(l_bytHash).Replace("-", "");
            }
        }

        /// <summary>
        /// Sets RecurrenceString to a sentence such as "Occurs every 2 weeks on Monday,Friday
        /// effective 1/5/2024 until 3/1/2024 from 9:00 AM to 10:00 AM".
        /// </summary>
        public void SetRecurrenceString(ref AppointmentItem p_objAppointmentItem)
        {
            Recurrence l_objRec = p_objAppointmentItem.RecurrenceObject;
            // Here and at every early return below, RecurrenceString is left as it was rather than
            // cleared.
            if (!p_objAppointmentItem.IsRecurring || l_objRec == null)
                return;
            int l_iInterval = 1;
            bool l_blNoEnd = true;
            string l_strUnit = null, l_strOn = null;
            switch (l_objRec.RecurrencePattern)
            {
                case RecType.Daily:
                    if (l_objRec.DailyRecurrence == null) return;
                    l_iInterval = l_objRec.DailyRecurrence.Interval;
                    l_blNoEnd = l_objRec.DailyRecurrence.NoEndDate;
                    // With EveryWeekDay the unit becomes "weekday" and the interval is forced to
                    // 1, giving "Occurs every weekday" whatever Interval holds.
                    l_strUnit = l_objRec.DailyRecurrence.EveryWeekDay ? "weekday" : "day";
                    if (l_objRec.DailyRecurrence.EveryWeekDay) l_iInterval = 1;
                    break;
                case RecType.Weekly:
                    if (l_objRec.WeeklyRecurrence == null) return;
                    l_iInterval = l_objRec.WeeklyRecurrence.Interval;
                    l_blNoEnd = l_objRec.WeeklyRecurrence.NoEndDate;
                    l_strUnit = "week";
                    l_strOn = DayNames(l_objRec.WeeklyRecurrence.WeekDays);
                    break;
                case RecType.Monthly:
                    Monthly l_objMonthly = l_objRec.MonthlyRecurrence;
                    if (l_objMonthly == null) return;
                    l_iInterval = l_objMonthly.Interval;
                    l_blNoEnd = l_objMonthly.NoEndDate;
                    l_strUnit = "month";
                    // A set DayOfMonth wins and reads "day 15"; the Week_Day names are used only
                    // when it is empty.
                    l_strOn = string.IsNullOrEmpty(l_objMonthly.DayOfMonth) ? DayNames(l_objMonthly.Week_Day) : "day " + l_objMonthly.DayOfMonth;
                    break;
                case RecType.Yearly:
                    Yearly l_objYearly = l_objRec.YearlyRecurrence;
                    if (l_objYearly == null) return;
                    l_iInterval = l_objYearly.Interval;
                    l_blNoEnd = l_objYearly.NoEndDate;
                    l_strUnit = "year";
                    // The month enum name comes first, then either DayOfMonth or the week and
                    // weekday enum names, all printed through ToString.
                    l_strOn = l_objYearly.MonthOfYearEnum + " " + (string.IsNullOrEmpty(l_objYearly.DayOfMonth) ? l_objYearly.WeekEnum + " " + l_objYearly.WeekDaysEnum : l_objYearly.DayOfMonth);
                    break;
                default:
                    return;
            }
            // Only an interval above 1 gets a number and a plural: 3 and "day" give "3 days",
            // while 1, 0 or a negative interval give just "day". Dates and times use the current
            // culture's short formats, and "until" appears only when NoEndDate is false.
            p_objAppointmentItem.RecurrenceString = "Occurs every " + (l_iInterval > 1 ? l_iInterval + " " + l_strUnit + "s" : l_strUnit)
                + (string.IsNullOrEmpty(l_strOn) ? "" : " on " + l_strOn)
                + " effective " + l_objRec.RecurrenceStartDate.ToShortDateString()
                + (l_blNoEnd ? "" : " until " + l_objRec.RecurrenceEndDate.ToShortDateString())
                + " from " + p_objAppointmentItem.Start.ToShortTimeString() + " to " + p_objAppointmentItem.End.ToShortTimeString();
        }

        /// "1;3;5" (0 = Sunday) gives "Monday,Wednesday,Friday"; other text stays as it is.
        private static string DayNames(string p_strDays)
        {
            if (string.IsNullOrEmpty(p_strDays))
                return null;
            int l_iDay;
            // Entries are split on ';' or ',', then trimmed, and numbers 0 to 6 become DayOfWeek
            // names, so "2, 9, x" gives "Tuesday,9,x".
            return string.Join(",", p_strDays.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(d => int.TryParse(d.Trim(), out l_iDay) && l_iDay >= 0 && l_iDay < 7 ? ((DayOfWeek)l_iDay).ToString() : d.Trim()));
        }

        private static MimeMessage CreateMimeMessage(Mail p_objMail)
        {
            MimeMessage l_objMessage = new MimeMessage();
            // With both a name and an address the sender becomes "Name" <address>, with quotes
            // inside the name removed; with either one missing, only the address is used, so a
            // name without an address adds no sender.
            AddAddresses(l_objMessage.From, string.IsNullOrEmpty(p_objMail.SenderName) || string.IsNullOrEmpty(p_objMail.SenderEmailAddress)
                ? p_objMail.SenderEmailAddress : "\"" + p_objMail.SenderName.Replace("\"", "") + "\" <" + p_objMail.SenderEmailAddress + ">");
            AddAddresses(l_objMessage.To, p_objMail.To);
            AddAddresses(l_objMessage.Cc, p_objMail.CC);
            AddAddresses(l_objMessage.Bcc, p_objMail.BCC);
            AddAddresses(l_objMessage.ReplyTo, p_objMail.ReplyTo);
            l_objMessage.Subject = p_objMail.Subject ?? string.Empty;
            // default(DateTime) counts as unset, leaving the Date to the library; any other value
            // converts to DateTimeOffset, where an unspecified kind counts as local time.
            if (p_objMail.SentOn != default(DateTime))
                l_objMessage.Date = p_objMail.SentOn;
            if (!string.IsNullOrEmpty(p_objMail.InternetMessageID))
                l_objMessage.MessageId = p_objMail.InternetMessageID.Trim().Trim('<', '>');

            BodyBuilder l_objBuilder = new BodyBuilder();
            l_objBuilder.TextBody = p_objMail.Body;
            l_objBuilder.HtmlBody = p_objMail.HTMLBody;
            if (p_objMail.Attachments != null)
            {
                foreach (Attachment l_objAttachment in p_objMail.Attachments.OfType<Attachment>())
                {
                    string l_strName = l_objAttachment.FileName ?? l_objAttachment.DisplayName ?? "attachment";
                    Mail l_objEmbedded = l_objAttachment.EmbeddedMessage as Mail;
                    // Only a flagged attachment whose EmbeddedMessage is a Mail becomes a nested
                    // message built by this same method, so nesting goes as deep as the data does.
                    // Any other object, or a flag set without a Mail, is written as plain bytes.
                    if (l_objAttachment.IsEmbeded && l_objEmbedded != null)
                    {
                        MessagePart l_objPart = new MessagePart { Message = CreateMimeMessage(l_objEmbedded) };
                        l_objPart.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = l_strName };
                        l_objBuilder.Attachments.Add(l_objPart);
                    }
                    else
                    {
                        // The content type follows the file name, and a null byte array gives an
                        // empty part instead of failing.
                        MimePart l_objPart = (MimePart)l_objBuilder.Attachments.Add(l_strName, l_objAttachment.AsArray ?? new byte[0]);
                        l_objPart.ContentTransferEncoding = ContentEncoding.Base64;
                        if (!string.IsNullOrEmpty(l_objAttachment.ContentID))
                            l_objPart.ContentId = l_objAttachment.ContentID.Trim('<', '>');
                    }
                }
            }
            // ToMessageBody picks the structure from what was filled: text, HTML or both as
            // alternatives, wrapped together with the attachments when there are any.
            l_objMessage.Body = l_objBuilder.ToMessageBody();
            return l_objMessage;
        }

        /// Adds the addresses of a "a; b" or "a, b" list; entries that do not parse are left out.
        private static void AddAddresses(InternetAddressList p_objList, string p_strAddresses)
        {
            if (string.IsNullOrWhiteSpace(p_strAddresses))
                return;
            // Only ';' splits here and commas are left to TryParse. An entry that fails to parse
            // is dropped whole, so one bad address in a comma run loses its neighbours in that
            // run.
            foreach (string l_strEntry in p_strAddresses.Split(';'))
            {
                InternetAddressList l_objParsed;
                if (InternetAddressList.TryParse(l_strEntry, out l_objParsed))
                    p_objList.AddRange(l_objParsed);
            }
        }

        private static string JoinAddresses(InternetAddressList p_objList)
        {
            // An empty list yields null, which AddAddresses treats as nothing, so a missing header
            // stays missing across a read and a write. A name such as Sales, East is quoted,
            // giving "Sales, East" <addr>, so that TryParse reads it as one mailbox.
            return p_objList.Count == 0 ? null : string.Join("; ", p_objList.Mailboxes.Select(m => string.IsNullOrEmpty(m.Name) ? m.Address
                : (m.Name.IndexOfAny(new char[] { ',', ';', '"', '<', '>' }) < 0 ? m.Name : "\"" + m.Name.Replace("\"", "") + "\"") + " <" + m.Address + ">"));
        }

        private static void FillMail(Mail p_objMail, MimeMessage p_objMessage, AttachFilterOptions p_objAttachFilter)
        {
            // Only the first From mailbox is kept; a message without one leaves the sender name
            // and address null.
            MailboxAddress l_objFrom = p_objMessage.From.Mailboxes.FirstOrDefault();
            p_objMail.SenderName = l_objFrom != null ? l_objFrom.Name : null;
            p_objMail.SenderEmailAddress = l_objFrom != null ? l_objFrom.Address : null;
            p_objMail.To = JoinAddresses(p_objMessage.To);
            p_objMail.CC = JoinAddresses(p_objMessage.Cc);
            p_objMail.BCC = JoinAddresses(p_objMessage.Bcc);
            p_objMail.ReplyTo = JoinAddresses(p_objMessage.ReplyTo);
            p_objMail.Subject = p_objMessage.Subject;
            p_objMail.SentOn = p_objMessage.Date.LocalDateTime;
            // The .eml offers no separate received time here, so the sent time stands in for both.
            p_objMail.ReceivedDateTime = p_objMail.SentOn;
            p_objMail.InternetMessageID = p_objMessage.Headers[HeaderId.MessageId];
            p_objMail.Body = p_objMessage.TextBody;
            p_objMail.HTMLBody = p_objMessage.HtmlBody;
            p_objMail.TransportMessageHeader = string.Concat(p_objMessage.Headers.Select(h => h.ToString() + "\r\n"));
            // A fresh list replaces any attachments the Mail held, so a reused Mail never mixes
            // old attachments with new ones.
            p_objMail.Attachments = new ArrayList();
            foreach (MimeEntity l_objEntity in p_objMessage.BodyParts)
            {
                TextPart l_objText = l_objEntity as TextPart;
                // Text parts with no attachment disposition and no file name are the bodies
                // already copied above; a text part that carries a file name is kept as an
                // attachment.
                if (l_objText != null && !l_objText.IsAttachment && string.IsNullOrEmpty(l_objText.FileName))
                    continue;
                string l_strName = l_objEntity.ContentDisposition != null && l_objEntity.ContentDisposition.FileName != null
                    ? l_objEntity.ContentDisposition.FileName : l_objEntity.ContentType.Name;
                MessagePart l_objMessagePart = l_objEntity as MessagePart;
                if (l_objMessagePart != null)
                    l_strName = l_strName ?? (l_objMessagePart.Message.Subject ?? "message") + ".eml";
                if (p_objAttachFilter != null && p_objAttachFilter.Excludes(l_strName))
                    continue;
                Attachment l_objAttachment = new Attachment();
                l_objAttachment.FileName = l_strName;
                l_objAttachment.DisplayName = l_strName;
                l_objAttachment.Extension = l_strName == null ? null : Path.GetExtension(l_strName);
                l_objAttachment.ContentID = l_objEntity.ContentId;
                using (MemoryStream l_objStream = new MemoryStream())
                {
                    if (l_objMessagePart != null)
                    {
                        Mail l_objEmbedded = new Mail();
                        // The nested Mail goes through this same method with the same filter, so
                        // its attachments meet the same exclusions at every depth.
                        FillMail(l_objEmbedded, l_objMessagePart.Message, p_objAttachFilter);
                        l_objAttachment.IsEmbeded = true;
                        l_objAttachment.EmbeddedMessage = l_objEmbedded;
                        // For an embedded message, the attachment bytes are the whole message as
                        // MIME text.
                        l_objMessagePart.Message.WriteTo(l_objStream);
                    }
                    else if (l_objEntity is MimePart && ((MimePart)l_objEntity).Content != null)
                    {
                        ((MimePart)l_objEntity).Content.DecodeTo(l_objStream);
                    }
                    // A part with no content leaves the stream empty, so AsArray becomes a
                    // zero-length array rather than null and FileSize is 0.
                    l_objAttachment.AsArray = l_objStream.ToArray();
                }
                l_objAttachment.FileSize = l_objAttachment.AsArray.Length;
                p_objMail.Attachments.Add(l_objAttachment);
            }
        }
    }
}
