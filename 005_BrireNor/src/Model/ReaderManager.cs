/*
 * Resolves the reader for a source path by looking it up in the reader XML file, loads that
 * reader's factory from a DLL in the application folder, and scans the source with it. GetReader
 * drives the whole path: lookup, assembly load, factory, reader creation, event wiring, storing in
 * ReaderList, then Scan and eveScanComplete. Every scan shares one ScanParams whose item filters
 * are set in the constructor. The private handlers re-raise each reader event as this class's own
 * event and count item records in m_recordCount. Failures are logged rather than thrown, and
 * StopReaderProcess later walks ReaderList to stop each reader.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using log4net;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.MailExaminerCommon;
using BrireNor.Classes;

namespace BrireNor.Model
{
    /// <summary>
    /// Finds the reader for a source in XML\Reader.xml, loads it by reflection, scans the source
    /// with it and passes the reader's events on as its own.
    /// </summary>
    public class ReaderManager
    {
        public static ILog m_objLogFile = LogManager.GetLogger("ReaderManager");
        #region Declarations
        /// <summary>
        /// Prefix for every log message written by this class.
        /// </summary>
        private string CLASS_NAME = "ReaderManager";
        private BatchOSTManager m_objBatchOSTManager = null;
        private MainForm m_objMainForm = null;
        // One reader per scanned source, keyed by the source path.
        public Dictionary<string, IReader2> ReaderList = new Dictionary<string, IReader2>();
        /// <summary>
        /// Holds only the most recently created reader; each GetReader call replaces it, while
        /// earlier readers stay reachable through ReaderList.
        /// </summary>
        public IReader2 m_objIReader2 = null;
        /// <summary>
        /// A single instance passed to every Scan call, so a change to its filters also affects
        /// later scans.
        /// </summary>
        public ScanParams m_objGetScanParams = new ScanParams();
        /// <summary>
        /// Incremented before Scan runs, so a scan that throws is still counted.
        /// </summary>
        public int ScanCount = 0;
        /// <summary>
        /// Counts mail, calendar, contact, journal, task, note and distribution-list items across
        /// all scans; mailboxes, folders and folder completions are not counted, and nothing here
        /// resets it.
        /// </summary>
        public int m_recordCount = 0;
        #endregion

        #region Delegates and Events
        public delegate void MailboxFound(object p_obj);
        public delegate void FolderFound(object p_obj);
        public delegate void MailFound(object p_obj);
        public delegate void CalFound(AppointmentItem p_objAppointment);
        public delegate void ContFound(ContactItem p_objContact);
        public delegate void JrnlFound(JournalItem p_objJournal);
        public delegate void TskFound(TaskItem p_objTask);
        public delegate void NotesFound(NoteItem p_objNote);
        public delegate void DistListFound(DistListItem p_objDistList);
        public delegate void FolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion);
        public delegate void ScanComplete();

        /// <summary>
        /// Each event is raised by the matching handler below, only when it has at least one
        /// subscriber.
        /// </summary>
        public event MailboxFound eveMailBoxFound;
        public event FolderFound eveFolderFound;
        public event MailFound eveMailFound;
        public event CalFound eveCalFound;
        public event ContFound eveContFound;
        public event JrnlFound eveJrnlFound;
        public event TskFound eveTskFound;
        public event NotesFound eveNotesFound;
        public event DistListFound eveDistListFound;
        public event FolderItemsCompletion eveFolderItemsCompletion;
        public event ScanComplete eveScanComplete;
        #endregion

        #region Constructor
        /// <summary>
        /// The readers apply the chosen item types (ObjectFilter.ObjChkItemType) to the categories
        /// FilterCatagories turns on.
        /// </summary>
        public ReaderManager()
        {
            // The filter flags are read from FilterCatagories once, here, and the same values then
            // apply to every scan this manager starts.
            m_objGetScanParams.m_objGetParams = new GetParams();
            m_objGetScanParams.m_objGetParams.ObjectFilter.bIsEmailFilter = FilterCatagories.IsMailFilter;
            m_objGetScanParams.m_objGetParams.ObjectFilter.bIsCalFilter = FilterCatagories.IsCalanderFilter;
            m_objGetScanParams.m_objGetParams.ObjectFilter.bIsTaskFilter = FilterCatagories.IsTaskFilter;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the scan filters are set up before the two
        /// references are stored.
        /// </summary>
        public ReaderManager(BatchOSTManager p_objBatchOSTManager, MainForm p_objMainForm) : this()
        {
            m_objBatchOSTManager = p_objBatchOSTManager;
            m_objMainForm = p_objMainForm;
        }
        #endregion

        #region GetReader
        /// <summary>
        /// Creates the reader registered for p_SrcPath, keeps it in ReaderList and scans the source
        /// with it; mailboxes and folders come back as eveMailBoxFound / eveFolderFound, then
        /// eveScanComplete is raised. A source no reader is registered for is logged and skipped.
        /// </summary>
        public void GetReader(string p_SrcPath, string p_DestPath)
        {
            string p_funName = "GetReader";
            string strDllName = null;
            string strFactoryClassName = null;
            try
            {
                // An empty class name is the lookup's result when no entry matched.
                GetClassNameFromReaderXMLFile(p_SrcPath, out strFactoryClassName, out strDllName);
                if (string.IsNullOrEmpty(strFactoryClassName))
                {
                    m_objLogFile.Error(CLASS_NAME + " ->" + p_funName + ": no reader found for " + p_SrcPath);
                    return;
                }
                // The DLL name is resolved against the application base directory, not the
                // process's current directory.
                Assembly objAssembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strDllName));
                // If the named class is not in the assembly, CreateInstance returns null; the next
                // call then throws, and the catch below logs it.
                IReaderFactory2 objFactory = (IReaderFactory2)objAssembly.CreateInstance(strFactoryClassName);
                CreateParam objCreateParam = new CreateParam();
                objCreateParam.m_strSourcePath = p_SrcPath;
                objCreateParam.m_strDestinationPath = p_DestPath;
                m_objIReader2 = objFactory.CreateInstance(objCreateParam, string.Empty);
                // Handlers are attached before Scan so that items reported during the scan reach
                // subscribers.
                RegisterReaderEvents(m_objIReader2);
                // The indexer replaces an existing reader for the same path instead of throwing,
                // so StopReaderProcess no longer reaches the replaced reader.
                ReaderList[p_SrcPath] = m_objIReader2;
                ScanCount++;
                // eveScanComplete follows only after Scan returns normally; if Scan throws, the
                // catch logs the exception and no completion event is raised.
                m_objIReader2.Scan(m_objGetScanParams);
                if (eveScanComplete != null)
                    eveScanComplete();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so callers get no direct sign that the scan
                // failed.
                m_objLogFile.Error(CLASS_NAME + " ->" + p_funName, ex);
            }
        }

        /// <summary>
        /// Reads the Dll and factory ClassName of the reader for a source from XML\Reader.xml: a
        /// folder takes the entry named for the chosen source type, a file the entry whose
        /// Extensions list holds the start of its extension.
        /// </summary>
        private void GetClassNameFromReaderXMLFile(string p_SrcPath, out string p_FactoryClassName, out string p_DllName)
        {
            p_FactoryClassName = string.Empty;
            p_DllName = string.Empty;
            string strReaderName = null;
            // For a folder the reader is picked by name, checking MSG, then OLM, then OLK, then
            // falling back to the default name. For a file strReaderName stays null and the
            // extension decides.
            if (Directory.Exists(p_SrcPath))
            {
                if (UserInput.ISMSG)
                    strReaderName = "MSG";
                else if (UserInput.ISOLM)
                    strReaderName = "OLM";
                else if (UserInput.ISOLK)
                    strReaderName = "OLK";
                else
                    strReaderName = MessageClass.ReaderName;
            }
            // Lower-cased so the match ignores case; for example "box.PST" gives ".pst". A name
            // with no extension gives an empty string, and that never matches.
            string strExtension = Path.GetExtension(p_SrcPath).ToLower();
            XmlDocument docReaders = new XmlDocument();
            docReaders.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", MessageClass.ReaderXMLFileName));
            foreach (XmlNode node in docReaders.GetElementsByTagName(MessageClass.ReaderXMLTagName))
            {
                bool bIsMatch = false;
                // A name match must be exact and is case-sensitive, unlike the extension match.
                if (strReaderName != null)
                {
                    bIsMatch = node.Attributes[RdrWriXMlAttributes.Name].Value == strReaderName;
                }
                else
                {
                    // The Extensions attribute is a ';'-separated list, e.g. ".pst;.ost". A file
                    // extension matches when it begins with one of the entries, so ".pst" matches
                    // the entry ".pst".
                    foreach (string strExt in node.Attributes[RdrWriXMlAttributes.Extensions].Value.ToLower().Split(';'))
                    {
                        if (strExtension != string.Empty && strExtension.StartsWith(strExt))
                            bIsMatch = true;
                    }
                }
                if (bIsMatch)
                {
                    p_FactoryClassName = node.Attributes[RdrWriXMlAttributes.ClassName].Value;
                    p_DllName = node.Attributes[RdrWriXMlAttributes.Dll].Value;
                    // The first matching entry in document order wins; later entries are ignored.
                    break;
                }
            }
        }
        #endregion

        #region StopReaderProcess
        /// <summary>
        /// Asks every reader to stop; true when all of them confirm.
        /// </summary>
        public bool StopReaderProcess()
        {
            // Starts true, so an empty ReaderList reports success.
            bool result = true;
            try
            {
                foreach (IReader2 objReader in ReaderList.Values)
                {
                    // StopProcess is called before the && so every reader is asked to stop even
                    // after an earlier one returned false.
                    result = objReader.StopProcess() && result;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " ->StopReaderProcess", ex);
                // An exception ends the loop, so readers after the failing one are not asked, and
                // the result is false.
                result = false;
            }
            return result;
        }
        #endregion

        #region Reader events
        /// <summary>
        /// Ties every reader event to a forwarding handler in this class; all readers share the
        /// same handlers, so subscribers cannot tell which reader raised an item.
        /// </summary>
        private void RegisterReaderEvents(IReader2 p_objReader)
        {
            p_objReader.eGetMailbox += objReader_eGetMailbox;
            p_objReader.eGetFolder += objReader_eGetFolder;
            p_objReader.eGetMail += objReader_eGetMail;
            p_objReader.eventCalendarFound += objReader_eventCalendarFound;
            p_objReader.eventContactFound += objReader_eventContactFound;
            p_objReader.eventJournalFound += objReader_eventJournalFound;
            p_objReader.eventTaskFound += objReader_eventTaskFound;
            p_objReader.eventNoteFound += objReader_eventNoteFound;
            p_objReader.eventDistListFound += objReader_eventDistListFound;
            p_objReader.eFolderItemsCompletion += objReader_eFolderItemsCompletion;
        }

        /// <summary>
        /// Mailboxes are forwarded but not counted in m_recordCount.
        /// </summary>
        private void objReader_eGetMailbox(object p_obj)
        {
            if (eveMailBoxFound != null)
                eveMailBoxFound(p_obj);
        }

        private void objReader_eGetFolder(object p_obj)
        {
            if (eveFolderFound != null)
                eveFolderFound(p_obj);
        }

        /// <summary>
        /// Each item handler bumps m_recordCount before forwarding, so the count rises even when
        /// nothing is subscribed.
        /// </summary>
        private void objReader_eGetMail(object p_obj)
        {
            m_recordCount++;
            if (eveMailFound != null)
                eveMailFound(p_obj);
        }

        private void objReader_eventCalendarFound(AppointmentItem p_objAppointment)
        {
            m_recordCount++;
            if (eveCalFound != null)
                eveCalFound(p_objAppointment);
        }

        private void objReader_eventContactFound(ContactItem p_objContact)
        {
            m_recordCount++;
            if (eveContFound != null)
                eveContFound(p_objContact);
        }

        private void objReader_eventJournalFound(JournalItem p_objJournal)
        {
            m_recordCount++;
            if (eveJrnlFound != null)
                eveJrnlFound(p_objJournal);
        }

        private void objReader_eventTaskFound(TaskItem p_objTask)
        {
            m_recordCount++;
            if (eveTskFound != null)
                eveTskFound(p_objTask);
        }

        private void objReader_eventNoteFound(NoteItem p_objNote)
        {
            m_recordCount++;
            if (eveNotesFound != null)
                eveNotesFound(p_objNote);
        }

        private void objReader_eventDistListFound(DistListItem p_objDistList)
        {
            m_recordCount++;
            if (eveDistListFound != null)
                eveDistListFound(p_objDistList);
        }

        /// <summary>
        /// Folder completion notices are forwarded without being counted.
        /// </summary>
        private void objReader_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            if (eveFolderItemsCompletion != null)
                eveFolderItemsCompletion(p_ClsFolderCompletion);
        }
        #endregion
    }
}
