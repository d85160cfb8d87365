/*
 * Reads macOS Outlook task and note item files and turns each into a TaskItem or NoteItem that is
 * raised to subscribers through events. For notes, readAllNote walks the folders found under the
 * first given directory, decodes each .olk15Note file with readOlk15Note into a one-row DataTable,
 * copies that row into a NotesItem and passes it to ProcessSingleNote; tasks enter at
 * ProcessSingleTask after readDataTableForTask fills a TasksItem from its table. The Process
 * methods build the item ID, map properties, record each item's source file per parent folder
 * while a scan runs, apply any filter and call the raise methods. The raise methods resolve or
 * create the parent folder in m_objHshTable and m_objOlkFolders before firing the item event. Most
 * failures inside these methods are caught, logged through m_objLogger and reported as false or a
 * partial result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Text;
using System.Diagnostics;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using log4net;
using TORTEZA.SysReader2Helper;

namespace OLKFileReader
{
    /// <summary>
    /// Class to read Outlook 2016 MAC file has all public methods that
    /// makes the factory class of Outlook MAC File Reader.
    /// All public methods are defined in IReader2 interface.
    /// </summary>
    internal partial class OLKReader16 : IOLKReader
    {
        #region private method
        /// <summary>
        /// Below method is for Reading and fillin datatable for Outlook 2016 MAC Task FIle
        /// </summary>
        /// <param name="f_objDataTable"></param>
        /// <param name="ObjTask"></param>
        void readDataTableForTask(System.Data.DataTable f_objDataTable, ref TasksItem ObjTask)
        {
            // Copies the values of the table's last row into the given TasksItem, matching columns
            // to task fields by exact name. Columns whose names match no case are ignored, and
            // fields with no matching column keep their previous values.
            DataRow objRow;
            try
            {
                // If the table has no rows the index is -1, and a null table throws as well;
                // either way the outer catch logs it and the task is left unchanged.
                objRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                foreach (DataColumn item in objRow.Table.Columns)
                {
                    try
                    {
                        // A DBNull or empty value skips the column, so an empty value in the table
                        // never overwrites a value the TasksItem already holds.
                        if (objRow[item.ColumnName] == DBNull.Value || objRow[item.ColumnName].ToString() == null || objRow[item.ColumnName].ToString() == string.Empty)
                        {
                            continue;
                        }

                        switch (item.ColumnName)
                        {
                            case "ItemId":
                                ObjTask.ItemId = objRow[item.ColumnName].ToString();
                                break;
                            case "ParentId":
                                ObjTask.ParentId = objRow[item.ColumnName].ToString();
                                break;
                            case "Priority":
                                ObjTask.Priority = objRow[item.ColumnName].ToString();
                                break;
                            case "Subject":
                                ObjTask.Subject = objRow[item.ColumnName].ToString();
                                break;
                            case "Categories":
                                ObjTask.Categories = objRow[item.ColumnName].ToString();
                                break;
                            case "CreationTime":
                                // The date, bool and Int16 cases unbox the stored object directly,
                                // so the column must hold exactly that type; any other stored type
                                // throws InvalidCastException, which the inner catch logs before
                                // moving on to the next column.
                                ObjTask.CreationTime = (DateTime)objRow[item.ColumnName];
                                break;
                            case "LastModificationTime":
                                ObjTask.LastModificationTime = (DateTime)objRow[item.ColumnName];
                                break;
                            case "StartDate":
                                ObjTask.StartDate = (DateTime)objRow[item.ColumnName];
                                break;
                            case "DueDate":
                                ObjTask.DueDate = (DateTime)objRow[item.ColumnName];
                                break;
                            case "CompletedTime":
                                ObjTask.CompletedTime = (DateTime)objRow[item.ColumnName];
                                break;
                            case "RemainderTime":
                                ObjTask.RemainderTime = (DateTime)objRow[item.ColumnName];
                                break;
                            case "IsCompleted":
                                ObjTask.IsCompleted = (bool)objRow[item.ColumnName];
                                break;
                            case "TextBody":
                                ObjTask.TextBody = objRow[item.ColumnName].ToString();
                                break;
                            case "HtmlBody":
                                ObjTask.HtmlBody = objRow[item.ColumnName].ToString();
                                break;
                            case "NumberOfCategories":
                                ObjTask.NumberOfCategories = (Int16)(objRow[item.ColumnName]);
                                break;
                            case "RtfBody":
                                ObjTask.RtfBody = objRow[item.ColumnName].ToString();
                                break;
                        }

                    }
                    catch (Exception ex)
                    {
                        // The per-column catch keeps one bad value from stopping the remaining
                        // columns; the field it was meant for keeps its old value.
                        m_objLogger.Error(ex.Message);
                        m_objLogger.Error(ex.StackTrace.ToString());
                        continue;
                    }
                }
            }
            catch (Exception err)
            {
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
        }

        /// <summary>
        /// This method will process single task to Raise it to Main MailExaminer
        /// </summary>
        /// <param name="objTask"></param>
        /// <returns></returns>
        bool ProcessSingleTask(ref TasksItem objTask, uint p_TaskCount, GetParams p_objGetParams = null)
        {
            // The result is true only when the item was actually raised; a filter mismatch or any
            // exception yields false.
            bool blTaskRaised = false;
            TaskItem sysTasksItem = null;
            TaskID objTasksId = null;
            Dictionary<object, string> objDTSrcEMl=null;
            bool blFilterMatched = false;
            try
            {
                //Since we are going to map Outlook MAC task file contents 
                //to  SysTasksItem -> TORTEZA.SysMessagingItems
                //So creating the instance of SysTasksItem type
                sysTasksItem = new TaskItem();
                //Creating instance of SysTasksID class of TORTEZA.SysMessagingItems
                objTasksId = new TaskID(m_strReaderID, m_strMailBoxID, objTask.ParentId, objTask.ItemId, FolderType.olFolderTasks);

                // The ID built above ties the item to the reader, mailbox, parent folder and item
                // ID; raiseTaskFoundEvent later reaches its folder ID to set the folder type.
                sysTasksItem.Task_ID = objTasksId;
                sysTasksItem.m_objIPMClassType = IPMClassType.olIPM_Task;

                //Mapping all Outlook MAC Task file contents except attachment to SysTasksItem class object
                SysMapTaskProperties(ref sysTasksItem, ref objTask);

                //Mapping source of Task from table to store, with source folder
                if (m_blScanningIsInProgress == true)
                {
                    // While a scan is running, each task's source file path is recorded in
                    // m_dicMappingFlderToMail under its parent folder ID, in an inner dictionary
                    // keyed by the TaskID. The first task of a folder creates the inner
                    // dictionary; later tasks of that folder append to it.
                    if (!m_dicMappingFlderToMail.ContainsKey(objTask.ParentId))
                    {
                        objDTSrcEMl = new Dictionary<object, string>();
                        objDTSrcEMl.Add(objTasksId, objTask.TaskFilePath);
                        m_dicMappingFlderToMail.Add(objTask.ParentId, objDTSrcEMl);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(objTask.ParentId, out objDTSrcEMl);
                        // Dictionary.Add throws if an equal key is already in the inner
                        // dictionary; the outer catch then returns false and the task is not
                        // raised.
                        objDTSrcEMl.Add(objTasksId, objTask.TaskFilePath);
                    }
                }

                //Applying filter conditions if any
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                {
                    //Applying filter condition 
                    SysReader2CommanMethods objCommonMethodHelper = new SysReader2CommanMethods();
                    // The filter runs only when an object filter is present and its bIsEmailFilter
                    // flag is set. applyFilter sets blFilterMatched through ref, and a non-match
                    // leaves blTaskRaised false without raising anything; without such a filter
                    // the task is raised unfiltered.
                    objCommonMethodHelper.applyFilter(ref blFilterMatched, p_objGetParams, sysTasksItem, MailItemType.olTask);
                    if (blFilterMatched == true)
                    {
                        //Raising fetched task object/item to Main MailExaminer 
                        if (raiseTaskFoundEvent(ref sysTasksItem, ref objTask, p_TaskCount) == true)
                        {
                            blTaskRaised = true;
                        }
                    }
                }
                else //No filter object found
                {
                    //Raising fetched Tasks object/item to Main MailExaminer 
                    if (raiseTaskFoundEvent(ref sysTasksItem, ref objTask, p_TaskCount) == true)
                    {
                        blTaskRaised = true;
                    }
                }

            }
            catch (Exception err)
            {
                // Any failure above, including one in the source-path mapping, means the task is
                // reported as not raised.
                blTaskRaised = false;
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
            finally
            {
                sysTasksItem = null;
                objTasksId = null;
            }
            return blTaskRaised;
        }

        /// <summary>
        /// This method map Outlook MAC TAsk contents to SysTasksItem Type class
        /// </summary>
        /// <param name="sysTasksItem"></param>
        /// <param name="objTask"></param>
        void SysMapTaskProperties(ref TaskItem sysTasksItem, ref TasksItem objTask)
        {
            try
            {
                // DateTime.MinValue is treated as "not set": only dates later than it are copied,
                // so unset dates leave the TaskItem's own values in place. Complete is copied
                // unconditionally, while PercentComplete is set to 100 only for completed tasks.
                sysTasksItem.Complete = objTask.IsCompleted;              
                if (objTask.IsCompleted == true)
                {
                    sysTasksItem.PercentComplete = 100;
                }
                if (objTask.CompletedTime > DateTime.MinValue)
                {
                    sysTasksItem.DateCompleted = objTask.CompletedTime;
                }
                if (!string.IsNullOrEmpty(objTask.TaskFilePath))
                {
                    sysTasksItem.SourceFilePath = objTask.TaskFilePath;
                }
                if (!string.IsNullOrEmpty(objTask.Categories))
                {
                    // Trailing semicolons are stripped while inner separators are kept, e.g.
                    // "Red;Blue;" becomes "Red;Blue".
                    sysTasksItem.Categories = objTask.Categories.TrimEnd(';');
                }
                if (objTask.CreationTime > DateTime.MinValue)
                {
                    sysTasksItem.CreationTime = objTask.CreationTime;
                }
                if (objTask.LastModificationTime > DateTime.MinValue)
                {
                    sysTasksItem.LastModificationTime = objTask.LastModificationTime;
                }
                if (objTask.StartDate > DateTime.MinValue)
                {
                    sysTasksItem.StartDate = objTask.StartDate;
                }
                if (objTask.DueDate > DateTime.MinValue)
                {
                    sysTasksItem.DueDate = objTask.DueDate;
                }
                if (objTask.RemainderTime > DateTime.MinValue)
                {
                    sysTasksItem.ReminderTime = objTask.RemainderTime;
                    // A reminder counts as set only when a reminder time later than
                    // DateTime.MinValue was read.
                    sysTasksItem.ReminderSet = true;
                }
                if (!string.IsNullOrEmpty(objTask.Subject))
                {
                    sysTasksItem.Subject = objTask.Subject;
                }
                // HTML wins when HtmlBody contains, case-insensitively via ToUpper, "HTML",
                // "</FONT>", "</DIV>" or "</SPAN>"; for example "<div>Call back</div>" uppercases
                // to contain "</DIV>". An HtmlBody with none of these falls through to the RTF and
                // plain checks.
                if (!string.IsNullOrEmpty(objTask.HtmlBody) && (objTask.HtmlBody.ToUpper().Contains("HTML") || objTask.HtmlBody.ToUpper().Contains("</FONT>")
                    || objTask.HtmlBody.ToUpper().Contains("</DIV>") || objTask.HtmlBody.ToUpper().Contains("</SPAN>")))
                {
                    sysTasksItem.BodyFormat = (int)MESSAGE_BODY_FORMAT.olFormatHTML;
                    sysTasksItem.HTMLBody = objTask.HtmlBody;
                }
                else if (!string.IsNullOrEmpty(objTask.RtfBody) && objTask.RtfBody.ToUpper().Contains("{\\RTF"))
                {
                    // RTF is chosen only if no HTML marker matched and RtfBody contains "{\rtf" in
                    // any case, as in "{\rtf1\ansi ...".
                    sysTasksItem.BodyFormat = (int)MESSAGE_BODY_FORMAT.olFormatRichText;
                    sysTasksItem.RTFBody = objTask.RtfBody;
                }
                else
                {
                    // Plain text is the fallback, and TextBody is copied even when it is null or
                    // empty.
                    sysTasksItem.BodyFormat = (int)MESSAGE_BODY_FORMAT.olFormatPlain;
                    sysTasksItem.Body = objTask.TextBody;
                }
                //Completed / in progress / Not started
                if (sysTasksItem.Complete == true)
                {
                    // Status is chosen from the values now on sysTasksItem, so start and due dates
                    // that were not copied are compared as the TaskItem's own values. Completion
                    // takes priority over the dates.
                    sysTasksItem.Status = Status.Complete;
                }
                else if (sysTasksItem.DueDate > DateTime.Now && sysTasksItem.StartDate < DateTime.Now)
                {
                    // Example for an incomplete task: started yesterday and due tomorrow gives
                    // InProgress; starting next week gives NotStarted; a passed due date matches
                    // no branch and Status keeps its existing value.
                    sysTasksItem.Status = Status.InProgress;
                }
                else if (sysTasksItem.StartDate > DateTime.Now)
                {
                    sysTasksItem.Status = Status.NotStarted;
                }

                // An empty Priority leaves Priority and Importance untouched; "1" maps to Priority
                // 1 and Importance 2, "-1" to -1 and 0, and any other text, such as "0" or "5", to
                // 0 and 1.
                if (!string.IsNullOrEmpty(objTask.Priority))
                {

                    if (objTask.Priority == "1")//High Importance
                    {
                        sysTasksItem.Priority = 1;
                        sysTasksItem.Importance = 2;
                    }
                    else if (objTask.Priority == "-1")//Low Importance
                    {
                        sysTasksItem.Priority = -1;
                        sysTasksItem.Importance = 0;
                    }
                    else//normal
                    {
                        sysTasksItem.Priority = 0;
                        sysTasksItem.Importance = 1;
                    }
                }

            }
            catch (Exception err)
            {
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
        }
        Status GetStatus(TasksItem objTask)
        {
            return Status.Complete;
        }
        /// <summary>
        /// This method fore Rasing TaskFoundEvent to Main MailExaminer
        /// </summary>
        /// <param name="sysTasksItem"></param>
        /// <param name="objTask"></param>
        /// <param name="p_EventCount"></param>
        /// <returns></returns>
        bool raiseTaskFoundEvent(ref TaskItem sysTasksItem, ref TasksItem objTask, uint p_EventCount)
        {
            // Returns true once the folder bookkeeping is done and the event step is reached,
            // whether or not anyone subscribes to eventTaskFound; any exception returns false.
            bool blIsTaskRaised = false;
            try
            {

                // Sets the folder type on the ID's folder ID to the tasks value, whatever the
                // caller passed.
                sysTasksItem.Task_ID.m_objFolderID.m_FolderType = (int)FolderType.olFolderTasks;

                //Updating the Folder Path of Task
                if (m_objHshTable.ContainsKey(objTask.ParentId) == true)
                {
                    // Known parent: the path is the mailbox name followed by getFolderPath's
                    // result, wrapped in a leading and a trailing backslash.
                    sysTasksItem.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, objTask.ParentId) + "\\";
                    if (m_blScanningIsInProgress == true)
                    {
                        try
                        {
                            // During a scan the parent folder's item count is incremented and
                            // written back; if the folder cannot be found in m_objOlkFolders or is
                            // not a Folder, the empty catch discards the error and the count stays
                            // as it was.
                            Folder f = (Folder)m_objOlkFolders[objTask.ParentId];
                            f.FolderItemCount = f.FolderItemCount + 1;
                            m_objOlkFolders[objTask.ParentId] = f;
                        }
                        catch { }
                    }
                }
                else
                {
                    // Unknown parent: a folder is synthesized so the item still has a place in the
                    // tree. The counter is incremented first, so the first such folder is named
                    // "Recovered Folder(1)", and the counter is shared with raiseNoteFoundEvent,
                    // so numbering continues across tasks and notes.
                    f_RecoveredFolderCnt++;
                    FolderObj objFolderObj = new FolderObj();
                    objFolderObj.FolderId = objTask.ParentId;
                    objFolderObj.ParentFolderId = m_strMailBoxID;
                    objFolderObj.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    objFolderObj.FolderType = FolderType.olFolderTasks.ToString(); ;
                    // Registering the folder in m_objHshTable means later tasks with the same
                    // ParentId take the known-parent branch and only increment the count instead
                    // of creating another recovered folder.
                    m_objHshTable[objFolderObj.FolderId] = objFolderObj;

                    // The recovered folder sits directly under the mailbox, since its parent
                    // folder ID is m_strMailBoxID; its path is built with the same getFolderPath
                    // call and backslash wrapping as the known-parent branch.
                    Folder objFolder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, objFolderObj.FolderId), m_strMailBoxName,
                    m_strMailBoxID, objFolderObj.strFolderName);
                    //mapping other properties  
                    objFolder.m_folderPath = getFolderPath(ref m_objHshTable, objFolderObj.FolderId);
                    objFolder.m_FolderType = FolderType.olFolderTasks;
                    objFolder.m_folderPath = "\\" + m_strMailBoxName + objFolder.m_folderPath + "\\";
                    // The count starts at 1 for the item that caused the folder to be created.
                    objFolder.FolderItemCount = 1;
                    m_objOlkFolders[objFolder.m_objFolderID.m_strFolderID] = objFolder;
                    // eGetFolder fires before the item event below, so subscribers learn of the
                    // new folder before receiving an item placed in it.
                    if (eGetFolder != null)
                    {
                        eGetFolder(objFolder);
                    }
                }

                if (eventTaskFound != null)
                {
                    eventTaskFound(sysTasksItem);
                }

                blIsTaskRaised = true;
            }
            catch (Exception err)
            {
                blIsTaskRaised = false;
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
            return blIsTaskRaised;
        }

        /// <summary>
        /// Counts .olk15Task files in the folders that getDirectoryInfo returns for the first entry
        /// of p_Alldir; no other entry is looked at.
        /// </summary>
        short getAllTaskCount(DirectoryInfo[] p_Alldir)
        {
            short p_TaskCount = 0;

            FileInfo[] directoryFiles = null;

            DirectoryInfo[] directorys = p_Alldir;

            try
            {
                // An empty array throws here and the catch returns 0.
                string strPath = directorys[0].FullName;

                DirectoryInfo[] alldir = getDirectoryInfo(strPath);

                for (int cnt = 0; cnt < alldir.Length; cnt++)
                {
                    string strSearch = "*.olk15Task";
                    directoryFiles = getAllFiles(alldir[cnt].FullName, strSearch);
                    // Each folder's file count is added to the running total, so a failure in a
                    // later folder still returns the total of the earlier ones.
                    p_TaskCount += (short)directoryFiles.Length;
                }

            }
            catch (Exception err)
            {
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
            return p_TaskCount;

        }
        /// <summary>
        /// Reads every note file under the first entry of p_Alldir and reports progress between 10
        /// and 100 percent. Each file is decoded into a one-row table by readOlk15Note, copied into
        /// a NotesItem and handed to ProcessSingleNote; both loops stop early once m_blStopScanning
        /// is set.
        /// </summary>
        void readAllNote(DirectoryInfo[] p_Alldir)
        {
            DataTable f_objDataTable = null;

            uint TaskCount = 0;

            short p_TaskCount = 0;

            short currPercent = 0;

            DirectoryInfo[] directorys = p_Alldir;
            // Categories are loaded once, when m_dicCategories is empty, and before the try block,
            // so a failure there is not caught by this method.
            if (m_dicCategories.Count == 0)
            {
                m_readAllCategories();
            }
            try
            {
                // The total is taken before any file is read and drives the progress formula
                // below.
                p_TaskCount = (short)getAllNoteCount(directorys);

                String strPath = directorys[0].FullName;
                // m_NoteFolderPath is set to the directory that contains the first entry of
                // p_Alldir.
                m_NoteFolderPath = Path.GetDirectoryName(strPath);
                DirectoryInfo[] alldir = getDirectoryInfo(strPath);

                for (int cnt = 0; cnt < alldir.Length; cnt++)
                {
                    // The stop flag is checked before each folder and again before each file, so a
                    // stop request takes effect before the next file is opened.
                    if (m_blStopScanning)
                    {
                        break;
                    }

                    string strSearch = "*.olk15Note";
                    FileInfo[] directoryFiles = getAllFiles(alldir[cnt].FullName, strSearch);

                    foreach (FileInfo eachFile in directoryFiles)
                    {
                        if (m_blStopScanning)
                        {
                            break;
                        }
                        //read all contents in file attachment in datatable

                        f_objDataTable = readOlk15Note(eachFile.FullName);

                        // The file path is set before readDataTableForNote, so it is present even
                        // when the table yields no fields.
                        NotesItem objTask = new NotesItem();
                        objTask.NoteFilePath = eachFile.FullName;

                        readDataTableForNote(f_objDataTable, ref objTask);

                        // No GetParams are passed, so every note takes the unfiltered branch; the
                        // returned flag is ignored and the counter advances whether or not the
                        // note was raised.
                        ProcessSingleNote(ref objTask, TaskCount);

                        TaskCount++;

                        // Progress is scaled to 90 and offset by 10: with 40 notes, after the 20th
                        // note 20 * 90 / 40 + 10 = 55. Integer division truncates, so with 7 notes
                        // the first one gives 90 / 7 + 10 = 22.
                        currPercent = (short)((TaskCount * (uint)90) / p_TaskCount + 10);

                        // Progress is reported only when it rises above m_PreviousPercent, so
                        // equal or lower values do not call updateReaderPercent.
                        if (currPercent > m_PreviousPercent)
                        {
                            updateReaderPercent(currPercent);
                        }

                        f_objDataTable = null;
                    }
                }

            }
            catch (Exception err)
            {
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }

        }
        /// <summary>
        /// This method will process single Note to Raise it to Main MailExaminer
        /// </summary>
        /// <param name="objNote"></param>
        /// <returns></returns>
        bool ProcessSingleNote(ref NotesItem objNote, uint p_NoteCount, GetParams p_objGetParams = null)
        {
            // Works like ProcessSingleTask for notes: it builds the NoteID and NoteItem, maps
            // fields, records the source path during a scan, filters and raises; the result is
            // true only when the note was raised.
            bool blTaskRaised = false;
            NoteItem sysNotesItem = null;
            NoteID objNotesId = null;
            Dictionary<object, string> objDTSrcEMl = null;
            bool blFilterMatched = false;
            try
            {
                //Since we are going to map Outlook MAC Note file contents 
                //to  SysNotesItem -> TORTEZA.SysMessagingItems
                //So creating the instance of SysNotesItem type
                sysNotesItem = new NoteItem();
                //Creating instance of SysNotesID class of TORTEZA.SysMessagingItems
                objNotesId = new NoteID(m_strReaderID, m_strMailBoxID, objNote.ParentId, objNote.ItemId, FolderType.olFolderNotes);

                sysNotesItem.Note_ID = objNotesId;
                sysNotesItem.m_objIPMClassType = IPMClassType.olIPM_Note;

                //Mapping all Outlook MAC Note file contents except attachment to SysNotesItem class object
                SysMapNoteProperties(ref sysNotesItem, ref objNote);

                //Mapping source of Note from table to store, with source folder
                if (m_blScanningIsInProgress == true)
                {
                    // Same per-folder source mapping as for tasks; a repeated key in the inner
                    // dictionary makes Add throw, and the note is reported as not raised.
                    if (!m_dicMappingFlderToMail.ContainsKey(objNote.ParentId))
                    {
                        objDTSrcEMl = new Dictionary<object, string>();
                        objDTSrcEMl.Add(objNotesId, objNote.NoteFilePath);
                        m_dicMappingFlderToMail.Add(objNote.ParentId, objDTSrcEMl);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(objNote.ParentId, out objDTSrcEMl);
                        objDTSrcEMl.Add(objNotesId, objNote.NoteFilePath);
                    }
                }

                //Applying filter conditions if any
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null &&
                p_objGetParams.ObjectFilter.bIsEmailFilter == true)
                {
                    //Applying filter condition 
                    SysReader2CommanMethods objCommonMethodHelper = new SysReader2CommanMethods();
                    // Notes are filtered as MailItemType.olNote, and only when bIsEmailFilter is
                    // set.
                    objCommonMethodHelper.applyFilter(ref blFilterMatched, p_objGetParams, sysNotesItem, MailItemType.olNote);
                    if (blFilterMatched == true)
                    {
                        //Raising fetched note object/item to Main MailExaminer 
                        if (raiseNoteFoundEvent(ref sysNotesItem, ref objNote, p_NoteCount) == true)
                        {
                            blTaskRaised = true;
                        }
                    }
                }
                else //No filter object found
                {
                    //Raising fetched Notes object/item to Main MailExaminer 
                    if (raiseNoteFoundEvent(ref sysNotesItem, ref objNote, p_NoteCount) == true)
                    {
                        blTaskRaised = true;
                    }
                }

            }
            catch (Exception err)
            {
                blTaskRaised = false;
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
            finally
            {
                sysNotesItem = null;
                objNotesId = null;
            }
            return blTaskRaised;
        }
        /// <summary>
        /// This methd for Rasing NoteFoundEvent to Main MailExaminer
        /// </summary>
        /// <param name="sysNotesItem"></param>
        /// <param name="objNote"></param>
        /// <param name="p_EventCount"></param>
        /// <returns></returns>
        bool raiseNoteFoundEvent(ref NoteItem sysNotesItem, ref NotesItem objNote, uint p_EventCount)
        {
            bool blIsTaskRaised = false;
            try
            {
                // Mirrors raiseTaskFoundEvent with the notes folder type: known parents get their
                // path and, while scanning, an incremented count; unknown parents get a recovered
                // folder registered in both tables and announced through eGetFolder before
                // eventNoteFound fires.
                sysNotesItem.Note_ID.m_objFolderID.m_FolderType = (int)FolderType.olFolderNotes;
                //Updating the Folder Path of Note
                if (m_objHshTable.ContainsKey(objNote.ParentId) == true)
                {
                    sysNotesItem.FolderPath = "\\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, objNote.ParentId) + "\\";
                    if (m_blScanningIsInProgress == true)
                    {
                        try
                        {
                            Folder f = (Folder)m_objOlkFolders[objNote.ParentId];
                            f.FolderItemCount = f.FolderItemCount + 1;
                            m_objOlkFolders[objNote.ParentId] = f;
                        }
                        catch { }
                    }
                }
                else
                {
                    // Uses the same f_RecoveredFolderCnt as tasks, so a note's recovered folder
                    // may be "Recovered Folder(2)" when a task already produced the first one.
                    f_RecoveredFolderCnt++;
                    FolderObj objFolderObj = new FolderObj();
                    objFolderObj.FolderId = objNote.ParentId;
                    objFolderObj.ParentFolderId = m_strMailBoxID;
                    objFolderObj.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    objFolderObj.FolderType = FolderType.olFolderNotes.ToString(); ;
                    m_objHshTable[objFolderObj.FolderId] = objFolderObj;

                    Folder objFolder = new Folder(new FolderID(m_strReaderID, m_strMailBoxID, objFolderObj.FolderId), m_strMailBoxName,
                    m_strMailBoxID, objFolderObj.strFolderName);
                    //mapping other properties  
                    objFolder.m_folderPath = getFolderPath(ref m_objHshTable, objFolderObj.FolderId);
                    objFolder.m_FolderType = FolderType.olFolderNotes;
                    objFolder.m_folderPath = "\\" + m_strMailBoxName + objFolder.m_folderPath + "\\";
                    objFolder.FolderItemCount = 1;
                    m_objOlkFolders[objFolder.m_objFolderID.m_strFolderID] = objFolder;
                    if (eGetFolder != null)
                    {
                        eGetFolder(objFolder);
                    }
                }

                if (eventNoteFound != null)
                {
                    eventNoteFound(sysNotesItem);
                }

                blIsTaskRaised = true;
            }
            catch (Exception err)
            {
                blIsTaskRaised = false;
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
            return blIsTaskRaised;
        }

        /// <summary>
        /// This method map Outlook MAC Note contents to NotesItem Type class
        /// </summary>
        /// <param name="sysNotesItem"></param>
        /// <param name="objNote"></param>
        void SysMapNoteProperties(ref NoteItem sysNotesItem, ref NotesItem objNote)
        {
            // Copies only the source path, categories, creation and modification times, subject
            // and body; notes get no status, priority or reminder mapping. Dates equal to
            // DateTime.MinValue are treated as unset.
            try
            {
                if (!string.IsNullOrEmpty(objNote.NoteFilePath))
                {
                    sysNotesItem.SourceFilePath = objNote.NoteFilePath;
                }
                if (!string.IsNullOrEmpty(objNote.Categories))
                {
                    sysNotesItem.Categories = objNote.Categories.TrimEnd(';');
                }
                if (objNote.CreationTime > DateTime.MinValue)
                {
                    sysNotesItem.CreationTime = objNote.CreationTime;
                }
                if (objNote.LastModificationTime > DateTime.MinValue)
                {
                    sysNotesItem.LastModificationTime = objNote.LastModificationTime;
                }
                if (!string.IsNullOrEmpty(objNote.Subject))
                {
                    sysNotesItem.Subject = objNote.Subject;
                }
                // The body format is chosen with the same order and markers as for tasks: HTML
                // markers first, then "{\rtf", then plain TextBody.
                if (!string.IsNullOrEmpty(objNote.HtmlBody) && (objNote.HtmlBody.ToUpper().Contains("HTML") || objNote.HtmlBody.ToUpper().Contains("</FONT>")
                    || objNote.HtmlBody.ToUpper().Contains("</DIV>") || objNote.HtmlBody.ToUpper().Contains("</SPAN>")))
                {
                    sysNotesItem.BodyFormat = (int)MESSAGE_BODY_FORMAT.olFormatHTML;
                    sysNotesItem.HTMLBody = objNote.HtmlBody;
                }
                else if (!string.IsNullOrEmpty(objNote.RtfBody) && objNote.RtfBody.ToUpper().Contains("{\\RTF"))
                {
                    sysNotesItem.BodyFormat = (int)MESSAGE_BODY_FORMAT.olFormatRichText;
                    sysNotesItem.RTFBody = objNote.RtfBody;
                }
                else
                {
                    sysNotesItem.BodyFormat = (int)MESSAGE_BODY_FORMAT.olFormatPlain;
                    sysNotesItem.Body = objNote.TextBody;
                }

            }
            catch (Exception err)
            {
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Decodes one note file into a DataTable with a single row. The layout read here is an
        /// identifier count at offset 40, a table of fixed-size record descriptors, then the record
        /// data in descriptor order; each record is either stored under the column name from
        /// getColumnNameForNote or skipped by its size.
        /// </summary>
        System.Data.DataTable readOlk15Note(string p_strFilePath)
        {
            FileStream fstrm = null;

            BinaryReader reader = null;

            System.Data.DataTable myDataTable = null;
            ArrayList RecordInfos = null;

            // Descriptors are collected first because all of them come before the record data.
            RecordInfos = new ArrayList();// Recordinfo obj

            int noOfRecordInfo = 0;

            try
            {
                //Streaming olk15 .note file
                fstrm = new FileStream(p_strFilePath, FileMode.Open, FileAccess.Read);
                reader = new BinaryReader(fstrm);

                //datatable for whole file
                myDataTable = new System.Data.DataTable();
                //datarow for one record
                DataRow objRow = myDataTable.NewRow();

                #region get No of Identifiers
                // The identifier count sits at fixed offset 40; the 4-byte value after it and 4
                // more bytes are passed over, so descriptors start at offset 52.
                reader.BaseStream.Position = 40;

                noOfRecordInfo = 0;

                uint noOfIdentifiers = (uint)reader.ReadInt32();

                uint headElementSize = (uint)reader.ReadInt32();//unknown 
                long tempPosition = reader.BaseStream.Position;//

                reader.BaseStream.Position = reader.BaseStream.Position + 4;
                #endregion

                // Each descriptor is 8 bytes: one identifier byte, two padding bytes, one
                // data-type byte and a 4-byte size. With 3 identifiers the table spans offsets 52
                // to 75 and the first record starts at 76; a file ending inside this table makes
                // the read throw, and the outer catch returns the table without its row.
                for (int index = 0; index < noOfIdentifiers; index++)
                {
                    RecordInfo objRecInfo = new RecordInfo();
                    objRecInfo.Indentifier = reader.ReadByte();

                    //below 2bytes are reserved for padding 
                    reader.BaseStream.Position = reader.BaseStream.Position + 2;

                    objRecInfo.DataType = reader.ReadByte();
                    objRecInfo.Size = reader.ReadInt32();

                    // Inserting at the running count appends, keeping descriptors in file order,
                    // which the data loop relies on to pair each descriptor with its record.
                    RecordInfos.Insert(noOfRecordInfo++, objRecInfo);
                }

                for (int i = 0; i < RecordInfos.Count; i++)
                {
                    string strTempColumnString = string.Empty;
                    byte[] bytearry = null;

                    RecordInfo objRobj = (RecordInfo)RecordInfos[i];

                    string columnName = string.Empty;

                    // Column names are looked up only for paths containing ".olk15Note", compared
                    // case-sensitively; for any other path every record is skipped by size and the
                    // row holds no values.
                    if(p_strFilePath.Contains(".olk15Note"))
                    {
                        columnName = getColumnNameForNote(objRobj);
                    }

                    // Records without a column name are skipped by their size, keeping the reader
                    // aligned on the next record.
                    if (!string.IsNullOrEmpty(columnName))
                    {
                        switch (objRobj.DataType)
                        {
                            case (byte)0x3://32-bit Integer
                                {
                                    // The 32-bit case remembers its start and afterwards moves to
                                    // start plus Size, so it stays aligned when the identifier is
                                    // neither 0 nor 0x52 and nothing is read, and when the read
                                    // fails. Example: a record at 100 with Size 4 leaves the
                                    // position at 104.
                                    long recordStart = reader.BaseStream.Position;
                                    try
                                    {
                                        if (objRobj.Indentifier == 0 || objRobj.Indentifier == (byte)0x52)
                                        {
                                            int objValue = reader.ReadInt32();
                                            if (!myDataTable.Columns.Contains(columnName))
                                            {
                                                myDataTable.Columns.Add(columnName);
                                            }
                                            // The integer is stored as text, e.g. 1 becomes "1".
                                            objRow[columnName] = objValue.ToString();
                                        }
                                    }
                                    catch (Exception err)
                                    {
                                        m_objLogger.Error(err.StackTrace);
                                    }
                                    reader.BaseStream.Position = recordStart + objRobj.Size;
                                }
                                break;

                            case (byte)0x0001F://unicode Char Array
                                {
                                    try
                                    {

                                        // The bounded read advances the stream by the bytes it
                                        // returns, so the record is consumed before decoding and a
                                        // later failure in this case does not misalign the next
                                        // record.
                                        bytearry = readBoundedNoteBytes(reader, objRobj.Size);

                                        // The bytes are decoded as UTF-16 little-endian text.
                                        strTempColumnString = System.Text.Encoding.Unicode.GetString(bytearry, 0, bytearry.Length);

                                        // Only identifiers 0x37 and 0x38 create their column here;
                                        // for other identifiers the assignment below works only if
                                        // the column already exists, and otherwise its exception
                                        // is logged and the value dropped.
                                        if (objRobj.Indentifier == 0x37 || objRobj.Indentifier == 0x38)
                                        {
                                            if (!myDataTable.Columns.Contains(columnName))
                                            {
                                                myDataTable.Columns.Add(columnName);
                                            }
                                        }
                                        objRow[columnName] = strTempColumnString;
                                    }
                                    catch (Exception err)
                                    {
                                        m_objLogger.Error(err.StackTrace);
                                    }
                                }
                                break;

                            case (byte)0xD://32-bit interger array

                                {
                                    try
                                    {
                                        // For 0xD records whose identifier is not 0x80 the bytes
                                        // are consumed and nothing is stored.
                                        bytearry = readBoundedNoteBytes(reader, objRobj.Size);

                                        if (objRobj.Indentifier == 0x80) //Categories
                                        {
                                            // Categories are Size / 4 consecutive 32-bit IDs; Size
                                            // 12 yields IDs at byte offsets 0, 4 and 8 of the
                                            // record.
                                            byte categoryCount = (byte)(objRobj.Size / 4);
                                            int[] category = new int[categoryCount];

                                            for (byte count = 0; count < categoryCount; count++)
                                            {
                                                int value = BitConverter.ToInt32(bytearry, count * 4);
                                                category[count] = value;
                                            }
                                            if (!myDataTable.Columns.Contains(columnName))
                                            {
                                                myDataTable.Columns.Add(columnName);
                                            }
                                            // The IDs, the row and the table are handed to
                                            // readCategoriesForDataTable, which receives the row
                                            // and the table by ref.
                                            readCategoriesForDataTable(categoryCount, category, ref objRow, columnName, ref myDataTable);
                                        }
                                    }
                                    catch (Exception err)
                                    {
                                        m_objLogger.Error(err.StackTrace);
                                    }
                                }
                                break;

                            //for unix time
                            case (byte)0x4D:

                                try
                                {
                                    // 0x4D records are read whole and their first 8 bytes are
                                    // taken as a double that FromUnixTime converts; fewer than 8
                                    // bytes makes BitConverter throw, which is logged with the
                                    // record's bytes already consumed.
                                    bytearry = readBoundedNoteBytes(reader, objRobj.Size);

                                    DateTime value = FromUnixTime(BitConverter.ToDouble(bytearry, 0));

                                    if (!myDataTable.Columns.Contains(columnName))
                                    {
                                        // Date columns are created typed as DateTime, while
                                        // Columns.Add(name) elsewhere creates string columns;
                                        // readDataTableForTask's direct DateTime unboxing depends
                                        // on such typed columns.
                                        DataColumn dc = new DataColumn(columnName, typeof(DateTime));
                                        myDataTable.Columns.Add(dc);
                                    }
                                    objRow[columnName] = value;
                                }
                                catch (Exception err)
                                {
                                    m_objLogger.Error(err.StackTrace);
                                }
                                break;

                            default:
                                // Unknown data types are skipped by their declared size.
                                reader.BaseStream.Position = reader.BaseStream.Position + objRobj.Size;
                                break;
                        }
                    }
                    else
                    {
                        reader.BaseStream.Position = reader.BaseStream.Position + objRobj.Size;
                    }

                }
                //for last rec
                myDataTable.Rows.Add(objRow);


            }
            catch (Exception err)
            {
                // An error outside the per-record catches leaves the row unadded, so the returned
                // table has no rows; if the file could not be opened, no table was created and
                // null is returned.
                m_objLogger.Error(err.Message);
                m_objLogger.Error(err.StackTrace.ToString());
            }
            finally
            {
                // Disposing the FileStream closes the file; the BinaryReader wrapping that stream
                // is only dropped.
                if (fstrm != null)
                {
                    fstrm.Dispose();
                    fstrm = null;
                }
                if (reader != null)
                {
                    reader = null;
                }
                if (RecordInfos != null)
                {
                    RecordInfos.Clear();
                    RecordInfos = null;
                }
            }

            return myDataTable;
        }

        /// <summary>
        /// Reads a record of the given size, never requesting more bytes than remain in the stream
        /// </summary>
        private static byte[] readBoundedNoteBytes(BinaryReader p_reader, int p_size)
        {
            // Clamps the request to the bytes left, so a size field larger than the rest of the
            // file reads only what exists: at position 90 of a 100-byte stream, a size of 20 reads
            // 10 bytes. If the position is past the end, remaining is negative and 0 bytes are
            // read.
            long remaining = p_reader.BaseStream.Length - p_reader.BaseStream.Position;
            if (p_size > remaining)
            {
                p_size = (int)Math.Max(0L, remaining);
            }
            return p_reader.ReadBytes(p_size);
        }

        #endregion
    }
}
