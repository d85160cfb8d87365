/*
 * Writes one mail's attachments to disk, into a folder layout chosen by static MessageClass and
 * UserInput flags. ConvertOstToPst cleans the mail's folder path and uses it to look up the
 * matching Folder in the batch manager's m_FolderList. It then runs at most one of three layouts
 * (MaintainFolderHierarchy, CreateSingleFolder or ISNoFldrHirarchy), followed by a separately
 * tested ISCatagorieWFldr step. Each layout builds a destination directory from destinationPath
 * and the folder. It can add a per-mail subfolder named by NamingConventionForMail, with a
 * numbered suffix when the name is taken, and then calls saveMailAttachmentToDestinationFolder and
 * DeleteEmptyFolders on that path. In MSG mode the shared File_Information counters and the batch
 * manager's progress are advanced per mail. The Folder's m_folderPath is rewritten in place, and
 * the file at the mail's m_strEMLFilePath is deleted once the try is left.
 */
using System;
using System.IO;
using log4net;

using TORTEZA.SysMessagingItems;
using BrireNor.Classes;
using BrireNor.Model;
using System.Runtime.CompilerServices;

namespace BrireNor.Model
{
    public partial class WriterManager
    {
        #region Methods

        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its callers, so it stays as its
        /// own frame in stack traces.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertOstToPst(object p_MailFound)
        {
            Folder objFolder = null;
            // The cast sits outside the try. An argument that is not a Mail throws
            // InvalidCastException straight to the caller, and neither the catch nor the finally
            // below runs.
            Mail genmail = (Mail)p_MailFound;
            // isoldpath lives for the whole method. A parent path set by a layout branch is
            // therefore still held when the ISCatagorieWFldr step reads it further down.
            string isoldpath = null;
            try
            {
                // Get Folder Details of Current Mail
                string strFolderPath = (genmail.FolderPath).Trim(new char[] { '\\' });
                // Trace: FolderPath "\IPMRoot\Inbox\Sub\" trims to "IPMRoot\Inbox\Sub", and
                // Replace then gives "Inbox\Sub", the string looked up in m_FolderList. Replace
                // drops every "IPMRoot\" in the string, not only a leading one.
                strFolderPath = strFolderPath.Replace("IPMRoot\\", "").Trim();
                // If the key is absent, objFolder stays null and the later objFolder.m_folderPath
                // reads throw; the outer catch logs that.
                if (m_objBatchOSTManager.m_FolderList.ContainsKey(strFolderPath))
                {
                    // Folder is a reference type (objFolder starts as null). The in-place edits of
                    // m_folderPath below therefore change this dictionary entry for every later
                    // mail of the same folder.
                    objFolder = m_objBatchOSTManager.m_FolderList[strFolderPath];
                }

                TORTEZA.Writer.CreateParams objCreateParams = new TORTEZA.Writer.CreateParams();
                objCreateParams.TempStorageFolderPath = Classes.MessageClass.TempPath;            
                objCreateParams.objGenericMsgItem = genmail;

                if (m_objBatchOSTManager.m_IsDemoVersion)
                {
                    // In demo mode, once WriterManager.ExpItmCnt has reached m_DemoVersion the
                    // method returns before writing anything. The finally still deletes the EML
                    // file.
                    if (m_objBatchOSTManager.m_DemoVersion <= WriterManager.ExpItmCnt)
                        return;
                }

                // At most one of the three layouts runs: MaintainFolderHierarchy is tested first,
                // then CreateSingleFolder, then ISNoFldrHirarchy. The ISCatagorieWFldr step after
                // them has its own independent test.
                if (Classes.MessageClass.MaintainFolderHierarchy)
                {
                    // removeTopOfFolder takes objFolder by ref, so every later read in this branch
                    // uses whatever Folder it leaves there.
                    removeTopOfFolder(ref objFolder);
                    // With no destinationPath, or a folder path of just "\", the else at the end
                    // of this branch returns. The mail is not written, no counters change, and the
                    // ISCatagorieWFldr step is skipped too.
                    if (!string.IsNullOrEmpty(destinationPath) && !(objFolder.m_folderPath.Equals(@"\")))
                    {
                        string destinationPath_a = null;
                        string destinationPath_e = null;

                        // The trimmed path is written back to the shared Folder. Trimming it again
                        // for later mails leaves it unchanged.
                        objFolder.m_folderPath = objFolder.m_folderPath.Trim(new char[] { '\\' });

                        if (!(UserInput.ISMSG))
                        {
                            // Non-MSG output keeps the whole folder path. For example,
                            // destinationPath "D:\Out" and folder "Box\Top\Inbox" give
                            // "D:\Out\Box\Top\Inbox".
                            destinationPath_a = this.destinationPath + "\\" + objFolder.m_folderPath;
                        }
                        else
                        {
                            // For MSG output, the first two segments of the folder path are
                            // removed. For example, "A\B\Inbox\Sub" becomes "Inbox\Sub". Replace
                            // removes every occurrence of "A\B", not only the leading one. The
                            // folder object is shared by the folder's mails, so only a path that
                            // still starts with the mailbox name is cut.
                            string[] findpath = objFolder.m_folderPath.Split('\\');

                            // At least two segments are needed, so a one-segment path such as
                            // "Inbox" is kept whole.
                            if (!(findpath.Length < 2) && findpath[0] == objFolder.m_strMailboxName)
                            {
                                destinationPath_e = findpath[0] + "\\" + findpath[1];

                                objFolder.m_folderPath = objFolder.m_folderPath.Replace(destinationPath_e, "");
                                objFolder.m_folderPath = objFolder.m_folderPath.Trim(new char[] { '\\' });
                            }

                            // ISMSG is already true inside this else, so IsAddFile alone decides
                            // here. When it is set, output goes into the parent of destinationPath
                            // instead of into destinationPath.
                            if (UserInput.ISMSG && UserInput.IsAddFile)
                            {
                                // Directory.Delete without the recursive flag only removes an
                                // empty directory. If destinationPath holds anything it throws
                                // IOException, the outer catch logs it, and the mail is not
                                // written.
                                if (Directory.Exists(this.destinationPath)) Directory.Delete(this.destinationPath);
                                // For example, "D:\Out\Job" gives "D:\Out". A folder path that was
                                // cut down to empty writes straight into that parent.
                                isoldpath = Path.GetDirectoryName(this.destinationPath);

                                if (objFolder.m_folderPath != "")
                                    destinationPath_a = isoldpath + "\\" + objFolder.m_folderPath;
                                else
                                    destinationPath_a = isoldpath;
                            }
                            else
                            {
                                // Without IsAddFile the cut path goes under destinationPath
                                // itself, so "Inbox\Sub" becomes "D:\Out\Inbox\Sub".
                                if (objFolder.m_folderPath != "")
                                    destinationPath_a = this.destinationPath + "\\" + objFolder.m_folderPath;
                                else
                                    destinationPath_a = this.destinationPath;
                            }
                        }

                        try
                        {
                            // Invalid characters are stripped before the directory is created, and
                            // the attachment paths below are built from this same cleaned string.
                            destinationPath_a = RemoveInvalidCharsFromFilePath(destinationPath_a);
                            // When the disk-full flag is set, the method stops before creating
                            // anything; the return still runs the finally.
                            if (MessageClass.isDiskFull)
                            {
                                return;
                            }
                            if (!Directory.Exists(destinationPath_a))
                            {
                                Directory.CreateDirectory(destinationPath_a);
                                // folderCounter is reset only when this call creates the folder,
                                // not when the folder already exists.
                                UserInput.folderCounter = 0;
                            }
                            
                            // ReportDestinationPath holds the most recently used folder and is set
                            // whether the folder was new or already there.
                            ReportDestinationPath = destinationPath_a;
                        }
                        catch (Exception ex)
                        {
                            // A failure here is only logged. Processing goes on with
                            // destinationPath_a as it stood, so the save below can still run
                            // against it.
                            m_objLogFile.Error(CLASS_NAME + "1->ConvertOstToPst", ex);
                        }

                        // Only mails with at least one attachment are written. This layout has no
                        // else, so in MSG mode a mail without attachments advances no counters
                        // here, unlike the other layouts.
                        if (((object)genmail != null) && (genmail.Attachments != null) && (genmail.Attachments.Count > 0))
                        {
                            string fileName = null;

                            if (MessageClass.chbNamingConFolr)
                            {
                                // NamingConventionForMail turns FolderNamingConvStr and the mail
                                // into a subfolder name. Invalid file-name characters are stripped
                                // and surrounding spaces trimmed before it is appended.
                                string ConverdedNamingCOnv = NamingConventionForMail(MessageClass.FolderNamingConvStr, genmail);
                                ConverdedNamingCOnv = RemoveInvalidCharsFromFileName(ConverdedNamingCOnv);
                                fileName = destinationPath_a + "\\" + ConverdedNamingCOnv.Trim();
                            }
                            else
                            {
                                // With the naming convention off, attachments go straight into the
                                // destination folder with no per-mail subfolder.
                                fileName = destinationPath_a;
                            }

                            

                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    // Collision loop: if "...\Report" exists it tries "Report(1)",
                                    // then "Report(2)", and so on. The suffix is always built from
                                    // FirstName, so it never stacks as "Report(1)(2)". The loop
                                    // ends once CreateDirectory succeeds.
                                    string FirstName = fileName;
                                    int cnt = 0;
                                    while (true)
                                    {
                                        if (!Directory.Exists(fileName))
                                        {
                                            Directory.CreateDirectory(fileName);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                cnt++;
                                                fileName = FirstName;
                                                fileName = fileName + "(" + cnt.ToString() + ")";
                                            }
                                            catch (Exception ex)
                                            {
                                                m_objLogFile.Error(CLASS_NAME + "2---->ConvertOstToPst", ex);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // If CreateDirectory throws, control lands here and the loop
                                    // is left, with fileName at the last name tried; the save
                                    // below still runs with it.
                                    m_objLogFile.Error(CLASS_NAME + "3->ConvertOstToPst", ex);
                                }
                            }
                            // The save uses whichever path the loop settled on, or the plain
                            // destination folder when no naming convention is set.
                            saveMailAttachmentToDestinationFolder(genmail, fileName);
                            // DeleteEmptyFolders receives the same path right after the save.
                            DeleteEmptyFolders(fileName);

                            if (UserInput.ISMSG)
                            {
                                // done counts handled mails. Filecnt counts down but is never
                                // taken below zero.
                                File_Information.done++;
                                if (File_Information.Filecnt != 0)
                                    File_Information.Filecnt--;
                                m_objBatchOSTManager.UpdateNumberofFileDone();
                                m_objBatchOSTManager.UpdateNumberofTotalFileDone();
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
                    // In this layout every mail goes into destinationPath itself. The source
                    // folder only feeds the guard below.
                    if (MessageClass.CreateSingleFolder)
                    {
                        // Unlike the hierarchy layout, a failed guard does not return here. The
                        // mail goes on to be saved under destinationPath anyway.
                        if (!string.IsNullOrEmpty(destinationPath) && !(objFolder.m_folderPath.Equals(@"\")))
                        {         
                            if (!Directory.Exists(destinationPath))
                            {
                                Directory.CreateDirectory(destinationPath);
                            }
                            ReportDestinationPath = destinationPath;
                        }

                        if (((object)genmail != null) && (genmail.Attachments != null) && (genmail.Attachments.Count > 0))
                        {
                            // The base is destinationPath alone, so per-mail subfolders from every
                            // source folder sit side by side.
                            string fileNameString = destinationPath;
                            string fileName = null;

                            if (MessageClass.chbNamingConFolr)
                            {
                                string ConverdedNamingCOnv = NamingConventionForMail(MessageClass.FolderNamingConvStr, genmail);
                                ConverdedNamingCOnv = RemoveInvalidCharsFromFileName(ConverdedNamingCOnv);
                                fileName = fileNameString + "\\" + ConverdedNamingCOnv.Trim();
                            }
                            else 
                            {
                                fileName = fileNameString;
                            }
                            
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string FirstName = fileName;
                                    int cnt = 0;
                                    while (true)
                                    {
                                        if (!Directory.Exists(fileName))
                                        {
                                            Directory.CreateDirectory(fileName);
                                            break;
                                        }
                                        else
                                        {

                                            try
                                            {
                                                cnt++;
                                                // AutoIncrement collision: FirstName "D:\Out\X" is
                                                // cut at its last backslash to "D:\Out" and becomes
                                                // "D:\Out\1", then "D:\Out\2", and so on. cnt
                                                // restarts at 0 on each call, so every mail probes
                                                // upward from 1.
                                                if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                {
                                                    fileName = FirstName.Substring(0, FirstName.LastIndexOf(@"\"));
                                                    fileName = fileName + "\\" + cnt.ToString();
                                                }
                                                else
                                                {
                                                    fileName = FirstName;
                                                    fileName = fileName + "(" + cnt.ToString() + ")";
                                                }
                                            }
                                            catch (Exception)
                                            {

                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {                                    
                                    m_objLogFile.Error(CLASS_NAME + "->ConvertOstToPst", ex);
                                }
                            }
                            saveMailAttachmentToDestinationFolder(genmail, fileName);
                            DeleteEmptyFolders(fileName);

                            if (UserInput.ISMSG)
                            {
                                File_Information.done++;
                                if (File_Information.Filecnt != 0)
                                    File_Information.Filecnt--;
                                m_objBatchOSTManager.UpdateNumberofFileDone();
                                m_objBatchOSTManager.UpdateNumberofTotalFileDone();
                            }
                        }
                        else
                        {
                            // A mail without attachments still counts as handled in MSG mode, so
                            // the totals include every mail that reaches this point.
                            if (UserInput.ISMSG)
                            {
                                File_Information.done++;
                                if (File_Information.Filecnt != 0)
                                    File_Information.Filecnt--;
                                m_objBatchOSTManager.UpdateNumberofFileDone();
                                m_objBatchOSTManager.UpdateNumberofTotalFileDone();
                            }
                        }
                    }
                    else
                    {
                        // In this layout non-MSG output uses only the folder's own name, so nested
                        // folders become siblings under destinationPath.
                        if (MessageClass.ISNoFldrHirarchy)
                        {
                            string destinationPath_a = "";
                            removeTopOfFolder(ref objFolder);
                            if (!string.IsNullOrEmpty(destinationPath) && !(objFolder.m_folderPath.Equals(@"\")))
                            {
                                // Mails whose folder name is "top of personal folders" or "top of
                                // outlook data file" (compared case-insensitively) are skipped
                                // before any folder is created.
                                if (objFolder.m_strFolderName.ToLower().Equals("top of personal folders") || objFolder.m_strFolderName.ToLower().Equals("top of outlook data file"))
                                    return;

                                string destinationPath_e = null;

                                objFolder.m_folderPath = objFolder.m_folderPath.Trim(new char[] { '\\' });

                                if (!(UserInput.ISMSG))
                                {
                                    // For example, a Folder with m_strFolderName "Sub" gives
                                    // "D:\Out\Sub". Two source folders with the same name share
                                    // one output folder.
                                    destinationPath_a = this.destinationPath + "\\" + objFolder.m_strFolderName;
                                }
                                else
                                {
                                    string[] findpath = objFolder.m_folderPath.Split('\\');

                                    // There is no mailbox-name test here: any path of two or more
                                    // segments loses its first two.
                                    if (!(findpath.Length < 2))
                                    {
                                        destinationPath_e = findpath[0] + "\\" + findpath[1];

                                        objFolder.m_folderPath = objFolder.m_folderPath.Replace(destinationPath_e, "");
                                        objFolder.m_folderPath = objFolder.m_folderPath.Trim(new char[] { '\\' });
                                    }

                                    if (UserInput.ISMSG && UserInput.IsAddFile)
                                    {
                                        // As in the hierarchy layout, only an empty
                                        // destinationPath can be deleted. Otherwise the exception
                                        // ends in the outer catch.
                                        if (Directory.Exists(this.destinationPath)) Directory.Delete(this.destinationPath);

                                        isoldpath = Path.GetDirectoryName(this.destinationPath);

                                        if (objFolder.m_folderPath != "")
                                            destinationPath_a = isoldpath + "\\" + objFolder.m_folderPath;
                                        else
                                            destinationPath_a = isoldpath;
                                    }
                                    else
                                    {
                                        if (objFolder.m_folderPath != "")
                                            destinationPath_a = this.destinationPath + "\\" + objFolder.m_folderPath;
                                        else
                                            destinationPath_a = this.destinationPath;
                                    }
                                }
                                // This cleanup sits outside the inner try. A failure here goes to
                                // the outer catch and the mail is not written.
                                destinationPath_a = RemoveInvalidCharsFromFilePath(destinationPath_a);
                                try
                                {

                                    // Directory creation errors are swallowed without logging, and
                                    // processing continues to the save.
                                    if (!Directory.Exists(destinationPath_a))
                                    {
                                        Directory.CreateDirectory(destinationPath_a);
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                ReportDestinationPath = destinationPath_a;
                            }

                            if (((object)genmail != null) && (genmail.Attachments != null) && (genmail.Attachments.Count > 0))
                            {
                                string fileName = null;

                                // Per-mail subfolder naming and collision handling here match the
                                // single-folder layout, including the AutoIncrement numbering.
                                if (MessageClass.chbNamingConFolr)
                                {
                                    string ConverdedNamingCOnv = NamingConventionForMail(MessageClass.FolderNamingConvStr, genmail);
                                    ConverdedNamingCOnv = RemoveInvalidCharsFromFileName(ConverdedNamingCOnv);
                                    fileName = destinationPath_a + "\\" + ConverdedNamingCOnv.Trim();
                                }
                                else 
                                {
                                    fileName = destinationPath_a;
                                }
                                
                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        if (MessageClass.isDiskFull)
                                        {
                                            return;
                                        }
                                        string FirstName = fileName;
                                        int cnt = 0;
                                        while (true)
                                        {
                                            if (!Directory.Exists(fileName))
                                            {
                                                Directory.CreateDirectory(fileName);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    cnt++;
                                                    if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                    {
                                                        fileName = FirstName.Substring(0, FirstName.LastIndexOf(@"\"));
                                                        fileName = fileName + "\\" + cnt.ToString();
                                                    }
                                                    else
                                                    {
                                                        fileName = FirstName;
                                                        fileName = fileName + "(" + cnt.ToString() + ")";
                                                    }

                                                }
                                                catch (Exception ex)
                                                {
                                                    m_objLogFile.Error(CLASS_NAME + "->ConvertOstToPst", ex);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        m_objLogFile.Error(CLASS_NAME + "->ConvertOstToPst", ex);
                                    }
                                }
                                saveMailAttachmentToDestinationFolder(genmail, fileName);
                                DeleteEmptyFolders(fileName);

                                if (UserInput.ISMSG)
                                {
                                    File_Information.done++;
                                    if (File_Information.Filecnt != 0)
                                        File_Information.Filecnt--;
                                    m_objBatchOSTManager.UpdateNumberofFileDone();
                                    m_objBatchOSTManager.UpdateNumberofTotalFileDone();
                                }
                            }
                            else
                            {
                                // As in the single-folder layout, mails without attachments still
                                // advance the MSG counters.
                                if (UserInput.ISMSG)
                                {
                                    File_Information.done++;
                                    if (File_Information.Filecnt != 0)
                                        File_Information.Filecnt--;
                                    m_objBatchOSTManager.UpdateNumberofFileDone();
                                    m_objBatchOSTManager.UpdateNumberofTotalFileDone();
                                }
                            }
                        }
                    }
                }

                // This step is tested after the layout chain, not inside it. When it is set
                // together with one of those flags, the mail's attachments can be saved a second
                // time here. removeTopOfFolder also runs again, on a Folder whose path the layout
                // may already have rewritten.
                if (MessageClass.ISCatagorieWFldr)
                {
                    removeTopOfFolder(ref objFolder);
                    // A failed guard returns here, and the finally still runs.
                    if (!string.IsNullOrEmpty(destinationPath) && !(objFolder.m_folderPath.Equals(@"\")))
                    {
                        string destinationPath_a = null;
                        string destinationPath_e = null;

                        objFolder.m_folderPath = objFolder.m_folderPath.Trim(new char[] { '\\' });

                        // The condition reduces to ISPST || OptoutlookConfigure || ISOLM. Any of
                        // these keeps the full folder path; otherwise the first two segments are
                        // cut without a mailbox-name test.
                        if (!(!UserInput.ISPST && !UserInput.OptoutlookConfigure) || (UserInput.ISOLM))
                        {
                            destinationPath_a = this.destinationPath + "\\" + objFolder.m_folderPath;
                        }
                        else
                        {
                            string[] findpath = objFolder.m_folderPath.Split('\\');

                            if (!(findpath.Length < 2))
                            {
                                destinationPath_e = findpath[0] + "\\" + findpath[1];

                                objFolder.m_folderPath = objFolder.m_folderPath.Replace(destinationPath_e, "");
                                objFolder.m_folderPath = objFolder.m_folderPath.Trim(new char[] { '\\' });
                            }

                            if (UserInput.ISMSG && UserInput.IsAddFile)
                            {
                                // isoldpath is set here only if destinationPath exists as a
                                // directory, and nothing is deleted. Otherwise it keeps its
                                // earlier value, null unless a layout above set it, and
                                // concatenation treats null as an empty string.
                                if (Directory.Exists(this.destinationPath)) isoldpath = Path.GetDirectoryName(this.destinationPath);

                                if (objFolder.m_folderPath != "")
                                    destinationPath_a = isoldpath + "\\" + objFolder.m_folderPath;
                                else
                                    destinationPath_a = isoldpath;
                            }
                            else
                            {
                                if (objFolder.m_folderPath != "")
                                    destinationPath_a = this.destinationPath + "\\" + objFolder.m_folderPath;
                                else
                                    destinationPath_a = this.destinationPath;
                            }
                        }

                        try
                        {
                            // The order (clean, check disk-full, create, record) is the same as in
                            // the hierarchy layout, but folderCounter is not reset here.
                            destinationPath_a = RemoveInvalidCharsFromFilePath(destinationPath_a);
                            if (MessageClass.isDiskFull)
                            {
                                return;
                            }
                            if (!Directory.Exists(destinationPath_a))
                            {
                                Directory.CreateDirectory(destinationPath_a);
                            }
                            ReportDestinationPath = destinationPath_a;
                        }
                        catch (Exception ex)
                        {
                            m_objLogFile.Error(CLASS_NAME + "1->ConvertOstToPst", ex);
                        }

                        if (((object)genmail != null) && (genmail.Attachments != null) && (genmail.Attachments.Count > 0))
                        {
                            // No per-mail naming convention is applied here: the save path starts
                            // as the destination folder itself.
                            string fileName = destinationPath_a;

                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string FirstName = fileName;
                                    int cnt = 0;
                                    while (true)
                                    {
                                        if (!Directory.Exists(fileName))
                                        {
                                            Directory.CreateDirectory(fileName);
                                            break;
                                        }
                                        else
                                        {

                                            try
                                            {
                                                cnt++;
                                                fileName = FirstName;
                                                // ISCatagorieWFldr was true on entry to this block,
                                                // so an existing folder breaks the loop on the first
                                                // pass and is reused rather than given a "(n)"
                                                // suffix.
                                                if (!MessageClass.ISCatagorieWFldr)
                                                {
                                                    fileName = fileName + "(" + cnt.ToString() + ")";
                                                }
                                                else
                                                {
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                m_objLogFile.Error(CLASS_NAME + "2---->ConvertOstToPst", ex);
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "3->ConvertOstToPst", ex);
                                }
                            }
                            saveMailAttachmentToDestinationFolder(genmail, fileName);
                            // The same path goes to DeleteEmptyFolders right after the save, as in
                            // the other layouts.
                            DeleteEmptyFolders(fileName);

                            if (UserInput.ISMSG)
                            {
                                File_Information.done++;
                                if (File_Information.Filecnt != 0)
                                    File_Information.Filecnt--;
                                m_objBatchOSTManager.UpdateNumberofFileDone();
                                m_objBatchOSTManager.UpdateNumberofTotalFileDone();
                            }
                        }
                        else
                        {
                            // Mails without attachments still advance the MSG counters in this
                            // step.
                            if (UserInput.ISMSG)
                            {
                                File_Information.done++;
                                if (File_Information.Filecnt != 0)
                                    File_Information.Filecnt--;
                                m_objBatchOSTManager.UpdateNumberofFileDone();
                                m_objBatchOSTManager.UpdateNumberofTotalFileDone();
                            }
                        }
                        
                    }
                    else
                    {
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception not handled inside lands here and is only logged. The mail's
                // remaining steps are skipped, including any MSG counter updates not yet made.
                m_objLogFile.Error(CLASS_NAME + "outer try->ConvertOstToPst", ex);
            }
            finally
            {
                // The finally runs after every return and exception inside the try. The file at
                // m_strEMLFilePath is removed whether the mail was written, skipped by a guard, or
                // failed.
                if (!string.IsNullOrEmpty(genmail.m_strEMLFilePath))
                {
                    if (File.Exists(genmail.m_strEMLFilePath))
                        File.Delete(genmail.m_strEMLFilePath);
                }
            }
        }
        #endregion
    }
}
