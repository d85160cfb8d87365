/*
 * Reads the folder tree and category names of a mailbox stored as separate binary record files,
 * and turns message EML copies into Mail objects. readOlk15File parses one record file into a
 * one-row DataTable. readAllFolders turns each .olk15Folder row into a FolderObj in m_objHshTable,
 * keyed by folder ID, and then raises eGetFolder so that a folder is announced only after its
 * parent, using lstraisedFolders and lstWaitingFolders as shared bookkeeping. m_readAllCategories
 * fills m_dicCategories, which readOlk15File uses to turn category ID lists into names, so
 * categories must be loaded before records that carry them are read. ConvertEmlToMsgObj,
 * getMessageSourceFilePath and the time helpers fill in message details.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using log4net;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using System.Collections;
using System.Data;
using Microsoft.Win32;
using TORTEZA.SysReader2Helper;
using System.Text;
using Chilkat;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;



namespace OLKFileReader
{
    ///*********************************************************/
    ///
    ///  Class: OLKReader16
    ///  Dervied From IOLKReader, IReader2
    ///  Description : The class OLKReader16 implements the
    ///                methods of reader2 interface to 
    ///                retrive folder structure from the scaning
    ///                the OLK file.
    ///                Reader2 currently out of date.
    ///  Inputs      : Methods whose implementation are absent in this class
    ///                as defined in IReader2 Interface.
    ///  Output      : Based on function the output is implemented. output is 
    ///                raising events.
    ///*********************************************************/
    internal partial class OLKReader16 : IOLKReader, IReader2
    {
        #region functions
        /*****************************************************************
        * Search():Methos to seacrh string with hex                                             
        *****************************************************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int Search(byte[] src, byte[] pattern)
        {
            // Last start index at which the whole pattern still fits; if src is shorter than the
            // pattern this is zero or negative, the loop never runs and -1 is returned. An empty
            // pattern throws on pattern[0] as soon as src has a byte to test.
            int maxFirstCharSlot = src.Length - pattern.Length + 1;
            for (int i = 0; i < maxFirstCharSlot; i++)
            {
                // Cheap first-byte filter: only positions whose first byte matches go on to the
                // full comparison.
                if (src[i] != pattern[0])
                {
                    continue;
                }
                int j;
                // Compares from the last pattern byte back towards index 1, stopping at the first
                // mismatch; index 0 was already checked above. Example: src {1,2,3,2,3}, pattern
                // {2,3}: at i=1, j starts at 1, src[2]==3 matches, j drops to 0.
                for (j = pattern.Length - 1; j >= 1 && src[i + j] == pattern[j]; j--)
                { }
                // j reaches 0 only when every byte from 1 to the end matched, so i is the first
                // full match; a mismatch leaves j at 1 or more and the scan moves on.
                if (j == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        /*****************************************************************
        * ConvertEmlToMsgObj():converts the EML of OLK file to Mail Object                                              
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertEmlToMsgObj(ref TORTEZA.SysMessagingItems.Mail p_emailItem, string f_strEmlPath)
        {
            // recipients_count is reused as the loop index for attachments, BCC, CC and To in
            // turn. For attachments it also becomes the last part of each AttachmentID.
            int recipients_count = 0, recipientsNo = 0;
            try
            {
                Chilkat.Email email = new Chilkat.Email();
                // All mapping, and the later deletion of the EML file, happens only when Chilkat
                // loads the file; on a failed load the Mail object is left unchanged and the file
                // stays on disk.
                bool success = email.LoadEml(f_strEmlPath);
                if (success == true)
                {
                    // The attachment list is replaced only when the EML has at least one
                    // attachment, so a message without attachments keeps whatever list it already
                    // had.
                    recipientsNo = email.NumAttachments;
                    if (recipientsNo > 0)
                    {
                        p_emailItem.Attachments = new System.Collections.ArrayList();
                        for (recipients_count = 0; recipients_count < recipientsNo; recipients_count++)
                        {
                            // Each attachment is rebuilt from Chilkat by index: file name, then
                            // extension, then the raw bytes whose length becomes FileSize, then
                            // the content ID.
                            Attachment attachment = new Attachment();
                            attachment.FileName = email.GetAttachmentFilename(recipients_count);
                            try
                            {
                                if (!string.IsNullOrEmpty(attachment.FileName))
                                {
                                    // Path.GetExtension keeps the dot, so "report.pdf" gives
                                    // ".pdf". Its failure is swallowed so that a bad name does not
                                    // stop the attachment from being read.
                                    attachment.Extension = Path.GetExtension(attachment.FileName);
                                }
                            }
                            catch { }
                            attachment.AsArray = email.GetAttachmentData(recipients_count);
                            if (attachment.AsArray != null)
                            {
                                attachment.FileSize = attachment.AsArray.Length;
                            }
                            attachment.ContentID = email.GetAttachmentContentID(recipients_count);
                            if (attachment != null)
                            {
                                bool isCorrupted = false;
                                // An attachment with no data, no name, no extension, zero size and
                                // not embedded is treated as corrupted and left out. Its index is
                                // still used up, so the stored IDs can have gaps, such as 0 and 2.
                                if (attachment.AsArray == null && string.IsNullOrEmpty(attachment.FileName) && string.IsNullOrEmpty(attachment.Extension)
                                    && attachment.FileSize == 0 && attachment.IsEmbeded == false)
                                {
                                    isCorrupted = true;
                                }
                                if (!isCorrupted)
                                {
                                    // The attachment ID is built from the reader, mailbox, folder
                                    // and mail IDs plus the Chilkat index, so
                                    // p_emailItem.m_objMailID and its folder ID must already be
                                    // set before this method is called.
                                    attachment.Attachment_ID = new AttachmentID(m_strReaderID, this.m_strMailBoxID,
                                    p_emailItem.m_objMailID.m_objFolderID.m_strFolderID, p_emailItem.m_objMailID.m_strMailID, recipients_count.ToString());
                                    p_emailItem.Attachments.Add(attachment);
                                }
                            }
                            else
                            {
                                m_objLogger.Info("Attachment object null");
                            }
                        }
                    }
                    // BCC, CC and To are each rebuilt only when the EML has at least one entry;
                    // otherwise the value already on the Mail object is kept.
                    recipientsNo = email.NumBcc;
                    if (recipientsNo > 0)
                    {
                        // Cleared to null first because += on a null string treats it as empty, so
                        // the loop builds the list from scratch.
                        p_emailItem.BCC = null;
                        for (recipients_count = 0; recipients_count < recipientsNo; recipients_count++)
                        {
                            // Each address gets a trailing ";"; for two entries this gives "a;b;"
                            // before the trim below.
                            p_emailItem.BCC += email.GetBcc(recipients_count) + ";";
                        }
                        if (!string.IsNullOrEmpty(p_emailItem.BCC))
                        {
                            // Removes the final separator, so "a;b;" becomes "a;b".
                            p_emailItem.BCC = p_emailItem.BCC.TrimEnd(';');
                        }
                    }
                    recipientsNo = email.NumCC;
                    if (recipientsNo > 0)
                    {
                        p_emailItem.CC = null;
                        for (recipients_count = 0; recipients_count < recipientsNo; recipients_count++)
                        {
                            p_emailItem.CC += email.GetCC(recipients_count) + ";";
                        }
                        if (!string.IsNullOrEmpty(p_emailItem.CC))
                        {
                            p_emailItem.CC = p_emailItem.CC.TrimEnd(';');
                        }
                    }
                    recipientsNo = email.NumTo;
                    if (recipientsNo > 0)
                    {
                        p_emailItem.To = null;
                        for (recipients_count = 0; recipients_count < recipientsNo; recipients_count++)
                        {
                            p_emailItem.To += email.GetTo(recipients_count) + ";";
                        }
                        if (!string.IsNullOrEmpty(p_emailItem.To))
                        {
                            p_emailItem.To = p_emailItem.To.TrimEnd(';');
                        }
                    }
                    // The sender address and name are copied only when the full From header is
                    // present.
                    if (!string.IsNullOrEmpty(email.From))
                    {
                        p_emailItem.SenderEmailAddress = email.FromAddress;
                        p_emailItem.SenderName = email.FromName;
                    }
                    //When reading abnormal data from file. Writing of data fails in the databse
                    if (!string.IsNullOrEmpty(email.Subject))
                    {
                        // NUL characters are replaced with spaces because, as the comment above
                        // says, they make the database write fail.
                        p_emailItem.Subject = email.Subject.Replace('\0', ' ');
                    }

                    try
                    {
                        // Kept in its own try so that a failure reading the size does not skip the
                        // body and header steps after it.
                        p_emailItem.Size = email.Size;
                    }
                    catch (Exception)
                    { }
                    // The plain body is set first; if an HTML body is also found below, it
                    // replaces this and Body is set back to null.
                    if (email.HasPlainTextBody() == true)
                    {
                        p_emailItem.Body = email.GetPlainTextBody();
                        p_emailItem.BodyFormat = (int)MessageBodyFormat.Plain;
                    }
                    if (email.HasHtmlBody() == true)
                    {
                        string strHtmlBody = null;
                        strHtmlBody = email.GetHtmlBody();

                        if (!string.IsNullOrEmpty(strHtmlBody))
                        {
                            // The check is case-sensitive, so a body that already starts with
                            // "<HTML>" still gets a lower-case "<html>" added. Example:
                            // "<p>Hi</p>" becomes "<html><p>Hi</p></html>".
                            if (!strHtmlBody.Contains("<html>"))
                            {
                                strHtmlBody = "<html>" + strHtmlBody;
                            }
                            if (!strHtmlBody.Contains("</html>"))
                            {
                                strHtmlBody = strHtmlBody + "</html>";
                            }
                            // The HTML is stored both as text and as UTF-8 bytes; both hold the
                            // wrapped version.
                            p_emailItem.ByteArrHtmlBody = new UTF8Encoding().GetBytes(strHtmlBody);
                            p_emailItem.HTMLBody = strHtmlBody;
                            p_emailItem.BodyFormat = (int)MessageBodyFormat.Html;
                            // When an HTML body is present the format becomes Html and the plain
                            // body is dropped, so only one body form stays set.
                            p_emailItem.Body = null;
                        }
                    }
                    if (!string.IsNullOrEmpty(email.Header))
                    {
                        p_emailItem.TransportMessageHeader = email.Header;
                    }
                    //delete eml file
                    if (File.Exists(f_strEmlPath))
                    {
                        // The EML is treated as a temporary copy and removed once it has been
                        // mapped. It is not removed when loading fails or when an exception is
                        // thrown earlier.
                        File.Delete(f_strEmlPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the caller gets a Mail object that may
                // be only partly filled.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /*****************************************************************
        * getMessageSourceFilePath(): returns the message source file path from 
        * .olk15MsgAttachment or olk15msgsource                                                     
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getMessageSourceFilePath(string p_strFileName, string p_strOlkFilePath, bool p_blIsAtt)
        {
            //SubFolderName
            //metadata0
            //metadata1 .olk15MsgSource
            //metadata2 .olk15MsgAttachment
            string strFileName = string.Empty;
            try
            {
                // p_strFileName is expected as "folder,id", where id is 32 characters long. Fewer
                // than two parts throws and the method returns string.Empty.
                string[] arrOutcomeName = p_strFileName.Split(',');
                string strFolderName = arrOutcomeName[0];
                string strFolder = arrOutcomeName[1];
                // Hyphens are added in the 8-4-4-4-12 layout; each position already counts the
                // hyphens inserted before it. Example: "aaaaaaaabbbbccccddddeeeeeeeeeeee" becomes
                // "aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee".
                strFolder = strFolder.Insert(8, "-").Insert(13, "-").Insert(18, "-").Insert(23, "-");
                string strExtension = string.Empty;
                // Keeps everything before the separator that comes before "Messages". Example:
                // "C:\Data\Messages\x" gives "C:\Data". If "Messages" is missing or at the very
                // start, Substring gets a negative length, throws, and the result is string.Empty.
                string strPath = p_strOlkFilePath.Substring(0, p_strOlkFilePath.IndexOf("Messages") - 1);
                // Message sources and message attachments live in sibling trees that differ only
                // in the top folder name and the file extension.
                if (!p_blIsAtt)
                {
                    strPath += "\\Message Sources";
                    strPath = strPath + "\\" + strFolderName + "\\" + strFolder + ".olk15MsgSource";
                }
                else
                {
                    strPath += "\\Message Attachments";
                    strPath = strPath + "\\" + strFolderName + "\\" + strFolder + ".olk15MsgAttachment";

                }
                strFileName = strPath;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            // Callers get string.Empty on any failure, never null, and the file's existence is not
            // checked here.
            return strFileName;
        }
        /*****************************************************************
        * readAllFolders(): reads all folders from the .olk15Folder                                            
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readAllFolders(DirectoryInfo[] f_Alldir)
        {
            DataTable dt1 = null;
            try
            {
                // The table is replaced on every call, so folder data from an earlier scan is not
                // kept.
                m_objHshTable = new Hashtable();
                // Only the first entry of f_Alldir is used; its subdirectories are searched for
                // folder record files.
                string strPath = f_Alldir[0].FullName;
                DirectoryInfo[] mInfo = getDirectoryInfo(strPath);
                for (int i = 0; i < mInfo.Length; i++)
                {
                    if (this.m_blStopScanning == true)
                    {
                        break;
                    }
                    // Each .olk15Folder file holds one folder record; the stop flag is checked
                    // both between directories and between files.
                    string searchPattern = "*.olk15Folder";
                    foreach (var file in getAllFiles(mInfo[i].FullName, searchPattern))
                    {
                        if (this.m_blStopScanning == true)
                        {
                            break;
                        }
                        // readOlk15File returns a table with one row, or none if parsing failed.
                        // getValueFromDataTableToHshTable reads its last row and adds or
                        // overwrites the entry for that folder ID.
                        dt1 = readOlk15File(file.FullName);
                        getValueFromDataTableToHshTable(ref dt1, ref m_objHshTable);

                    }
                }
                // Folders are raised only after every record is loaded, because building paths and
                // checking parents both need the full table. This still runs after a stop, using
                // whatever was loaded.
                raiseFolderFoundEvent(ref m_objHshTable);
                // Runs as many retry passes as there were waiting folders at the start. Each pass
                // raises the waiting folders whose parent has been raised and then removes them
                // from the list. A folder nested N levels below a raised one may need up to N
                // passes.
                for (int counter = lstWaitingFolders.Count, i = 0; counter != i; i++)
                {
                    raiseWaitingFolderFoundEvent(ref m_objHshTable);
                    updateWaitinglistFolder();
                }
                // lstraisedFolders is cleared for the next scan. Folders still in
                // lstWaitingFolders, whose parent was never raised, stay in that list.
                lstraisedFolders.Clear();
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /*****************************************************************
        * updateWaitinglistFolder(): update the waiting folder
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void updateWaitinglistFolder()
        {
            try
            {
                // Removes every folder that has now been raised from the waiting list, so the next
                // retry pass skips it. lstraisedFolders is only read here, so changing
                // lstWaitingFolders during the loop is allowed.
                foreach (string folderId in lstraisedFolders)
                {
                    if (lstWaitingFolders.Contains(folderId))
                    {
                        lstWaitingFolders.Remove(folderId);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /*****************************************************************
        * raiseWaitingFolderFoundEvent(): raise folder found event for waiting folder
        *****************************************************************/

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseWaitingFolderFoundEvent(ref Hashtable p_objHshTable)
        {
            try
            {
                // The waiting list is not changed during this loop; raised entries are removed
                // afterwards by updateWaitinglistFolder.
                foreach (string folderId in lstWaitingFolders)
                {
                    string strFolderID = folderId;
                    FolderObj f_objFolder = (FolderObj)p_objHshTable[strFolderID];
                    // The raw parent ID is used because the first pass already raised every folder
                    // whose parent is "-2" or "-4", so no waiting folder has one of those markers
                    // as parent.
                    TORTEZA.SysMessagingItems.Folder mFolder = new TORTEZA.SysMessagingItems.Folder(null, this.m_strMailBoxName, f_objFolder.ParentFolderId, f_objFolder.strFolderName);
                    mFolder.m_strMailboxName = this.m_strMailBoxName;
                    // Uses the ref overload of getFolderPath. When the walk hits a parent missing
                    // from the table, that overload reattaches this folder under m_parentFolderId
                    // in p_objHshTable.
                    mFolder.m_folderPath = getFolderPath(ref p_objHshTable, ref f_objFolder);
                    mFolder.m_folderPath = @"\" + this.m_strMailBoxName + mFolder.m_folderPath + @"\";

                    // Same type-code mapping as raiseFolderFoundEvent: "2" Email, "1" Task, "5"
                    // Journal, "4" Contact, and any other code, null included, Calendar.
                    // FolderItemCount is not set on this path.
                    if (f_objFolder.FolderType == "2")
                    {
                        mFolder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, f_objFolder.FolderId, FolderType.Email);
                        mFolder.m_FolderType = FolderType.Email;
                    }
                    else if (f_objFolder.FolderType == "1")
                    {
                        mFolder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, f_objFolder.FolderId, FolderType.Task);
                        mFolder.m_FolderType = FolderType.Task;
                    }
                    else if (f_objFolder.FolderType == "5")
                    {
                        mFolder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, f_objFolder.FolderId, FolderType.Journal);
                        mFolder.m_FolderType = FolderType.Journal;
                    }
                    else if (f_objFolder.FolderType == "4")
                    {
                        mFolder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, f_objFolder.FolderId, FolderType.Contact);
                        mFolder.m_FolderType = FolderType.Contact;
                    }
                    else
                    {
                        mFolder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, f_objFolder.FolderId, FolderType.Calendar);
                        mFolder.m_FolderType = FolderType.Calendar;
                    }
                    // A folder raised here is added to lstraisedFolders at once, so a child that
                    // comes later in the same pass can also be raised in this pass.
                    if (lstraisedFolders.Contains(f_objFolder.ParentFolderId))
                    {
                        lstraisedFolders.Add(f_objFolder.FolderId);
                        if (eGetFolder != null)
                            eGetFolder(mFolder);
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /*****************************************************************
        * raiseFolderFoundEvent(): raise folder found event
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void raiseFolderFoundEvent(ref Hashtable f_objHshTable)
        {
            //FolderFound 
            try
            {
                // Hashtable order is not defined, so a child can be visited before its parent.
                // This is why some folders go to the waiting list instead of being raised here.
                foreach (FolderObj f_objFolder in f_objHshTable.Values)
                {
                    string strFolderID = f_objFolder.FolderId;
                    string strParentID = f_objFolder.ParentFolderId;
                    string strFolderType = f_objFolder.FolderType;
                    // "-2" and "-4" mark top-level parents: the Folder gets the mailbox ID as its
                    // parent, and the raw marker is recorded as raised so that the Contains check
                    // below succeeds for this folder.
                    if (strParentID == "-2" || strParentID == "-4")
                    {
                        strParentID = this.m_strMailBoxID;
                        // The same marker can be added once for each top-level folder; repeats
                        // only affect Contains, which still returns true.
                        lstraisedFolders.Add(f_objFolder.ParentFolderId);
                    }
                    // The Folder is built with the mapped parent ID, so top-level folders point at
                    // the mailbox while the others keep their record's parent ID.
                    TORTEZA.SysMessagingItems.Folder folder = new TORTEZA.SysMessagingItems.Folder(null, this.m_strMailBoxName, strParentID, f_objFolder.strFolderName);
                    folder.m_strMailboxName = this.m_strMailBoxName;
                    // Folder type codes are stored as text: "2" Email, "1" Task, "5" Journal, "4"
                    // Contact; any other value, null included, becomes Calendar. Every branch
                    // starts FolderItemCount at 0.
                    if (strFolderType == "2")
                    {
                        folder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.Email);
                        folder.m_FolderType = FolderType.Email;
                        folder.FolderItemCount = 0;
                    }
                    else if (strFolderType == "1")
                    {
                        folder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.Task);
                        folder.m_FolderType = FolderType.Task;
                        folder.FolderItemCount = 0;
                    }
                    else if (strFolderType == "5")
                    {
                        folder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.Journal);
                        folder.m_FolderType = FolderType.Journal;
                        folder.FolderItemCount = 0;
                    }
                    else if (strFolderType == "4")
                    {
                        folder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.Contact);
                        folder.m_FolderType = FolderType.Contact;
                        folder.FolderItemCount = 0;
                    }
                    else
                    {
                        folder.m_objFolderID = new FolderID(this.m_strReaderID, this.m_strMailBoxID, strFolderID, FolderType.Calendar);
                        folder.m_FolderType = FolderType.Calendar;
                        folder.FolderItemCount = 0;
                    }
                    // The path is built with the guarded string overload and wrapped with the
                    // mailbox name. Example: mailbox "Box" and path "\Inbox\Sub" give
                    // "\Box\Inbox\Sub\".
                    folder.m_folderPath = getFolderPath(ref f_objHshTable, strFolderID);
                    folder.m_folderPath = @"\" + this.m_strMailBoxName + folder.m_folderPath + @"\";
                    // Every folder is stored in m_objOlkFolders whether or not it is raised now.
                    // eGetFolder fires only when the parent was raised before, which keeps parents
                    // ahead of children for subscribers.
                    if (lstraisedFolders.Contains(f_objFolder.ParentFolderId))
                    {

                        this.m_objOlkFolders[strFolderID] = folder;
                        lstraisedFolders.Add(f_objFolder.FolderId);
                        if (eGetFolder != null)
                            eGetFolder(folder);
                    }
                    else
                    {
                        // Deferred: readAllFolders retries this folder through
                        // raiseWaitingFolderFoundEvent once its parent has been raised.
                        this.m_objOlkFolders[strFolderID] = folder;
                        lstWaitingFolders.Add(f_objFolder.FolderId);
                    }

                }

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());

            }
        }
        /*****************************************************************
        * getFolderPath():returns the folder path
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getFolderPath(ref Hashtable f_objHshTable, ref FolderObj p_strFolder)
        {

            // Builds the path from the folder up to the top, adding each name in front. Unlike the
            // string overload it has no loop guard, and a missing parent is resolved by
            // reattaching the folder under m_parentFolderId.
            string strResult = string.Empty;
            try
            {
                FolderObj f_objFolder = p_strFolder;
                while (true)
                {
                    // Stops when the current ID is the "-2" marker. A non-numeric ID makes
                    // int.Parse throw; the catch logs it and the path built so far is returned.
                    if (int.Parse(f_objFolder.FolderId) == -2)
                    {
                        break;
                    }
                    FolderObj objOl_k15;
                    // Each step adds the current folder's name in front and moves to its parent.
                    // Example: 10 "Inbox" with parent "-4" gives "\Inbox" and then stops at the
                    // "-4" check below.
                    if (f_objHshTable.ContainsKey(f_objFolder.FolderId))
                    {
                        objOl_k15 = (FolderObj)f_objHshTable[f_objFolder.FolderId];
                        f_objFolder.FolderId = objOl_k15.ParentFolderId;
                        strResult = @"\" + objOl_k15.strFolderName + strResult;
                    }
                    else
                    {
                        // Reached when an ancestor ID is not in the table. The starting folder's
                        // entry is rewritten so that its parent is m_parentFolderId, that root
                        // folder's name is added in front, and the walk ends. If m_parentFolderId
                        // is not in the table the lookup fails and the catch returns the partial
                        // path.
                        FolderObj objOl_k15Folder = (FolderObj)f_objHshTable[p_strFolder.FolderId];
                        objOl_k15Folder.ParentFolderId = m_parentFolderId;
                        f_objHshTable[p_strFolder.FolderId] = objOl_k15Folder;
                        objOl_k15 = (FolderObj)f_objHshTable[m_parentFolderId];
                        strResult = @"\" + objOl_k15.strFolderName + strResult;
                        break;
                    }
                    // "-4" is the other top-level marker; the walk ends once it has become the
                    // current parent, after the top folder's name was added.
                    if (f_objFolder.FolderId == "-4")
                    {
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return strResult;

        }
        /*****************************************************************
        * getFolderPath():returns the folder path
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getFolderPath(ref Hashtable f_objHshTable, string p_strFolderId)
        {

            // Builds the path from the leaf up without changing the table; the guard below ends it
            // at a marker, an unknown ID or a repeat.
            string strResult = string.Empty;
            try
            {
                HashSet<string> visitedIds = new HashSet<string>();
                while (true)
                {
                    // Stops at the "-2" marker, at any ID missing from the table or at an ID
                    // already walked, so an unknown or looping parent ends the path without an
                    // error.
                    if (p_strFolderId == "-2" || !f_objHshTable.ContainsKey(p_strFolderId) == true || !visitedIds.Add(p_strFolderId))
                    {
                        break;
                    }
                    // Each step adds the folder's name in front and moves up one level. Example: 7
                    // "Sub" with parent 3, and 3 "Inbox" with parent "-4", give "\Sub", then
                    // "\Inbox\Sub", then stop.
                    FolderObj objOl_k15 = (FolderObj)f_objHshTable[p_strFolderId];
                    p_strFolderId = objOl_k15.ParentFolderId;
                    strResult = @"\" + objOl_k15.strFolderName + strResult;
                    // A folder whose parent is "-4" is the last one added. A parent of "-2" ends
                    // the walk on the next pass through the guard, so both markers end the path
                    // just above the top folder.
                    if (p_strFolderId == "-4")
                    {
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return strResult;

        }
        /*****************************************************************
        * getValueFromDataTableToHshTable():each folder data is converted to hash table                        
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getValueFromDataTableToHshTable(ref DataTable f_objDataTable, ref Hashtable f_objHshTable)
        {
            try
            {
                // One FolderObj is built per record file; fields whose column is missing or empty
                // keep their default values.
                FolderObj objOl_k15 = new FolderObj();
                // Only the last row is used; readOlk15File adds one row per file. A table with no
                // rows, left by a failed parse, makes the index -1 and throws, so that folder is
                // left out and the error is logged.
                DataRow row = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                foreach (DataColumn col in row.Table.Columns)
                {
                    try
                    {
                        // DBNull and empty values are skipped, so an empty cell never overwrites a
                        // field.
                        if (row[col.ColumnName] == System.DBNull.Value || row[col.ColumnName].ToString() == null || row[col.ColumnName].ToString() == string.Empty)
                        {
                            continue;
                        }
                        // The column names come from getColumnNameForFolder in readOlk15File, and
                        // only these four are mapped.
                        switch (col.ColumnName)
                        {
                            case "FolderName":
                                objOl_k15.strFolderName = row[col.ColumnName].ToString();
                                break;
                            case "ParentId":
                                objOl_k15.ParentFolderId = row[col.ColumnName].ToString();
                                break;
                            case "FolderType":
                                objOl_k15.FolderType = row[col.ColumnName].ToString();
                                break;
                            case "FolderId":
                                objOl_k15.FolderId = row[col.ColumnName].ToString();
                                break;
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogger.Error(ex.Message);
                        m_objLogger.Error(ex.StackTrace.ToString());
                    }
                }
                // The folder directly under the "-2" marker becomes m_parentFolderId, where the
                // ref getFolderPath reattaches folders whose ancestors are missing. If several
                // folders qualify, the last one read wins.
                if (objOl_k15.ParentFolderId == "-2")
                {
                    m_parentFolderId = objOl_k15.FolderId;
                }
                // Keyed by folder ID, so a later file with the same ID replaces the earlier entry.
                f_objHshTable[objOl_k15.FolderId] = objOl_k15;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /*****************************************************************
        * m_readAllCategories():Search Categories file with extension ".olk15Category"  
        * in given path.                               
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_readAllCategories()
        {
            string[] arrCategoriesFiles = null;
            try
            {
                // Searches the whole source tree, including subfolders. An error while listing,
                // such as a directory that cannot be read, stops all category loading; errors
                // inside readCategory only skip that one file.
                arrCategoriesFiles = Directory.EnumerateFiles(this.m_strSrcFilePath,
                    "*.olk15Category", SearchOption.AllDirectories).Distinct().ToArray();
                // Each file adds at most one ID-to-name entry to m_dicCategories; a later file
                // with the same ID replaces the earlier name.
                for (int counter = 0; counter < arrCategoriesFiles.Length; counter++)
                {
                    this.readCategory(arrCategoriesFiles[counter]);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
        /*****************************************************************
        * readCategory(): Read Categories                                    
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readCategory(string p_strFilePath)
        {
            BinaryReader br_CatDtls = null;
            ArrayList objRecordList = null;
            objRecordList = new ArrayList();
            //the last id is searched to fetch the correct category name.
            int intLastID = -1;
            string strName = null;
            try
            {
                // The file uses the same header as readOlk15File: a count of record descriptors at
                // offset 40, then a property count that is not used, then 4 skipped bytes, then
                // the descriptors followed by the values in the same order.
                br_CatDtls = new BinaryReader(new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read));
                DataTable dtbl = new DataTable();
                DataRow dtrferInfo = dtbl.NewRow();
                RecordInfo recInfo;
                br_CatDtls.BaseStream.Position = 40;
                int intRecCnt = 0;
                // The count is read as a signed int and cast to uint, so a negative value becomes
                // very large. The loop then reads until the end of the stream throws, and the
                // catch ends the file.
                uint intNumRefInfo = (uint)br_CatDtls.ReadInt32();
                var noOfProperties = br_CatDtls.ReadInt32();
                var dataOffset = br_CatDtls.BaseStream.Position;
                br_CatDtls.BaseStream.Position += 4;
                for (int counter = 0; counter < intNumRefInfo; counter++)
                {
                    recInfo = new RecordInfo();
                    // Each descriptor is 8 bytes: a 1-byte identifier, 2 skipped bytes, a 1-byte
                    // data type and a 4-byte value size.
                    recInfo.Indentifier = (short)br_CatDtls.ReadByte();
                    br_CatDtls.BaseStream.Position += 2;
                    recInfo.DataType = (int)br_CatDtls.ReadByte();
                    recInfo.Size = br_CatDtls.ReadInt32();
                    objRecordList.Insert(intRecCnt++, recInfo);
                }
                // Values follow the descriptors directly and are read in descriptor order; any
                // type not handled is skipped by its Size, so the reader stays aligned.
                for (int i = 0; i < objRecordList.Count; i++)
                {
                    //In case of Embeded values it is expected to retrive 
                    //Reference ID from 
                    string val = string.Empty;
                    byte[] rgb = null;
                    RecordInfo recInfoDummy = (RecordInfo)objRecordList[i];
                    int datatype;
                    datatype = recInfoDummy.DataType;
                    switch (datatype)
                    {
                        case (int)RecordDataType.Integer://4 bytes INTEGER                                
                            try
                            {

                                // Exactly four bytes are read, whatever Size says. The value of
                                // the record with identifier 0 is the category ID, and if there
                                // are several, the last one wins.
                                int intRefId = br_CatDtls.ReadInt32();
                                if (recInfoDummy.Indentifier == 0)
                                {
                                    intLastID = intRefId;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogger.Error(ex.StackTrace);
                            }
                            break;
                        case (int)RecordDataType.StringW://Unicode String STRING_W
                            try
                            {
                                // Size bytes are decoded as UTF-16 little-endian. Example: a Size
                                // of 8 holding "Work" gives the four-character name.
                                rgb = br_CatDtls.ReadBytes(recInfoDummy.Size);
                                val = System.Text.Encoding.Unicode.GetString(rgb, 0, rgb.Length);
                                if (recInfoDummy.Indentifier == (int)CategoryRecord.CategoryName)
                                {
                                    strName = val;
                                }
                            }
                            catch (Exception ex)
                            {
                                m_objLogger.Error(ex.StackTrace);
                            }
                            break;
                        default:
                            // Records of other types are skipped by their Size, so the next value
                            // is read from the right offset.
                            br_CatDtls.BaseStream.Position += recInfoDummy.Size;
                            break;
                    }
                }

                // A category is stored only when both a non-empty name and an ID were found.
                // Example: identifier 0 holding 5 and a name record "Work" give m_dicCategories[5]
                // = "Work".
                if (!string.IsNullOrEmpty(strName) && intLastID != -1)
                {
                    this.m_dicCategories[intLastID] = strName;
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Closing the reader also releases the file stream it was built on, whether or not
                // parsing succeeded.
                if (br_CatDtls != null)
                {
                    br_CatDtls.Close();
                    br_CatDtls = null;
                }
            }
        }
        /*****************************************************************
        * readCategoriesForDataTable():Adding Categories for Data Table.                                 
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void readCategoriesForDataTable(byte p_noOfRecords, int[] p_intRecords, ref DataRow f_Row, string f_strColumnName, ref DataTable p_objDataTable)
        {
            string strCategory;
            try
            {

                // p_noOfRecords limits how many entries of p_intRecords are used; any later
                // entries are ignored.
                for (byte counter = 0; counter < p_noOfRecords; counter++)
                {
                    // IDs with no loaded category set strCategory to null and are skipped, so
                    // unknown IDs are dropped without notice.
                    this.m_dicCategories.TryGetValue(p_intRecords[counter], out strCategory);
                    if (!string.IsNullOrEmpty(strCategory))
                    {
                        // A DBNull cell adds as empty text, so IDs {5, 9} with only 5 known as
                        // "Work" give "Work;". The trailing separator is kept, and any exception
                        // in this method is swallowed.
                        f_Row[f_strColumnName] = f_Row[f_strColumnName] + strCategory + ";";
                    }
                }

            }
            catch (Exception) { }
        }
        /*****************************************************************
        * readOlk15File(): ReadAll Olk FlIles                                      
        *****************************************************************/
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DataTable readOlk15File(string p_StringFilePath)
        {
            FileStream fs = null;
            BinaryReader br_MailDtls = null;
            DataTable dtbl = null;
            ArrayList objRecordList = null;
            try
            {
                // The stream is disposed in finally; the BinaryReader is only dropped, since
                // disposing the stream is enough to release the file.
                fs = new FileStream(p_StringFilePath, FileMode.Open, FileAccess.Read);
                br_MailDtls = new BinaryReader(fs);
                dtbl = new DataTable();
                DataRow dtrferInfo = dtbl.NewRow();
                RecordInfo recInfo;
                // The header has the same layout as in readCategory: descriptor count at offset
                // 40, an unused property count, 4 skipped bytes, then 8-byte descriptors and then
                // the values in descriptor order.
                br_MailDtls.BaseStream.Position = 40;
                int intRecCnt = 0;
                objRecordList = new ArrayList();
                uint intNumRefInfo = (uint)br_MailDtls.ReadInt32();
                var noOfProperties = br_MailDtls.ReadInt32();
                var dataOffset = br_MailDtls.BaseStream.Position;
                br_MailDtls.BaseStream.Position += 4;
                for (int counter = 0; counter < intNumRefInfo; counter++)
                {
                    recInfo = new RecordInfo();
                    recInfo.Indentifier = (short)br_MailDtls.ReadByte();
                    br_MailDtls.BaseStream.Position += 2;
                    recInfo.DataType = (int)br_MailDtls.ReadByte();
                    recInfo.Size = br_MailDtls.ReadInt32();
                    objRecordList.Insert(intRecCnt++, recInfo);
                }
                for (int i = 0; i < objRecordList.Count; i++)
                {
                    //In case of Embeded values it is expected to retrive 
                    //Reference ID from 
                    string val = string.Empty;
                    byte[] rgb = null;
                    RecordInfo recInfoDummy = (RecordInfo)objRecordList[i];
                    string strColumnName = string.Empty;
                    // The path decides how identifiers become column names: folder files use
                    // getColumnNameForFolder and all other files getColumnNameForEmail.
                    if (p_StringFilePath.Contains(".olk15Folder"))
                    {
                        strColumnName = getColumnNameForFolder(recInfoDummy);
                    }
                    else
                    {
                        strColumnName = getColumnNameForEmail(recInfoDummy);
                    }
                    // Records with no column name are skipped by their Size, so their values never
                    // reach the table but the stream stays aligned.
                    if (string.IsNullOrEmpty(strColumnName))
                    {
                        br_MailDtls.BaseStream.Position += recInfoDummy.Size;
                        continue;
                    }
                    int datatype;
                    datatype = recInfoDummy.DataType;
                    switch (datatype)
                    {
                        case (int)RecordDataType.Boolean://2 bytes SHORT INTEGER                                
                            try
                            {
                                // Although the type is named Boolean, two bytes are read as a
                                // 16-bit number and stored as text.
                                short short_Val = br_MailDtls.ReadInt16();
                                if (!dtbl.Columns.Contains(strColumnName))
                                {
                                    dtbl.Columns.Add(strColumnName);
                                }
                                dtrferInfo[strColumnName] = short_Val.ToString();
                            }
                            catch (Exception)
                            { }
                            break;
                        case (int)RecordDataType.Byte://1 byte BOOLEAN                                
                            try
                            {
                                // One byte is stored in a bool column. For DataCorrupted a
                                // non-zero byte means true; for every other identifier the meaning
                                // is reversed, so 0 gives true and 1 gives false.
                                short short_Val = br_MailDtls.ReadByte();
                                if (!dtbl.Columns.Contains(strColumnName))
                                {
                                    dtbl.Columns.Add(strColumnName, typeof(bool));
                                }
                                if (recInfoDummy.Indentifier == (int)FolderRecordType.DataCorrupted)
                                {
                                    if (short_Val == 0)
                                    {
                                        dtrferInfo[strColumnName] = false;
                                    }
                                    else
                                    {
                                        dtrferInfo[strColumnName] = true;
                                    }
                                }
                                else
                                {
                                    if (short_Val == 0)
                                    {
                                        dtrferInfo[strColumnName] = true;
                                    }
                                    else
                                    {
                                        dtrferInfo[strColumnName] = false;
                                    }
                                }
                            }
                            catch (Exception)
                            { }
                            break;
                        case (int)RecordDataType.Integer://4 bytes INTEGER 
                            try
                            {
                                // The mail store location is read as Size raw bytes and turned
                                // into text by getMessageSourceFolderAndFileName; its result is
                                // what getMessageSourceFilePath later splits at the comma.
                                if (recInfoDummy.Indentifier == (int)FolderRecordType.MailStoreLocation)
                                {
                                    byte[] val_byte = br_MailDtls.ReadBytes(recInfoDummy.Size);
                                    string mssgSrcName = getMessageSourceFolderAndFileName(val_byte);
                                    if (!dtbl.Columns.Contains(strColumnName))
                                    {
                                        dtbl.Columns.Add(strColumnName);
                                    }
                                    dtrferInfo[strColumnName] = mssgSrcName;
                                }
                                else
                                {
                                    // Other integers read exactly four bytes, whatever Size says,
                                    // and are stored as decimal text.
                                    int int_Val = br_MailDtls.ReadInt32();
                                    if (!dtbl.Columns.Contains(strColumnName))
                                    {
                                        dtbl.Columns.Add(strColumnName);
                                    }
                                    dtrferInfo[strColumnName] = int_Val.ToString();
                                }

                            }
                            catch (Exception)
                            { }
                            break;
                        case (int)RecordDataType.StringW://Unicode String STRING_W
                            try
                            {
                                // Decoded as UTF-16 little-endian. An empty name in a folder file
                                // becomes "Recovered Folder", so every folder has a name.
                                rgb = br_MailDtls.ReadBytes(recInfoDummy.Size);
                                val = System.Text.Encoding.Unicode.GetString(rgb, 0, rgb.Length);
                                if (string.IsNullOrEmpty(val) && p_StringFilePath.Contains(".olk15Folder"))
                                {
                                    val = "Recovered Folder";
                                }
                                //for Folders
                                if (!string.IsNullOrEmpty(val) && val.Contains("Placeholder_"))
                                {
                                    // Removes the prefix and then everything from the last
                                    // underscore on. Example: "Placeholder_Inbox_3" gives "Inbox".
                                    // If no underscore is left, Substring gets -1 and throws
                                    // before the column is set, so the value is lost.
                                    val = val.Replace("Placeholder_", "");
                                    val = val.Substring(0, val.LastIndexOf('_'));
                                }
                                if (!dtbl.Columns.Contains(strColumnName))
                                {
                                    dtbl.Columns.Add(strColumnName);
                                }
                                dtrferInfo[strColumnName] = val;
                            }
                            catch (Exception)
                            { }
                            break;
                        case (int)RecordDataType.StringA://Unicode String STRING_A
                            try
                            {
                                // Decoded as ASCII, so any byte above 127 becomes "?".
                                rgb = br_MailDtls.ReadBytes(recInfoDummy.Size);
                                val = System.Text.Encoding.ASCII.GetString(rgb, 0, rgb.Length);
                                if (!dtbl.Columns.Contains(strColumnName))
                                {
                                    dtbl.Columns.Add(strColumnName);
                                }
                                dtrferInfo[strColumnName] = val;
                            }
                            catch (Exception)
                            { }
                            break;
                        case (int)RecordDataType.Binary://DWORD/BINARY                                
                            try
                            {
                                // Size bytes are read first; how they are used depends on the
                                // identifier: embedded messages and attachments, a category ID
                                // list, or any other embedded value.
                                rgb = br_MailDtls.ReadBytes(recInfoDummy.Size);
                                //Embeded MAIL MESSAGE                                              
                                //Storing Bytes on stream.
                                if (recInfoDummy.Indentifier == (int)FolderRecordType.EmbededMsg
                                    || recInfoDummy.Indentifier == (int)FolderRecordType.EmbededAttachments)
                                {
                                    readAttachmentProperty(rgb, ref dtrferInfo, strColumnName, ref dtbl);
                                }
                                else if (recInfoDummy.Indentifier == (int)FolderRecordType.CategoryList)
                                {

                                    // Each category reference is 4 bytes. The count is cast to
                                    // byte, so a list longer than 255 IDs wraps around; for
                                    // example, 1024 bytes gives 256, which is stored as 0.
                                    byte noOfRecords = (byte)(recInfoDummy.Size / 4);
                                    int[] refids = new int[noOfRecords];
                                    for (byte counter = 0; counter < noOfRecords; counter++)
                                    {
                                        // Reads the little-endian int32 at offset counter * 4; for
                                        // a Size of 8 that gives IDs at offsets 0 and 4.
                                        int mail_body_offset = BitConverter.ToInt32(rgb, counter * 4);
                                        refids[counter] = mail_body_offset;
                                    }
                                    if (!dtbl.Columns.Contains(strColumnName))
                                    {
                                        dtbl.Columns.Add(strColumnName);
                                    }
                                    readCategoriesForDataTable(noOfRecords, refids, ref dtrferInfo, strColumnName, ref dtbl);
                                }
                                else
                                {
                                    if (!dtbl.Columns.Contains(strColumnName))
                                    {
                                        dtbl.Columns.Add(strColumnName);
                                    }
                                    readEmbeededValue(rgb, ref dtrferInfo, strColumnName);
                                }
                            }
                            catch (Exception)
                            { }
                            break;
                        case (int)RecordDataType.Date://8 bytes FILETIME                                
                            try
                            {
                                // The first 8 bytes are read as a double count of seconds and
                                // passed to the static FromUnixTime(double), which counts from the
                                // UnixEpoch property's reference date.
                                rgb = br_MailDtls.ReadBytes(recInfoDummy.Size);
                                // ToLocalTime treats the Unspecified result as UTC, so the stored
                                // value is moved to the machine's time zone; 86400.0 becomes one
                                // day after the reference, shifted by the local offset.
                                DateTime objMailDateTaken = FromUnixTime(BitConverter.ToDouble(rgb, 0));
                                objMailDateTaken = objMailDateTaken.ToLocalTime();
                                if (!dtbl.Columns.Contains(strColumnName))
                                {
                                    DataColumn dcCheckDate = new DataColumn(strColumnName, typeof(System.DateTime));
                                    dtbl.Columns.Add(dcCheckDate);
                                }
                                dtrferInfo[strColumnName] = objMailDateTaken;
                            }
                            catch (Exception)
                            { }
                            break;
                        case (int)RecordDataType.ColorRGBA://COLORREF_RGBA                                
                            try
                            {
                                // Steps back one byte before reading four, so the value starts one
                                // byte before the record's data and the stream moves forward by
                                // only three bytes. The result goes through ReverseBytes and is
                                // stored as decimal text.
                                br_MailDtls.BaseStream.Position -= 1;
                                uint intBackgroundColor = this.ReverseBytes(br_MailDtls.ReadUInt32());
                                if (!dtbl.Columns.Contains(strColumnName))
                                {
                                    dtbl.Columns.Add(strColumnName);
                                }
                                dtrferInfo[strColumnName] = intBackgroundColor.ToString();
                            }
                            catch (Exception)
                            { }
                            break;
                        default:
                            // Types not handled are skipped by Size, so the later values still
                            // line up with their descriptors.
                            br_MailDtls.BaseStream.Position += recInfoDummy.Size;
                            break;
                    }
                }
                // Exactly one row is added when parsing reaches this point. An exception before it
                // leaves a table with columns but no rows, and getValueFromDataTableToHshTable
                // then fails on that table.
                dtbl.Rows.Add(dtrferInfo);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Runs whether or not parsing succeeded, so the record file is never left open by
                // this method.
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
                if (br_MailDtls != null)
                {
                    br_MailDtls = null;
                }
                if (objRecordList != null)
                {
                    objRecordList.Clear();
                    objRecordList = null;
                }
            }
            // Returns null only if the exception happened before the DataTable was created;
            // otherwise the table comes back, even when empty.
            return dtbl;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="unixTime"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal DateTime FromUnixTime(long unixTime)
        {
            // DateTime.MinValue is returned when the conversion throws, for example when
            // AddSeconds goes out of range.
            DateTime reture = DateTime.MinValue;
            try
            {
                // The value is formatted as hex and parsed back as hex, which gives the same
                // number. A fixed offset is then subtracted, and the result is added as
                // seconds after 1970-01-01 UTC.
                long j = ParseHexString_toticks(unixTime.ToString("x"));
                DateTime utcTime = new DateTime(1970, 01, 01, 00, 00, 00, DateTimeKind.Utc);
                // A negative number of seconds gives a time before the epoch. If the hex text
                // fails to parse, the offset alone is applied.
                reture = utcTime.AddSeconds(j);
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return reture;
        }
        /// <summary>
        /// Reference point for the double-based conversions. Despite its name it is not the epoch
        /// used by the long overload. A new value with Kind Unspecified is built on every call.
        /// </summary>
        private static DateTime UnixEpoch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new DateTime(2001, 1, 1);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime FromUnixTime(double unixTime)
        {
            // Adds the seconds, fractions included, to the reference date; too large a value
            // throws ArgumentOutOfRangeException, which this method does not catch.
            return UnixEpoch.AddSeconds(unixTime);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToUnixTime(DateTime dateTime)
        {
            // Inverse of FromUnixTime(double): FromUnixTime(3600.0) followed by ToUnixTime gives
            // back 3600. DateTime subtraction ignores Kind, so a local or UTC input is measured
            // against the same reference.
            return (dateTime - UnixEpoch).TotalSeconds;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static long ParseHexString_toticks(string hexNumber)
        {
            // Removes every "x", not only a leading "0x", so "0x10" becomes "010".
            hexNumber = hexNumber.Replace("x", string.Empty);
            // In HEX, n is defined as an unknown integer
            long n = 0;
            // HexNumber allows no sign or prefix. Text that does not parse leaves n at 0. Sixteen
            // hex digits are read as two's complement, so "ffffffffffffffff" gives -1.
            long.TryParse(hexNumber, NumberStyles.HexNumber, null, out n);
            // The fixed offset is always subtracted. Example: "0x10" gives 16 - 2082801600 =
            // -2082801584.
            n = n - 2082801600; // in seconds
            return n;
        }
        #endregion
    }//Calss declaration ends
}//Namespace Declaration ends
