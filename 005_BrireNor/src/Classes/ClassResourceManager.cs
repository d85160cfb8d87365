using System.Globalization;
using System.Resources;

namespace SYSLocalLibrary
{
    /// <summary>
    /// Looks up localized strings in a resource set for a given culture name (e.g. "en-US").
    /// </summary>
    public class ClassResourceManager
    {
        private ResourceManager m_objResourceManager = null;

        public ClassResourceManager(ResourceManager p_objResourceManager)
        {
            m_objResourceManager = p_objResourceManager;
        }

        public string GetString(string p_strKey, string p_strCulture)
        {
            return m_objResourceManager.GetString(p_strKey, new CultureInfo(p_strCulture));
        }
    }
}
