using System;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// Collection of code calss objects that will be used later 
    /// by compiler to build referenced assemblies collection .
    /// </summary>
    internal class CodeObjectCollection : NameObjectCollectionBase
    {
        //Collection of locations of referenced assemblies.
        private readonly StringCollection assemblyLocations = new StringCollection();
        //Collection of referenced assemblies.
        private readonly StringCollection referencedAssemblies = new StringCollection();

        /// <summary>
        /// Adds an object with its name to collection
        /// </summary>
        /// <param name="objectName">object name</param>
        /// <param name="instance">object instance</param>
        public void Add(string objectName, object instance)
        {
            // Names that are null, empty or only whitespace are rejected, because the name becomes
            // a field of the generated Host class.
            if (objectName == null ||
                objectName.Trim().Length == 0)
            {
                throw new ArgumentException(
                    "Invalid object name.");
            }

            if (instance == null)
            {
                throw new ArgumentNullException(
                    "instance");
            }

            // BaseAdd keeps insertion order, and ScriptHost relies on that order to line up
            // constructor arguments with the generated _p0, _p1 parameters.
            BaseAdd(objectName, instance);

            //Find the Assembly
            Assembly instanceAssembly = instance.GetType().Assembly;

            //Extract the filename for referene to CompilerParameters Object
            string assemblyFileName = Path.GetFileName(instanceAssembly.Location);
            // Only the file name is kept. The compiler resolves it through the matching directory
            // added to AssemblyLocations, which ScriptHost passes as /lib or /libpath.
            if (!referencedAssemblies.Contains(assemblyFileName))
                referencedAssemblies.Add(assemblyFileName);

            //Extract the directory for referene to CompilerParameters Object
            string locationDirectory = Path.GetDirectoryName(instanceAssembly.Location);
            // Each directory is stored once, so two objects from the same folder produce one
            // search path entry.
            if (!assemblyLocations.Contains(locationDirectory))
                assemblyLocations.Add(locationDirectory);
        }

        /// <summary>
        /// Removes an item in the collection given the name of item to remove.
        /// </summary>
        /// <param name="objectName">name of object to remove</param>
        public void Remove(string objectName)
        {
            // A removal does not prune AssemblyLocations or ReferencedAssemblies, so references
            // added for the removed object stay.
            BaseRemove(objectName);
        }

        /// <summary>
        /// Returns null when the key is absent, because BaseGet does not throw.
        /// </summary>
        public object this[string key]
        {
            get
            {
                return BaseGet(key);
            }
        }

        public StringCollection AssemblyLocations
        {
            get
            {
                return assemblyLocations;
            }
        }

        public StringCollection ReferencedAssemblies
        {
            get
            {
                return referencedAssemblies;
            }
        }
    }
}
