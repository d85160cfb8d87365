/*
 * Exports the attachments of journal and task items to disk. For a journal item,
 * saveJournalAttachmentToDestFolder walks its attachments one by one and, when category mode is
 * on, steers each into a per-extension folder and an optional naming-convention subfolder. It then
 * builds a file name from the original name or a naming convention, hands plain attachments to
 * FileNameRenamedWithCounter, and turns embedded mail into an MSG file by way of a temporary EML
 * file. For a task item, EveTaskFound picks a destination folder from the layout option that is
 * set and can create a uniquely named container folder, then passes it to
 * saveTastAttachmentToDestFolder and DeleteEmptyFolders. Both paths share the manager's counters
 * (ExpItmCnt, ExportCnt, ExportAttachCnt, FailCnt, ExportCntforCatagories),
 * UserInput.folderCounter and the global MessageClass flags. Both stop early once the demo limit
 * is reached or the disk is flagged full.
 */
using System;
using System.IO;
using System.Data.OleDb;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;
using TORTEZA.Reader;
using IWriter = TORTEZA.Writer.IWriter;
using CreateParams = TORTEZA.Writer.CreateParams;
using Attachment = TORTEZA.SysMessagingItems.Attachment;
using BrireNor.Model;
using BrireNor.Classes;
using Microsoft.Win32;
namespace BrireNor.Model
{
    public partial class WriterManager
    {
        #region Save Attachment to Dest Folder
        /// <summary>
        /// Save Attachment to Dest Folder        
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveJournalAttachmentToDestFolder(JournalItem f_objJrnlItem, String s1)
        {             
            // Invoke runs these two sync methods synchronously on the main form's UI thread, one
            // after the other, before any attachment is touched, so whatever they set is in place
            // for the naming decisions in the loop below.
            m_objMainForm.Invoke(new Action(SyncAttachNamingFromCombo4));            
            m_objMainForm.Invoke(new Action(SyncFolderNamingFromCombo4));                        
            // folderpth starts as the caller's folder. In category mode it is rebuilt for every
            // attachment, and it is only used to build file paths when ISCatagorieWFldr is set;
            // otherwise files go under s1.
            string folderpth = s1;
            string extfldr = null;
            // Declared outside the loop; it holds the embedded message of the attachment currently
            // being processed.
            Object objEmbededMsg = null;
            foreach (Attachment item in f_objJrnlItem.Attachments)
            {
                // The disk-full flag is checked before each attachment and ends the whole loop.
                // Attachments left unprocessed are counted neither as exported nor as failed, and
                // the final count updates at the bottom of the loop are skipped.
                if (MessageClass.isDiskFull)
                {
                    break;
                }

                // Demo limit: once ExpItmCnt reaches m_DemoVersion the loop stops. For example,
                // with a limit of 10 and ExpItmCnt already at 10, the loop breaks before the 11th
                // attachment, and the counter is shared across items, so earlier items use up the
                // limit too.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if (m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                        break;
                }
                if (item != null)
                {
                    // When the FileType flag is set, CheckExcludeAttchment decides per attachment
                    // whether to skip it. A skipped attachment is not counted, and continue also
                    // skips the DoEvents and count updates at the end of this iteration.
                    if (MessageClass.FileType)
                    {
                        bool isExcludeAttchment = CheckExcludeAttchment(item);
                        if (isExcludeAttchment)
                        {
                            continue;
                        }
                    }
                    // Category mode: the folder is reset to destinationPath (without a trailing
                    // backslash) for every attachment, so the extension folders sit side by side
                    // instead of nesting inside each other.
                    if (MessageClass.ISCatagorieWFldr)
                    {
                        folderpth = destinationPath;
                        folderpth = folderpth.TrimEnd('\\');
                        if (item.Extension != "" && item.Extension != null)
                        {
                            // Drops the first character, the dot in an extension, and upper-cases
                            // the rest. For example, ".pdf" becomes "PDF", giving
                            // destinationPath\PDF.
                            extfldr = item.Extension.Substring(1);
                            extfldr = extfldr.ToUpper();

                            string finalPath = folderpth + "\\" + extfldr;
                            // A new extension folder resets UserInput.folderCounter and
                            // ExportCntforCatagories to 0. An existing one instead sets
                            // folderCounter to its number of direct subfolders; for example, a PDF
                            // folder already holding 3 subfolders gives 3.
                            if (!Directory.Exists(finalPath))
                            {
                                if (!Directory.Exists(extfldr))
                                {
                                    UserInput.folderCounter = 0;
                                    Directory.CreateDirectory(folderpth + "\\" + extfldr);
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories = 0;
                                }
                            }
                            else
                            {
                                DirectoryInfo dirInfo = new DirectoryInfo(finalPath);
                                DirectoryInfo[] dirSubInfo = dirInfo.GetDirectories("*.*");
                                int noOfFolder = dirInfo.GetDirectories().Length;
                                UserInput.folderCounter = noOfFolder;
                            }
                            folderpth = finalPath;

                        }
                        else
                        {
                            // Attachments with a null or empty extension are grouped under a fixed
                            // folder name inside destinationPath, with the same folderCounter
                            // rules as the extension folders.
                            extfldr = "No Extention Attachments";
                            string finalPath = folderpth + "\\" + extfldr;
                            if (!Directory.Exists(finalPath))
                            {
                                UserInput.folderCounter = 0;
                                if (!Directory.Exists((extfldr)))
                                    Directory.CreateDirectory(folderpth + "\\" + extfldr);
                            }
                            else
                            {
                                DirectoryInfo dirInfo = new DirectoryInfo(finalPath);
                                DirectoryInfo[] dirSubInfo = dirInfo.GetDirectories("*.*");
                                int noOfFolder = dirInfo.GetDirectories().Length;
                                UserInput.folderCounter = noOfFolder;
                            }
                            folderpth = finalPath;
                        }
                        #region new folder with naming convention (Category With Folder)

                        // Folder naming convention: CheckNMConventionforfolder runs first, then
                        // NamingConventionForJournal builds a container name from
                        // FolderNamingConvStr and the journal item. Invalid characters are removed
                        // and the name is trimmed before it is appended below the extension
                        // folder.
                        if (MessageClass.chbNamingConFolr)
                        {
                            CheckNMConventionforfolder();
                            string strContainer = NamingConventionForJournal(MessageClass.FolderNamingConvStr, f_objJrnlItem);


                            strContainer = RemoveInvalidCharsFromFileName(strContainer);


                            folderpth = folderpth + "\\" + strContainer.Trim();
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    // A full disk here returns from the whole method rather than
                                    // just leaving the loop, so the per-iteration count updates at
                                    // the bottom are not made for this attachment.
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string orgName = folderpth;
                                    int counter = 0;
                                    // Resolves the container folder. If it does not exist, it is
                                    // created and ExportCntforCatagories restarts at 0. If it
                                    // exists in category mode, the folder is reused and
                                    // ExportCntforCatagories is set from the files already in its
                                    // top level (4 files gives 4). Otherwise a counter suffix is
                                    // tried: Name(1), Name(2), and so on, each rebuilt from
                                    // orgName so suffixes do not stack.
                                    while (true)
                                    {
                                        if (!Directory.Exists(folderpth))
                                        {
                                            Directory.CreateDirectory(folderpth);
                                            if (MessageClass.ISCatagorieWFldr)
                                                ExportCntforCatagories = 0;
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                counter++;
                                                folderpth = orgName;
                                                if (!MessageClass.ISCatagorieWFldr)
                                                {
                                                    folderpth = folderpth + "(" + counter + ")";
                                                }
                                                else
                                                {
                                                    ExportCntforCatagories = Directory.GetFiles(folderpth, "*", SearchOption.TopDirectoryOnly).Length;
                                                    break;
                                                }
                                            }

                                            catch (Exception Ex)
                                            {
                                                // If GetFiles throws here, the error is logged and
                                                // the loop ends, reusing the existing folder.
                                                m_objLogFile.Error(CLASS_NAME + "2---->" + Ex);
                                                break;
                                            }
                                        }

                                    }
                                }
                                catch (Exception Ex)
                                {
                                    // Errors while creating the container folder are logged and
                                    // processing continues with whatever folderpth was reached.
                                    m_objLogFile.Error(CLASS_NAME + "2---->" + Ex);
                                }
                            }
                        }
                        else
                        {
                            // Without a folder naming convention, ExportCntforCatagories is seeded
                            // from the number of files already in the top level of the extension
                            // folder.
                            ExportCntforCatagories = Directory.GetFiles(folderpth, "*", SearchOption.TopDirectoryOnly).Length;
                        }
                        #endregion

                    }



                    // Attachments with no file name are neither written nor counted, but the count
                    // updates at the end of the iteration still run.
                    if (!String.IsNullOrEmpty(item.FileName))
                    {
                        // Two export paths: ordinary attachments are written from their bytes,
                        // while embedded messages are converted to MSG files through a temporary
                        // EML file.
                        if (!item.IsEmbeded)
                        {
                            string destFolder = null;
                            string FName = "";
                            byte[] bytes;
                            // OriginalFileName: the sanitized original name goes under s1 and is
                            // passed through ExportFileNameRenamed with FName still empty. In
                            // category mode the path is then rebuilt from folderpth, replacing the
                            // value ExportFileNameRenamed returned.
                            if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                            {
                                string strFName = RemoveInvalidCharsFromFileName(item.FileName);
                                destFolder = s1 + "\\" + strFName;
                                destFolder = ExportFileNameRenamed(destFolder, FName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {
                                    destFolder = folderpth + "\\" + strFName;
                                }
                            }
                            else
                            {
                                // Other conventions prefix the original name with the convention
                                // result and an underscore. For example, a result of "Subject"
                                // with file "a.pdf" gives s1\Subject_a.pdf. For "SourceFileName"
                                // the path uses only the convention result, while FName still
                                // carries the combined name into ExportFileNameRenamed and the
                                // category path.
                                CheckNMConventionforAttach();

                                FName = NamingConventionForJournal(MessageClass.AttachmentNamingConvStr, f_objJrnlItem);
                                FName = RemoveInvalidCharsFromFileName(FName);
                                string orgFileName = RemoveInvalidCharsFromFileName(item.FileName);
                                destFolder = s1 + "\\" + FName + "_" + orgFileName;

                                if (MessageClass.AttachmentNamingConvStr != "SourceFileName")
                                {
                                    destFolder = s1 + "\\" + FName + "_" + orgFileName;
                                    FName = FName + "_" + orgFileName;
                                }
                                else
                                {
                                    destFolder = s1 + "\\" + FName;
                                    FName = FName + "_" + orgFileName;
                                }
                                destFolder = ExportFileNameRenamed(destFolder, FName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {
                                    destFolder = folderpth + "\\" + FName;
                                }
                            }
                            // The attachment content is read into memory before the drive check,
                            // so even an attachment that ends the loop on a full drive is loaded
                            // first.
                            bytes = item.AsArray;
                            try
                            {
                                // When checkForDriveFull returns false, break leaves the
                                // attachment loop entirely; no failure is recorded for the
                                // remaining attachments.
                                bool driveCond = checkForDriveFull();
                                if (!driveCond)
                                {
                                    break;
                                }
                                // FileNameRenamedWithCounter receives the target path and the
                                // bytes. The path it returns is the one used from here on,
                                // including for removeAttachment.
                                destFolder = FileNameRenamedWithCounter(destFolder, bytes);
                                bool extractUpto = false;
                                // With ExtractAttachmentUpTo set, removeAttachment is called on
                                // the saved path. A true result means the attachment is not
                                // counted as exported; with the option off, extractUpto stays
                                // false and the attachment is always counted.
                                if (MessageClass.ExtractAttachmentUpTo)
                                {
                                    extractUpto = removeAttachment(destFolder);
                                }
                                if (!extractUpto)
                                {
                                    // ExpItmCnt also drives the demo limit and the mail count
                                    // shown per mailbox. ExportCntforCatagories only moves in
                                    // category mode, so it tracks files in the current extension
                                    // or container folder.
                                    ExpItmCnt++;
                                    ExportAttachCnt++;
                                    ExportCnt++;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception from the drive check, renaming or removeAttachment
                                // counts as one failure. An ItemInfo carrying the journal's folder
                                // path, its subject and the exception message (in SavedFilePath)
                                // is reported through AttachmentExportFailuer, and the loop moves
                                // on to the next attachment.
                                FailCnt++;
                                ItemInfo objItemInfo = new ItemInfo();
                                objItemInfo.FolderPath = f_objJrnlItem.FolderPath;
                                objItemInfo.Subject = f_objJrnlItem.Subject;
                                objItemInfo.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(objItemInfo);
                                objItemInfo = null;
                            }
                        }
                        else
                        {
                            // These locals are declared before the try so the finally block can
                            // see them and delete the temporary EML file whichever way the try
                            // ends.
                            string tempFilePath = "";
                            Mail objfEmbededMsg = null;
                            MailManipulator objMailManipulator = null;
                            MailBee.Outlook.MsgConvert objMsgConvert = null;
                            string itemAttachFileName = "";
                            string newFileName = "";
                            string strAttachDisplayName = "";

                            try
                            {
                                MailBee.Outlook.MsgConvert.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";

                                // For embedded messages, the display name is the sanitized
                                // FileName with item.Extension appended. Only the display name,
                                // not the convention prefix, is passed as the second argument to
                                // ExportFileNameRenamed.
                                if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                                {
                                    string strFName = RemoveInvalidCharsFromFileName(item.FileName);
                                    strAttachDisplayName = strFName + item.Extension;
                                    itemAttachFileName = s1 + "\\" + strAttachDisplayName;
                                    itemAttachFileName = ExportFileNameRenamed(itemAttachFileName, strAttachDisplayName, destinationPath);
                                    if (MessageClass.ISCatagorieWFldr)
                                    {
                                        itemAttachFileName = folderpth + "\\" + strAttachDisplayName;
                                    }
                                }
                                else
                                {
                                    CheckNMConventionforAttach();

                                    // Convention naming for embedded messages: the convention
                                    // result, an underscore, then the original name plus
                                    // extension; in category mode the same name is placed under
                                    // folderpth.
                                    newFileName = NamingConventionForJournal(MessageClass.AttachmentNamingConvStr, f_objJrnlItem);
                                    newFileName = RemoveInvalidCharsFromFileName(newFileName);
                                    string orgFileName = RemoveInvalidCharsFromFileName(item.FileName);
                                    strAttachDisplayName = orgFileName + item.Extension;
                                    itemAttachFileName = s1 + "\\" + newFileName + "_" + strAttachDisplayName;
                                    itemAttachFileName = ExportFileNameRenamed(itemAttachFileName, strAttachDisplayName, destinationPath);
                                    if (MessageClass.ISCatagorieWFldr)
                                    {
                                        itemAttachFileName = folderpth + "\\" + newFileName + "_" + strAttachDisplayName;
                                    }
                                }
                                objEmbededMsg = item.EmbeddedMessage;
                                // Only embedded objects whose runtime type name, in lower case,
                                // matches the Mail class are converted. Any other embedded object
                                // leaves the try without being written, counted or reported as a
                                // failure.
                                if (objEmbededMsg.GetType().ToString().ToLower() == "torteza.sysmessagingitems.mail")
                                {

                                    objMsgConvert = new MailBee.Outlook.MsgConvert();
                                    objfEmbededMsg = (Mail)objEmbededMsg;
                                    objMailManipulator = new MailManipulator();
                                    // The temporary EML file is named after the message's MD5
                                    // value inside MessageClass.TempPath. The path is stored on
                                    // the message so the manipulator and, later, EmlToMsg read the
                                    // same file; the message is passed by ref, so the manipulator
                                    // may replace it.
                                    tempFilePath = Path.Combine(MessageClass.TempPath, objfEmbededMsg.MD5 + ".eml");
                                    objfEmbededMsg.m_strEMLFilePath = tempFilePath;
                                    bool isConverted = objMailManipulator.convertEmailItemToEml(ref objfEmbededMsg, objfEmbededMsg.m_strEMLFilePath, MessageClass.TempPath);

                                    // If the EML conversion reports false, nothing is written and
                                    // the attachment is neither counted nor reported as a failure.
                                    if (isConverted)
                                    {
                                        bool driveCond = checkForDriveFull();


                                        if (!driveCond)
                                        {
                                            break;
                                        }


                                        // Collision loop: while the target exists, the shared
                                        // filecounter is incremented and the name is rebuilt as
                                        // directory\name(n).ext; filecounter returns to 0 once a
                                        // free name is found. The base name is taken from the
                                        // current, possibly already suffixed, name. For example,
                                        // X.msg becomes X(1).msg, and if that exists too,
                                        // X(1)(2).msg.
                                        string directoryPath = Path.GetDirectoryName(itemAttachFileName);
                                        while (true)
                                        {
                                            if (File.Exists(itemAttachFileName))
                                            {
                                                filecounter++;
                                                string ext = Path.GetExtension(itemAttachFileName);
                                                string filename = Path.GetFileNameWithoutExtension(itemAttachFileName);
                                                itemAttachFileName = itemAttachFileName.Substring(0, itemAttachFileName.LastIndexOf("\\"));
                                                itemAttachFileName = directoryPath + "\\" + filename + "(" + filecounter + ")" + ext;
                                            }
                                            else
                                            {
                                                filecounter = 0;
                                                break;
                                            }
                                        }
                                        try
                                        {
                                            // A failed EML-to-MSG conversion is logged and passed
                                            // on, so it is counted as a failure, not as exported.
                                            objMsgConvert.EmlToMsg(objfEmbededMsg.m_strEMLFilePath, itemAttachFileName);
                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.Error(CLASS_NAME + "saveJournal->Big EmbededAtachment found=>", ex);
                                            throw;
                                        }
                                        // Same counting rule as for plain attachments: the
                                        // converted file counts as exported unless
                                        // removeAttachment returned true.
                                        bool extractUpto = false;
                                        if (MessageClass.ExtractAttachmentUpTo)
                                        {
                                            extractUpto = removeAttachment(itemAttachFileName);
                                        }
                                        if (!extractUpto)
                                        {
                                            ExpItmCnt++;
                                            ExportAttachCnt++;
                                            ExportCnt++;
                                            if (MessageClass.ISCatagorieWFldr)
                                                ExportCntforCatagories++;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Failures in the embedded path, including a rethrown conversion
                                // error, are reported the same way as plain attachment failures,
                                // with the exception message in SavedFilePath.
                                FailCnt++;
                                ItemInfo objItemInfo = new ItemInfo();
                                objItemInfo.FolderPath = f_objJrnlItem.FolderPath;
                                objItemInfo.Subject = f_objJrnlItem.Subject;
                                objItemInfo.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(objItemInfo);
                                objItemInfo = null;
                            }
                            finally
                            {
                                // The finally block also runs when the drive check breaks out of
                                // the loop, so the temporary EML file is removed on success, on
                                // failure and on a full drive.
                                if (!string.IsNullOrEmpty(tempFilePath) && File.Exists(tempFilePath))
                                {
                                    File.Delete(tempFilePath);
                                }
                                if (objMailManipulator != null)
                                {
                                    objMailManipulator = null;
                                }
                                if (objMsgConvert != null)
                                {
                                    objMsgConvert = null;
                                }
                                if (objfEmbededMsg != null)
                                {
                                    objfEmbededMsg = null;
                                }
                            }
                        }
                    }
                }
                // After each attachment that did not hit continue or break, DoEvents keeps the UI
                // responsive. The batch manager then receives ExpItmCnt as the mail count and
                // FailCnt as the duplicate count for this mailbox.
                Application.DoEvents();
                m_objBatchOSTManager.updateMailCount(ExpItmCnt, m_MailBoxName);

                Application.DoEvents();
                m_objBatchOSTManager.updateDuplicateCount(FailCnt, m_MailBoxName);
            }
        }



        #endregion

        #region Task Item

        /// <summary>
        /// Task Item created Event
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EveTaskFound(Object p_TaskItem)
        {
            // Event handler for a found task item. It resolves the item's folder, picks an
            // extraction folder according to the layout flags and delegates the actual writing to
            // saveTastAttachmentToDestFolder.
            String METHOD = "EveTaskFound";
            String strDirName = null;
            Folder objFolder = null;
            // The direct cast runs before the try, so an argument that is not a TaskItem throws
            // InvalidCastException to the caller instead of being logged.
            TaskItem objTaskItem = (TaskItem)p_TaskItem;
            // Every task's attachment count is added to TotalAttachmentCnt up front, before the
            // demo limit check, whether or not the attachments are exported later.
            if ((object)objTaskItem != null && ((GenericMessageItem)objTaskItem).Attachments != null && !(((GenericMessageItem)objTaskItem).Attachments.Count < 0))
            {
                TotalAttachmentCnt += ((GenericMessageItem)objTaskItem).Attachments.Count;
            }
            // On the first call while firstcalltask is false, ExportCnt and
            // UserInput.folderCounter are reset once. With a folder naming convention, ExportCnt
            // is also reset for every task.
            if (!firstcalltask)
            {
                ExportCnt = 0;
                firstcalltask = true;
                UserInput.folderCounter = 0;
            }

            if (MessageClass.chbNamingConFolr)
                ExportCnt = 0;

            try
            {
                // Builds the lookup key for m_FolderList. For example, "\IPMRoot\Tasks\" is
                // trimmed to "IPMRoot\Tasks" and then reduced to "Tasks". An unknown key leaves
                // objFolder null.
                string m_folderpath = objTaskItem.FolderPath.Trim('\\');

                m_folderpath = m_folderpath.Replace("IPMRoot\\", "").Trim();

                if (m_objBatchOSTManager.m_FolderList.ContainsKey(m_folderpath))
                {
                    objFolder = m_objBatchOSTManager.m_FolderList[m_folderpath];
                }
                CreateParams objCreateParams = new CreateParams();
                objCreateParams.TempStorageFolderPath = MessageClass.TempPath;
                objCreateParams.objGenericMsgItem = objTaskItem;
                // The demo limit returns before any folder is created for this task.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if (m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                        return;
                }                
                // Maintain hierarchy: the task folder's path, after removeTopOfFolder adjusts
                // objFolder by ref, is mirrored under destinationPath. An empty destinationPath or
                // a root folder "\" returns without exporting, which also skips the category block
                // further down.
                if (MessageClass.MaintainFolderHierarchy)
                {
                    removeTopOfFolder(ref objFolder);
                    if (!String.IsNullOrEmpty(destinationPath) && !objFolder.m_folderPath.Equals("\\"))
                    {
                        string destinationpath = null;
                        string mergePath = null;
                        objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                        // For MSG input, the first two path segments are stripped. For example,
                        // "A\B\C\D" gives mergePath "A\B"; Replace removes it and trimming leaves
                        // "C\D". If nothing is left, the attachments go straight into
                        // destinationPath.
                        if (!UserInput.ISMSG)
                        {
                            destinationpath = destinationPath + "\\" + objFolder.m_folderPath;
                        }
                        else
                        {
                            string[] lst = objFolder.m_folderPath.Split('\\');
                            if (lst.Length >= 2)
                            {
                                mergePath = lst[0] + "\\" + lst[1];
                                objFolder.m_folderPath = objFolder.m_folderPath.Replace(mergePath, "");
                                objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                            }
                            if (objFolder.m_folderPath != "")
                                destinationpath = destinationPath + "\\" + objFolder.m_folderPath;
                            else
                                destinationpath = destinationPath;
                        }
                        // The sanitized mirror folder is created when missing, and only then is
                        // UserInput.folderCounter reset. ReportDestinationPath records the folder
                        // used for this task.
                        destinationpath = RemoveInvalidCharsFromFilePath(destinationpath);
                        if (!Directory.Exists(destinationpath))
                        {
                            Directory.CreateDirectory(destinationpath);
                            UserInput.folderCounter = 0;
                        }
                        ReportDestinationPath = destinationpath;
                        // Only tasks with at least one attachment get a container folder and an
                        // export call; tasks without attachments create nothing more.
                        if ((object)objTaskItem != null && ((GenericMessageItem)objTaskItem).Attachments != null && ((GenericMessageItem)objTaskItem).Attachments.Count > 0)
                        {
                            string extractionPath = null;

                            #region new folder with naming convention (Maintain Folder Hierarchy)

                            // With a folder naming convention, NamingConventionForTask builds the
                            // container name, which is sanitized and trimmed and placed inside the
                            // mirror folder; otherwise the mirror folder itself is the extraction
                            // path.
                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();
                                string strContainer1 = NamingConventionForTask(MessageClass.FolderNamingConvStr, objTaskItem);


                                strContainer1 = RemoveInvalidCharsFromFileName(strContainer1);


                                extractionPath = destinationpath + "\\" + strContainer1.Trim();

                            }
                            else
                            {
                                extractionPath = destinationpath;
                            }

                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string org_name = extractionPath;
                                    int counter = 0;
                                    // Finds a free container name. Each attempt is rebuilt from
                                    // org_name, so suffixes do not stack: if "Subj" and "Subj(1)"
                                    // both exist, "Subj(2)" is created. Exceptions inside the loop
                                    // are swallowed.
                                    while (true)
                                    {
                                        if (!Directory.Exists(extractionPath))
                                        {
                                            Directory.CreateDirectory(extractionPath);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                counter++;
                                                extractionPath = org_name;
                                                extractionPath = extractionPath + "(" + counter + ")";
                                            }

                                            catch (Exception Ex) { }
                                        }

                                    }
                                }
                                catch (Exception Ex) { }
                            }

                            #endregion

                            // Saving and clean-up always use the same extraction path;
                            // DeleteEmptyFolders is called right after the attachments are saved
                            // there.
                            saveTastAttachmentToDestFolder(objTaskItem, extractionPath);
                            DeleteEmptyFolders(extractionPath);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {

                    // Single folder: every task uses destinationPath itself as the base, with no
                    // mirrored subfolders. UserInput.folderCounter is reset per task when a folder
                    // naming convention is active.
                    if (MessageClass.CreateSingleFolder)
                    {
                        if (!String.IsNullOrEmpty(destinationPath) && !objFolder.m_folderPath.Equals("\\"))
                        {
                            if (!Directory.Exists(destinationPath))
                            {
                                Directory.CreateDirectory(destinationPath);
                            }
                            ReportDestinationPath = destinationPath;
                        }
                        if ((object)objTaskItem != null && ((GenericMessageItem)objTaskItem).Attachments != null && ((GenericMessageItem)objTaskItem).Attachments.Count > 0)
                        {
                            string destinationpath = destinationPath;

                            string extractionPath = null;

                            #region new folder with naming convention (Single Folder Hierarchy)

                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();

                                UserInput.folderCounter = 0;
                                string strContainer1 = NamingConventionForTask(MessageClass.FolderNamingConvStr, objTaskItem);


                                strContainer1 = RemoveInvalidCharsFromFileName(strContainer1);


                                extractionPath = destinationpath + "\\" + strContainer1.Trim();

                            }
                            else
                            {
                                extractionPath = destinationpath;
                            }

                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }

                                    string org_name = extractionPath;
                                    int counter = 0;
                                    while (true)
                                    {
                                        if (!Directory.Exists(extractionPath))
                                        {
                                            Directory.CreateDirectory(extractionPath);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                counter++;
                                                // AutoIncrement replaces the last path segment with
                                                // the counter instead of suffixing it. For example,
                                                // if "Out\7" exists, "Out\1" is tried, then "Out\2",
                                                // and so on until a missing folder is found and
                                                // created.
                                                if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                {
                                                    extractionPath = org_name.Substring(0, org_name.LastIndexOf("\\"));
                                                    extractionPath = extractionPath + "\\" + counter;
                                                }
                                                else
                                                {
                                                    extractionPath = org_name;
                                                    extractionPath = extractionPath + "(" + counter + ")";
                                                }
                                            }
                                            catch (Exception Ex) { }
                                        }

                                    }
                                }
                                catch (Exception Ex) { }
                            }
                            #endregion

                            saveTastAttachmentToDestFolder(objTaskItem, extractionPath);
                            DeleteEmptyFolders(extractionPath);
                        }
                    }
                    else
                    {
                        // No folder hierarchy: only the leaf folder name is used below
                        // destinationPath. The method returns for the two top-level root folder
                        // names, compared case-insensitively, so items directly in the store root
                        // are not exported here.
                        if (MessageClass.ISNoFldrHirarchy)
                        {
                            string destinationpath = "";
                            removeTopOfFolder(ref objFolder);
                            if (!String.IsNullOrEmpty(destinationPath) && !objFolder.m_folderPath.Equals("\\"))
                            {

                                objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                                if (objFolder.m_strFolderName.ToLower().Equals("top of personal folders") || objFolder.m_strFolderName.ToLower().Equals("top of outlook data file")) return; ;
                                destinationpath = destinationPath + "\\" + objFolder.m_strFolderName;
                                if (!UserInput.ISMSG)
                                {
                                    destinationpath = destinationPath + "\\" + objFolder.m_strFolderName;
                                }
                                destinationpath = RemoveInvalidCharsFromFilePath(destinationpath);
                                // Errors while creating the leaf folder are ignored, and
                                // ReportDestinationPath is still set to the intended path.
                                try
                                {
                                    if (!Directory.Exists(destinationpath))
                                    {
                                        Directory.CreateDirectory(destinationpath);
                                    }
                                }
                                catch (Exception ex) { }
                                ReportDestinationPath = destinationpath;
                            }
                            if ((object)objTaskItem != null && ((GenericMessageItem)objTaskItem).Attachments != null && ((GenericMessageItem)objTaskItem).Attachments.Count > 0)
                            {
                                string extractionPath = null;

                                #region new folder with naming convention (No Folder Hierarchy)

                                if (MessageClass.chbNamingConFolr)
                                {
                                    CheckNMConventionforfolder();
                                    string strContainer1 = NamingConventionForTask(MessageClass.FolderNamingConvStr, objTaskItem);


                                    strContainer1 = RemoveInvalidCharsFromFileName(strContainer1);


                                    extractionPath = destinationpath + "\\" + strContainer1.Trim();
                                }
                                else
                                {
                                    extractionPath = destinationpath;
                                }

                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        if (MessageClass.isDiskFull)
                                        {
                                            return;
                                        }
                                        string org_name = extractionPath;
                                        int counter = 0;
                                        while (true)
                                        {
                                            if (!Directory.Exists(extractionPath))
                                            {
                                                Directory.CreateDirectory(extractionPath);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    counter++;
                                                    // Same AutoIncrement and suffix rules as in the
                                                    // single-folder layout, applied inside the leaf
                                                    // folder.
                                                    if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                    {
                                                        extractionPath = org_name.Substring(0, org_name.LastIndexOf("\\"));
                                                        extractionPath = extractionPath + "\\" + counter;
                                                    }
                                                    else
                                                    {
                                                        extractionPath = org_name;
                                                        extractionPath = extractionPath + "(" + counter + ")";
                                                    }
                                                }
                                                catch (Exception Ex) { }
                                            }

                                        }
                                    }
                                    catch (Exception Ex) { }
                                }
                                #endregion

                                saveTastAttachmentToDestFolder(objTaskItem, extractionPath); ;
                                DeleteEmptyFolders(extractionPath);
                            }
                        }
                    }
                }
                // Category with folder runs after the layout branches rather than as one of them.
                // It is reached whenever those branches did not return early, so its export call
                // comes on top of any export they already made.
                if (MessageClass.ISCatagorieWFldr)
                {
                    removeTopOfFolder(ref objFolder);
                    if (!String.IsNullOrEmpty(destinationPath) && !objFolder.m_folderPath.Equals("\\"))
                    {

                        string destinationpath = null;
                        string mergePath = null;
                        objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                        // PST, configured-profile and OLM sources keep their full folder path.
                        // Other sources have the first two segments stripped, the same way as in
                        // the MSG case above.
                        if (UserInput.ISPST || UserInput.OptoutlookConfigure || UserInput.ISOLM)
                        {
                            destinationpath = destinationPath + "\\" + objFolder.m_folderPath;
                        }
                        else
                        {
                            string[] lst = objFolder.m_folderPath.Split('\\');
                            if (lst.Length >= 2)
                            {
                                mergePath = lst[0] + "\\" + lst[1];
                                objFolder.m_folderPath = objFolder.m_folderPath.Replace(mergePath, "");
                                objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                            }
                            // For MSG input added as files, the base is the parent directory of
                            // destinationPath, taken only when that directory exists. For example,
                            // destinationPath "Out\Run" gives the base "Out".
                            if (UserInput.ISMSG && UserInput.IsAddFile)
                            {
                                if (Directory.Exists(destinationPath))
                                    strDirName = System.IO.Path.GetDirectoryName(destinationPath);
                                if (objFolder.m_folderPath != "")
                                    destinationpath = strDirName + "\\" + objFolder.m_folderPath;
                                else
                                    destinationpath = strDirName;
                            }
                            else
                            {
                                if (objFolder.m_folderPath != "")
                                    destinationpath = destinationPath + "\\" + objFolder.m_folderPath;
                                else
                                    destinationpath = destinationPath;
                            }
                        }

                        try
                        {
                            destinationpath = RemoveInvalidCharsFromFilePath(destinationpath);

                            // A full disk returns before the category folder is created; creation
                            // errors are logged and processing goes on to the attachment export.
                            if (MessageClass.isDiskFull)
                            {
                                return;
                            }

                            if (!Directory.Exists(destinationpath))
                            {
                                Directory.CreateDirectory(destinationpath);
                            }
                            ReportDestinationPath = destinationpath;

                        }
                        catch (Exception Ex)
                        {
                            m_objLogFile.Error(CLASS_NAME + "1->" + METHOD, Ex);
                        }

                        if ((object)objTaskItem != null && ((GenericMessageItem)objTaskItem).Attachments != null && ((GenericMessageItem)objTaskItem).Attachments.Count > 0)
                        {
                            string extractionPath = destinationpath;
                            #region new folder with naming convention (Category With Folder)

                            // No container name is built here: the extraction path is the category
                            // folder itself. In category mode an existing folder is reused via
                            // break; outside it, Name(1), Name(2) and so on would be tried.
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }

                                    string org_name = extractionPath;
                                    int counter = 0;
                                    while (true)
                                    {
                                        if (!Directory.Exists(extractionPath))
                                        {
                                            Directory.CreateDirectory(extractionPath);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                counter++;
                                                extractionPath = org_name;
                                                if (!MessageClass.ISCatagorieWFldr)
                                                {
                                                    extractionPath = extractionPath + "(" + counter + ")";
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }

                                            catch (Exception Ex)
                                            {
                                                m_objLogFile.Error(CLASS_NAME + "2---->" + METHOD, Ex);
                                            }
                                        }

                                    }

                                }
                                catch (Exception Ex)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "3->" + METHOD, Ex);
                                }

                            }

                            #endregion

                            // As in the other layouts, the attachments are saved into the resolved
                            // folder and DeleteEmptyFolders is then called on it.
                            saveTastAttachmentToDestFolder(objTaskItem, extractionPath);
                            DeleteEmptyFolders(extractionPath);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception Ex)
            {
                // Any exception in the body, such as a failed directory operation or a null
                // dereference, is logged with the class and method name, and the method returns
                // normally to the event source.
                m_objLogFile.Error(CLASS_NAME + " ->" + METHOD, Ex);
            }
        }
        #endregion
    }
}
