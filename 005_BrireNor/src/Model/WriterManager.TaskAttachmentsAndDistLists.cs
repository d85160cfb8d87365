using System;
using System.IO;
using System.Windows.Forms;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using BrireNor.Classes;
using BrireNor.View;
using log4net;
using MailBee.Outlook;
using System.Security.Cryptography;
using TORTEZA.MessagingHelper;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BrireNor.Model
{
    public partial class WriterManager
    {
        #region Common Functions

        /// <summary>
        /// This function helps in saving attachments of a Task.
        /// </summary>
        /// <param name="f_objTaskItem"> Task Item.</param>
        /// <param name="s1"> Destination folder.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveTastAttachmentToDestFolder(TaskItem f_objTaskItem, string s1)
        {

            // Both naming-convention settings are synced on the UI thread through Invoke before
            // any name is built, so the loop below reads the current combo selections; Invoke
            // blocks until the UI thread has run each action.
            m_objMainForm.Invoke(new Action(SyncAttachNamingFromCombo5));
            m_objMainForm.Invoke(new Action(SyncFolderNamingFromCombo5));

            // strFolderPathTmp starts as the caller's folder s1 and is replaced only in
            // category-wise mode, where it becomes destinationPath plus an extension subfolder and
            // possibly a per-task folder.
            string strFolderPathTmp=s1;
            string strextension = null;
            object data = null;
            // Each attachment is handled on its own, and the batch manager is told the counts at
            // the foot of the loop; attachments skipped by the file-type filter use continue and
            // so skip that update.
            foreach (Attachment f_objAttach in f_objTaskItem.Attachments)
            {
                // A disk-full flag raised elsewhere ends the whole loop, leaving the remaining
                // attachments of this task unsaved.
                if (MessageClass.isDiskFull)
                {
                    break;
                }

                // In demo mode the loop stops once ExpItmCnt reaches m_DemoVersion; for example,
                // with a limit of 25 and 25 items already exported, it breaks before the 26th.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if (m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                    {
                        break;
                    }
                }
                if (f_objAttach != null)
                {

                    #region File Type
                    if (MessageClass.FileType)
                    {
                        // With file-type filtering on, CheckExcludeAttchment decides per
                        // attachment; an excluded one changes no counter and does not trigger the
                        // progress update.
                        bool exclude = CheckExcludeAttchment(f_objAttach);
                        if (exclude)
                        {
                            continue;
                        }
                    }
                    #endregion


                    #region ExportCatagorywise
                    // Category-wise mode rebuilds the folder from destinationPath for every
                    // attachment, grouping files into one subfolder per upper-cased extension.
                    if (MessageClass.ISCatagorieWFldr)
                    {
                        strFolderPathTmp = destinationPath;
                        // Trailing backslashes are trimmed so the "\\" joins below never produce
                        // a doubled separator.
                        strFolderPathTmp = strFolderPathTmp.TrimEnd('\\');
                        if (f_objAttach.Extension != "" && f_objAttach.Extension != null)
                        {
                            // Substring(1) drops the leading dot, so an Extension of ".pdf"
                            // becomes "PDF" and the folder becomes destinationPath\PDF.
                            strextension = f_objAttach.Extension.Substring(1);
                            strextension = strextension.ToUpper();
                            string strPath = strFolderPathTmp + "\\" + strextension;

                            if (!Directory.Exists(strPath))
                            {
                                if (!Directory.Exists(strextension))
                                {
                                    // A newly created extension folder resets
                                    // UserInput.folderCounter and ExportCntforCatagories to zero,
                                    // since nothing has been exported into it yet.
                                    UserInput.folderCounter = 0;
                                    Directory.CreateDirectory(strFolderPathTmp + "\\" + strextension);
                                    if (MessageClass.ISCatagorieWFldr) ExportCntforCatagories = 0;
                                }
                            }
                            else
                            {
                                // For an existing extension folder, folderCounter is set to the
                                // number of its direct subfolders; for example, a PDF folder
                                // already holding three per-task folders gives 3.
                                DirectoryInfo dt = new DirectoryInfo(strPath);
                                DirectoryInfo[] subdiritems = dt.GetDirectories("*.*");
                                int dircount = dt.GetDirectories().Length;
                                UserInput.folderCounter = dircount;
                            }
                            strFolderPathTmp = strPath;
                        }
                        else
                        {
                            // Attachments whose extension is null or empty share one fixed folder
                            // name instead of an extension folder.
                            strextension = "No Extention Attachments";
                            string strPath = strFolderPathTmp + "\\" + strextension;

                            if (!Directory.Exists(strPath))
                            {
                                if (!Directory.Exists(strextension))
                                {
                                    UserInput.folderCounter = 0;
                                    Directory.CreateDirectory(strFolderPathTmp + "\\" + strextension);
                                }
                            }
                            else
                            {
                                DirectoryInfo dt = new DirectoryInfo(strPath);
                                DirectoryInfo[] subdiritems = dt.GetDirectories("*.*");
                                int dircount = dt.GetDirectories().Length;
                                UserInput.folderCounter = dircount;
                            }
                            strFolderPathTmp = strPath;
                        }

                        // With folder naming on, a per-task subfolder named from the folder naming
                        // convention is placed under the extension folder.
                        if (MessageClass.chbNamingConFolr)
                        {
                            CheckNMConventionforfolder();
                            string strFldrName = NamingConventionForTask(MessageClass.FolderNamingConvStr, f_objTaskItem);

                            strFldrName = RemoveInvalidCharsFromFileName(strFldrName);
                            // The name is cleaned of invalid characters and trimmed before
                            // joining, so a convention result of " Report " gives ...\PDF\Report.
                            strFolderPathTmp = strFolderPathTmp + "\\" + strFldrName.Trim();
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    // A full disk returns from the method entirely rather than
                                    // only ending the loop, so no progress update runs for this
                                    // attachment.
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string temppath = strFolderPathTmp;
                                    int icount = 0;
                                    // If the folder is missing it is created and the category
                                    // count starts at 0. Inside this category-wise block an
                                    // existing folder is reused instead, with
                                    // ExportCntforCatagories set to the number of files directly
                                    // in it; for example, 4 files there make the next export the
                                    // 5th.
                                    while (true)
                                    {
                                        if (!Directory.Exists(strFolderPathTmp))
                                        {
                                            Directory.CreateDirectory(strFolderPathTmp);
                                            if (MessageClass.ISCatagorieWFldr) ExportCntforCatagories = 0;
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                icount++;
                                                strFolderPathTmp = temppath;
                                                if (!MessageClass.ISCatagorieWFldr)
                                                {
                                                    strFolderPathTmp = strFolderPathTmp + "(" + icount.ToString() + ")";
                                                }
                                                else
                                                {
                                                    ExportCntforCatagories = System.IO.Directory.GetFiles(strFolderPathTmp, "*", SearchOption.TopDirectoryOnly).Length;
                                                    break;
                                                }
                                            }
                                            catch (Exception exp)
                                            {
                                                // An error while inspecting the folder is logged and
                                                // ends the loop, leaving strFolderPathTmp at the
                                                // unsuffixed per-task path.
                                                m_objLogFile.Error(CLASS_NAME + "2---->" + exp);
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception exp)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "2---->" + exp);
                                }
                            }
                        }
                        else
                        {
                            // Without per-task folders, the category count is taken from the files
                            // already in the extension folder itself.
                            ExportCntforCatagories = System.IO.Directory.GetFiles(strFolderPathTmp, "*", SearchOption.TopDirectoryOnly).Length;
                        }
                    }
                    #endregion

                    // An attachment with no file name is not saved and changes no counter, though
                    // the progress update below still runs.
                    if (!String.IsNullOrEmpty(f_objAttach.FileName))
                    {
                        // Non-embedded attachments are written from their byte content; the else
                        // branch treats embedded attachments as mail messages to be converted into
                        // .msg files.
                        if (!f_objAttach.IsEmbeded)
                        {
                            string strRenamedFileName = null;
                            string attachmentName = "";
                            /* if attachment is emebeded attachment then it should not be saved in array as it will
                             * make the file corrupted and causes error*/
                            if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                            {

                                string subject = RemoveInvalidCharsFromFileName(f_objAttach.FileName);

                                // The path is first built under s1 and passed through
                                // ExportFileNameRenamed; in category mode that result is replaced
                                // by a path in the category folder.
                                strRenamedFileName = s1 + "\\" + subject;
                                strRenamedFileName = ExportFileNameRenamed(strRenamedFileName, attachmentName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {

                                    strRenamedFileName = strFolderPathTmp + "\\" + subject;
                                }

                            }
                            else
                            {

                                // Other conventions build a prefix from the task with
                                // NamingConventionForTask, after CheckNMConventionforAttach has
                                // prepared the attachment convention.
                                CheckNMConventionforAttach();

                                attachmentName = NamingConventionForTask(MessageClass.AttachmentNamingConvStr, f_objTaskItem);

                                attachmentName = RemoveInvalidCharsFromFileName(attachmentName);
                                string subject = RemoveInvalidCharsFromFileName(f_objAttach.FileName);

                                // For example, a prefix of "Meeting" and a file named "a.txt" give
                                // s1\Meeting_a.txt.
                                strRenamedFileName = s1 + "\\" + attachmentName + "_" + subject;
                                // For any convention other than "SourceFileName" the path holds
                                // prefix_file. For "SourceFileName" the path holds only the
                                // prefix. attachmentName becomes prefix_file in both cases, and
                                // the category-mode path below uses it.
                                if (MessageClass.AttachmentNamingConvStr != "SourceFileName")
                                {
                                    strRenamedFileName = s1 + "\\" + attachmentName + "_" + subject;
                                    attachmentName = attachmentName + "_" + subject;
                                }
                                else
                                {
                                    strRenamedFileName = s1 + "\\" + attachmentName;
                                    attachmentName = attachmentName + "_" + subject;
                                }
                                strRenamedFileName = ExportFileNameRenamed(strRenamedFileName, attachmentName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {

                                    // In category mode the file goes into strFolderPathTmp under
                                    // attachmentName, which is prefix_file at this point.
                                    strRenamedFileName = strFolderPathTmp + "\\" + attachmentName;
                                }

                            }

                            // AsArray returns the whole attachment content as one in-memory byte
                            // array.
                            byte[] fileData = f_objAttach.AsArray;

                            // stop exporting if attachment data is null 

                            if (fileData == null)
                            {
                                // The error is logged and the method returns, so no counter
                                // changes and no progress update runs for this task's remaining
                                // attachments.
                                m_objLogFile.Error("Data is null");
                                return;
                            }

                            try
                            {
                                // checkForDriveFull is checked before each write; a false result
                                // leaves the foreach directly, because the break applies to the
                                // enclosing loop even from inside the try.
                                bool ISValidDisk = checkForDriveFull();
                                if (!ISValidDisk)
                                    break;

                                // FileNameRenamedWithCounter receives the intended path and the
                                // bytes and returns the path actually used, which removeAttachment
                                // is then checked against.
                                strRenamedFileName = FileNameRenamedWithCounter(strRenamedFileName, fileData);

                                bool ISremove = false;
                                // When ExtractAttachmentUpTo is on, removeAttachment decides from
                                // the saved path whether this attachment counts; a true result
                                // leaves every counter unchanged.
                                if (MessageClass.ExtractAttachmentUpTo)
                                {
                                    ISremove = removeAttachment(strRenamedFileName);
                                }

                                if (!ISremove)
                                {
                                    // A counted export increments four counters together: items
                                    // (also checked against the demo limit), attachments, overall
                                    // exports and, in category mode, the per-folder count.
                                    ExpItmCnt += 1;
                                    ExportAttachCnt += 1;
                                    ExportCnt += 1;
                                    if (MessageClass.ISCatagorieWFldr) ExportCntforCatagories += 1;
                                }
                            }
                            catch (Exception exp)
                            {
                                // Any exception is counted in FailCnt and reported through
                                // AttachmentExportFailuer with the task's folder and subject, the
                                // exception text carried in SavedFilePath; the loop then continues
                                // with the next attachment.
                                FailCnt += 1;
                                ItemInfo iinfo = new ItemInfo();

                                iinfo.FolderPath = f_objTaskItem.FolderPath;
                                iinfo.Subject = f_objTaskItem.Subject;
                                iinfo.SavedFilePath = exp.Message;
                                AttachmentExportFailuer(iinfo);
                                iinfo = null;
                            }
                        }
                        else
                        {
                            // These locals are declared outside the try so the finally block can
                            // delete the temporary EML file whatever the outcome.
                            string strTempFilePath = "";
                            Mail mail = null;
                            MailManipulator objMailManipulator = null;
                            MsgConvert msgConv = null;
                            string strRenamedFileName = "";
                            string attachmentName = "";
                            string temp = "";
                            try
                            {
                                MsgConvert.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";
                                // Embedded names append f_objAttach.Extension to the sanitized
                                // file name; for example, a FileName of Notice and an Extension of
                                // .msg give Notice.msg.
                                if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                                {
                              
                                    string subject = RemoveInvalidCharsFromFileName(f_objAttach.FileName);
                                  

                                    temp = subject + f_objAttach.Extension;
                                    strRenamedFileName = s1 + "\\" + temp;
                                    strRenamedFileName = ExportFileNameRenamed(strRenamedFileName, temp, destinationPath);
                                    if (MessageClass.ISCatagorieWFldr)
                                    {

                                        strRenamedFileName = strFolderPathTmp + "\\" + temp;
                                    }

                                }
                                else
                                {
                                    // Other conventions add the task-derived prefix to the path,
                                    // but ExportFileNameRenamed receives temp without that prefix
                                    // here, unlike in the regular-attachment branch.
                                    CheckNMConventionforAttach();

                                    attachmentName = NamingConventionForTask(MessageClass.AttachmentNamingConvStr, f_objTaskItem);

                                    attachmentName = RemoveInvalidCharsFromFileName(attachmentName);
                                    string subject = RemoveInvalidCharsFromFileName(f_objAttach.FileName);
                                    temp = subject + f_objAttach.Extension;
                                    strRenamedFileName = s1 + "\\" + attachmentName + "_" + temp;
                                    strRenamedFileName = ExportFileNameRenamed(strRenamedFileName, temp, destinationPath);
                                    if (MessageClass.ISCatagorieWFldr)
                                    {

                                        strRenamedFileName = strFolderPathTmp + "\\" + attachmentName + "_" + temp;
                                    }

                                }
                                // The embedded object is matched by its lower-cased type name; any
                                // other object type falls through without being saved, counted or
                                // reported as a failure.
                                data = f_objAttach.EmbeddedMessage;
                                if (data.GetType().ToString().ToLower() == "torteza.sysmessagingitems.mail")
                                {
                                    msgConv = new MsgConvert();
                                    mail = (Mail)data;

                                    objMailManipulator = new MailManipulator();
                                    // The temporary EML file is named from the mail's MD5 value
                                    // inside MessageClass.TempPath, and that path is stored on the
                                    // mail so the converter writes there.
                                    strTempFilePath = Path.Combine(MessageClass.TempPath, mail.MD5 + ".eml");
                                    mail.m_strEMLFilePath = strTempFilePath;
                                    // create eml file for mail message
                                    bool result = objMailManipulator.convertEmailItemToEml(ref mail, mail.m_strEMLFilePath, MessageClass.TempPath);

                                    // Only a successful EML conversion leads to a saved file; a
                                    // false result skips the attachment silently, without adding
                                    // to FailCnt.
                                    if (result)
                                    {

                                        // This break also leaves the whole foreach, and the
                                        // finally block below still deletes the temporary EML
                                        // file.
                                        bool ISValidDisk = checkForDriveFull();
                                        if (!ISValidDisk)
                                            break;

                                        // The directory is captured once so that every retry below
                                        // rebuilds the name in the same folder.
                                        string Filepath = System.IO.Path.GetDirectoryName(strRenamedFileName);

                                        // The loop adds "(n)" until the name is free. If X.msg
                                        // exists it tries X(1).msg; if that also exists, the base
                                        // is now "X(1)" and the next try is X(1)(2).msg. The
                                        // shared filecounter field is reset to 0 once a free name
                                        // is found.
                                        while (true)
                                        {

                                            if (File.Exists(strRenamedFileName))
                                            {
                                                filecounter++;
                                                string extenstion = System.IO.Path.GetExtension(strRenamedFileName);
                                                string fileName = System.IO.Path.GetFileNameWithoutExtension(strRenamedFileName);
                                                strRenamedFileName = strRenamedFileName.Substring(0, strRenamedFileName.LastIndexOf("\\"));
                                                strRenamedFileName = Filepath + "\\" + fileName + "(" + filecounter.ToString() + ")" + extenstion;
                                            }
                                            else
                                            {
                                                filecounter = 0;
                                                break;
                                            }
                                        }
                                        try
                                        {
                                            // EmlToMsg writes the .msg file at the chosen path
                                            // from the temporary EML file; an exception is
                                            // rethrown to the outer catch and counted as a
                                            // failure.
                                            msgConv.EmlToMsg(mail.m_strEMLFilePath, strRenamedFileName);
                                        }
                                        catch (Exception)
                                        {
                                            throw;
                                        }

                                        bool ISremove = false;

                                        // The same removeAttachment rule applies as for regular
                                        // attachments: a true result means no counter changes.
                                        if (MessageClass.ExtractAttachmentUpTo)
                                        {
                                            ISremove = removeAttachment(strRenamedFileName);
                                        }

                                        if (!ISremove)
                                        {
                                            ExpItmCnt += 1;
                                            ExportAttachCnt += 1;
                                            ExportCnt += 1;
                                            if (MessageClass.ISCatagorieWFldr) ExportCntforCatagories += 1;
                                        }
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                // Failure handling matches the regular branch: FailCnt is
                                // incremented and the task's folder, subject and the exception
                                // text go to AttachmentExportFailuer.
                                FailCnt += 1;
                                ItemInfo iinfo = new ItemInfo();
                                iinfo.FolderPath = f_objTaskItem.FolderPath;
                                iinfo.Subject = f_objTaskItem.Subject;
                                iinfo.SavedFilePath = exp.Message;
                                AttachmentExportFailuer(iinfo);
                                iinfo = null;
                            }
                            finally
                            {
                                // The temporary EML file is deleted whenever it exists, including
                                // after a failure or a break; the other locals are simply cleared.
                                if (!String.IsNullOrEmpty(strTempFilePath) && File.Exists(strTempFilePath))
                                {
                                    File.Delete(strTempFilePath);
                                }
                                if (objMailManipulator != null)
                                {
                                    objMailManipulator = null;
                                }
                                if (msgConv != null)
                                {
                                    msgConv = null;
                                }
                                if (mail != null)
                                {
                                    mail = null;
                                }
                            }

                        }
                    }
                }
                // DoEvents lets the UI repaint between attachments; ExpItmCnt is then reported as
                // the mail count and FailCnt through the duplicate count for this mailbox.
                Application.DoEvents();
                m_objBatchOSTManager.updateMailCount(ExpItmCnt, m_MailBoxName);
                Application.DoEvents();
                m_objBatchOSTManager.updateDuplicateCount(FailCnt, m_MailBoxName);

            }
        }



        /// <summary>
        /// Handles one distribution list item passed as object. The cast below runs before the try,
        /// so an argument of another type throws to the caller instead of being logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EveDistListItemFound(object p_objDistList)
        {
            string className = "EveDistListItemFound";
            Folder fldrItm = null;
            DistListItem objTskItem = (DistListItem)p_objDistList;
            string parentdir = null;
            try
            {
                // The attachment count is added to TotalAttachmentCnt whenever the collection
                // exists, including items with no attachments, which add 0.
                if (objTskItem != null && objTskItem.Attachments != null && objTskItem.Attachments.Count >= 0)
                {
                    TotalAttachmentCnt += objTskItem.Attachments.Count;
                }
                // The lookup key is FolderPath with its outer backslashes trimmed and "IPMRoot\"
                // removed; for example, "\IPMRoot\Contacts\Team\" becomes "Contacts\Team". If the
                // key is absent, fldrItm stays null and later uses of it throw into the outer
                // catch.
                string strFolderPath = objTskItem.FolderPath.Trim('\\');
                strFolderPath = strFolderPath.Replace(@"IPMRoot\", "").Trim();
                if (m_objBatchOSTManager.m_FolderList.ContainsKey(strFolderPath))
                {
                    fldrItm = m_objBatchOSTManager.m_FolderList[strFolderPath];
                }

                // ExportCnt is reset on the first distribution list handled, and again on every
                // call when folder naming is on.
                if (!firstcalldistlist)
                {
                    ExportCnt = 0;
                    firstcalldistlist = true;
                    
                }
                if (MessageClass.chbNamingConFolr) ExportCnt = 0;

                TORTEZA.Writer.CreateParams objCreateParam = new TORTEZA.Writer.CreateParams();
                objCreateParam.TempStorageFolderPath = MessageClass.TempPath;
                objCreateParam.objGenericMsgItem = objTskItem;
                // The demo limit is checked before any folder is created, so a capped run makes no
                // directories for this item.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if (m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                    {
                        return;
                    }
                }
                // Mirrored hierarchy excludes the other layouts. Otherwise single-folder and flat
                // layouts are exclusive alternatives, and the category check below runs separately
                // after them.
                if (MessageClass.MaintainFolderHierarchy)
                {
                    // removeTopOfFolder adjusts fldrItm by reference before its path is used; a
                    // folder path of "\" then ends the call with no export.
                    removeTopOfFolder(ref fldrItm);
                    if (!String.IsNullOrEmpty(destinationPath) && !fldrItm.m_folderPath.Equals(@"\"))
                    {

                        string dirPath4 = null;
                        string spercificFolderName = null;
                        fldrItm.m_folderPath = fldrItm.m_folderPath.Trim('\\');
                        // The condition is true for PST input, a configured Outlook profile, or
                        // OLM input, and then the full folder path is mirrored. Otherwise the
                        // first two segments are removed wherever that text occurs; for example,
                        // "A\B\Contacts\Team" becomes "Contacts\Team". A single-segment path is
                        // kept as is.
                        if (!(!UserInput.ISPST && !UserInput.OptoutlookConfigure) || UserInput.ISOLM)
                        {

                            dirPath4 = destinationPath + @"\" + fldrItm.m_folderPath;
                        }
                        else
                        {
                            string[] folderhierarchy = fldrItm.m_folderPath.Split('\\');
                            if (folderhierarchy.Length >= 2)
                            {
                                spercificFolderName = folderhierarchy[0] + @"\" + folderhierarchy[1];
                                fldrItm.m_folderPath = fldrItm.m_folderPath.Replace(spercificFolderName, "");
                                fldrItm.m_folderPath = fldrItm.m_folderPath.Trim('\\');
                            }
                            if (fldrItm.m_folderPath != "")
                                dirPath4 = destinationPath + @"\" + fldrItm.m_folderPath;
                            else
                                dirPath4 = destinationPath;
                        }
                        // The combined path is sanitized, created if missing and recorded as
                        // ReportDestinationPath.
                        dirPath4 = RemoveInvalidCharsFromFilePath(dirPath4);
                        if (!Directory.Exists(dirPath4))
                        {
                            Directory.CreateDirectory(dirPath4);
                        }
                        ReportDestinationPath = dirPath4;

                        // Only items with at least one attachment get a per-item folder and a save
                        // call.
                        if (objTskItem != null && objTskItem.Attachments != null && objTskItem.Attachments.Count > 0)
                        {
                            string temppath4 = null;
                            // With folder naming on, the per-item folder name comes from
                            // NamingConventionForDistLstItem and folderCounter is reset first.
                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();
                                UserInput.folderCounter = 0;
                                string strFldrName = NamingConventionForDistLstItem(MessageClass.FolderNamingConvStr, objTskItem);
                                strFldrName = RemoveInvalidCharsFromFileName(strFldrName);
                                temppath4 = dirPath4 + "\\" + strFldrName.Trim();

                            }
                            else
                            {
                                temppath4 = dirPath4;
                            }


                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string temppath = temppath4;
                                    int icount = 0;
                                    // If the folder name is taken, each retry rebuilds from the
                                    // base name, so suffixes do not stack: Report, then Report(1),
                                    // then Report(2), until a free name is found and created.
                                    while (true)
                                    {
                                        if (!Directory.Exists(temppath4))
                                        {
                                            Directory.CreateDirectory(temppath4);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                icount++;
                                                temppath4 = temppath;
                                                temppath4 = temppath4 + "(" + icount.ToString() + ")";
                                            }
                                            catch (Exception exp)
                                            {
                                            }
                                        }
                                    }
                                }
                                catch (Exception exp)
                                {
                                }
                            }
                            // The attachments are saved into the chosen folder, and
                            // DeleteEmptyFolders is then called on that same folder.
                            saveDistListAttachmentToDestFolder(objTskItem, temppath4);
                            DeleteEmptyFolders(temppath4);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Single-folder mode puts every item's attachments directly under
                    // destinationPath or a per-item folder inside it.
                    if (MessageClass.CreateSingleFolder)
                    {
                        // Here a root folder path only skips creating destinationPath and does not
                        // end the call, unlike the hierarchy mode.
                        if (!String.IsNullOrEmpty(destinationPath) && !fldrItm.m_folderPath.Equals(@"\"))
                        {
                            if (!Directory.Exists(destinationPath))
                            {
                                Directory.CreateDirectory(destinationPath);
                            }

                            ReportDestinationPath = destinationPath;

                        }
                        if (objTskItem != null && objTskItem.Attachments != null && objTskItem.Attachments.Count > 0)
                        {
                            string temppath = destinationPath;
                            string temppath4 = null;
                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();
                                string strFldrName = NamingConventionForDistLstItem(MessageClass.FolderNamingConvStr, objTskItem);
                                strFldrName = RemoveInvalidCharsFromFileName(strFldrName);
                                temppath4 = temppath + "\\" + strFldrName.Trim();
                            }
                            else
                            {
                                temppath4 = temppath;
                            }


                            // The numbering loop works as in hierarchy mode: the first free name
                            // among name, name(1), name(2) and so on is created.
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string temppath1 = temppath4;
                                    int icount = 0;
                                    while (true)
                                    {
                                        if (!Directory.Exists(temppath4))
                                        {
                                            Directory.CreateDirectory(temppath4);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                icount++;
                                                temppath4 = temppath1;
                                                temppath4 = temppath4 + "(" + icount.ToString() + ")";
                                            }
                                            catch (Exception exp)
                                            {
                                            }
                                        }
                                    }
                                }
                                catch (Exception exp)
                                {
                                }
                            }
                            saveDistListAttachmentToDestFolder(objTskItem, temppath4);
                            DeleteEmptyFolders(temppath4);
                        }
                    }
                    else
                        if (MessageClass.ISNoFldrHirarchy)
                    {

                        // The flat layout names the directory after the item's own folder name
                        // only, so same-named folders in different branches share one directory.
                        string dirPath3 = "";
                        if (!String.IsNullOrEmpty(destinationPath) && !fldrItm.m_folderPath.Equals(@"\"))
                        {
                            fldrItm.m_folderPath = fldrItm.m_folderPath.Trim('\\');

                            // Items in a store's top-level folder, matched case-insensitively by
                            // these two names, end the call without export.
                            if (fldrItm.m_strFolderName.ToLower().Equals("top of personal folders") || fldrItm.m_strFolderName.ToLower().Equals("top of outlook data file")) return;
                            dirPath3 = destinationPath + @"\" + fldrItm.m_strFolderName;
                            dirPath3 = RemoveInvalidCharsFromFilePath(dirPath3);
                            // Errors while creating this directory are swallowed, and the code
                            // goes on to save into it.
                            try
                            {
                                if (!Directory.Exists(dirPath3))
                                {
                                    Directory.CreateDirectory(dirPath3);
                                }
                            }
                            catch (Exception exp)
                            {
                            }
                            ReportDestinationPath = dirPath3;
                        }
                        if (objTskItem != null && objTskItem.Attachments != null && objTskItem.Attachments.Count > 0)
                        {
                            string temppath3 = null;
                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();
                                UserInput.folderCounter = 0;
                                string strFldrName = NamingConventionForDistLstItem(MessageClass.FolderNamingConvStr, objTskItem);
                                strFldrName = RemoveInvalidCharsFromFileName(strFldrName);
                                temppath3 = dirPath3 + "\\" + strFldrName.Trim();
                            }
                            else
                            {
                                temppath3 = dirPath3;
                            }

                            // A full disk ends the call before any per-item folder is created.
                            if (MessageClass.isDiskFull)
                            {
                                return;
                            }

                            // The same non-stacking "(n)" numbering picks the first free per-item
                            // folder name.
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    string temppath = temppath3;
                                    int icount = 0;
                                    while (true)
                                    {
                                        if (!Directory.Exists(temppath3))
                                        {
                                            Directory.CreateDirectory(temppath3);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                icount++;
                                                temppath3 = temppath;
                                                temppath3 = temppath3 + "(" + icount.ToString() + ")";
                                            }
                                            catch (Exception exp)
                                            {
                                            }
                                        }
                                    }
                                }
                                catch (Exception exp)
                                {
                                }
                            }
                            saveDistListAttachmentToDestFolder(objTskItem, temppath3);
                            DeleteEmptyFolders(temppath3);
                        }
                    }
                    // The category-wise check runs after the single-folder or flat branch, so one
                    // call can export the same item under more than one layout.
                    if (MessageClass.ISCatagorieWFldr)
                    {
                        // The folder path is reduced and mirrored as in hierarchy mode, with a
                        // root path of "\" ending the call.
                        removeTopOfFolder(ref fldrItm);
                        if (!String.IsNullOrEmpty(destinationPath) && !fldrItm.m_folderPath.Equals(@"\"))
                        {
                            string dirPath3 = null;
                            string spercificFolderName = null;
                            fldrItm.m_folderPath = fldrItm.m_folderPath.Trim('\\');
                            if (!(!UserInput.ISPST && !UserInput.OptoutlookConfigure) || UserInput.ISOLM)
                            {

                                dirPath3 = destinationPath + @"\" + fldrItm.m_folderPath;
                            }
                            else
                            {
                                string[] folderhierarchy = fldrItm.m_folderPath.Split('\\');
                                if (folderhierarchy.Length >= 2)
                                {
                                    spercificFolderName = folderhierarchy[0] + @"\" + folderhierarchy[1];
                                    fldrItm.m_folderPath = fldrItm.m_folderPath.Replace(spercificFolderName, "");
                                    fldrItm.m_folderPath = fldrItm.m_folderPath.Trim('\\');
                                }
                                // With MSG input and IsAddFile, the hierarchy is rebuilt under the
                                // parent of destinationPath; parentdir is set only when
                                // destinationPath exists on disk.
                                if (UserInput.ISMSG && UserInput.IsAddFile)
                                {
                                    if (Directory.Exists(destinationPath))
                                        parentdir = System.IO.Path.GetDirectoryName(destinationPath);
                                    if (fldrItm.m_folderPath != "")
                                        dirPath3 = parentdir + @"\" + fldrItm.m_folderPath;
                                    else
                                        dirPath3 = parentdir;
                                }
                                else
                                {
                                    if (fldrItm.m_folderPath != "")
                                        dirPath3 = destinationPath + @"\" + fldrItm.m_folderPath;
                                    else
                                        dirPath3 = destinationPath;
                                }
                            }
                            try
                            {
                                // Sanitizing and creating the directory are guarded together; an
                                // error is logged with the method name, and the code still
                                // continues to the save step.
                                dirPath3 = RemoveInvalidCharsFromFilePath(dirPath3);
                                if (MessageClass.isDiskFull)
                                {
                                    return;
                                }

                                if (!Directory.Exists(dirPath3))
                                {
                                    Directory.CreateDirectory(dirPath3);
                                }
                                ReportDestinationPath = dirPath3;

                            }
                            catch (Exception exp)
                            {
                                m_objLogFile.Error(CLASS_NAME + "1->" + className, exp);
                            }

                            if (objTskItem != null && objTskItem.Attachments != null && objTskItem.Attachments.Count > 0)
                            {
                                String strTempFldrPath;
                                if (MessageClass.chbNamingConFolr)
                                {
                                    CheckNMConventionforfolder();
                                    UserInput.folderCounter = 0;
                                    string strFldrName = NamingConventionForDistLstItem(MessageClass.FolderNamingConvStr, objTskItem);
                                    strFldrName = RemoveInvalidCharsFromFileName(strFldrName);
                                    strTempFldrPath = dirPath3 + "\\" + strFldrName.Trim();

                                }
                                else
                                {
                                    strTempFldrPath = dirPath3;
                                }


                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {

                                        if (MessageClass.isDiskFull)
                                        {
                                            return;
                                        }

                                        string strTmpFolder = strTempFldrPath;
                                        int icount = 0;
                                        // In this block ISCatagorieWFldr is set, so an existing
                                        // per-item folder is reused instead of getting a "(n)"
                                        // suffix.
                                        while (true)
                                        {
                                            if (!Directory.Exists(strTempFldrPath))
                                            {
                                                Directory.CreateDirectory(strTempFldrPath);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    icount++;
                                                    strTempFldrPath = strTmpFolder;
                                                    if (!MessageClass.ISCatagorieWFldr)
                                                    {
                                                        strTempFldrPath = strTempFldrPath + "(" + icount.ToString() + ")";
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }


                                                }
                                                catch (Exception exp)
                                                {
                                                    m_objLogFile.Error(CLASS_NAME + "2---->" + className, exp);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {

                                        m_objLogFile.Error(CLASS_NAME + "3->" + className, exp);
                                    }

                                }
                                // The attachments are saved into the resolved folder, and
                                // DeleteEmptyFolders is then called on that same folder.
                                saveDistListAttachmentToDestFolder(objTskItem, strTempFldrPath);
                                DeleteEmptyFolders(strTempFldrPath);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }


                }
            }


            catch (Exception exp)
            {
                // Any exception from the resolution or export steps is logged with the class and
                // method name and not rethrown, so the caller goes on to the next item.
                m_objLogFile.Error(CLASS_NAME + " ->" + className, exp);
            }

        }
        #endregion
    }
}
