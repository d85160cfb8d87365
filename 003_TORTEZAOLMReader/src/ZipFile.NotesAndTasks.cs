/*
 * Reads note and task items out of XML entries inside the archive named by FileName, in two
 * phases. The scan methods, createNote and CreateTasks, parse every note or task node of an entry
 * and give each a new GUID-based ID. They raise m_evtNoteFound or m_evtTaskFound, and store a
 * Hashtable from each item's unique ID to its 1-based node position in a ZipFileObjectEntry, filed
 * in m_objFolderWiseList by folder ID and entry file name. The on-demand methods later reopen
 * FileName, reread the same byte range, reparse it and use that position to rebuild a single item.
 * Both phases share the folder path rule, the XML load fallback and the m_bStopProcess checks, and
 * the scan and on-demand methods catch and log failures through m_objLogFile, so callers get no
 * exception. The remaining helpers read element text, attributes and dates, replace characters,
 * and turn an embedded attachment into a mail object through a temporary file.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;

using Logger;
namespace TORTEZA.OLMReader
{
    public partial class ZipFile
    {
        #region Methods

        /// <summary>
        /// Rebuilds one note that createNote found earlier: it reopens the archive, rereads the
        /// entry recorded in p_objZipFileEntry and reparses it. It then fills p_oNote from the node
        /// whose 1-based position createNote stored under the note's unique ID. The NoteID passed
        /// in must be the one created during the scan, since a new GUID is made on every scan and
        /// only that ID is in m_objIdList.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createNoteOnDemand(ZipFileObjectEntry p_objZipFileEntry, NoteID p_oNoteId, ref NoteItem p_oNote)
        {
            string CLASS_METHOD = "createNote";
            string data = null;
            XmlDocument xmlDoc = null;
            string message = null;
            string strFolderPath = null;
            XmlNodeList notes = null;
            FileStream objZipFileStream = null;
            try
            {
                //if user request to stop process or close the application
                //fr users convenience we return from this point to stop
                //further processing
                if (m_bStopProcess) { return; }

                // This method opens its own read-only stream on the archive and closes it in
                // finally, unlike the scan methods, which read from a stream the caller owns.
                objZipFileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                // The offsets are the ones recorded for the entry during the scan, so the text
                // read here is the same XML that createNote parsed.
                data = readData(objZipFileStream, p_objZipFileEntry.m_objZipOffsetEntry.StartOffset, p_objZipFileEntry.m_objZipOffsetEntry.EndOffset);
                // On empty or missing text the note is left as passed in, without an ID or folder
                // path.
                if (string.IsNullOrEmpty(data))
                {
                    return;
                }
                xmlDoc = new XmlDocument();
                Hashtable m_objTaskHashTable = new Hashtable();
                // For an entry named "Accounts/Work/Notes/notes.xml" this yields the folder part
                // "Accounts/Work/Notes", which may come back with backslashes that the next step
                // turns into slashes.
                message = Path.GetDirectoryName(p_objZipFileEntry.m_objZipOffsetEntry.FileName);
                if (message.Contains("\\"))
                {
                    message = message.Replace("\\", "/");
                }
                // When the path starts with "local/" in any case, the whole path is lowercased and
                // the prefix is replaced by a space that Trim removes, so "Local/Notes" becomes
                // "notes".
                if (message.ToLower().StartsWith("local/"))
                {
                    message = message.ToLower().Replace("local/", " ").Trim();
                }

                // Runs on the already stripped text, so "Accounts/Work/Notes" becomes
                // "work/notes"; a path with neither prefix keeps its case.
                if (message.ToLower().StartsWith("accounts/"))
                {
                    message = message.ToLower().Replace("accounts/", " ").Trim();
                }

                strFolderPath = message;
                if (strFolderPath.Contains("/"))
                {
                    strFolderPath = strFolderPath.Replace("/", "\\");
                }
                // Builds a backslash path rooted at the mailbox name, so "work/notes" in mailbox
                // Box becomes "\\Box\work\notes\".
                strFolderPath = @"\\" + m_objMailbox.m_strMailboxName + @"\" + strFolderPath + @"\";
                // The folder path is set before parsing, so it stays on the note even if the XML
                // load or the node lookup fails.
                p_oNote.FolderPath = strFolderPath;
                strFolderPath = null;
                try
                {
                    //this has been done to avoid 
                    //xml format expecution
                    xmlDoc.LoadXml(data);
                }
                catch
                {
                    // When the first load fails, every "]>" is rewritten to "]/>" and the load is
                    // tried once more on the altered text.
                    try
                    {
                        //this has been done to avoid 
                        //xml format expecution
                        data = data.Replace("]>", "]/>");
                        xmlDoc.LoadXml(data);
                    }
                    catch (Exception e)
                    {
                        // If the second load also fails, the document stays empty and the lookup
                        // below finds no note nodes.
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Read Xml]", e);
                    }

                }
                // The list is in document order, the same order in which createNote counted
                // positions.
                notes = xmlDoc.GetElementsByTagName("note");
                try
                {
                    p_oNote.Note_ID = p_oNoteId;
                    p_oNote.m_objIPMClassType = IPMClassType.NoteItem;                                       
                    string uid = p_oNoteId.GetUniqueID();
                    // The stored value is the note's 1-based position; an ID missing from the map
                    // gives null, and unboxing it to int throws, which the catch below logs,
                    // leaving the note with only its ID, class type and folder path.
                    int index = (int)p_objZipFileEntry.m_objIdList[uid];
                    uid = null;                    
                    // Converts the 1-based position to a list index: position 3 selects notes[2].
                    XmlNode note = notes[index - 1];
                    this.processSingleNote(note, ref p_oNote);
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, e);
                }
                return;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, e);
                return;
            }
            finally
            {
                // Runs on every exit, including the early returns, so the stream is closed
                // whenever it was opened.
                if (objZipFileStream != null)
                {
                    objZipFileStream.Close();
                }
                data = null;
                xmlDoc = null;
                message = null;
                strFolderPath = null;
                notes = null;
            }

        }


        /// <summary>
        /// Parses one note XML entry, reports each note through m_evtNoteFound as it is built, and records the
        /// 1-based position of every note under its uid so createNoteOnDemand can reload it later.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createNote(FileStream p_objZipFileStream, ZipEntryOffset p_oOffsetEntry)
        {
            string CLASS_METHOD = "createNote";
            string data = null;
            XmlDocument xmlDoc = null;
            Hashtable m_objTaskHashTable = null;
            string message = null;
            FolderID id = null;
            FolderID folderId = null;
            string strFolderPath = null;
            string guidStr = null;
            NoteID noteId = null;
            NoteItem note = null;
            ZipFileObjectEntry objNoteEntry = null;
            string pstFilePath = null;
            try
            {
                //if user request to stop process or close the application
                //fr users convenience we return from this point to stop
                //further processing
                if (m_bStopProcess) { return; }

                // The stream belongs to the caller and is not closed here; only this entry's byte
                // range is read from it.
                data = readData(p_objZipFileStream, p_oOffsetEntry.StartOffset, p_oOffsetEntry.EndOffset);
                if (string.IsNullOrEmpty(data))
                {
                    return;
                }
                xmlDoc = new XmlDocument();
                // Counts note nodes so each gets its 1-based position; it starts at 0 and is
                // raised before the node is processed.
                int Taskid = 0;
                m_objTaskHashTable = new Hashtable();
                message = Path.GetDirectoryName(p_oOffsetEntry.FileName);
                if (message.Contains("\\"))
                {
                    message = message.Replace("\\", "/");
                }
                if (message.ToLower().StartsWith("local/"))
                {
                    message = message.ToLower().Replace("local/", " ").Trim();
                }

                if (message.ToLower().StartsWith("accounts/"))
                {
                    message = message.ToLower().Replace("accounts/", " ").Trim();
                }
                
                // The folder ID returned here goes into every NoteID and is the key under which
                // the entry is filed in m_objFolderWiseList.
                folderId = FindFolder(message, ref id, FolderType.NoteFolder);
                strFolderPath = message;
                if (strFolderPath.Contains("/"))
                {
                    strFolderPath = strFolderPath.Replace("/", "\\");
                }
                strFolderPath = @"\\" + m_objMailbox.m_strMailboxName + @"\" + strFolderPath + @"\";

               

                try
                {
                    //this has been done to avoid 
                    //xml format expecution
                    xmlDoc.LoadXml(data);
                }
                catch
                {
                    try
                    {
                        //this has been done to avoid 
                        //xml format expecution
                        data = data.Replace("]>", "]/>");
                        xmlDoc.LoadXml(data);
                    }
                    catch (Exception e)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Read Xml]", e);
                    }

                }
                // Nodes are visited in document order, the order createNoteOnDemand indexes into.
                foreach (XmlNode eachNote in xmlDoc.GetElementsByTagName("note"))
                {
                    try
                    {
                        //if user request to stop process or close the application
                        //fr users convinience we return from this point to stop
                        //further processing
                        if (m_bStopProcess) { break; }
                        // Raised before processing, so a note that throws still uses up its
                        // position and later notes keep positions that match their nodes; with
                        // three nodes the positions are 1, 2 and 3 even if the second fails.
                        Taskid++;
                        // A new GUID per note means IDs differ on every scan; the map filled below
                        // is what links an ID to its node.
                        guidStr = System.Guid.NewGuid().ToString();
                        noteId = new NoteID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, folderId.m_strFolderID, guidStr);
                        note = new NoteItem();
                        note.Note_ID = noteId;
                        note.m_objIPMClassType = IPMClassType.NoteItem;
                        note.FolderPath = strFolderPath;
                        this.processSingleNote(eachNote, ref note);
                        string uid = noteId.GetUniqueID();
                        // The uid is recorded only after processSingleNote returns, so a note that
                        // failed to parse has no map entry and cannot be reloaded on demand.
                        m_objTaskHashTable.Add(uid, Taskid);
                        uid = null;
                        // The handler is called only when one is attached, and receives the fully
                        // parsed note.
                        if (m_evtNoteFound != null)
                        {
                            m_evtNoteFound.Invoke(note);
                        }
                    }
                    catch (Exception e)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Main Method]", e);
                    }
                }
                // The entry ties the byte range, folder ID and position map together; it is filed
                // even when the stop flag broke the loop, holding positions only for the notes
                // handled so far.
                objNoteEntry = new ZipFileObjectEntry(p_oOffsetEntry, null, folderId, m_objTaskHashTable);
                pstFilePath = p_oOffsetEntry.FileName;
                // Entries are grouped per folder ID, with one ObjectList per folder and, inside
                // it, one entry per XML file name; a folder seen for the first time gets a new
                // list marked as a note folder.
                if (m_objFolderWiseList.ContainsKey(folderId.m_strFolderID))
                {
                    m_objFolderWiseList[folderId.m_strFolderID].m_objListNote.Add(pstFilePath, objNoteEntry);
                }
                else
                {
                    ObjectList objFolderObjectList = new ObjectList();
                    objFolderObjectList.folderType = FolderType.NoteFolder;
                    objFolderObjectList.m_objListNote.Add(pstFilePath, objNoteEntry);
                    m_objFolderWiseList.Add(folderId.m_strFolderID, objFolderObjectList);
                    objFolderObjectList = null;
                }
                objNoteEntry = null;
                pstFilePath = null;
                return;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, e);
                return;
            }
            finally
            {
                data = null;
                xmlDoc = null;
                // Nulling this local leaves the table intact, since the filed entry still refers
                // to it.
                m_objTaskHashTable = null;
                message = null;
                id = null;
                folderId = null;
                strFolderPath = null;
                guidStr = null;
                noteId = null;
                note = null;
            }
        }

        /// <summary>
        /// this method iterates through the opf files and extract
        /// required information 
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateTasks(FileStream zipFile)
        {
            string CLASS_METHOD = "CreateTasks";
            FolderID id = null;
            int index = 0;
            TaskID taskId = null;
            TaskItem task = null;
            // Maps each task's unique ID to its 1-based node position, as createNote does for
            // notes; it ends up in the entry filed below.
            Hashtable m_objTaskHashTable = new Hashtable();
            XmlDocument xmlDoc = null;
            string data = null;
            FolderID foldId = null;
            string guidStr = null;
            string message = null;
            string strFolderPath = null;
            ZipFileObjectEntry objTaskEntry = null;
            string pstFilePath = null;
            try
            {
                //if user request to stop process or close the application
                //fr users convenience we return from this point to stop
                //further processing
                if (m_bStopProcess) { return; }

                // Offsets and file name come from the m_objTaskXML field, not a parameter, so this
                // reads whichever task entry that field holds; the stream is the caller's and
                // stays open.
                data = readData(zipFile, m_objTaskXML.StartOffset, m_objTaskXML.EndOffset);
                if (string.IsNullOrEmpty(data))
                {
                    return;
                }
                xmlDoc = new XmlDocument();
                try
                {
                    //this has been done to avoid 
                    //xml format expecution
                    xmlDoc.LoadXml(data);
                }
                catch
                {
                    try
                    {
                        //this has been done to avoid 
                        //xml format expecution
                        data = data.Replace("]>", "]/>");
                        xmlDoc.LoadXml(data);
                    }
                    catch (Exception e)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Read Xml]", e);
                    }

                }
                // Tasks are taken by tag name in document order, the order CreateTaskOnDemand
                // indexes into.
                XmlNodeList taskNodes = xmlDoc.GetElementsByTagName("task");

                //this below portion is to set folder name
                message = Path.GetDirectoryName(m_objTaskXML.FileName);
                if (message.Contains("\\"))
                {
                    message = message.Replace("\\", "/");
                }
                if (message.ToLower().StartsWith("local/"))
                {
                    message = message.ToLower().Replace("local/", " ").Trim();
                }

                if (message.ToLower().StartsWith("accounts/"))
                {
                    message = message.ToLower().Replace("accounts/", " ").Trim();
                }
                // The task folder's ID goes into every TaskID and is the key for
                // m_objFolderWiseList below.
                foldId = FindFolder(message, ref id, FolderType.TaskFolder);
                strFolderPath = message;
                if (strFolderPath.Contains("/"))
                {
                    strFolderPath = strFolderPath.Replace("/", "\\");
                }
                // As in the note path, the backslash form of the folder is used here. For example
                // "Local/Tasks" gives "\\Box\tasks\".
                strFolderPath = @"\\" + m_objMailbox.m_strMailboxName + @"\" + strFolderPath + @"\";

                foreach (XmlNode eachTask in taskNodes)
                {
                    try
                    {
                        //if user request to stop process or close the application
                        //fr users convenience we return from this point to stop
                        //further processing
                        if (m_bStopProcess) { break; }
                        // As in createNote, the position is raised before processing, so node k
                        // always gets position k even when an earlier task failed.
                        index++;
                        guidStr = System.Guid.NewGuid().ToString();
                        taskId = new TaskID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID, foldId.m_strFolderID, guidStr);
                        task = new TaskItem();
                        task.Task_ID = taskId;
                        task.m_objIPMClassType = IPMClassType.Task;
                        task.FolderPath = strFolderPath;
                        ProcessingSingleTaskNode(eachTask, ref task);
                        string uid = taskId.GetUniqueID();
                        // Added only after ProcessingSingleTaskNode returns, so a task whose
                        // processing threw has no entry and cannot be reloaded.
                        m_objTaskHashTable.Add(uid, index);
                        uid = null;
                        if (m_evtTaskFound != null)
                        {
                            m_evtTaskFound.Invoke(task);
                        }
                    }
                    catch (Exception e)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Main Method]", e);
                    }

                }
                // Filed after the loop under the task folder's ID and the entry's file name;
                // CreateTaskOnDemand later reads the map back from this entry.
                objTaskEntry = new ZipFileObjectEntry(m_objTaskXML, null, foldId, m_objTaskHashTable);
                pstFilePath = m_objTaskXML.FileName;
                if (m_objFolderWiseList.ContainsKey(foldId.m_strFolderID))
                {
                    m_objFolderWiseList[foldId.m_strFolderID].m_objListTask.Add(pstFilePath, objTaskEntry);
                }
                else
                {
                    // A folder seen for the first time gets its own ObjectList marked as a task
                    // folder.
                    ObjectList objFolderObjectList = new ObjectList();
                    objFolderObjectList.folderType = FolderType.TaskFolder;
                    objFolderObjectList.m_objListTask.Add(pstFilePath, objTaskEntry);
                    m_objFolderWiseList.Add(foldId.m_strFolderID, objFolderObjectList);
                    objFolderObjectList = null;
                }
                objTaskEntry = null;
                pstFilePath = null;
                return;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, e);
                return;
            }
            finally
            {
                id = null;
                taskId = null;
                task = null;
                m_objTaskHashTable = null;
                data = null;
                foldId = null;
                xmlDoc = null;
                guidStr = null;
                message = null;
            strFolderPath = null;
            }

        }

        /// <summary>
        /// this method reads data from pst file between the specified offsets to retrieve
        /// individual tasks and then passes data to processing method
        /// </summary>
        /// <param name="p_objZipFileEntry"></param>
        /// <param name="p_objTaskId"></param>
        /// <param name="p_objTask"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateTaskOnDemand(ZipFileObjectEntry p_objZipFileEntry, TaskID p_objTaskId, ref TaskItem p_objTask)
        {
            string CLASS_METHOD = "CreateTaskOnDemand";
            int index = 0;
            TaskID taskId = null;
            FileStream objZipFileStream = null;
            string data = null;
            XmlDocument xmlDoc = null;
            try
            {
                //if user request to stop process or close the application
                //fr users convenience we return from this point to stop
                //further processing
                if (m_bStopProcess) { return; }

                // Opens a separate read-only stream for this one task; finally closes it on every
                // exit once it was opened.
                objZipFileStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
                data = readData(objZipFileStream, p_objZipFileEntry.m_objZipOffsetEntry.StartOffset, p_objZipFileEntry.m_objZipOffsetEntry.EndOffset);
                if (string.IsNullOrEmpty(data))
                {
                    return;
                }
                xmlDoc = new XmlDocument();
                
                try
                {
                    //this has been done to avoid 
                    //xml format expecution
                    xmlDoc.LoadXml(data);
                }
                catch
                {
                    try
                    {
                        //this has been done to avoid 
                        //xml format expecution
                        data = data.Replace("]>", "]/>");
                        xmlDoc.LoadXml(data);
                    }
                    catch (Exception e)
                    {
                        m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Read Xml]", e);
                    }

                }
                // After a failed second load this list is empty, and its indexer returns null for
                // any position.
                XmlNodeList taskNodes = xmlDoc.GetElementsByTagName("task");

                //this below portion is to set folder name
                string strData = Path.GetDirectoryName(p_objZipFileEntry.m_objZipOffsetEntry.FileName);
                if (strData.Contains("\\"))
                {
                    strData = strData.Replace("\\", "/");
                }
                if (strData.ToLower().StartsWith("local/"))
                {
                    strData = strData.ToLower().Replace("local/", " ").Trim();
                }

                if (strData.ToLower().StartsWith("accounts/"))
                {
                    strData = strData.ToLower().Replace("accounts/", " ").Trim();
                }
                string strFolderPath = strData;
                if (strFolderPath.Contains("/")) { strFolderPath = strFolderPath.Replace("/", "\\"); }
                // Same path rule as CreateTasks, so a reloaded task carries the same folder path
                // it had during the scan.
                strFolderPath = @"\\" + m_objMailbox.m_strMailboxName + @"\" + strFolderPath + @"\";

                try
                {
                    index++;                    
                    p_objTask.Task_ID = p_objTaskId;
                    p_objTask.m_objIPMClassType = IPMClassType.Task;
                    p_objTask.FolderPath = strFolderPath;
                    strFolderPath = null;
                    string uid = p_objTaskId.GetUniqueID();
                    // The value is the 1-based position CreateTasks stored; an unknown ID makes
                    // the unboxing throw, and the catch below logs it, leaving the task with only
                    // its ID, class type and folder path.
                    int taskIndex = (int)p_objZipFileEntry.m_objIdList[uid];
                    uid = null;
                    // Position 1 maps to taskNodes[0].
                    XmlNode eachTask = taskNodes[taskIndex - 1];
                    this.ProcessingSingleTaskNode(eachTask, ref p_objTask);
                }
                catch (Exception e)
                {
                    m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, e);
                }
                return;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "[Main Method]", e);
                return;
            }
            finally
            {
                if (objZipFileStream != null)
                {
                    objZipFileStream.Close();
                }
                taskId = null;
                objZipFileStream = null;
                data = null;
                xmlDoc = null;
            }


        }

        /// <summary>
        /// this method takes one single task node (taskNode) and reads the properties
        /// and copies to taskItem object
        /// </summary>
        /// <param name="p_objTaskNode"></param> to copy node xml into messagestore item.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessingSingleTaskNode(XmlNode p_objTaskNode, ref TaskItem p_objTaskItem)
        {
            string CLASS_METHOD = "ProcessingSingleTaskNode";
            string taskSubject = string.Empty;
            string recValueRetrieved = string.Empty;
            XmlElement taskElement = null;
            TimeZone zone = TimeZone.CurrentTimeZone;

            try
            {
                //if user request to stop process or close the application
                //fr users convenience we return from this point to stop
                //further processing
                if (m_bStopProcess) { return; }
                //By default it will reset to 0.0, so in case of CST/TORTEZA time, it will again add
                //the clock settings which is not req
                m_strTimeToReturn = "0.0";
                // The cast throws when the node is not an element; the outer catch then logs it
                // with an empty subject.
                taskElement = ((XmlElement)(p_objTaskNode));
                // Subject is read first so that the error log entry in the catch can name the
                // task.
                taskSubject = RetrieveProperties("OPFTaskCopyName", taskElement);
                p_objTaskItem.Subject = taskSubject;
                // The plain text note goes to Body and the formatted one to HTMLBody.
                p_objTaskItem.Body = RetrieveProperties("OPFTaskCopyNotePlain", taskElement);
                p_objTaskItem.HTMLBody = RetrieveProperties("OPFTaskCopyNote", taskElement);

                // Each date is set only when its element has text; readHeaderDateValues converts
                // it to local time and returns text, which is parsed back into a DateTime here.
                if (RetrieveProperties("OPFTaskCopyStartDateTime", taskElement) != "")
                {
                    p_objTaskItem.StartDate = Convert.ToDateTime(readHeaderDateValues("OPFTaskCopyStartDateTime", taskElement));
                }
                if (RetrieveProperties("OPFTaskCopyCompletedDateTime", taskElement) != "")
                {
                    // A completion date also marks the task complete with status Completed;
                    // without it Complete and Status keep their defaults.
                    p_objTaskItem.DateCompleted = Convert.ToDateTime(readHeaderDateValues("OPFTaskCopyCompletedDateTime", taskElement));
                    p_objTaskItem.Complete = true;
                    p_objTaskItem.Status = Status.Completed;
                }

                if (RetrieveProperties("OPFTaskCopyDueDateTime", taskElement) != "")
                {
                    p_objTaskItem.DueDate = Convert.ToDateTime(readHeaderDateValues("OPFTaskCopyDueDateTime", taskElement));
                }

                // This conversion sits outside the inner try, so priority text that is not a
                // number ends the method through the outer catch, before the reminder, categories
                // and recurrence are read.
                int priorityval = Convert.ToInt32(RetrieveProperties("OPFTaskGetPriority", taskElement));
                try
                {
                    switch (priorityval)
                    {
                        //High Priority in Outlook is = 2; Low is =0; default is =1
                        //But in OLM its High =2; Low =4; default = 3.
                        case 2:
                            // Priority goes from 1 for high through 0 to -1 for low; any value
                            // other than 2, 3 or 4 leaves both Importance and Priority unchanged.
                            p_objTaskItem.Importance = 2;
                            p_objTaskItem.Priority = 1;
                            break;
                        case 3:
                            p_objTaskItem.Importance = 1;
                            p_objTaskItem.Priority = 0;
                            break;
                        case 4:
                            p_objTaskItem.Importance = 0;
                            p_objTaskItem.Priority = -1;
                            break;
                    }
                }
                catch
                {
                }

                if (RetrieveProperties("OPFTaskCopyReminderTime", taskElement) != "")
                {
                    p_objTaskItem.ReminderTime = Convert.ToDateTime(readHeaderDateValues("OPFTaskCopyReminderTime", taskElement));
                }

                string strFinalCategories = "";
                //Get the category of the tasks.
                XmlNodeList nodeChildCategories = taskElement.Clone().SelectNodes("//OPFTaskCopyCategoryList//category");
                // The first category's name is set first; the loop below replaces it with the full
                // list whenever any category has a name.
                if (nodeChildCategories != null && nodeChildCategories.Count > 0 && nodeChildCategories[0].Attributes["OPFCategoryCopyName"].Value != null)
                {
                    p_objTaskItem.Categories = nodeChildCategories[0].Attributes["OPFCategoryCopyName"].Value;
                }

                XmlNode taskCategories = taskElement.Clone().SelectSingleNode("//OPFTaskCopyCategoryList");

                if (taskCategories != null)
                {
                    // Each child that has the attribute adds "name," to the text, so categories A
                    // and B give "A,B," and the trim below makes it "A,B".
                    foreach (XmlNode category in taskCategories)
                    {
                        if (category.Attributes["OPFCategoryCopyName"] != null)
                        {
                            strFinalCategories = strFinalCategories + category.Attributes["OPFCategoryCopyName"].Value + ",";
                        }
                    }
                }

                if (!string.IsNullOrEmpty(strFinalCategories))
                {
                    p_objTaskItem.Categories = strFinalCategories.TrimEnd(new char[] { ',' });
                }

                //Set the recurring property for the task
                if (taskElement.GetElementsByTagName("OPFRecurrencePatternType")[0] != null)
                {
                    //value retrieval uses try catch which evaluates index out of bounds exceptions too
                    recValueRetrieved = RetrieveProperties("OPFRecurrencePatternType", taskElement);
                }
                // The pattern text is fetched only when its element exists; otherwise the task
                // stays non-recurring and no recurrence object is set.
                if (recValueRetrieved != "" && recValueRetrieved != null)
                {
                    Recurrence recurrence = new Recurrence();
                    RecProperties rp = new RecProperties();
                    // Same text as recValueRetrieved, read a second time.
                    string recPatternValue = RetrieveProperties("OPFRecurrencePatternType", taskElement);
                    p_objTaskItem.IsRecurring = true;
                    recurrence.MoveRecurrence = MoveRecurrence.Off;
                    if ((!string.IsNullOrEmpty(recPatternValue)) && (recPatternValue != null))
                    {
                        // Each known pattern name picks the matching RecType, lets
                        // getTaskRecurrence fill rp for that pattern, and copies rp into the
                        // pattern object; an unknown name leaves the task marked recurring with no
                        // pattern object but with the dates and duration below.
                        if (recPatternValue == "OPFRecurrencePatternAbsoluteYearly")
                        {
                            recurrence.RecurrencePattern = RecType.RecYearly;
                            getTaskRecurrence(taskElement, ref rp, RecPattern.AbsoluteYearly);
                            Yearly yearlyRecP = new Yearly();
                            setAbsoluteYearlyRecurrence(rp, ref yearlyRecP);
                            recurrence.YearlyRecurrence = yearlyRecP;
                            yearlyRecP = null;
                        }
                        else if (recPatternValue == "OPFRecurrencePatternRelativeYearly")
                        {
                            recurrence.RecurrencePattern = RecType.RecYearly;
                            getTaskRecurrence(taskElement, ref rp, RecPattern.RelativeYearly);
                            Yearly yearlyRecP = new Yearly();
                            setRelativeYearlyRecurrence(rp, ref yearlyRecP);
                            recurrence.YearlyRecurrence = yearlyRecP;
                            yearlyRecP = null;
                        }
                        else if (recPatternValue == "OPFRecurrencePatternDaily")
                        {
                            recurrence.RecurrencePattern = RecType.RecDaily;
                            getTaskRecurrence(taskElement, ref rp, RecPattern.Daily);
                            Daily dailyRecP = new Daily();
                            setDailyRecurrence(rp, ref dailyRecP);
                            recurrence.DailyRecurrence = dailyRecP;
                            dailyRecP = null;
                        }
                        else if (recPatternValue == "OPFRecurrencePatternAbsoluteMonthly")
                        {
                            recurrence.RecurrencePattern = RecType.RecMonthly;
                            getTaskRecurrence(taskElement, ref rp, RecPattern.AbsoluteMonthly);
                            Monthly monthlyRecP = new Monthly();
                            setAbsoluteMonthlyRecurrence(rp, ref monthlyRecP);
                            recurrence.MonthlyRecurrence = monthlyRecP;
                            monthlyRecP = null;
                        }
                        else if (recPatternValue == "OPFRecurrencePatternRelativeMonthly")
                        {
                            recurrence.RecurrencePattern = RecType.RecMonthly;
                            getTaskRecurrence(taskElement, ref rp, RecPattern.RelativeMonthly);
                            Monthly monthlyRecP = new Monthly();
                            setRelativeMonthlyRecurrence(rp, ref monthlyRecP);
                            recurrence.MonthlyRecurrence = monthlyRecP;
                            monthlyRecP = null;
                        }
                        else if (recPatternValue == "OPFRecurrencePatternWeekly")
                        {
                            recurrence.RecurrencePattern = RecType.RecWeekly;
                            getTaskRecurrence(taskElement, ref rp, RecPattern.Weekly);
                            Weekly weekRecurrrence = new Weekly();
                            setWeeklyRecurrence(rp, ref weekRecurrrence);
                            recurrence.WeeklyRecurrence = weekRecurrrence;
                            weekRecurrrence = null;
                        }
                    }
                    // rp carries the start and end dates as text, filled by getTaskRecurrence.
                    recurrence.RecurrenceStartDate = Convert.ToDateTime(rp.StrStartDate);
                    //Check whether recurrence has end date and also Check "No End Date" text.
                    if (!rp.BNoEndDate && !rp.StrEndDate.Equals("No End Date"))
                    {
                        // Set only when neither the flag nor the "No End Date" text rules out an
                        // end date.
                        recurrence.RecurrenceEndDate = Convert.ToDateTime(rp.StrEndDate);
                    }
                    recurrence.Duration = rp.IntDuration;
                    p_objTaskItem.ObjectRecurrence = recurrence;
                    recurrence = null;
                }
                return;
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD + "Task -> Subject ::" + taskSubject, e);
                return;
            }
            finally
            {
                taskSubject = null;
                recValueRetrieved = null;
                taskElement = null;
            }
        }
        /// <summary>
        /// Function to read DistList Values with xmlnodelist as input.
        /// </summary>
        /// <param name="p_PropertyName"></param>
        /// <param name="p_oDistListElement"></param>
        /// Start  - Reads the DL properties
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string RetrieveGroupProperties(string p_PropertyName, XmlElement p_oDistListElement)
        {
            string strProperty = null;
            string CLASS_METHOD = "RetrieveGroupProperties";
            try
            {
                // Takes the text of the first descendant with that name; when there is none, the
                // indexer returns null, reading InnerText throws, and the method logs and returns
                // an empty string.
                strProperty = p_oDistListElement.GetElementsByTagName(p_PropertyName)[0].InnerText;
            }
            catch (Exception objException)
            {
                strProperty = "";
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, "RetrieveGroupProperties" + objException.Message);
            }
            CLASS_METHOD = null;
            return strProperty;
        }


        /// <summary>
        /// Function to read DistList with xmlnode as input.
        /// </summary>
        /// <param name="p_PropertyName"></param>
        /// <param name="p_oNode"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string RetrieveGroupMembers(string p_PropertyName, XmlNode p_oNode)
        {
            string strProperty = null;
            try
            {
                // Returns the named attribute's value, or an empty string without logging when the
                // attribute or the attribute collection is missing.
                strProperty = p_oNode.Attributes[p_PropertyName].Value;
            }
            catch (Exception) { strProperty = ""; }
            return strProperty;
        }

        /// <summary>
        ///Function to read Header Date Values with string and xml element as input.
        /// </summary>
        /// <param name="p_PropertyName"></param>
        /// <param name="p_oCalendarElement"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string readHeaderDateValues(string p_PropertyName, XmlElement p_oCalendarElement)
        {
            DateTime dtDate = DateTime.MinValue;
            TimeZone zone = TimeZone.CurrentTimeZone;
            try
            {
                // Parses the first element with the given name using the current culture's date
                // rules.
                dtDate = Convert.ToDateTime(p_oCalendarElement.GetElementsByTagName(p_PropertyName)[0].InnerText);
            }
            catch (Exception)
            {
                // A missing element or unparsable text returns DateTime.MinValue as text, which
                // callers parse back into a date.
                return DateTime.MinValue.ToString();
            }
            // A value parsed without zone information is treated as UTC and shifted to the
            // machine's time zone; a value parsed as local time comes back unchanged.
            DateTime dtConvertedTime = zone.ToLocalTime(dtDate);
            return dtConvertedTime.ToString();
        }

        /// <summary>
        /// Parses text in the exact form day.month.year hour.minute.second with the invariant
        /// culture, adjusting to UTC, and writes both the input and the result to m_objLogFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DateTime ConvertDateTimeFormat(string dateTime)
        {
            DateTime dt = new DateTime();

            try
            {
                string dtTime = dateTime;
                m_objLogFile.LogError(CLASS_NAME, "[data]:Set Eml MessageID", dtTime);

                //EEEE.mm.yyyy 00:01:58   string format does not work.
                DateTime.TryParseExact(dtTime, "dd.MM.yyyy HH.mm.ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out dt);
                m_objLogFile.LogError(CLASS_NAME, "[TryParseExact]:Set Eml MessageID", dt.ToString());

            }
            catch (Exception)
            {
            }
            // The result of TryParseExact is not checked, so text in any other form returns the
            // default DateTime, which equals DateTime.MinValue.
            return dt;
        }




        /// <summary>
        ///Function to read Header Date Values with string and xml element as input.
        /// </summary>
        /// <param name="p_PropertyName"></param>
        /// <param name="p_oCalendarElement"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string readHeaderDateValues(string p_PropertyName, XmlElement p_oCalendarElement, string p_strTimeToReturn)
        {
            string strProperty = null;
            double f_Days = 0;
            TimeSpan ts = new TimeSpan(0, 0, 0);
            DateTime dtDate = System.DateTime.MinValue;
            m_objLogFile.LogError(CLASS_NAME, " === IN  readHeaderDateValues. ", "");
            try
            {
                strProperty = p_oCalendarElement.GetElementsByTagName(p_PropertyName)[0].InnerText;
                m_objLogFile.LogError(CLASS_NAME, " === dateTime in xml file is :- " + strProperty, "");

                // Parsed with the current culture; a missing element or bad text goes to the
                // catch, which returns DateTime.MinValue as text.
                dtDate = Convert.ToDateTime(strProperty);
                m_objLogFile.LogError(CLASS_NAME, " === p_strTimeToReturn is  :- " + p_strTimeToReturn, "");
                if (!string.IsNullOrEmpty(p_strTimeToReturn))
                {
                    // This conversion only checks that the offset is numeric; the value is logged
                    // and is not used in the result.
                    f_Days = System.Convert.ToDouble(p_strTimeToReturn);
                    m_objLogFile.LogError(CLASS_NAME, " === f_Days is  :- " + f_Days.ToString(), "");

                    // The offset is read as hours before the dot and minutes after it, so "5.30"
                    // becomes 5 hours 30 minutes and "0.0" becomes zero.
                    string[] strTimeZone = p_strTimeToReturn.Split('.');
                    m_objLogFile.LogError(CLASS_NAME, " === after Split timezhone value ", "");

                    ts = new TimeSpan(Convert.ToInt32(strTimeZone[0]), Convert.ToInt32(strTimeZone[1]), 0);
                    strTimeZone = null;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, " === readHeaderDateValues ", ex);
                DateTime dtDefault = DateTime.MinValue;
                strProperty = dtDefault.ToString(); ;
                return strProperty;
            }
            m_objLogFile.LogError(CLASS_NAME, " === OUT  readHeaderDateValues. ", "");
            // Adds the offset to the parsed date and returns it as text in the current culture;
            // with no offset the date comes back as parsed.
            return dtDate.Add(ts).ToString();
        }

        /// <summary>
        /// replaces invalid chars from subject line
        /// this has been done to avoid path length exception
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string ReplaceSpecialChar(string text)
        {
            string CLASS_METHOD = "ReplaceSpecialChar";
            try
            {               
                // Every character in f_invalid except '/' becomes '_', so with ':' in f_invalid
                // "a:b/c" becomes "a_b/c".
                foreach (char ch in f_invalid) 
                {
                    if (ch != '/')
                    {
                        text = text.Replace(ch, '_');
                    }
                }
            }
            catch (Exception e)
            {
                m_objLogFile.LogError(CLASS_NAME, CLASS_METHOD, e);
            }
            CLASS_METHOD = null;
            return text;
        }

        /// <summary>
        /// this method takes extracted attachment as input and
        /// process this stream to convert each attachment into MailItem object
        /// </summary>
        /// <param name="p_oAttachment"></param>
        /// <param name="p_strFolderPath"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void processEmbeddedAttachment(ref Attachment p_oAttachment,string p_strFolderPath)
        {
            string strFilePath = null;
            MailManipulator mailProcessor = null;
            try
            {
                //setting this flag true, fro maintaining attachment
                //relationship with pst file
                p_oAttachment.IsEmbeded = true;
                MailID mailId;
                try
                {
                    //if user request to stop process or close the application
                    //fr users convinience we return from this point to stop
                    //further processing
                    if (m_bStopProcess) { return; }

                    //if no data found in attachment, processing should
                    //be stopped
                    if (p_oAttachment.AsArray == null) { return; }
                    // Both checks return before anything is written; the return leaves the whole
                    // method, and finally still runs.
                    if (p_oAttachment.AsArray.Length == 0) { return; }

                    if (p_oAttachment.Extension.ToLower().Equals(".msg"))
                    {
                        //this replacing propose is added to
                        //handle nested attachments
                        p_oAttachment.FileName.Replace(".msg", ".eml");
                    }
                  // The file is written under m_sPathToSave with the attachment's own file name,
                  // so a same-named file already there is overwritten.
                  string strAttachmentName  =  Path.GetFileName(p_oAttachment.FileName);
                    //this is a temporary arrangement, just to extract attachment
                    strFilePath = m_sPathToSave +"\\" + strAttachmentName;
                    strAttachmentName = null;

                    File.WriteAllBytes(strFilePath, p_oAttachment.AsArray);
                }
                catch (Exception)
                {
                }
                // A failure while writing is swallowed and processing goes on to build the mail
                // object regardless.
                mailProcessor = new MailManipulator();
                mailProcessor.m_objMail = new Mail();
                mailProcessor.m_objMail.m_objMailID = new MailID();
                //generaing new message id not to confict message id 
                //of one existing mail with this attachment item.
                string strGuid = System.Guid.NewGuid().ToString();
                mailId = null;
                // Without an attachment ID the mail keeps a null ID; otherwise the ID reuses the
                // reader, mailbox and folder of the item that holds the attachment, with a new
                // GUID.
                if (p_oAttachment.Attachment_ID != null)
                {
                    mailId = new MailID(p_oAttachment.Attachment_ID.m_objItemID.m_objFolderID.m_objMailboxId.m_strReaderID, p_oAttachment.Attachment_ID.m_objItemID.m_objFolderID.m_objMailboxId.m_strMailboxID, p_oAttachment.Attachment_ID.m_objItemID.m_objFolderID.m_strFolderID, strGuid);
                }
                AttachFilterOptions attachFilterOption = new AttachFilterOptions();
                attachFilterOption.ExcludeAll = false;
                mailProcessor.m_objMail.m_objMailID = mailId;
                mailId = null;
                strGuid = null;
                // MailHeaderPropertiesMapping reads the temporary file; only when it reports
                // success is the parsed mail attached as EmbeddedMessage.
                if (mailProcessor.MailHeaderPropertiesMapping(strFilePath, p_strFolderPath, m_sPathToSave, attachFilterOption))
                {
                    p_oAttachment.EmbeddedMessage = mailProcessor.m_objMail;
                }
                // The temporary file is deleted after mapping, and a failed delete is ignored.
                try
                {
                    //not to confict next processing this extracted file has
                    //been removed
                    File.Delete(strFilePath);
                }
                catch (Exception)
                {
                }
                return;
            }
            catch (Exception)
            {
                // Any other failure is swallowed, leaving the attachment marked embedded but
                // possibly without EmbeddedMessage.
                return;
            }
            finally
            {
                strFilePath = null;
                mailProcessor = null;
            }
        }

        #endregion //Methods
    }
}
