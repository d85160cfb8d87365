// The maker's second reader contract (IReader2: filtered, per-kind access) and its factory.
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Reader.Reader2
{
    /// <summary>
    /// Extends IReader with getters that also take GetParams and that cover calendars, contacts,
    /// distribution lists, journals, notes and tasks besides mail and folder items. Each kind has a
    /// single-item getter that returns the item itself and a list getter over an ID array that
    /// returns a uint. Each non-mail kind also has a typed event.
    /// </summary>
    public interface IReader2 : IReader
    {
        uint GetFolderItems(GetParams p_objGetParams, FolderID p_objFolderIds);
        Mail GetMail(GetParams p_objGetParams, MailID p_objMailId);
        uint GetMailList(GetParams p_objGetParams, MailID[] p_objMailId);
        AppointmentItem GetCalendar(GetParams p_objGetParams, AppointmentID p_objCalendarID);
        uint GetCalendarList(GetParams p_objGetParams, AppointmentID[] p_objCalendarIDs);
        ContactItem GetContact(GetParams p_objGetParams, ContactID p_objContactID);
        uint GetContactList(GetParams p_objGetParams, ContactID[] p_objContactIDs);
        DistListItem GetDistributionList(GetParams p_objGetParams, DistributionListID p_objDistributionListID);
        uint GetDistributionItemsList(GetParams p_objGetParams, DistributionListID[] p_objMailId);
        JournalItem GetJournal(GetParams p_objGetParams, JournalID p_objJournalID);
        uint GetJournalList(GetParams p_objGetParams, JournalID[] p_objJournalIDs);
        NoteItem GetNote(GetParams p_objGetParams, NoteID p_objNoteID);
        uint GetNoteList(GetParams p_objGetParams, NoteID[] p_objNotesIDs);
        TaskItem GetTask(GetParams p_objGetParams, TaskID p_objTaskID);
        uint GetTaskList(GetParams p_objGetParams, TaskID[] p_objTaskIDs);

        /// <summary>
        /// These events use the typed delegates, so handlers receive the item class directly
        /// instead of casting an object as the mail events require.
        /// </summary>
        event CalendarFound eventCalendarFound;
        event ContactFound eventContactFound;
        event DistributionListFound eventDistListFound;
        event JournalFound eventJournalFound;
        event NoteFound eventNoteFound;
        event TaskFound eventTaskFound;
    }

    /// <summary>
    /// Builds a reader for a source; the key is the component key the reader library expects.
    /// </summary>
    public abstract class IReaderFactory2
    {
        /// <summary>
        /// Returns IReader2, so a caller holds both the base and the extended contract through one
        /// reference.
        /// </summary>
        public abstract IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey);
    }
}
