/*
 * Exports the attachments of calendar appointments and contacts into folders on disk during a
 * batch export run. saveCalendarAttachmentToDestFolder walks one appointment's attachments. It can
 * route each one into an extension-named category folder and a per-item naming-convention folder,
 * then writes plain attachments as files and converts embedded mail items to .msg through a
 * temporary .eml. It updates the shared counters (ExpItmCnt, ExportAttachCnt, ExportCnt, FailCnt,
 * ExportCntforCatagories) and the batch manager's progress display. EveContFound handles one
 * contact: it resolves the contact's source folder from m_objBatchOSTManager.m_FolderList, picks
 * and creates an output folder according to the layout flags in MessageClass, then hands that
 * folder to saveContactAttachmentToDestFolder and DeleteEmptyFolders. Both methods stop early on
 * the disk-full flag or the demo item limit.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using TORTEZA.Writer;
using log4net;
using MailBee.Outlook;
using TORTEZA.SysMessagingItems;
using TORTEZA;
using MailBee.Mime;
using System.Windows.Forms;
using BrireNor.Classes;
using SysFramework;
using Logger;
using SYSLocalLibrary;
using TORTEZA.MessagingHelper;

namespace BrireNor.Model
{
    public partial class WriterManager
    {
        /// <summary>
        /// Writes every attachment of one appointment. s1 is the folder used for file paths outside
        /// category mode. In category mode the target folder is rebuilt for each attachment from
        /// the field this.destinationPath. The loop ends when isDiskFull is set, when the demo
        /// limit is reached, or when checkForDriveFull returns false. If an attachment's data array
        /// is null, the whole method returns at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveCalendarAttachmentToDestFolder(AppointmentItem f_objAppointment, string s1)
        {
            // Invoke runs both actions on m_objMainForm's UI thread and blocks until they finish,
            // so whatever they set is in place before the first attachment is named below.
            m_objMainForm.Invoke(new Action(SyncAttachNamingFromCombo2));
            m_objMainForm.Invoke(new Action(SyncFolderNamingFromCombo2));

            // This local hides the field of the same name. It starts as s1 and, in category mode,
            // is reassigned to a category folder for each attachment.
            string destinationPath = s1;
            string SubItemFolderName = null;
            // Holds the embedded message object of the current attachment when the embedded path
            // is taken.
            object embd = null;
            foreach (TORTEZA.SysMessagingItems.Attachment attachment in f_objAppointment.Attachments)
            {
                // Checked before each attachment, so once the flag is set no further attachments
                // are written and the progress updates at the loop end are skipped too.
                if (MessageClass.isDiskFull) break;
                // Demo mode caps the number of exported items, for example with m_DemoVersion 10
                // and ExpItmCnt already 10 the loop exits before writing anything more.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if(m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                        break;
                }
                if (attachment != null)
                {
                    // With FileType on, an attachment that CheckExcludeAttchment flags is skipped
                    // by continue, which also skips the progress updates at the end of this
                    // iteration.
                    if (MessageClass.FileType)
                    {
                        bool isSkip = CheckExcludeAttchment(attachment);
                        if (isSkip)
                            continue;
                    }
                    // Category mode picks a folder per attachment from its extension, so two
                    // attachments of one appointment can land in different folders.
                    if (MessageClass.ISCatagorieWFldr)
                    {
                        // Category mode always builds from the root destination and trims
                        // trailing backslashes, so the caller's path in s1 is ignored for the
                        // folder choice.
                        destinationPath = this.destinationPath;
                        destinationPath = destinationPath.TrimEnd(new char[] { '\\' });

                        // The extension's first character is dropped and the rest upper-cased, so
                        // ".pdf" gives a folder named "PDF" under the root destination.
                        if (attachment.Extension != "" && attachment.Extension != null)
                        {
                            SubItemFolderName = attachment.Extension.Substring(1);
                            SubItemFolderName = SubItemFolderName.ToUpper();
                            string destPath = destinationPath + "\\" + SubItemFolderName;
                            // A newly created category folder resets UserInput.folderCounter and
                            // ExportCntforCatagories to zero. An existing one instead sets
                            // folderCounter from its contents.
                            if (!System.IO.Directory.Exists(destPath))
                            {
                                if (!System.IO.Directory.Exists(SubItemFolderName))
                                {
                                    System.IO.Directory.CreateDirectory(destinationPath + "\\" + SubItemFolderName);
                                    UserInput.folderCounter = 0;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories = 0;
                                }
                            }
                            else
                            {
                                DirectoryInfo di = new DirectoryInfo(destPath);
                                DirectoryInfo[] diArr = di.GetDirectories("*.*");
                                // folderCounter becomes the number of subfolders already inside
                                // the category folder, for example 3 existing subfolders give 3.
                                int cnt = di.GetDirectories().Length;
                                UserInput.folderCounter = cnt;
                            }
                            destinationPath = destPath;
                        }
                        else
                        {
                            // Attachments whose extension is null or empty all share this one
                            // fixed-name category folder.
                            SubItemFolderName = "No Extention Attachments";
                            string destPath = destinationPath + "\\" + SubItemFolderName;
                            if (!System.IO.Directory.Exists(destPath))
                            {
                                if (!System.IO.Directory.Exists(SubItemFolderName))
                                {
                                    // Unlike the extension branch, creating this folder does not
                                    // reset ExportCntforCatagories.
                                    UserInput.folderCounter = 0;
                                    System.IO.Directory.CreateDirectory(destinationPath + "\\" + SubItemFolderName);
                                }
                            }
                            else
                            {
                                DirectoryInfo di = new DirectoryInfo(destPath);
                                DirectoryInfo[] diArr = di.GetDirectories("*.*");
                                int cnt = di.GetDirectories().Length;
                                UserInput.folderCounter = cnt;
                            }
                            destinationPath = destPath;
                        }
                        // With folder naming on, a subfolder named by the folder convention for
                        // this appointment is placed beneath the category folder.
                        if (MessageClass.chbNamingConFolr)
                        {
                            CheckNMConventionforfolder();
                            string ExpectForFolderNameOfMsg = NamingConventionForAppointment(MessageClass.FolderNamingConvStr, f_objAppointment);

                            // Invalid characters are stripped and the name trimmed before it is
                            // joined, so the result can be used as one path segment.
                            ExpectForFolderNameOfMsg = RemoveInvalidCharsFromFileName(ExpectForFolderNameOfMsg);
                            destinationPath = destinationPath + "\\" + ExpectForFolderNameOfMsg.Trim();
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    // A full disk returns from the whole method here, leaving the
                                    // remaining attachments unwritten.
                                    if (MessageClass.isDiskFull) return;
                                    string folderpath = destinationPath;
                                    int cnt = 0;
                                    // The loop either creates the missing folder and resets the
                                    // category count, or, for an existing folder in category mode,
                                    // counts its files and reuses it. The "(n)" suffix branch
                                    // applies only when category mode is off.
                                    while (true)
                                    {
                                        if (!Directory.Exists(destinationPath))
                                        {
                                            System.IO.Directory.CreateDirectory(destinationPath);
                                            if (MessageClass.ISCatagorieWFldr)
                                                ExportCntforCatagories = 0;
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                ++cnt;
                                                destinationPath = folderpath;
                                                if (!MessageClass.ISCatagorieWFldr)
                                                {
                                                    destinationPath = destinationPath + "(" + cnt.ToString() + ")";
                                                }
                                                else
                                                {
                                                    // Counting files directly in the reused folder lets
                                                    // later exports continue the count, for example 4
                                                    // files already there give 4, and the next written
                                                    // attachment makes it 5.
                                                    ExportCntforCatagories = Directory.GetFiles(destinationPath, "*", SearchOption.TopDirectoryOnly).Length;
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                m_objLogFile.Error(CLASS_NAME + "2---->" + ex);
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "2---->" + ex);
                                }
                            }
                            else
                            {
                            }
                        }
                        else
                        {
                            // Without folder naming, the category count comes from the files
                            // directly inside the category folder itself.
                            ExportCntforCatagories = Directory.GetFiles(destinationPath, "*", SearchOption.TopDirectoryOnly).Length;                            
                        }
                    }

                    // Attachments with no file name are not written, but they still reach the
                    // progress updates at the loop end.
                    if (!string.IsNullOrEmpty(attachment.FileName))
                    {
                        // Regular attachments are written from their byte content. Embedded items
                        // go to the else branch, where embedded mail is converted to .msg.
                        if (!attachment.IsEmbeded)
                        {
                            string PathForFile = null;
                            string FileName = "";
                            byte[] data;
                            // With OriginalFileName only the cleaned attachment name is used, and
                            // ExportFileNameRenamed is given an empty FileName.
                            if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                            {
                                string FileNm = RemoveInvalidCharsFromFileName(attachment.FileName);
                                PathForFile = s1 + "\\" + FileNm;
                                // The path under s1 is passed with the current destinationPath to
                                // ExportFileNameRenamed, and its result is the path used outside
                                // category mode.
                                PathForFile = ExportFileNameRenamed(PathForFile, FileName, destinationPath);

                                // Category mode replaces the renamed path with the cleaned name
                                // placed directly in the category or naming-convention folder.
                                if (MessageClass.ISCatagorieWFldr)
                                {
                                    PathForFile = destinationPath + "\\" + FileNm;
                                }
                            }
                            else
                            {
                                CheckNMConventionforAttach();
                                // Other conventions build a prefix from the appointment's fields,
                                // and the prefix is cleaned like the file name.
                                FileName = NamingConventionForAppointment(MessageClass.AttachmentNamingConvStr, f_objAppointment);
                                FileName = RemoveInvalidCharsFromFileName(FileName);
                                string FileNm = RemoveInvalidCharsFromFileName(attachment.FileName);
                                PathForFile = s1 + "\\" + FileName + "_" + FileNm;
                                // For conventions other than SourceFileName the path ends in
                                // prefix_name. For SourceFileName it ends in the prefix alone. In
                                // both cases FileName becomes prefix_name, so prefix "Meeting" and
                                // "a.txt" give "Meeting_a.txt" or "Meeting" at the end of the
                                // path.
                                if (MessageClass.AttachmentNamingConvStr != "SourceFileName")
                                {
                                    PathForFile = s1 + "\\" + FileName + "_" + FileNm;
                                    FileName = FileName + "_" + FileNm; ;
                                }
                                else
                                {
                                    PathForFile = s1 + "\\" + FileName;
                                    FileName = FileName + "_" + FileNm; ;
                                }
                                PathForFile = ExportFileNameRenamed(PathForFile, FileName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {
                                    // In category mode the file goes into the category folder
                                    // under the combined prefix_name.
                                    PathForFile = destinationPath + "\\" + FileName;
                                }
                            }
                            // A null content array logs the error and returns from the method, so
                            // the later attachments and this iteration's progress updates are
                            // skipped.
                            data = attachment.AsArray;
                            if (data == null)
                            {
                                m_objLogFile.Error("Data is null");
                                return;
                            }

                            try
                            {
                                // A false result from checkForDriveFull leaves the loop before
                                // anything is written for this attachment.
                                bool isfull = checkForDriveFull();
                                if (isfull == false)
                                    break;
                                // FileNameRenamedWithCounter is given the path and the content,
                                // and its returned path is the one checked below.
                                PathForFile = FileNameRenamedWithCounter(PathForFile, data);
                                bool HasSmallSize = false;
                                // With ExtractAttachmentUpTo on, removeAttachment decides about
                                // the written file. A true result means the attachment is not
                                // counted as exported.
                                if (MessageClass.ExtractAttachmentUpTo)
                                {
                                    HasSmallSize = removeAttachment(PathForFile);
                                }
                                // Each counted attachment raises the item, attachment and overall
                                // export counters by one, and also the category counter in
                                // category mode.
                                if (HasSmallSize == false)
                                {
                                    ExpItmCnt++;
                                    ExportAttachCnt++;
                                    ExportCnt++;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure raises FailCnt and reports the appointment's folder,
                                // subject and the error text (stored in SavedFilePath) through
                                // AttachmentExportFailuer. The loop then goes on with the next
                                // attachment.
                                FailCnt++;
                                ItemInfo objItemInfo = new ItemInfo();
                                objItemInfo.FolderPath = f_objAppointment.FolderPath;
                                objItemInfo.Subject = f_objAppointment.Subject;
                                objItemInfo.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(objItemInfo);
                                objItemInfo = null;
                            }
                        }
                        else
                        {
                            // Remembered outside the try so the finally block can delete the
                            // temporary .eml, whatever the outcome.
                            string UniqueFileNameForEmlSave = "";

                            Mail itemMain = null;
                            MailManipulator msgConvert = null;
                            MsgConvert convert = null;
                            try
                            {
                                MailBee.Outlook.MsgConvert.LicenseKey = "YOUR-MAILBEE-LICENSE-KEY";

                                string PathForFile = "";
                                string FileName = "";
                                string FileNameWExt = "";
                                // Embedded items get their extension appended to the cleaned name
                                // before the path is built. In category mode that name is placed
                                // directly in the category folder.
                                if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                                {
                                    string FileNm = RemoveInvalidCharsFromFileName(attachment.FileName);
                                    // Embedded items get their extension appended to the cleaned
                                    // file name, for example "Invoice" and ".msg" give
                                    // "Invoice.msg"; in category mode the path below uses the name
                                    // with the extension as well.
                                    FileNameWExt = FileNm + attachment.Extension;

                                    PathForFile = s1 + "\\" + FileNameWExt;
                                    PathForFile = ExportFileNameRenamed(PathForFile, FileNameWExt, destinationPath);

                                    if (MessageClass.ISCatagorieWFldr)
                                    {
                                        PathForFile = destinationPath + "\\" + FileNameWExt;
                                    }
                                }
                                else
                                {
                                    CheckNMConventionforAttach();
                                    FileName = NamingConventionForAppointment(MessageClass.AttachmentNamingConvStr, f_objAppointment);
                                    FileName = RemoveInvalidCharsFromFileName(FileName);
                                    string FileNm = RemoveInvalidCharsFromFileName(attachment.FileName);
                                    // The prefix from the naming convention is joined to the
                                    // name-plus-extension with an underscore, for example
                                    // "Meeting" and "Invoice.msg" give "Meeting_Invoice.msg".
                                    FileNameWExt = FileNm + attachment.Extension;
                                    PathForFile = s1 + "\\" + FileName + "_" + FileNameWExt;
                                    PathForFile = ExportFileNameRenamed(PathForFile, FileNameWExt, destinationPath);

                                    if (MessageClass.ISCatagorieWFldr)
                                    {
                                        PathForFile = destinationPath + "\\" + FileName + "_" + FileNameWExt;
                                    }
                                }
                                embd = attachment.EmbeddedMessage;
                                // Only embedded objects whose runtime type name matches this
                                // string, compared in lower case, are converted. Any other
                                // embedded type is passed over with no counter change and no
                                // failure record.
                                if (embd.GetType().ToString().ToLower() == "torteza.sysmessagingitems.mail")
                                {
                                    convert = new MsgConvert();
                                    itemMain = (Mail)embd;
                                    msgConvert = new MailManipulator();
                                    // The temporary .eml is named after the item's MD5 inside
                                    // MessageClass.TempPath, and the path is stored on the item
                                    // before conversion.
                                    UniqueFileNameForEmlSave = System.IO.Path.Combine(MessageClass.TempPath, itemMain.MD5 + ".eml");
                                    itemMain.m_strEMLFilePath = UniqueFileNameForEmlSave;
                                    // If convertEmailItemToEml reports false, nothing is written
                                    // for this attachment and no counter changes.
                                    bool returnStatus = msgConvert.convertEmailItemToEml(ref itemMain, itemMain.m_strEMLFilePath, MessageClass.TempPath);

                                    if (returnStatus)
                                    {
                                        // A false result here leaves the attachment loop. The
                                        // finally block still deletes the temporary .eml.
                                        bool isfull = checkForDriveFull();
                                        if (isfull == false)
                                            break;
                                        string dirpath = System.IO.Path.GetDirectoryName(PathForFile);

                                        // While the chosen file exists, the shared filecounter
                                        // rises and the current name gets "(n)". Since each round
                                        // starts from the current name, an existing "Invoice.msg"
                                        // gives "Invoice(1).msg", and if that exists too,
                                        // "Invoice(1)(2).msg". filecounter is reset to zero once a
                                        // free name is found.
                                        while (true)
                                        {
                                             if (File.Exists(PathForFile))
                                            {
                                                this.filecounter++;
                                                string ext = System.IO.Path.GetExtension(PathForFile);
                                                string name = System.IO.Path.GetFileNameWithoutExtension(PathForFile);
                                                PathForFile = PathForFile.Substring(0, PathForFile.LastIndexOf("\\"));
                                                PathForFile = dirpath + "\\" + name + "(" + this.filecounter + ")" + ext;
                                            }
                                            else
                                            {
                                                filecounter = 0;
                                                break;
                                            }
                                        }
                                        try
                                        {
                                            // EmlToMsg reads the temporary .eml and writes the
                                            // .msg file at the free path chosen above.
                                            convert.EmlToMsg(itemMain.m_strEMLFilePath, PathForFile);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A conversion failure is logged and passed on to the
                                            // outer handler, which records the item as failed.
                                            m_objLogFile.Error(CLASS_NAME + "Save Calendar->Big EmbededAtachment found=>", ex);
                                            throw;
                                        }
                                        // Counting follows the same rules as for regular
                                        // attachments: removeAttachment may exclude the file, and
                                        // otherwise the same counters rise by one.
                                        bool HasSmallSize = false;
                                        if (MessageClass.ExtractAttachmentUpTo)
                                        {
                                            HasSmallSize = removeAttachment(PathForFile);
                                        }
                                        if (HasSmallSize == false)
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
                                FailCnt++;
                                ItemInfo objItemInfo = new ItemInfo();
                                objItemInfo.FolderPath = f_objAppointment.FolderPath;
                                objItemInfo.Subject = f_objAppointment.Subject;
                                objItemInfo.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(objItemInfo);
                                objItemInfo = null;
                            }
                            finally
                            {
                                // Runs on success, failure and break alike, so the temporary .eml
                                // never stays in TempPath after this attachment.
                                if (!string.IsNullOrEmpty(UniqueFileNameForEmlSave))
                                {
                                    if (File.Exists(UniqueFileNameForEmlSave))
                                    {
                                        File.Delete(UniqueFileNameForEmlSave);
                                    }
                                }
                                if (msgConvert != null)
                                {
                                    msgConvert = null;
                                }
                                if (convert != null)
                                {
                                    convert = null;
                                }
                                if (itemMain != null)
                                {
                                    itemMain = null;
                                }
                            }
                        }
                    }
                }
                // DoEvents keeps the form responsive between attachments, and the batch manager
                // shows the running export and fail counts for this mailbox. These steps are
                // skipped for attachments left by continue, break or return.
                Application.DoEvents();
                m_objBatchOSTManager.updateMailCount(ExpItmCnt, m_MailBoxName);
                Application.DoEvents();
                m_objBatchOSTManager.updateDuplicateCount(FailCnt, m_MailBoxName);
            }
        }


        /// <summary>
        /// Handles one contact, passed as object. It adds its attachment count to
        /// TotalAttachmentCnt, finds its source folder, creates the output folder for the active
        /// layout mode, and saves the attachments there. Exceptions inside the try are logged and
        /// not rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EveContFound(object p_ContactItem)
        {
            string methodName = "EveContFound";
            string FilePath = null;
            Folder objSubItemFolder = null;
            // This cast runs before the try, so an argument that is not a ContactItem throws
            // InvalidCastException to the caller instead of being logged.
            ContactItem cntItem = (ContactItem)p_ContactItem;
            try
            {
                if (cntItem != null && cntItem.Attachments != null)
                {
                    if (cntItem.Attachments.Count >= 0)
                    {
                        // Adds this contact's attachment count to the running total kept across
                        // contacts.
                        this.TotalAttachmentCnt = this.TotalAttachmentCnt + cntItem.Attachments.Count;
                    }
                }
                // Only the first contact of the run resets ExportCnt and the folder counter. The
                // flag then stays set for later contacts.
                if (!firstcallcontact)
                {
                    ExportCnt = 0;
                    firstcallcontact = true;
                    UserInput.folderCounter = 0;
                }

                // With folder naming on, ExportCnt restarts for each contact, because each contact
                // gets its own folder.
                if (MessageClass.chbNamingConFolr)
                    ExportCnt = 0;
                // Normalizes the path to match m_FolderList keys: "\IPMRoot\Contacts\" is trimmed
                // to "IPMRoot\Contacts", and then the prefix is removed to give "Contacts".
                string folderpath = cntItem.FoldePath.Trim(new char[] { '\\' });
                folderpath = folderpath.Replace("IPMRoot\\", "").Trim();

                // If the key is absent objSubItemFolder stays null and the folder-path checks
                // below depend on it.
                if (m_objBatchOSTManager.m_FolderList.ContainsKey(folderpath))
                {
                    objSubItemFolder = m_objBatchOSTManager.m_FolderList[folderpath];
                }
                TORTEZA.Writer.CreateParams objCreateParams = new TORTEZA.Writer.CreateParams();

                objCreateParams.TempStorageFolderPath = MessageClass.TempPath;
                objCreateParams.objGenericMsgItem = cntItem;
                // Reaching the demo limit returns before any folder is created for this contact.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if (m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                        return;
                }
                // MaintainFolderHierarchy mirrors the source folder path and skips all the modes
                // in the else branch. Otherwise either the single-folder mode or the no-hierarchy
                // mode runs, and the category block after them runs as well when its flag is set.
                if (MessageClass.MaintainFolderHierarchy)
                {
                    // removeTopOfFolder adjusts the folder through ref before its path is read. A
                    // folder whose path is just "\" makes the method return without exporting.
                    this.removeTopOfFolder(ref objSubItemFolder);
                    if (!string.IsNullOrEmpty(destinationPath) && !objSubItemFolder.m_folderPath.Equals("\\"))
                    {
                        string subFolderPath = null;
                        string subsubfolderpath = null;
                        objSubItemFolder.m_folderPath = objSubItemFolder.m_folderPath.Trim(new char[] { '\\' });
                        // Non-MSG sources append the whole relative path. MSG sources first drop
                        // the first two segments, so "A\B\Contacts\Work" becomes "Contacts\Work",
                        // and "A\B" alone leaves the files directly in destinationPath.
                        if (!UserInput.ISMSG)
                        {
                            subFolderPath = destinationPath + "\\" + objSubItemFolder.m_folderPath;
                        }
                        else
                        {
                            string[] fp = objSubItemFolder.m_folderPath.Split(new char[] { '\\' });
                            if (fp.Length >= 2)
                            {
                                subsubfolderpath = fp[0] + "\\" + fp[1];
                                objSubItemFolder.m_folderPath = objSubItemFolder.m_folderPath.Replace(subsubfolderpath, "");
                                objSubItemFolder.m_folderPath = objSubItemFolder.m_folderPath.Trim(new char[] { '\\' });
                            }
                            if (objSubItemFolder.m_folderPath != "")
                                subFolderPath = destinationPath + "\\" + objSubItemFolder.m_folderPath;
                            else
                                subFolderPath = destinationPath;
                        }
                        // The cleaned path is created if missing, with folderCounter reset.
                        // ReportDestinationPath records the folder used for this contact.
                        subFolderPath = RemoveInvalidCharsFromFilePath(subFolderPath);
                        if (!System.IO.Directory.Exists(subFolderPath))
                        {
                            System.IO.Directory.CreateDirectory(subFolderPath);
                            UserInput.folderCounter = 0;
                        }
                        ReportDestinationPath = subFolderPath;
                        if (cntItem != null)
                        {
                            // Only contacts with at least one attachment get a per-contact folder,
                            // a save call and the empty-folder cleanup.
                            if (cntItem.Attachments != null && cntItem.Attachments.Count > 0)
                            {
                                string destinationPath1 = null;
                                if (MessageClass.chbNamingConFolr)
                                {
                                    CheckNMConventionforfolder();
                                    string Folderpath = NamingConventionForContact(MessageClass.FolderNamingConvStr, (cntItem));
                                    Folderpath = RemoveInvalidCharsFromFileName(Folderpath);
                                    destinationPath1 = subFolderPath + "\\" + Folderpath.Trim();
                                }
                                else
                                {
                                    destinationPath1 = subFolderPath;
                                }
                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        if (MessageClass.isDiskFull) return;
                                        string folderpath1 = destinationPath1;
                                        int cnt = 0;
                                        // Finds a free folder name: if "Out\John" exists it tries
                                        // "Out\John(1)", then "Out\John(2)". Each try starts from
                                        // the base, so the suffixes replace each other instead of
                                        // piling up. Errors inside the loop are ignored.
                                        while (true)
                                        {
                                            if (!Directory.Exists(destinationPath1))
                                            {
                                                Directory.CreateDirectory(destinationPath1);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    ++cnt;
                                                    destinationPath1 = folderpath1;
                                                    destinationPath1 = destinationPath1 + "(" + cnt.ToString() + ")";
                                                }
                                                catch (Exception ex)
                                                {
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                // saveContactAttachmentToDestFolder writes into the chosen folder,
                                // and DeleteEmptyFolders then runs on that same folder.
                                saveContactAttachmentToDestFolder(cntItem, destinationPath1);
                                DeleteEmptyFolders(destinationPath1);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Single-folder mode puts every contact's output under destinationPath itself,
                    // creating it if it is missing.
                    if (MessageClass.CreateSingleFolder)
                    {
                        if (!string.IsNullOrEmpty(destinationPath) && !objSubItemFolder.m_folderPath.Equals("\\"))
                        {
                            if (!System.IO.Directory.Exists(destinationPath))
                            {
                                System.IO.Directory.CreateDirectory(destinationPath);
                            }
                            ReportDestinationPath = destinationPath;
                        }
                        if (cntItem != null)
                        {
                            if (cntItem.Attachments != null && cntItem.Attachments.Count > 0)
                            {
                                string destinationPath1 = destinationPath;
                                string destinationPath2 = null;
                                if (MessageClass.chbNamingConFolr)
                                {
                                    CheckNMConventionforfolder();
                                    string Folderpath = NamingConventionForContact(MessageClass.FolderNamingConvStr, (cntItem));
                                    Folderpath = RemoveInvalidCharsFromFileName(Folderpath);
                                    destinationPath2 = destinationPath1 + "\\" + Folderpath.Trim();
                                }
                                else
                                {
                                    destinationPath2 = destinationPath1;
                                }
                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        if (MessageClass.isDiskFull) return;
                                        string folderpath2 = destinationPath2;
                                        int cnt = 0;
                                        while (true)
                                        {
                                            if (!Directory.Exists(destinationPath2))
                                            {
                                                Directory.CreateDirectory(destinationPath2);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    ++cnt;
                                                    // AutoIncrement replaces the last segment with the
                                                    // counter, so an existing "Out\Item" leads to
                                                    // "Out\1", then "Out\2". Other conventions append
                                                    // "(n)" to the whole base name.
                                                    if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                    {
                                                        destinationPath2 = folderpath2.Substring(0, folderpath2.LastIndexOf("\\"));
                                                        destinationPath2 = destinationPath2 + "\\" + cnt.ToString();
                                                    }
                                                    else
                                                    {
                                                        destinationPath2 = folderpath2;
                                                        destinationPath2 = destinationPath2 + "(" + cnt.ToString() + ")";
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                    }
                                }
                                // The folder found by the loop, or destinationPath when folder
                                // naming is off, receives the attachments.
                                saveContactAttachmentToDestFolder(cntItem, destinationPath2);
                                DeleteEmptyFolders(destinationPath2);
                            }
                        }
                    }
                    else
                    {
                        // No-hierarchy mode uses only the source folder's own name
                        // (m_strFolderName) under destinationPath, not its full path.
                        if (MessageClass.ISNoFldrHirarchy)
                        {
                            this.removeTopOfFolder(ref objSubItemFolder);
                            string subFolderPath1 = "";
                            if (!string.IsNullOrEmpty(destinationPath) && !objSubItemFolder.m_folderPath.Equals("\\"))
                            {
                                objSubItemFolder.m_folderPath = objSubItemFolder.m_folderPath.Trim(new char[] { '\\' });

                                // Contacts in a store's top-level folder are not exported in this
                                // mode. The names are compared in lower case.
                                if (objSubItemFolder.m_strFolderName.ToLower().Equals("top of personal folders") || objSubItemFolder.m_strFolderName.ToLower().Equals("top of outlook data file"))
                                    return;
                                subFolderPath1 = destinationPath + "\\" + objSubItemFolder.m_strFolderName;
                                if (!UserInput.ISMSG)
                                {
                                    subFolderPath1 = destinationPath + "\\" + objSubItemFolder.m_strFolderName;
                                }
                                subFolderPath1 = RemoveInvalidCharsFromFilePath(subFolderPath1);
                                // A failure to create the folder is ignored, and
                                // ReportDestinationPath is still set to the intended path.
                                try
                                {
                                    if (!System.IO.Directory.Exists(subFolderPath1))
                                    {
                                        System.IO.Directory.CreateDirectory(subFolderPath1);
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                                ReportDestinationPath = subFolderPath1;
                            }

                            if (cntItem != null)
                            {
                                if (cntItem.Attachments != null && cntItem.Attachments.Count > 0)
                                {
                                    string destinationPath1 = null;
                                    if (MessageClass.chbNamingConFolr)
                                    {
                                        CheckNMConventionforfolder();
                                        string Folderpath = NamingConventionForContact(MessageClass.FolderNamingConvStr, (cntItem));
                                        Folderpath = RemoveInvalidCharsFromFileName(Folderpath);
                                        destinationPath1 = subFolderPath1 + "\\" + Folderpath.Trim();
                                    }
                                    else
                                    {
                                        destinationPath1 = subFolderPath1;
                                    }
                                    if (MessageClass.chbNamingConFolr)
                                    {
                                        try
                                        {
                                            if (MessageClass.isDiskFull) return;
                                            string folderpath2 = destinationPath1;
                                            int cnt = 0;
                                            while (true)
                                            {
                                                if (!Directory.Exists(destinationPath1))
                                                {
                                                    Directory.CreateDirectory(destinationPath1);
                                                    break;
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        ++cnt;
                                                        // The same free-name rules as in single-folder mode
                                                        // apply, here based on the folder-name subfolder.
                                                        if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                        {
                                                            destinationPath1 = folderpath2.Substring(0, folderpath2.LastIndexOf("\\"));
                                                            destinationPath1 = destinationPath1 + "\\" + cnt.ToString();
                                                        }
                                                        else
                                                        {
                                                            destinationPath1 = folderpath2;
                                                            destinationPath1 = destinationPath1 + "(" + cnt.ToString() + ")";
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                    saveContactAttachmentToDestFolder(cntItem, destinationPath1);
                                    DeleteEmptyFolders(destinationPath1);
                                }
                            }
                        }
                    }
                    // Category mode runs after the branches above whenever hierarchy mirroring is
                    // off, so it can create a second output for the same contact.
                    if (MessageClass.ISCatagorieWFldr)
                    {
                        this.removeTopOfFolder(ref objSubItemFolder);
                        if (!string.IsNullOrEmpty(destinationPath) && !objSubItemFolder.m_folderPath.Equals("\\"))
                        {
                            string subFolderPath = null;
                            string subsubfolderpath = null;
                            objSubItemFolder.m_folderPath = objSubItemFolder.m_folderPath.Trim(new char[] { '\\' });
                            // PST, OptoutlookConfigure and OLM sources keep the full relative
                            // path. Other sources drop the first two path segments, as in the
                            // hierarchy branch.
                            if (UserInput.ISPST || UserInput.OptoutlookConfigure ||
                                UserInput.ISOLM)
                            {
                                subFolderPath = destinationPath + "\\" + objSubItemFolder.m_folderPath;
                            }
                            else
                            {
                                string[] fp = objSubItemFolder.m_folderPath.Split(new char[] { '\\' });
                                if (fp.Length >= 2)
                                {
                                    subsubfolderpath = fp[0] + "\\" + fp[1];
                                    objSubItemFolder.m_folderPath = objSubItemFolder.m_folderPath.Replace(subsubfolderpath, "");
                                    objSubItemFolder.m_folderPath = objSubItemFolder.m_folderPath.Trim(new char[] { '\\' });
                                }
                                // For MSG input with IsAddFile the base is the parent of
                                // destinationPath. FilePath is set only when destinationPath
                                // exists.
                                if (UserInput.ISMSG && UserInput.IsAddFile)
                                {
                                    if (System.IO.Directory.Exists(destinationPath))
                                        FilePath = System.IO.Path.GetDirectoryName(destinationPath);
                                    if (objSubItemFolder.m_folderPath != "")
                                        subFolderPath = FilePath + "\\" + objSubItemFolder.m_folderPath;
                                    else
                                        subFolderPath = FilePath;
                                }
                                else
                                {
                                    if (objSubItemFolder.m_folderPath != "")
                                        subFolderPath = destinationPath + "\\" + objSubItemFolder.m_folderPath;
                                    else
                                        subFolderPath = destinationPath;
                                }
                            }

                            // Errors while cleaning or creating the folder are logged, and the
                            // method goes on to the attachments with subFolderPath as built.
                            try
                            {
                                subFolderPath = RemoveInvalidCharsFromFilePath(subFolderPath);
                                if (MessageClass.isDiskFull) return;
                                if (!Directory.Exists(subFolderPath))
                                {
                                    System.IO.Directory.CreateDirectory(subFolderPath);
                                }
                                ReportDestinationPath = subFolderPath;
                            }
                            catch (Exception ex)
                            {
                                m_objLogFile.Error(CLASS_NAME + "1->" + methodName, ex);
                            }
                            if (cntItem != null)
                            {
                                if (cntItem.Attachments != null && cntItem.Attachments.Count > 0)
                                {
                                    // No naming-convention subfolder is added here. The loop
                                    // creates a missing folder, or in category mode reuses an
                                    // existing one by breaking at once.
                                    string destinationPath1 = subFolderPath;
                                    if (MessageClass.chbNamingConFolr)
                                    {
                                        try
                                        {
                                            if (MessageClass.isDiskFull) return;
                                            string folderpath2 = destinationPath1;
                                            int cnt = 0;
                                            while (true)
                                            {
                                                if (!Directory.Exists(destinationPath1))
                                                {
                                                    Directory.CreateDirectory(destinationPath1);
                                                    break;
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        ++cnt;
                                                        destinationPath1 = folderpath2;
                                                        if (!MessageClass.ISCatagorieWFldr)
                                                        {
                                                            destinationPath1 = destinationPath1 + "(" + cnt.ToString() + ")";
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        m_objLogFile.Error(CLASS_NAME + "2---->" + methodName, ex);
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.Error(CLASS_NAME + "3->" + methodName, ex);
                                        }
                                    }
                                    // Attachments are saved into the category subfolder, which is
                                    // removed afterwards if it is left empty.
                                    saveContactAttachmentToDestFolder(cntItem, destinationPath1);
                                    DeleteEmptyFolders(destinationPath1);
                                }
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the try, including those raised while saving attachments, is
                // logged with the method name. The caller then goes on as if this contact had been
                // handled.
                m_objLogFile.Error(CLASS_NAME + " ->" + methodName, ex);
            }
        }
    }
}
