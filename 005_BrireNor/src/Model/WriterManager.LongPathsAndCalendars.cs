/*
 * Builds destination paths and file names for exported mail and calendar items and hands each item
 * on to a writer or attachment saver. ConvertOstToMSG turns an item's source folder path into an
 * output folder, picks a free ".msg" file name, and queues the item through m_IWriterObj.
 * EveCalFound chooses where an appointment's attachments go, based on MessageClass output-mode
 * flags, and creates any folders needed. The two CheckIfFilePathIsLong methods move output into a
 * "CDTPL" subfolder and trim names once a path passes 250 characters. The partial class's fields
 * (Count, ExportCnt, firstcallcal, m_FinalFolderPath, ReportDestinationPath) carry state from one
 * call to the next, so results depend on the order in which items arrive.
 */
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using log4net;
using BrireNor.Classes;
using System;
using System.Windows.Forms;
using System.IO;
using BrireNor.Properties;
using System.Runtime.CompilerServices;

namespace BrireNor.Model
{
    public partial class WriterManager
    {
        /// <summary>
        /// Returns the name to use for a file, switching to a shorter folder when the full path is
        /// over 250 characters; for shorter paths the name passed in comes back unchanged. Only the
        /// returned name reaches the caller, because the folder path parameters are local copies.
        /// Any exception is logged and the name as it stands at that moment is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CheckIfFilePathIsLong(string p_FilePath, string p_ShortFolderPath, string f_FileNameFrmNmCn)
        {
            string m_FuncName = "CheckIfFilePathIsLong";
            bool bIsPathLengthy = false;
            try
            {
                // 250 is the limit checked here and again after switching folders; a path of
                // exactly 250 characters is left alone.
                if (p_FilePath.Length > 250)
                {
                    // Puts the replacement folder under a "CDTPL" child of the short folder,
                    // adding it only once. For example "D:\Out\" becomes "D:\Out\CDTPL", while
                    // "D:\Out\CDTPL" is used as it is.
                    if (!p_ShortFolderPath.EndsWith(@"CDTPL"))
                    {
                        p_ShortFolderPath = p_ShortFolderPath.TrimEnd('\\') + "\\CDTPL";
                        p_FilePath = p_ShortFolderPath;
                    }
                    else
                        p_FilePath = p_ShortFolderPath;
                    // Creates the replacement folder here, because callers are given only a name
                    // and will write into this folder.
                    if (!Directory.Exists(p_FilePath))
                        Directory.CreateDirectory(p_FilePath);

                    // The 4 extra characters are kept free for what follows the name. For example
                    // a 200-character folder with a 60-character name gives 264, so the name must
                    // be trimmed.
                    if (p_FilePath.Length + f_FileNameFrmNmCn.Length + 4 > 250)
                    {
                        int _MaxLength = (p_FilePath.Length + f_FileNameFrmNmCn.Length + 4) - 250;
                        // With the numbers above, _MaxLength is 14 and the name is cut to 60 - 14
                        // - 4 = 42 characters, so 200 + 42 + 4 = 246 fits under 250.
                        f_FileNameFrmNmCn = f_FileNameFrmNmCn.Substring(0, (f_FileNameFrmNmCn.Length - _MaxLength) - 4);
                    }
                    //returns Descriptive Filename with counter if Filepath becomes greater than 250
                    f_FileNameFrmNmCn = GetLastCounterFromDestination(p_FilePath);
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. The caller still gets a name, which may be the original
                // one if the failure happened before any change.
                m_objLogFile.Error(CLASS_NAME + " ->" + m_FuncName, ex);
            }
            return f_FileNameFrmNmCn;
        }

        /// <summary>
        /// Same CDTPL relocation and name trimming as CheckIfFilePathIsLong, but returns a full
        /// ".eml" file path instead of a name. When the input path is 250 characters or shorter it
        /// comes back unchanged and m_PathChanged is not touched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string CheckIfFilePathIsLongEML(string p_FilePath, string p_ShortFolderPath, string f_FileNameFrmNmCn)
        {
            string m_FuncName = "CheckIfFilePathIsLongEML";
            bool bIsPathLengthy = false;
            try
            {
                if (p_FilePath.Length > 250)
                {
                    // Records in the shared field that the output path was redirected, so other
                    // code can tell that a CDTPL path is in use.
                    m_PathChanged = true;
                    if (!p_ShortFolderPath.EndsWith(@"CDTPL"))
                    {
                        p_ShortFolderPath = p_ShortFolderPath.TrimEnd('\\') + "\\CDTPL";
                        p_FilePath = p_ShortFolderPath;
                    }
                    else
                        p_FilePath = p_ShortFolderPath;
                    if (!Directory.Exists(p_FilePath))
                        Directory.CreateDirectory(p_FilePath);

                    if (p_FilePath.Length + f_FileNameFrmNmCn.Length + 4 > 250)
                    {
                        //If path is still greater than 250 after changing target path, shorten the file name
                        int _MaxLength = (p_FilePath.Length + f_FileNameFrmNmCn.Length + 4) - 250;
                        // Same trim as the non-EML version: the name is shortened by the overflow
                        // plus 4 characters. A 60-character name in a 200-character folder ends up
                        // 42 characters long.
                        f_FileNameFrmNmCn = f_FileNameFrmNmCn.Substring(0, (f_FileNameFrmNmCn.Length - _MaxLength) - 4);
                    }
                    // Builds the final file path as folder, backslash, trimmed name and ".eml".
                    // The name is not replaced by a counter here, unlike in the non-EML version.
                    p_FilePath = p_FilePath + "\\" + f_FileNameFrmNmCn + ".eml";
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + m_FuncName, ex);
            }
            // Returns the ".eml" path only when the long-path branch finished. If an exception is
            // caught partway through, this is whatever p_FilePath held when it was thrown.
            return p_FilePath;
        }

        /// <summary>
        /// Works out the output folder and a free ".msg" file name for one mail item, then passes
        /// the item, its folder metadata and the naming details to m_IWriterObj. Afterwards it
        /// hands the directory of the item's EML file to ProcessTempPath. Failures are logged and
        /// the item is skipped without rethrowing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ConvertOstToMSG(object p_MailFound)
        {
            string m_FuncName = "ConvertOstToEml";
            try
            {

                string m_FinalPath1 = null;
                string m_strMSGFilePath = null;
                string m_msgName = null;
                // The argument is typed object but must be a Mail; any other type throws here, and
                // the catch below logs it.
                TORTEZA.SysMessagingItems.Mail objMail = (TORTEZA.SysMessagingItems.Mail)p_MailFound;
                string strEMLFilePath = objMail.m_strEMLFilePath;
                m_TempFolderPath = objMail.FolderPath;
                Folder objFolder = null;
                int count = 1;
                // m_FinalFolderPath holds the source folder of the previous mail. On the first
                // call it is seeded so that the first mail does not count as a folder change.
                if (m_FinalFolderPath == null)
                {
                    m_FinalFolderPath = m_TempFolderPath;
                }
                //If Temp folder path differes add counter again to 1
                if (m_TempFolderPath != m_FinalFolderPath)
                {
                    // Count is shared state reset on every change of source folder. The collision
                    // counter used below is the local count, which restarts at 1 for every mail
                    // anyway.
                    Count = 1;
                    m_FinalFolderPath = m_TempFolderPath;
                }
                // SelectNamingConvention fills m_NamingConv for this mail as a side effect. That
                // is why it must run before m_NamingConv is read on the next line.
                SelectNamingConvention(objMail, "Mail");
                m_msgName = RemoveInvalidCharsFromFileName(m_NamingConv);

                m_FinalPath1 = objMail.FolderPath;

                // Removes the leading backslashes and then the first m_MailBoxName.Length
                // characters, which takes the mailbox segment off the front. For example
                // "\Box\Inbox" with mailbox "Box" becomes "Box\Inbox" and then "\Inbox", which is
                // appended to m_strFinalPath.
                m_FinalPath1 = m_FinalPath1.TrimStart('\\');

                int m_varMBLen = m_MailBoxName.Length;
                m_FinalPath1 = m_FinalPath1.Substring(m_varMBLen);
                m_FinalPath1 = m_strFinalPath + m_FinalPath1;

                // Counts every mail that gets this far, whether or not the writer later succeeds.
                m_iMailCount++;

                // Only naming convention 7 goes through the long-path check. Its return value
                // replaces the file name, while m_FinalPath1 stays as computed above.
                if (m_ConventionIndex == 7)
                {
                    m_strMSGFilePath = CheckIfFilePathIsLong(m_FinalPath1, m_FinalPath, m_msgName);
                    m_msgName = m_strMSGFilePath;
                }

                // Folder metadata is looked up by the folder ID carried in the mail's ID. If the
                // ID is not in m_FolderInfo, objFolder stays null and is passed to the writer as
                // null.
                string m_folderName = objMail.m_objMailID.m_objFolderID.m_strFolderID;
                if (m_objBatchOSTManager.m_FolderInfo.ContainsKey(m_folderName))
                {
                    objFolder = m_objBatchOSTManager.m_FolderInfo[m_folderName];
                }

                TORTEZA.Writer.CreateParams oCreateParams = new TORTEZA.Writer.CreateParams();
                m_strMSGFilePath = m_FinalPath1 + m_msgName + ".msg";
                // Avoids overwriting an existing file by trying "name.msg", then "name(1).msg",
                // "name(2).msg" and so on until a path does not exist.
                while (File.Exists(m_strMSGFilePath))
                {
                    m_strMSGFilePath = m_FinalPath1 + m_msgName + "(" + count.ToString() + ")" + ".msg";
                    count++;
                }

                // The writer gets only the chosen name without its extension, taken from the free
                // path found above, together with the folder. This keeps the "(n)" suffix in what
                // is actually written.
                oCreateParams.DestinationFileNameWithoutExtension = Path.GetFileNameWithoutExtension(m_strMSGFilePath);
                oCreateParams.DestinationFolderPath = m_FinalPath1;
                oCreateParams.objGenericMsgItem = objMail;
                oCreateParams.ShortFolderPath = m_FinalPath;
                string EMLConvFilePath = objMail.m_strEMLFilePath;
                EMLConvFilePath = Path.GetDirectoryName(EMLConvFilePath);
                // When no writer is set, the item is skipped silently, but the temp path is still
                // processed below.
                if (m_IWriterObj != null)
                {
                    m_IWriterObj.AddItem(objFolder, oCreateParams);
                }
                // Passes the directory of the mail's EML file, not the file itself, to
                // ProcessTempPath.
                ProcessTempPath(EMLConvFilePath);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->" + m_FuncName, ex);
            }
        }

        /// <summary>
        /// Works out a destination folder for one appointment and saves its attachments there
        /// through saveCalendarAttachmentToDestFolder. It can also create a uniquely named
        /// subfolder per item and remove it again if it ends up holding no files. The folder layout
        /// depends on MessageClass flags checked in order: MaintainFolderHierarchy, then
        /// CreateSingleFolder, then ISNoFldrHirarchy and ISCatagorieWFldr, which can both run for
        /// the same item. Exceptions are logged at the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EveCalFound(Object p_AppointmentItem)
        {
            string m_FuncName = "EveCalFound";
            string m_destPath = null;
            Folder objFolder = null;
            // The cast happens outside the try block, so an argument that is not an
            // AppointmentItem throws straight to the caller and is not logged.
            AppointmentItem objAppointmentItem = (AppointmentItem)p_AppointmentItem;
            try
            {
                // Adds this item's attachment count to a running total whenever the attachment
                // collection exists. The ">= 0" test holds for any count, so an empty collection
                // adds zero.
                if (objAppointmentItem != null && objAppointmentItem.Attachments != null)
                {
                    if (objAppointmentItem.Attachments.Count >= 0)
                    {
                        TotalAttachmentCnt += objAppointmentItem.Attachments.Count;
                    }
                }
                // firstcallcal makes the ExportCnt and folderCounter reset happen once, on the
                // first appointment processed.
                if (!firstcallcal)
                {
                    ExportCnt = 0;
                    firstcallcal = true;
                    UserInput.folderCounter = 0;
                }
                // With folder naming enabled, ExportCnt goes back to 0 for every appointment.
                if (MessageClass.chbNamingConFolr)
                    ExportCnt = 0;

                // Normalises the source folder path into a key for m_FolderList. For example
                // "\IPMRoot\Calendar\" becomes "Calendar" once the outer backslashes are trimmed
                // and "IPMRoot\" is removed.
                string m_FolderPath = objAppointmentItem.FolderPath.Trim('\\');
                m_FolderPath = m_FolderPath.Replace("IPMRoot\\", "").Trim();

                if (m_objBatchOSTManager.m_FolderList.ContainsKey(m_FolderPath))
                {
                    objFolder = m_objBatchOSTManager.m_FolderList[m_FolderPath];
                }

                TORTEZA.Writer.CreateParams oCreateParams = new TORTEZA.Writer.CreateParams();
                // Attachments are staged under the roaming application-data folder, in a
                // CDTPL\OutlookAttachmentExtractor subfolder.
                oCreateParams.TempStorageFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CDTPL\\OutlookAttachmentExtractor\\";
                oCreateParams.objGenericMsgItem = objAppointmentItem;

                // In demo mode the method stops once ExpItmCnt has reached the m_DemoVersion
                // limit; outside demo mode the inner test is skipped.
                if (m_objBatchOSTManager.m_IsDemoVersion)

                    if (m_objBatchOSTManager.m_DemoVersion <= ExpItmCnt)
                        return;
                // Hierarchy mode rebuilds the source folder path under destinationPath. Nothing is
                // done when destinationPath is empty, and the method returns when the folder is
                // the root "\".
                if (MessageClass.MaintainFolderHierarchy)
                {
                    // removeTopOfFolder receives objFolder by reference, so it can replace the
                    // folder object used for every path built below.
                    removeTopOfFolder(ref objFolder);

                    if (!string.IsNullOrEmpty(destinationPath))
                        if (!objFolder.m_folderPath.Equals("\\"))
                        {
                            string folderPath = null;

                            string splitFolderPath1 = null;
                            objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                            // For MSG input the first two segments of the folder path are dropped.
                            // For example "A\B\Calendar\Work" becomes "Calendar\Work", and a path
                            // of only two segments leaves just destinationPath.
                            if (!UserInput.ISMSG)
                            {
                                folderPath = destinationPath + "\\" + objFolder.m_folderPath;
                            }
                            else
                            {
                                string[] splitFolder = objFolder.m_folderPath.Split('\\');

                                if (splitFolder.Length >= 2)
                                {
                                    splitFolderPath1 = splitFolder[0] + "\\" + splitFolder[1];

                                    objFolder.m_folderPath = objFolder.m_folderPath.Replace(splitFolderPath1, "");
                                    objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                                }
                                if (objFolder.m_folderPath != "")
                                    folderPath = destinationPath + "\\" + objFolder.m_folderPath;
                                else
                                    folderPath = destinationPath;
                            }

                            // Invalid path characters are removed before the disk-full check and
                            // before the folder is created, so the folder created is the one
                            // reported.
                            folderPath = RemoveInvalidCharsFromFilePath(folderPath);
                            if (MessageClass.isDiskFull)
                            {
                                return;
                            }
                            if (!Directory.Exists(folderPath))
                            {
                                Directory.CreateDirectory(folderPath);
                                // Creating a new output folder restarts the shared folderCounter.
                                UserInput.folderCounter = 0;
                            }
                            // ReportDestinationPath keeps the last folder chosen for an
                            // appointment, whether or not it has attachments.
                            ReportDestinationPath = folderPath;
                            if (objAppointmentItem != null && objAppointmentItem.Attachments != null && objAppointmentItem.Attachments.Count > 0)
                            {
                                string subDirectoryPath = null;
                                // With folder naming enabled, each appointment gets its own
                                // subfolder named by the configured convention. Otherwise
                                // attachments go straight into the hierarchy folder.
                                if (MessageClass.chbNamingConFolr)
                                {
                                    CheckNMConventionforfolder();

                                    string trimmedConvesionForFolder = NamingConventionForAppointment(MessageClass.FolderNamingConvStr, objAppointmentItem);
                                    trimmedConvesionForFolder = RemoveInvalidCharsFromFileName(trimmedConvesionForFolder);
                                    subDirectoryPath = folderPath + "\\" + trimmedConvesionForFolder.Trim();
                                }
                                else
                                {
                                    subDirectoryPath = folderPath;
                                }
                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        string VarDestPath = subDirectoryPath;
                                        int counter = 0;

                                        // Creates the first free name among "base", "base(1)",
                                        // "base(2)", and so on, so that appointments with the same
                                        // convention name do not share a folder. The loop ends
                                        // only when a creation succeeds, and errors from creation
                                        // leave the loop through the outer catch.
                                        while (true)
                                        {
                                            if (!System.IO.Directory.Exists(subDirectoryPath))
                                            {
                                                Directory.CreateDirectory(subDirectoryPath);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    counter += 1;
                                                    subDirectoryPath = VarDestPath;
                                                    subDirectoryPath = subDirectoryPath + "(" + counter.ToString() + ")";
                                                }

                                                catch (Exception)
                                                {

                                                }
                                            }


                                        }

                                    }
                                    catch (Exception)
                                    {

                                    }

                                }

                                // Attachments are saved first and the folder is then checked. A
                                // per-item subfolder left without files is removed, which covers
                                // attachments that were not written.
                                saveCalendarAttachmentToDestFolder(objAppointmentItem, subDirectoryPath);
                                DeleteEmptyFolders(subDirectoryPath);
                            }
                        }
                        else
                        {
                            return;
                        }
                }
                else
                {
                    //true for merge al complete pst in one folder
                    if (MessageClass.CreateSingleFolder)
                    {
                        // Single-folder mode puts every appointment's attachments under
                        // destinationPath itself. The folder is created only when destinationPath
                        // is set and the source folder is not the root.
                        if (!string.IsNullOrEmpty(destinationPath))
                            if (!objFolder.m_folderPath.Equals("\\"))
                            {
                                //create destination folder			
                                if (!Directory.Exists(destinationPath))
                                {
                                    Directory.CreateDirectory(destinationPath);
                                }
                                ReportDestinationPath = destinationPath;
                            }
                        // Unlike hierarchy mode, this branch goes on to save attachments even when
                        // the destination folder was not created above.
                        if (objAppointmentItem != null && objAppointmentItem.Attachments != null && objAppointmentItem.Attachments.Count > 0)
                        {
                            string path = destinationPath;
                            string subDirectoryPath = null;
                            if (MessageClass.chbNamingConFolr)
                            {
                                CheckNMConventionforfolder();

                                string trimmedConvesionForFolder = NamingConventionForAppointment(MessageClass.FolderNamingConvStr, objAppointmentItem);
                                trimmedConvesionForFolder = RemoveInvalidCharsFromFileName(trimmedConvesionForFolder);
                                subDirectoryPath = path + "\\" + trimmedConvesionForFolder.Trim();
                            }
                            else
                            {
                                subDirectoryPath = path;
                            }

                            // For the "AutoIncrement" convention a taken folder's last path
                            // segment is replaced by the counter. For example "D:\Out\X" is tried
                            // as "D:\Out\1", then "D:\Out\2". Any other convention adds "(1)",
                            // "(2)" after the full path instead.
                            if (MessageClass.chbNamingConFolr)
                            {
                                try
                                {
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    string VarDestPath = subDirectoryPath;
                                    int counter = 0;

                                    while (true)
                                    {
                                        if (!System.IO.Directory.Exists(subDirectoryPath))
                                        {
                                            Directory.CreateDirectory(subDirectoryPath);
                                            break;
                                        }
                                        else
                                        {
                                            try
                                            {
                                                counter += 1;
                                                if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                {
                                                    subDirectoryPath = VarDestPath.Substring(0, VarDestPath.LastIndexOf("\\"));

                                                    subDirectoryPath = subDirectoryPath + "\\" + counter.ToString();
                                                }
                                                else
                                                {
                                                    subDirectoryPath = VarDestPath;
                                                    subDirectoryPath = subDirectoryPath + "(" + counter.ToString() + ")";
                                                }
                                            }

                                            catch (Exception)
                                            {

                                            }
                                        }


                                    }

                                }
                                catch (Exception)
                                {

                                }

                            }
                            // Same save-then-clean order as in hierarchy mode.
                            saveCalendarAttachmentToDestFolder(objAppointmentItem, subDirectoryPath);
                            DeleteEmptyFolders(subDirectoryPath);
                        }
                    }

                    else
                    {
                        // Flat mode uses only the source folder's own name, one level under
                        // destinationPath, instead of its full path.
                        if (MessageClass.ISNoFldrHirarchy)
                        {
                            string m_strDestFolderPath = "";

                            //If it is OST remove top of folder from folder ie IPM subtree
                            removeTopOfFolder(ref objFolder);

                            if (!string.IsNullOrEmpty(destinationPath))
                                if (!objFolder.m_folderPath.Equals("\\"))
                                {
                                    objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');

                                    // The store's top-level folder is not exported. The name test
                                    // is case-insensitive, because both sides are lowered before
                                    // comparing.
                                    if (objFolder.m_strFolderName.ToLower().Equals("top of personal folders") || objFolder.m_strFolderName.ToLower().Equals("top of outlook data file"))
                                        return;

                                    // Both assignments give the same value, so the ISMSG check
                                    // does not change the result.
                                    m_strDestFolderPath = destinationPath + "\\" + objFolder.m_strFolderName;
                                    if (!UserInput.ISMSG)
                                    {
                                        m_strDestFolderPath = destinationPath + "\\" + objFolder.m_strFolderName;
                                    }
                                    //create destination folder			
                                    try
                                    {
                                        // Folder creation failures here are ignored without
                                        // logging, and the item continues with the chosen path.
                                        if (!Directory.Exists(m_strDestFolderPath))
                                        {
                                            Directory.CreateDirectory(m_strDestFolderPath);
                                        }
                                    }
                                    catch (Exception)
                                    {
                                    }
                                    ReportDestinationPath = m_strDestFolderPath;
                                }

                            // If destinationPath was empty or the folder was the root,
                            // m_strDestFolderPath is still the empty string, and subfolder paths
                            // are built from it.
                            if (objAppointmentItem != null && objAppointmentItem.Attachments != null && objAppointmentItem.Attachments.Count > 0)
                            {
                                string subDirectoryPath = null;
                                if (MessageClass.chbNamingConFolr)
                                {
                                    CheckNMConventionforfolder();
                                    string trimmedConvesion = NamingConventionForAppointment(MessageClass.FolderNamingConvStr, objAppointmentItem);
                                    trimmedConvesion = RemoveInvalidCharsFromFileName(trimmedConvesion);
                                    subDirectoryPath = m_strDestFolderPath + "\\" + trimmedConvesion.Trim();
                                }
                                else
                                {
                                    subDirectoryPath = m_strDestFolderPath;
                                }

                                // Same unique-subfolder rules as single-folder mode:
                                // "AutoIncrement" replaces the last segment with a number, and
                                // other conventions add "(n)".
                                if (MessageClass.chbNamingConFolr)
                                {
                                    try
                                    {
                                        if (MessageClass.isDiskFull)
                                        {
                                            return;
                                        }
                                        string VarDestPath = subDirectoryPath;
                                        int counter = 0;

                                        while (true)
                                        {
                                            if (!System.IO.Directory.Exists(subDirectoryPath))
                                            {
                                                Directory.CreateDirectory(subDirectoryPath);
                                                break;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    counter += 1;
                                                    if (MessageClass.FolderNamingConvStr.Equals("AutoIncrement"))
                                                    {
                                                        subDirectoryPath = VarDestPath.Substring(0, VarDestPath.LastIndexOf("\\"));

                                                        subDirectoryPath = subDirectoryPath + "\\" + counter.ToString();
                                                    }
                                                    else
                                                    {
                                                        subDirectoryPath = VarDestPath;
                                                        subDirectoryPath = subDirectoryPath + "(" + counter.ToString() + ")";
                                                    }
                                                }

                                                catch (Exception)
                                                {

                                                }
                                            }


                                        }

                                    }
                                    catch (Exception)
                                    {

                                    }

                                }

                                saveCalendarAttachmentToDestFolder(objAppointmentItem as AppointmentItem, subDirectoryPath);
                                DeleteEmptyFolders(subDirectoryPath);
                            }
                        }

                        // This check is a separate if rather than an else, so when
                        // ISNoFldrHirarchy and ISCatagorieWFldr are both set, an appointment is
                        // handled by both branches.
                        if (MessageClass.ISCatagorieWFldr)
                        {
                            removeTopOfFolder(ref objFolder);

                            // Empty destination or a root source folder ends the method here.
                            if (!string.IsNullOrEmpty(destinationPath) && !objFolder.m_folderPath.Equals("\\"))
                            {
                                string folderPath = null;

                                string splitFolderPath1 = null;
                                objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                                // PST, configured Outlook and OLM sources keep the full folder
                                // path. Other sources drop their first two path segments, as in
                                // hierarchy mode.
                                if (UserInput.ISPST || UserInput.OptoutlookConfigure || UserInput.ISOLM)
                                {
                                    folderPath = destinationPath + "\\" + objFolder.m_folderPath;
                                }
                                else
                                {
                                    string[] splitFolder = objFolder.m_folderPath.Split('\\');

                                    if (splitFolder.Length >= 2)
                                    {
                                        splitFolderPath1 = splitFolder[0] + "\\" + splitFolder[1];

                                        objFolder.m_folderPath = objFolder.m_folderPath.Replace(splitFolderPath1, "");
                                        objFolder.m_folderPath = objFolder.m_folderPath.Trim('\\');
                                    }
                                    // For MSG input added as files, output goes under the parent
                                    // of destinationPath, and that parent is taken only when
                                    // destinationPath exists as a directory.
                                    if (UserInput.ISMSG && UserInput.IsAddFile)
                                    {
                                        if (Directory.Exists(destinationPath))
                                            m_destPath = Path.GetDirectoryName(destinationPath);
                                        if (objFolder.m_folderPath != "")
                                            folderPath = m_destPath + "\\" + objFolder.m_folderPath;
                                        else
                                            folderPath = m_destPath;
                                    }
                                    else
                                    {
                                        if (objFolder.m_folderPath != "")
                                            folderPath = destinationPath + "\\" + objFolder.m_folderPath;
                                        else
                                            folderPath = destinationPath;
                                    }

                                }

                                //create destination folder			
                                try
                                {
                                    // Failures while cleaning or creating the folder are logged
                                    // with a "1->" tag, and saving is still attempted.
                                    folderPath = RemoveInvalidCharsFromFilePath(folderPath);
                                    if (MessageClass.isDiskFull)
                                    {
                                        return;
                                    }
                                    if (!Directory.Exists(folderPath))
                                    {
                                        Directory.CreateDirectory(folderPath);
                                    }
                                    ReportDestinationPath = folderPath;
                                }
                                catch (Exception ex)
                                {
                                    m_objLogFile.Error(CLASS_NAME + "1->" + m_FuncName, ex);
                                }

                                // No per-item subfolder is built in this branch: subDirectoryPath
                                // starts as the category folder itself.
                                if (objAppointmentItem != null && objAppointmentItem.Attachments != null && objAppointmentItem.Attachments.Count > 0)
                                {
                                    string subDirectoryPath = folderPath;
                                    if (MessageClass.chbNamingConFolr)
                                    {
                                        try
                                        {
                                            if (MessageClass.isDiskFull)
                                            {
                                                return;
                                            }
                                            string VarDestPath = subDirectoryPath;
                                            int counter = 0;

                                            // Inside this branch ISCatagorieWFldr is true, so an
                                            // existing folder is reused: the loop breaks on its
                                            // first existing hit rather than trying "(n)" names.
                                            while (true)
                                            {
                                                if (!System.IO.Directory.Exists(subDirectoryPath))
                                                {
                                                    Directory.CreateDirectory(subDirectoryPath);
                                                    break;
                                                }
                                                else
                                                {
                                                    try
                                                    {
                                                        counter += 1;
                                                        subDirectoryPath = VarDestPath;
                                                        if (!MessageClass.ISCatagorieWFldr)
                                                        {

                                                            subDirectoryPath = subDirectoryPath + "(" + counter.ToString() + ")";
                                                        }
                                                        else
                                                        {
                                                            break;
                                                        }
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        m_objLogFile.Error(CLASS_NAME + "2---->" + m_FuncName, ex1);
                                                    }
                                                }


                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            m_objLogFile.Error(CLASS_NAME + "3->" + m_FuncName, ex);
                                        }

                                    }

                                    // With folder naming on, DeleteEmptyFolders may remove the
                                    // shared category folder itself if it holds no files after the
                                    // save.
                                    saveCalendarAttachmentToDestFolder(objAppointmentItem, subDirectoryPath);
                                    DeleteEmptyFolders(subDirectoryPath);
                                }
                            }
                            else
                            {
                                return;
                            }


                        }


                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception not caught further in is logged here, and the appointment is
                // skipped without rethrowing.
                m_objLogFile.Error(CLASS_NAME + " ->" + m_FuncName, ex);
            }
        }

        /// <summary>
        /// Removes a folder that directly contains no files, but only when folder naming
        /// (chbNamingConFolr) is on. Files in subfolders are not counted, and errors are logged
        /// rather than thrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteEmptyFolders(string m_strFolderPath)
        {
            string m_ClsName = "WriterManager";
            string m_FuncName = "DeleteEmptyFolders";
            try
            {
                if (Directory.Exists(m_strFolderPath))
                {
                    string[] fil = Directory.GetFiles(m_strFolderPath);
                    // Only per-item naming folders are meant to be removed, so nothing is deleted
                    // while the option is off.
                    if (MessageClass.chbNamingConFolr)
                        if (fil.Length == 0)
                        {
                            try
                            {
                                if (Directory.Exists(m_strFolderPath))
                                {
                                    // Directory.Delete without the recursive flag throws for a
                                    // folder that still has subfolders, and that error is logged
                                    // by the inner catch.
                                    Directory.Delete(m_strFolderPath);
                                }

                            }
                            catch (Exception ee)
                            {
                                m_objLogFile.Error(m_ClsName + "=>" + m_FuncName, ee);
                            }

                        }

                }
            }
            catch (Exception ee)
            {
                // Errors from the existence check or the file listing end up here, and the folder
                // is left as it is.
                m_objLogFile.Error(m_ClsName + " ->" + m_FuncName + "=> While Get all file for delete folder", ee);
            }
        }

    }
}
