/*
 * Wraps the scripter's partition functions of one database. Each function gets a parameter
 * collection holding exactly one item. PartitionFunctionParameter stores nothing but its owner:
 * its name is the function's SystemTypeName, and every property reads back through the owning
 * PartitionFunction's ScripterFunction. It is the function's single input type seen as a
 * sub-object.
 */
using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Common;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// SQL Server 2005 only
	/// </summary>
	public sealed class PartitionFunctionCollection : SqlObjectsBase<PartitionFunction>
    {
		private readonly Database parent;

        internal PartitionFunctionCollection(Database db)
		{
			parent = db;
			foreach(Sql2005PartitionFunction pf in db.Scripter.PartitionFunctions)
				Add(new PartitionFunction(pf, db));
		}

		public Database Parent
		{
			get { return parent; }
		}
	}

	/// <summary>
	/// Partition function parameter. Always only one.
	/// </summary>
	public sealed class PartitionFunctionParameter : DatabaseSubObject
    {
		private readonly PartitionFunction parent;

        /// <summary>
        /// The base name is the function's SystemTypeName, and SqlServerSubObject builds the
        /// qualified name from it with MakeIdentifier.
        /// </summary>
        internal PartitionFunctionParameter(PartitionFunction f) : base(f.Database, f.ScripterFunction.SystemTypeName)
		{ parent = f; }

		#region Properties

		public string Collation
		{
			get { return parent.ScripterFunction.CollationName; }
		}

		public int ID
		{
			get { return parent.ScripterFunction.ParameterId; }
		}

		public int Length
		{
			get { return parent.ScripterFunction.MaxLength; }
		}

		public int NumericPrecision
		{
			get { return parent.ScripterFunction.TypePrecision; }
		}

		public int NumericScale
		{
			get { return parent.ScripterFunction.TypeScale; }
		}

		public PartitionFunction Parent
		{
			get { return parent; }
		}
		#endregion

		#region Properties overridden from RuledObjectBase

		/// <summary>
		/// Rules on a parameter climb to its partition function rather than straight to the
		/// database.
		/// </summary>
		protected override Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
		{
			get { return parent; }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.PartitionFunctionParameter; }
		}

		#endregion
	}

	/// <summary>
	/// Collection of PartitionFunctionParameter objects
	/// </summary>
	public sealed class PartitionFunctionParameterCollection : SqlObjectsBase<PartitionFunctionParameter>
    {
		private readonly PartitionFunction parent;

        /// <summary>
        /// This always adds exactly one parameter, built from the function itself, so Count is 1
        /// for every function.
        /// </summary>
        internal PartitionFunctionParameterCollection(PartitionFunction f)
		{
			parent = f;
			Add(new PartitionFunctionParameter(f));
		}

		public PartitionFunction Parent
		{
			get { return parent; }
		}

	}
}
