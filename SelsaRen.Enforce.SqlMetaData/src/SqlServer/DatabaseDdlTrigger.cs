using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;
using System;
using AS=SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents a database DDL Trigger.
	/// </summary>
	public sealed class DatabaseDdlTrigger: DatabaseSubObject,SqlMetaData.IScriptable
	{
		private readonly AS.Sql2005DDLTrigger scripterTrigger;
		private DatabaseDdlTriggerEventSet eventSet;
		private ExtendedPropertyCollection extendedProperties;
		
		#region Construction

		/// <summary>
		/// The scripting object supplies name, id, dates, flags and the script, while settings and
		/// text come from SMO through SmoTrigger.
		/// </summary>
		internal DatabaseDdlTrigger(AS.Sql2005DDLTrigger t, Database db): base(db, t)
		{
			scripterTrigger = t;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Returns a Boolean value that indicates whether the SET ANSI_NULLS option is enabled for the DdlTrigger.
		/// </summary>
		public bool AnsiNullsStatus
		{
			get
			{
				return SmoTrigger.AnsiNullsStatus;
			}
		}

		/// <summary>
		/// Returns the name of assembly
		/// </summary>
		public string AssemblyName
		{
			get
			{
				// CLR triggers are the scripting subtype; for Transact-SQL triggers the CLR
				// mapping properties return an empty string.
				if (scripterTrigger is AS.Sql2005CLRDDLTrigger)
					return ((AS.Sql2005CLRDDLTrigger)scripterTrigger).AssemblyName;
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns the position in the Text
		/// </summary>
		public int BodyStartIndex
		{
			get
			{
				return SmoTrigger.BodyStartIndex;
			}
		}

		/// <summary>
		/// Returns the name of the class to which the CLR trigger is mapped
		/// </summary>
		public string ClassName
		{
			get
			{
				// Same subtype test as AssemblyName; an empty string means the trigger has no CLR
				// mapping.
				if (scripterTrigger is AS.Sql2005CLRDDLTrigger)
					return ((AS.Sql2005CLRDDLTrigger)scripterTrigger).AssemblyClass;
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// Gets the date that the trigger was created.
		/// </summary>
		public DateTime CreateDate
		{get{return scripterTrigger.CreateDate;}}
		/// <summary>
		/// Returns the date the DdlTrigger was last modified
		/// </summary>
		public DateTime DateLastModified
		{
			get
			{
				return SmoTrigger.DateLastModified;
			}
		}

		/// <summary>
		/// Contains list of events at Database level that will fire this DDL trigger
		/// </summary>
		public DatabaseDdlTriggerEventSet DdlTriggerEvents
		{
			get
			{
				// Created on first access and cached, so repeated reads return the same event set
				// instance.
				if (eventSet == null)
					eventSet = new DatabaseDdlTriggerEventSet(SmoTrigger.DdlTriggerEvents);
				return eventSet;
			}
		}

		/// <summary>
		/// Contains a list of extended properties defined for the trigger.
		/// </summary>
		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{
				// Lazily built from the scripting object and cached; the trigger itself is passed
				// as owner.
				if (extendedProperties == null)
					extendedProperties = new ExtendedPropertyCollection(scripterTrigger, this);
				return extendedProperties;
			}
		}

		/// <summary>
		/// Returns the integer identifier of the trigger.
		/// </summary>
		public int ID
		{
			get
			{
				return scripterTrigger.Id;
			}
		}

		/// <summary>
		/// Returns the language used to implement a managed database trigger like CLR.
		/// </summary>
		public ImplementationType ImplementationType
		{
			get
			{
				// Any trigger that is not the CLR subtype is reported as Transact-SQL.
				if (scripterTrigger is AS.Sql2005CLRDDLTrigger)
					return ImplementationType.SqlClr;
				else
					return ImplementationType.TransactSql;
			}
		}

		/// <summary>
		/// Gets a value which indicates if the Trigger functionality is On(True) or turned Off(False).
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return (scripterTrigger).IsEnabled;
			}
		}

		/// <summary>
		/// Returns a Boolean value indicating whether the trigger is encrypted
		/// </summary>
		public bool IsEncrypted
		{
			get{return scripterTrigger.IsEncripted;}
		}

		/// <summary>
		/// Returns a Boolean value indicating whether the trigger is a system object
		/// </summary>
		public bool IsSystemObject
		{
			get
			{
				return scripterTrigger.IsSystemObject;
			}
		}

		/// <summary>
		/// Returns the name of the method to which the CLR trigger is mapped.
		/// </summary>
		public string MethodName
		{
			get
			{
				// Empty for non-CLR triggers, matching AssemblyName and ClassName.
				if (scripterTrigger is AS.Sql2005CLRDDLTrigger)
					return ((AS.Sql2005CLRDDLTrigger)scripterTrigger).AssemblyMethod;
				else
					return string.Empty;
			}
		}

		/// <summary>
		/// Returns a Boolean value that specifies whether the trigger is replicated.
		/// </summary>
		public bool NotForReplication
		{
			get
			{
				return SmoTrigger.NotForReplication;
			}
		}

		/// <summary>
		/// Returns a Boolean value that indicates whether the SET QUOTED_IDENTIFIER option is enabled for the trigger.
		/// </summary>
		public bool QuotedIdentifierStatus
		{
			get
			{
				return SmoTrigger.QuotedIdentifierStatus;
			}
		}

		/// <summary>
		/// Gets the Transact-SQL statements or methods used to define the trigger.
		/// </summary>
		public string Text
		{
			get{return SmoTrigger.Text;}
		}

		/// <summary>
		/// Returns the end part of Text.
		/// </summary>
		public string TextBody
		{
			get
			{
				return SmoTrigger.TextBody;
			}
		}

		/// <summary>
		/// Returns the beginning part of trigger Text.
		/// </summary>
		public string TextHeader
		{
			get
			{
				return SmoTrigger.TextHeader;
			}
		}

		/// <summary>
		/// Returns a mode value which specifies whether text mode is used to create this trigger.
		/// </summary>
		public bool TextMode
		{
			get
			{
				return SmoTrigger.TextMode;
			}
		}

		#region IAuditable
		/// <summary>
		/// Overrides the controls sql object type for described database DdlTrigger
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType {get {return SqlObjectTypeScope.DatabaseDdlTrigger;}}
		#endregion

		#endregion //Properties
		#region Methods

		private Microsoft.SqlServer.Management.Smo.DatabaseDdlTrigger smoTrigger;
		private Microsoft.SqlServer.Management.Smo.DatabaseDdlTrigger SmoTrigger
		{
			get
			{
				// Looked up by name in the parent database's SMO trigger collection on first use
				// and cached afterwards; every SMO-backed property goes through this lookup.
				if (smoTrigger == null)
					smoTrigger = Database.SmoDatabase.Triggers[Name];
				return smoTrigger;
			}
		}

		#region IScriptable
		/// <summary>
		/// Generates a script to create this database ddl trigger.
		/// </summary>
		/// <returns>Script.</returns>
		public string Script()
		{
			string script;
			// The script is produced by the scripting object, not by SMO, so it follows that
			// library's formatting.
			scripterTrigger.ScriptCreate(out script);
			return script;
		}
		#endregion	//IScriptable	

		#endregion	//Methods

	}
}
