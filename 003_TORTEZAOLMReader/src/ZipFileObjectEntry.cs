/*
 * Serializable record pairing a zip entry offset with an item id, its parent folder id and an id
 * table.
 */
using System;
using System.Collections;
using TORTEZA.SysMessagingItems;


namespace TORTEZA.OLMReader
{
    /// <summary>
    /// Serializing this class also requires the types held in its fields to be serializable.
    /// </summary>
    [Serializable]
    public class ZipFileObjectEntry
    {
        public ZipEntryOffset m_objZipOffsetEntry;
        public object m_objId ;
        public FolderID m_objParentFolderId;
        public Hashtable m_objIdList;

        /// <summary>
        /// Leaves every field at its default value.
        /// </summary>
        public ZipFileObjectEntry()
        { }

        public ZipFileObjectEntry(ZipEntryOffset p_objOffset, object p_objId, FolderID p_objParentId, Hashtable p_objIdList)
        {
            m_objZipOffsetEntry = p_objOffset;
            m_objId = p_objId;
            m_objParentFolderId = p_objParentId;
            // The Hashtable is stored by reference, so later changes to the caller's table show
            // through here.
            m_objIdList = p_objIdList;
        }

    }


}
