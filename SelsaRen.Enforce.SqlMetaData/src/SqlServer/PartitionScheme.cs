/*
 * Wraps a partition scheme from two sources. The scripter object given at construction supplies
 * the name, ID, file groups, partition function, extended properties and CREATE script. The SMO
 * scheme is looked up by name only when NextUsedFileGroup is read. Extended properties, file
 * groups and the SMO object are each built on first access and then cached. This file also holds
 * the scheme collection, plus the wrapper and collection for partition scheme parameters. Those
 * parameters come from SMO on an index or a table and stay empty before SQL Server 2005.
 */
using System;
using System.Collections.Specialized;
using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Wraps Sql2005PartitionScheme and <br />
	/// Microsoft.SqlServer.Management.Smo.PartitionScheme
	/// </summary>
	public sealed class PartitionScheme : DatabaseSubObject, Enforce.SqlMetaData.IScriptable
    {
        private ExtendedPropertyCollection extendedProperties;
		private StringCollection fileGroups;

		private readonly Sql2005PartitionScheme scripterScheme;
		private Microsoft.SqlServer.Management.Smo.PartitionScheme smoScheme;

		internal PartitionScheme(Sql2005PartitionScheme s, Database db)
			: base(db, s)
		{
			scripterScheme = s;
		}

		#region Public Members

		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{
				if(extendedProperties == null)
					extendedProperties = new ExtendedPropertyCollection(scripterScheme, this);

				return extendedProperties;
			}
		}

		public StringCollection FileGroups
		{
			get
			{
				// The names are copied once from the scripter's file groups, in scripter order.
				// The same StringCollection is returned every time, so a caller's edits to it are
				// seen by every later caller.
				if(fileGroups == null)
				{
					fileGroups = new StringCollection();
					foreach(Sql2005FileGroup fg in scripterScheme.FileGroups)
						fileGroups.Add(fg.Name);
				}

				return fileGroups;
			}
		}

		public int ID
		{
			get { return scripterScheme.Id; }
		}

		public string NextUsedFileGroup
		{
			get { return this.SmoScheme.NextUsedFileGroup; }
		}

		public string PartitionFunction //the name of the partition function ...
		{
			get
			{
				// With no partition function attached this returns an empty string rather than
				// null.
				if(scripterScheme.PartitionFunction == null)
					return String.Empty;
				return scripterScheme.PartitionFunction.Name;
			}
		}

		#endregion

		#region Properties overridden from RuledObjectBase

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.PartitionScheme; }
		}

		#endregion

		#region Internal properties

		internal Microsoft.SqlServer.Management.Smo.PartitionScheme SmoScheme
		{
			get
			{
				// The SMO scheme is looked up by Name in the database's PartitionSchemes and
				// cached. If the lookup yields null, the next read repeats it.
				if(smoScheme == null)
				{
					smoScheme = Database.SmoDatabase.PartitionSchemes[Name];
				}
				return smoScheme;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// The scripter fills the out parameter with the scheme's CREATE script, and that text is
		/// returned unchanged.
		/// </summary>
		public string Script()
		{
			string script;
			scripterScheme.ScriptCreate(out script);
			return script;
		}

		#endregion
	}

	/// <summary>
	/// Collection of PartitionScheme objects.
	/// </summary>
	public sealed class PartitionSchemeCollection : SqlObjectsBase<PartitionScheme>
    {
		private readonly Database database;

		internal PartitionSchemeCollection(Database db)
		{
			database = db;
			// One wrapper is created per scripter partition scheme, all up front.
			foreach(Sql2005PartitionScheme scheme in db.Scripter.PartitionSchemes)
				Add(new PartitionScheme(scheme, db));
		}

		public Database Parent
		{
			get { return database; }
		}
	}

	/// <summary>
    /// Wraps Microsoft.SqlServer.Management.Smo.PartitionSchemeParameter
	/// </summary>
	public sealed class PartitionSchemeParameter : DatabaseSubObject
    {
        private readonly SqlServerSubObject parent;

        /// <summary>
        /// The SMO parameter's name becomes the base name, and the qualified name is built from it.
        /// The owner may be an index or a table, so it is stored and exposed as SqlServerSubObject.
        /// </summary>
        internal PartitionSchemeParameter(
            Microsoft.SqlServer.Management.Smo.PartitionSchemeParameter parameter,
            DatabaseSubObject aParent)
            : base(aParent.Database, parameter.Name)
        {
            smoParameter = parameter;
            parent = aParent;
        }

        #region Properties

        public int ID
        {
            get
            {
                return smoParameter.ID;
            }
        }

        public SqlServerSubObject Parent
        {
            get
            {
                return parent;
            }
        }
        #endregion

        #region Properties overridden from RuledObjectBase

        /// <summary>
        /// Rules on a parameter climb to the index or table it was created for.
        /// </summary>
        protected override Enforce.SqlMetaData.RuledObjectBase ParentSqlObject
        {
            get { return parent; }
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.PartitionSchemeParameter; }
        }

        #endregion

        /// <summary>
        /// This is set only in the constructor; ID reads through it on every call.
        /// </summary>
        private readonly Microsoft.SqlServer.Management.Smo.PartitionSchemeParameter smoParameter;

	}

	/// <summary>
	/// Collection of PartitionSchemeParameter objects.
	/// </summary>
	public sealed class PartitionSchemeParameterCollection : SqlObjectsBase<PartitionSchemeParameter>
    {
        private readonly SqlServerSubObject parent;

        /// <summary>
        /// Three Parent steps lead from the index to the object that carries IsSql2005OrGreater.
        /// Below that version the collection stays empty and the index's SMO
        /// PartitionSchemeParameters is never read.
        /// </summary>
        internal PartitionSchemeParameterCollection(Index index)
        {
            parent = index;
            if (index.Parent.Parent.Parent.IsSql2005OrGreater)
                foreach(Microsoft.SqlServer.Management.Smo.PartitionSchemeParameter parameter in index.SmoIndex.PartitionSchemeParameters)
				    Add(new PartitionSchemeParameter(parameter, index));
        }

        /// <summary>
        /// Works like the index overload but takes two Parent steps from the table, and passes the
        /// table as each parameter's parent.
        /// </summary>
        internal PartitionSchemeParameterCollection(Table table)
		{
			parent = table;
			if(table.Parent.Parent.IsSql2005OrGreater)
				foreach(Microsoft.SqlServer.Management.Smo.PartitionSchemeParameter parameter in table.SmoTable.PartitionSchemeParameters)
					Add(new PartitionSchemeParameter(parameter, table));
		}

		public SqlServerSubObject Parent
		{
			get { return parent; }
		}
	}
}
