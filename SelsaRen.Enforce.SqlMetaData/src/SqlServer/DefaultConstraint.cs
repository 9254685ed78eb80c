/*
 * Describes a column's default constraint by drawing on two sources. The scripter's
 * SqlDefaultConstraint supplies the ID, body text, script and extended properties. The SMO default
 * constraint, read from the parent column on each access, supplies the creation and modification
 * dates and whether the name was system-generated. The parent column is also reported as the
 * parent object.
 */
using System;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlServer;

namespace SelsaRen.Enforce.SqlServer
{
	public sealed class DefaultConstraint : DatabaseSubObject, SqlMetaData.IScriptable
	{
		readonly SqlDefaultConstraint scripterConstraint;
		readonly Column parent;

		ExtendedPropertyCollection extendedProperties;
		internal DefaultConstraint( SqlDefaultConstraint dc, Column aParent)
			: base( aParent.Database, dc )
		{
			this.scripterConstraint = dc;
			this.parent             = aParent;
		} // DefaultConstraint

		public DateTime CreateDate
		{
			get{return this.SmoDefaultConstraint.CreateDate;}
		}

		public DateTime DateLastModified
		{
			get{return this.SmoDefaultConstraint.DateLastModified;}
		}

		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{ 
				// Built on first access and reused afterwards; the "CONSTRAINT" argument is handed
				// to the collection along with the scripter constraint.
				if(extendedProperties==null)
				{
					this.extendedProperties = new ExtendedPropertyCollection(scripterConstraint, this, "CONSTRAINT");
				} // if
				return extendedProperties; 
			}
		}

		public int ID
		{
			get{return this.scripterConstraint.Id;}
		}

		public bool IsSystemNamed
		{
			get{return this.SmoDefaultConstraint.IsSystemNamed;}
		}

		public string Text
		{
			get
			{
				return this.scripterConstraint.Body;
			} // get
		} // Text

		////////////////////////////////////////////////////////////////////////////
		//
		//	Abstract members implemented
		//
		//	ParentSqlObject
		//	SqlObjectType
		//
		////////////////////////////////////////////////////////////////////////////

		protected override SqlMetaData.RuledObjectBase ParentSqlObject
		{
			get{return this.parent;}
		}

		public override SqlMetaData.SqlObjectTypeScope SqlObjectType
		{
			get{return SqlMetaData.SqlObjectTypeScope.DefaultConstraint;}
		}

        internal Microsoft.SqlServer.Management.Smo.DefaultConstraint SmoDefaultConstraint
        {
            // Not cached: each read goes through the parent column's SMO column, so the dates and
            // IsSystemNamed reflect whatever that column holds at the time of the call.
            get { return this.parent.SmoColumn.DefaultConstraint; }
        }

		////////////////////////////////////////////////////////////////////////////
		//
		//	IScriptable Implementation
		//
		////////////////////////////////////////////////////////////////////////////
		public string Script()
		{
			string scriptValue;
			// The scripter fills scriptValue through the out parameter, and that text is returned
			// unchanged.
			this.scripterConstraint.ScriptCreate( out scriptValue );
			return scriptValue;
		}
	}
}
