/*
 * Reads the messages of an extracted .olm archive and turns each one into a Mail object for the
 * caller's callbacks. readAllMessages counts all *.olk15Message files first, then, for each file,
 * calls readOlk15File, readDataTable and ProcessSingleMail. ProcessSingleMail runs
 * SysMapEmailProperties to fill the Mail, records the mail under its parent folder while a scan is
 * in progress, applies an optional email filter, and calls raiseEmailFoundEvent.
 * raiseEmailFoundEvent finds or creates the folder, may write an .eml, and fires eGetFolder and
 * eGetMail. Each method catches and logs its own exceptions, and m_blStopScanning is checked
 * before each folder and each file.
 */
#define TRACE
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using System.Data;
using System.IO;
using System.Diagnostics;
using log4net;
using log4net.Config;
using System.Text;
using System.Runtime.CompilerServices;
namespace OLKFileReader
{
    /// <summary>
    /// The OLKReader16 class
    /// This class comprises all functions and logic to process an .olk15mhtml / .olm file.
    /// .olk15mhtml file can be accessed only after extracting .olm
    /// Since .olm file is a pff file, format specific library Dlls have been used to read 
    /// and extract the contents. 
    /// </summary>
    internal partial class OLKReader16 : IOLKReader, IReader2, IReader
    {
        /// <summary>
        /// readAllMessages
        /// </summary>
        /// <param name="f_Alldir"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private  void readAllMessages(System.IO.DirectoryInfo[] f_Alldir)
        {
            DataTable dtEmailItems = null;

            // Running count of messages passed to ProcessSingleMail across all folders. Its value
            // before the increment is the message's index, so the first message gets 0 and the
            // second gets 1. createEml uses that index in .eml names, and the incremented value
            // drives the progress percentage.
            uint uiMsgCount = 0;

            int TotalMessageCount = 0;

            // Progress value sent through updateReaderPercent. The formula below maps the messages
            // done onto the range 10 to 100.
            short ilCurrentPercent = 0;

            try
            {
                // Added to get the progress bar 
                TotalMessageCount = getAllMessageCount(f_Alldir);

                // Only the first entry of f_Alldir is used. The directories that getDirectoryInfo
                // returns for it are the folders scanned, and getAllMessageCount uses the same
                // path and pattern, so its total matches the files this loop visits.
                string path = f_Alldir[0].FullName;
                System.IO.DirectoryInfo[] f_Dir = getDirectoryInfo(path);

                // The stop flag is checked at both levels. The inner check ends the current
                // folder, and the outer check then ends the scan before the next folder starts.
                for (var index = 0; index < f_Dir.Length; index++)
                {
                    if (m_blStopScanning)
                    {
                        //If BC is set in then we need to stop immediately
                        break;
                    }
                    // Only files ending in .olk15Message are read. getAllMessageCount counts with
                    // this same pattern, so both methods see the same set of files.
                    string strMsgFileExt = "*.olk15Message";
                    var files = this.getAllFiles(f_Dir[index].FullName, strMsgFileExt);

                    foreach (var eachFile in files)
                    {
                        if (m_blStopScanning)
                        {
                            //If BC is set in then we need to stop immediately
                            break;
                        }
                        // For showing the Email body 
                        dtEmailItems = readOlk15File(eachFile.FullName);

                        // A fresh EmailItem is created for every file. readDataTable skips empty
                        // columns, so a reused item would carry field values over from the
                        // previous message.
                        EmailItem f_objEmailItem = new EmailItem();

                        // The file path must be set before mapping. SysMapEmailProperties resolves
                        // attachment and message-source paths against it, and ProcessSingleMail
                        // stores it in m_dicMappingFlderToMail.
                        f_objEmailItem.olkFilePath = eachFile.FullName;
                        readDataTable(dtEmailItems, ref f_objEmailItem);
                        // The counter advances whether or not ProcessSingleMail succeeds, so every
                        // file counts toward progress and each file gets a distinct index.
                        ProcessSingleMail(ref f_objEmailItem, uiMsgCount);
                        uiMsgCount++;

                        //Percent Calculation
                        ilCurrentPercent = (short)(((uiMsgCount * 90) / TotalMessageCount) + 10);
                        // Example: with 200 messages, after the 50th the value is (50*90)/200 = 22
                        // by integer division, plus 10, giving 32. An update is sent only when the
                        // value is higher than m_PreviousPercent.
                        if (ilCurrentPercent > m_PreviousPercent)
                        {
                            updateReaderPercent(ilCurrentPercent);
                        }
                        //Percent Calculation
                        dtEmailItems = null;
                    }
                }
            }
            catch (Exception e)
            {
                // A zero pre-count can mean there were no files or that counting failed. In that
                // case the number of messages already processed is logged as well, to show how far
                // the loop got.
                if (TotalMessageCount == 0)
                {
                    m_objLogger.Error("Message Count :" + uiMsgCount);
                }
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }
        
        /// <summary>
        /// getAllMessageCount
        /// </summary>
        /// <param name="f_Alldir"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private  int getAllMessageCount(System.IO.DirectoryInfo[] f_Alldir)
        {
            // Holds the running total. If an exception occurs part way through, the count gathered
            // so far is returned.
            int returnCount = 0;
            System.IO.FileInfo[] files = null;
            try
            {
                // Uses the same first-directory rule as readAllMessages, so the total matches the
                // files that method will process. An empty f_Alldir makes this index throw, the
                // catch handles it, and the method returns 0.
                string path = f_Alldir[0].FullName;
                System.IO.DirectoryInfo[] f_Dir = getDirectoryInfo(path);

                for (var index = 0; index < f_Dir.Length; index++)
                {
                    string strMsgFileExt = "*.olk15Message";
                    files = this.getAllFiles(f_Dir[index].FullName, strMsgFileExt);
                    // The total is the sum of the matching file counts in every folder returned by
                    // getDirectoryInfo.
                    returnCount = returnCount + files.Length;
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            // readAllMessages divides by this value when it computes the progress percentage.
            return returnCount;
        }


        /// <summary>
        /// readDataTable
        /// </summary>
        /// <param name="f_objDataTable"></param>
        //This function reads the content of datatable and set's the value for email item
        [MethodImpl(MethodImplOptions.NoInlining)]
        private  void readDataTable(System.Data.DataTable f_objDataTable, ref EmailItem objEmail)
        {
            // Only the last row of the table is read; the comment below states that this row holds
            // the message content. An empty or null table throws here, the outer catch handles it,
            // and objEmail then keeps only the olkFilePath set by the caller.
            try
            {
                //Last row in the data table has all the content of an olkmessage file.
                DataRow uniqueRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];

                foreach (System.Data.DataColumn eachColumn in uniqueRow.Table.Columns)
                {
                    // Each column has its own try block. A value of the wrong type, such as a
                    // string in a DateTime column, throws on the cast below, is logged, and only
                    // that field is skipped.
                    try
                    {
                        // DBNull, null and empty-string values are skipped. The matching EmailItem
                        // property keeps whatever it held before this call.
                        if (uniqueRow[eachColumn.ColumnName] == DBNull.Value || uniqueRow[eachColumn.ColumnName].ToString() == null || uniqueRow[eachColumn.ColumnName].ToString() == string.Empty)
                        {
                            continue;
                        }

                        // Column names are matched exactly and case-sensitively. Any column not
                        // listed below falls to the default case and is ignored.
                        switch (eachColumn.ColumnName)
                        {
                            case "Importance":
                                {
                                    objEmail.Importance = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }

                            case "Subject":
                                {
                                    objEmail.Subject = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "ConversationTopic":
                                {
                                    objEmail.ConversationTopic = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "To":
                                {
                                    objEmail.To = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }

                            case "SentOnBehalfOfEmailAddress":
                                {
                                    objEmail.SentOnBehalfOfEmailAddress = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "CC":
                                {
                                    objEmail.CC = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "Bcc":
                                {
                                    objEmail.Bcc = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "From":
                                {
                                    objEmail.From = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "HeaderInfo":
                                {
                                    objEmail.HeaderInfo = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "Body":
                                {
                                    objEmail.Body = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "MessageId":
                                {
                                    objEmail.MessageId = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }

                            case "LastModificationTime":
                                {
                                    // A direct unboxing cast is used, so the column must hold a
                                    // DateTime value. Any other type throws InvalidCastException,
                                    // which the per-column catch logs. The other date columns work
                                    // the same way.
                                    objEmail.LastModificationTime = (DateTime)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }

                            case "SentTime":
                                {
                                    objEmail.SentTime = (DateTime)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }
                            case "ReceivedTime":
                                {
                                    objEmail.ReceivedTime = (DateTime)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }
                            case "FlagStartBy":
                                {
                                    objEmail.FlagStartBy = (DateTime)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }
                            case "FlagDueBy":
                                {
                                    objEmail.FlagDueBy = (DateTime)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }
                            case "ReminderTime":
                                {
                                    objEmail.ReminderTime = (DateTime)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }
                            case "CompletedTime":
                                {
                                    objEmail.CompletedTime = (DateTime)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }

                            case "ReminderSet":
                                {
                                    // A direct cast is used, so the column must hold a bool. Any
                                    // other type is logged and skipped, the same as for the date
                                    // columns.
                                    objEmail.ReminderSet = (bool)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }
                            case "ItemId":
                                {
                                    objEmail.ItemId = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "ParentId":
                                {
                                    objEmail.ParentId = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "MessageSourceFileName":
                                {
                                    objEmail.MessageSourceFileName = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "AttachmentName":
                                {
                                    objEmail.AttachmentName = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "AttachmentFileName":
                                {
                                    // The AttachmentFileName column is stored in
                                    // AttachmentSourceFileNo. SysMapEmailProperties splits that
                                    // value on ';' and resolves each part as an attachment's
                                    // source file.
                                    objEmail.AttachmentSourceFileNo = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "AttachmentCount":
                                {
                                    // The count is kept as text here. SysMapEmailProperties later
                                    // parses it with int.Parse to decide how many attachments to
                                    // build.
                                    objEmail.AttachmentCount = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            case "Unread":
                                {
                                    objEmail.Unread = (bool)uniqueRow[eachColumn.ColumnName];
                                    break;
                                }

                            case "Categories":
                                {
                                    objEmail.Categories = uniqueRow[eachColumn.ColumnName].ToString();
                                    break;
                                }
                            // Columns not named above, for example ones the table carries for
                            // other purposes, are left unmapped.
                            default:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        m_objLogger.Error(e.Message);
                        m_objLogger.Error(e.StackTrace.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // Catches failures that happen before the column loop starts, such as a table with
                // no rows.
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// ProcessSingleMail
        /// This block will execute the processing of the single mail
        /// f_objEmailItem - The object which carries te email item
        /// p_msgCount - The message count
        /// </summary>
        /// <param name="f_objEmailItem"></param>
        /// <param name="p_msgCount"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ProcessSingleMail(ref EmailItem f_objEmailItem, uint p_msgCount, GetParams p_objGetParams = null)
        {
            bool returnValue = false;
            Mail sysEmail = null;
            MailID objMailID = null;
            Dictionary<object, string> dicValue = null;
            try
            {
                sysEmail = new Mail();
                // The MailID is built from the reader id, the mailbox id, ParentId as the folder
                // and ItemId as the mail. Attachment ids and .eml names are later derived from
                // these same values.
                objMailID = new MailID(this.m_strReaderID, this.m_strMailBoxID, f_objEmailItem.ParentId, f_objEmailItem.ItemId);
                sysEmail.m_objMailID = objMailID;

                // Mapping runs before the filter, so applyFilter checks the mapped Mail rather
                // than the raw EmailItem.
                SysMapEmailProperties(ref sysEmail, ref f_objEmailItem);

                // While a scan is in progress, this builds m_dicMappingFlderToMail. For each
                // parent folder id it holds a dictionary from MailID to the .olk15Message path.
                // The first mail of a folder creates the inner dictionary, and later mails of that
                // folder are added to it.
                if (m_blScanningIsInProgress)
                {
                    if (!m_dicMappingFlderToMail.ContainsKey(f_objEmailItem.ParentId))
                    {
                        Dictionary<object, string> dic = new Dictionary<object, string>();
                        dic.Add(objMailID, f_objEmailItem.olkFilePath);
                        m_dicMappingFlderToMail.Add(f_objEmailItem.ParentId, dic);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(f_objEmailItem.ParentId, out dicValue);
                        dicValue.Add(objMailID, f_objEmailItem.olkFilePath);
                    }
                }

                // The filter runs only when an email filter is present in p_objGetParams.
                // Otherwise every mapped mail is raised. A mail that fails the filter returns
                // false without firing any callback.
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                {
                    SysReader2CommanMethods sysReader2CommanMethods = new SysReader2CommanMethods();
                    bool bIsFilterPassed = false;
                    // applyFilter reports its result through the ref bIsFilterPassed argument,
                    // which starts as false.
                    sysReader2CommanMethods.applyFilter(ref bIsFilterPassed, p_objGetParams,
                        sysEmail, TORTEZA.SysReader2Helper.MailItemType.MAIL_ITEM_TYPE_EMAIL);
                    if (bIsFilterPassed)
                    {
                        bool bRet = raiseEmailFoundEvent(ref sysEmail, ref f_objEmailItem, p_msgCount);
                        if (bRet)
                            returnValue = true;
                    }
                }
                else
                {
                    bool bRet = raiseEmailFoundEvent(ref sysEmail, ref f_objEmailItem, p_msgCount);
                    if (bRet)
                        returnValue = true;
                }
               
            }
            catch (Exception e)
            {
                // Any exception in mapping, recording or raising makes the method return false.
                returnValue = false;
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());

            }
            finally
            {
                if (sysEmail != null)
                {
                    sysEmail = null;
                }

                if (objMailID != null)
                {
                    objMailID = null;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// function name 	: raiseEmailFoundEvent
        /// description		: this block will all the callback function which was passed by external app  
        /// input parameters: sysEmail -- parsed mail as sys emailitem
        ///                   f_objEmailItem -- item read from the message file
        /// return value	: return true/false
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool raiseEmailFoundEvent(ref Mail sysEmail, ref EmailItem f_objEmailItem, uint p_msgCount)
        {
            bool returnValue = false;
            try
            {

                // The folder type is forced to the messages type before any callback sees the
                // mail.
                sysEmail.m_objMailID.m_objFolderID.m_FolderType = (int)FolderType.FOLDER_TYPE_MESSAGES;
                // For a known folder the path is built as "\" + mailbox name + the getFolderPath
                // result + "\". For example, if the mailbox name is "Box" and getFolderPath yields
                // "\Inbox", the path is "\Box\Inbox\".
                if (m_objHshTable.ContainsKey(f_objEmailItem.ParentId))
                {
                    sysEmail.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, f_objEmailItem.ParentId) + "\\";
                    // Item counts are kept only while a scan is in progress. Any failure here,
                    // such as no folder stored under this id, is swallowed so the mail is still
                    // raised.
                    if (m_blScanningIsInProgress)
                    {
                        try
                        {
                            // The folder is read, its count is raised by one, and it is stored
                            // back under the same key.
                            Folder objFolder = (Folder)m_objOlkFolders[f_objEmailItem.ParentId];
                            objFolder.FolderItemCount = objFolder.FolderItemCount + 1;
                            m_objOlkFolders[f_objEmailItem.ParentId] = objFolder;
                        }
                        catch { }
                    }
                }
                else
                {
                    // For a ParentId not seen in m_objHshTable, a "Recovered Folder(n)" is created
                    // directly under the mailbox. n comes from a counter that grows with each new
                    // unknown parent, so when the counter starts at 0 the first such folder is
                    // Recovered Folder(1).
                    f_RecoveredFolderCnt = f_RecoveredFolderCnt + 1;
                    FolderObj recoveredFolderInfo = new FolderObj();
                    recoveredFolderInfo.FolderId = f_objEmailItem.ParentId;
                    recoveredFolderInfo.ParentFolderId = m_strMailBoxID;
                    recoveredFolderInfo.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    recoveredFolderInfo.FolderType = Enum.GetName(typeof(FolderType), FolderType.FOLDER_TYPE_MESSAGES);
                    // Storing the new folder info in m_objHshTable means later mails with the same
                    // ParentId take the known-folder branch above. So each recovered folder is
                    // created, and raised through eGetFolder, only once.
                    m_objHshTable[recoveredFolderInfo.FolderId] = recoveredFolderInfo;
                    Folder folder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, recoveredFolderInfo.FolderId), m_strMailBoxName, m_strMailBoxID, recoveredFolderInfo.strFolderName);
                    // getFolderPath builds the path from the folder info just stored. The mailbox
                    // prefix and the trailing separator are added two lines below.
                    folder.m_folderPath = getFolderPath(ref m_objHshTable, ref recoveredFolderInfo);
                    folder.m_FolderType = FolderType.FOLDER_TYPE_MESSAGES;
                    // The count starts at 1 for the mail that caused the folder to be created.
                    // Later mails in this folder raise it through the known-folder branch, but
                    // only during a scan.
                    folder.FolderItemCount = 1;  /* By default when making folder, increment item count */
                    folder.m_folderPath = "\\" + m_strMailBoxName + folder.m_folderPath + "\\";
                    sysEmail.FolderPath = folder.m_folderPath;
                    m_objOlkFolders[folder.m_objFolderID.m_strFolderID] = folder;
                    // For a newly recovered folder, eGetFolder fires before eGetMail, so the
                    // folder event comes before the event for its first mail.
                    if (eGetFolder != null)
                    {
                        eGetFolder(folder);
                    }
                }
                // createEml sets m_strEMLFilePath before eGetMail runs. It replaces any path that
                // SysMapEmailProperties already stored from the message-source file.
                if (blIscreateEml)
                {

                    createEml(sysEmail, p_msgCount);
                }
                if (eGetMail != null)
                {
                    eGetMail(sysEmail);
                }
                // Success does not depend on whether any callback is subscribed.
                returnValue = true;
            }
            catch (Exception e)
            {
                returnValue = false;
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return returnValue;
        }

        /// <summary>
        /// CreateEml
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createEml(Mail sysEmail, uint p_MsgCount)
        {
            try
            {
                // The name comes from the reader id, the folder id and p_MsgCount, which is
                // readAllMessages' running count. The file is placed in m_strDestFolderPath.
                string strEMLFileName = getGenericEMLName(sysEmail.m_objMailID, p_MsgCount);
                string strEMLFullName = Path.Combine(m_strDestFolderPath, strEMLFileName);
                MailManipulator mailManipulator = new MailManipulator();
                // m_strEMLFilePath is set only if the conversion completes without throwing. On
                // failure the error is logged and the mail keeps its previous path.
                mailManipulator.convertEmailItemToEml(ref sysEmail, strEMLFullName, m_strTempFolderPath);
                sysEmail.m_strEMLFilePath = strEMLFullName;
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Builds reader id + "_" + folder id + "_" + index + ".eml". For example, reader "R1",
        /// folder "12" and index 5 give "R1_12_5.eml". SysMapEmailProperties calls this with the
        /// parsed ItemId, and createEml calls it with the running message count.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string getGenericEMLName(MailID p_objMailID, UInt32 p_iMessageIndex)
        {
            StringBuilder strSBFileName = new StringBuilder(m_strReaderID);
            string attachmentSeperator = "_";
            try
            {
                // With a null MailID, nothing is appended and the bare reader id is returned,
                // without an extension.
                if (p_objMailID != null)
                {
                    //create IPMMessageDocumentName as .eml file name
                    strSBFileName.Append(attachmentSeperator);
                    strSBFileName.Append(p_objMailID.m_objFolderID.m_strFolderID);
                    strSBFileName.Append(attachmentSeperator);
                    strSBFileName.Append(p_iMessageIndex.ToString());
                    strSBFileName.Append(".eml");
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return strSBFileName.ToString();
        }

        /// <summary>
        /// function name	: ExtractEmail
        /// description		: Extract Email Address from Display Name
        /// input parameters: emailaddress -- string email address with display name
        /// return value	: return string from >
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ExtractEmail(string p_strEmailAddress)
        {
            try
            {
                //Use extract email address function to extract email address from "Display Name <address>"
                if (p_strEmailAddress.Contains('<') && p_strEmailAddress.Contains('>'))
                {
                    int readIndex = p_strEmailAddress.IndexOf('<') + 1;
                    int len = p_strEmailAddress.IndexOf('>');

                    // If the first '>' comes before the first '<', no substring is taken and the
                    // input is returned as it was.
                    if (readIndex < len)
                    {
                        p_strEmailAddress = p_strEmailAddress.Substring(readIndex, len - readIndex);
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogger.Error(e.Message);
                m_objLogger.Error(e.StackTrace.ToString());
            }
            return p_strEmailAddress;
        }

        /// <summary>
        /// Function name   : SysMapEmailProperties
        /// Description     : MapEmailProperties from backend safe code for property mapping
        /// Input Parameters: sysemail, email - source emailitem from reader2
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SysMapEmailProperties(ref Mail sysEmail, ref EmailItem f_objEmailItem)
        {
            int iAttachmentSize = 0;
            byte[] mailBodyFromOpenMhtml = null;
            try
            {

                // Importance "4" maps to high and "2" to low. Any other value, including the
                // normal case, leaves sysEmail.Importance at its existing value.
                if (!String.IsNullOrEmpty(f_objEmailItem.Importance))
                {
                    switch (f_objEmailItem.Importance)
                    {
                        case "4":
                            {
                                sysEmail.Importance = (int)ImportanceType.Item_got_High_Priority;
                                break;
                            }
                        case "2":
                            {
                                sysEmail.Importance = (int)ImportanceType.Item_got_Low_Priority;
                                break;
                            }
                    }
                }

                /* Email Subject */
                sysEmail.Subject = f_objEmailItem.Subject;
                sysEmail.ConversationTopic = f_objEmailItem.ConversationTopic;

                string[] arrFromAddrValues = null;
                if (!String.IsNullOrEmpty(f_objEmailItem.From))
                {
                    arrFromAddrValues = f_objEmailItem.From.Split('<');
                    if (!string.IsNullOrEmpty(arrFromAddrValues[0]))
                    {
                        sysEmail.SenderName = arrFromAddrValues[0];
                    }

                    // The address is set only when From contains exactly one '<'. A value with no
                    // '<' becomes SenderName alone, with no address.
                    if (arrFromAddrValues.Length == 2 && !string.IsNullOrEmpty(arrFromAddrValues[1]))
                    {
                        sysEmail.SenderEmailAddress = arrFromAddrValues[1].Replace(">", "");
                        sysEmail.SenderEmailAddress = sysEmail.SenderEmailAddress.TrimEnd(';');
                    }
                }

                string strEmailAddress = null;

                try
                {
                    // strEmailAddress stays null when there is no on-behalf value, so the Equals
                    // check below is false and nothing is set.
                    if (!String.IsNullOrEmpty(f_objEmailItem.SentOnBehalfOfEmailAddress))
                    {
                        strEmailAddress = ExtractEmail(f_objEmailItem.SentOnBehalfOfEmailAddress);
                    }

                    // If no sender address was set above, calling Equals on it throws. The empty
                    // catch below then skips all on-behalf mapping. When the on-behalf address
                    // equals the sender's, only a differing display name is stored and the address
                    // is not repeated.
                    if (sysEmail.SenderEmailAddress.Equals(strEmailAddress))
                    {
                        string[] arrSenderValues = null;
                        if (!string.IsNullOrEmpty(strEmailAddress))
                        {
                            if (f_objEmailItem.SentOnBehalfOfEmailAddress.Contains('<'))
                            {
                                arrSenderValues = f_objEmailItem.SentOnBehalfOfEmailAddress.Split('<');
                                if (!string.IsNullOrEmpty(arrSenderValues[0]) && !arrSenderValues[0].Equals(sysEmail.SenderName))
                                {
                                    sysEmail.SentOnBehalfOfName = arrSenderValues[0];
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the on-behalf address differs from the sender's, both the name and
                        // the address are taken from a "Name <addr>" value. Without '<', the raw
                        // value is stored as the address.
                        string[] arrSenderValues = null;
                        if (!string.IsNullOrEmpty(strEmailAddress))
                        {
                            if (f_objEmailItem.SentOnBehalfOfEmailAddress.Contains('<'))
                            {
                                arrSenderValues = f_objEmailItem.SentOnBehalfOfEmailAddress.Split('<');
                                if (!string.IsNullOrEmpty(arrSenderValues[0]))
                                {
                                    sysEmail.SentOnBehalfOfName = arrSenderValues[0];
                                }
                                if (arrSenderValues.Length == 2 && !string.IsNullOrEmpty(arrSenderValues[1]))
                                {
                                    sysEmail.SentOnBehalfOfEmailAddress = arrSenderValues[1].Replace(">", "");
                                    sysEmail.SentOnBehalfOfEmailAddress = sysEmail.SentOnBehalfOfEmailAddress.TrimEnd(';');
                                }
                            }
                            else
                            {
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
                    sysEmail.To = f_objEmailItem.To.Replace("<", " <");
                    sysEmail.To = sysEmail.To.TrimEnd(';');
                }
                if (f_objEmailItem.CC != null)
                {
                    sysEmail.CC = f_objEmailItem.CC.Replace("<", " <");
                    sysEmail.CC = sysEmail.CC.TrimEnd(';');
                }
                if (f_objEmailItem.Bcc != null)
                {
                    sysEmail.BCC = f_objEmailItem.Bcc.Replace("<", " <");
                    sysEmail.BCC = sysEmail.BCC.TrimEnd(';');
                }

                // Categories keep their internal ';' separators; only trailing ones are removed.
                sysEmail.UnRead = f_objEmailItem.Unread;

                if (!string.IsNullOrEmpty(f_objEmailItem.Categories))
                {
                    sysEmail.Categories = f_objEmailItem.Categories.TrimEnd(';');
                }

                /* If format is open_mhtml content-type=text/html */
                if (!string.IsNullOrEmpty(f_objEmailItem.Body) && f_objEmailItem.Body.ToUpper().Contains("{\\RTF"))
                {
                    // The checks run in order: an RTF header anywhere in the body, compared
                    // case-insensitively through ToUpper, wins first. Next come any HTML markers,
                    // then plain text. A body with both an RTF header and HTML tags is treated as
                    // RTF. A null or empty body ends up as plain text.
                    sysEmail.BodyFormat = (short)BodyType.ENUM_BODYTYPE_RTF;
                    sysEmail.RTFBody = f_objEmailItem.Body;
                }
                else if (!string.IsNullOrEmpty(f_objEmailItem.Body) && (f_objEmailItem.Body.ToUpper().Contains("HTML") || f_objEmailItem.Body.ToUpper().Contains("</FONT>") || f_objEmailItem.Body.ToUpper().Contains("</DIV>") || f_objEmailItem.Body.ToUpper().Contains("</SPAN>")))
                {
                    // Any occurrence of "html" in any letter case is enough. A plain-text body
                    // that mentions the word is also classified as HTML.
                    sysEmail.BodyFormat = (short)BodyType.ENUM_BODYTYPE_HTML;
                    sysEmail.HTMLBody = f_objEmailItem.Body;
                }
                else
                {
                    sysEmail.BodyFormat = (short)BodyType.ENUM_BODYTYPE_PLAIN;
                    sysEmail.Body = f_objEmailItem.Body;
                }

                sysEmail.m_objIPMClassType = IPMClassType.EN_EMAIL;
                sysEmail.ReminderSet = f_objEmailItem.ReminderSet;
                sysEmail.SentOn = f_objEmailItem.SentTime;
                sysEmail.ReceivedDateTime = f_objEmailItem.ReceivedTime;

                sysEmail.LastModificationTime = f_objEmailItem.LastModificationTime;
                sysEmail.FlagStartBy = f_objEmailItem.FlagStartBy;
                sysEmail.FlagDueBy = f_objEmailItem.FlagDueBy;
                // ReminderTime is copied only when the reminder is set. Otherwise the Mail keeps
                // its own value.
                if (f_objEmailItem.ReminderSet)
                {
                    sysEmail.ReminderTime = f_objEmailItem.ReminderTime;
                }
                sysEmail.FlagCompleted = f_objEmailItem.CompletedTime;

                // This test treats DateTime.MinValue as "not set". For example, with only
                // FlagDueBy set the mail is flagged with status 2. With CompletedTime set it gets
                // status 1, whatever the other dates are.
                if (f_objEmailItem.FlagStartBy > DateTime.MinValue || f_objEmailItem.FlagDueBy > DateTime.MinValue || f_objEmailItem.CompletedTime > DateTime.MinValue || f_objEmailItem.ReminderSet)
                {
                    sysEmail.FlagRequest = "Follow up";
                    if (f_objEmailItem.CompletedTime > DateTime.MinValue)
                    {
                        sysEmail.FlagStatus = 1; //Complete
                    }
                    else
                    {
                        sysEmail.FlagStatus = 2; //Flagged
                    }
                }

                // MessageId and HeaderInfo are copied as they are, including null when the column
                // was empty.
                sysEmail.InternetMessageID = f_objEmailItem.MessageId;
                sysEmail.TransportMessageHeader = f_objEmailItem.HeaderInfo;

                /* Attachments */
                if (!string.IsNullOrEmpty(f_objEmailItem.AttachmentCount))
                {
                    string[] attachmentNames = null;
                    string[] attachmentSourceFileNos = null;

                    // A non-numeric count makes int.Parse throw. The outer catch then ends mapping
                    // here, so body size and message-source handling are skipped for this mail.
                    int attachmentCount = int.Parse(f_objEmailItem.AttachmentCount);

                    if (!string.IsNullOrEmpty(f_objEmailItem.AttachmentName))
                    {
                        // Leading separators are dropped before splitting, so ";a.pdf;b.png" gives
                        // ["a.pdf", "b.png"]. The names are matched to attachments by position i.
                        attachmentNames = f_objEmailItem.AttachmentName.TrimStart(';').Split(';');
                    }
                    if (!string.IsNullOrEmpty(f_objEmailItem.AttachmentSourceFileNo))
                    {
                        attachmentSourceFileNos = f_objEmailItem.AttachmentSourceFileNo.TrimStart(';').Split(';');
                    }

                    sysEmail.Attachments = new ArrayList(attachmentCount);

                    // AttachmentCount decides how many attachments are built, not the length of
                    // the name list. If there are fewer names than the count, the index throws
                    // inside the try below and that attachment gets no name.
                    for (int i = 0; i < attachmentCount; i++)
                    {
                        Attachment _attachment = new Attachment();
                        try
                        {
                            if (attachmentNames != null)
                            {
                                _attachment.FileName = attachmentNames[i];
                                _attachment.DisplayName = attachmentNames[i];
                                // The extension is taken from the last '.', so "report.v2.pdf"
                                // gives ".pdf". A name without a dot gets no extension.
                                string strExtension = attachmentNames[i];
                                if (strExtension.Contains("."))
                                {
                                    // Applying LastIndexOf for reading extension
                                    strExtension = strExtension.Remove(0, strExtension.LastIndexOf('.'));
                                    _attachment.Extension = strExtension;
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }
                        // The attachment id is the zero-based position as text ("0", "1", ...),
                        // scoped by the reader, mailbox, folder and mail ids.
                        AttachmentID _attachmentID = new AttachmentID(this.m_strReaderID, this.m_strMailBoxID, sysEmail.m_objMailID.m_objFolderID.m_strFolderID, sysEmail.m_objMailID.m_strMailID, i.ToString());
                        _attachmentID.m_strAttachmentID = i.ToString();
                        _attachment.Attachment_ID = _attachmentID;

                        // Source file numbers are matched to attachments by position i, the same
                        // way as the names.
                        if (attachmentSourceFileNos != null)
                        {
                            _attachment.PathName = attachmentSourceFileNos[i];
                            // The path is resolved through the dictionary-based lookup when
                            // m_dicAllOlkFilePaths has entries, and through
                            // getMessageSourceFilePath otherwise. The true argument is passed for
                            // attachments; the message-source call near the end passes false.
                            if (m_dicAllOlkFilePaths.Count != 0)
                            {
                                _attachment.SourceFileName = getMessageSourceFilePathFromDictionary(_attachment.PathName, f_objEmailItem.olkFilePath, true);
                            }
                            else
                            {
                                _attachment.SourceFileName = getMessageSourceFilePath(_attachment.PathName, f_objEmailItem.olkFilePath,true);
                            }
                        }

                        // Bytes are read only when a source path was resolved. Otherwise the
                        // attachment has no data and keeps its default FileSize.
                        if (!string.IsNullOrEmpty(_attachment.SourceFileName))
                        {
                            byte[] byteMail = null;
                            byte[] mailArray = System.IO.File.ReadAllBytes(_attachment.SourceFileName);
                            //get index of BEIF position
                            int iBEIFIndex = Search(mailArray, btPattern);
                            // byteForIndex holds the bytes before the pattern match. Only this
                            // part is searched for the transfer-encoding text.
                            byte[] byteForIndex = new byte[iBEIFIndex];
                            Array.Copy(mailArray, 0, byteForIndex, 0, iBEIFIndex);

                            // The Contains check is case-sensitive and must match this exact text.
                            // For a base64 payload, decoding starts two bytes past the match
                            // start. For example, a match at 100 in a 1000-byte file decodes bytes
                            // 102 to 999.
                            if (Encoding.UTF8.GetString(byteForIndex, 0, byteForIndex.Length).Contains("Content-transfer-encoding: base64"))
                            {
                                //To get mail from BEIF till last
                                iBEIFIndex = iBEIFIndex + 2;
                                byteMail = Convert.FromBase64String(Encoding.UTF8.GetString(mailArray, iBEIFIndex, mailArray.Length - iBEIFIndex));
                                _attachment.AsArray = byteMail;
                                _attachment.FileSize = byteMail.Length;
                            }
                            //UUENCODE
                            else if (iBEIFIndex >= 1)
                            {
                                // Without base64 but with a match at position 1 or later, the raw
                                // bytes from two past the match start to the end are kept as they
                                // are.
                                iBEIFIndex = iBEIFIndex + 2;
                                byte[] temp = new byte[mailArray.Length - iBEIFIndex];
                                Array.Copy(mailArray, iBEIFIndex, temp, 0, mailArray.Length - iBEIFIndex);
                                _attachment.AsArray = temp;
                                _attachment.FileSize = temp.Length;
                                temp = null;
                            }
                            else
                            {
                                // BEIF block is not Present,Deleted
                                // Strip off the first 40 bytes from the .attach data file,
                                // unknown meta data
                                byte[] mailArrayBEIF = new byte[mailArray.Length - 40];
                                // Used when the pattern index is below 1.
                                Array.Copy(mailArray, 40, mailArrayBEIF, 0, mailArray.Length - 40);
                                _attachment.AsArray = mailArrayBEIF;
                                _attachment.FileSize = mailArrayBEIF.Length;
                                mailArrayBEIF = null;
                            }

                            mailArray = null;
                            byteMail = null;
                            byteForIndex = null;
                        }

                        // An ".eml" extension, in any letter case, marks an embedded message. Its
                        // bytes are written to a GUID-named file in the destination folder, parsed
                        // into EmbeddedMessage, and the temporary file is then deleted.
                        if (!string.IsNullOrEmpty(_attachment.Extension) && _attachment.Extension.ToLower() == ".eml")
                        {
                            _attachment.IsEmbeded = true;
                            string strFileName;
                            strFileName = m_strDestFolderPath + Path.DirectorySeparatorChar + Guid.NewGuid().ToString() + ".eml";
                            System.IO.File.WriteAllBytes(strFileName, _attachment.AsArray);
                            MailManipulator _objParser = new MailManipulator();
                            _objParser.MailHeaderPropertiesMappingUsingChilkat(strFileName, m_strDestFolderPath, m_strDestFolderPath);

                            if (_objParser.m_objMail != null)
                            {
                                _attachment.EmbeddedMessage = _objParser.m_objMail;
                            }
                            // The temporary file is deleted only if the code reaches this point.
                            // An exception in parsing goes to the outer catch before the delete
                            // runs.
                            if (System.IO.File.Exists(strFileName))
                                System.IO.File.Delete(strFileName);
                        }

                        // FileSize is summed over every attachment, including embedded messages,
                        // and is used for sysEmail.Size below.
                        iAttachmentSize = iAttachmentSize + _attachment.FileSize;
                        sysEmail.Attachments.Add(_attachment);
                    }
                }

                mailBodyFromOpenMhtml = null;

                // The size is the body's UTF-8 byte length plus the attachment total. For example,
                // "héllo" is 6 bytes, and with 100 bytes of attachments the size is 106.
                if (!string.IsNullOrEmpty(f_objEmailItem.Body))
                {
                    mailBodyFromOpenMhtml = System.Text.Encoding.UTF8.GetBytes(f_objEmailItem.Body);
                    sysEmail.Size = mailBodyFromOpenMhtml.Length + iAttachmentSize;
                }
                else
                {
                    // With no body the size is the attachment total plus 1, so a mail with no body
                    // and no attachments gets a size of 1.
                    sysEmail.Size = iAttachmentSize + 1;
                }

                if (!string.IsNullOrEmpty(f_objEmailItem.MessageSourceFileName))
                {
                    /* Message Content */
                    string sourceFileName = null;
                    // The message source is resolved the same way as attachment sources, but with
                    // false as the last argument.
                    if (m_dicAllOlkFilePaths.Count != 0)
                    {
                        sourceFileName = getMessageSourceFilePathFromDictionary(f_objEmailItem.MessageSourceFileName, f_objEmailItem.olkFilePath, false);
                    }
                    else
                    {
                        sourceFileName = getMessageSourceFilePath(f_objEmailItem.MessageSourceFileName, f_objEmailItem.olkFilePath, false);
                    }

                    if (!string.IsNullOrEmpty(sourceFileName))
                    {
                        // The first 40 bytes of the source file are dropped, and the remainder is
                        // written as the mail's .eml.
                        mailBodyFromOpenMhtml = System.IO.File.ReadAllBytes(sourceFileName);
                        byte[] mailBodyFromOpenMhtml_BEIF = new byte[mailBodyFromOpenMhtml.Length - 40];

                        Array.Copy(mailBodyFromOpenMhtml, 40, mailBodyFromOpenMhtml_BEIF, 0, mailBodyFromOpenMhtml.Length - 40);
                        // The .eml is named from ItemId, not from the running count. For example,
                        // ItemId "57" gives reader + "_" + folder + "_57.eml". A non-numeric
                        // ItemId throws, and the outer catch stops before any file is written.
                        UInt32 p_iMessageIndex = UInt32.Parse(f_objEmailItem.ItemId);
                        string eMLFileName = getGenericEMLName(sysEmail.m_objMailID, p_iMessageIndex);

                        // eml path here           
                        string eMLFullName = Path.Combine(m_strDestFolderPath, eMLFileName);

                        // from byte to file eml
                        System.IO.File.WriteAllBytes(eMLFullName, mailBodyFromOpenMhtml_BEIF);
                        // The path is stored before ConvertEmlToMsgObj runs, which works on the
                        // same sysEmail and file. When blIscreateEml is set, createEml in
                        // raiseEmailFoundEvent later replaces this path.
                        sysEmail.m_strEMLFilePath = eMLFullName;

                        this.ConvertEmlToMsgObj(ref sysEmail, eMLFullName);
                    }
                }

                mailBodyFromOpenMhtml = null;
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }
    }
}
