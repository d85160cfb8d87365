/*
 * Exports the attachments of contact and journal items to folders on disk. For a contact,
 * saveContactAttachmentToDestFolder walks the attachments and picks a target folder, which is
 * either the given folder or an extension folder under destinationPath. It builds each name from
 * the attachment naming setting, hands plain attachment bytes to FileNameRenamedWithCounter, and
 * turns embedded mails into message files through a temporary EML. EveJrnlFound works out a
 * journal item's destination folder from the layout flags in MessageClass and passes it to
 * saveJournalAttachmentToDestFolder. Both methods share the partial class's counters and the
 * static UserInput.folderCounter, and both stop early on the disk-full flag or the demo limit.
 */
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using MailBee.Outlook;
using BrireNor;
using BrireNor.Classes;
using System;
using System.IO;
using System.Windows.Forms;
using TORTEZA.Writer;
using log4net;
using System.Runtime.CompilerServices;

namespace BrireNor.Model
{
    #region WriterManager Class
    public partial class WriterManager
    {
        /// <summary>
        /// Saves the attachments of one contact. s1 is the contact's base folder, and every file
        /// name is first built under it. NoInlining keeps the runtime from inlining the method, so
        /// it stays its own stack frame. Progress is pushed to the batch manager at the end of each
        /// loop pass, so any exit by break, return or continue skips that push for the attachment
        /// in hand.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveContactAttachmentToDestFolder(ContactItem f_objContactItem, string s1)
        {
            // The two naming-sync calls are marshalled to the main form's UI thread. They finish
            // before any attachment is named, so every attachment of this contact uses the same
            // naming settings.
            m_objMainForm.Invoke(new Action(SyncAttachNamingFromCombo3));
            m_objMainForm.Invoke(new Action(SyncFolderNamingFromCombo3));

            // destCatdirCath is declared outside the loop. In the by-extension layout it is
            // rebuilt from destinationPath for every attachment, so one attachment's extension
            // folder never carries over to the next. Outside that layout it keeps the value s1 and
            // is not used for file names.
            string destCatdirCath = s1;

            string extentionName = null;
            // embedededObj lives across loop passes. The finally block of the embedded branch sets
            // it back to null after each embedded attachment.
            object embedededObj = null;
            foreach (Attachment attachment in f_objContactItem.Attachments)
            {
                // A disk-full flag stops the whole attachment loop for this contact, not just the
                // current attachment.
                if (MessageClass.isDiskFull)
                {
                    break;
                }
                // In demo mode the export stops once the shared ExpItmCnt reaches the demo limit.
                // ExpItmCnt is static, so the limit covers every item exported, not only this
                // contact.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {// Check For Demo Version ex count
                    // For example, with m_DemoVersion at 25 the loop stops as soon as ExpItmCnt
                    // reaches 25, even if this contact has attachments left. The same check guards
                    // EveJrnlFound.
                    if (m_objBatchOSTManager.m_DemoVersion <= WriterManager.ExpItmCnt)
                    { break; }

                }
                // A null entry skips all export work but still falls through to the progress push
                // at the bottom of the loop.
                if (attachment != null)
                {
                    if (MessageClass.FileType)
                    {
                        // The continue here skips the rest of the loop body, including the
                        // progress push, so an excluded attachment leaves the batch manager's
                        // counts as they were.
                        bool isexcludeatt = CheckExcludeAttchment(attachment);
                        if (isexcludeatt) continue;
                    }

                    // In the by-extension layout each attachment goes to a folder named after its
                    // extension under destinationPath. For example, ".pdf" goes into "PDF".
                    if (MessageClass.ISCatagorieWFldr)
                    {
                        destCatdirCath = destinationPath;
                        // Trailing backslashes are trimmed so the join below adds exactly one. For
                        // example, "D:\Out\" becomes "D:\Out" and then "D:\Out\PDF".
                        destCatdirCath = destCatdirCath.TrimEnd(new char[] { '\\' });
                        if (attachment.Extension != "" && attachment.Extension != null)
                        {
                            // Substring(1) drops the first character, which is the leading dot of
                            // the extension.
                            extentionName = attachment.Extension.Substring(1);
                            // Upper-casing means ".pdf" and ".PDF" attachments land in the same
                            // "PDF" folder.
                            extentionName = extentionName.ToUpper();

                            string extfolderPath = destCatdirCath + "\\" + extentionName;

                            if (!System.IO.Directory.Exists(extfolderPath))
                            {
                                if (!System.IO.Directory.Exists(extentionName))
                                {
                                    // A newly created extension folder is empty, so folderCounter
                                    // and ExportCntforCatagories both start again at zero.
                                    System.IO.Directory.CreateDirectory(destCatdirCath + "\\" + extentionName);
                                    UserInput.folderCounter = 0;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories = 0;
                                }
                            }
                            else
                            {
                                DirectoryInfo dir = new DirectoryInfo(extfolderPath);
                                DirectoryInfo[] dir1 = dir.GetDirectories("*.*");
                                // When the extension folder already exists, folderCounter is set
                                // to its current number of subfolders.
                                int count = dir.GetDirectories().Length;
                                UserInput.folderCounter = count;

                            }
                            destCatdirCath = extfolderPath;
                        }
                        else
                        {
                            // Every attachment without an extension shares this one folder.
                            extentionName = "No Extention Attachments";
                            string extfolderPath = destCatdirCath + "\\" + extentionName;
                            if (!System.IO.Directory.Exists(extfolderPath))
                            {
                                if (!System.IO.Directory.Exists(extentionName))
                                {
                                    // Only folderCounter is reset here. ExportCntforCatagories is
                                    // set later in this branch, either from the naming-folder step
                                    // or from the file count of the folder in use.
                                    UserInput.folderCounter = 0;

                                    System.IO.Directory.CreateDirectory(destCatdirCath + "\\" + extentionName);
                                }
                            }
                            else
                            {
                                DirectoryInfo dir = new DirectoryInfo(extfolderPath);
                                DirectoryInfo[] dir1 = dir.GetDirectories("*.*");
                                int count = dir.GetDirectories().Length;
                                UserInput.folderCounter = count;
                            }
                            // From here on destCatdirCath points at the extension folder (or the
                            // shared folder for attachments without an extension) for the rest of
                            // this attachment.
                            destCatdirCath = extfolderPath;
                        }


                        // With folder naming enabled, a per-contact subfolder named by the folder
                        // convention is added below the extension folder.
                        if (MessageClass.chbNamingConFolr)
                        {
                            CheckNMConventionforfolder();
                            // This reset overwrites the subfolder count taken from the extension
                            // folder above, so per-contact naming folders always start
                            // folderCounter at zero.
                            UserInput.folderCounter = 0;
                            string mailBoxName1 = NamingConventionForContact(MessageClass.FolderNamingConvStr, f_objContactItem);
                            mailBoxName1 = RemoveInvalidCharsFromFileName(mailBoxName1);
                            // Trim removes surrounding spaces from the convention result, so
                            // "Smith " and "Smith" map to the same per-contact folder.
                            destCatdirCath = destCatdirCath + "\\" + mailBoxName1.Trim();
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        // This return leaves the whole method, not just this
                                        // attachment, so the remaining attachments and the
                                        // progress push for this one are skipped.
                                        return;
                                    }
                                    string savedFilePath44 = destCatdirCath;
                                    int folx = 0;
                                    // Outside the by-extension layout, an existing name gets a
                                    // numeric suffix, e.g. "Smith" then "Smith(1)" then
                                    // "Smith(2)". In the by-extension layout the existing folder
                                    // is reused, and its current file count seeds
                                    // ExportCntforCatagories.
                                    while (true)
                                    {
                                        if (!System.IO.Directory.Exists(destCatdirCath))
                                        {
                                            System.IO.Directory.CreateDirectory(destCatdirCath);
                                            if (MessageClass.ISCatagorieWFldr)
                                                ExportCntforCatagories = 0;
                                            break;

                                        }
                                        else
                                        {
                                            try
                                            {
                                                folx++;

                                                // Each retry starts again from savedFilePath44, so
                                                // suffixes replace one another rather than stack.
                                                destCatdirCath = savedFilePath44;
                                                if (!MessageClass.ISCatagorieWFldr)
                                                {
                                                    destCatdirCath = destCatdirCath + "(" + folx.ToString() + ")";
                                                }
                                                else
                                                {
                                                    ExportCntforCatagories = System.IO.Directory.GetFiles(destCatdirCath, "*", System.IO.SearchOption.TopDirectoryOnly).Length;
                                                    break;
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                                m_objLogFile.Error(CLASS_NAME + "2---->" + ex);
                                                break;
                                            }

                                        }
                                    }

                                }
                                catch (System.Exception ex)
                                {
                                    // Any failure in the naming-folder step is logged, and
                                    // processing goes on with whatever path destCatdirCath holds
                                    // at that point.
                                    m_objLogFile.Error(CLASS_NAME + "2---->" + ex);
                                }
                            }
                            else
                            { }
                        }
                        else
                        {
                            // Without folder naming, the by-extension counter starts from the
                            // number of files already in the extension folder.
                            ExportCntforCatagories = System.IO.Directory.GetFiles(destCatdirCath, "*", System.IO.SearchOption.TopDirectoryOnly).Length;
                        }
                    }
                    // An attachment with no file name is skipped, but the progress counts below
                    // are still refreshed for it.
                    if (!string.IsNullOrEmpty(attachment.FileName))
                    {
                        // Plain attachments are exported from their raw bytes. Embedded items go
                        // through the message conversion branch further down.
                        if (!attachment.IsEmbeded)
                        {
                            string fileName = null;
                            // contactName stays empty under the "OriginalFileName" convention, so
                            // the renaming call there receives an empty contact part.
                            string contactName = "";
                            byte[] data;
                            //writing the attachments to existing folder

                            if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                            {
                                string attachmentfilename = RemoveInvalidCharsFromFileName(attachment.FileName);
                                // The path is built under s1 and passed through duplicate
                                // renaming. The by-extension layout then replaces it with a path
                                // inside the extension folder.
                                fileName = s1 + "\\" + attachmentfilename;
                                fileName = ExportFileNameRenamed(fileName, contactName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {
                                    // Here the name is the cleaned original file name, for example
                                    // "report.pdf" in "D:\Out\PDF\report.pdf". This path goes on
                                    // unchanged to FileNameRenamedWithCounter below.
                                    fileName = destCatdirCath + "\\" + attachmentfilename;
                                }
                            }
                            else
                            {
                                CheckNMConventionforAttach();
                                contactName = NamingConventionForContact(MessageClass.AttachmentNamingConvStr, f_objContactItem);
                                contactName = RemoveInvalidCharsFromFileName(contactName);
                                string attachmentfilename = RemoveInvalidCharsFromFileName(attachment.FileName);
                                fileName = s1 + "\\" + contactName + "_" + attachmentfilename;
                                // Under "SourceFileName" the file path uses only the contact name.
                                // contactName still has the attachment name appended, because that
                                // combined value is what the renaming call receives.
                                if (MessageClass.AttachmentNamingConvStr != "SourceFileName")
                                {
                                    // For example, with contact name "Smith" and attachment
                                    // "cv.doc", fileName becomes s1 + "\Smith_cv.doc" and
                                    // contactName becomes "Smith_cv.doc".
                                    fileName = s1 + "\\" + contactName + "_" + attachmentfilename;

                                    contactName = contactName + "_" + attachmentfilename;

                                }
                                else
                                {
                                    // For the same input, fileName is s1 + "\Smith", with neither
                                    // the attachment name nor its extension.
                                    fileName = s1 + "\\" + contactName;

                                    contactName = contactName + "_" + attachmentfilename;
                                }
                                fileName = ExportFileNameRenamed(fileName, contactName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {
                                    // contactName already carries the attachment name under both
                                    // conventions at this point, so in the by-extension layout the
                                    // file is always destCatdirCath + "\Smith_cv.doc" for the
                                    // example above.
                                    fileName = destCatdirCath + "\\" + contactName;
                                }
                            }
                            // Null attachment data ends processing of all remaining attachments of
                            // this contact, not just this one.
                            data = attachment.AsArray;
                            if (data == null)
                            {
                                m_objLogFile.Error("Data is null");
                                // Because this is a return and not a break, the progress push at
                                // the bottom of the loop does not run for this attachment.
                                return;
                            }
                            try
                            {
                                
                                // A false result from checkForDriveFull ends the attachment loop.
                                // Nothing is written or counted for this attachment.
                                bool diskFull = checkForDriveFull();
                                if (!diskFull)
                                {
                                    // break leaves the foreach, so the progress push for the
                                    // current attachment is skipped as well.
                                    break;
                                }
                                // The name returned here is the one used for the removal check and
                                // the counting below.
                                fileName = FileNameRenamedWithCounter(fileName, data);
                                bool removeatt = false;
                                // When ExtractAttachmentUpTo is on, a true result from
                                // removeAttachment means this attachment is not counted as
                                // exported.
                                if (MessageClass.ExtractAttachmentUpTo)
                                {
                                    // removeAttachment receives the final name returned by
                                    // FileNameRenamedWithCounter, not the name built above.
                                    removeatt = removeAttachment(fileName);
                                }
                                if (!removeatt)
                                {
                                    // All export counters move together. ExpItmCnt also drives the
                                    // demo limit check at the top of the loop.
                                    ExpItmCnt++;
                                    ExportAttachCnt++;
                                    ExportCnt++;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure is counted and reported. The exception message is
                                // carried in SavedFilePath.
                                FailCnt += 1;
                                // FolderPath and Subject come from the contact, not from the
                                // attachment, so every failed attachment of one contact is
                                // reported with the same folder and subject.
                                ItemInfo objItemInfo = new ItemInfo();
                                objItemInfo.FolderPath = f_objContactItem.FoldePath;
                                objItemInfo.Subject = f_objContactItem.Subject;
                                objItemInfo.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(objItemInfo);
                                objItemInfo = null;
                            }
                        }
                        else
                        {
                            //code added for coverting embeded attachments to EML
                            // Set path to store eml file
                            string emlpath = "";
                            // Embedded items are converted to a temporary EML under TempPath, then
                            // to a message file at the destination path.
                            Mail f_objMialItem = null;

                            // emlpath and f_objMialItem are declared before the try so the finally
                            // block can clean them up. emlpath stays empty until a Mail embedded
                            // item is found, so the delete in finally touches nothing for other
                            // embedded objects.
                            try
                            {
                                // Code for Store Embeded Attachment To EML File
                                MailBee.Outlook.MsgConvert.LicenseKey = "<MAILBEE_LICENSE_KEY>";
                                string pstrEmailFile = "";
                                string attachmentfilename = "";
                                string contactName = "";
                                string savedFilePath44 = "";

                                if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                                {
                                    attachmentfilename = RemoveInvalidCharsFromFileName(attachment.FileName);
                                    // For embedded items the name passed to renaming has
                                    // attachment.Extension appended to the cleaned file name.
                                    savedFilePath44 = attachmentfilename + attachment.Extension;
                                    // For example, FileName "Offer" with Extension ".msg" gives
                                    // savedFilePath44 "Offer.msg" and pstrEmailFile s1 +
                                    // "\Offer.msg".
                                    pstrEmailFile = s1 + "\\" + savedFilePath44;
                                    
                                    pstrEmailFile = ExportFileNameRenamed(pstrEmailFile, savedFilePath44, destinationPath);
                                    if (MessageClass.ISCatagorieWFldr)
                                    {
                                        pstrEmailFile = destCatdirCath + "\\" + savedFilePath44;
                                    }
                                }
                                else
                                {
                                    CheckNMConventionforAttach();
                                    contactName = NamingConventionForContact(MessageClass.AttachmentNamingConvStr, f_objContactItem);
                                    contactName = RemoveInvalidCharsFromFileName(contactName);
                                    
                                    attachmentfilename = RemoveInvalidCharsFromFileName(attachment.FileName);
                                    savedFilePath44 = attachmentfilename + attachment.Extension;
                                    // The path here carries the "contact_" prefix, but the
                                    // renaming call below receives savedFilePath44 without it. The
                                    // plain-attachment branch passes the combined name instead.
                                    pstrEmailFile = s1 + "\\" + contactName + "_" + savedFilePath44;
                                    
                                    pstrEmailFile = ExportFileNameRenamed(pstrEmailFile, savedFilePath44, destinationPath);

                                    if (MessageClass.ISCatagorieWFldr)
                                    {
                                        // In the by-extension layout, the final path keeps the
                                        // appended extension used during renaming.
                                        pstrEmailFile = destCatdirCath + "\\" + contactName + "_" + savedFilePath44;
                                    }
                                }

                                // Only embedded items whose runtime type is the Mail class are
                                // converted. Any other embedded object is skipped with no count
                                // and no failure.
                                embedededObj = attachment.EmbeddedMessage;
                                //Write Attachment If Only Embedded Attached E-Mail Messages
                                if (embedededObj.GetType().ToString().ToLower() == "torteza.sysmessagingitems.mail")
                                {
                                    //store embedded attachement into EML file
                                    MsgConvert objConvertMessage = new MsgConvert();
                                    // The runtime type was checked just above, so this cast is
                                    // only reached for Mail objects. If EmbeddedMessage returns
                                    // null, the GetType call above throws, and the outer catch
                                    // counts the attachment as failed.
                                    f_objMialItem = (Mail)embedededObj;
                                    MailManipulator objMailManipulator = new MailManipulator();
                                    // The temporary EML is named by the mail's MD5 under TempPath.
                                    // The finally block deletes it whether or not the conversion
                                    // succeeds.
                                    emlpath = Path.Combine(MessageClass.TempPath, f_objMialItem.MD5 + ".eml");
                                    //EML Settings
                                    f_objMialItem.m_strEMLFilePath = emlpath;
                                    
                                    // The mail is passed by ref, so the call can replace the
                                    // reference. m_strEMLFilePath is read again from f_objMialItem
                                    // for EmlToMsg, and that field carries the EML path between
                                    // the two steps.
                                    bool IsStored = objMailManipulator.convertEmailItemToEml(ref f_objMialItem, f_objMialItem.m_strEMLFilePath, MessageClass.TempPath);

                                    // When IsStored is false, no message file is made and neither
                                    // an export nor a failure is counted. The finally block still
                                    // deletes any EML left at emlpath.
                                    if (IsStored)
                                    {//if EML found

                                        bool diskFull = checkForDriveFull();
                                        if (!diskFull)
                                        {
                                            // This break sits inside the try, so the finally block
                                            // first deletes the temporary EML and clears the
                                            // locals, and only then does the foreach end.
                                            break;
                                        }
                                        // The folder is taken once before the loop, so every
                                        // suffixed candidate stays in the same folder as the first
                                        // name.
                                        string pstrPath1 = Path.GetDirectoryName(pstrEmailFile);
                                        // The collision loop suffixes the current name each time.
                                        // If "a.msg" and "a(1).msg" both exist, the loop yields
                                        // "a(1)(2).msg". filecounter is a shared field and is
                                        // reset to 0 once a free name is found.
                                        while (true)
                                        {
                                            if (File.Exists(pstrEmailFile))
                                            {
                                                filecounter++;
                                                string extension = Path.GetExtension(pstrEmailFile);
                                                string filenamewithoutex = Path.GetFileNameWithoutExtension(pstrEmailFile);
                                                pstrEmailFile = pstrEmailFile.Substring(0, pstrEmailFile.LastIndexOf("\\"));
                                                pstrEmailFile = pstrPath1 + "\\" + filenamewithoutex + "(" + filecounter.ToString() + ")" + extension;
                                                continue;
                                            }
                                            else
                                            {
                                                // Resetting the shared filecounter here means the
                                                // next collision search, for any attachment, starts
                                                // its suffixes from 1 again.
                                                filecounter = 0;
                                                break;
                                            }
                                        }
                                        try
                                        {
                                            // A conversion exception is logged and passed on to the
                                            // outer catch, which counts the attachment as failed.
                                            objConvertMessage.EmlToMsg(f_objMialItem.m_strEMLFilePath, pstrEmailFile);
                                        }
                                        catch (Exception exp)
                                        {
                                            m_objLogFile.Error(CLASS_NAME + "save contact->Big EmbededAtachment found=>", exp);
                                            throw;
                                        }

                                        bool removeatt = false;
                                        if (MessageClass.ExtractAttachmentUpTo)
                                        {
                                            // As in the plain branch, a true result means this
                                            // message file is not counted as exported.
                                            removeatt = removeAttachment(pstrEmailFile);
                                        }
                                        if (!removeatt)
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
                                // This catch receives rethrown EmlToMsg errors as well as any
                                // failure in naming, the type check or the EML step. Each is
                                // counted once in FailCnt and reported with the contact's folder
                                // and subject.
                                FailCnt += 1;
                                ItemInfo objItemInfo = new ItemInfo();
                                objItemInfo.FolderPath = f_objContactItem.FoldePath;
                                objItemInfo.Subject = f_objContactItem.Subject;
                                objItemInfo.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(objItemInfo);
                                objItemInfo = null;
                            }
                            finally
                            {
                                // delete eml file which is created temporary
                                if (!string.IsNullOrEmpty(emlpath) && File.Exists(emlpath))
                                {
                                    File.Delete(emlpath);
                                }
                                // Clearing these locals drops the references before the next
                                // attachment. embedededObj is declared outside the loop, so
                                // otherwise it would keep the last embedded item reachable.
                                if (embedededObj != null)
                                {
                                    embedededObj = null;
                                }
                                if (f_objMialItem != null)
                                {
                                    f_objMialItem = null;
                                }
                            }
                        }
                    }
                }
                // Counts are pushed to the batch manager after every attachment, including skipped
                // ones. DoEvents lets the UI repaint during long exports.
                Application.DoEvents();
                // The running totals, not per-contact numbers, are pushed under m_MailBoxName,
                // since ExpItmCnt and FailCnt are never reset in this method.
                m_objBatchOSTManager.updateMailCount(ExpItmCnt, m_MailBoxName);
                Application.DoEvents();
                // FailCnt is what gets reported through updateDuplicateCount.
                m_objBatchOSTManager.updateDuplicateCount(FailCnt, m_MailBoxName);
            }
        }

        /// <summary>
        /// Note items are accepted and ignored. The body is empty, so nothing is counted, created
        /// or saved for them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EveNoteFound(Object p_NoteItem)
        {

        }

        /// <summary>
        /// Handles one journal item and picks the destination folder by layout: keep hierarchy,
        /// single folder, no hierarchy, or by extension. It then saves the item's attachments
        /// there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EveJrnlFound(Object p_JrnlItem)
        {
            string CLASS_METHOD = "EveJrnlFound";
            string folder_path = null;
            Folder bcklist_list = null;

            // The cast happens before the try, so a non-journal argument throws
            // InvalidCastException straight to the caller instead of being logged below.
            JournalItem f_objJournalItem = (JournalItem)p_JrnlItem;
            // Every non-null attachment collection adds its count to TotalAttachmentCnt, including
            // zero.
            if (f_objJournalItem != null && f_objJournalItem.Attachments != null && f_objJournalItem.Attachments.Count >= 0)
            {

                //count for attachment in export
                TotalAttachmentCnt += f_objJournalItem.Attachments.Count;
            }
            // ExportCnt and folderCounter are reset only on the first journal item of the run.
            if (!firstcalljrnl)
            {
                ExportCnt = 0;
                firstcalljrnl = true;
                UserInput.folderCounter = 0;
            }
            // With folder naming on, ExportCnt restarts for every journal item.
            if (MessageClass.chbNamingConFolr)
                ExportCnt = 0;
            try
            {

                // For example, "\IPMRoot\Journal\" is trimmed to "IPMRoot\Journal" and then
                // becomes "Journal", which is the key looked up in m_FolderList.
                string sourcefoldername = f_objJournalItem.FolderPath.Trim(new char[] { '\\' });
                sourcefoldername = sourcefoldername.Replace("IPMRoot\\", "").Trim();
                // The folder entry is looked up by the current folder path. The layouts below read
                // m_folderPath and m_strFolderName from it.
                if (m_objBatchOSTManager.m_FolderList.ContainsKey(sourcefoldername))
                {
                    // If no entry matches, bcklist_list stays null for the layout steps below, and
                    // any exception they raise lands in the outer catch.
                    bcklist_list = m_objBatchOSTManager.m_FolderList[sourcefoldername];
                }

                TORTEZA.Writer.CreateParams objParams = new TORTEZA.Writer.CreateParams();
                objParams.TempStorageFolderPath = MessageClass.TempPath;
                objParams.objGenericMsgItem = f_objJournalItem;
                // The demo limit is checked before any folder is created for this item.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {// Check For Demo Version ex count
                    if (m_objBatchOSTManager.m_DemoVersion <= WriterManager.ExpItmCnt)
                    { return; }

                }
                // Hierarchy mode shuts out every other layout, including by-extension, because the
                // by-extension step sits inside the else branch.
                if (MessageClass.MaintainFolderHierarchy)
                {
                    // The entry is passed by ref, so removeTopOfFolder can change the m_folderPath
                    // read in the next check.
                    removeTopOfFolder(ref bcklist_list);
                    
                    // An entry whose path is just "\" is the root. It falls through to the return
                    // at the end of this branch, so nothing is created or saved for the item.
                    if (!string.IsNullOrEmpty(destinationPath) && !bcklist_list.m_folderPath.Equals("\\"))
                    {
                        string fpath1 = null;
                        string strTemp = null;
                        bcklist_list.m_folderPath = bcklist_list.m_folderPath.Trim(new char[] { '\\' });

                        // For MSG input the first two path segments are removed. For example,
                        // "A\B\Inbox\Sub" becomes "Inbox\Sub". If nothing is left, destinationPath
                        // is used directly.
                        if (!UserInput.ISMSG)
                        {
                            // For non-MSG input the whole trimmed path is kept. For example,
                            // "Journal\Work" becomes destinationPath + "\Journal\Work".
                            fpath1 = destinationPath + "\\" + bcklist_list.m_folderPath;
                        }
                        else
                        {
                            string[] strSplit = bcklist_list.m_folderPath.Split(new Char[] { '\\' });
                            if (strSplit.Length >= 2)
                            {
                                strTemp = strSplit[0] + "\\" + strSplit[1];
                                bcklist_list.m_folderPath = bcklist_list.m_folderPath.Replace(strTemp, "");
                                bcklist_list.m_folderPath = bcklist_list.m_folderPath.Trim(new Char[] { '\\' });

                            }
                            if (bcklist_list.m_folderPath != "")
                                fpath1 = destinationPath + "\\" + bcklist_list.m_folderPath;
                            else
                                fpath1 = destinationPath;
                        }
                        // Invalid characters are stripped from the whole joined path before it is
                        // created, so the folder made on disk can differ from the source folder
                        // path.
                        fpath1 = RemoveInvalidCharsFromFilePath(fpath1);
                        if (!Directory.Exists(fpath1))
                        {
                            Directory.CreateDirectory(fpath1);
                            // folderCounter restarts only when the hierarchy folder is new. An
                            // existing folder keeps the current counter.
                            UserInput.folderCounter = 0;
                        }

                        // The reported destination is the hierarchy folder itself, not the naming
                        // subfolder created below.
                        ReportDestinationPath = fpath1;
                        // Folders for naming are only made when the item has at least one
                        // attachment. The hierarchy folder above is created even without one.
                        if (f_objJournalItem != null && f_objJournalItem.Attachments != null && f_objJournalItem.Attachments.Count > 0)
                        {
                            string destCatdirCath1 = null;
                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();
                                string mailBoxName1 = NamingConventionForJournal(MessageClass.FolderNamingConvStr, f_objJournalItem);
                                mailBoxName1 = RemoveInvalidCharsFromFileName(mailBoxName1);
                                destCatdirCath1 = fpath1 + "\\" + mailBoxName1.Trim();
                            }
                            else
                            {
                                destCatdirCath1 = fpath1;
                            }

                            // The naming-convention folder is made unique with a "(n)" suffix,
                            // e.g. "Note" then "Note(1)".
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string savedFilePath44 = destCatdirCath1;
                                    int folx = 0;
                                    // Each retry starts from savedFilePath44, so the suffix is
                                    // replaced rather than appended. Exceptions inside the loop
                                    // are swallowed, and a path that keeps failing would keep the
                                    // loop probing.
                                    while (true)
                                    {
                                        if (!System.IO.Directory.Exists(destCatdirCath1))
                                        {
                                            System.IO.Directory.CreateDirectory(destCatdirCath1);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                folx++;
                                                destCatdirCath1 = savedFilePath44;
                                                destCatdirCath1 = destCatdirCath1 + "(" + folx.ToString() + ")";
                                            }
                                            catch (System.Exception ex)
                                            {
                                            }

                                        }
                                    }

                                }
                                catch (System.Exception ex)
                                {
                                }
                            }

                            // Attachments are saved into the resolved folder, which is the naming
                            // subfolder when folder naming is on and the hierarchy folder
                            // otherwise.
                            saveJournalAttachmentToDestFolder(f_objJournalItem, destCatdirCath1);
                            // After saving, folders left empty under the item's destination are
                            // removed.
                            DeleteEmptyFolders(destCatdirCath1);
                        }

                    }
                    else
                    {
                        // Reached when destinationPath is empty or the entry is the root folder.
                        // The item is skipped without any save.
                        return;
                    }
                }
                else
                {
                    // In single-folder mode all attachments go directly under destinationPath, or
                    // under a named subfolder of it.
                    if (MessageClass.CreateSingleFolder)
                    {
                        // Unlike hierarchy mode, a false check here does not return. The
                        // attachment step below still runs with destinationPath as its base.
                        if (!string.IsNullOrEmpty(destinationPath) && !bcklist_list.m_folderPath.Equals("\\"))
                        {
                            if (!Directory.Exists(destinationPath))
                            {
                                Directory.CreateDirectory(destinationPath);
                            }
                            ReportDestinationPath = destinationPath;
                        }

                        if (f_objJournalItem != null && f_objJournalItem.Attachments != null && f_objJournalItem.Attachments.Count > 0)
                        {
                            // Every journal item in this mode shares destinationPath as its base,
                            // so only the naming subfolder separates one item's attachments from
                            // another's.
                            string fpath = destinationPath;
                            string destCatdirCath = null;
                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();
                                string mailBoxName = NamingConventionForJournal(MessageClass.FolderNamingConvStr, f_objJournalItem);
                                mailBoxName = RemoveInvalidCharsFromFileName(mailBoxName);
                                destCatdirCath = fpath + "\\" + mailBoxName.Trim();
                            }
                            else
                            {
                                destCatdirCath = fpath;
                            }

                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string savedFilePath44 = destCatdirCath;
                                    int folx = 0;
                                    while (true)
                                    {
                                        if (!System.IO.Directory.Exists(destCatdirCath))
                                        {
                                            System.IO.Directory.CreateDirectory(destCatdirCath);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                folx++;
                                                // Under "AutoIncrement", a taken name is replaced by
                                                // a numbered sibling folder, e.g. "...\1" then
                                                // "...\2", instead of taking a "(n)" suffix.
                                                if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                {
                                                    // The parent of savedFilePath44 is taken with
                                                    // LastIndexOf, so the numbered folder replaces the
                                                    // convention name rather than extending it.
                                                    destCatdirCath = savedFilePath44.Substring(0, savedFilePath44.LastIndexOf("\\"));
                                                    destCatdirCath = destCatdirCath + "\\" + folx.ToString();
                                                }
                                                else
                                                {
                                                    destCatdirCath = savedFilePath44;
                                                    destCatdirCath = destCatdirCath + "(" + folx.ToString() + ")";
                                                }
                                            }
                                            catch (System.Exception ex)
                                            {
                                            }

                                        }
                                    }

                                }
                                catch (System.Exception ex)
                                {
                                }
                            }

                            // The empty-folder cleanup runs on the folder just used, so a naming
                            // folder that received no files is removed again.
                            saveJournalAttachmentToDestFolder(f_objJournalItem, destCatdirCath);
                            DeleteEmptyFolders(destCatdirCath);
                        }
                    }
                    else
                    {
                        // Without hierarchy, only the source folder's own name is used below
                        // destinationPath.
                        if (MessageClass.ISNoFldrHirarchy)
                        {
                            // The entry is trimmed of its top folder first, so the data file's top
                            // folder is not used as an output folder name.
                            removeTopOfFolder(ref bcklist_list);
                            string fpath1 = "";
                            
                            if (!string.IsNullOrEmpty(destinationPath) && !bcklist_list.m_folderPath.Equals("\\"))
                            {
                                bcklist_list.m_folderPath = bcklist_list.m_folderPath.Trim(new char[] { '\\' });

                                // Items in the data file's top folder are not exported in this
                                // layout.
                                if (bcklist_list.m_strFolderName.ToLower().Equals("top of personal folders") || bcklist_list.m_strFolderName.ToLower().Equals("top of outlook data file")) return;
                                // m_strFolderName is used in place of the full path, so two source
                                // folders with the same name at different depths write into one
                                // output folder.
                                fpath1 = destinationPath + "\\" + bcklist_list.m_strFolderName;
                                if (!UserInput.ISMSG)
                                {
                                    fpath1 = destinationPath + "\\" + bcklist_list.m_strFolderName;
                                }
                                fpath1 = RemoveInvalidCharsFromFilePath(fpath1);
                                // A failure to create the folder is swallowed here. The attachment
                                // step below still runs with fpath1.
                                try
                                {
                                    if (!Directory.Exists(fpath1))
                                    {
                                        Directory.CreateDirectory(fpath1);
                                    }

                                }
                                catch (System.Exception ex)
                                {
                                }
                                ReportDestinationPath = fpath1;
                            }

                            if (f_objJournalItem != null && f_objJournalItem.Attachments != null && f_objJournalItem.Attachments.Count > 0)
                            {
                                string destCatdirCath = null;
                                if (MessageClass.chbNamingConFolr)
                                {
                                    CheckNMConventionforfolder();
                                    string mailBoxName = NamingConventionForJournal(MessageClass.FolderNamingConvStr, f_objJournalItem);
                                    mailBoxName = RemoveInvalidCharsFromFileName(mailBoxName);
                                    destCatdirCath = fpath1 + "\\" + mailBoxName.Trim();
                                }
                                else
                                {
                                    destCatdirCath = fpath1;
                                }

                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        if (MessageClass.isDiskFull)
                                        {
                                            return;
                                        }
                                        string savedFilePath44 = destCatdirCath;
                                        int folx = 0;
                                        while (true)
                                        {
                                            if (!System.IO.Directory.Exists(destCatdirCath))
                                            {
                                                System.IO.Directory.CreateDirectory(destCatdirCath);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    folx++;
                                                    // AutoIncrement numbering here matches the
                                                    // single-folder layout above: a taken name gives way
                                                    // to sibling folders "1", "2" and so on, rather than
                                                    // a "(n)" suffix.
                                                    if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                    {
                                                        destCatdirCath = savedFilePath44.Substring(0, savedFilePath44.LastIndexOf("\\"));
                                                        destCatdirCath = destCatdirCath + "\\" + folx.ToString();
                                                    }
                                                    else
                                                    {
                                                        destCatdirCath = savedFilePath44;
                                                        destCatdirCath = destCatdirCath + "(" + folx.ToString() + ")";
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                }

                                            }
                                        }

                                    }
                                    catch (System.Exception ex)
                                    {
                                    }
                                }

                                saveJournalAttachmentToDestFolder(f_objJournalItem, destCatdirCath);
                                DeleteEmptyFolders(destCatdirCath);
                            }
                        }
                    }

                    // The by-extension check runs after the other layouts, whichever of them
                    // applied, so it can also run for the same item.
                    if (MessageClass.ISCatagorieWFldr)
                    {
                        // The by-extension step trims the top folder of the shared entry before
                        // building its own path from m_folderPath.
                        removeTopOfFolder(ref bcklist_list);
                        if (!string.IsNullOrEmpty(destinationPath) && !bcklist_list.m_folderPath.Equals("\\"))
                        {
                            string fpath1 = null;
                            string strTemp = null;
                            bcklist_list.m_folderPath = bcklist_list.m_folderPath.Trim(new char[] { '\\' });

                            // PST, configured-profile and OLM sources keep the full folder path.
                            // Other sources have their first two segments stripped.
                            if ((UserInput.ISPST || UserInput.OptoutlookConfigure) || UserInput.ISOLM)
                            {
                                // For example, entry "Mailbox\Journal\Work" from a PST source
                                // gives destinationPath + "\Mailbox\Journal\Work".
                                fpath1 = destinationPath + "\\" + bcklist_list.m_folderPath;
                            }
                            else
                            {
                                string[] strSplit = bcklist_list.m_folderPath.Split(new Char[] { '\\' });
                                if (strSplit.Length >= 2)
                                {
                                    strTemp = strSplit[0] + "\\" + strSplit[1];
                                    bcklist_list.m_folderPath = bcklist_list.m_folderPath.Replace(strTemp, "");
                                    bcklist_list.m_folderPath = bcklist_list.m_folderPath.Trim(new Char[] { '\\' });

                                }
                                // For MSG files added individually, the parent of destinationPath
                                // is used as the base. folder_path stays null if destinationPath
                                // does not exist.
                                if (UserInput.ISMSG && UserInput.IsAddFile == true)
                                {
                                    if (System.IO.Directory.Exists(destinationPath))
                                        folder_path = Path.GetDirectoryName(destinationPath);
                                    if (bcklist_list.m_folderPath != "")
                                        fpath1 = folder_path + "\\" + bcklist_list.m_folderPath;

                                    else
                                        fpath1 = folder_path;
                                }
                                else
                                {
                                    if (bcklist_list.m_folderPath != "")
                                        fpath1 = destinationPath + "\\" + bcklist_list.m_folderPath;

                                    else
                                        fpath1 = destinationPath;
                                }
                            }
                            try
                            {

                                // Invalid characters are stripped from the whole path, as in
                                // hierarchy mode, before the disk-full check decides whether to
                                // create it.
                                fpath1 = RemoveInvalidCharsFromFilePath(fpath1);
                                // A full disk ends processing of this item before any folder is
                                // created.
                                if (!MessageClass.isDiskFull)
                                {
                                    if (!System.IO.Directory.Exists(fpath1))
                                    {
                                        System.IO.Directory.CreateDirectory(fpath1);
                                    }
                                    ReportDestinationPath = fpath1;
                                }
                                else
                                {
                                    return;
                                }

                            }
                            catch (System.Exception ex)
                            {
                                // A failure here is logged and the item goes on to the attachment
                                // step with the fpath1 computed above.
                                m_objLogFile.Error(CLASS_NAME + "1->" + CLASS_METHOD, ex);
                            }

                            if (f_objJournalItem != null && f_objJournalItem.Attachments != null && f_objJournalItem.Attachments.Count > 0)
                            {
                                // No naming subfolder is added in this layout. destCatdirCath is
                                // the layout folder itself, and the loop below only makes sure
                                // that folder exists.
                                string destCatdirCath = fpath1;
                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        if (MessageClass.isDiskFull)
                                        {
                                            return;
                                        }
                                        string savedFilePath44 = destCatdirCath;
                                        int folx = 0;
                                        while (true)
                                        {
                                            if (!System.IO.Directory.Exists(destCatdirCath))
                                            {
                                                System.IO.Directory.CreateDirectory(destCatdirCath);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    folx++;
                                                    destCatdirCath = savedFilePath44;
                                                    // ISCatagorieWFldr is always true in this branch, so
                                                    // an existing folder is reused as is rather than
                                                    // suffixed.
                                                    if (!MessageClass.ISCatagorieWFldr)
                                                    {
                                                        destCatdirCath = destCatdirCath + "(" + folx.ToString() + ")";
                                                    }
                                                    else
                                                    {
                                                        break;
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                {
                                                    // Errors while probing the folder are logged with
                                                    // the method name, and the loop goes on.
                                                    m_objLogFile.Error(CLASS_NAME + "2---->" + CLASS_METHOD, ex);
                                                }

                                            }
                                        }

                                    }
                                    catch (System.Exception ex)
                                    {
                                        m_objLogFile.Error(CLASS_NAME + "3->" + CLASS_METHOD, ex);
                                    }
                                }

                                // Attachments go straight into the layout folder. Sorting them
                                // into extension folders is left to
                                // saveJournalAttachmentToDestFolder.
                                saveJournalAttachmentToDestFolder(f_objJournalItem, destCatdirCath);
                                DeleteEmptyFolders(destCatdirCath);
                            }
                        }
                        else
                        {
                            // Reached when destinationPath is empty or the entry is the root
                            // folder. The by-extension step then saves nothing for this item.
                            return;
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Any exception in this method is logged, and the rest of this journal item is
                // skipped.
                m_objLogFile.Error(CLASS_NAME + " ->" + CLASS_METHOD, ex);
            }
        }
    }
    #endregion
}
