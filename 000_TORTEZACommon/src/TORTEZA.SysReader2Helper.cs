// The maker's reader helpers: the item filter every reader applies and the scan-object setup.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.SysReader2Helper
{
    /// <summary>
    /// Item kinds; the readers spell each kind several ways, every spelling of a kind has its value.
    /// </summary>
    public enum MailItemType
    {
        EMAIL, Mail = EMAIL, MAIL_ITEM_TYPE_EMAIL = EMAIL, OLKScan = EMAIL, ipmMessageItem_MSG = EMAIL,
        Calendar, CalenderItem = Calendar, APPOINTMENT = Calendar, APPOINTMENT_ITEM = Calendar,
        CONTACT, ContactItem = CONTACT,
        Task, TASK = Task, TaskItem = Task, olTask = Task,
        NotesItem, olNote = NotesItem
    }

    public class SysReader2CommanMethods
    {
        /// <summary>
        /// Sets p_blResult to whether the item of this kind is wanted by the filter's item-type
        /// choice (ObjectFilter.ObjChkItemType; notes have no choice and are always wanted). A
        /// wanted item loses the attachments AttachFilter leaves out.
        /// </summary>
        public void applyFilter(ref bool p_blResult, GetParams p_objGetParams, object p_objItem, MailItemType p_objItemType)
        {
            p_blResult = false;
            if (p_objItem == null || p_objGetParams == null)
                return;
            CheckItemType l_objCheck = p_objGetParams.ObjectFilter != null ? p_objGetParams.ObjectFilter.ObjChkItemType : null;
            p_blResult = true;
            if (l_objCheck != null)
            {
                switch (p_objItemType)
                {
                    case MailItemType.EMAIL: p_blResult = l_objCheck.bCkhMail; break;
                    case MailItemType.Calendar: p_blResult = l_objCheck.bCkhCalendar; break;
                    case MailItemType.CONTACT: p_blResult = l_objCheck.bCkhContact; break;
                    case MailItemType.Task: p_blResult = l_objCheck.bCkhTask; break;
                }
            }
            GenericMessageItem l_objItem = p_objItem as GenericMessageItem;
            if (p_blResult && l_objItem != null && l_objItem.Attachments != null && p_objGetParams.AttachFilter != null)
            {
                ArrayList l_arrKept = new ArrayList();
                foreach (object l_objAttach in l_objItem.Attachments)
                {
                    Attachment l_objAttachment = l_objAttach as Attachment;
                    if (l_objAttachment == null || !p_objGetParams.AttachFilter.Excludes(l_objAttachment.FileName ?? l_objAttachment.DisplayName))
                        l_arrKept.Add(l_objAttach);
                }
                l_objItem.Attachments = l_arrKept;
            }
        }

        /// <summary>
        /// Fills the scan object's m_bMail, m_bCalendar, m_bContact, m_bTask and m_bNote flags
        /// from the kinds in the list (null: every kind), creating the object when it is null.
        /// </summary>
        public void GetScanObject<T>(List<MailItemType> p_objScanObjectList, ref T p_objScanObject) where T : class, new()
        {
            string[] l_arrFields = { "m_bMail", "m_bCalendar", "m_bContact", "m_bTask", "m_bNote" };
            MailItemType[] l_arrTypes = { MailItemType.EMAIL, MailItemType.Calendar, MailItemType.CONTACT, MailItemType.Task, MailItemType.NotesItem };
            if (p_objScanObject == null)
                p_objScanObject = new T();
            for (int i = 0; i < l_arrFields.Length; i++)
            {
                FieldInfo l_objField = typeof(T).GetField(l_arrFields[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (l_objField != null)
                    l_objField.SetValue(p_objScanObject, p_objScanObjectList == null || p_objScanObjectList.Contains(l_arrTypes[i]));
            }
        }
    }
}
