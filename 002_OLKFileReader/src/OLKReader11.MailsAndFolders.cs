/*
 * Converts one stored email record into the messaging library's Mail object, and finds the mail
 * folders of a store. SysMapEmailProperties copies the record's header, recipient, body, flag and
 * attachment fields. It loads each attachment's bytes from numbered files, found by
 * getAttachmentSourceFilePath or a dictionary lookup. It then writes the message source as an EML
 * file and hands it to ConvertEmlToMailObj, whose parsed values override the earlier ones. Folder
 * discovery reads *.olk14Folder files four directory levels deep into m_objHshTable, then raises
 * waiting folders in rounds, tracked through lstWaitingFolders and lstraisedFolders. Most methods
 * catch and log their own exceptions and return whatever they have built so far.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using System.Text;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using System.Data.OleDb;
using Microsoft.Win32;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
namespace OLKFileReader
{
    public partial class OLKReader11 : IOLKReader, IReader2
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ExtractEmail(string p_strEmailAddress)
        {
            try
            {
                if (p_strEmailAddress.Contains('<') && p_strEmailAddress.Contains('>'))
                {
                    int iLoIdx = p_strEmailAddress.IndexOf('<') + 1;
                    int iHiIdx = p_strEmailAddress.IndexOf('>');
                    // When '>' comes before '<', as in "a>b<c", the low index (4) is not below the
                    // high one (1) and no substring is taken. "<>" also stays as it is, since both
                    // indexes are 1.
                    if (iLoIdx < iHiIdx)
                        p_strEmailAddress = p_strEmailAddress.Substring(iLoIdx, iHiIdx - iLoIdx);
                }
            }
            catch (Exception)
            {
            }
            return p_strEmailAddress;
        }

        /// <summary>
        /// Fills sysEmail from f_objEmailItem in a fixed order: subject and sender, sent-on-behalf,
        /// recipients, body format, importance, dates and flags, attachments, size, and finally the
        /// message source. The message source step runs last because ConvertEmlToMailObj overwrites
        /// recipients, sender, subject, size, body and, when the EML has attachments, the
        /// attachment list built here. Any exception outside the inner try blocks is logged and
        /// ends the mapping, leaving sysEmail partly filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SysMapEmailProperties(ref TORTEZA.SysMessagingItems.Mail sysEmail, ref EmailItem f_objEmailItem)
        {
            // Running sum of FileSize over every attachment added below. It feeds the Size
            // computed after the attachment loop.
            Int32 l_intAttachmentSize = 0;
            string l_SentOnBehalfOfEmailAddress = "";
            try
            {
                sysEmail.Subject = f_objEmailItem.Subject;
                sysEmail.ConversationTopic = f_objEmailItem.ConversationTopic;
                //SenderName and SenderEmailAddress
                string[] arrSenderAddress = null;
                if (!String.IsNullOrEmpty(f_objEmailItem.From))
                {
                    arrSenderAddress = f_objEmailItem.From.Split('<');
                    if (!String.IsNullOrEmpty(arrSenderAddress[0]))
                    {
                        sysEmail.SenderName = arrSenderAddress[0];
                    }
                    if (arrSenderAddress.Length == 2 && !String.IsNullOrEmpty(arrSenderAddress[1]))
                    {
                        sysEmail.SenderEmailAddress = arrSenderAddress[1].Replace(">", "");
                        sysEmail.SenderEmailAddress = sysEmail.SenderEmailAddress.TrimEnd(';');
                    }
                }

                // Exceptions in this block are swallowed, so a bad sent-on-behalf value does not
                // stop the recipient, body and attachment mapping that follows.
                try
                {
                    if (!String.IsNullOrEmpty(f_objEmailItem.SentOnBehalfOfEmailAddress))
                    {
                        l_SentOnBehalfOfEmailAddress = ExtractEmail(f_objEmailItem.SentOnBehalfOfEmailAddress);
                    }
                    // When the delegate's extracted address equals the sender address, only a
                    // display name that differs from the sender name is recorded. Otherwise both
                    // the delegate name and address are copied.
                    if (sysEmail.SenderEmailAddress.Equals(l_SentOnBehalfOfEmailAddress))
                    {
                        string[] arrSentOnBehalfOfName = null;
                        if (!String.IsNullOrEmpty(l_SentOnBehalfOfEmailAddress) && f_objEmailItem.SentOnBehalfOfEmailAddress.Contains('<'))
                        {
                            arrSentOnBehalfOfName = f_objEmailItem.SentOnBehalfOfEmailAddress.Split('<');
                            if (!String.IsNullOrEmpty(arrSentOnBehalfOfName[0]) && !arrSentOnBehalfOfName[0].Equals(sysEmail.SenderName))
                            {
                                sysEmail.SentOnBehalfOfName = arrSentOnBehalfOfName[0];
                            }
                        }
                    }
                    else
                    {
                        string[] arrSentOnBehalfOfName_ = null;
                        if (!String.IsNullOrEmpty(l_SentOnBehalfOfEmailAddress))
                        {
                            if (f_objEmailItem.SentOnBehalfOfEmailAddress.Contains('<'))
                            {
                                arrSentOnBehalfOfName_ = f_objEmailItem.SentOnBehalfOfEmailAddress.Split('<');
                                if (!String.IsNullOrEmpty(arrSentOnBehalfOfName_[0]))
                                {
                                    sysEmail.SentOnBehalfOfName = arrSentOnBehalfOfName_[0];
                                }
                                if (arrSentOnBehalfOfName_.Length == 2 && !String.IsNullOrEmpty(arrSentOnBehalfOfName_[1]))
                                {
                                    sysEmail.SentOnBehalfOfEmailAddress = arrSentOnBehalfOfName_[1].Replace(">", "");
                                    sysEmail.SentOnBehalfOfEmailAddress = sysEmail.SentOnBehalfOfEmailAddress.TrimEnd(';');
                                }
                            }
                            else
                            {
                                // Without '<', the whole raw value is taken as the delegate
                                // address and no delegate name is set.
                                sysEmail.SentOnBehalfOfEmailAddress = f_objEmailItem.SentOnBehalfOfEmailAddress;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                if (f_objEmailItem.To != null)
                {
                    // A space is inserted before each '<' and trailing semicolons are dropped, so
                    // "A<a@x>;B<b@y>;" becomes "A <a@x>;B <b@y>". CC and BCC below follow the same
                    // rule.
                    sysEmail.To = f_objEmailItem.To.Replace("<", " <");
                    sysEmail.To = sysEmail.To.TrimEnd(';');
                }
                //CC
                if (f_objEmailItem.CC != null)
                {
                    sysEmail.CC = f_objEmailItem.CC.Replace("<", " <");
                    sysEmail.CC = sysEmail.CC.TrimEnd(';');
                }
                //BCC
                if (f_objEmailItem.Bcc != null)
                {
                    sysEmail.BCC = f_objEmailItem.Bcc.Replace("<", " <");
                    sysEmail.BCC = sysEmail.BCC.TrimEnd(';');
                }
                sysEmail.UnRead = f_objEmailItem.Unread;
                //Categories
                if (!string.IsNullOrEmpty(f_objEmailItem.Categories))
                {
                    sysEmail.Categories = f_objEmailItem.Categories.TrimEnd(';');
                }
                //Body can be of 3 types. 1)case of RTF, 2)case of HTML, 3) Rest of the types are text body
                //case of RTF
                if (!String.IsNullOrEmpty(f_objEmailItem.Body) && f_objEmailItem.Body.ToUpper().Contains("{\\RTF"))
                {
                    sysEmail.BodyFormat = (int)BodyFormat.e_RTFFormat;
                    sysEmail.RTFBody = f_objEmailItem.Body;
                }
                else
                {
                    if (!String.IsNullOrEmpty(f_objEmailItem.Body) && (f_objEmailItem.Body.ToUpper().Contains("HTML") || f_objEmailItem.Body.ToUpper().Contains("</FONT>") || f_objEmailItem.Body.ToUpper().Contains("</DIV>") || f_objEmailItem.Body.ToUpper().Contains("</SPAN>")))
                    {
                        sysEmail.BodyFormat = (int)BodyFormat.e_HTMLFormat;
                        sysEmail.HTMLBody = f_objEmailItem.Body;
                    }
                    else
                    {
                        sysEmail.BodyFormat = (int)BodyFormat.e_TextFormat;
                        sysEmail.Body = f_objEmailItem.Body;
                    }
                }
                //Imp.
                if (!String.IsNullOrEmpty(f_objEmailItem.Importance))
                {
                    // Only the codes "4" and "2" are mapped, to low and high. Any other value
                    // leaves the Mail object's importance as it was.
                    switch (f_objEmailItem.Importance)
                    {
                        case "4":
                            sysEmail.Importance = (int)MessageImportance.e_Low;
                            break;
                        case "2":
                            sysEmail.Importance = (int)MessageImportance.e_High;
                            break;
                    }
                }

                ((GenericMessageItem)sysEmail).m_objIPMClassType = IPMClassType.e_Mail;

                sysEmail.ReceivedDateTime = f_objEmailItem.ReceivedTime;
                sysEmail.SentOn = f_objEmailItem.SentTime;
                sysEmail.LastModificationTime = f_objEmailItem.LastModificationTime;
                // ReminderTime is copied only when a reminder is set, while the three flag dates
                // are copied unconditionally.
                if (f_objEmailItem.ReminderSet == true)
                    sysEmail.ReminderTime = f_objEmailItem.ReminderTime;
                sysEmail.FlagCompleted = f_objEmailItem.CompletedTime;
                sysEmail.FlagStartBy = f_objEmailItem.FlagStartBy;
                sysEmail.FlagDueBy = f_objEmailItem.FlagDueBy;

                // DateTime.MinValue marks an unset date here, so any real flag date or a set
                // reminder marks the item for follow-up. A completed time makes the status
                // complete; otherwise it is marked.
                if (f_objEmailItem.FlagStartBy > DateTime.MinValue || f_objEmailItem.FlagDueBy > DateTime.MinValue || f_objEmailItem.CompletedTime > DateTime.MinValue || f_objEmailItem.ReminderSet)
                {
                    sysEmail.FlagRequest = "Follow up";
                    if (f_objEmailItem.CompletedTime > DateTime.MinValue)
                    {
                        sysEmail.FlagStatus = (int)FollowupFlagStatus.e_Complete;
                    }
                    else
                    {
                        sysEmail.FlagStatus = (int)FollowupFlagStatus.e_Marked;
                    }
                }

                sysEmail.ReminderSet = f_objEmailItem.ReminderSet;
                sysEmail.InternetMessageID = f_objEmailItem.MessageId;
                sysEmail.TransportMessageHeader = f_objEmailItem.HeaderInfo;

                //Mapping Attachment Properties 
                if (!String.IsNullOrEmpty(f_objEmailItem.AttachmentCount))
                {
                    string[] arrAttachmentNames = null;
                    string[] arrAttachmentSourceFileName = null;

                    // The count is a string, and Int32.Parse throws on non-numeric text, which
                    // sends control to the outer catch and ends the mapping. Names and source
                    // numbers are ';'-separated lists matched to attachments by position:
                    // ";a.txt;b.pdf" trims to "a.txt;b.pdf" and splits into two entries.
                    int intAttachmentNameCount = Int32.Parse(f_objEmailItem.AttachmentCount);
                    if (!String.IsNullOrEmpty(f_objEmailItem.AttachmentName))
                    {
                        arrAttachmentNames = f_objEmailItem.AttachmentName.TrimStart(';').Split(';');
                    }

                    if (!String.IsNullOrEmpty(f_objEmailItem.AttachmentSourceFileNo))
                    {
                        arrAttachmentSourceFileName = f_objEmailItem.AttachmentSourceFileNo.TrimStart(';').Split(';');
                    }

                    ((GenericMessageItem)sysEmail).Attachments = new ArrayList(intAttachmentNameCount);
                    // The loop runs AttachmentCount times, whatever the number of names listed. A
                    // missing name at some index throws inside the inner try and leaves that
                    // attachment without a name or extension.
                    for (int intCount = 0; intCount < intAttachmentNameCount; intCount++)
                    {
                        Attachment l_objAttachmentItem = new Attachment();
                        try
                        {
                            if (arrAttachmentNames != null)
                            {
                                l_objAttachmentItem.FileName = arrAttachmentNames[intCount];
                                l_objAttachmentItem.DisplayName = arrAttachmentNames[intCount];
                                string str = arrAttachmentNames[intCount];
                                if (str.Contains("."))
                                {
                                    // Everything before the last '.' is removed, keeping the dot,
                                    // so "report.v2.pdf" yields ".pdf". Names without a dot get no
                                    // extension.
                                    str = str.Remove(0, str.LastIndexOf('.'));
                                    l_objAttachmentItem.Extension = str;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }

                        // The attachment ID reuses the mail's folder and mail IDs, so
                        // sysEmail.m_objMailID must already be set when this method runs. The loop
                        // index doubles as the attachment number.
                        AttachmentID attachmentID = new AttachmentID(m_strReaderID, m_strMailBoxID, ((GenericItemID)sysEmail.m_objMailID).m_objFolderID.m_strFolderID
                            , sysEmail.m_objMailID.m_strMailID, intCount.ToString());
                        attachmentID.m_strAttachmentID = intCount.ToString();
                        l_objAttachmentItem.Attachment_ID = attachmentID;

                        if (arrAttachmentSourceFileName != null)
                        {
                            l_objAttachmentItem.PathName = arrAttachmentSourceFileName[intCount];
                            l_objAttachmentItem.SourceFileName = "";
                            // An empty m_dicAllOlkFilePaths means the source file is found by
                            // scanning the store's numbered folders on disk. Otherwise the
                            // dictionary-based lookup is used.
                            if (m_dicAllOlkFilePaths.Count == 0)
                            {
                                l_objAttachmentItem.SourceFileName = getAttachmentSourceFilePath(f_objEmailItem.olkFilePath, l_objAttachmentItem.PathName);
                            }
                            else
                            {
                                l_objAttachmentItem.SourceFileName = getAttachmentSourceFilePathFromDictionary(f_objEmailItem.olkFilePath, l_objAttachmentItem.PathName);
                            }
                        }

                        // Without a resolved source path the attachment is still added, but no
                        // bytes are loaded for it.
                        if (!string.IsNullOrEmpty(l_objAttachmentItem.SourceFileName))
                        {
                            byte[] larrDestBuffer = null;
                            byte[] buffer = File.ReadAllBytes(l_objAttachmentItem.SourceFileName);

                            //Getting index of attachment data from the attachment source file
                            int iAttachIndex = Search(buffer, btPattern);

                            // The bytes before the match form a prefix that is searched for a
                            // base64 marker. When Search finds nothing it returns -1, Math.Max
                            // makes the prefix empty, the marker test fails, and the data is taken
                            // from offset 40 below.
                            byte[] temp = new byte[Math.Max(iAttachIndex, 0)];
                            Array.Copy(buffer, 0, temp, 0, temp.Length);

                            //To check whether attachment data is base64 encoded
                            if (ASCIIEncoding.UTF8.GetString(temp, 0, temp.Length).Contains("Content-transfer-encoding: base64"))
                            {
                                // The data starts two bytes after the match start. With a match at
                                // 120 in a 1000-byte file, bytes 122 to 999 are decoded as base64
                                // text, or in the raw branch copied as they are, giving an
                                // 878-byte attachment.
                                iAttachIndex = iAttachIndex + 2;
                                larrDestBuffer = Convert.FromBase64String(ASCIIEncoding.UTF8.GetString(buffer, iAttachIndex, buffer.Length - iAttachIndex));
                                l_objAttachmentItem.AsArray = larrDestBuffer;
                                l_objAttachmentItem.FileSize = larrDestBuffer.Length;
                            }
                            else
                            {
                                if (iAttachIndex >= 1)
                                {
                                    iAttachIndex = iAttachIndex + 2;
                                    byte[] larrDestBuffer1 = new byte[buffer.Length - iAttachIndex];
                                    Array.Copy(buffer, iAttachIndex, larrDestBuffer1, 0, buffer.Length - iAttachIndex);
                                    l_objAttachmentItem.AsArray = larrDestBuffer1;
                                    l_objAttachmentItem.FileSize = larrDestBuffer1.Length;
                                    larrDestBuffer1 = null;
                                }
                                else
                                {
                                    // Reached when the pattern is missing or sits at offset 0. The
                                    // first 40 bytes are skipped and the rest becomes the
                                    // attachment data.
                                    byte[] larrDestBuffer1 = new byte[buffer.Length - 40];
                                    Array.Copy(buffer, 40, larrDestBuffer1, 0, buffer.Length - 40);
                                    l_objAttachmentItem.AsArray = larrDestBuffer1;
                                    l_objAttachmentItem.FileSize = larrDestBuffer1.Length;
                                    larrDestBuffer1 = null;
                                }
                            }

                            larrDestBuffer = null;
                            buffer = null;
                            temp = null;
                        }

                        // An ".eml" attachment, in any letter case, is written to a GUID-named
                        // file in m_strDestFolderPath and parsed into EmbeddedMessage. The
                        // temporary file is then deleted again.
                        if (!string.IsNullOrEmpty(l_objAttachmentItem.Extension) && l_objAttachmentItem.Extension.ToLower() == ".eml")
                        {
                            l_objAttachmentItem.IsEmbeded = true;
                            string emlpath = m_strDestFolderPath + Path.DirectorySeparatorChar + System.Guid.NewGuid().ToString() + ".eml";
                            File.WriteAllBytes(emlpath, l_objAttachmentItem.AsArray);

                            MailManipulator l_objMailManipulator = new MailManipulator();
                            l_objMailManipulator.MailHeaderPropertiesMappingUsingChilkat(emlpath, m_strDestFolderPath, m_strDestFolderPath);
                            if (l_objMailManipulator.m_objMail != null)
                            {
                                l_objAttachmentItem.EmbeddedMessage = l_objMailManipulator.m_objMail;
                            }
                            if (File.Exists(emlpath))
                            {
                                File.Delete(emlpath);
                            }
                        }
                        // FileSize was set from the extracted bytes, so the total counts decoded
                        // sizes rather than the stored files' lengths.
                        l_intAttachmentSize = l_intAttachmentSize + l_objAttachmentItem.FileSize;
                        ((GenericMessageItem)sysEmail).Attachments.Add(l_objAttachmentItem);
                    }
                }

                //Message source file
                byte[] larrSourceBuffer = null;
                // Size is the UTF-8 byte count of the body plus all attachment sizes, so a
                // 500-byte body with attachments of 300 and 900 gives 1700. An empty body with no
                // attachments gives 1. ConvertEmlToMailObj may later replace this with the EML's
                // own size.
                if (!string.IsNullOrEmpty(f_objEmailItem.Body))
                {
                    larrSourceBuffer = ASCIIEncoding.UTF8.GetBytes(f_objEmailItem.Body);
                    sysEmail.Size = larrSourceBuffer.Length + l_intAttachmentSize;
                }
                else
                {
                    sysEmail.Size = (l_intAttachmentSize + 1);
                }

                if (!string.IsNullOrEmpty(f_objEmailItem.MessageSourceFileName))
                {
                    string fileName = "";
                    // Same choice as for attachments: a disk scan when the path dictionary is
                    // empty, the dictionary otherwise.
                    if (m_dicAllOlkFilePaths.Count == 0)
                    {
                        fileName = getMessageSourceFilePath(f_objEmailItem.MessageSourceFileName, f_objEmailItem.olkFilePath);
                    }
                    else
                    {
                        fileName = getMessageSourceFilePathFromDictionary(f_objEmailItem.MessageSourceFileName, f_objEmailItem.olkFilePath);
                    }
                    byte[] buffer = File.ReadAllBytes(fileName);

                    //First 20 bytes are the header of the message source file (always!).
                    //So removing it.
                    byte[] larrDestBuffer = new byte[buffer.Length - 20];
                    // A 5020-byte source file yields a 5000-byte EML once the header bytes are
                    // dropped.
                    Array.Copy(buffer, 20, larrDestBuffer, 0, buffer.Length - 20);
                    // ItemId must be numeric and fit an unsigned 32-bit value. It is parsed only
                    // to build the EML file name together with the mail ID.
                    uint ulPrHeaderInfo = uint.Parse(f_objEmailItem.ItemId);
                    
                    // Compute file name.
                    string l_strEMLName = this.getGenericEMLName(sysEmail.m_objMailID, ulPrHeaderInfo);
                    // Compute file name with the base folder.
                    string PathForEml = Path.Combine(m_strDestFolderPath, l_strEMLName);
                    // The stripped source is saved under m_strDestFolderPath and its path is
                    // recorded. It is then parsed so that values from the EML override those
                    // mapped above.
                    File.WriteAllBytes(PathForEml, larrDestBuffer);
                    sysEmail.m_strEMLFilePath = PathForEml;

                    this.ConvertEmlToMailObj(ref sysEmail, PathForEml);
                }
                larrSourceBuffer = null;
            }
            catch (System.Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Returns the first offset in src where pattern occurs, or -1. Each candidate start is
        /// checked on pattern[0] first, then the remaining bytes are compared from the last one
        /// backward. src {1,2,3,2,3} with pattern {2,3} gives 1. A pattern longer than src leaves
        /// no candidate and returns -1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private int Search(byte[] src, byte[] pattern)
        {
            int maxFirstCharSlot = src.Length - pattern.Length + 1;
            for (int i = 0; i < maxFirstCharSlot; i++)
            {
                if (src[i] != pattern[0])
                    continue;

                // j stops at 1 because pattern[0] has already matched, so reaching 0 means every
                // byte matched. A one-byte pattern starts with j at 0 and matches on the
                // first-byte test alone.
                int j = pattern.Length - 1;
                while (j >= 1 && src[i + j] == pattern[j])
                    j--;
                if (j == 0) return i;
            }
            return -1;
        }

        /// <summary>
        /// Loads the EML at f_strEmlPath with the Chilkat Email object. It overwrites p_emailItem's
        /// attachments, BCC, CC, To, sender, subject, size, body and transport header, each only
        /// where the EML provides a value, so values mapped earlier survive where the EML is
        /// silent. After a successful load the file is deleted; if loading fails, nothing changes
        /// and the file stays. Errors are logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertEmlToMailObj(ref TORTEZA.SysMessagingItems.Mail p_emailItem, string f_strEmlPath)
        {
            Int32 l_AttachmentCount = 0;
            Int32 l_NumOtherProperties = 0;
            try
            {
                Chilkat.Email l_objEM = new Chilkat.Email();
                if (l_objEM.LoadEml(f_strEmlPath))
                {
                    // The attachment list is replaced with a new one only when the EML has
                    // attachments. Otherwise the list built from the record stays.
                    l_NumOtherProperties = l_objEM.NumAttachments;
                    if (l_NumOtherProperties > 0)
                    {
                        ((GenericMessageItem)p_emailItem).Attachments = new ArrayList();
                        for (l_AttachmentCount = 0; l_AttachmentCount < l_NumOtherProperties; l_AttachmentCount++)
                        {
                            Attachment tempAttachment = new Attachment();
                            tempAttachment.FileName = l_objEM.GetAttachmentFilename(l_AttachmentCount);
                            try
                            {
                                if (!String.IsNullOrEmpty(tempAttachment.FileName))
                                {
                                    tempAttachment.Extension = Path.GetExtension(tempAttachment.FileName);
                                }
                            }
                            catch { }
                            // Data, size and content ID are read with the same index as the file
                            // name.
                            tempAttachment.AsArray = l_objEM.GetAttachmentData((int)(l_AttachmentCount));
                            if (tempAttachment.AsArray != null)
                            {
                                tempAttachment.FileSize = tempAttachment.AsArray.Length;
                            }
                            tempAttachment.ContentID = l_objEM.GetAttachmentContentID((int)(l_AttachmentCount));
                                                       
                            if (tempAttachment != null)
                            {
                                bool lBlOtherAttachment = false;
                                // An entry with no data, name, extension or size that is not
                                // embedded is dropped, but its index is still used up. Attachment
                                // numbers in the IDs can therefore skip values.
                                if (tempAttachment.AsArray == null && string.IsNullOrEmpty(tempAttachment.FileName) && string.IsNullOrEmpty(tempAttachment.Extension) && tempAttachment.FileSize == 0 && !tempAttachment.IsEmbeded)
                                    lBlOtherAttachment = true;

                                if (!lBlOtherAttachment)
                                {
                                    tempAttachment.Attachment_ID = new AttachmentID(m_strReaderID, m_strMailBoxID, ((GenericItemID)p_emailItem.m_objMailID).m_objFolderID.m_strFolderID
                                        , p_emailItem.m_objMailID.m_strMailID, l_AttachmentCount.ToString());
                                    ((GenericMessageItem)p_emailItem).Attachments.Add(tempAttachment);
                                }
                            }
                            else
                            {
                                m_objLogger.Info("Attachment object null");
                            }
                        }
                    }

                    // l_AttachmentCount and l_NumOtherProperties are reused as loop index and
                    // count for each recipient list. Each list is rebuilt by appending every
                    // address with ';' and trimming the trailing one, so two CC entries give
                    // "a@x;b@y". Starting from null works because string concatenation treats null
                    // as empty.
                    l_NumOtherProperties = l_objEM.NumBcc;
                    if (l_NumOtherProperties > 0)
                    {
                        p_emailItem.BCC = null;
                        for (l_AttachmentCount = 0; l_AttachmentCount < l_NumOtherProperties; l_AttachmentCount++)
                        {
                            p_emailItem.BCC += l_objEM.GetBcc((int)(l_AttachmentCount)) + ";";
                        }
                        if (!string.IsNullOrEmpty(p_emailItem.BCC))
                        {
                            p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                        }
                    }

                    l_NumOtherProperties = l_objEM.NumCC;
                    if (l_NumOtherProperties > 0)
                    {
                        p_emailItem.CC = null;
                        for (l_AttachmentCount = 0; l_AttachmentCount < l_NumOtherProperties; l_AttachmentCount++)
                        {
                            p_emailItem.CC += l_objEM.GetCC((int)(l_AttachmentCount)) + ";";
                        }
                        if (!string.IsNullOrEmpty(p_emailItem.CC))
                        {
                            p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                        }
                    }

                    l_NumOtherProperties = l_objEM.NumTo;
                    if (l_NumOtherProperties > 0)
                    {
                        p_emailItem.To = null;
                        for (l_AttachmentCount = 0; l_AttachmentCount < l_NumOtherProperties; l_AttachmentCount++)
                        {
                            p_emailItem.To += l_objEM.GetTo((int)(l_AttachmentCount)) + ";";
                        }
                        if (!string.IsNullOrEmpty(p_emailItem.To))
                        {
                            p_emailItem.To = p_emailItem.To.TrimEnd(';');
                        }
                    }

                    // The From value only gates the copy; address and name come from the separate
                    // FromAddress and FromName properties.
                    if (!String.IsNullOrEmpty(l_objEM.From))
                    {
                        p_emailItem.SenderEmailAddress = l_objEM.FromAddress;
                        p_emailItem.SenderName = l_objEM.FromName;
                    }

                    // NUL characters in the subject are turned into spaces.
                    if (!String.IsNullOrEmpty(l_objEM.Subject))
                        p_emailItem.Subject = l_objEM.Subject.Replace('\x0000', ' ');

                    try
                    {
                        // The Size read has its own try, so a failure there only keeps the size
                        // set earlier.
                        p_emailItem.Size = l_objEM.Size;
                    }
                    catch (Exception)
                    {
                    }

                    // Plain text is taken first. A non-empty HTML body then takes over: the format
                    // becomes HTML and Body is cleared, so an item with both bodies ends up HTML
                    // only.
                    if (l_objEM.HasPlainTextBody())
                    {
                        p_emailItem.Body = l_objEM.GetPlainTextBody();
                        p_emailItem.BodyFormat = (int)BodyFormat.e_TextFormat;
                    }                
                    //Getting the HTML body from chilkat mail object
                    if (l_objEM.HasHtmlBody())
                    {
                        string strHtmlBody = null;
                        strHtmlBody = l_objEM.GetHtmlBody();

                        if (!String.IsNullOrEmpty(strHtmlBody))
                        {
                            // Missing tags are added, so "<p>Hi</p>" becomes
                            // "<html><p>Hi</p></html>". The UTF-8 bytes of that string are also
                            // kept in ByteArrHtmlBody.
                            if (!strHtmlBody.Contains("<html>"))
                                strHtmlBody = "<html>" + strHtmlBody;
                            if (!strHtmlBody.Contains("</html>"))
                                strHtmlBody = strHtmlBody + "</html>";

                            p_emailItem.ByteArrHtmlBody = (new System.Text.UTF8Encoding()).GetBytes(strHtmlBody);
                            if (p_emailItem.ByteArrHtmlBody != null && p_emailItem.ByteArrHtmlBody.Length != 0)
                            {
                                p_emailItem.BodyFormat = (int)BodyFormat.e_HTMLFormat;
                                p_emailItem.HTMLBody = strHtmlBody;
                                p_emailItem.Body = null;//TO FIX THE TEXT BODY CAPTURING THE HTML FORMAT WHICH NEEDS TO BE CLEARED
                            }
                        }
                    }

                    // The header is replaced only when the EML has one, keeping the record's
                    // header otherwise.
                    if (!string.IsNullOrEmpty(l_objEM.Header))
                    {
                        p_emailItem.TransportMessageHeader = l_objEM.Header;
                    }

                    if (File.Exists(f_strEmlPath))
                    {
                        File.Delete(f_strEmlPath);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        
        // To find the attachment file path given olkFilePath and Attachment Name
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getAttachmentSourceFilePath(string p_strOlkFilePath, string p_strFileName)
        {
            // Maps a numeric attachment source number to a file path in the store. The number
            // picks a thousand-wide folder such as "0K" or "12K", and the store path is cut back
            // to its parent and joined with that folder. A category word in the path chooses the
            // attachment folder and file pattern, and the folder is scanned for the file whose
            // embedded number matches. Errors are logged and an empty string is returned.
            string l_strAttachmentFilePath = string.Empty;
            bool condition = true;
            try
            {
                int l_idx = 0;
                int l_idx1 = 999;
                int l_intAttachFileName = int.Parse(p_strFileName);
                // The bounds move in steps of 1000 until the number fits, so 2345 stops at 2000 to
                // 2999 and 12345 at 12000 to 12999.
                while (condition)
                {
                    if (l_intAttachFileName >= l_idx && l_intAttachFileName <= l_idx1)
                    {
                        condition = false;
                    }
                    else
                    {
                        l_idx += 1000;
                        l_idx1 += 1000;
                    }
                }

                string l_strFolderPath = string.Empty;
                // The folder name is the upper bound's leading digits plus "K": 999 gives "0K",
                // 2999 gives "2K" and 12999 gives "12K".
                if (l_idx1.ToString().Length == 3)
                {
                    l_strFolderPath = "0K";
                }
                else if (l_idx1.ToString().Length == 4)
                {
                    l_strFolderPath = l_idx1.ToString();
                    l_strFolderPath = l_strFolderPath.ToCharArray()[0].ToString() + "K";
                }
                else if (l_idx1.ToString().Length == 5)
                {
                    l_strFolderPath = l_idx1.ToString();
                    char[] charArr = l_strFolderPath.ToCharArray();
                    l_strFolderPath = charArr[0].ToString() + charArr[1].ToString() + "K";
                }
                // The store path is cut at the character before the first "x" and then at the last
                // path separator. The numbered folder is then added to what remains. A path with no
                // "x" makes the length -2 and throws.
                string l_sourceFilePath = p_strOlkFilePath.Substring(0, p_strOlkFilePath.IndexOf("x") - 1);
                l_sourceFilePath = l_sourceFilePath.Substring(0, l_sourceFilePath.LastIndexOf(Path.DirectorySeparatorChar));
                l_sourceFilePath = l_sourceFilePath + "\\" + l_strFolderPath;
                // "Events" paths become "Calendar Attachments" with *.olk14CalAttach files, and
                // "Contacts" becomes "Images" with *.olk14Image. Anything else swaps "Messages"
                // for "Message Attachments" with *.olk14MsgAttach.
                if (l_sourceFilePath.Contains("Events"))
                {
                    l_sourceFilePath = l_sourceFilePath.Replace("Events", "Calendar Attachments");
                    FileInfo[] l_FileInfo = getAllFiles(l_sourceFilePath, "*.olk14CalAttach");

                    string l_strBinaryFile = string.Empty;
                    foreach (FileInfo l_objFile in l_FileInfo)
                    {
                        string l_strFileName = l_objFile.Name;
                        // The number is read from just after the first '_', with a length equal to
                        // the dot's index minus 4. That yields exactly the digits when '_' sits at
                        // index 3: "abc_0042.ext" gives "0042", i.e. 42. A name that does not
                        // parse as an integer throws and ends the search through the catch.
                        l_strFileName = l_strFileName.Substring(l_strFileName.IndexOf('_') + 1, l_strFileName.IndexOf('.') - 4);
                        if (int.Parse(l_strFileName) == l_intAttachFileName)
                        {
                            l_strBinaryFile = l_objFile.Name;
                            break;
                        }
                    }
                    // With no matching file the name stays empty and the result is the folder path
                    // followed by a backslash. The Contacts and message branches below end the
                    // same way.
                    l_sourceFilePath = l_sourceFilePath + "\\" + l_strBinaryFile;
                    l_strAttachmentFilePath = l_sourceFilePath;
                }
                else if (l_sourceFilePath.Contains("Contacts"))
                {
                    l_sourceFilePath = l_sourceFilePath.Replace("Contacts", "Images");
                    FileInfo[] l_FileInfo = getAllFiles(l_sourceFilePath, "*.olk14Image");

                    string l_strBinaryFile = string.Empty;
                    foreach (FileInfo l_objFile in l_FileInfo)
                    {
                        string l_strFileName = l_objFile.Name;
                        l_strFileName = l_strFileName.Substring(l_strFileName.IndexOf('_') + 1, l_strFileName.IndexOf('.') - 4);
                        if (int.Parse(l_strFileName) == l_intAttachFileName)
                        {
                            l_strBinaryFile = l_objFile.Name;
                            break;
                        }
                    }

                    l_sourceFilePath = l_sourceFilePath + "\\" + l_strBinaryFile;
                    l_strAttachmentFilePath = l_sourceFilePath;
                }
                else
                {
                    l_sourceFilePath = l_sourceFilePath.Replace("Messages", "Message Attachments");
                    FileInfo[] l_FileInfo = getAllFiles(l_sourceFilePath, "*.olk14MsgAttach");
                    string l_strBinaryFile = string.Empty;
                    foreach (FileInfo l_objFile in l_FileInfo)
                    {
                        string l_strFileName = l_objFile.Name;
                        l_strFileName = l_strFileName.Substring(l_strFileName.IndexOf('_') + 1, l_strFileName.IndexOf('.') - 4);

                        if (int.Parse(l_strFileName) == l_intAttachFileName)
                        {
                            l_strBinaryFile = l_objFile.Name;
                            break;
                        }
                    }

                    l_sourceFilePath = l_sourceFilePath + "\\" + l_strBinaryFile;
                    l_strAttachmentFilePath = l_sourceFilePath;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_strAttachmentFilePath;
        }

        /// <summary>
        /// To get the message source file path
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string getMessageSourceFilePath(string p_strFileName, string p_strOlkFilePath)
        {
            // Uses the same bucketing and path building as getAttachmentSourceFilePath, for
            // message source files. The number chooses the "NK" folder, every "Message" in the
            // path becomes "Message Source", and *.olk14MsgSource files are matched by their
            // embedded number. Errors are logged and an empty string is returned.
            string l_strMessageSourceFile = string.Empty;
            bool condition = true;
            try
            {
                int l_idx = 0;
                int l_idx1 = 999;
                int l_intAttachFileName = int.Parse(p_strFileName);
                while (condition)
                {
                    if (l_intAttachFileName >= l_idx && l_intAttachFileName <= l_idx1)
                    {
                        condition = false;
                    }
                    else
                    {
                        l_idx += 1000;
                        l_idx1 += 1000;
                    }
                }

                string l_strFolderPath = string.Empty;
                if (l_idx1.ToString().Length == 3)
                {
                    l_strFolderPath = "0K";
                }
                else if (l_idx1.ToString().Length == 4)
                {
                    l_strFolderPath = l_idx1.ToString();
                    l_strFolderPath = l_strFolderPath.ToCharArray()[0].ToString() + "K";
                }
                else if (l_idx1.ToString().Length == 5)
                {
                    l_strFolderPath = l_idx1.ToString();
                    char[] charArr = l_strFolderPath.ToCharArray();
                    l_strFolderPath = charArr[0].ToString() + charArr[1].ToString() + "K";
                }
                string l_sourceFilePath = p_strOlkFilePath.Substring(0, p_strOlkFilePath.IndexOf("x") - 1);
                l_sourceFilePath = l_sourceFilePath.Substring(0, l_sourceFilePath.LastIndexOf(Path.DirectorySeparatorChar));
                l_sourceFilePath = l_sourceFilePath + "\\" + l_strFolderPath;
                // Replace affects every occurrence, so ".../Messages/2K" becomes ".../Message
                // Sources/2K".
                l_sourceFilePath = l_sourceFilePath.Replace("Message", "Message Source");
                FileInfo[] l_FileInfo = getAllFiles(l_sourceFilePath, "*.olk14MsgSource");
                string l_strBinaryFile = string.Empty;
                foreach (FileInfo l_objFile in l_FileInfo)
                {
                    string l_strFileName = l_objFile.Name;
                    l_strFileName = l_strFileName.Substring(l_strFileName.IndexOf('_') + 1, l_strFileName.IndexOf('.') - 4);
                    if (int.Parse(l_strFileName) == l_intAttachFileName)
                    {
                        l_strBinaryFile = l_objFile.Name;
                        break;
                    }
                }
                l_sourceFilePath = l_sourceFilePath + "\\" + l_strBinaryFile;
                l_strMessageSourceFile = l_sourceFilePath;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return l_strMessageSourceFile;
        }

        /// <summary>
        /// Rebuilds m_objHshTable from every *.olk14Folder file found four directory levels below
        /// f_Alldir[0], then passes the table to raiseFolderFoundEvent. After that, waiting folders
        /// are released in rounds, and lstraisedFolders is cleared for the next scan.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readAllFolders(DirectoryInfo[] f_Alldir)
        {
            DataTable m_objDtFolder = null;
            try
            {
                // A fresh table is created on each call, so folders from an earlier scan do not
                // carry over.
                m_objHshTable = new Hashtable();

                // Only the first directory passed in is scanned; an empty array throws and is
                // logged.
                string folderpath = f_Alldir[0].FullName;
                DirectoryInfo[] directoryInfoCountryNames1 = getDirectoryInfo(folderpath);

                for (int k = 0; k < directoryInfoCountryNames1.Length; k++)
                {
                    // The stop flag is tested in this loop, the third-level loop and the file
                    // loop. Each break leaves only its own loop, so the outer loops keep going
                    // until they reach their own check.
                    if (m_blStopScanning)
                    {
                        break;
                    }
                    string sourceFilePath1 = directoryInfoCountryNames1[k].FullName;
                    DirectoryInfo[] directoryInfoCountryNames123 = getDirectoryInfo(sourceFilePath1);

                    for (int m = 0; m < directoryInfoCountryNames123.Length; m++)
                    {
                        string sourceFilePath12 = directoryInfoCountryNames123[m].FullName;
                        DirectoryInfo[] directoryInfoCountryNames1234 = getDirectoryInfo(sourceFilePath12);

                        for (int p = 0; p < directoryInfoCountryNames1234.Length; p++)
                        {
                            if (m_blStopScanning)
                            {
                                break;
                            }
                            string sourceFilePath123 = directoryInfoCountryNames1234[p].FullName;
                            DirectoryInfo[] directoryInfoCountryNames12345 = getDirectoryInfo(sourceFilePath123);

                            for (int q = 0; q < directoryInfoCountryNames12345.Length; q++)
                            {
                                string strFolderType = "*.olk14Folder";
                                FileInfo[] fleCount = getAllFiles(directoryInfoCountryNames12345[q].FullName, strFolderType);
                                foreach (FileInfo file in fleCount)
                                {
                                    if (m_blStopScanning)
                                    {
                                        break;
                                    }

                                    // Each folder file is read into a DataTable and merged into
                                    // the shared table that the event methods look up by folder
                                    // ID.
                                    m_objDtFolder = readOlk14File(file.FullName);
                                    getValueFromDataTableToHshTable(ref m_objDtFolder, ref m_objHshTable);

                                }
                            }

                        }

                    }
                    
                }
                raiseFolderFoundEvent(ref m_objHshTable);
                // The number of waiting folders is taken once, and that many rounds run. Each
                // round raises the waiting folders whose parent is already raised, then removes
                // them from the waiting list. With waiting [C, B], B's parent raised and C a child
                // of B, round one skips C and raises B, and round two raises C.
                for (int k = lstWaitingFolders.Count,m=0; k != m; m++)
                {
                    raiseWaitingFolderFoundEvent(ref m_objHshTable);
                    updateWaitinglistFolder();
                }
                // Clearing here stops IDs raised in this scan from satisfying parent checks in the
                // next one.
                lstraisedFolders.Clear();
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Will update wating folder list.
        /// Used for avoiding the same folder to raise more than once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void updateWaitinglistFolder()
        {
            // The loop runs over lstraisedFolders, not the waiting list, so removing from
            // lstWaitingFolders inside it is allowed. An ID not on the waiting list is passed over
            // by the Contains check.
            try
            {
                foreach (string str in lstraisedFolders)
                {
                    if (lstWaitingFolders.Contains(str))
                    {
                        lstWaitingFolders.Remove(str);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Builds a Folder for every ID in lstWaitingFolders from its FolderObj in p_objHshTable,
        /// but raises eGetFolder only for those whose parent ID is in lstraisedFolders. A raised ID
        /// joins lstraisedFolders at once, so a child listed after its parent is raised in the same
        /// pass, while one listed earlier waits for the next round. Errors are logged and end the
        /// pass.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void raiseWaitingFolderFoundEvent(ref Hashtable p_objHshTable)
        {
            try
            {
                foreach (string parnetid in lstWaitingFolders)
                {
                    FolderObj obj = (FolderObj)p_objHshTable[parnetid];
                    TORTEZA.SysMessagingItems.Folder lobjFolder = new TORTEZA.SysMessagingItems.Folder(null, m_strMailBoxName, obj.ParentFolderId, obj.strFolderName);
                    lobjFolder.m_folderPath = getFolderPath(ref p_objHshTable, obj.FolderId);
                    // The path is the mailbox name, then the path from getFolderPath, then a
                    // closing backslash.
                    lobjFolder.m_folderPath = m_strMailBoxName + lobjFolder.m_folderPath + "\\";
                    lobjFolder.m_strMailboxName = m_strMailBoxName;
                    // Folder type codes map as "2" to drafts, "1" to sent, "5" to deleted and "4"
                    // to calendar. Any other code gives a normal folder.
                    if (obj.FolderType == "2")
                    {
                        lobjFolder.m_objFolderID = new FolderID(m_strReaderID, m_strMailBoxID, obj.FolderId, FolderType.e_Drafts);
                        lobjFolder.m_FolderType = FolderType.e_Drafts;
                    }
                    else if (obj.FolderType == "1")
                    {
                        lobjFolder.m_objFolderID = new FolderID(m_strReaderID, m_strMailBoxID, obj.FolderId, FolderType.e_SENT);
                        lobjFolder.m_FolderType = FolderType.e_SENT;
                    }
                    else if (obj.FolderType == "5")
                    {
                        lobjFolder.m_objFolderID = new FolderID(m_strReaderID, m_strMailBoxID, obj.FolderId, FolderType.e_DELETED);
                        lobjFolder.m_FolderType = FolderType.e_DELETED;
                    }
                    else if (obj.FolderType == "4")
                    {
                        lobjFolder.m_objFolderID = new FolderID(m_strReaderID, m_strMailBoxID, obj.FolderId, FolderType.e_CALENDAR);
                        lobjFolder.m_FolderType = FolderType.e_CALENDAR;
                    }
                    else
                    {
                        lobjFolder.m_objFolderID = new FolderID(m_strReaderID, m_strMailBoxID, obj.FolderId, FolderType.e_NORMAL);
                        lobjFolder.m_FolderType = FolderType.e_NORMAL;
                    }

                    // The ID is recorded as raised even when no handler is attached to eGetFolder,
                    // so its children still qualify in later checks.
                    if (lstraisedFolders.Contains(obj.ParentFolderId))
                    {
                        lstraisedFolders.Add(obj.FolderId);
                        if (eGetFolder != null)
                        {
                            eGetFolder(lobjFolder);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
    }
}
