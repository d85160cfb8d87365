/*
 * Turns the Outlook item files under a data folder into reader items and raises events for them.
 * Contacts are the full path: readAllContact counts the .olk15Contact files for progress, then
 * reads each one into a DataTable and fills a ContactsItem from it. ProcessSingleContact maps that
 * onto a ContactItem and records its file in m_dicMappingFlderToMail while a scan is running.
 * raiseContactFoundEvent then resolves or creates the parent folder and raises eventContactFound.
 * For notes, the helpers here count note files, map record identifiers to column names and copy a
 * table row into a NotesItem.
 */
namespace OLKFileReader
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Collections;
    using System.Collections.Generic;
    using TORTEZA.MailExaminerCommon;
    using TORTEZA.SysMessagingItems;
    using System.Data;
    using log4net;
    using TORTEZA.SysReader2Helper;

    internal partial class OLKReader16 : IOLKReader, TORTEZA.Reader.Reader2.IReader2, TORTEZA.Reader.IReader
    {
        /// <summary>
        /// readDataTableForNote Function is Helper function to get Attribute Value for Notes
        /// This Function read DataRow and Fill NoteItem object
        /// </summary>
        /// <param name="f_objDataTable">Datatable for one Record Only it excluded Attachment Details </param>
        /// <param name="ObjNote">this is ref param it contain fill NoteItem</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readDataTableForNote(DataTable f_objDataTable, ref NotesItem ObjNote)
        {
            try
            {
                // Only the last row is read, so a table holding several rows yields the values of
                // its final record. An empty table makes the index -1 and throws, which the outer
                // catch logs, leaving ObjNote unchanged.
                DataRow drRow = f_objDataTable.Rows[f_objDataTable.Rows.Count - 1];
                // Each column is handled inside its own try block, so one bad value does not stop
                // the rest of the row from being copied.
                foreach (DataColumn enmr in drRow.Table.Columns)
                {
                    try
                    {
                        // DBNull and empty-string cells are skipped, so any property already set
                        // on ObjNote keeps its value rather than being blanked.
                        if (drRow[enmr.ColumnName] != DBNull.Value && drRow[enmr.ColumnName].ToString() != null && drRow[enmr.ColumnName].ToString() != string.Empty)
                        {
                            // Column names not listed below fall through to default and are
                            // ignored, so adding a new note property needs a new case here.
                            switch (enmr.ColumnName)
                            {
                                case "ParentId":
                                    ObjNote.ParentId = drRow[enmr.ColumnName].ToString();
                                    break;
                                case "ItemId":
                                    ObjNote.ItemId = drRow[enmr.ColumnName].ToString();
                                    break;
                                case "NoteFilePath":
                                    ObjNote.NoteFilePath = drRow[enmr.ColumnName].ToString();
                                    break;
                                case "Subject":
                                    ObjNote.Subject = drRow[enmr.ColumnName].ToString();
                                    break;
                                case "Categories":
                                    ObjNote.Categories = drRow[enmr.ColumnName].ToString();
                                    break;
                                case "NumberOfCategories":
                                    // These are direct unboxing casts. If the column does not hold
                                    // exactly a short, or exactly a DateTime in the cases below,
                                    // an InvalidCastException is thrown. The inner catch logs it
                                    // and moves on to the next column.
                                    ObjNote.NumberOfCategories = (short)drRow[enmr.ColumnName];
                                    break;
                                case "CreationTime":
                                    ObjNote.CreationTime = (DateTime)drRow[enmr.ColumnName];
                                    break;
                                case "LastModificationTime":
                                    ObjNote.LastModificationTime = (DateTime)drRow[enmr.ColumnName];
                                    break;
                                case "HtmlBody":
                                    ObjNote.HtmlBody = drRow[enmr.ColumnName].ToString();
                                    break;
                                case "RtfBody":
                                    ObjNote.RtfBody = drRow[enmr.ColumnName].ToString();
                                    break;
                                case "TextBody":
                                    ObjNote.TextBody = drRow[enmr.ColumnName].ToString();
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Both the message and the stack trace are logged, and processing
                        // continues with the next column.
                        m_objLogger.Error(ex.Message);
                        m_objLogger.Error(ex.StackTrace.ToString());
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// getColumnNameForNote
        /// This is Helper function to Get Column Name from the RecordInfo
        /// This Function return DB Column Name for the Corrisponding NoteProperty(Subject,HtmlBody etc)
        /// </summary>
        /// <param name="p_record">record whose DBColumn Name is returned</param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string getColumnNameForNote(RecordInfo p_record)
        {
            // An empty string is the result for any DataType and Indentifier pair not matched
            // below, and also when an exception is caught.
            string columnName = string.Empty;
            try
            {
                // The lookup keys on DataType first and then on Indentifier within it. For
                // example, DataType 31 with Indentifier 55 gives NotesProp.Subject, while DataType
                // 31 with Indentifier 57 matches nothing and returns empty.
                switch (p_record.DataType)
                {
                    // Within each DataType only the listed Indentifier values produce a name;
                    // every other value leaves columnName empty.
                    case 3:
                        if (p_record.Indentifier == 0)
                        {
                            columnName = NotesProp.ItemId;
                        }
                        else if (p_record.Indentifier == 82)
                        {
                            columnName = NotesProp.ParentId;
                        }
                        break;
                    case 31:
                        if (p_record.Indentifier == 55)
                        {
                            columnName = NotesProp.Subject;
                        }
                        else if (p_record.Indentifier == 56)
                        {
                            columnName = NotesProp.HtmlBody;
                        }
                        break;
                    case 13:
                        if (p_record.Indentifier == 128)
                        {
                            columnName = NotesProp.Categories;
                        }
                        break;
                    case 77:
                        if (p_record.Indentifier == 4)
                        {
                            columnName = NotesProp.LastModificationTime;
                        }
                        else if (p_record.Indentifier == 49)
                        {
                            columnName = NotesProp.CreationTime;
                        }
                        break;
                    default:
                        break;

                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return columnName;
        }

        /// <summary>
        /// GetAllNoteCount 
        /// This function used to Get the Total Number of Notes present in the Outlook data folder
        /// </summary>
        /// <param name="p_Alldir"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private short getAllNoteCount(DirectoryInfo[] p_Alldir)
        {

            // Stays 0 if the array is empty or the directory lookup fails, because the catch
            // returns whatever has been summed so far.
            short totalFilesCnt = 0;
            FileInfo[] allFiles = null;
            DirectoryInfo[] allDir = p_Alldir;

            try
            {
                // Only the first entry of p_Alldir is used; the directories that getDirectoryInfo
                // returns for its path are the ones searched.
                string filePath = allDir[0].FullName;
                DirectoryInfo[] Alldir = getDirectoryInfo(filePath);
                for (int dirCnt = 0; dirCnt < Alldir.Length; dirCnt++)
                {
                    string ext = "*.olk15Note";
                    allFiles = getAllFiles(Alldir[dirCnt].FullName, ext);
                    // The total is a short, and each directory's file count is added to the
                    // running total.
                    totalFilesCnt = (short)(totalFilesCnt + allFiles.Length);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return totalFilesCnt;
        }

        /// <summary>
        /// readAllContact
        /// This function read All Contacts from the Outlook data folder
        /// it rad all attribute corrosponds to Contact item
        /// </summary>
        /// <param name="p_Alldir"></param>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void readAllContact(DirectoryInfo[] p_Alldir)
        {
            DataTable objDataTable = null;
            uint EventCount = 0;
            // Set once before the loop and used as the divisor in the progress formula. When it is
            // 0, no contact files were found, so the loop body never divides by it.
            short totalContactCnt = 0;
            ContactsItem objContact;
            short m_calPercent = 0;
            DirectoryInfo[] allDir = p_Alldir;
            try
            {
                // Counting first gives the denominator for the percentage reported as each contact
                // is processed.
                totalContactCnt = getAllContactCount(allDir);
                string filePath = allDir[0].FullName;
                // Stores the parent directory of the first folder in m_CalFolderPath, which is
                // shared state for the rest of the reader.
                m_CalFolderPath = Path.GetDirectoryName(filePath);
                DirectoryInfo[] Allcontactdir = getDirectoryInfo(filePath);
                for (int dirCnt = 0; dirCnt < Allcontactdir.Length; dirCnt++)
                {
                    // The stop flag is checked before each directory and again before each file.
                    // The inner break only leaves the file loop, so this outer check is what ends
                    // the directory loop.
                    if (m_blStopScanning) { break; }
                    string ext = "*.olk15Contact";
                    FileInfo[] allFiles = getAllFiles(Allcontactdir[dirCnt].FullName, ext);
                    foreach (FileInfo fi in allFiles)
                    {
                        if (m_blStopScanning) { break; }
                        // Each file is read into its own DataTable, and readDataTableForContact
                        // then fills a fresh ContactsItem that already carries the file path.
                        objDataTable = readOlk15Contact(fi.FullName);
                        objContact = new ContactsItem();
                        objContact.ContactFilePath = fi.FullName;
                        readDataTableForContact(objDataTable, ref objContact);
                        // Null GetParams means the filter branch in ProcessSingleContact is not
                        // taken here. The returned success flag is not checked, so EventCount
                        // advances even for a contact whose event failed.
                        ProcessSingleContact(ref objContact, EventCount, null);
                        EventCount = EventCount + 1;
                        // Progress runs from 10 to 100 percent over the contacts. With 200
                        // contacts, after the 50th the value is 50 * 90 / 200 = 22 (integer
                        // division), plus 10, giving 32.
                        m_calPercent = (short)(((EventCount * 90) / totalContactCnt) + 10);
                        // Progress is only pushed when the percentage rises above
                        // m_PreviousPercent, so repeated equal values are not re-reported.
                        if (m_calPercent > m_PreviousPercent)
                        {
                            updateReaderPercent(m_calPercent);
                        }
                        objDataTable = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // This catch is outside both loops. An exception that escapes one file's read or
                // mapping ends the scan of all remaining files and directories.
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }

        }

        /// <summary>
        /// getAllContactCount
        /// This function used in readAllContact Function to get the total Contact count present in the Outlook data folder
        /// </summary>
        /// <param name="p_Alldir"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private short getAllContactCount(DirectoryInfo[] p_Alldir)
        {

            // Counts files the same way as getAllNoteCount, but with the contact extension;
            // readAllContact uses the result as its progress denominator.
            short totalFilesCnt = 0;
            FileInfo[] allFiles = null;
            DirectoryInfo[] allDir = p_Alldir;

            try
            {
                // As with notes, only the first entry of p_Alldir is searched, and an empty array
                // leads to the catch, returning 0.
                string filePath = allDir[0].FullName;
                DirectoryInfo[] Alldir = getDirectoryInfo(filePath);
                for (int dirCnt = 0; dirCnt < Alldir.Length; dirCnt++)
                {
                    string ext = "*.olk15Contact";
                    allFiles = getAllFiles(Alldir[dirCnt].FullName, ext);
                    totalFilesCnt = (short)(totalFilesCnt + allFiles.Length);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return totalFilesCnt;
        }

        /// <summary>
        /// ProcessSingleContact
        /// This function process single contact received form OLK resceivedcontacts Function
        /// filled the received attributes into the TORTEZAContatcItem objects and raised the ContactFound Event
        /// </summary>
        /// <param name="objContact"></param>
        /// <param name="p_EventCount"></param>
        /// <param name="p_objGetParams"></param>        
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool ProcessSingleContact(ref ContactsItem objContact, uint p_EventCount, GetParams p_objGetParams)
        {
            bool ReceivedContact = false;
            Dictionary<object, string> dicContactIDToFPMF = null;
            ContactItem sysContactsItem = null;
            ContactID contactID = null;
            bool blFilterApplied = false;
            try
            {
                sysContactsItem = new ContactItem();
                // The identifier combines the reader ID, the mailbox ID and the contact's ParentId
                // and ItemId, so the same item in a different mailbox gets a distinct ID.
                contactID = new ContactID(m_strReaderID, m_strMailBoxID, objContact.ParentId, objContact.ItemId, FolderType.Contacts);
                sysContactsItem.Contact_ID = contactID;
                sysContactsItem.m_objIPMClassType = IPMClassType.IPM_CLASS_CONTACT;
                // Properties are mapped before the folder bookkeeping and the event, so listeners
                // receive a filled item.
                SysMapContactItemProp(ref sysContactsItem, ref objContact);
                //In the case of Unallocated and FPMF scanning, Hashtable entry may not be there and Folder Contact Count may not be updated.
                if (m_blScanningIsInProgress)
                {
                    // Builds a two-level map from parent folder ID to contact ID to source file
                    // path, creating the inner dictionary the first time a parent is seen. A null
                    // ParentId makes ContainsKey throw, which the catch turns into a false result.
                    if (!m_dicMappingFlderToMail.ContainsKey(objContact.ParentId))
                    {
                        dicContactIDToFPMF = new Dictionary<object, string>();
                        dicContactIDToFPMF.Add(contactID, objContact.ContactFilePath);
                        m_dicMappingFlderToMail.Add(objContact.ParentId, dicContactIDToFPMF);
                    }
                    else
                    {
                        m_dicMappingFlderToMail.TryGetValue(objContact.ParentId, out dicContactIDToFPMF);
                        // Dictionary.Add throws if the key is already present. In that case the
                        // catch returns false and the event for this contact is not raised.
                        dicContactIDToFPMF.Add(contactID, objContact.ContactFilePath);
                    }
                }

                // The filter helper runs only when the caller passes an email-type object filter.
                // In both branches the contact event is then raised through
                // raiseContactFoundEvent.
                if (p_objGetParams != null && p_objGetParams.ObjectFilter != null && p_objGetParams.ObjectFilter.bIsEmailFilter)
                {
                    SysReader2CommanMethods helper = new SysReader2CommanMethods();
                    helper.applyFilter(ref blFilterApplied, p_objGetParams, sysContactsItem, MailItemType.Mail);

                    if (raiseContactFoundEvent(ref sysContactsItem, ref objContact, p_EventCount))
                        ReceivedContact = true;
                }
                else
                {
                    if (raiseContactFoundEvent(ref sysContactsItem, ref objContact, p_EventCount))
                        ReceivedContact = true;
                }
            }
            catch (Exception ex)
            {
                ReceivedContact = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Nulling the locals does not affect the caller, because the ContactItem has
                // already been handed to the event listeners.
                sysContactsItem = null;
                contactID = null;
            }
            return ReceivedContact;
        }

        /// <summary>
        /// raiseContactFoundEvent
        /// This function raise Contact Found Event for single Event recevied from ProcessSingleContact Function
        /// </summary>
        /// <param name="sysContactsItem"></param>
        /// <param name="objContact"></param>
        /// <param name="p_EventCount"></param>        
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool raiseContactFoundEvent(ref ContactItem sysContactsItem, ref ContactsItem objContact, uint p_EventCount)
        {
            bool ReceivedContact = false;
            try
            {
                // Forces the folder type to Contacts on the item's ID before any folder lookup.
                sysContactsItem.Contact_ID.m_objFolderID.m_FolderType = (int)FolderType.Contacts;
                // m_objHshTable holds the known folders by ID. A ParentId not found there is
                // treated as an unknown folder and gets a recovered folder created for it below.
                if (m_objHshTable.ContainsKey(objContact.ParentId))
                {
                    // The folder path is wrapped in backslashes and rooted at the mailbox name, so
                    // it reads \MailboxName + getFolderPath(...) + \.
                    sysContactsItem.FoldePath = @"\" + m_strMailBoxName + getFolderPath(ref m_objHshTable, objContact.ParentId) + @"\";

                    if (m_blScanningIsInProgress)
                    {
                        try
                        {
                            // Increments the item count of the already-known folder. The value is
                            // written back into m_objOlkFolders after the change. A missing or
                            // non-Folder entry throws, and the empty catch ignores it, leaving the
                            // count unchanged.
                            Folder folder = (Folder)m_objOlkFolders[objContact.ParentId];
                            folder.FolderItemCount = folder.FolderItemCount + 1;
                            m_objOlkFolders[objContact.ParentId] = folder;
                        }
                        catch
                        {
                        }
                    }
                }
                else
                {
                    // The counter numbers recovered folders across the whole reader, so the first
                    // unknown parent becomes "Recovered Folder(1)", the next "Recovered
                    // Folder(2)", and so on.
                    f_RecoveredFolderCnt = f_RecoveredFolderCnt + 1;
                    FolderObj objRecoveredFolder = new FolderObj();
                    objRecoveredFolder.FolderId = objContact.ParentId;
                    objRecoveredFolder.ParentFolderId = m_strMailBoxID;
                    objRecoveredFolder.strFolderName = "Recovered Folder(" + f_RecoveredFolderCnt + ")";
                    objRecoveredFolder.FolderType = FolderType.Contacts.ToString();
                    // Registering the folder in m_objHshTable must come before getFolderPath,
                    // which looks it up there. It also means later contacts with the same ParentId
                    // take the known-folder branch and increment the count instead of creating
                    // another folder.
                    m_objHshTable[objRecoveredFolder.FolderId] = objRecoveredFolder;
                    TORTEZA.SysMessagingItems.Folder Folder = new TORTEZA.SysMessagingItems.Folder(new TORTEZA.SysMessagingItems.FolderID(m_strReaderID, m_strMailBoxID, objRecoveredFolder.FolderId), m_strMailBoxName, m_strMailBoxID, objRecoveredFolder.strFolderName);
                    Folder.m_folderPath = getFolderPath(ref m_objHshTable, objRecoveredFolder.FolderId);
                    Folder.m_FolderType = FolderType.Contacts;
                    Folder.m_folderPath = @"\" + m_strMailBoxName + Folder.m_folderPath + @"\";
                    // The count starts at 1 because this contact is the folder's first item.
                    Folder.FolderItemCount = 1;
                    m_objOlkFolders[Folder.m_objFolderID.m_strFolderID] = Folder;
                    // Listeners are told about the new folder before the contact event, so the
                    // folder exists for them when the contact arrives.
                    if (eGetFolder != null)
                    {
                        eGetFolder(Folder);
                    }
                }
                if (eventContactFound != null)
                {
                    eventContactFound(sysContactsItem);
                }
                // True only when every step before this line completed. An exception from a
                // listener is caught below and turns the result into false.
                ReceivedContact = true;
            }
            catch (Exception ex)
            {
                ReceivedContact = false;
                m_objLogger.Error(ex.Message);
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            return ReceivedContact;
        }

        /// <summary>
        /// SysMapContactItemProp
        /// This function map the TORTEZA.SysMessaging Contact Item With OLK Contact Item
        /// </summary>
        /// <param name="sysContactsItem"></param>
        /// <param name="objContact"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SysMapContactItemProp(ref ContactItem sysContactsItem, ref ContactsItem objContact)
        {
            try
            {
                // DateTime.Parse uses the current culture. An unparsable date throws
                // FormatException, and the outer catch then skips every mapping after this point,
                // including the name, emails, size and photo.
                if (!string.IsNullOrEmpty(objContact.Birthday))
                    sysContactsItem.Birthday = DateTime.Parse(objContact.Birthday);

                if (!string.IsNullOrEmpty(objContact.Anniversary))
                    sysContactsItem.Anniversary = DateTime.Parse(objContact.Anniversary);


                // Each source field is copied only when it is non-empty, so target properties keep
                // their defaults otherwise.
                if (!string.IsNullOrEmpty(objContact.Title))
                    sysContactsItem.Title = objContact.Title;

                if (!string.IsNullOrEmpty(objContact.FirstName))
                    sysContactsItem.FirstName = objContact.FirstName;

                if (!string.IsNullOrEmpty(objContact.LastName))
                    sysContactsItem.LastName = objContact.LastName;

                if (!string.IsNullOrEmpty(objContact.MiddleName))
                    sysContactsItem.MiddleName = objContact.MiddleName;

                if (!string.IsNullOrEmpty(objContact.Suffix))
                    sysContactsItem.Suffix = objContact.Suffix;

                if (!string.IsNullOrEmpty(objContact.AssistantTelephoneNumber))
                    sysContactsItem.AssistantTelephoneNumber = objContact.AssistantTelephoneNumber;

                if (!string.IsNullOrEmpty(objContact.CompanyName))
                    sysContactsItem.CompanyName = objContact.CompanyName;

                if (!string.IsNullOrEmpty(objContact.BusinessAddressStreet))
                    sysContactsItem.BusinessAddressStreet = objContact.BusinessAddressStreet;

                if (!string.IsNullOrEmpty(objContact.BusinessAddressCity))
                    sysContactsItem.BusinessAddressCity = objContact.BusinessAddressCity;

                if (!string.IsNullOrEmpty(objContact.BusinessAddressCountry))
                    sysContactsItem.BusinessAddressCountry = objContact.BusinessAddressCountry;

                if (!string.IsNullOrEmpty(objContact.BusinessAddressPostalCode))
                    sysContactsItem.BusinessAddressPostalCode = objContact.BusinessAddressPostalCode;

                if (!string.IsNullOrEmpty(objContact.BusinessAddressState))
                    sysContactsItem.BusinessAddressState = objContact.BusinessAddressState;

                if (!string.IsNullOrEmpty(objContact.HomeAddressStreet))
                    sysContactsItem.HomeAddressStreet = objContact.HomeAddressStreet;

                if (!string.IsNullOrEmpty(objContact.HomeAddressState))
                    sysContactsItem.HomeAddressState = objContact.HomeAddressState;

                if (!string.IsNullOrEmpty(objContact.HomeAddressPostalCode))
                    sysContactsItem.HomeAddressPostalCode = objContact.HomeAddressPostalCode;

                if (!string.IsNullOrEmpty(objContact.HomeAddressCountry))
                    sysContactsItem.HomeAddressCountry = objContact.HomeAddressCountry;

                if (!string.IsNullOrEmpty(objContact.HomeAddressCity))
                    sysContactsItem.HomeAddressCity = objContact.HomeAddressCity;

                if (!string.IsNullOrEmpty(objContact.Home2TelephoneNumber))
                    sysContactsItem.Home2TelephoneNumber = objContact.Home2TelephoneNumber;

                if (!string.IsNullOrEmpty(objContact.Business2TelephoneNumber))
                    sysContactsItem.Business2TelephoneNumber = objContact.Business2TelephoneNumber;

                if (!string.IsNullOrEmpty(objContact.BusinessFaxNumber))
                    sysContactsItem.BusinessFaxNumber = objContact.BusinessFaxNumber;

                if (!string.IsNullOrEmpty(objContact.BusinessTelephoneNumber))
                    sysContactsItem.BusinessTelephoneNumber = objContact.BusinessTelephoneNumber;

                if (!string.IsNullOrEmpty(objContact.Department))
                    sysContactsItem.Department = objContact.Department;

                if (!string.IsNullOrEmpty(objContact.JobTitle))
                    sysContactsItem.JobTitle = objContact.JobTitle;

                if (!string.IsNullOrEmpty(objContact.HomeFaxNumber))
                    sysContactsItem.HomeFaxNumber = objContact.HomeFaxNumber;

                if (!string.IsNullOrEmpty(objContact.NickName))
                    sysContactsItem.NickName = objContact.NickName;

                if (!string.IsNullOrEmpty(objContact.PagerNumber))
                    sysContactsItem.PagerNumber = objContact.PagerNumber;

                // The notes body is treated as HTML: the raw markup goes to HTMLBody, and a
                // tag-stripped copy goes to Notes.
                if (!string.IsNullOrEmpty(objContact.ContactNotesBody))
                {
                    sysContactsItem.HTMLBody = objContact.ContactNotesBody;
                    sysContactsItem.BodyFormat = BodyFormat.HTML;
                    sysContactsItem.Notes = ConvertHTML_to_PlainText(objContact.ContactNotesBody);
                }

                if (!string.IsNullOrEmpty(objContact.Spouse))
                    sysContactsItem.Spouse = objContact.Spouse;

                if (!string.IsNullOrEmpty(objContact.Children))
                    sysContactsItem.Children = objContact.Children;

                if (!string.IsNullOrEmpty(objContact.PrimaryTelephoneNumber))
                    sysContactsItem.PrimaryTelephoneNumber = objContact.PrimaryTelephoneNumber;

                // Trailing semicolons are trimmed, so "Work;Family;" becomes "Work;Family".
                if (!string.IsNullOrEmpty(objContact.Categories))
                    sysContactsItem.Categories = objContact.Categories.TrimEnd(';');

                if (!string.IsNullOrEmpty(objContact.IMAddress))
                    sysContactsItem.IMAddress = objContact.IMAddress;


                // A full name is composed only when the item has none. Parts are joined with a
                // leading space each. With no Title, FirstName "Ann" and LastName "Lee", the
                // result is " Ann Lee", including the leading space.
                if (string.IsNullOrEmpty(sysContactsItem.FullName))
                {
                    string fullName = "";
                    if (!string.IsNullOrEmpty(sysContactsItem.Title))
                    {
                        fullName += sysContactsItem.Title;
                    }
                    if (!string.IsNullOrEmpty(sysContactsItem.FirstName))
                    {
                        fullName += " " + sysContactsItem.FirstName;
                    }
                    if (!string.IsNullOrEmpty(sysContactsItem.MiddleName))
                    {
                        fullName += " " + sysContactsItem.MiddleName;
                    }
                    if (!string.IsNullOrEmpty(sysContactsItem.LastName))
                    {
                        fullName += " " + sysContactsItem.LastName;
                    }
                    if (!string.IsNullOrEmpty(sysContactsItem.Suffix))
                    {
                        fullName += " " + sysContactsItem.Suffix;
                    }
                    sysContactsItem.FullName = fullName;
                }


                if (!string.IsNullOrEmpty(objContact.OfficeLocation))
                    sysContactsItem.OfficeLocation = objContact.OfficeLocation;

                if (!string.IsNullOrEmpty(objContact.OfficeLocation))
                    sysContactsItem.OfficeLocation = objContact.OfficeLocation;


                //Right mapp For HomeTelephone
                if (!string.IsNullOrEmpty(objContact.HomeTelephoneNumber))
                {
                    // Phone and custom fields are copied one to one when present, with OtherPhone1
                    // becoming OtherTelephoneNumber.
                    sysContactsItem.HomeTelephoneNumber = objContact.HomeTelephoneNumber;
                }

                //Map OtherPhone1 for OtherTelephone
                if (!string.IsNullOrEmpty(objContact.OtherPhone1))
                {
                    sysContactsItem.OtherTelephoneNumber = objContact.OtherPhone1;
                }

                //Map MobileNumber with MobileTelephone
                if (!string.IsNullOrEmpty(objContact.MobileTelephoneNumber))
                {
                    sysContactsItem.MobileTelephoneNumber = objContact.MobileTelephoneNumber;
                }

                //Map Custom Fields as it is
                if (!string.IsNullOrEmpty(objContact.Custom1))
                {
                    sysContactsItem.Custom1 = objContact.Custom1;
                }

                if (!string.IsNullOrEmpty(objContact.Custom2))
                {
                    sysContactsItem.Custom2 = objContact.Custom2;
                }

                if (!string.IsNullOrEmpty(objContact.Custom3))
                {
                    sysContactsItem.Custom3 = objContact.Custom3;
                }

                if (!string.IsNullOrEmpty(objContact.Custom4))
                {
                    sysContactsItem.Custom4 = objContact.Custom4;
                }

                if (!string.IsNullOrEmpty(objContact.Interests))
                {
                    // Interests is stored in Hobby, and the three email sources fill Email1 to
                    // Email3 in the order home, work, other.
                    sysContactsItem.Hobby = objContact.Interests;
                }

                if (!string.IsNullOrEmpty(objContact.HomeEmail))
                {
                    sysContactsItem.Email1Address = objContact.HomeEmail;
                }

                if (!string.IsNullOrEmpty(objContact.WorkEmail))
                {
                    sysContactsItem.Email2Address = objContact.WorkEmail;
                }

                if (!string.IsNullOrEmpty(objContact.OtherEmail))
                {
                    sysContactsItem.Email3Address = objContact.OtherEmail;
                }

                if (!string.IsNullOrEmpty(objContact.Date1))
                {
                    // Date1 becomes the reminder time and is parsed the same way as the birthday,
                    // with the same skip-everything-after effect on a parse failure.
                    sysContactsItem.ReminderTime = DateTime.Parse(objContact.Date1);
                }
                if (!string.IsNullOrEmpty(objContact.WorkWebAddress))
                {
                    sysContactsItem.WebPage = objContact.WorkWebAddress;
                }

                if (!string.IsNullOrEmpty(objContact.ContactFilePath))
                {
                    // Size is the length of the source contact file on disk, not of the mapped
                    // data. Convert.ToInt32 throws OverflowException for files over int.MaxValue
                    // bytes, which ends the mapping in the catch.
                    FileInfo file = new FileInfo(objContact.ContactFilePath);
                    sysContactsItem.Size = Convert.ToInt32(file.Length);
                }

                // The photo is handled last, so it is lost whenever an earlier step throws.
                if (!string.IsNullOrEmpty(objContact.UserPhotoSourceFilePath))
                {
                    //Add Attachment for User Photo
                    addUserProfilePhoto(objContact.UserPhotoSourceFilePath, ref sysContactsItem);
                }

            }
            catch (Exception ex)
            {
                // Only the stack trace is logged here, and the contact is still returned partly
                // mapped to the caller.
                m_objLogger.Error(ex.StackTrace.ToString());
            }
        }

        /// <summary>
        /// Reads a photo file, drops its first 40 bytes and attaches the rest to the contact as a
        /// JPEG marked as the contact photo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void addUserProfilePhoto(string p_strProfilePhotoPath, ref ContactItem p_sysContactsItem)
        {
            FileStream fs = null;
            BinaryReader br = null;
            byte[] AsArrayBytes = null;
            Attachment attachInfo = null;
            int count = 0;
            string fileName = "Image001";
            try
            {
                // The path is opened read-only; a missing file throws, is logged, and the contact
                // gets no attachment.
                fs = new FileStream(p_strProfilePhotoPath, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);


                // Reading starts 40 bytes into the file. For a file shorter than that, ReadBytes
                // returns an empty array.
                br.BaseStream.Position = 40;

                // Asking for the full stream length only returns what remains after the offset. A
                // 1040-byte file yields 1000 bytes.
                AsArrayBytes = br.ReadBytes((Int32)br.BaseStream.Length);

                attachInfo = new Attachment();
                // The attachment index is fixed at 0, and the ID ties the attachment to the
                // contact's folder and contact IDs.
                attachInfo.Attachment_ID = new AttachmentID(m_strReaderID, m_strMailBoxID, p_sysContactsItem.Contact_ID.m_objFolderID.m_strFolderID, p_sysContactsItem.Contact_ID.strContactID, count.ToString(), IPMClassType.IPM_CLASS_CONTACT);
                attachInfo.Attachment_ID.m_strAttachmentID = count.ToString();
                attachInfo.FileSize = AsArrayBytes.Length;
                attachInfo.Hidden = false;
                attachInfo.FileName = fileName;
                attachInfo.DisplayName = fileName;
                attachInfo.AsArray = AsArrayBytes;
                attachInfo.Extension = ".jpeg";
                attachInfo.AttachmentContactPhoto = true;

                if (attachInfo != null)
                {
                    // A new list replaces any existing Attachments, so the photo becomes the
                    // contact's only attachment.
                    p_sysContactsItem.Attachments = new ArrayList();
                    p_sysContactsItem.Attachments.Add(attachInfo);
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }
            finally
            {
                // Disposing the FileStream releases the file handle. The BinaryReader wraps that
                // same stream, and its reference is just dropped.
                if (fs != null)
                {
                    fs.Dispose();
                    fs = null;
                }
                if (br != null)
                {
                    br = null;
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private string ConvertHTML_to_PlainText(string p_strHTMLText)
        {
            // Stays null if an exception is thrown, for example on null input, so callers can get
            // null back.
            string cleanedText = null;

            try
            {
                // Every tag is removed, and &nbsp; is the only entity decoded. Other entities stay
                // as they are in the text.
                Regex regex = new Regex("<[^>]+>", RegexOptions.IgnoreCase);

                // Everything from each '<' to the next '>' is removed. For example,
                // "<p>a&nbsp;b</p>" becomes "a&nbsp;b" here and then "a b" below.
                cleanedText = regex.Replace(p_strHTMLText, "");

                if (cleanedText.Contains("&nbsp;"))
                {
                    cleanedText = cleanedText.Replace("&nbsp;", " ");
                }
            }
            catch (Exception ex)
            {
                m_objLogger.Error(ex.StackTrace.ToString());
            }

            // Text with no tags and no &nbsp; comes back unchanged.
            return cleanedText;
        }
    }

}
