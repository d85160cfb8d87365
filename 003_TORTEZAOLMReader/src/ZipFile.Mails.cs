/*
 * Builds mail items from the XML description of each message in a ZIP-based mail archive, and
 * reads their attachment bytes straight from the archive by byte offsets. createMailItem copies
 * the flags, dates, addresses, subject and bodies into both a TORTEZA Mail and a MailBee message.
 * It then calls getMailAttachments, which fills the shared map m_objEmailAttachmentEntries keyed
 * by attachment URL. Next it runs addAttachment over every known archive entry, matching each
 * entry name to that map and reading the bytes through readAttachmentBytes. ReadAttachment later
 * rereads a single attachment from its own stream, and init_ZipLocalHeader turns a local header
 * offset into the offset of the entry's data. GetMail looks a mail up by folder and mail id
 * through processMail.
 */
namespace TORTEZA.OLMReader
{
    #region References

    using System;
    using System.IO;
    using System.Xml;
    using System.Collections.Specialized;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Collections;
    using TORTEZA.MailExaminerCommon;
    using TORTEZA.SysMessagingItems;
    using TORTEZA.SysReader2Helper;

    #endregion References


    public partial class ZipFile
    {
        /// <summary>
        /// Fills p_objEmailItem and a new MailBee message from the first "email" element of
        /// p_objXmlDoc. Each field group has its own try/catch, so one bad field is logged and the
        /// remaining groups still run. The message is returned even after a failure in the outer
        /// try, possibly only partly filled. p_objAttachmentPath receives attachment URLs through
        /// getMailAttachments; p_strFolder and p_objMode are not read here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private MailBee.Mime.MailMessage createMailItem (XmlDocument p_objXmlDoc, string p_strFolder, FileStream p_objZipFileStream, ref TORTEZA.SysMessagingItems.Mail p_objEmailItem, ref ArrayList p_objAttachmentPath, TORTEZA.SysMessagingItems.MailID p_objMailId, Mode p_objMode)
        {
            string FUNCTION_NAME = "createMailItem";
            // The XmlNodeList indexer yields null when no "email" element exists; the first lookup
            // on it then throws, the outer catch logs it, and an empty message is returned.
            XmlElement olmEmailEntry = (XmlElement)p_objXmlDoc.GetElementsByTagName("email")[0];
            string attchmentExt = null;
            TORTEZA.SysMessagingItems.Attachment attach = null;
            TORTEZA.SysMessagingItems.AttachmentID attachID = null;
            // DateTime.MinValue marks "no date known yet"; the received-time block tests for it
            // before copying the received time in.
            DateTime senderReceivedTime = DateTime.MinValue;
            string senderAddress = "";
            string senderName = "";

            string uniqueStr = string.Empty;
            string eName = string.Empty;
            string filePath = null;

            // Created before the try block so the caller gets a message object on every path,
            // including after a logged failure.
            MailBee.Mime.MailMessage retVal_objMail = new MailBee.Mime.MailMessage();
            try
            {
                #region ImportanceProcess
                // GetElementsByTagName searches all descendants, and [0] is null when the tag is
                // absent, so this tests whether the element is present at all.
                if (olmEmailEntry.GetElementsByTagName("OPFMessageGetPriority")[0] != null)
                {
                    try
                    {
                        // Text that is not an integer makes Convert.ToInt32 throw FormatException,
                        // which the catch below logs, leaving Importance unchanged.
                        int priority = Convert.ToInt32(olmEmailEntry.GetElementsByTagName("OPFMessageGetPriority")[0].InnerText);

                        // Maps 2 to 2, 3 to 1 and 4 to 0; for example a stored 3 gives Importance
                        // 1. Any other number, such as 1 or 5, leaves Importance as it was.
                        if (priority == 2)
                        {
                            p_objEmailItem.Importance = 2;
                        }
                        else if (priority == 3)
                        {
                            p_objEmailItem.Importance = 1;
                        }
                        else if (priority == 4)
                        {
                            p_objEmailItem.Importance = 0;
                        }
                    }
                    catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[OPFMessageGetPriority]:Set Eml MessageID", ex); }
                }
                #endregion ImportanceProcess

                #region IsRead

                if (olmEmailEntry.GetElementsByTagName("OPFMessageGetIsRead")[0] != null)
                {
                    try
                    {
                        // Both the plain text "1" and the exponent form "1E0" count as read. Any
                        // other text, including "0" or an empty element, marks the item unread.
                        if (olmEmailEntry.GetElementsByTagName("OPFMessageGetIsRead")[0].InnerText.Equals("1") || olmEmailEntry.GetElementsByTagName("OPFMessageGetIsRead")[0].InnerText.Equals("1E0"))
                        {
                            p_objEmailItem.UnRead = false;
                        }
                        else
                        {
                            p_objEmailItem.UnRead = true;
                        }
                    }
                    catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[OPFMessageGetPriority]:Set Eml MessageID", ex); }
                }
                #endregion

                #region Mail.MessageID

                if (olmEmailEntry.GetElementsByTagName("OPFMessageCopyMessageID")[0] != null)
                {
                    try
                    {
                        // The same message id goes into the MailBee header and into the item's
                        // InternetMessageID.
                        retVal_objMail.MessageID = olmEmailEntry.GetElementsByTagName("OPFMessageCopyMessageID")[0].InnerText;

                        p_objEmailItem.InternetMessageID = olmEmailEntry.GetElementsByTagName("OPFMessageCopyMessageID")[0].InnerText;
                    }
                    catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[OPFMessageCopyMessageID]:Set Eml MessageID", ex); }
                }
                #endregion Mail.MessageID


                #region ReceivedTime

                try
                {
                    // The sent time is read first so that it can stand in for a missing received
                    // time in the next block.
                    if (olmEmailEntry.GetElementsByTagName("OPFMessageCopySentTime")[0] != null)
                    {
                        // If the value returned by readHeaderDateValues cannot be converted, the
                        // throw skips the remaining assignments in this block. In that case
                        // senderReceivedTime keeps MinValue.
                        senderReceivedTime = Convert.ToDateTime(readHeaderDateValues("OPFMessageCopySentTime", olmEmailEntry));
                        p_objEmailItem.SentOn = Convert.ToDateTime(readHeaderDateValues("OPFMessageCopySentTime", olmEmailEntry));
                        retVal_objMail.DateSent = Convert.ToDateTime(readHeaderDateValues("OPFMessageCopySentTime", olmEmailEntry));
                    }
                }
                catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Sent Time]", ex); }

                #region CheckPoint

                try
                {
                    if (olmEmailEntry.GetElementsByTagName("OPFMessageCopyReceivedTime")[0] != null)
                    {
                        // Example: sent 09:00 and received 09:05 leaves senderReceivedTime at
                        // 09:00 and sets ReceivedDateTime to 09:05. With no sent time,
                        // senderReceivedTime becomes 09:05.
                        if (senderReceivedTime == DateTime.MinValue)
                        {
                            senderReceivedTime = Convert.ToDateTime(readHeaderDateValues("OPFMessageCopyReceivedTime", olmEmailEntry));
                        }
                        p_objEmailItem.ReceivedDateTime = Convert.ToDateTime(readHeaderDateValues("OPFMessageCopyReceivedTime", olmEmailEntry));
                        retVal_objMail.Date = Convert.ToDateTime(readHeaderDateValues("OPFMessageCopyReceivedTime", olmEmailEntry));
                    }
                    else
                    {
                        // With no received element, the received date falls back to the sent time,
                        // or to DateTime.MinValue when both are missing.
                        p_objEmailItem.ReceivedDateTime = senderReceivedTime;
                        retVal_objMail.Date = senderReceivedTime;
                    }
                }
                catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Received Time]", ex); }

                #endregion CheckPoint

                #region SetSentOn

                // With no sent element, SentOn takes senderReceivedTime, which by now holds the
                // received time. For example, received 10:00 and no sent time gives SentOn 10:00.
                if (olmEmailEntry.GetElementsByTagName("OPFMessageCopySentTime")[0] == null)
                {
                    p_objEmailItem.SentOn = senderReceivedTime;
                }

                #endregion
                #endregion ReceivedTime


                #region SenderEmailAddress
                // An XPath starting with // searches from the document root, so matching nodes
                // anywhere in p_objXmlDoc are collected, not only those under olmEmailEntry.
                XmlNodeList nodes = olmEmailEntry.SelectNodes("//OPFMessageCopyFromAddresses//emailAddress");
                foreach (XmlNode item in nodes)
                {
                    try
                    {
                        if (senderAddress != "")
                        {
                            senderAddress += ";";
                        }
                        if (item.Attributes["OPFContactEmailAddressAddress"] != null)
                        {
                            senderAddress += item.Attributes["OPFContactEmailAddressAddress"].Value;
                        }
                        if (item.Attributes["OPFContactEmailAddressName"] != null)
                        {
                            // Each node with a name overwrites senderName, so the name of the last
                            // such From node wins.
                            senderName = item.Attributes["OPFContactEmailAddressName"].Value;
                        }
                    }
                    catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[From Email address]", ex); }
                }
                if (senderAddress != null || senderAddress != "")
                {
                    // With no From nodes, both sender fields receive an empty string.
                    p_objEmailItem.SenderEmailAddress = senderAddress;
                    retVal_objMail.From.Email = senderAddress;
                }

                if (senderAddress != null || senderAddress != "")
                {
                    p_objEmailItem.SenderName = senderName;
                    retVal_objMail.From.DisplayName = senderName;
                }
                #endregion SenderEmailAddress


                #region CopyOfEmail || To

                try
                {
                    nodes = olmEmailEntry.SelectNodes("//OPFMessageCopyToAddresses//emailAddress");
                }
                catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[copy to Email address]", ex); }
                // The same variable is reset and reused to collect the To addresses.
                senderAddress = "";

                foreach (XmlNode item in nodes)
                {
                    try
                    {
                        if (senderAddress != "")
                        {
                            senderAddress += ";";
                        }
                        if (item.Attributes["OPFContactEmailAddressAddress"] != null)
                        {
                            // Only the address attribute is used for To; display names are ignored
                            // here.
                            senderAddress += item.Attributes["OPFContactEmailAddressAddress"].Value;
                        }
                    }
                    catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[email address address]", ex); }
                }
                if (senderAddress != null || senderAddress != "")
                {
                    p_objEmailItem.To = senderAddress;
                    // The whole joined string is added as a single entry to the MailBee To
                    // collection.
                    retVal_objMail.To.Add(senderAddress);
                }

                #endregion CopyOfEmail || To

                #region CopyOfCCEmail || CC
                try
                {
                    nodes = olmEmailEntry.SelectNodes("//OPFMessageCopyCCAddresses//emailAddress");
                }
                catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[CC email address]", ex); }
                // Reset again so that the CC list does not carry over the To addresses.
                senderAddress = "";

                foreach (XmlNode item in nodes)
                {
                    try
                    {
                        if (senderAddress != "")
                        {
                            senderAddress += ";";
                        }
                        if (item.Attributes["OPFContactEmailAddressAddress"] != null)
                        {
                            senderAddress += item.Attributes["OPFContactEmailAddressAddress"].Value;
                        }
                    }
                    catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Contact email address]", ex); }
                }

                if (senderAddress != null || senderAddress != "")
                {
                    p_objEmailItem.CC = senderAddress;
                    // As with To, the joined CC string is added to the MailBee collection as one
                    // entry.
                    retVal_objMail.Cc.Add(senderAddress);
                }
                #endregion "CopyOfCCEmail"

                #region Subject
                try
                {
                    // The subject is copied only when the element exists, so a missing subject
                    // leaves both objects at their defaults.
                    if (olmEmailEntry.GetElementsByTagName("OPFMessageCopySubject")[0] != null)
                    {
                        retVal_objMail.Subject = olmEmailEntry.GetElementsByTagName("OPFMessageCopySubject")[0].InnerText;
                        p_objEmailItem.Subject = olmEmailEntry.GetElementsByTagName("OPFMessageCopySubject")[0].InnerText;
                    }
                }
                catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Subject]", ex); }
                #endregion Subject
                try
                {
                    // The whole BCC group shares one outer try, so a failure outside the per-node
                    // try leaves BCC unset on both objects.
                    nodes = olmEmailEntry.SelectNodes("//OPFMessageCopyBCCAddresses//emailAddress");

                    senderAddress = "";

                    foreach (XmlNode item in nodes)
                    {
                        try
                        {
                            if (senderAddress != "")
                            {
                                senderAddress += ";";
                            }
                            if (item.Attributes["OPFContactEmailAddressName"] != null)
                            {
                                senderAddress += item.Attributes["OPFContactEmailAddressName"].Value;
                            }
                            else if (item.Attributes["OPFContactEmailAddressAddress"] != null)
                            {
                                senderAddress += item.Attributes["OPFContactEmailAddressAddress"].Value;
                            }
                        }
                        catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Contact email address]", ex); }
                    }

                    if (senderAddress != null || senderAddress != "")
                    {
                        p_objEmailItem.BCC = senderAddress;
                        retVal_objMail.Bcc.Add(senderAddress);
                    }
                }
                catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[BCC]", ex); }

                #region "HTMLBody"
                #region Body
                try
                {
                    // The plain text body is set whenever its element exists, whether or not an
                    // HTML body follows.
                    if (olmEmailEntry.GetElementsByTagName("OPFMessageCopyBody")[0] != null)
                    {
                        retVal_objMail.BodyPlainText = olmEmailEntry.GetElementsByTagName("OPFMessageCopyBody")[0].InnerText;
                        p_objEmailItem.Body = olmEmailEntry.GetElementsByTagName("OPFMessageCopyBody")[0].InnerText;
                    }
                }
                catch (Exception ex) { m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Body]", ex); }
                #endregion Body

                if (olmEmailEntry.GetElementsByTagName("OPFMessageGetHasHTML")[0] != null)
                {
                    #region HtmlVerion

                    // The HTML body is copied only when the has-HTML flag reads "1" or "1E0" and
                    // the HTML element is also present.
                    if (olmEmailEntry.GetElementsByTagName("OPFMessageGetHasHTML")[0].InnerText.Equals("1") || olmEmailEntry.GetElementsByTagName("OPFMessageGetHasHTML")[0].InnerText.Equals("1E0"))
                    {
                        if (olmEmailEntry.GetElementsByTagName("OPFMessageCopyHTMLBody")[0] != null)
                        {
                            retVal_objMail.BodyHtmlText = olmEmailEntry.GetElementsByTagName("OPFMessageCopyHTMLBody")[0].InnerText;
                            p_objEmailItem.HTMLBody = olmEmailEntry.GetElementsByTagName("OPFMessageCopyHTMLBody")[0].InnerText;
                        }
                    }
                    #endregion
                }
                #endregion "HTMLBody"


                #region "EmailAttachment"

                string strFPath = null;
                int intAttachmentCount = 0;

                // The .eml path built here under m_sPathToSave\TempEML is not written to disk in
                // this method; it serves as a per-mail tag for this mail's attachment records.
                strFPath = m_sPathToSave + "\\TempEML";

                // A fresh GUID on each call makes the tag unique for every mail processed.
                uniqueStr = Guid.NewGuid().ToString();
                eName = uniqueStr + ".eml";

                filePath = strFPath + "\\" + eName;

                // This must be set before getMailAttachments records the path and before
                // addAttachment compares against it; reversing the order would make the comparison
                // in addAttachment test the previous mail's path.
                m_strCurrentEMLPath = filePath;

                // Rebuilds m_objEmailAttachmentEntries for this mail and returns true when the XML
                // lists at least one attachment node.
                m_bAttachmentPending = getMailAttachments(p_objXmlDoc, filePath, out intAttachmentCount, ref p_objAttachmentPath);

                if (m_bAttachmentPending)
                {
                    // A fresh list receives every archive entry that addAttachment matches during
                    // the loop below.
                    objAttachTemp = new ArrayList();

                    // Walks every known archive entry. addAttachment returns true only for an
                    // entry whose FileName equals an OPFAttachmentURL recorded for this mail.
                    foreach (ZipEntryOffset key in m_objAttachmentEntries.Keys)
                    {
                        byte[] bytAttachmentBytes = null;
                        AttachmentEntry emailAttachment = null;
                        string strKey = null;
                        string sConetntID = null;
                        try
                        {
                            if (addAttachment(p_objZipFileStream, key.FileName, key, ref bytAttachmentBytes,ref sConetntID))
                            {
                                // A new GUID per attachment keeps each AttachmentID unique, even
                                // when the same archive entry is seen again for another mail.
                                string attachId = Guid.NewGuid().ToString();

                                attach = new TORTEZA.SysMessagingItems.Attachment();
                                // AsArray can be null here when the attachment filter told
                                // addAttachment not to read the bytes.
                                attach.AsArray = bytAttachmentBytes;
                                bytAttachmentBytes = null;
                                // The id combines the reader, mailbox, folder and mail ids with
                                // the GUID, so the attachment can be traced back to its mail.
                                attachID = new TORTEZA.SysMessagingItems.AttachmentID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, p_objMailId.m_objFolderID.m_strFolderID, p_objMailId.m_strMailID, attachId);
                                attach.Attachment_ID = attachID;
                                // m_objAttachProp was filled by the addAttachment call above, so
                                // these values belong to the current entry. FileSize is end offset
                                // minus start offset, cast to int.
                                attach.FileName = m_objAttachProp.StrFileName;
                                attach.FileSize = (int)this.m_objAttachProp.LngFileLength;
                                // A content id marks an inline attachment: it is stored and the
                                // attachment is flagged Hidden.
                                if (String.IsNullOrEmpty(sConetntID) == false)
                                {
                                    attach.ContentID = sConetntID;
                                    attach.Hidden = true;
                                }
                                try
                                {
                                    // .eml and .msg extensions, in any case, go to
                                    // processEmbeddedAttachment. An exception in this block is
                                    // swallowed, leaving Extension and the embedded flags as far
                                    // as they were set.
                                    attach.Extension = Path.GetExtension(m_objAttachProp.StrFileName);
                                    if (attach.Extension.ToLower().Equals(".eml") || attach.Extension.ToLower().Equals(".msg"))
                                    {
                                        processEmbeddedAttachment(ref attach, p_objEmailItem.m_strFolderPath);
                                    }
                                    else
                                        attach.IsEmbeded = false;
                                }
                                catch (Exception ex)
                                {

                                }

                                // The AttachmentEntry keeps the offset entry, id, name, folder
                                // path and content id, which ReadAttachment later uses to reread
                                // the bytes.
                                emailAttachment = new AttachmentEntry(key, attachID, m_objAttachProp.StrFileName, p_objEmailItem.m_strFolderPath);
                                emailAttachment.m_sContentID = sConetntID;

                                // m_objAttachmentsList is keyed by attachment id; on a duplicate
                                // the first record is kept and the new one is only logged.
                                if (!m_objAttachmentsList.ContainsKey(attachID.m_strAttachmentID))
                                {
                                    m_objAttachmentsList.Add(attachID.m_strAttachmentID, emailAttachment);
                                }
                                else
                                {
                                    m_objLogFile.LogDebug("****Duplicate entry found***** Key: " + strKey);
                                }
                                emailAttachment = null;
                                // Subscribers get each attachment before it is added to the item.
                                if (m_evtAttachmentFound != null)
                                    m_evtAttachmentFound(attach);
                                // The item's attachment list is created lazily, on the first
                                // attachment.
                                if (p_objEmailItem.Attachments == null)
                                    p_objEmailItem.Attachments = new ArrayList();
                                p_objEmailItem.Attachments.Add(attach);
                                attach = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[ForEach:In createMailItem--While getting Attachments]", ex);
                        }
                        finally
                        {
                            // Locals are cleared even when the attachment failed and was logged.
                            bytAttachmentBytes = null;
                            emailAttachment = null;
                            strKey = null;
                        }
                    }

                    // Matched entries are removed only after the loop, because removing them
                    // inside the foreach over Keys would change the collection being enumerated.
                    // Once removed, an entry claimed by this mail is not matched again by later
                    // mails.
                    if (objAttachTemp.Count > 0)
                    {
                        for (int i = 0; i < objAttachTemp.Count; i++)
                        {
                            if (m_objAttachmentEntries.Contains(objAttachTemp[i]))
                            {
                                m_objAttachmentEntries.Remove(objAttachTemp[i]);
                            }
                        }
                    }
                }

#endregion  "EmailAttachment"

                senderAddress = null;
                senderName = null;
                uniqueStr = null;
                filePath = null;
            }


            catch (Exception ex)
            {
                // A failure here is logged, and the partly filled message is still returned below.
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[Main method]", ex);
            }
            finally
            {
                olmEmailEntry = null;
                attchmentExt = null;
                attach = null;
                attachID = null;
            }
            FUNCTION_NAME = null;
            // Only the MailBee message is returned; the TORTEZA item reaches the caller through
            // the ref parameter.
            return retVal_objMail;
        }




        /// <summary>
        /// Writes the MailBee message as an .eml file under m_sPathToSave, naming it with a new
        /// GUID. It reports the path and whether a file already existed through the ref parameters.
        /// p_strXmlFileName is passed by value, so the name assigned to it is not seen by the
        /// caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveEML(MailBee.Mime.MailMessage f_objMail, string p_strDestFolderPath, ref string p_strEmlPath, string p_strXmlFileName, ref bool p_bEmlExist)
        {
            string FUNCTION_NAME = "getMimeFromChilkat";
            string strFPath = string.Empty;
            string strEmlPath = null;

            try
            { 
                strFPath = m_sPathToSave;

                // Creates the target folder when missing, so that SaveMessage has somewhere to
                // write.
                if (!Directory.Exists(strFPath))
                {
                    Directory.CreateDirectory(strFPath);
                }

                p_strXmlFileName = Guid.NewGuid().ToString();

                strEmlPath = strFPath + "\\" + p_strXmlFileName + ".eml";

                // When the file already exists it is not overwritten; p_bEmlExist becomes true and
                // the path is still returned.
                if (File.Exists(strEmlPath))
                {
                    p_bEmlExist = true;
                }
                else
                {
                    p_bEmlExist = false;

                    f_objMail.SaveMessage(strEmlPath);
                }
                // If anything throws before this line, p_strEmlPath keeps the value the caller
                // passed in.
                p_strEmlPath = strEmlPath;
                strEmlPath = null;

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
            finally
            {

            }
            FUNCTION_NAME = null;
        }
        /// <summary>
        /// Builds m_objEmailAttachmentEntries, mapping each OPFAttachmentURL to an
        /// AttachmentObject. It returns true when at least one attachment node exists, and false
        /// when processing is stopped, when there are no nodes, or after an outer failure.
        /// f_intAttachCount counts every attachment node, including those later skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool getMailAttachments(XmlDocument p_objXmlDoc, string f_strEmailPath, out int f_intAttachCount, ref ArrayList p_objAttachmentPath)
        {
            string FUNCTION_NAME = "getMailAttachments";
            f_intAttachCount = 0;
            XmlNodeList attachmentList = null;
            AttachmentObject attachObject = null;
            string strContentID = null;
            try
            {
                // Returning here happens before the map is replaced, so the map from the previous
                // mail stays in place.
                if (m_bStopProcess == true)
                {
                    return false;
                }

                m_objEmailAttachmentEntries = new ListDictionary();

                // The // XPath searches from the root of p_objXmlDoc, so every attachment node in
                // the document is collected.
                attachmentList = p_objXmlDoc.SelectNodes("//OPFMessageCopyAttachmentList//messageAttachment");

                f_intAttachCount = attachmentList.Count;

                if (attachmentList.Count > 0)
                {
                    foreach (XmlNode item in attachmentList)
                    {
                        try
                        {
                            string strAttachmentName = null;
                            string strEntityKey = null;
                            string strExtension = null;
                            strContentID = null;

                            // A node without a URL is skipped entirely and is not added to
                            // p_objAttachmentPath.
                            if (item.Attributes["OPFAttachmentURL"] != null)
                            {
                                strEntityKey = item.Attributes["OPFAttachmentURL"].Value;
                                if (p_objAttachmentPath != null)
                                {
                                    // Every URL is appended when the caller supplied a list,
                                    // repeats included.
                                    p_objAttachmentPath.Add(strEntityKey);
                                }
                            }
                            else { continue; }

                            if (item.Attributes["OPFAttachmentName"] != null)
                            {
                                strAttachmentName = item.Attributes["OPFAttachmentName"].Value;
                            }

                            if (item.Attributes["OPFAttachmentContentExtension"] != null)
                            {
                                strExtension = item.Attributes["OPFAttachmentContentExtension"].Value;
                            }
                            

                            if (item.Attributes["OPFAttachmentContentID"] != null)
                            {
                                strContentID = item.Attributes["OPFAttachmentContentID"].Value;
                            }

                            // Nodes sharing one URL share one AttachmentObject. Names and email
                            // paths are appended, while extension and content id are overwritten.
                            // Example: URL u listed with a.pdf then b.pdf gives names [a.pdf,
                            // b.pdf], and addAttachment uses a.pdf, the first.
                            if (!m_objEmailAttachmentEntries.Contains((object)strEntityKey))
                            {
                                attachObject = new AttachmentObject();
                            }
                            else
                            {
                                attachObject = (AttachmentObject)m_objEmailAttachmentEntries[strEntityKey];
                            }
                            // A node without a name attribute adds null to the name list.
                            attachObject.f_objFileNames.Add(strAttachmentName);
                            attachObject.f_objsEmailPaths.Add(f_strEmailPath);
                            attachObject.f_sFileExtension = strExtension;
                            attachObject.f_sContentID = strContentID;
                            try
                            {
                                // A new key is added; an existing key is reassigned to the same
                                // object it already holds.
                                if (!m_objEmailAttachmentEntries.Contains((object)strEntityKey))
                                {
                                    m_objEmailAttachmentEntries.Add(strEntityKey, attachObject);
                                }
                                else
                                {
                                    m_objEmailAttachmentEntries[strEntityKey] = attachObject;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                            }

                            strAttachmentName = null;
                            strEntityKey = null;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                        }

                        
                    }

                    // Returns true even when every node was skipped for lacking a URL.
                    return true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
            finally
            {
                FUNCTION_NAME = null;
                attachmentList = null;
                attachObject = null;
            }
            return false;
        }


        /// <summary>
        /// Copies the raw bytes stored between StartOffset and EndOffset of the archive into
        /// p_objData, with no decompression here. Example: start 1058 and end 1558 yield a 500-byte
        /// array.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAttachmentBytes(FileStream p_objZipFileStream, ZipEntryOffset p_objOffsetEntry, ref byte[] p_objData)
        {
            string FUNCTION_NAME = "readAttachmentBytes";
            long lngMaxBufferSize = 8192;
            long lngCopyOffset = p_objOffsetEntry.StartOffset;
            long lngActualLength = p_objOffsetEntry.EndOffset - p_objOffsetEntry.StartOffset;
            MemoryStream MS = null;
            try
            {
                if (lngActualLength <= lngMaxBufferSize)
                {
                    lngMaxBufferSize = lngActualLength;
                }

                // Requires non-negative offsets, a length that fits an int for the array and the
                // Read count, and a range inside the stream. Example: stream length 1000, start
                // 900, length 200 fails because 200 exceeds 100. The exception is caught below, so
                // p_objData keeps its previous value.
                if (lngCopyOffset < 0 || lngActualLength < 0 || lngActualLength > int.MaxValue || lngCopyOffset > p_objZipFileStream.Length || lngActualLength > p_objZipFileStream.Length - lngCopyOffset)
                {
                    throw new InvalidDataException("Attachment entry offsets lie outside the archive.");
                }

                // The seek moves the caller's stream, so callers save the position and restore it
                // afterwards.
                p_objZipFileStream.Seek(lngCopyOffset, SeekOrigin.Begin);

                p_objData = new byte[lngActualLength];

                // The whole length is requested in a single Read call into the newly sized array.
                p_objZipFileStream.Read(p_objData, 0, (int)lngActualLength);

                return;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME + "[addAttachment:ReadAllBytes ] ", ex);
            }
            finally
            {
                MS = null;
            }
        }


        /// <summary>
        ///  Method to read attachment bytes from the file based on File Name
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool addAttachment(FileStream p_objZipFileStream, string p_strFileName, ZipEntryOffset p_objOffsetEntry, ref byte[] p_objData, ref string ContentID)
        {
            string FUNCTION_NAME = "addAttachment";
            // Reset first so that an entry whose path does not match reports no content id.
            ContentID = null;

            try
            {
                // A new properties object on each call; createMailItem reads it straight after
                // this call returns.
                m_objAttachProp = new AttachmentProperties();

                if (m_objEmailAttachmentEntries.Contains(p_strFileName))
                {
                    try
                    {
                        AttachmentObject objAttachmentObject = (AttachmentObject)m_objEmailAttachmentEntries[(object)p_strFileName];
                            int intCount = objAttachmentObject.f_objMailObjects.Count;

                            // When one URL carries several names, the first recorded name is used.
                            string strFilename = objAttachmentObject.f_objFileNames[0].ToString();
                            m_objAttachProp.StrFileName = strFilename;
                            m_objAttachProp.StrRawFilePath = p_strFileName;

                            // The paths match when getMailAttachments ran with the path that
                            // createMailItem stored in m_strCurrentEMLPath.
                            if (objAttachmentObject.f_objsEmailPaths[0].ToString() == m_strCurrentEMLPath)
                            {
                                m_objAttachProp.LngFileLength = p_objOffsetEntry.EndOffset - p_objOffsetEntry.StartOffset;
                                m_objAttachProp.LngStartOffset = p_objOffsetEntry.StartOffset;
                                m_objAttachProp.LngEndOffset = p_objOffsetEntry.EndOffset;
                                ContentID =  objAttachmentObject.f_sContentID;
                                // The saved position is restored after reading, so the caller's
                                // stream position is unchanged.
                                long lngCurZipPosition = p_objZipFileStream.Position;

                                #region ReadingAttachmentFile
                                // The bytes are read when there are no scan params, no GetParams
                                // or no AttachFilter. With a filter, they are read when both flags
                                // are false, or under ExcludeSpecific when the extension is not
                                // listed. ExcludeAll alone reads nothing and leaves p_objData
                                // unchanged.
                                if (m_objScanParams != null)
                                {
                                    if (m_objScanParams.m_objGetParams != null)
                                    {
                                        if (m_objScanParams.m_objGetParams.AttachFilter != null)
                                        {
                                            if (m_objScanParams.m_objGetParams.AttachFilter.ExcludeAll == false && m_objScanParams.m_objGetParams.AttachFilter.ExcludeSpecific == false)
                                            {
                                                readAttachmentBytes(p_objZipFileStream, p_objOffsetEntry, ref p_objData);
                                            }

                                            if (m_objScanParams.m_objGetParams.AttachFilter.ExcludeSpecific)
                                            {
                                                // A case-insensitive substring search of the
                                                // recorded content extension within the ExtToExclude
                                                // text. Example: ExtToExclude ".EXE;.zip" and
                                                // extension "exe" is found, so nothing is read. A
                                                // null extension throws here and is logged by the
                                                // inner catch, yet true is still returned.
                                                if (!(m_objScanParams.m_objGetParams.AttachFilter.ExtToExclude.ToLower().Contains(objAttachmentObject.f_sFileExtension.ToLower())))
                                                {
                                                    readAttachmentBytes(p_objZipFileStream, p_objOffsetEntry, ref p_objData);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            readAttachmentBytes(p_objZipFileStream, p_objOffsetEntry, ref p_objData);
                                        }
                                    }
                                    else
                                    {
                                        readAttachmentBytes(p_objZipFileStream, p_objOffsetEntry, ref p_objData);
                                    }
                                }
                                else
                                {
                                    readAttachmentBytes(p_objZipFileStream, p_objOffsetEntry, ref p_objData);
                                }
                                #endregion ReadingAttachmentFile
                                p_objZipFileStream.Position = lngCurZipPosition;
                                // Recorded so that createMailItem removes this entry from
                                // m_objAttachmentEntries after its loop.
                                this.objAttachTemp.Add(p_objOffsetEntry);
                            }

                            strFilename = null;
                            objAttachmentObject = null;

                    }catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                    }
                    finally
                    {
                        // Forces a garbage collection after every matched entry, whether it
                        // succeeded or failed.
                        GC.Collect();
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
            finally
            {
                FUNCTION_NAME = null;
            }
            return false;
        }

        /// <summary>
        /// Method to read the attachment bytes
        /// </summary>
        /// <param name="p_objZipFileEntry"></param>
        /// <param name="p_objAttachment"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadAttachment(AttachmentEntry p_objZipFileEntry, ref TORTEZA.SysMessagingItems.Attachment p_objAttachment, GetParams p_oGetParams)
        {
            string FUNCTION_NAME = "ReadAttachment";

            try
            {
                FileStream objZipFileStream = null;
                byte[] bAttchBytes = null;

                try
                {
                    // Returns before opening the file when processing has been stopped.
                    if (m_bStopProcess) { return; }

                    objZipFileStream = new FileStream(this.FileName, FileMode.Open, FileAccess.Read);

                    m_objAttachProp = new AttachmentProperties();

                    try
                    {
                        m_objAttachProp.StrRawFilePath = p_objZipFileEntry.m_objOffsetEntry.FileName;

                        string strAttachmentName = p_objZipFileEntry.m_strFileName;

                        p_objAttachment.FileName = p_objZipFileEntry.m_strFileName;

                        // As in createMailItem, a content id marks the attachment inline and
                        // Hidden.
                        if (String.IsNullOrEmpty(p_objZipFileEntry.m_sContentID) == false)
                        {
                            p_objAttachment.ContentID = p_objZipFileEntry.m_sContentID;
                            p_objAttachment.Hidden = true;
                        }

                        m_objAttachProp.LngFileLength = p_objZipFileEntry.m_objOffsetEntry.EndOffset - p_objZipFileEntry.m_objOffsetEntry.StartOffset;
                        try
                        {
                            // A failure here is swallowed, so Extension may stay unset; the
                            // ExcludeSpecific test below would then throw and be logged.
                            p_objAttachment.FileSize = (int)(p_objZipFileEntry.m_objOffsetEntry.EndOffset - p_objZipFileEntry.m_objOffsetEntry.StartOffset);
                            p_objAttachment.Extension = Path.GetExtension(p_objZipFileEntry.m_strFileName);
                        }
                        catch(Exception ex)
                        {}

                        m_objAttachProp.LngStartOffset = p_objZipFileEntry.m_objOffsetEntry.StartOffset;

                        m_objAttachProp.LngEndOffset = p_objZipFileEntry.m_objOffsetEntry.EndOffset;

                        #region ReadingAttachmentFile

                        long lngCurZipPosition = objZipFileStream.Position;

                        
                        // Same filter rules as addAttachment, but the extension here comes from
                        // the file name through Path.GetExtension, including its dot, not from the
                        // recorded content extension.
                        if (p_oGetParams != null)
                        {
                            if (p_oGetParams.AttachFilter != null)
                            {
                                if (p_oGetParams.AttachFilter.ExcludeAll == false && p_oGetParams.AttachFilter.ExcludeSpecific == false)
                                {
                                    this.readAttachmentBytes(objZipFileStream, p_objZipFileEntry.m_objOffsetEntry, ref bAttchBytes);
                                }
                                if (p_oGetParams.AttachFilter.ExcludeSpecific)
                                {
                                    // Path.GetExtension returns "" for a name with no extension,
                                    // and Contains("") is true, so such an attachment is not read
                                    // under ExcludeSpecific.
                                    if (!(p_oGetParams.AttachFilter.ExtToExclude.ToLower().Contains(p_objAttachment.Extension.ToLower())))
                                    {
                                        this.readAttachmentBytes(objZipFileStream, p_objZipFileEntry.m_objOffsetEntry, ref bAttchBytes);
                                    }
                                }
                            }
                            else
                            {
                                this.readAttachmentBytes(objZipFileStream, p_objZipFileEntry.m_objOffsetEntry, ref bAttchBytes);
                            }
                        }
                        else
                        {
                            this.readAttachmentBytes(objZipFileStream, p_objZipFileEntry.m_objOffsetEntry, ref bAttchBytes);
                        }

                        // Null when the filter skipped reading, so the caller receives no bytes
                        // for an excluded attachment.
                        p_objAttachment.AsArray = bAttchBytes;
                        
                        bAttchBytes = null;
                        objZipFileStream.Position = lngCurZipPosition;

                        #endregion ReadingAttachmentFile

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                    }
                    finally
                    {
                        // The stream is closed here whether or not the read succeeded.
                        if (objZipFileStream!=null)
                            objZipFileStream.Close();
                        objZipFileStream = null;
                        GC.Collect();
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                }
                finally
                {
                    objZipFileStream = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }

            FUNCTION_NAME = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void addAttachmentEMLMail(AttachmentObject p_objAttachObject, int p_intCount, string p_strFilePath)
        {
        }
        /// <summary>
        /// Method to create a ZipLocalHeader based on the Offset parameters
        /// Needed to decompress and return the raw file bytes for the attachments.
        /// </summary>
        /// <param name="p_objZipEntry"></param>
        /// <param name="p_objHeader"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void init_ZipLocalHeader(ref  ZipEntryOffset p_objZipEntry, ref  ZipLocalHeader p_objHeader)
        {
            string FUNCTION_NAME = "initZipLocalHeader";
             

            byte[] bTemp = null;
            byte[] bEnc = null;
            FileStream objZipFileStream = null;
            BinaryReader bFile = null;

            try
            {
                // The standard ZIP local header signature, which is replaced at once by the value
                // actually read from the file.
                p_objHeader.Signature = 0x04034b50;
                //File Read

                objZipFileStream = new FileStream(this.FileName, FileMode.Open, FileAccess.Read);

                // Positions the new read-only stream at the header start.
                objZipFileStream.Position = p_objZipEntry.StartOffset;

                bFile = new BinaryReader(objZipFileStream);
                bTemp = new byte[30];

                // The fixed header is 4+2+2+2+2+2+4+4+4+2+2 = 30 bytes. Near the end of the file
                // fewer bytes come back, and the conversions below throw and are logged.
                bTemp = bFile.ReadBytes(30);
                try
                {
                    //Creates a Zip Header byte array with a specific length
                    int iteration = 0;

                    #region Get the parameters based on the bits.
                    //Signature4byte
                    p_objHeader.Signature = BitConverter.ToInt32(bTemp, iteration);

                    iteration += 4;

                    //version needed to extract 2 byte
                    p_objHeader.Version = BitConverter.ToInt16(bTemp, iteration);

                    iteration += 2;

                    //general purpose bit flag:2byte
                    p_objHeader.GenPurposeFlag = BitConverter.ToInt16(bTemp, iteration);

                    iteration += 2;

                    //compression method:2byte
                    p_objHeader.CompressionMethod = BitConverter.ToInt16(bTemp, iteration);

                    iteration += 2;

                    //last mod file time:2byte
                    p_objHeader.LastModFileTime = BitConverter.ToInt16(bTemp, iteration);

                    iteration += 2;

                    //last mod file date:2byte
                    p_objHeader.LastModFileDate = BitConverter.ToInt16(bTemp, iteration);

                    iteration += 2;

                    //CRC-32 INT 4 byte
                    p_objHeader.Crc = BitConverter.ToInt32(bTemp, iteration);

                    iteration += 4;

                    //compressed size INT 4byte
                    p_objHeader.CompressedSize = BitConverter.ToInt32(bTemp, iteration);

                    iteration += 4;

                    //uncompressed size INT 4byte
                    p_objHeader.UncompressedSize = BitConverter.ToInt32(bTemp, iteration);

                    iteration += 4;

                    //file name length:2byte
                    p_objHeader.FileNameLength = BitConverter.ToInt16(bTemp, iteration);
                    iteration += 2;

                    //extra field length:2byte
                    p_objHeader.ExtraFieldLength = BitConverter.ToInt16(bTemp, iteration);
                    try
                    {
                        bEnc = new byte[p_objHeader.FileNameLength];
                        // The file name follows the fixed header immediately and is decoded as
                        // UTF-8.
                        bEnc = bFile.ReadBytes((int)p_objHeader.FileNameLength);
                        // The sizes from the header are copied into the entry for later use.
                        p_objZipEntry.int_compressed = p_objHeader.CompressedSize;
                        p_objZipEntry.int_uncompressed = p_objHeader.UncompressedSize;
                        p_objZipEntry.FileName = System.Text.Encoding.UTF8.GetString(bEnc);
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                    }
                    finally
                    {
                        bEnc = null;
                    }

                    float fRatio = (float)p_objHeader.CompressedSize / (float)p_objHeader.UncompressedSize;

                    //Extra field to be skipped
                    if (p_objHeader.ExtraFieldLength > 0)
                    {
                        // Skips the extra field so that the position lands on the entry's data.
                        bFile.BaseStream.Position += p_objHeader.ExtraFieldLength;
                    }

                    // Data start = header offset + 30 + name length + extra length. For example,
                    // 1000 + 30 + 20 + 8 = 1058.
                    p_objHeader.StartOffset = objZipFileStream.Position;

                    p_objZipEntry.StartOffset = objZipFileStream.Position;


                    #endregion Get the parameters based on the bits.
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
                }
                finally
                {
                    // The stream opened by this method is closed even when parsing failed.
                    if (objZipFileStream != null)
                    {
                        objZipFileStream.Close();
                    }

                    objZipFileStream = null;
                    bFile = null;
                    bTemp = null;
                    FUNCTION_NAME = null;
                    bEnc = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
        }

        /// <summary>
        /// Method to create a mail object
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private TORTEZA.SysMessagingItems.Mail processMail(GetParams p_objGetParams, TORTEZA.SysMessagingItems.MailID p_objMailId)
        {
            string FUNCTION_NAME = "processMail";


            TORTEZA.SysMessagingItems.Mail retVal_objEmail = null;

            try
            {
                if (m_bStopProcess) { return null; }

                if (m_objFolderWiseList.ContainsKey(p_objMailId.m_objFolderID.m_strFolderID) && m_objFolderWiseList[p_objMailId.m_objFolderID.m_strFolderID].m_objMailList.ContainsKey(p_objMailId.m_strMailID))
                {
                    ZipFileObjectEntry ZipEntry; ZipEntry = m_objFolderWiseList[p_objMailId.m_objFolderID.m_strFolderID].m_objMailList[p_objMailId.m_strMailID];
                    retVal_objEmail = ReadMail2(ZipEntry, p_objGetParams); ZipEntry = null;
                    retVal_objEmail.m_objMailID = p_objMailId;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, FUNCTION_NAME, ex);
            }
            finally
            {
                FUNCTION_NAME = null;
            }
            return retVal_objEmail;
        }



        /// <summary>
        /// Method to get a mail object from the archive
        /// </summary>
        /// <param name="p_objMailID"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TORTEZA.SysMessagingItems.Mail GetMail(MailID p_objMailID)
        {
            // Passes null GetParams, so processMail and ReadMail2 receive no attachment filter.
            return processMail(null, p_objMailID);
        }
        /// <summary>
        /// Method to get a mail object from the archive
        /// </summary>
        /// <param name="p_objGetParams"></param>
        /// <param name="p_objMailId"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TORTEZA.SysMessagingItems.Mail GetMail(GetParams p_objGetParams, MailID p_objMailId)
        {
            // Forwards the caller's filter parameters unchanged to processMail.
            return processMail(p_objGetParams, p_objMailId);
        }
    }
}
