using System;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Represents the .NET Framework SQL Server 2005 XML schema collection.
	/// </summary>
	public sealed class XmlSchemaCollection : SchemaSqlObject, IScriptable
	{
		/// <summary>
		/// Scripter metadata is read here. The SMO object is fetched only by members that go
		/// through SmoXmlSchemaCollection.
		/// </summary>
		private readonly SelsaRen.Common.Scripting.Sql2005XmlSchemaCollection scripterSC;

		private Microsoft.SqlServer.Management.Smo.XmlSchemaCollection smoSC;

		private ExtendedPropertyCollection extendedProperties;

		internal XmlSchemaCollection(SelsaRen.Common.Scripting.Sql2005XmlSchemaCollection sc, Database db)
			: base(db, sc)
		{
			this.scripterSC = sc;
		}

		/// <summary>
		/// Gets the date when the object was created.
		/// </summary>
		public DateTime CreateDate 
		{
			get
			{
				return this.scripterSC.CreateDate;
			}
		}

		///<summary>
		/// Gets the date and time the object was last modified.
		///</summary>
		public DateTime DateLastModified 
		{
			get
			{
				return this.SmoXmlSchemaCollection.DateLastModified;
			}
		}
		
		/// <summary>
		/// Gets the extended properties are a collection of ExtendedProperty objects associated with this object.
		/// </summary>
		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{
				if (this.extendedProperties == null)
				{
					// Built from the scripter object on first access and reused afterwards.
					this.extendedProperties = new ExtendedPropertyCollection(this.scripterSC, this);
				}
				return this.extendedProperties;
			}
		}

		public int ID
		{
			get
			{
				return this.scripterSC.Id;
			}
		}

		/// <summary>
		///  Gets the text of the XML schema.
		/// </summary>
		public string Text
		{
			get
			{
				return this.scripterSC.Definition;
			}
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get
			{
				return this.Database;
			}
		}

		/// <summary>
		/// Gets the type of this SqlMetaData object as a constant that is defined in the SqlObjectType enum class.
		/// </summary>
		public override SqlObjectTypeScope SqlObjectType
		{
			get
			{
				return SqlObjectTypeScope.XmlSchemaCollection;
			}
		}

		/// <summary>
		/// Gets the Microsoft.SqlServer.Management.Smo.XmlSchemaCollection object that is represented by this object.
		/// </summary>
		private Microsoft.SqlServer.Management.Smo.XmlSchemaCollection SmoXmlSchemaCollection
		{
			get
			{
				// Looked up by Name and Schema, then cached. A null result is not cached, so the
				// next access retries the lookup.
				if (this.smoSC == null)
				{
					this.smoSC = this.Database.SmoDatabase.XmlSchemaCollections[this.Name, this.Schema];
				}
				return this.smoSC;
			}
		}

		/// <summary>
		/// Scripts the XML schema.
		/// </summary>
		public string Script()
		{
			// Uses the scripter object held by the base class. Only the string written to the out
			// parameter is returned.
			string str;
			this.scripterSqlObject.ScriptCreate(out str);
			return str;
		}
	}
	
	public sealed class XmlSchemaCollectionCollection : SqlObjectsBase<XmlSchemaCollection>
	{
		private readonly Database parent;
		
		/// <summary>
		/// Wraps every scripter XML schema collection of the database when the collection is
		/// constructed. Nothing is filtered out.
		/// </summary>
		internal XmlSchemaCollectionCollection(Database db)
		{
			this.parent = db;
			foreach (SelsaRen.Common.Scripting.Sql2005XmlSchemaCollection item in db.Scripter.XmlSchemaCollections)
			{
				this.Add(new XmlSchemaCollection(item, db));
			}
		}

		/// <summary>
		/// Gets the Database object that that is represented by this object.
		/// </summary>
		public Database Parent
		{
			get
			{
				return this.parent;
			}
		}
	}
}
