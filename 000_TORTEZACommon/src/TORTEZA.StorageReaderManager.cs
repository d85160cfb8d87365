// The maker's loader of storage-reader libraries.
using System;
using System.Linq;
using System.Reflection;
using TORTEZA.Storage;

namespace TORTEZA.StorageReaderManager
{
    public class StorageReaderManager
    {
        /// <summary>
        /// Loads the library at DllPath, makes its factory class (by name) and has it build the
        /// reader from Parameters. A missing library or class throws.
        /// </summary>
        public IStorageReader GetStorageReader(StorageReaderParams p_objParams)
        {
            Type l_objType = Assembly.LoadFrom(p_objParams.DllPath).GetTypes()
                .First(t => t.Name == p_objParams.FactoryClassName || t.FullName == p_objParams.FactoryClassName);
            return ((IStorageReaderFactory)Activator.CreateInstance(l_objType)).CreateInstance(p_objParams.Parameters);
        }
    }
}
