/*
 * Pulls the contact and calendar XML segments out of the archive by byte range, maps each
 * segment's directory to a folder, and indexes the items it finds. FindFolder creates any missing
 * folder and its ancestors on the way. CreateContacts and CreateCalendars follow one pattern:
 * readData decodes the range, FindFolder gives the folder ID, the items are parsed, and a
 * ZipFileObjectEntry with the range and an ID-to-position table is stored under that folder in
 * m_objFolderWiseList. CreateContactOnDemand later re-reads a stored range and picks one contact
 * node by its recorded position. The four parsing methods stop early once m_bStopProcess is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysReader2Helper;
using System.Runtime.CompilerServices;
using Logger;
using System.Collections;
using System.Xml;

namespace TORTEZA.OLMReader
{
    /// <summary>
    /// This is a Only Reader for OLM file-Format. Generating the Objects parsed from the input
    /// on queried basis.
    /// </summary>
    public partial class ZipFile
    {
        #region Internal Methods

        /// <summary>
        /// Returns the ID of the folder whose stored path matches the given slash-separated path,
        /// and creates the folder when it is absent. Missing ancestors are created first by
        /// recursing on the text before the last '/'. With no folders known, 'A/B/C' registers A,
        /// then A/B, then A/B/C, and raises m_evtFolderFound for each. p_objParentFolderID ends up
        /// holding the immediate parent's ID, or null for a top-level folder. A null or empty path
        /// returns null. Any exception is logged, and the method returns whatever ID had been set
        /// before it.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private FolderID FindFolder(string p_strFolderPath, ref FolderID p_objParentFolderID, FolderType p_objFolderType)
        {
            string functionName = "FolderFound";

            FolderID objFolderId = null;
            bool bFound = false;
            Folder objFolder = null;

            try
            {
                if (!string.IsNullOrEmpty(p_strFolderPath))
                {

                    try
                    {

                        // Linear scan over every registered folder; the first folder whose path
                        // matches wins.
                        PrinoVexDictEnum<string, Folder> objEnum = m_objFolderList.GetEnumerator();
                        objEnum.Reset();

                        while (objEnum.MoveNext())
                        {
                            try
                            {
                                KeyValuePair<string, Folder> kvFolder = (KeyValuePair<string, Folder>)objEnum.Current;
                                Folder objTempFolder = kvFolder.Value;
                                // The lookup form is rebuilt from p_strFolderPath on each pass.
                                // Slashes become backslashes and the mailbox name is wrapped
                                // around the result. 'Contacts/Work' in mailbox 'M' gives
                                // '\\M\Contacts\Work\', the same form written to m_folderPath when
                                // a folder is created below.
                                string strTempPath = p_strFolderPath;
                                if (strTempPath.Contains("/"))
                                {
                                    strTempPath = strTempPath.Replace("/", "\\");
                                }
                                strTempPath = @"\\" + m_objMailbox.m_strMailboxName + "\\" + strTempPath + "\\";
                                // String.Equals is ordinal, so letter case must match the stored
                                // path exactly.
                                if (objTempFolder.m_folderPath.Equals(strTempPath))
                                {
                                    bFound = true;
                                    objFolderId = objTempFolder.m_objFolderID;
                                    break;
                                }
                            }
                            catch (System.Exception excep)
                            {
                                m_objLogFile.LogError(CLASS_NAME, functionName + "[Inside While loop]", excep);
                            }
                        }

                    }
                    catch (System.Exception excep)
                    {
                        m_objLogFile.LogError(CLASS_NAME, functionName + "[Outside while loop]", excep);
                    }


                    // Not found: resolve or create the parent first, then build this folder under
                    // it.
                    if (!bFound)
                    {
                        // For a path with no '/', strFolderPath stays null. The recursive call
                        // then returns null at once, which marks this folder as top-level.
                        int nTempIndex = -1;
                        string strFolderPath = null;
                        if (p_strFolderPath.Contains("/"))
                        {
                            nTempIndex = p_strFolderPath.LastIndexOf("/");
                        }
                        if (nTempIndex != -1)
                        {
                            strFolderPath = p_strFolderPath.Substring(0, nTempIndex);
                        }

                        // The recursion registers and announces any missing ancestors ahead of
                        // this folder.
                        FolderID objTempFolderId = FindFolder(strFolderPath, ref p_objParentFolderID, p_objFolderType);
                        p_objParentFolderID = objTempFolderId;

                        // Each new folder gets a fresh GUID as its folder ID, so IDs differ
                        // between runs over the same archive.
                        string strTempFolderId = Guid.NewGuid().ToString();
                        objFolderId = new FolderID(m_objMailbox.m_objMailboxID.m_strReaderID, m_objMailbox.m_objMailboxID.m_strMailboxID,
                            strTempFolderId, p_objFolderType);

                        int nIndex = -1; string strFolderName = null;
                        try
                        {
                            // The folder name is the last path segment: 'A/B/C' gives 'C', and a
                            // path without '/' is its own name.
                            nIndex = p_strFolderPath.LastIndexOf("/");
                            if (nIndex != -1)
                            {
                                strFolderName = p_strFolderPath.Substring(nIndex + 1);
                            }
                            else
                            {
                                strFolderName = p_strFolderPath;
                            }
                        }
                        catch (System.Exception excep)
                        {
                            m_objLogFile.LogError(CLASS_NAME, functionName + "[Folder name and path]", excep);
                        }
                        // A top-level folder takes the mailbox ID as its parent ID, and a nested
                        // one takes the parent folder's ID. The second argument is the archive
                        // file name without its extension.
                        if (objTempFolderId == null)
                        {
                            objFolder = new Folder(objFolderId, System.IO.Path.GetFileNameWithoutExtension(this.FileName),
                                m_objMailbox.m_objMailboxID.m_strMailboxID, strFolderName);
                        }
                        else
                        {
                            objFolder = new Folder(objFolderId, System.IO.Path.GetFileNameWithoutExtension(this.FileName),
                                objTempFolderId.m_strFolderID, strFolderName);
                        }
                        string strTemp = p_strFolderPath;
                        if (strTemp.Contains("/"))
                        {
                            strTemp = strTemp.Replace("/", "\\");
                        }
                        // The path is stored with the same wrapping the lookup loop builds, so a
                        // later call with this path finds the folder instead of creating another.
                        objFolder.m_folderPath = @"\\" + m_objMailbox.m_strMailboxName + "\\" + strTemp + "\\";
                        objFolder.m_FolderType = p_objFolderType;
                        // The folder-list key is the reader ID, mailbox ID and folder ID joined
                        // with no separators.
                        string strKey = objFolderId.m_objMailboxId.m_strReaderID + objFolderId.m_objMailboxId.m_strMailboxID +
                            objFolderId.m_strFolderID;
                        m_objFolderList.Add(strKey, objFolder);
                        // Each new folder gets an empty ObjectList of its type, so entries can
                        // later be added under its folder ID without a further check.
                        if (!m_objFolderWiseList.ContainsKey(objFolder.m_objFolderID.m_strFolderID))
                        {
                            ObjectList objTemp = new ObjectList();
                            objTemp.folderType = p_objFolderType;
                            m_objFolderWiseList.Add(objFolder.m_objFolderID.m_strFolderID, objTemp);
                            objTemp = null;
                        }

                        // Subscribers receive the folder only after it is in both m_objFolderList
                        // and m_objFolderWiseList.
                        if (m_evtFolderFound != null)
                        {
                            m_evtFolderFound(objFolder);
                        }
                    }
                }
            }
            catch (System.Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName + "[Main Method]", excep);
            }

            return objFolderId;

        }

        /// <summary>
        /// Decodes the bytes from p_LStartOffset up to, but not including, p_LEndOffset of the
        /// caller's stream as UTF-8. For example, offsets 100 and 160 read 60 bytes. The stream is
        /// not closed here, so the caller keeps ownership, and its position is left at the end of
        /// the bytes read. The length is cast to int, and ReadBytes returns fewer bytes if the
        /// stream ends early. On any exception the error is logged and null is returned, which
        /// callers treat the same as empty data.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private string readData(FileStream p_objZipFileStream, long p_LStartOffset, long p_LEndOffset)
        {
            string functionName = "readData";
            string strRetVal = null;
            byte[] buffer = null;
            try
            {
                p_objZipFileStream.Seek(p_LStartOffset, SeekOrigin.Begin);
                BinaryReader objBR = new BinaryReader(p_objZipFileStream);
                buffer = new byte[p_LEndOffset - p_LStartOffset];
                buffer = objBR.ReadBytes((int)(p_LEndOffset - p_LStartOffset));
                strRetVal = Encoding.UTF8.GetString(buffer);
            }
            catch (System.Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName, excep);
            }

            return strRetVal;
        }


        /// <summary>
        /// Parses the whole contact segment named by m_objContactXML from the caller's open stream,
        /// raises m_evtContactFound for each contact, then records one ZipFileObjectEntry for the
        /// segment under its folder. Each contact gets a new GUID-based ContactID.
        /// objUniqueIDVsPosition maps that ID's GetUniqueID() string to the contact's 1-based order
        /// in the file. If the XML fails to load as one document, the method parses split chunks
        /// instead. Exceptions are logged and not rethrown.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void CreateContacts(FileStream p_objZipFileStream)
        {
            string functionName = "CreateContacts";
            Hashtable objUniqueIDVsPosition = null;
            ContactItem objContactItem = null;
            XmlDocument objTempXml = null;
            ContactID objTempContactId = null;
            FolderID objFolderId = null;
            FolderID objParentFolderId = null;
            ArrayList objSplitXMLs = null;
            string strXML = null;
            ObjectList objTemp = null;
            string strPath = null;
            string strPathContactItem = null;
            try
            {
                if (this.m_bStopProcess == true)
                {
                    return;
                }
                // readData returns null on failure, so both a read error and an empty range end
                // here, and nothing is registered.
                strXML = readData(p_objZipFileStream, this.m_objContactXML.StartOffset, this.m_objContactXML.EndOffset);

                if (string.IsNullOrEmpty(strXML))
                {
                    return;
                }
                objTempXml = new XmlDocument();
                int nCounter = 0;
                objUniqueIDVsPosition = new Hashtable();

                // The folder path comes from the directory part of the entry name, normalized to
                // forward slashes. Example: 'Local/Address Book/Contacts.xml' gives 'Local/Address
                // Book', which the prefix step below turns into 'address book'.
                string strFName = System.IO.Path.GetDirectoryName(this.m_objContactXML.FileName);

                if (strFName.Contains("\\"))
                {
                    strFName = strFName.Replace("\\", "/");
                }

                // The path is lowercased only when a prefix matches. The prefix is replaced by a
                // space, which Trim then removes. A path without either prefix keeps its letter
                // case.
                if (strFName.ToLower().StartsWith("local/"))
                {
                    strFName = strFName.ToLower().Replace("local/", " ").Trim();
                }

                if (strFName.ToLower().StartsWith("accounts/"))
                {
                    strFName = strFName.ToLower().Replace("accounts/", " ").Trim();
                }

                // objParentFolderId only serves as the ref slot FindFolder requires; it is not
                // read afterwards.
                objFolderId = FindFolder(strFName, ref objParentFolderId, FolderType.Contact);
                strPath = strFName;
                if (strPath.Contains("/"))
                {
                    strPath = strPath.Replace("/", "\\");
                }
                // strPath is the display path copied onto each ContactItem. It uses the same
                // \\mailbox\...\ form that FindFolder stores.
                strPath = @"\\" + m_objMailbox.m_strMailboxName + "\\" + strPath + "\\";

                // The whole document has to load. If LoadXml throws for any reason, the split path
                // in the handler processes the file and returns, and the normal loop below is
                // never reached.
                try
                {
                    strXML = strXML.Replace("]>", "]/>");
                    objTempXml.LoadXml(strXML);
                }
                catch (System.Exception excep)
                {
                    m_objLogFile.LogError(CLASS_NAME, functionName + "[Exception in loading the contact XML :]", excep);
                    // SplittingXMLContent fills objSplitXMLs with chunk strings, and each chunk is
                    // loaded as a separate document. If objSplitXMLs stays null, the Count access
                    // throws, the outer handler logs it, and no entry is registered.
                    SplittingXMLContent(strXML, ref objSplitXMLs);
                    strXML = null;
                    for (int i = 0; i < objSplitXMLs.Count; i++)
                    {
                        try
                        {
                            objTempXml = null;
                            objTempXml = new XmlDocument();
                            try
                            {
                                objTempXml.LoadXml(objSplitXMLs[i].ToString());
                            }
                            catch (System.Exception exp)
                            {
                                // A chunk that fails to load is logged and skipped; the counter
                                // does not advance for its contacts.
                                m_objLogFile.LogError(CLASS_NAME, functionName + "[load xml]", exp); continue;
                            }

                            XmlNodeList objList = objTempXml.GetElementsByTagName("contact");

                            foreach (XmlNode objContactNode in objList)
                            {
                                try
                                {
                                    // This break leaves only the current chunk's contact loop.
                                    // Later chunks are still loaded, each stops at its first
                                    // contact, and the entry is still registered after the loop.
                                    if (this.m_bStopProcess == true)
                                    {
                                        break;
                                    }

                                    // nCounter is not reset per chunk, so positions run across all
                                    // chunks: two chunks of 3 and 2 contacts give positions 1 to
                                    // 5.
                                    nCounter = nCounter + 1;
                                    // The file-name-and-counter string is overwritten at once, so
                                    // only the GUID becomes the contact's unique part.
                                    string strUniqueId = m_objContactXML.FileName + "_" + nCounter.ToString();

                                    Guid objGuid = System.Guid.NewGuid();
                                    strUniqueId = objGuid.ToString();

                                    // If FindFolder returned null, reading m_strFolderID throws
                                    // here. The per-contact handler logs it and moves on to the
                                    // next contact.
                                    objTempContactId = new ContactID(this.m_objMailbox.m_objMailboxID.m_strReaderID,
                                        this.m_objMailbox.m_objMailboxID.m_strMailboxID, objFolderId.m_strFolderID, strUniqueId);
                                    strUniqueId = null;

                                    objContactItem = new ContactItem();
                                    objContactItem.m_objIPMClassType = IPMClassType.IPM_Contact;
                                    objContactItem.Contact_ID = objTempContactId;
                                    // ProcessingSingleNode fills the item in place and logs its
                                    // own errors, so a partly filled item is still announced.
                                    this.ProcessingSingleNode(objContactNode as XmlNode, ref objContactItem);
                                    objContactItem.FoldePath = strPath;
                                    strPathContactItem = objTempContactId.GetUniqueID();
                                    // Hashtable.Add throws on a repeated key. Because it runs
                                    // before the event, a contact whose key repeats is logged and
                                    // not announced.
                                    objUniqueIDVsPosition.Add(strPathContactItem, nCounter);
                                    strPathContactItem = null;
                                    if (this.m_evtContactFound != null)
                                    {
                                        this.m_evtContactFound(objContactItem);
                                    }
                                }
                                catch (System.Exception exp)
                                {
                                    m_objLogFile.LogError(CLASS_NAME, functionName + "[Inside 2nd For loop]", exp);
                                }
                            }//For loop complete. 2nd for loop. 

                        }
                        catch (System.Exception exp)
                        {
                            m_objLogFile.LogError(CLASS_NAME, functionName + "[inside 2nd for loop]", exp);
                        }
                    }//Exceptional parsing
                    // The split path registers its entry in the folder-wise list here and returns.
                    ZipFileObjectEntry objSplitEntry = new ZipFileObjectEntry(m_objContactXML, null, objFolderId, objUniqueIDVsPosition);
                    // Within the folder's contact list, the entry is keyed by the segment file
                    // name. A folder that has no ObjectList yet gets a new one of type Contact.
                    if (m_objFolderWiseList.ContainsKey(objFolderId.m_strFolderID))
                    {
                        m_objFolderWiseList[objFolderId.m_strFolderID].m_objListContact.Add(m_objContactXML.FileName, objSplitEntry);
                    }
                    else
                    {
                        objTemp = new ObjectList();
                        objTemp.folderType = FolderType.Contact;
                        objTemp.m_objListContact.Add(m_objContactXML.FileName, objSplitEntry);
                        m_objFolderWiseList.Add(objFolderId.m_strFolderID, objTemp);
                        objTemp = null;
                    }
                    objSplitEntry = null;
                    // Returning here skips the normal-mode loop and the registration block below
                    // it.
                    return;
                }

                // Normal mode selects every contact element in the document, in document order,
                // and numbers them from 1.
                XmlNodeList contactList = objTempXml.GetElementsByTagName("contact");
                foreach (XmlNode contactNode in contactList)
                {
                    try
                    {
                        nCounter = nCounter + 1;
                        string strUniqueId = m_objContactXML.FileName + "_" + nCounter.ToString();

                        Guid objGuid = System.Guid.NewGuid();
                        strUniqueId = objGuid.ToString();

                        objTempContactId = new ContactID(this.m_objMailbox.m_objMailboxID.m_strReaderID,
                            this.m_objMailbox.m_objMailboxID.m_strMailboxID, objFolderId.m_strFolderID, strUniqueId);
                        strUniqueId = null;

                        objContactItem = new ContactItem();
                        objContactItem.Contact_ID = objTempContactId;
                        objContactItem.m_objIPMClassType = IPMClassType.IPM_Contact;
                        this.ProcessingSingleNode(contactNode as XmlNode, ref objContactItem);
                        objContactItem.FoldePath = strPath;
                        strPathContactItem = null;
                        strPathContactItem = objTempContactId.GetUniqueID();
                        objUniqueIDVsPosition.Add(strPathContactItem, nCounter);
                        strPathContactItem = null;
                        if (this.m_evtContactFound != null)
                        {
                            this.m_evtContactFound(objContactItem);
                        }
                    }
                    catch (System.Exception excep)
                    {
                        m_objLogFile.LogError(CLASS_NAME, functionName + "[For loop normal mode]", excep);
                    }
                }

                try
                {
                    // Registration is guarded on its own, so a failure here, such as a null
                    // objFolderId, is logged without affecting contacts already announced.
                    ZipFileObjectEntry objCalcObj = new ZipFileObjectEntry(m_objContactXML, null, objFolderId, objUniqueIDVsPosition);
                    strPath = m_objContactXML.FileName;
                    if (m_objFolderWiseList.ContainsKey(objFolderId.m_strFolderID))
                    {
                        m_objFolderWiseList[objFolderId.m_strFolderID].m_objListContact.Add(strPath, objCalcObj);
                    }
                    else
                    {
                        objTemp = new ObjectList();
                        objTemp.folderType = FolderType.Contact;
                        objTemp.m_objListContact.Add(strPath, objCalcObj);
                        m_objFolderWiseList.Add(objFolderId.m_strFolderID, objTemp);
                        objTemp = null;
                    }
                    objCalcObj = null;
                    strPath = null;
                }
                catch (System.Exception excep)
                {
                    m_objLogFile.LogError(CLASS_NAME, functionName + "[Adding contact]", excep);
                }
                return;
            }
            catch (System.Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName + "[Main method]", excep);
                return;
            }
            finally
            {
                // Only locals are cleared. The stream passed in is left open for the caller.
                objUniqueIDVsPosition = null;
                objTemp = null;
                objTempXml = null;
                objTempContactId = null;
                objContactItem = null;
                objFolderId = null;
                objParentFolderId = null;
                objSplitXMLs = null;
                strXML = null;
                strPath = null;
                objTemp = null;
                strPath = null;
                strPathContactItem = null;
            }
        }


        /// <summary>
        /// Rebuilds one contact into p_objContact. It re-reads the segment recorded in
        /// p_objZipEntry from its own read-only stream on this.FileName, which is closed in
        /// finally. The position stored in m_objIdList under p_objContactId.GetUniqueID() is used
        /// as a 1-based index into the contact elements. FoldePath and the class type are set
        /// before parsing, so even a failed lookup returns an item carrying them. Errors are
        /// logged, and the caller gets whatever fields were filled.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CreateContactOnDemand(ZipFileObjectEntry p_objZipEntry, ContactID p_objContactId, ref ContactItem p_objContact)
        {
            string functionName = "CreateContactOnDemand";
            FileStream objZipFileStream = null;
            XmlDocument objTempXml = null;
            ContactID objTempContactId = null;
            string strXML = null;
            ArrayList objSplitXMLs = null;
            XmlDocument objTempXmlForSplitNodes = null;
            string strFolderPathContact = null;
            XmlNodeList objList = null;

            try
            {
                if (this.m_bStopProcess == true)
                {
                    return;
                }

                // A separate stream keeps this call independent of any stream a caller has open.
                // If opening fails, the outer handler logs it and p_objContact is left unchanged.
                objZipFileStream = new FileStream(this.FileName, FileMode.Open, FileAccess.Read);
                strXML = this.readData(objZipFileStream, p_objZipEntry.m_objZipOffsetEntry.StartOffset, p_objZipEntry.m_objZipOffsetEntry.EndOffset);

                if (string.IsNullOrEmpty(strXML))
                {
                    return;
                }
                objTempXml = new XmlDocument();
                //counter for loop
                int nCounter = 0;
                // Uses the same directory-to-path normalization as CreateContacts, including the
                // 'local/' and 'accounts/' stripping and the lowercasing.
                string strFName = System.IO.Path.GetDirectoryName(p_objZipEntry.m_objZipOffsetEntry.FileName);

                if (strFName.Contains("\\"))
                {
                    strFName = strFName.Replace("\\", "/");
                }

                if (strFName.ToLower().StartsWith("local/"))
                {
                    strFName = strFName.ToLower().Replace("local/", " ").Trim();
                }

                if (strFName.ToLower().StartsWith("accounts/"))
                {
                    strFName = strFName.ToLower().Replace("accounts/", " ").Trim();
                }

                strFolderPathContact = strFName;
                if (strFolderPathContact.Contains("/"))
                {
                    strFolderPathContact = strFolderPathContact.Replace("/", "\\");
                }
                strFolderPathContact = @"\\" + m_objMailbox.m_strMailboxName + "\\" + strFolderPathContact + "\\";
                p_objContact.m_objIPMClassType = IPMClassType.IPM_Contact;
                p_objContact.FoldePath = strFolderPathContact;

                // Same load-or-split choice as in CreateContacts: a document that will not load is
                // handled chunk by chunk, and the method then returns.
                try
                {
                    strXML = strXML.Replace("]>", "]/>");
                    objTempXml.LoadXml(strXML);
                }
                catch (System.Exception excep)
                {
                    m_objLogFile.LogError(CLASS_NAME, functionName + "Exception in loading the contact XML::::::::::::", excep);
                    this.SplittingXMLContent(strXML, ref objSplitXMLs);
                    // For every chunk that loads, the node at the looked-up position minus one
                    // within that chunk is parsed into p_objContact. A chunk with fewer contacts
                    // yields a null node, which ProcessingSingleNode ignores.
                    for (int i = 0; i < objSplitXMLs.Count; i++)
                    {
                        try
                        {
                            // A stop request ends the chunk loop entirely, and the method then
                            // returns.
                            if (this.m_bStopProcess == true)
                            {
                                break;
                            }
                            objTempXmlForSplitNodes = new XmlDocument();
                            try
                            {
                                objTempXmlForSplitNodes.LoadXml(objSplitXMLs[i].ToString());
                            }
                            catch (System.Exception exp)
                            {
                                m_objLogFile.LogError(CLASS_NAME, functionName, exp); continue;
                            }

                            objList = objTempXmlForSplitNodes.GetElementsByTagName("contact");
                            string strTempVal = (string)p_objZipEntry.m_objIdList[p_objContactId];

                            try
                            {
                                nCounter = nCounter + 1;
                                string strUniqueId = p_objContactId.GetUniqueID();
                                // A key absent from m_objIdList makes the lookup or the int cast
                                // throw. The empty handler swallows it, and the item is unchanged
                                // by this chunk.
                                int nRecordNo = (int)p_objZipEntry.m_objIdList[strUniqueId];
                                strUniqueId = null;

                                XmlNode objContactNode = objList.Item(nRecordNo - 1);
                                p_objContact.Contact_ID = p_objContactId;
                                this.ProcessingSingleNode(objContactNode, ref p_objContact);
                                objContactNode = null;
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        catch (System.Exception exp)
                        {
                            m_objLogFile.LogError(CLASS_NAME, functionName + "[For Exceptional Cases in Reading contact]", exp);
                        }
                    }//End of for loop
                    return;
                }

                //normal mode parsing.
                int loopCount = 0;
                // Normal mode: a single lookup against the full list of contact elements.
                objList = objTempXml.GetElementsByTagName("contact");
                try
                {
                    loopCount = loopCount + 1;
                    string strUniqueId = p_objContactId.GetUniqueID();
                    // A key absent from m_objIdList makes the lookup or the int cast throw. That
                    // is logged, and p_objContact keeps only the folder path and class type.
                    int nRecordNo = (int)p_objZipEntry.m_objIdList[strUniqueId];
                    strUniqueId = null;

                    // Position 3 selects index 2, the third contact element. XmlNodeList.Item
                    // returns null for an index past the end, and ProcessingSingleNode returns at
                    // once on a null node.
                    XmlNode objContactNode = objList.Item(nRecordNo - 1);
                    // The requested contact ID is kept on the returned item.
                    p_objContact.Contact_ID = p_objContactId;
                    this.ProcessingSingleNode(objContactNode, ref p_objContact);
                    objContactNode = null;
                }
                catch (System.Exception excep)
                {

                    m_objLogFile.LogError(CLASS_NAME, functionName, excep);
                }
                return;
            }
            catch (System.Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName + "[Main Method]", excep);
            }
            finally
            {
                // Runs on every path, including the early returns, so the private stream is always
                // closed.
                if (objZipFileStream != null)
                {
                    objZipFileStream.Close();
                }
                objZipFileStream = null;
                objTempXml = null;
                objTempContactId = null;
                strXML = null;
                objSplitXMLs = null;
                objTempXmlForSplitNodes = null;
                functionName = null;
                strFolderPathContact = null;
                objList = null;
            }

        }


        /// <summary>
        /// Copies the recognized child elements of one contact element onto p_objContactItem and
        /// leaves fields whose element is absent untouched. Scalar fields take the InnerText of the
        /// first descendant carrying the tag name. An exception outside the picture block ends
        /// processing at that point. It is logged, fields already copied stay set, and the ones
        /// after it stay unset.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ProcessingSingleNode(XmlNode p_objContactNode, ref ContactItem p_objContactItem)
        {
            string functionName = "ProcessingSingleNode";
            XmlElement objTempElement;
            XmlNode objXmlTempNode = null;
            XmlNode objXmlNode = null;
            string strCategories = "";
            string strIMAddress = "";
            Attachment objAttachment = null;
            try
            {
                if (this.m_bStopProcess == true)
                {
                    return;
                }

                if (p_objContactNode == null)
                {
                    return;
                }

                // The node must be an element. Anything else throws InvalidCastException, which
                // the outer handler logs.
                objTempElement = (XmlElement)p_objContactNode;

                // GetElementsByTagName searches all descendants, so a nested element with the same
                // name also matches. The [0] indexer is null when there is no match.
                if (objTempElement.GetElementsByTagName("OPFContactCopyFirstName")[0] != null)
                {
                    p_objContactItem.FirstName = objTempElement.GetElementsByTagName("OPFContactCopyFirstName")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyLastName")[0] != null)
                {
                    p_objContactItem.LastName = objTempElement.GetElementsByTagName("OPFContactCopyLastName")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyMiddleName")[0] != null)
                {
                    p_objContactItem.MiddleName = objTempElement.GetElementsByTagName("OPFContactCopyMiddleName")[0].InnerText;
                }

                // Each email slot takes the OPFContactEmailAddressAddress attribute of the first
                // contactEmailAddress under its list element, searched on a clone of the node. If
                // that element lacks the attribute, the indexer returns null and .Value throws,
                // which ends the method through the outer handler.
                XmlNodeList objEmailNodes = p_objContactNode.Clone().SelectNodes("//OPFContactCopyDefaultEmailAddress//contactEmailAddress");
                if (objEmailNodes != null && objEmailNodes.Count > 0 && objEmailNodes[0].Attributes["OPFContactEmailAddressAddress"].Value != null)
                {
                    p_objContactItem.Email1Address = objEmailNodes[0].Attributes["OPFContactEmailAddressAddress"].Value;
                }
                objEmailNodes = null;

                objEmailNodes = p_objContactNode.Clone().SelectNodes("//OPFContactCopyEmailAddressList1//contactEmailAddress");
                if (objEmailNodes != null && objEmailNodes.Count > 0 && objEmailNodes[0].Attributes["OPFContactEmailAddressAddress"].Value != null)
                {
                    p_objContactItem.Email2Address = objEmailNodes[0].Attributes["OPFContactEmailAddressAddress"].Value;
                }

                objEmailNodes = null;

                objEmailNodes = p_objContactNode.Clone().SelectNodes("//OPFContactCopyEmailAddressList2//contactEmailAddress");
                if (objEmailNodes != null && objEmailNodes.Count > 0 && objEmailNodes[0].Attributes["OPFContactEmailAddressAddress"].Value != null)
                {
                    p_objContactItem.Email3Address = objEmailNodes[0].Attributes["OPFContactEmailAddressAddress"].Value;
                }
                // The value from readHeaderDateValues goes through Convert.ToDateTime. A null
                // value becomes DateTime.MinValue, and a string that does not parse throws and
                // ends processing through the outer handler.
                if (objTempElement.GetElementsByTagName("OPFContactCopyAnniversary")[0] != null)
                {
                    p_objContactItem.Anniversary = System.Convert.ToDateTime(this.readHeaderDateValues
                       ("OPFContactCopyAnniversary", objTempElement));
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyAssistantPhone")[0] != null)
                {
                    p_objContactItem.AssistantTelephoneNumber = objTempElement.GetElementsByTagName("OPFContactCopyAssistantPhone")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBirthday")[0] != null)
                {
                    p_objContactItem.Birthday = System.Convert.ToDateTime(this.readHeaderDateValues("OPFContactCopyBirthday", objTempElement));
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessCompany")[0] != null)
                {
                    p_objContactItem.Companies = objTempElement.GetElementsByTagName("OPFContactCopyBusinessCompany")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessCountry")[0] != null)
                {
                    p_objContactItem.BusinessAddressCountry = objTempElement.GetElementsByTagName("OPFContactCopyBusinessCountry")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessState")[0] != null)
                {
                    p_objContactItem.BusinessAddressState = objTempElement.GetElementsByTagName("OPFContactCopyBusinessState")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessCity")[0] != null)
                {
                    p_objContactItem.BusinessAddressCity = objTempElement.GetElementsByTagName("OPFContactCopyBusinessCity")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessDepartment")[0] != null)
                {
                    p_objContactItem.Department = objTempElement.GetElementsByTagName("OPFContactCopyBusinessDepartment")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessFax")[0] != null)
                {
                    p_objContactItem.BusinessFaxNumber = objTempElement.GetElementsByTagName("OPFContactCopyBusinessFax")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessHomePage")[0] != null)
                {
                    p_objContactItem.BusinessHomePage = objTempElement.GetElementsByTagName("OPFContactCopyBusinessHomePage")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessPhone")[0] != null)
                {
                    p_objContactItem.BusinessTelephoneNumber = objTempElement.GetElementsByTagName("OPFContactCopyBusinessPhone")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessPhone2")[0] != null)
                {
                    p_objContactItem.Business2TelephoneNumber = objTempElement.GetElementsByTagName("OPFContactCopyBusinessPhone2")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessStreetAddress")[0] != null)
                {
                    p_objContactItem.BusinessAddressStreet = objTempElement.GetElementsByTagName("OPFContactCopyBusinessStreetAddress")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessTitle")[0] != null)
                {
                    p_objContactItem.JobTitle = objTempElement.GetElementsByTagName("OPFContactCopyBusinessTitle")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyBusinessZip")[0] != null)
                {
                    p_objContactItem.BusinessAddressPostalCode = objTempElement.GetElementsByTagName("OPFContactCopyBusinessZip")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyCellPhone")[0] != null)
                {
                    p_objContactItem.MobileTelephoneNumber = objTempElement.GetElementsByTagName("OPFContactCopyCellPhone")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomePhone")[0] != null)
                {
                    p_objContactItem.HomeTelephoneNumber = objTempElement.GetElementsByTagName("OPFContactCopyHomePhone")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomePhone2")[0] != null)
                {
                    p_objContactItem.Home2TelephoneNumber = objTempElement.GetElementsByTagName("OPFContactCopyHomePhone2")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomeCountry")[0] != null)
                {
                    p_objContactItem.HomeAddressCountry = objTempElement.GetElementsByTagName("OPFContactCopyHomeCountry")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomeCity")[0] != null)
                {
                    p_objContactItem.HomeAddressCity = objTempElement.GetElementsByTagName("OPFContactCopyHomeCity")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomeFax")[0] != null)
                {
                    p_objContactItem.HomeFaxNumber = objTempElement.GetElementsByTagName("OPFContactCopyHomeFax")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomeState")[0] != null)
                {
                    p_objContactItem.HomeAddressState = objTempElement.GetElementsByTagName("OPFContactCopyHomeState")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomeStreetAddress")[0] != null)
                {
                    p_objContactItem.HomeAddressStreet = objTempElement.GetElementsByTagName("OPFContactCopyHomeStreetAddress")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomeWebPage")[0] != null)
                {
                    p_objContactItem.WebPage = objTempElement.GetElementsByTagName("OPFContactCopyHomeWebPage")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyHomeZip")[0] != null)
                {
                    p_objContactItem.HomeAddressPostalCode = objTempElement.GetElementsByTagName("OPFContactCopyHomeZip")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyInterests")[0] != null)
                {
                    p_objContactItem.Hobby = objTempElement.GetElementsByTagName("OPFContactCopyInterests")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyNickName")[0] != null)
                {
                    p_objContactItem.NickName = objTempElement.GetElementsByTagName("OPFContactCopyNickName")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyPager")[0] != null)
                {
                    p_objContactItem.PagerNumber = objTempElement.GetElementsByTagName("OPFContactCopyPager")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyNotesPlain")[0] != null)
                {
                    p_objContactItem.Body = objTempElement.GetElementsByTagName("OPFContactCopyNotesPlain")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopySpousesName")[0] != null)
                {
                    p_objContactItem.Spouse = objTempElement.GetElementsByTagName("OPFContactCopySpousesName")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactMainPhone")[0] != null)
                {
                    p_objContactItem.PrimaryTelephoneNumber = objTempElement.GetElementsByTagName("OPFContactMainPhone")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyChildren")[0] != null)
                {
                    p_objContactItem.Children = objTempElement.GetElementsByTagName("OPFContactCopyChildren")[0].InnerText;
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopySetNameSuffix")[0] != null)
                {
                    p_objContactItem.Suffix = objTempElement.GetElementsByTagName("OPFContactCopySetNameSuffix")[0].InnerText;
                }

                // The picture is attached only when OPFContactCopyContactImage holds exactly '1'
                // and OPFContactAddPicture exists. Attachments is replaced by a new list holding
                // this single item. The element text is stored as its ASCII bytes, without any
                // decoding. Failures in this block are ignored, so the remaining fields are still
                // read.
                if (objTempElement.GetElementsByTagName("OPFContactCopyContactImage")[0] != null)
                {
                    if (objTempElement.GetElementsByTagName("OPFContactCopyContactImage")[0].InnerText == "1")
                    {
                        try
                        {
                            if (objTempElement.GetElementsByTagName("OPFContactAddPicture")[0] != null)
                            {
                                p_objContactItem.Attachments = new ArrayList();
                                objAttachment = new Attachment();
                                string picture = objTempElement.GetElementsByTagName("OPFContactAddPicture")[0].InnerText;
                                objAttachment.AsArray = System.Text.Encoding.ASCII.GetBytes(picture);
                                objAttachment.AttachmentContactPhoto = true;
                                p_objContactItem.Attachments.Add(objAttachment);
                                objAttachment = null;
                            }
                        }
                        catch (System.Exception)
                        {
                        }
                    }
                }

                if (objTempElement.GetElementsByTagName("OPFContactCopyTitle")[0] != null)
                {
                    p_objContactItem.Title = objTempElement.GetElementsByTagName("OPFContactCopyTitle")[0].InnerText;
                }

                //////// For categories 
                objXmlTempNode = objTempElement.Clone().SelectSingleNode("//OPFContactCopyCategoryList");
                if (objXmlTempNode != null)
                {
                    foreach (XmlNode objNode in objXmlTempNode)
                    {
                        if (objNode.Attributes["OPFCategoryCopyName"] != null)
                        {
                            strCategories = strCategories + (objNode.Attributes["OPFCategoryCopyName"].Value + ",");
                        }
                    }
                }

                // With no list, or no child carrying the attribute, Categories keeps its previous
                // value.
                if (!string.IsNullOrEmpty(strCategories))
                {
                    p_objContactItem.Categories = strCategories.TrimEnd(new char[] { ',' });
                }


                //////// For IM Address 
                objXmlNode = objTempElement.Clone().SelectSingleNode("//OPFContactCopyIMAddressList");
                if (objXmlNode != null)
                {
                    foreach (XmlNode objNode in objXmlNode)
                    {
                        if (objNode.Attributes["OPFContactEmailAddressAddress"] != null)
                        {
                            strIMAddress = strIMAddress + (objNode.Attributes["OPFContactEmailAddressAddress"].Value + ",");
                        }
                    }
                }

                if (!string.IsNullOrEmpty(strIMAddress))
                {
                    p_objContactItem.IMAddress = strIMAddress.TrimEnd(new char[] { ',' });
                }

                return;

            }
            catch (System.Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName, excep);
            }
            finally
            {
                objTempElement = null;
                objXmlTempNode = null;
                objXmlNode = null;
                functionName = null;
                objAttachment = null;
            }

        }

        /// <summary>
        /// Calendar counterpart of CreateContacts. It reads the m_objCalendarXML range from the
        /// caller's stream and resolves the folder with FolderType.Calendar. readCalendarProperties
        /// then parses the items and fills objUniqueIDVsPosition. Finally one ZipFileObjectEntry is
        /// stored under the calendar file name in the folder's m_objListCalendar. This method has
        /// no split fallback of its own. Errors, including a null folder ID at registration, are
        /// logged by message, and the method returns.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CreateCalendars(FileStream zipFile)
        {
            string functionName = "CreateCalendars";
            FolderID objParentFolderId = null;
            Hashtable objUniqueIDVsPosition = null;
            ZipFileObjectEntry objCalcObj = null;
            string calendarDataObj = null;
            FolderID objFolderActualId = null;
            string strPath = null;

            try
            {
                if (this.m_bStopProcess == true)
                {
                    return;
                }

                calendarDataObj = this.readData(zipFile, this.m_objCalendarXML.StartOffset, this.m_objCalendarXML.EndOffset);
                if (string.IsNullOrEmpty(calendarDataObj))
                {
                    return;
                }

                // The ']>' rewrite is applied before the text reaches readCalendarProperties,
                // which does the parsing.
                calendarDataObj = calendarDataObj.Replace("]>", "]/>");
                // Same directory-to-path normalization as for contacts, so a contact folder and a
                // calendar folder with the same path resolve to the same folder.
                string strFName = System.IO.Path.GetDirectoryName(this.m_objCalendarXML.FileName);

                if (strFName.Contains("\\"))
                {
                    strFName = strFName.Replace("\\", "/");
                }

                if (strFName.ToLower().StartsWith("local/"))
                {
                    strFName = strFName.ToLower().Replace("local/", " ").Trim();
                }

                if (strFName.ToLower().StartsWith("accounts/"))
                {
                    strFName = strFName.ToLower().Replace("accounts/", " ").Trim();
                }

                objFolderActualId = FindFolder(strFName, ref  objParentFolderId, FolderType.Calendar);
                objUniqueIDVsPosition = new Hashtable();

                // readCalendarProperties receives the unwrapped, slash-separated path, not the
                // \\mailbox\ form that contacts use as FoldePath.
                readCalendarProperties(calendarDataObj, objFolderActualId, ref objUniqueIDVsPosition, strFName);


                // The table passed here is the one readCalendarProperties just filled. A folder
                // without an ObjectList gets a new one of type Calendar.
                objCalcObj = new ZipFileObjectEntry(this.m_objCalendarXML, null, objFolderActualId, objUniqueIDVsPosition);
                strPath = this.m_objCalendarXML.FileName;
                if (m_objFolderWiseList.ContainsKey(objFolderActualId.m_strFolderID))
                {
                    m_objFolderWiseList[objFolderActualId.m_strFolderID].m_objListCalendar.Add(strPath, objCalcObj);
                }
                else
                {
                    ObjectList objTemp = new ObjectList();
                    objTemp.folderType = FolderType.Calendar;
                    objTemp.m_objListCalendar.Add(strPath, objCalcObj);
                    m_objFolderWiseList.Add(objFolderActualId.m_strFolderID, objTemp);
                    objTemp = null;
                }
                strPath = null;

                return;

            }
            catch (System.Exception excep)
            {
                m_objLogFile.LogError(CLASS_NAME, functionName, "Zipreader class -> CreateCalendars() : " + excep.Message);
                return;
            }
            finally
            {
                objParentFolderId = null;
                objUniqueIDVsPosition = null;
                objCalcObj = null;
                functionName = null;
                strPath = null;
                calendarDataObj = null;
                objFolderActualId = null;
            }
        }

        #endregion

   }
}
