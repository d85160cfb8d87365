/*
 * Exports a mail's attachments to disk and turns mails into PDF or EML files, as one part of the
 * WriterManager partial class. saveMailAttachmentToDestinationFolder takes each attachment in turn
 * and passes it through the demo, disk-full and extension checks. In type mode it builds a
 * per-extension folder, and optionally a per-mail folder beneath it, then picks a name from the
 * naming convention and shortens over-long paths through ExportFileNameRenamed. Plain attachments
 * are written by FileNameRenamedWithCounter, and embedded mails go through a temporary EML into a
 * MSG file. removeAttachment may then delete the file by size, and the shared counters ExpItmCnt,
 * ExportAttachCnt, ExportCnt, FailCnt and ExportCntforCatagories are raised and pushed to the
 * batch manager. checkForDriveFull gates each write and sets MessageClass.isDiskFull, which ends
 * later attachment loops, while ConvertOstToPDF and ConvertOstToEml handle whole mails on their
 * own.
 */
using System;
using System.IO;    
using System.Runtime.InteropServices;
using TORTEZA.SysMessagingItems;
using TORTEZA.MessagingHelper;
using TORTEZA.Writer;
using System.Windows.Forms;
using BrireNor.Classes;
using log4net;


namespace BrireNor.Model
{
    public partial class WriterManager
    {
        #region saveMailAttachmentToDestinationFolder
        /// <summary>
        /// s1 is the base folder used to build names outside type mode, and in type mode
        /// (MessageClass.ISCatagorieWFldr) files go under destinationPath\EXT, with an optional
        /// per-mail subfolder. The loop ends early on the demo limit, on a full disk or on a
        /// refused drive prompt, and a return ends the whole method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void saveMailAttachmentToDestinationFolder(Mail f_objMail, string s1)
        {
            // Invoke runs each sync method on the form's UI thread and waits for it to finish, so
            // the naming settings read below match the combo boxes before the first attachment is
            // named.
            m_objMainForm.Invoke(new Action(SyncAttachNamingFromCombo1));
            m_objMainForm.Invoke(new Action(SyncFolderNamingFromCombo1));
            string f_Folder_Path = f_objMail.m_strFolderPath.Trim('\\');

            // attachPath begins as s1 and is rebuilt from destinationPath for every attachment in
            // type mode, so a folder chosen for one attachment never carries over to the next.
            string attachPath = s1;
            int AttachmentCount = 0;
            string extension = null;
            int Failcouter = 0;
            if (f_objMail.Attachments != null)
                AttachmentCount = f_objMail.Attachments.Count;
            foreach (Attachment varAttachment in f_objMail.Attachments)
            {
                // UserInput.Democount is global, so it counts attachments across calls and mails.
                // It is raised before the test, so counts 1 to 10 pass and the eleventh attachment
                // ends the loop. Attachments that the extension filter skips later still use up a
                // count.
                if (m_objBatchOSTManager.m_IsDemoVersion && (UserInput.ISMSG || UserInput.ISOLK))
                {
                    UserInput.Democount++;
                    if (UserInput.Democount > 10)
                    {
                        break;
                    }
                }

                // isDiskFull is set when the user cancels the drive prompt in checkForDriveFull,
                // so testing it on each pass stops the remaining attachments of this mail as well.
                if (MessageClass.isDiskFull)
                {
                    break;
                }
                // The second demo limit compares against ExpItmCnt, the number of items exported
                // so far. For example, with m_DemoVersion at 25, the loop stops once 25 items have
                // been exported.
                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    if (m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                    {                            
                        break;
                    }
                }
                if (varAttachment != null)
                {
                    // When MessageClass.FileType is set, an attachment that CheckExcludeAttchment
                    // rejects is skipped by continue, which also skips the DoEvents and count
                    // updates at the bottom of the loop.
                    if (MessageClass.FileType)
                    {
                        bool isExcludeAttchment = CheckExcludeAttchment(varAttachment);
                        if (isExcludeAttchment)
                        {
                            continue;
                        }
                    }

                    if (MessageClass.ISCatagorieWFldr)
                    {
                        attachPath = destinationPath;
                        attachPath = attachPath.TrimEnd('\\');
                        if (varAttachment.Extension != "" && varAttachment.Extension != null)
                        {

                            // Substring(1) drops the first character, the dot, and ToUpper names
                            // the folder. For example ".pdf" becomes "PDF", giving
                            // destinationPath\PDF.
                            extension = varAttachment.Extension.Substring(1);
                            extension = extension.ToUpper();
                            string catalogPath = attachPath + "\\" + extension;
                            if (Directory.Exists(catalogPath) == false)
                            {
                                if (Directory.Exists(extension) == false)
                                {
                                    Directory.CreateDirectory(attachPath + "\\" + extension);
                                    // A newly made type folder starts its folder and file counters
                                    // at zero.
                                    UserInput.folderCounter = 0;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories = 0;

                                }
                            }
                            else
                            {
                                // For a type folder that already exists, folderCounter takes the
                                // number of subfolders in it, so a PDF folder holding 3 subfolders
                                // sets it to 3.
                                DirectoryInfo directory = new DirectoryInfo(catalogPath);
                                DirectoryInfo[] dir = directory.GetDirectories("*.*");
                                int cnt = directory.GetDirectories().Length;
                                UserInput.folderCounter = cnt;
                            }
                            attachPath = catalogPath;
                        }
                        else
                        {
                            // Attachments whose extension is empty or null all share this one
                            // fixed folder.
                            extension = "No Extention Attachments";
                            string catalogPath = attachPath + "\\" + extension;
                            if (Directory.Exists(catalogPath) == false)
                            {
                                if (Directory.Exists(extension) == false)
                                {
                                    UserInput.folderCounter = 0;
                                    Directory.CreateDirectory(attachPath + "\\" + extension);

                                }

                            }
                            else
                            {
                                DirectoryInfo directory = new DirectoryInfo(catalogPath);
                                DirectoryInfo[] dir = directory.GetDirectories("*.*");
                                int cnt = directory.GetDirectories().Length;
                                UserInput.folderCounter = cnt;
                            }

                            attachPath = catalogPath;

                        }
                        // With chbNamingConFolr, each mail gets a subfolder named by
                        // FolderNamingConvStr and cleaned of invalid characters, placed under the
                        // type folder.
                        if (MessageClass.chbNamingConFolr)
                        {
                            string FolderName = NamingConventionForMail(MessageClass.FolderNamingConvStr, f_objMail);

                            FolderName = RemoveInvalidCharsFromFileName(FolderName);

                            attachPath = attachPath + "\\" + FolderName.Trim();
                            if (MessageClass.chbNamingConFolr)
                            {

                                try
                                {
                                    // This return leaves the whole method, not just this
                                    // attachment, so no later attachment of the mail is handled.
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }

                                    string strFolderName = "";
                                    strFolderName = attachPath;
                                    int delfilecount = 0;
                                    // This code runs only in type mode, so a folder that is
                                    // missing is created once and the loop ends. A folder that
                                    // already exists is reused: its top-level file count is loaded
                                    // and the loop ends after one pass.
                                    while (true)
                                    {
                                        if (Directory.Exists(attachPath) == false)
                                        {
                                            Directory.CreateDirectory(attachPath);
                                            if (MessageClass.ISCatagorieWFldr)
                                                ExportCntforCatagories = 0;
                                            break;
                                        }

                                        else
                                        {
                                            try
                                            {
                                                delfilecount = delfilecount + 1;
                                                attachPath = strFolderName;

                                                if (!MessageClass.ISCatagorieWFldr)
                                                {
                                                    attachPath = attachPath + "(" + (delfilecount).ToString() + ")";
                                                }
                                                else
                                                {
                                                    // Counting the files already present lets
                                                    // ExportCntforCatagories carry on from there. A
                                                    // folder holding 4 files starts at 4, and each
                                                    // export below adds 1.
                                                    ExportCntforCatagories = Directory.GetFiles(attachPath, "*", SearchOption.TopDirectoryOnly).Length;

                                                    break;

                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // An exception here is logged and the loop ends,
                                                // reusing the existing folder.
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

                        }
                        else
                        {
                            // Without per-mail folders, the file count is taken from the type
                            // folder itself.
                            ExportCntforCatagories = Directory.GetFiles(attachPath, "*", SearchOption.TopDirectoryOnly).Length;


                        }

                    }

                    // An attachment with no file name writes nothing, but it still reaches the
                    // DoEvents and count updates at the end of the loop.
                    if (!string.IsNullOrEmpty(varAttachment.FileName))
                    {
                        // A plain attachment's bytes are written straight to disk, while an
                        // embedded item is converted to a MSG file in the else branch.
                        if (!varAttachment.IsEmbeded)
                        {
                            string filePath = null;
                            string fileName = "";
                            byte[] filedata;
                            // "OriginalFileName" keeps the cleaned attachment name. Any other
                            // convention builds a name from the mail through
                            // NamingConventionForMail.
                            if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                            {
                                string OriginalFileName = RemoveInvalidCharsFromFileName(varAttachment.FileName);
                                // The path is first built on s1 so that ExportFileNameRenamed can
                                // measure its length. In type mode that check still runs and may
                                // create the CDTPL folder and report the long path, but its result
                                // is replaced by the attachPath form.
                                filePath = s1 + "\\" + (OriginalFileName);
                                filePath = ExportFileNameRenamed(filePath, OriginalFileName, destinationPath);
                                if (MessageClass.ISCatagorieWFldr)
                                {

                                    filePath = attachPath + "\\" + OriginalFileName;

                                }

                            }
                            else
                            {
                                fileName = NamingConventionForMail(MessageClass.AttachmentNamingConvStr, f_objMail);

                                fileName = RemoveInvalidCharsFromFileName(fileName);
                                string originalFileName = RemoveInvalidCharsFromFileName(varAttachment.FileName);

                                // Assume no characters are removed, the convention name is
                                // "Report" and the attachment is "a.pdf". Other conventions give
                                // s1\Report_a.pdf, while "SourceFileName" gives s1\Report. In both
                                // cases fileName is "Report_a.pdf", and that is the name used for
                                // long paths and in type mode.
                                if (MessageClass.AttachmentNamingConvStr != "SourceFileName")
                                {
                                    filePath = s1 + "\\" + fileName + "_" + originalFileName;
                                    fileName = fileName + "_" + originalFileName;
                                }
                                else
                                {

                                    filePath = s1 + "\\" + fileName;
                                    fileName = fileName + "_" + originalFileName;

                                }

                                filePath = ExportFileNameRenamed(filePath, fileName, destinationPath);

                                if (MessageClass.ISCatagorieWFldr)
                                {

                                    filePath = attachPath + "\\" + fileName;


                                }

                            }
                            // AsArray supplies the attachment bytes. Null data ends the whole
                            // method through return, so this attachment and the rest are neither
                            // counted nor reported.
                            filedata = varAttachment.AsArray;
                            if (filedata == null)
                            {
                                m_objLogFile.Error("Data is null");
                                return;
                            }
                            bool boolCheckDrive = false;
                            try
                            {

                                // checkForDriveFull returns false only when the user cancels the
                                // prompt, and break then ends the attachment loop.
                                boolCheckDrive = checkForDriveFull();

                                if (boolCheckDrive == false)
                                {
                                    break;
                                }

                                // The returned path is where the bytes actually landed, which may
                                // carry a "(n)" suffix, and removeAttachment needs that path to
                                // find the file.
                                filePath = FileNameRenamedWithCounter(filePath, filedata);


                                bool b = false;
                                // When ExtractAttachmentUpTo is set, a file deleted by the size
                                // rule counts as neither exported nor failed.
                                if (MessageClass.ExtractAttachmentUpTo)
                                {
                                    b = removeAttachment(filePath);
                                }
                                if (!b)
                                {
                                    // ExpItmCnt is also the figure checked against the demo limit
                                    // and sent to updateMailCount at the end of each pass.
                                    ExpItmCnt++;
                                    ExportAttachCnt++;
                                    ExportCnt++;
                                    if (MessageClass.ISCatagorieWFldr)
                                        ExportCntforCatagories++;
                                }
                            }
                            catch (Exception ex)
                            {
                                // FailCnt is the shared failure total that is pushed through
                                // updateDuplicateCount, and Failcouter counts failures for this
                                // call only. The exception message travels in SavedFilePath.
                                FailCnt++;
                                Failcouter++;
                                ItemInfo info = new ItemInfo();
                                info.FolderPath = f_objMail.FolderPath;
                                info.Subject = f_objMail.Subject;
                                info.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(info);
                                info = null;
                            }
                        }
                        else
                        {
                            // The embedded item is written as a temporary EML in
                            // MessageClass.TempPath and then converted to a MSG file at filePath.
                            // The finally block removes the temporary EML.
                            string strSavedEmlAttachPath = "";
                            Mail msg = null;
                            MailManipulator mailManipulator = null;
                            MailBee.Outlook.MsgConvert objMsx = null;
                            string filePath = "";
                            string fileName = "";
                            string strFileNameMD5 = "";

                            try
                            {
                                MailBee.Outlook.MsgConvert.LicenseKey = "<MAILBEE_LICENSE_KEY>";
                                if (MessageClass.AttachmentNamingConvStr.Equals("OriginalFileName"))
                                {
                                    

                                     string OriginalFileName = RemoveInvalidCharsFromFileName(varAttachment.FileName);
                                    // Here the extension is appended to the cleaned name, unlike
                                    // with plain attachments. This name is used when the path is
                                    // too long and in type mode.
                                    strFileNameMD5 = OriginalFileName + varAttachment.Extension;
                                    filePath = s1 + "\\" + strFileNameMD5;
                                    filePath = ExportFileNameRenamed(filePath, strFileNameMD5, destinationPath);
                                    if (MessageClass.ISCatagorieWFldr)
                                    {

                                        // In type mode the name is the cleaned name with the
                                        // appended extension as well.
                                        filePath = attachPath + "\\" + strFileNameMD5;

                                    }

                                }
                                else
                                {
                                    fileName = NamingConventionForMail(MessageClass.AttachmentNamingConvStr, f_objMail);

                                    fileName = RemoveInvalidCharsFromFileName(fileName);

                                    string originalFileName = RemoveInvalidCharsFromFileName(varAttachment.FileName);

                                    // Here too the convention name is prefixed outside the
                                    // long-path case. ExportFileNameRenamed receives only
                                    // strFileNameMD5, without the prefix, so a file redirected to
                                    // CDTPL loses the prefix.
                                    strFileNameMD5 = originalFileName + varAttachment.Extension;
                                    filePath = s1 + "\\" + fileName + "_" + strFileNameMD5;
                                    filePath = ExportFileNameRenamed(filePath, strFileNameMD5, destinationPath);

                                    if (MessageClass.ISCatagorieWFldr)
                                    {

                                        filePath = attachPath + "\\" + fileName + "_" + strFileNameMD5;


                                    }

                                }                            

                                // EmbeddedMessage is typed as object, so its kind is told apart by
                                // comparing the lowercased full type name. A null value makes
                                // GetType throw, and the outer catch then counts the attachment as
                                // failed.
                                object mItem = varAttachment.EmbeddedMessage;

                                // Only mail and appointment items are handled. Any other embedded
                                // type falls through with nothing written and nothing counted as
                                // either exported or failed.
                                if (mItem.GetType().ToString().ToLower() == "torteza.sysmessagingitems.mail")
                                {
                                    objMsx = new MailBee.Outlook.MsgConvert();
                                    msg = (Mail)mItem;
                                    mailManipulator = new MailManipulator();
                                    // The temporary EML is named after msg.MD5, and it is the same
                                    // path that the finally block deletes.
                                    strSavedEmlAttachPath = Path.Combine(MessageClass.TempPath, msg.MD5 + (".eml"));
                                    msg.m_strEMLFilePath = strSavedEmlAttachPath;


                                    // When the conversion returns false, nothing is written and
                                    // the attachment is counted as neither exported nor failed.
                                    bool result = mailManipulator.convertEmailItemToEml(ref msg, msg.m_strEMLFilePath, MessageClass.TempPath);
                                    if (result)
                                    {
                                        bool boolCheckDrive = false;
                                        boolCheckDrive = checkForDriveFull();
                                        if (!boolCheckDrive)
                                        {
                                            break;
                                        }
                                        try
                                        {
                                            // filecounter is a field shared across calls and reset
                                            // to 0 once a free name is found. Each suffix builds
                                            // on the name tried last, so if a.msg and a(1).msg
                                            // both exist, the next tries are a(1).msg and then
                                            // a(1)(2).msg.
                                            string strDfilePath = Path.GetDirectoryName(filePath);
                                            while (true)
                                            {
                                                if (File.Exists(filePath))
                                                {
                                                    filecounter++;
                                                    string fileExtension = Path.GetExtension(filePath);
                                                    string fileName1 = Path.GetFileNameWithoutExtension(filePath);
                                                    filePath = filePath.Substring(0, filePath.LastIndexOf("\\"));

                                                    filePath = strDfilePath + "\\" + fileName1 + "(" + filecounter.ToString() + ")" + fileExtension;
                                                }
                                                else
                                                {
                                                    filecounter = 0;
                                                    break;
                                                }
                                            }
                                            try
                                            {
                                                // A conversion failure goes to the Fail report
                                                // through the outer catch, and is not counted.
                                                objMsx.EmlToMsg(msg.m_strEMLFilePath, filePath);
                                            }
                                            catch (Exception)
                                            {
                                                throw;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // The error is logged here and thrown again, so the
                                            // outer catch also adds it to the failure counts and
                                            // the report.
                                            m_objLogFile.Error(CLASS_NAME + "saveMail->Big EmbededAtachment found=>", ex);
                                            throw;
                                        }
                                        
                                        
                                        bool b = false;
                                        if (MessageClass.ExtractAttachmentUpTo)
                                        {
                                            b = removeAttachment(filePath);
                                        }
                                        if (!b)
                                        {
                                            ExpItmCnt++;
                                            ExportAttachCnt++;
                                            ExportCnt++;
                                            if (MessageClass.ISCatagorieWFldr)
                                                ExportCntforCatagories++;
                                        }
                                    }
                                }
                                else if (mItem.GetType().ToString().ToLower() == "torteza.sysmessagingitems.appointmentitem")
                                {
                                    // Embedded appointments are not converted. Each one is counted
                                    // and reported as failed with a fixed message.
                                    FailCnt++;
                                    Failcouter++;
                                    ItemInfo info = new ItemInfo();
                                    info.FolderPath = f_objMail.FolderPath;
                                    info.Subject = f_objMail.Subject;
                                    info.SavedFilePath = "Not Support to Inline Attachment of Type torteza.sysmessagingitems.appointmentitem";
                                    AttachmentExportFailuer(info);
                                    info = null;
                                }

                            }
                            catch (Exception ex)
                            {
                                FailCnt++;
                                Failcouter++;
                                ItemInfo info = new ItemInfo();
                                info.FolderPath = f_objMail.FolderPath;
                                info.Subject = f_objMail.Subject;
                                info.SavedFilePath = ex.Message;
                                AttachmentExportFailuer(info);
                                info = null;
                            }

                            finally
                            {
                                // The finally block also runs when the drive check's break leaves
                                // the loop, so the temporary EML is deleted on success, on failure
                                // and on cancel alike.
                                if (!string.IsNullOrEmpty(strSavedEmlAttachPath) && File.Exists(strSavedEmlAttachPath))
                                {
                                    File.Delete(strSavedEmlAttachPath);
                                }
                                    
                                    if (mailManipulator != null)
                                        mailManipulator = null;
                                    if (objMsx != null)
                                        objMsx = null;
                                    if (msg != null)
                                    {
                                        msg = null;
                                    }
                                


                            }



                        }
                    }
                }

                // DoEvents lets the UI handle its pending messages between attachments, so the
                // counts sent below can be shown while the loop runs.
                System.Windows.Forms.Application.DoEvents();

                m_objBatchOSTManager.updateMailCount(ExpItmCnt, m_MailBoxName);
                System.Windows.Forms.Application.DoEvents();
                // FailCnt, which includes write failures and unsupported embedded items, is what
                // updateDuplicateCount receives.
                m_objBatchOSTManager.updateDuplicateCount(FailCnt, m_MailBoxName);
            }
        }
        #endregion
        #region FileNameRenamedWithCounter
        /// <summary>
        /// Writes the data to the first free name among "name.ext", "name(1).ext", "name(2).ext"
        /// and so on, and returns the path used. An I/O error is logged and thrown on, so the
        /// caller counts the attachment as failed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string FileNameRenamedWithCounter(string attachPath, byte[] f_Data)
        {
            string CLASS_NAME = "WriterManager";
            string METHOD_NAME = "FileNameRenamedWithCounter";
            int i = 0;
            string strOriginalAttachPath = attachPath;

            try
            {



                // Suffixes are always built from the original path, so they never stack. If a.pdf
                // and a(1).pdf exist, i becomes 1 and then 2, and the data goes to a(2).pdf.
                while (true)
                {
                    // The existence test comes before the write, so an existing file is never
                    // overwritten by this loop.
                    if (!File.Exists(attachPath)) // File doesn't exist
                    {

                        File.WriteAllBytes(attachPath, f_Data);
                        break;
                    }
                    i++;
                    string directory = Path.GetDirectoryName(strOriginalAttachPath);
                    string filename = Path.GetFileNameWithoutExtension(strOriginalAttachPath);
                    string extension = Path.GetExtension(strOriginalAttachPath);
                    attachPath = directory + "\\" + filename + "(" + i.ToString() + ")" + extension;

                }

            }

            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME, ex);
                throw;
            }


            return attachPath;
        }

        /// <summary>
        /// Returns true when the destination drive has more than 271360 bytes free, or when its
        /// drive can't be told. Otherwise it prompts again and again until space is freed (Yes)
        /// or the user cancels (No). A cancel sets the global disk-full flag.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool checkForDriveFull()
        {
            bool FileSaveCont = false;
            try
            {
                // The first three characters are taken as the drive root, for example "D:\". A UNC
                // or relative destination does not fit this and ends in the catch, which lets the
                // save go on.
                string Drivenam = destinationPath.Substring(0, 3);

                // DriveInfo reads the free space for the drive root taken from destinationPath.
                DriveInfo dInfo = new DriveInfo(Drivenam);


                if(dInfo.TotalFreeSpace <= 271360)
                {
                    DialogResult result1 = SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppName, " Please free up drive space and click YES to continue or NO to cancel process.", SysFramework.Tools.Choice.YesNo, SysFramework.Tools.IconType.Warning);

                    if ((result1 == DialogResult.No))
                    {
                        MessageClass.isDiskFull = true;
                        return FileSaveCont;
                    }
                    else
                    {
                        // Answering Yes calls the check again, so the prompt repeats until space
                        // is over the limit or the user picks No, and each repeat nests one more
                        // call.
                        FileSaveCont = checkForDriveFull();
                    }
                }
                else
                {
                    FileSaveCont = true;
                }


            }
            catch (Exception ex)
            {
                // Any failure to read the drive counts as enough space, and the caller goes on
                // writing.
                FileSaveCont = true;
            }
            return FileSaveCont;
        }

        #endregion

        #region ExportFileNameRenamed
        /// <summary>
        /// When the attachment file path is longer than 258 characters, the file is
        /// redirected into a CDTPL folder under the destination, and file names longer
        /// than 160 characters are cut to 150 characters plus the extension.
        /// </summary>
        /// <param name="AttachPath"></param>
        /// <param name="fileName"></param>
        /// <param name="p_strDestPstPath"></param>
        /// <returns>Newly generated AttachPath according to path length</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ExportFileNameRenamed(string AttachPath, string fileName, string p_strDestPstPath)
        {

            // The length is measured on the full path, folder and name together.
            int totalLen = AttachPath.Length;
            string strOldAttachPath = AttachPath;

            // For example, a 300-character path becomes p_strDestPstPath\CDTPL\fileName. fileName
            // is passed separately so that it can be cut down without the folder part.
            if (totalLen > 258)
            {
                AttachPath = p_strDestPstPath + "\\CDTPL";
                // CreateDirectory does nothing when CDTPL already exists, so many long-path files
                // share one folder.
                Directory.CreateDirectory(AttachPath);
                if (!string.IsNullOrEmpty(fileName))
                {
                    // A name of 170 characters is cut to its first 150 plus the extension taken
                    // from the old path. A name of 160 characters or fewer is kept whole.
                    if (fileName.Length > 160)
                    {
                        string filenameextension = Path.GetExtension(strOldAttachPath);
                        string newFilename = fileName.Substring(0, 150);
                        fileName = newFilename + filenameextension;

                    }
                }
                AttachPath = AttachPath + "\\" + fileName;

                // The batch manager gets both the old and the new path for each redirected file.
                m_objBatchOSTManager.LongFilePathFound(strOldAttachPath, AttachPath);

            }

            return AttachPath;
        }

        #endregion
        #region removeAttachment
        /// <summary>
        /// This function return true is attachment removed based on selection from ui
        /// </summary>
        /// <param name="attachPath">attachment path of current attachment</param>
        /// <returns>true if removed successfully</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool removeAttachment(string attachPath)
        {
            bool removedtons = false;
            try
            {
                // A missing file leaves the result false, so the caller counts the attachment as
                // exported.
                if (File.Exists(attachPath))
                {
                    FileInfo fileinfo = new FileInfo(attachPath);

                    long length = fileinfo.Length;


                    // With ISUpto set, files larger than AttachmentSizeInMb are deleted, and
                    // otherwise files smaller than it are deleted. A file of exactly that length
                    // is kept in both modes. The byte length is compared as is, with no unit
                    // conversion here.
                    if (UserInput.ISUpto == true)
                    {
                        if (length > MessageClass.AttachmentSizeInMb)
                        {
                            File.Delete(attachPath);
                            removedtons = true;
                        }
                    }
                    else
                    {
                        if (length < MessageClass.AttachmentSizeInMb)
                        {
                            File.Delete(attachPath);
                            removedtons = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
            // Any exception inside is swallowed and false is returned, so the file is then counted
            // as exported.
            return removedtons;
        }
        #endregion
        #region CheckExcludeAttchment
        /// <summary>
        /// This Method filter the attachment only by the extension selected by user.
        /// </summary>
        /// <param name="varAttachment">attachment to check</param>
        /// <returns>filter the attachment as per extension from the UI if found in exclude list then returns </returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool CheckExcludeAttchment(Attachment varAttachment)
        {
            bool result = false;
            // In exclude mode, listed extensions are rejected, and in include mode, unlisted ones
            // are. Both flags can be on at once, and either one can set the result to true. An
            // empty list or an empty extension never rejects anything.
            if (MessageClass.exclude == true)
            {
                if (!string.IsNullOrEmpty(varAttachment.Extension))
                {

                    // The dot becomes a space and Trim removes it, so ".PDF" becomes "PDF", which
                    // is then compared in lower case.
                    string ext = varAttachment.Extension.Replace('.', ' ').Trim();
                    // The list is matched by whole entries, so "doc" does not match a list holding
                    // "docx"; spaces and dots in the list are ignored.
                    if (!string.IsNullOrEmpty(MessageClass.filesExtensionString) && ("," + MessageClass.filesExtensionString.ToLower().Replace(" ", "").Replace(".", "") + ",").Contains("," + ext.ToLower() + ","))
                    {
                        result = true;
                    }

                }
            }
            if (MessageClass.include == true)
            {
                if (!string.IsNullOrEmpty(varAttachment.Extension))
                {

                    string ext = varAttachment.Extension.Replace('.', ' ').Trim();
                    // For example, the list "PDF, .docx" becomes ",pdf,docx,". A ".pdf" attachment
                    // passes, while ".zip" is not found and is rejected in include mode.
                    if (!string.IsNullOrEmpty(MessageClass.filesExtensionString) && !("," + MessageClass.filesExtensionString.ToLower().Replace(" ", "").Replace(".", "") + ",").Contains("," + ext.ToLower() + ","))
                    {
                        result = true;
                    }

                }
            }
            return result;
        }
        #endregion
        #region removeTopOfFolder
        /// <summary>
        /// this method remove personal folder from respective attachpath 
        /// </summary>
        /// <param name="objFolder">folder object from which attachment exports, with folderpath in this object</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void removeTopOfFolder(ref Folder objFolder)
        {
            // Each branch removes everything up to and including the first root marker from
            // m_folderPath, for example "\Top of Personal Folders\Inbox" becomes "\Inbox". Any
            // exception is swallowed, and the path is left as it stood at that point.
            try
            {                                                                       
                // The mailbox type is decided by Contains on the lowercased name, so ".pst"
                // anywhere in the name selects the PST markers.
                if (m_MailBoxName.ToLower().Contains(".pst"))
                {
                    string strTopFoldersFinder = "Top of Personal Folders";
                    string strTopOfDataFileFinder = "Top of Outlook data file";

                    if (objFolder.m_folderPath.Contains(strTopFoldersFinder))
                    {
                        int iTopFolderLength = strTopFoldersFinder.Length;
                        int strTopFoldersFinderIndex = objFolder.m_folderPath.IndexOf(strTopFoldersFinder) + iTopFolderLength;
                        objFolder.m_folderPath = objFolder.m_folderPath.Substring(strTopFoldersFinderIndex);
                        if (objFolder.m_folderPath.Equals(@"\"))
                            return;
                    }
                    else if (objFolder.m_folderPath.Contains(strTopOfDataFileFinder))
                    {

                        int strTopOutlookDataFilesFinder = strTopOfDataFileFinder.Length;
                        int strTopOfDataFileFinderIndex = objFolder.m_folderPath.IndexOf(strTopOfDataFileFinder) + strTopOutlookDataFilesFinder;
                        objFolder.m_folderPath = objFolder.m_folderPath.Substring(strTopOfDataFileFinderIndex);
                        if (objFolder.m_folderPath.Equals(@"\"))
                            return;
                    }

                }
                // For OST mailboxes only the IPMRoot marker is removed, for example
                // "\IPMRoot\Inbox" becomes "\Inbox".
                if (m_MailBoxName.ToLower().Contains(".ost"))
                {
                    string strIPMRoot = "IPMRoot";
                    if (objFolder.m_folderPath.Contains(strIPMRoot))
                    {
                        int iCount = strIPMRoot.Length;
                        int strIPMRootIndex = objFolder.m_folderPath.IndexOf(strIPMRoot) + iCount;
                        objFolder.m_folderPath = objFolder.m_folderPath.Substring(strIPMRootIndex);
                        if (objFolder.m_folderPath.Equals(@"\"))
                            return;
                    }
                }

                // A .bak mailbox tries all three markers in turn and strips only the first one
                // that is found.
                if (m_MailBoxName.ToLower().Contains(".bak"))
                {
                    string strTopFoldersFinder = "Top of Personal Folders";
                    string strTopOfDataFileFinder = "Top of Outlook data file";
                    string strIPMRoot = "IPMRoot";
                    if (objFolder.m_folderPath.Contains(strTopFoldersFinder))
                    {
                        int iTopFolderLength = strTopFoldersFinder.Length;
                        int strTopFoldersFinderIndex = objFolder.m_folderPath.IndexOf(strTopFoldersFinder) + iTopFolderLength;
                        objFolder.m_folderPath = objFolder.m_folderPath.Substring(strTopFoldersFinderIndex);
                        if (objFolder.m_folderPath.Equals(@"\"))
                            return;
                    }
                    else if (objFolder.m_folderPath.Contains(strTopOfDataFileFinder))
                    {

                        int strTopOutlookDataFilesFinder = strTopOfDataFileFinder.Length;
                        int strTopOfDataFileFinderIndex = objFolder.m_folderPath.IndexOf(strTopOfDataFileFinder) + strTopOutlookDataFilesFinder;
                        objFolder.m_folderPath = objFolder.m_folderPath.Substring(strTopOfDataFileFinderIndex);
                        if (objFolder.m_folderPath.Equals(@"\"))
                            return;
                    }
                    else if (objFolder.m_folderPath.Contains(strIPMRoot))
                    {
                        if (objFolder.m_folderPath.Contains(strIPMRoot))
                        {
                            int iCount = strIPMRoot.Length;
                            int strIPMRootIndex = objFolder.m_folderPath.IndexOf(strIPMRoot) + iCount;
                            objFolder.m_folderPath = objFolder.m_folderPath.Substring(strIPMRootIndex);
                            if (objFolder.m_folderPath.Equals(@"\"))
                                return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        #region ConvertOstToPDF
        /// <summary>
        /// Builds a PDF create request for one mail and hands it to m_IWriterObj. Every exception
        /// is logged and the mail is skipped.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ConvertOstToPDF(object p_MailFound)
        {
            string CLASS_METHOD = "ConvertOstToPDF";
            try
            {
                
                string targetLocation = null;
                string finalFileName = null;
                string fileNameToUse = null;
                string metaNamingStr = null;
 

                Mail msgItem = (Mail)p_MailFound;
                string tempFile = msgItem.m_strEMLFilePath;
                m_TempFolderPath = msgItem.m_strFolderPath;
                Folder objFolder = null;
                int counter = 1;
                // m_FinalFolderPath remembers the folder of the previous mail, and the shared
                // Count goes back to 1 whenever the mail's folder changes.
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    Count = 1;
                    m_FinalFolderPath = m_TempFolderPath;

                }
                SelectNamingConvention(msgItem, "Mail");
                fileNameToUse = RemoveInvalidCharsFromFileName(m_NamingConv);

                targetLocation = msgItem.FolderPath;
                targetLocation = targetLocation.TrimStart(new char[] { '\\' });
                // For FolderPath "\Box\Inbox" and mailbox name "Box", trimming gives "Box\Inbox",
                // and cutting 3 characters gives "\Inbox", which is then appended to
                // m_strFinalPath. A folder path shorter than the name makes Substring throw, and
                // the mail is then skipped through the catch.
                int substring = m_MailBoxName.Length;                
                targetLocation = targetLocation.Substring(substring);
                targetLocation = m_strFinalPath + targetLocation;
                m_iMailCount++;

                // The folder is looked up by its folder ID. When the ID is missing, objFolder
                // stays null and is still passed to AddItem.
                string strMailId = msgItem.m_objMailID.m_objFolderID.m_strFolderID;
                if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(strMailId))
                {
                    objFolder = m_objBatchOSTManager.m_FolderInfo[strMailId];
                }

                TORTEZA.Writer.CreateParams objCreateParam = new TORTEZA.Writer.CreateParams();

                finalFileName = targetLocation + fileNameToUse + ".pdf";
                // The "(n)" suffix goes up until a name is free: "a(1).pdf", then "a(2).pdf".
                while (File.Exists(finalFileName))
                {
                    finalFileName = targetLocation + fileNameToUse + "(" + counter.ToString()+")" + ".pdf";
                    counter++;
                    m_iCount++;

                }

                // The name is taken again from the final path, so it keeps any "(n)" suffix, for
                // example "a(1)".
                fileNameToUse = Path.GetFileNameWithoutExtension(finalFileName);
                // With convention index 7, CheckIfFilePathIsLong decides the name instead, and its
                // return value replaces the suffixed name.
                if (m_ConventionIndex == 7)
                {
                    metaNamingStr = CheckIfFilePathIsLong(targetLocation, m_FinalPath, fileNameToUse);
                    fileNameToUse = metaNamingStr;
                }

                objCreateParam.DestinationFileNameWithoutExtension = fileNameToUse;
                objCreateParam.DestinationFolderPath = targetLocation;
                objCreateParam.objGenericMsgItem = msgItem;
                objCreateParam.ShortFolderPath = m_FinalPath;

                string eMailPath = msgItem.m_strEMLFilePath;
                eMailPath = Path.GetDirectoryName(eMailPath);


                /*PDF SETTINGS*/
                PDFSettings objsettings = new PDFSettings();
                // Every PDF gets the same fixed page setup: margins of 2.0, A4 paper, landscape,
                // and the MIME view on.
                objsettings.Top_Margin = "2.0";
                objsettings.Left_Margin = "2.0";
                objsettings.Bottom_Margin = "2.0";
                objsettings.Right_Margin = "2.0";
                objsettings.Paper_Size = "A4";
                objsettings.Paper_Orientation = "Landscape";
                objsettings.MIMEView = true;

                objCreateParam.pdfPageDetails = objsettings;

                /*PDF SETTINGS*/

                objCreateParam.TempStorageFolderPath = MessageClass.TempPath;
                // The header fields, images, attachment list and RFC headers are all switched on
                // for the output.
                objCreateParam.ShowSubject = true;
                objCreateParam.ShowCC = true;
                objCreateParam.ShowDate = true;
                objCreateParam.ShowImages = true;
                objCreateParam.ShowReceiver = true;
                objCreateParam.ShowAttachment = true;
                objCreateParam.ShowRfcHeaders = true;

                objCreateParam.HtmlContent = msgItem.Body;
                objCreateParam.DestinationFileNameWithoutExtension = fileNameToUse;
                objCreateParam.DestinationFolderPath = targetLocation;
                objCreateParam.objGenericMsgItem = msgItem;
                objCreateParam.ShortFolderPath = m_FinalPath;
                objCreateParam.ExportMode = Export_Mode.PDF;

                // ProcessTempPath runs on the temporary EML's folder even when there is no writer
                // object.
                if (m_IWriterObj != null)
                {
                    m_IWriterObj.AddItem(objFolder,objCreateParam);
                   
                }
                    ProcessTempPath(eMailPath);
                
            }
            catch (Exception ex)
            {
                // Failures are only logged and not thrown again, so the caller goes on with the
                // next mail.
                m_objLogFile.Error(CLASS_NAME + " ->" + CLASS_METHOD, ex);
            }
        }
        #endregion       

        #region ConvertOstToEml
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ConvertOstToEml(object p_MailFound)
        {
            // Copies a mail's temporary EML file to a unique .EML name in the destination tree and
            // then deletes the temporary file.
            string CLASS_METHOD = "ConvertOstToEml";
            try
            {
                string targetLocation = null;
                string fileNameToUse = null;
                string strExportPath = null;

                #region Variable

                Mail msgItem = (Mail)p_MailFound;
                string tempFile = msgItem.m_strEMLFilePath;
                // Unlike the PDF path, the folder-change check here uses FolderPath, not
                // m_strFolderPath.
                m_TempFolderPath = msgItem.FolderPath;
                int count = 1;
                


                #endregion Variable
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    Count = 1;
                    m_FinalFolderPath = m_TempFolderPath;

                }

                SelectNamingConvention(msgItem, "Mail");
                fileNameToUse = RemoveInvalidCharsFromFileName(m_NamingConv);

                targetLocation = msgItem.FolderPath;
                targetLocation = targetLocation.TrimStart(new char[] { '\\' });
                int substring = m_MailBoxName.Length;               
                targetLocation = targetLocation.Substring(substring);

                targetLocation = m_strFinalPath + targetLocation;
                m_iMailCount++;
                // CheckIfFilePathIsLongEML supplies the name used in the long-path branch, and
                // m_PathChanged chooses the branch.
                string fileName = CheckIfFilePathIsLongEML(targetLocation, m_FinalPath, fileNameToUse);

                #region CheckIfPathLengthLong
                if (!m_PathChanged)
                {
                    try
                    {
                        if (!Directory.Exists(targetLocation))
                            Directory.CreateDirectory(targetLocation);
                    }
                    catch (Exception ex)
                    {
                        // The low 16 bits of an HRESULT hold the Win32 error code, so 0x80070070
                        // becomes 112. Codes 39 and 112 are the Win32 disk-full errors.
                        uint hr = (uint)Marshal.GetHRForException(ex) & 0x0000FFFF;
                        if (hr == 39 || hr == 112)//// 39 0x80070027
                        {
                            DialogResult dlgResult = SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppName, "Drive Full. Please free some space ", SysFramework.Tools.Choice.YesNo, SysFramework.Tools.IconType.Error);
                            if (dlgResult == DialogResult.Yes)
                            {
                                // m_iMailCount is lowered before the retry because the nested call
                                // raises it again. After the nested call returns, this call goes
                                // on with the steps below.
                                m_iMailCount--;
                                ConvertOstToEml(p_MailFound);
                            }
                            else
                            {
                                // Answering No asks the batch manager to stop processing.
                                m_objBatchOSTManager.StopProcess();
                            }
                        }

                    }
                    // Trailing backslashes are trimmed from the folder and trailing spaces from
                    // the name, so "Inbox\" and "Hello " give Inbox\Hello.EML.
                    strExportPath = targetLocation.TrimEnd(new char[] { '\\' }) + "\\" + fileNameToUse.TrimEnd(new char[] { ' ' }) + ".EML";
                    // count starts at 1, so if "a.EML" exists the next name tried is "a(1).EML",
                    // then "a(2).EML".
                    while (File.Exists(strExportPath))
                    {
                        strExportPath = Path.GetDirectoryName(strExportPath) + "\\" + fileNameToUse + "(" + count.ToString() + ")" + ".EML";
                        count++;
                    }

                    // If file does not exist then convert the msgFile to  call eml 
                    if (!File.Exists(msgItem.m_strEMLFilePath))
                    {
                        MailManipulator mailManipulator = new MailManipulator();
                        mailManipulator.convertEmailItemToEml(ref msgItem, tempFile, tempFile);
                    }

                    // GetValidPath decides the final copy target from the folder, the unique path
                    // and m_FinalPath.
                    fileName = GetValidPath(targetLocation, strExportPath, m_FinalPath);
                }
                else
                {                    
                    // In the long-path branch, the same "(n)" search runs on the name returned by
                    // CheckIfFilePathIsLongEML.
                    while (File.Exists(fileName))
                    {
                        fileName = Path.GetDirectoryName(fileName) + "\\" + fileNameToUse + "(" + count.ToString() + ")" + ".EML";
                        count++;
                    }
                    // If file does not exist then convert the msgFile to  call eml 
                    if (!File.Exists(msgItem.m_strEMLFilePath))
                    {
                        MailManipulator mailManipulator = new MailManipulator();
                        mailManipulator.convertEmailItemToEml(ref msgItem, tempFile, tempFile);
                    }
                }
                #endregion CheckIfPathLengthLong
                #region copying to destination
                try
                {
                    // File.Copy without an overwrite flag throws if the target already exists, so
                    // the name search above is what avoids that error. m_emlfileCount counts only
                    // successful copies.
                    File.Copy(tempFile, fileName);
                    m_emlfileCount++;
                }
                catch (Exception ex)
                {
                    uint hr = (uint)Marshal.GetHRForException(ex) & 0x0000FFFF;
                    // The disk-full handling matches the folder-creation case above: Yes retries
                    // the whole mail, and No stops the batch.
                    if (hr == 39 || hr == 112)//// 39 0x80070027
                    {
                        DialogResult dlgResult = SysFramework.Tools.SysUtil.ShowAlert(MessageClass.strAppName, "Drive Full. Please free some space ", SysFramework.Tools.Choice.YesNo, SysFramework.Tools.IconType.Error);
                        if (dlgResult == DialogResult.Yes)
                        {
                            m_iMailCount--;
                            ConvertOstToEml(p_MailFound);
                        }
                        else
                        {
                            m_objBatchOSTManager.StopProcess();
                        }
                    }
                    else
                    {
                        // Any other failure leaves the mail unsaved: it is logged and not counted.
                        m_iMailCount--;
                        m_objLogFile.Error(CLASS_NAME + " ->" + CLASS_METHOD, ex);
                    }
                }
                #endregion copying to destination

                // m_iMailCount was raised at the start and lowered on a failed copy, so the count
                // sent here reflects only mails that were saved or are being retried.
                m_objBatchOSTManager.updateMailsCount(m_iMailCount, m_MailBoxName);
                //Delete the temporary eml file.
                File.Delete(tempFile);
                
                
            }
            catch (Exception ex)
            {
                // An exception from any step, including the final delete of the temporary file, is
                // logged here and not thrown on.
                m_objLogFile.Error(CLASS_NAME + " ->" + CLASS_METHOD, ex);
            }
        }
        #endregion

        #region CheckIfCDTPLRequired
        /// <summary>
        /// <p>this method expect folder path from which we have to export<p>
        /// </summary>
        /// <param name="f_strRootPath"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string CheckIfCDTPLRequired(string f_strRootPath)
        {
            // The root path comes back unchanged, so callers get exactly the value they passed in.
            return f_strRootPath;
        }
        #endregion

        /// <summary>
        /// Returns the number of files in the folder plus one, as text, so a folder holding 3 files
        /// gives "4" and an empty folder gives "1".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetLastCounterFromDestination(string p_FilePath)
        {
            string filenamecounter = null;
            int count = 0;
            try
            {
                // Only files directly in the folder are counted, not subfolders or their contents.
                count = Directory.GetFiles(p_FilePath).Length;
                count++;
            }
            catch(Exception)
            {
                // A missing or unreadable folder makes GetFiles throw, and the exception goes on
                // to the caller unchanged.
                throw;
            }
            return count.ToString();
        }
    }
}
