/*
 * Wraps every parameter of the owning procedure's scripting object, in order, as a Parameter tied
 * to that procedure and its database, all at construction. ActiveParameter is a free slot for a
 * caller-chosen parameter that nothing here sets or validates.
 */
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This collection encapsulates a collection of procedure parameters.
    /// </summary>
    public sealed class StoredProcedureParameterCollection : SqlObjectsBase<Parameter>
    {
        private readonly StoredProcedure storedProcedure;
        private Parameter current;

        internal StoredProcedureParameterCollection(StoredProcedure ownerProc)
        {
            storedProcedure = ownerProc;
            // Unlike the procedure collection, no system-object filter applies here, so every
            // listed parameter is added.
            foreach (Sql2005Parameter parm in storedProcedure.ScripterProcedure.Parameters)
                Add(new Parameter(parm, ownerProc, ownerProc.Parent));
        }

        /// <summary>
        /// Returns the StoredProcedure object that this collection belongs to.
        /// </summary>
        public StoredProcedure Parent
        {
            get { return storedProcedure; }
        }

        public Parameter ActiveParameter
        {
            get { return current; }
            set { current = value; }
        }

    }
}
