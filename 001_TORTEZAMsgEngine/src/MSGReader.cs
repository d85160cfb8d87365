/*
 * Turns mail messages into the reader's item objects. setJournalPropertyByChilkatMail builds a new
 * JournalItem from a Chilkat Email. It copies the headers, bodies and recipients, then walks the
 * regular attachments, the related items and the attached messages, in that order. One running
 * index serves both the attachment IDs and the choice of a single attachment when only one is
 * requested, and attached messages are converted by calling the method again on them. getNoteObj
 * loads an MSG file with Aspose into a NoteItem, records it in m_ScannedFolders under the "Folder
 * Explorer" view, applies the email filter and raises the ab callback. Both methods log and
 * swallow exceptions, so a caller gets back a null or partly filled item rather than an exception.
 */
namespace TORTEZA.MsgEngine
{
    using System;
    using System.IO;
    using SysMessagingItems;
    using System.Windows.Forms;
    using Chilkat;
    using Logger;
    using TORTEZA.Reader.Reader2;
    using TORTEZA.MailExaminerCommon;
    using TORTEZA.MessagingHelper;
    using TORTEZA.SysReader2Helper;

    internal partial class MSGReader : IReader2, Reader.IReader
    {
        #region "Method -private"

        /// <summary>
        /// Replaces p_JournalObj with a newly built JournalItem. The incoming object is read only
        /// for its Journal_ID and FolderPath. When pIsGetAttachment is true, headers and bodies are
        /// skipped and only the attachment whose running index equals pAttachmentnumber is filled.
        /// Every other item is added as an empty Attachment, so positions in the list still match
        /// the indexes. p_chilkatMailObj is disposed in the finally block, so the caller must not
        /// use it after this call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void setJournalPropertyByChilkatMail(ref JournalItem p_JournalObj, Email p_chilkatMailObj, bool p_IsApplyAttachmentFilter, bool pIsGetAttachment, int pAttachmentnumber)
        {
            // The item is assigned to p_JournalObj only after the finally block. If an exception
            // is caught part way through, the caller still receives whatever was built so far.
            JournalItem t_journalObj = null;
            byte[] AS = null;
            try
            {
                t_journalObj = new JournalItem();
                t_journalObj.m_objIPMClassType = IPMClassType.ipmMessageItem_EML;
                // Three ways to build the ID. In "Folder Explorer" view with no folder ID, the
                // reader-level mailbox ID is used and the item's FolderPath stands in as the
                // folder. In "Folder Explorer" view with a non-empty folder ID string, mailbox and
                // folder come from that ID. Every other case, including a "Folder Explorer" item
                // whose folder ID string is empty, uses m_Mailbox and the item's folder ID. The
                // same three-way choice is repeated for each attachment and embedded message
                // below.
                if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_JournalObj.Journal_ID.m_objFolderID == null)
                {
                    t_journalObj.Journal_ID = new JournalID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID, p_JournalObj.FolderPath, p_JournalObj.Journal_ID.strJournalID);
                }
                else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !String.IsNullOrEmpty(p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID))
                {
                    t_journalObj.Journal_ID = new JournalID(m_mailBoxId.m_strReaderID, p_JournalObj.Journal_ID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID);
                }
                else
                {
                    t_journalObj.Journal_ID = new JournalID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID);
                }
                // When only an attachment is being fetched, subject, sender, recipients,
                // importance and dates are left at their defaults.
                if (!pIsGetAttachment)
                {
                    // The HTML and plain-text bodies are copied independently, so a multipart
                    // message fills both and neither is derived from the other.
                    if (p_chilkatMailObj.HasHtmlBody())
                        t_journalObj.HTMLBody = p_chilkatMailObj.GetHtmlBody();
                    if (p_chilkatMailObj.HasPlainTextBody())
                        t_journalObj.Body = p_chilkatMailObj.GetPlainTextBody();

                    // A null Subject is stored as an empty string in both Subject and
                    // ConversationTopic.
                    if (p_chilkatMailObj.Subject != null)
                    {
                        t_journalObj.Subject = p_chilkatMailObj.Subject;
                        t_journalObj.ConversationTopic = p_chilkatMailObj.Subject;
                    }
                    else
                    {
                        t_journalObj.Subject = "";
                        t_journalObj.ConversationTopic = "";
                    }
                    // From and FromName go into separate fields, the address and the display name.
                    t_journalObj.SenderEmailAddress = p_chilkatMailObj.From;
                    t_journalObj.SenderName = p_chilkatMailObj.FromName;

                    // X-Priority is lower-cased and stripped of spaces before matching, so "2
                    // (High)" matches "2(high)". Values 1 and 2 give 2, 3 gives 1, 4 and 5 give 0,
                    // and any other text gives 1. When the header is missing, Importance keeps its
                    // default.
                    string t_szOutlookImportance = p_chilkatMailObj.GetHeaderField("X-Priority");
                    if (!string.IsNullOrEmpty(t_szOutlookImportance))
                    {
                        t_szOutlookImportance = t_szOutlookImportance.ToLower();
                        t_szOutlookImportance = t_szOutlookImportance.ToLower().Replace(" ", "");

                        switch (t_szOutlookImportance.ToLower())
                        {
                            case "1(highest)":
                            case "1":
                            case "highest":
                                t_journalObj.Importance = 2;
                                break;
                            case "2(high)":
                            case "2":
                            case "high":
                                t_journalObj.Importance = 2;
                                break;
                            case "3(normal)":
                            case "3":
                            case "normal":
                                t_journalObj.Importance = 1;
                                break;
                            case "4(low)":
                            case "4":
                            case "low":
                                t_journalObj.Importance = 0;
                                break;
                            case "5(lowest)":
                            case "5":
                            case "lowest":
                                t_journalObj.Importance = 0;
                                break;
                            default:
                                t_journalObj.Importance = 1;
                                break;
                        }
                    }
                    // Get the components of the 'To' address  and set it
                    if (p_chilkatMailObj.NumTo > 0)
                    {
                        // Each address is followed by "; ", then the trailing space and semicolon
                        // are trimmed. Two addresses "a" and "b" give "a; b; ", then "a; b;" after
                        // Trim(' '), then "a; b" after TrimEnd(';'). When NumTo is 0, To is left
                        // unset rather than empty.
                        string t_szTO = "";
                        for (int i = 0; i < p_chilkatMailObj.NumTo; i++)
                            t_szTO = t_szTO + p_chilkatMailObj.GetTo(i) + "; ";
                        t_szTO = t_szTO.Trim(' ');
                        t_szTO = t_szTO.TrimEnd(';');
                        t_journalObj.To = t_szTO;
                    }

                    // CC is joined the same way as To. With no CC recipients the field keeps its
                    // default.
                    if (p_chilkatMailObj.NumCC > 0)
                    {
                        string t_szCC = "";
                        for (int i = 0; i < p_chilkatMailObj.NumCC; i++)
                            t_szCC = t_szCC + p_chilkatMailObj.GetCC(i) + "; ";
                        t_szCC = t_szCC.Trim(' ');
                        t_szCC = t_szCC.TrimEnd(';');
                        t_journalObj.CC = t_szCC;
                    }
                    // BCC is joined the same way as To and CC.
                    if (p_chilkatMailObj.NumBcc > 0)
                    {
                        string t_szBcc = "";
                        for (int i = 0; i < p_chilkatMailObj.NumBcc; i++)
                            t_szBcc = t_szBcc + p_chilkatMailObj.GetBcc(i) + "; ";
                        t_szBcc = t_szBcc.Trim(' ');
                        t_szBcc = t_szBcc.TrimEnd(';');
                        t_journalObj.BCC = t_szBcc;
                    }
                    // The Reply-To value is stored as is, in ReplyRecipientNames.
                    t_journalObj.ReplyRecipientNames = p_chilkatMailObj.ReplyTo;

                    // Creation, sent and received times all take the one LocalDate value. No
                    // separate receipt time is read from the message here.
                    t_journalObj.CreationTime = p_chilkatMailObj.LocalDate;
                    t_journalObj.SentOn = p_chilkatMailObj.LocalDate;
                    t_journalObj.ReceivedTime = p_chilkatMailObj.LocalDate;

                }
                // The list is created whether or not headers were copied, so the attachment loops
                // and the duplicate check below can always add to it.
                t_journalObj.Attachments = new System.Collections.ArrayList();

                // attachmentCounter counts entries actually added and becomes the last part of
                // each AttachmentID. nTargetAttachmentNo starts at -1 and is raised before every
                // item across all three loops. Take 2 attachments, 1 related item and 1 attached
                // message: they get indexes 0, 1, 2 and 3. A pAttachmentnumber of 2 then fills
                // only the related item. The two counters drift apart when an item throws or an
                // attached message is skipped as a duplicate, because attachmentCounter is not
                // raised then.
                int attachmentCounter = 0;
                int nTargetAttachmentNo = -1;

                if (p_chilkatMailObj.NumAttachments > 0)
                {
                    Attachment t_objAttachment = null;
                    for (int AttachmentCount = 0; AttachmentCount < p_chilkatMailObj.NumAttachments; AttachmentCount++)
                    {
                        try
                        {
                            t_objAttachment = new Attachment();
                            nTargetAttachmentNo++;
                            // Attachments that were not requested become empty placeholders but
                            // still take an ID number, so later items keep the same numbers they
                            // would have in a full read.
                            if (pIsGetAttachment == true && pAttachmentnumber != nTargetAttachmentNo)
                            {
                                attachmentCounter++;
                                t_journalObj.Attachments.Add(t_objAttachment);
                                continue;
                            }

                            string FileName = p_chilkatMailObj.GetAttachmentFilename(AttachmentCount);
                            AS = null;
                            // If the data comes back null, AS.Length below throws. The inner catch
                            // logs it, and this attachment is neither added nor counted.
                            AS = p_chilkatMailObj.GetAttachmentData(AttachmentCount);
                            t_objAttachment.FileName = FileName;
                            t_objAttachment.Extension = Path.GetExtension(FileName);
                            // With ExcludeAll set and filtering requested, the bytes are dropped.
                            // FileSize below is still taken from the real data, so the reported
                            // size stays correct.
                            if (m_ScamParams != null && m_ScamParams.m_objGetParams != null && m_ScamParams.m_objGetParams.AttachFilter != null
                                && m_ScamParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter == true)
                                t_objAttachment.AsArray = null;
                            else
                                t_objAttachment.AsArray = AS;
                            t_objAttachment.FileSize = AS.Length;
                            t_objAttachment.DisplayName = FileName;
                            t_objAttachment.ContentID = p_chilkatMailObj.GetAttachmentContentID(AttachmentCount);
                            // Regular attachments are visible. The related items below are marked
                            // Hidden instead.
                            t_objAttachment.Hidden = false;
                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_JournalObj.Journal_ID.m_objFolderID == null)
                            {
                                t_objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID, m_strFolderId.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());

                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !String.IsNullOrEmpty(p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID))
                            {
                                t_objAttachment.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_JournalObj.Journal_ID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());
                            }
                            else
                            {
                                t_objAttachment.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());
                            }
                            t_objAttachment.Attachment_ID.m_objItemType = IPMClassType.ipmAttachment;
                            t_journalObj.Attachments.Add(t_objAttachment);
                            attachmentCounter++;
                            AS = null;
                            // Each converted regular attachment's file name is logged at
                            // information level.
                            m_objMSGAnalyserReaderLogger.LogInformation(" FileName--" + FileName);
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setJournalPropertyByChilkatMail", ex);
                        }
                    }
                }


                // Related items are the MIME parts tied to the message body, such as inline
                // images. They come after the regular attachments, continue the same numbering and
                // are filtered the same way.
                if (p_chilkatMailObj.NumRelatedItems > 0)
                {
                    Attachment t_objAttachment1 = null;
                    for (int AttachmentCount1 = 0; AttachmentCount1 < p_chilkatMailObj.NumRelatedItems; AttachmentCount1++)
                    {
                        try
                        {
                            t_objAttachment1 = new Attachment();
                            nTargetAttachmentNo++;
                            if (pIsGetAttachment == true && pAttachmentnumber != nTargetAttachmentNo)
                            {
                                attachmentCounter++;
                                t_journalObj.Attachments.Add(t_objAttachment1);
                                continue;
                            }

                            string FileName = p_chilkatMailObj.GetRelatedFilename(AttachmentCount1);
                            AS = null;
                            AS = p_chilkatMailObj.GetRelatedData(AttachmentCount1);
                            t_objAttachment1.FileName = FileName;
                            t_objAttachment1.Extension = Path.GetExtension(FileName);
                            if (m_ScamParams != null && m_ScamParams.m_objGetParams != null && m_ScamParams.m_objGetParams.AttachFilter != null
                                 && m_ScamParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter == true)
                                t_objAttachment1.AsArray = null;
                            else
                                t_objAttachment1.AsArray = AS;
                            // As with regular attachments, a null data array throws here and the
                            // item is logged and skipped.
                            t_objAttachment1.FileSize = AS.Length;
                            t_objAttachment1.DisplayName = FileName;
                            t_objAttachment1.ContentID = p_chilkatMailObj.GetRelatedContentID(AttachmentCount1);
                            t_objAttachment1.Hidden = true;
                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_JournalObj.Journal_ID.m_objFolderID == null)
                            {
                                t_objAttachment1.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID, m_strFolderId.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());

                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !String.IsNullOrEmpty(p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID))
                            {
                                t_objAttachment1.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_JournalObj.Journal_ID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());
                            }
                            else
                            {
                                t_objAttachment1.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());
                            }
                            t_objAttachment1.Attachment_ID.m_objItemType = IPMClassType.ipmAttachment;
                            t_journalObj.Attachments.Add(t_objAttachment1);
                            attachmentCounter++;
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setJournalPropertyByChilkatMail", ex);
                        }
                    }
                }

                // Each attached message is kept as an Attachment whose EmbeddedMessage holds a
                // fully converted JournalItem, numbered after all attachments and related items.
                if (p_chilkatMailObj.NumAttachedMessages > 0)
                {
                    Email m_objMail = null;
                    JournalItem m_objEmailItem = null;
                    Attachment t_objAttachment2 = null;

                    for (int AttachmentCount2 = 0; AttachmentCount2 < p_chilkatMailObj.NumAttachedMessages; AttachmentCount2++)
                    {
                        bool bFound = false;
                        try
                        {
                            t_objAttachment2 = new Attachment();
                            nTargetAttachmentNo++;
                            if (pIsGetAttachment == true && pAttachmentnumber != nTargetAttachmentNo)
                            {
                                attachmentCounter++;
                                t_journalObj.Attachments.Add(t_objAttachment2);
                                continue;
                            }

                            string FileName = p_chilkatMailObj.GetAttachedMessageFilename(AttachmentCount2);
                            t_objAttachment2.FileName = FileName;

                            // An attached message is skipped, neither added nor counted, when its
                            // file name equals that of any entry already in the list. That list
                            // includes regular attachments, related items, placeholders and
                            // earlier attached messages.
                            if (t_journalObj.Attachments != null && t_journalObj.Attachments.Count > 0)
                            {
                                foreach (Attachment t_objAttach in t_journalObj.Attachments)
                                {
                                    if (t_objAttach.FileName == t_objAttachment2.FileName)
                                    {
                                        bFound = true;
                                        break;
                                    }
                                }
                                if (bFound == true)
                                {
                                    bFound = false;
                                    continue;
                                }
                            }
                            // The embedded item takes the parent's journal ID string, so it is
                            // identified by the parent message's ID and its own position.
                            m_objEmailItem = new JournalItem();
                            m_objEmailItem.m_objIPMClassType = IPMClassType.ipmMessageItem_EML;
                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_JournalObj.Journal_ID.m_objFolderID == null)
                            {
                                m_objEmailItem.Journal_ID = new JournalID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID, p_JournalObj.FolderPath, p_JournalObj.Journal_ID.strJournalID);
                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !String.IsNullOrEmpty(p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID))
                            {
                                m_objEmailItem.Journal_ID = new JournalID(m_mailBoxId.m_strReaderID, p_JournalObj.Journal_ID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID);
                            }
                            else
                            {
                                m_objEmailItem.Journal_ID = new JournalID(m_Mailbox.m_objMailboxID.m_strReaderID, m_Mailbox.m_objMailboxID.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID);
                            }

                            // If GetAttachedMessage returns null, the embedded item keeps only its
                            // ID and class type and is still attached.
                            m_objMail = (Email)p_chilkatMailObj.GetAttachedMessage(AttachmentCount2);
                            if (m_objMail != null)
                            {

                                // Recursion converts the whole embedded message with the same
                                // filter. The nested call disposes m_objMail, and the
                                // finally below disposes it again.
                                setJournalPropertyByChilkatMail(ref m_objEmailItem, m_objMail, p_IsApplyAttachmentFilter, false, 0);
                            }
                            // The nested conversion has already run by this point. ExcludeAll only
                            // controls whether its result is kept on the attachment.
                            if (m_ScamParams != null && m_ScamParams.m_objGetParams != null && m_ScamParams.m_objGetParams.AttachFilter != null
                                && m_ScamParams.m_objGetParams.AttachFilter.ExcludeAll && p_IsApplyAttachmentFilter == true)
                                t_objAttachment2.EmbeddedMessage = null;
                            else
                                t_objAttachment2.EmbeddedMessage = m_objEmailItem;
                            t_objAttachment2.IsEmbeded = true;
                            if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && p_JournalObj.Journal_ID.m_objFolderID == null)
                            {
                                t_objAttachment2.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, m_strFolderId.m_objMailboxId.m_strMailboxID, m_strFolderId.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());

                            }
                            else if (m_strViewType != null && m_strViewType.Equals("Folder Explorer") && !String.IsNullOrEmpty(p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID))
                            {
                                t_objAttachment2.Attachment_ID = new AttachmentID(m_mailBoxId.m_strReaderID, p_JournalObj.Journal_ID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, p_JournalObj.Journal_ID.strJournalID, attachmentCounter.ToString());
                            }
                            else
                            {
                                t_objAttachment2.Attachment_ID = new AttachmentID(m_readerId.ToString(), m_Mailbox.m_objMailboxID.m_strMailboxID, p_JournalObj.Journal_ID.m_objFolderID.m_strFolderID, t_journalObj.Journal_ID.strJournalID, attachmentCounter.ToString());
                            }
                            t_objAttachment2.Attachment_ID.m_objItemType = IPMClassType.ipmAttachment;
                            t_journalObj.Attachments.Add(t_objAttachment2);
                            attachmentCounter++;                            
                        }
                        catch (Exception ex)
                        {
                            m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setJournalPropertyByChilkatMail", ex);
                        }
                        finally
                        {
                            // Runs on every iteration, including after a continue. m_objMail is
                            // reset to null, so an iteration that skips early finds nothing to
                            // dispose.
                            if (m_objMail != null)
                            {
                                m_objMail.Dispose();
                                m_objMail = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "setJournalPropertyByChilkatMail", ex);
            }
            finally
            {
                // The caller's Email is disposed here on every path. Setting the parameter to null
                // affects only this method's copy.
                if (p_chilkatMailObj != null)
                {
                    p_chilkatMailObj.Dispose();
                    p_chilkatMailObj = null;
                }
                AS = null;
            }
            // Assigned after the try block, so even after a caught exception the caller's
            // reference is replaced.
            p_JournalObj = t_journalObj;
        }

       


        /// <summary>
        /// Loads one MSG file from p_strMsgFilePath with Aspose and returns it as a NoteItem, or
        /// null if loading fails. A load failure is logged and also shown to the user as an alert.
        /// When p_RaiseNoteFoundEvent is true and ab is set, the note is passed to ab, after the
        /// email filter if one is enabled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NoteItem getNoteObj(string p_strMsgFilePath, string p_folderId, bool p_RaiseNoteFoundEvent)
        {
            NoteItem t_JournalMailItem = null;
            Aspose.Email.Mapi.MapiMessage t_objMessage = null;
            Aspose.Email.License oLicense = new Aspose.Email.License();
            byte[] AS = null;
            bool isFound = false;
            bool _isSelected = false;
            bool _IsSelecting = false;
            SysReader2CommanMethods m_obj = null;

            try
            {
                try
                {
                    t_objMessage = Aspose.Email.Mapi.MapiMessage.FromFile(p_strMsgFilePath);
                    if (t_objMessage != null)
                    {
                        t_JournalMailItem = new NoteItem();
                        // FolderPath holds p_folderId while setNoteProperty runs. Afterwards it is
                        // replaced by the file's directory, so "C:\mail\a.msg" gives "C:\mail".
                        // The note ID is the bare file name, "a.msg".
                        t_JournalMailItem.FolderPath = p_folderId;
                        t_JournalMailItem.Note_ID = new NoteID();
                        t_JournalMailItem.Note_ID.strNoteID = Path.GetFileName(p_strMsgFilePath);
                        setNoteProperty(ref t_JournalMailItem, t_objMessage, false, false, 0);                 
                        t_JournalMailItem.FolderPath = Path.GetDirectoryName(p_strMsgFilePath);
                     
                    }
                }
                catch (Exception ex)
                {
                    // On a load or conversion failure the item becomes null, which causes the
                    // size, scanned-folder and filter steps below to be skipped.
                    t_JournalMailItem = null;
                    if (t_objMessage != null)
                    {
                        t_objMessage.Dispose();
                        t_objMessage = null;
                    }
                    m_objMSGAnalyserReaderLogger.LogError("MSGReader", "getNoteObjAsp failed", ex.Message);
                    m_objMSGAnalyserReaderLogger.LogError("MSGReader", "getNoteObjAsp failed for MSG :", p_strMsgFilePath);
                    SysFramework.Tools.SysUtil.ShowAlert("PrinoVex MSG Converter", ex.Message);
                    GC.Collect();
                }
                finally
                {
                    // The catch has already disposed and cleared the message on failure, so this
                    // disposes it only on the success path.
                    if (t_objMessage != null)
                    {
                        t_objMessage.Dispose();
                        t_objMessage = null;
                    }
                    GC.Collect();
                }

                if (t_JournalMailItem != null)
                {
                    FileInfo t_paramFileInfo = null;
                    try
                    {
                        t_paramFileInfo = new FileInfo(p_strMsgFilePath);
                        // FileInfo.Length is a long cast to int. In an unchecked context a file of
                        // 2 GiB or more would wrap to a wrong size.
                        t_JournalMailItem.Size = (int)t_paramFileInfo.Length;
                        if (!Directory.Exists(MessageClass.TempMailPath))
                            Directory.CreateDirectory(MessageClass.TempMailPath);
                        // Only a unique GUID-named .eml path under TempMailPath is chosen here. No
                        // file is written. Any exception in this block is swallowed, leaving Size
                        // or AbsoluteFilePath unset.
                        t_JournalMailItem.AbsoluteFilePath = MessageClass.TempMailPath + "\\" + System.Guid.NewGuid().ToString() + ".eml";
                    }
                    catch (Exception) { }
                    finally { t_paramFileInfo = null; }
                }

                // m_strViewType is null-checked here, as in
                // setJournalPropertyByChilkatMail. Notes are recorded only for folders already
                // present in m_ScannedFolders, and a duplicate ID is ignored.
                if (t_JournalMailItem != null && m_strViewType != null && m_strViewType.Equals("Folder Explorer"))
                {
                    // MailList maps each note's unique ID to the MSG file path it came from,
                    // grouped by the unique folder ID.
                    string t_uniqueMailIdentiy = t_JournalMailItem.Note_ID.GetUniqueID();
                    if (m_ScannedFolders.ContainsKey(t_JournalMailItem.Note_ID.m_objFolderID.GetUniqueFolderID()))
                    {
                        if (!m_ScannedFolders[t_JournalMailItem.Note_ID.m_objFolderID.GetUniqueFolderID()].MailList.ContainsKey(t_uniqueMailIdentiy))
                            m_ScannedFolders[t_JournalMailItem.Note_ID.m_objFolderID
                                .GetUniqueFolderID()].MailList.Add(t_uniqueMailIdentiy, p_strMsgFilePath);
                    }
                }

                // When the email filter is enabled, ab is raised only if applyFilter sets isFound.
                // When ObjectFilter exists but the email filter is off, every loaded note is
                // raised.
                if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && t_JournalMailItem != null)
                {
                    try
                    {
                        if (m_objGetParams != null && m_objGetParams.ObjectFilter != null && m_objGetParams.ObjectFilter.bIsEmailFilter == true)
                        {
                            m_obj = new SysReader2CommanMethods();
                            m_obj.applyFilter(ref isFound, m_objGetParams, t_JournalMailItem, MailItemType.ipmMessageItem_MSG);

                            if (m_objGetParams.EnumMode == Mode.ExtractModeWithFilter)
                            {
                                _IsSelecting = true;
                            }
                            if (isFound)
                            {
                                if ((ab != null) & p_RaiseNoteFoundEvent)
                                {
                                    ab(t_JournalMailItem);
                                }
                                _isSelected = true;
                            }
                        }
                        else
                        {
                            if ((ab != null) & p_RaiseNoteFoundEvent)
                            {
                                ab(t_JournalMailItem);
                            }
                            _isSelected = true;
                        }
                    }
                    catch (Exception bfex)
                    {
                        // Exceptions from the filter or from the ab callback are logged at
                        // information level, and the note is still returned.
                        m_objMSGAnalyserReaderLogger.LogInformation(bfex.Message);
                        m_objMSGAnalyserReaderLogger.LogInformation(bfex.StackTrace.ToString());
                    }
                }
                else
                {
                    // This branch also runs when loading failed. In that case t_JournalMailItem is
                    // null, and ab receives null if p_RaiseNoteFoundEvent is true.
                    if ((ab != null) & p_RaiseNoteFoundEvent)
                    {
                        try
                        {
                            ab(t_JournalMailItem);
                        }
                        catch (Exception bEx)
                        {
                            m_objMSGAnalyserReaderLogger.LogInformation(bEx.Message);
                            m_objMSGAnalyserReaderLogger.LogInformation(bEx.StackTrace.ToString());
                        }
                    }
                    _isSelected = true;
                }
            }
            catch (Exception ex)
            {
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "getNoteObj", ex.Message);
                m_objMSGAnalyserReaderLogger.LogError("MSGReader", "getNoteObj", ex.StackTrace);
            }
            finally
            {
                if (AS != null)
                    AS = null;
                GC.Collect();
            }
            // Returns null when the MSG could not be loaded or converted. Otherwise returns the
            // note, whether or not it passed the filter.
            return t_JournalMailItem;
        }



        #endregion "Method -private"
    }
}
