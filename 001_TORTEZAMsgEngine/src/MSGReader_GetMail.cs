/*
 * Converts mail items into the reader's Mail model from two sources: .msg files loaded through
 * Aspose.Email's MapiMessage, and parsed Chilkat.Email objects. The Chilkat conversion copies
 * headers, recipients and bodies, then flattens regular attachments, related items and attached
 * messages, in that order, into one Attachments list whose running counter becomes each
 * attachment's ID number. Attached messages are converted by calling the same method recursively
 * on each one. Every built mail and attachment gets its identifiers from one of three branches,
 * chosen by the view type and by whether the source mail carries a folder ID. A helper classifies
 * MAPI attachments as inline according to the body format, and a lookup maps a folder ID to a
 * cached Folder object through its row position in the folder table.
 */
#region NameSpaces

using System;
using TORTEZA.Reader;
using System.Data;
using System.Collections;
using System.Data.OleDb;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;

using TORTEZA.Reader.Reader2;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using Logger;
using Aspose.Email.Mapi;

#endregion

namespace TORTEZA.MsgEngine
{
    internal partial class MSGReader : IReader2, IReader
    {
        /// <summary>
        /// Loads a .msg file from disk and returns a new Mail. Its ID keeps the reader, mailbox and
        /// folder parts of mailId but takes a fresh GUID as its mail part, so each embedded message
        /// read this way gets a distinct ID. Returns null if MapiMessage.FromFile yields null or
        /// throws. Exceptions are logged, with message and stack trace as two entries, and are not
        /// rethrown.
        /// </summary>
        private Mail ReadEmbeddedMSG(String p_strMsgFilePath,String FolderPath,MailID mailId)
        {
            MapiMessage objMessage = null;
            Mail objMail = null;
            try
            {
                objMessage = MapiMessage.FromFile(p_strMsgFilePath);
                if(objMessage!=null)
                {
                    objMail = new Mail();
                    objMail.m_strFolderPath = FolderPath;
                    // mailId needs a non-null m_objFolderID and m_objMailboxId here. If this line
                    // throws, the catch logs the error and the Mail created just above is still
                    // returned, without an ID or properties.
                    objMail.m_objMailID = new MailID(mailId.m_objFolderID.m_objMailboxId.m_strReaderID,
                                                    mailId.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                    mailId.m_objFolderID.m_strFolderID, Guid.NewGuid().ToString());
                    setMailProperty(ref objMail, objMessage, false, false, 0);
                    objMessage.Dispose();
                    objMessage = null;

                }
            }
            catch (Exception eX)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", " ReadEmbeddedMSG ", eX.Message);
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", " ReadEmbeddedMSG ", eX.StackTrace);
            }
            return objMail;
        }

        /// <summary>
        /// Decides inlineness from the body format. Plain-text bodies never report inline
        /// attachments. HTML bodies use an unnamed long property tag, content-ID tags, two other
        /// tags and two string tags. RTF bodies compare the attach method only. Any other
        /// BodyContentType throws ArgumentOutOfRangeException; nothing here catches it, so callers
        /// must pass one of the three handled formats.
        /// </summary>
        private bool IsInlineAttachment(MapiAttachment att, BodyContentType messageBodyType)
        {
            switch (messageBodyType)
            {
                case BodyContentType.PlainText:
                    {
                        break;
                    }
                case BodyContentType.Html:
                    {
                        // The flag property is read only when it is present. The test passes when
                        // bit 4 or bit 1 is set: a value of 5 passes because 5 & 4 = 4, while a
                        // value of 2 fails both tests and goes to the string check in the else
                        // branch.
                        if (((MapiPropertyContainer)(att)).Properties.ContainsKey(924057603L) && ((((MapiPropertyContainer)(att)).GetPropertyLong(924057603L) & 4) == 4
                                || ((((MapiPropertyContainer)(att)).GetPropertyLong(924057603L) & 1) == 1)))
                        {
                            if (((MapiPropertyContainer)(att)).Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) ||
                                ((MapiPropertyContainer)(att)).Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                            {
                                return true;
                            }
                            else
                            {
                                if (((MapiPropertyContainer)(att)).Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) ||
                                ((MapiPropertyContainer)(att)).Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                                {
                                    return true;
                                }
                                else
                                {
                                    // When no content ID of either string type is present, the
                                    // attachment still counts as inline if either of these two
                                    // tags exists at all. Their values are not inspected.
                                    if (((MapiPropertyContainer)(att)).Properties.ContainsKey(923992094L) ||
                                        ((MapiPropertyContainer)(att)).Properties.ContainsKey(923992095L))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                        else
                        {                            
                            // Reached when the flag property is missing or has neither bit set.
                            // The comparison is ordinal and case-sensitive, so a value of "Inline"
                            // does not match.
                            if ((((MapiPropertyContainer)(att)).Properties.ContainsKey(924188703L) && ((MapiPropertyContainer)(att)).GetPropertyString(924188703L) == "inline") ||
                                            (((MapiPropertyContainer)(att)).Properties.ContainsKey(924188702L) && ((MapiPropertyContainer)(att)).GetPropertyString(924188702L) == "inline"))
                            {
                                return true;
                            }
                        }
                        break;
                    }
                case BodyContentType.Rtf:
                    {
                        // Only the presence of the attach-method property and its exact value 6
                        // are checked. Content IDs and flags play no part for RTF bodies.
                        if (((MapiPropertyContainer)(att)).Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_METHOD) &&
                                    ((MapiPropertyContainer)(att)).GetPropertyLong(MapiPropertyTag.PR_ATTACH_METHOD) == 6L)
                        {
                            return true;
                        }

                        break;
                    }
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return false;
        }

        /// <summary>
        /// Builds a fresh Mail from a Chilkat.Email and, on the last line, replaces p_MailObj with
        /// it. The incoming p_MailObj supplies only its folder path, folder ID and mail ID. When
        /// pIsGetAttachment is false, headers and bodies are copied and every attachment is filled
        /// in. When it is true, headers are skipped and only the item at zero-based index
        /// pAttachmentnumber gets content; every other item becomes an empty placeholder, so list
        /// positions still line up with the index. The method disposes p_chilkatMailObj in its
        /// finally block, so the caller must not use that object afterwards.
        /// </summary>
        private void setMailPropertyByChilkatMail(ref Mail p_MailObj, Chilkat.Email p_chilkatMailObj, bool p_IsApplyAttachmentFilter, bool pIsGetAttachment, int pAttachmentnumber)
        {
            Mail mailObj = null;
            Byte[] attachAB = null;
            try
            {
                mailObj = new Mail();
                mailObj.m_objIPMClassType = IPMClassType.IPM__MICROSOFT_FORMS;
                // Three ID sources. In Folder Explorer with a null folder ID, the source mail's
                // folder path fills the folder slot. In Folder Explorer with a non-empty folder
                // ID, the source mail's own mailbox and folder are used. Every other case,
                // including Folder Explorer with a folder object whose ID string is empty, uses
                // m_Mailbox together with the source folder ID. A null folder object outside
                // Folder Explorer throws in the third branch and is caught by the outer handler.
                if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                {
                    mailObj.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID,
                                                     p_MailObj.m_strFolderPath, p_MailObj.m_objMailID.m_strMailID);
                }
                else if (m_strViewType!=null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                {
                    mailObj.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, 
                                                    p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                }
                else
                {
                    mailObj.m_objMailID = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID,
                                                     p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                }

                // attachCount starts at -1 and is incremented before each item is tested, so the
                // first item is 0 and matches a zero-based pAttachmentnumber. attachmentCount is
                // the number written into each AttachmentID. It advances only when an item is
                // added to the list.
                int attachmentCount = 0;
                int attachCount = -1;

               
                if (!pIsGetAttachment)
                {
                    if (p_chilkatMailObj.HasHtmlBody())
                        mailObj.HTMLBody = p_chilkatMailObj.GetHtmlBody();


                    if (p_chilkatMailObj.HasPlainTextBody())
                        mailObj.Body = p_chilkatMailObj.GetPlainTextBody();

                    if (p_chilkatMailObj.Subject != null)
                    {
                        mailObj.Subject = p_chilkatMailObj.Subject;
                        mailObj.ConversationTopic = p_chilkatMailObj.Subject;
                    }
                    else
                    {
                        mailObj.Subject = "";
                        mailObj.ConversationTopic = "";
                    }

                    mailObj.SenderEmailAddress = p_chilkatMailObj.From;
                    mailObj.SenderName = p_chilkatMailObj.FromName;

                    /*start set the email importance*/
                    String strMessageImportance = p_chilkatMailObj.GetHeaderField("X-Priority");
                    // An absent or empty X-Priority header leaves Importance at the default of
                    // Mail. Otherwise the value is lowercased and stripped of spaces, so "1
                    // (Highest)" becomes "1(highest)". Levels 1 and 2 map to 2, level 3 and any
                    // unrecognised text map to 3, and levels 4 and 5 map to 0.
                    if (!string.IsNullOrEmpty(strMessageImportance))
                    {
                        strMessageImportance = strMessageImportance.ToLower();
                        strMessageImportance = strMessageImportance.ToLower().Replace(" ", "");
                        switch (strMessageImportance.ToLower())
                        {
                            case "1(highest)":
                            case "1":
                            case "highest":
                                mailObj.Importance = 2;break;
                            case "2(high)":
                            case "2":
                            case "high":
                                mailObj.Importance = 2;break;
                            case "3(normal)":
                            case "3":
                            case "normal":
                                mailObj.Importance = 3;break;
                            case "4(low)":
                            case "4":
                            case "low":
                                mailObj.Importance = 0;break;
                            case "5(lowest)":
                            case "5":
                            case "lowest":
                                mailObj.Importance = 0;break;
                            default:
                                mailObj.Importance = 3;break;// Normal Importance
                        }
                    }
                    /*end set the email importance*/

                    if (p_chilkatMailObj.NumTo > 0)
                    {
                        // Builds a list such as "a@x; b@y; ". Trim(' ') then gives "a@x; b@y;" and
                        // TrimEnd(';') gives "a@x; b@y". The same joining is used for CC and BCC
                        // below. When a count is zero, the field is left unset.
                        String strMessageTo = "";
                        for (int m = 0; m < p_chilkatMailObj.NumTo; m++)
                            strMessageTo = strMessageTo + p_chilkatMailObj.GetTo(m) + "; ";
                        strMessageTo = strMessageTo.Trim(' ');
                        strMessageTo = strMessageTo.TrimEnd(';');
                        mailObj.To = strMessageTo;
                    }

                    if (p_chilkatMailObj.NumCC > 0)
                    {
                        String strMessageCC = "";
                        for (int m = 0; m < p_chilkatMailObj.NumCC; m++)
                            strMessageCC = strMessageCC + p_chilkatMailObj.GetCC(m) + "; ";
                        strMessageCC = strMessageCC.Trim(' ');
                        strMessageCC = strMessageCC.TrimEnd(';');
                        mailObj.CC = strMessageCC;
                    }


                    if (p_chilkatMailObj.NumBcc > 0)
                    {
                        String strMessageBCC = "";
                        for (int m = 0; m < p_chilkatMailObj.NumBcc; m++)
                            strMessageBCC = strMessageBCC + p_chilkatMailObj.GetBcc(m) + "; ";
                        strMessageBCC = strMessageBCC.Trim(' ');
                        strMessageBCC = strMessageBCC.TrimEnd(';');
                        mailObj.BCC = strMessageBCC;

                    }

                    mailObj.ReplyTo = p_chilkatMailObj.ReplyTo;

                    // Chilkat's local date fills the creation, sent and received times alike, so
                    // the three times are always equal for mail converted here.
                    mailObj.CreationTime = p_chilkatMailObj.LocalDate;
                    mailObj.SentOn = p_chilkatMailObj.LocalDate;
                    mailObj.ReceivedDateTime = p_chilkatMailObj.LocalDate;
                }

                mailObj.Attachments = new ArrayList();
                attachmentCount = 0;
                attachCount = -1;

                #region Attachment

                // Regular attachments come first in the combined index, so their indexes run from
                // 0 to NumAttachments - 1. Related items and attached messages continue from where
                // this section stops.
                if (p_chilkatMailObj.NumAttachments > 0)
                {
                    Attachment objAttachment = null;

                    for (int i = 0; i < p_chilkatMailObj.NumAttachments; i++)
                    {
                        try
                        {
                            objAttachment = new Attachment();
                            attachCount++;

                            // In single-attachment mode, a non-matching item is added as an empty
                            // Attachment with no file name or data. It still advances
                            // attachmentCount, which keeps the wanted item's list position equal
                            // to its index.
                            if (pIsGetAttachment && pAttachmentnumber != attachCount)
                            {
                                attachmentCount++;
                                mailObj.Attachments.Add(objAttachment);
                                continue;
                            }
                            String strFilename = p_chilkatMailObj.GetAttachmentFilename(i);
                            attachAB = p_chilkatMailObj.GetAttachmentData(i);

                            objAttachment.FileName = strFilename;
                            objAttachment.Extension = Path.GetExtension(strFilename);
                            // When the exclude-all filter is set and the caller asked for
                            // filtering, the bytes are dropped. FileSize is still taken from the
                            // downloaded data, so the reported size stays accurate.
                            if ((m_ScamParams != null && m_ScamParams.m_objGetParams != null && m_ScamParams.m_objGetParams.AttachFilter != null && m_ScamParams.m_objGetParams.AttachFilter.ExcludeAll) && p_IsApplyAttachmentFilter)
                                objAttachment.AsArray = null;
                            else
                                objAttachment.AsArray = attachAB;
                            objAttachment.FileSize = attachAB.Length;
                            objAttachment.DisplayName = strFilename;
                            objAttachment.ContentID = p_chilkatMailObj.GetAttachmentContentID(i);

                            objAttachment.Hidden = false;
                            // The same three branches used for the mail ID. In the first branch,
                            // however, the folder slot takes m_strFolderId's folder ID instead of
                            // the source mail's folder path. The third branch uses m_readerId and
                            // the new mail's ID, which was copied from the source mail above.
                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID,
                                                                             m_strFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID,
                                                                             attachmentCount.ToString());
                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                                             p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID,
                                                                             attachmentCount.ToString());
                            }
                            else
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID,
                                                                                p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, mailObj.m_objMailID.m_strMailID,
                                                                                attachmentCount.ToString());
                            }
                            objAttachment.Attachment_ID.m_objItemType = IPMClassType.IPM__MICROSOFT_FORMS;
                            mailObj.Attachments.Add(objAttachment);
                            attachmentCount++;
                            attachAB = null;

                            m_objMSGAnalyserReaderLogger.LogInformation(" FileName--" + strFilename);
                        }
                        catch (Exception ex)
                        {
                            // A failure on one item is logged and the loop moves on. That item is
                            // not added and attachmentCount is not advanced, but attachCount
                            // already was, so later items keep their combined index and get the
                            // next free ID number.
                            m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setMailPropertyByChilkatMail", ex);
                        }
                        finally
                        {
                        }

                    }
                }
                #endregion

                #region RelatedAttachment

                // Related items, such as resources an HTML body refers to, follow the regular
                // attachments in the index. They are built the same way but are marked Hidden.
                if (p_chilkatMailObj.NumRelatedItems > 0)
                {
                    Attachment objAttachment = null;

                    for (int i = 0; i < p_chilkatMailObj.NumRelatedItems; i++)
                    {
                        try
                        {
                            objAttachment = new Attachment();
                            attachCount++;

                            if (pIsGetAttachment && pAttachmentnumber != attachCount)
                            {
                                attachmentCount++;
                                mailObj.Attachments.Add(objAttachment);
                                continue;
                            }
                            String strFilename = p_chilkatMailObj.GetRelatedFilename(i);
                            attachAB = p_chilkatMailObj.GetRelatedData(i);

                            objAttachment.FileName = strFilename;
                            objAttachment.Extension = Path.GetExtension(strFilename);
                            if ((m_ScamParams != null && m_ScamParams.m_objGetParams != null && m_ScamParams.m_objGetParams.AttachFilter != null && m_ScamParams.m_objGetParams.AttachFilter.ExcludeAll) && p_IsApplyAttachmentFilter)
                                objAttachment.AsArray = null;
                            else
                                objAttachment.AsArray = attachAB;
                            objAttachment.FileSize = attachAB.Length;
                            objAttachment.DisplayName = strFilename;
                            objAttachment.ContentID = p_chilkatMailObj.GetRelatedContentID(i);

                            // Marking related items as hidden separates them from the visible
                            // attachments built in the loop above, where Hidden is false.
                            objAttachment.Hidden = true;
                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID,
                                                                               m_strFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID,
                                                                               attachmentCount.ToString());
                            }
                            else if (m_strViewType!=null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                                                               p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID,
                                                                               attachmentCount.ToString());
                            }
                            else
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID,
                                                                                p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, mailObj.m_objMailID.m_strMailID,
                                                                                attachmentCount.ToString());
                            }
                            objAttachment.Attachment_ID.m_objItemType = IPMClassType.IPM__MICROSOFT_FORMS;
                            mailObj.Attachments.Add(objAttachment);
                            attachmentCount++;
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setMailPropertyByChilkatMail", ex);
                        }
                        finally
                        {
                        }
                    }
                }
                #endregion

                #region EmbeddedMSG

                // Attached messages come last in the combined index. Each one is converted into a
                // nested Mail by recursion, and the result is stored on an Attachment flagged as
                // embedded.
                if (p_chilkatMailObj.NumAttachedMessages > 0)
                {
                    Chilkat.Email embeddedEmail = null;
                    Mail embeddedMail = null;
                    Attachment objAttachment = null;

                    for (int i = 0; i < p_chilkatMailObj.NumAttachedMessages; i++)
                    {
                        bool isFound = false;
                        try
                        {
                            objAttachment = new Attachment();
                            attachCount++;

                            if (pIsGetAttachment && pAttachmentnumber != attachCount)
                            {
                                attachmentCount++;
                                mailObj.Attachments.Add(objAttachment);
                                continue;
                            }
                            String strFilename = p_chilkatMailObj.GetAttachedMessageFilename(i);
                            objAttachment.FileName = strFilename;

                            // An attached message whose file name equals that of any item already
                            // in the list is skipped entirely. No placeholder is added and
                            // attachmentCount does not advance, so a message also exposed as a
                            // regular attachment does not appear twice. Placeholders have no file
                            // name, so they can match a message whose file name is null.
                            if (mailObj.Attachments != null && mailObj.Attachments.Count > 0)
                            {
                                foreach (Object objAttachTmp in mailObj.Attachments)
                                {
                                    Attachment objAttachmentTmp = (Attachment)objAttachTmp;
                                    if (objAttachmentTmp.FileName == objAttachment.FileName)
                                    {
                                        isFound = true;
                                        break;
                                    }
                                }

                                if (isFound)
                                {
                                    isFound = false;
                                    continue;
                                }
                            }


                            // This shell carries only an ID derived from the parent mail. The
                            // recursive call below passes it as the source and replaces it with a
                            // fully built Mail. If Chilkat returns no attached message, the shell
                            // is stored as it is.
                            embeddedMail = new Mail();
                            embeddedMail.m_objIPMClassType = IPMClassType.IPM__MICROSOFT_FORMS;

                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                            {
                                embeddedMail.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID,
                                                                      p_MailObj.m_strFolderPath, p_MailObj.m_objMailID.m_strMailID);
                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                            {
                                embeddedMail.m_objMailID = new MailID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID, 
                                                                      p_MailObj.m_objMailID.m_objFolderID.m_strFolderID ,p_MailObj.m_objMailID.m_strMailID);
                            }
                            else
                            {
                                embeddedMail.m_objMailID = new MailID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID,
                                                                 p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID);
                            }

                            embeddedEmail = p_chilkatMailObj.GetAttachedMessage(i);

                            if (embeddedEmail != null)
                            {
                                // The recursive call converts the whole embedded mail with the
                                // same filter. The recursion disposes embeddedEmail itself, and
                                // the finally below disposes it again.
                                setMailPropertyByChilkatMail(ref embeddedMail, embeddedEmail, p_IsApplyAttachmentFilter, false, 0);
                            }

                            // Under the exclude-all filter the nested mail is dropped, but
                            // IsEmbeded is still set, so consumers see an embedded item without
                            // content.
                            if ((m_ScamParams != null && m_ScamParams.m_objGetParams != null && m_ScamParams.m_objGetParams.AttachFilter != null && m_ScamParams.m_objGetParams.AttachFilter.ExcludeAll) && p_IsApplyAttachmentFilter)
                                objAttachment.EmbeddedMessage = null;
                            else
                                objAttachment.EmbeddedMessage = embeddedMail;
                            objAttachment.IsEmbeded = true;
                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_MailObj.m_objMailID.m_objFolderID == null)
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID,
                                                                               m_strFolderId.m_strFolderID, p_MailObj.m_objMailID.m_strMailID,
                                                                               attachmentCount.ToString());
                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !string.IsNullOrEmpty(p_MailObj.m_objMailID.m_objFolderID.m_strFolderID))
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_MailObj.m_objMailID.m_objFolderID.m_objMailboxId.m_strMailboxID,
                                p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, p_MailObj.m_objMailID.m_strMailID,
                                                                               attachmentCount.ToString());
                            }
                            else
                            {
                                objAttachment.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID,
                                                                                p_MailObj.m_objMailID.m_objFolderID.m_strFolderID, mailObj.m_objMailID.m_strMailID,
                                                                                attachmentCount.ToString());
                            }
                            objAttachment.Attachment_ID.m_objItemType = IPMClassType.IPM__MICROSOFT_FORMS;
                            mailObj.Attachments.Add(objAttachment);
                            attachmentCount++;
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setMailPropertyByChilkatMail", ex);
                        }
                        finally
                        {
                            // Runs after every iteration, including the skips by continue. This is
                            // why embeddedEmail is null again at the top of each loop, and a later
                            // skip cannot dispose an earlier message.
                            if (embeddedEmail != null)
                            {
                                embeddedEmail.Dispose();
                                embeddedEmail = null;
                            }
                        }
                    }
                }
                #endregion

            }
            catch (Exception eX)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setMailPropertyByChilkatMail", eX);
            }
            finally
            {
                // Setting the parameter to null affects only this method's copy. The caller's
                // reference still points to the disposed Chilkat object.
                if (p_chilkatMailObj != null)
                {
                    p_chilkatMailObj.Dispose();
                    p_chilkatMailObj = null;
                }

                attachAB = null;
            }
            // Runs even after an exception was caught, so the caller receives whatever was built
            // before the failure.
            p_MailObj = mailObj;
        }

     
        #region Optimize code

        /// <summary>
        /// Returns true and the cached Folder for p_strFolderID, or false with p_FolderObj null.
        /// Rows.Contains needs a primary key on m_dTblFolders; without one, DataRowCollection
        /// throws, and the catch logs the error and returns false. The linear scan that follows
        /// finds the matching row's position j and reads m_FolderObj[j], so m_FolderObj must hold
        /// folders in the same order as the table rows.
        /// </summary>
        public bool GetFolderObject(out Folder p_FolderObj, string p_strFolderID)
        {
            p_FolderObj = null;
            try
            {
                if (m_dTblFolders != null && m_dTblFolders.Rows.Count > 0)
                {
                    if (m_dTblFolders.Rows.Contains(p_strFolderID))
                    {
                        for (int j = 0; j < m_dTblFolders.Rows.Count; j++)
                        {
                            // DBNull cells are skipped before the cast to String. The match is an
                            // exact, case-sensitive comparison of the "Folder ID" column.
                            if (m_dTblFolders.Rows[j]["Folder ID"] != System.DBNull.Value &&
                                (String)m_dTblFolders.Rows[j]["Folder ID"] == p_strFolderID)
                            {
                                p_FolderObj = (Folder)m_FolderObj[j];
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    DataRow drWriteRow = m_dTblFolders.NewRow();
                    m_dTblFolders.Rows.Add(drWriteRow);
                }
            }
            catch (Exception eX)
            {
                // Any exception is logged as two entries, the message and then the stack trace,
                // and the method falls through to return false.
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "GetFolderObject", eX.Message);
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "GetFolderObject", eX.StackTrace);
            }
            return false;
        }
        #endregion
    }
}
