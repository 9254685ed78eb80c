using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// Shared base for rules and defaults; the two constructors differ only in which scripter
	/// object is kept for extended properties.
	/// </summary>
	public abstract class DefaultRuleBase : SchemaSqlObject, SqlMetaData.IScriptable
	{
		readonly SqlObject scripterObject;
		internal DefaultRuleBase( Database db, Sql2005Rule rule)
			: base(db, rule )
		{
			this.scripterObject = rule;
		} // DefaultRuleBase

		internal DefaultRuleBase( Database db, Sql2005Default d)
			: base(db, d )
		{
			this.scripterObject = d;
		} // DefaultRuleBase

		ExtendedPropertyCollection extendedProperties;
		/// <summary>
		/// Gets an ExtendedPropertyCollection containing all of the user-defined properties.
		/// </summary>
		public ExtendedPropertyCollection ExtendedProperties
		{
			get
			{ 
				if ( this.extendedProperties == null)
				{
					this.extendedProperties = new ExtendedPropertyCollection(scripterObject, this);
				} // if
				return extendedProperties;
			} // get
		} // ExtendedProperties

		/// <summary>
		/// Gets the body text of the rule.
		/// </summary>
		public string TextBody
		{
			get{return this.SmoRuleBase.TextBody;}
		}

		/// <summary>
		/// Gets the header text of the rule.
		/// </summary>
		public string TextHeader
		{
			get{return this.SmoRuleBase.TextHeader;}
		}

		/// <summary>
		/// Gets the text mode of the rule.
		/// </summary>
		public bool TextMode
		{
			get{return this.SmoRuleBase.TextMode;}
		}

		/// <summary>
		/// Each subclass reports the columns and user-defined data types it is bound to.
		/// </summary>
		public abstract Column[] EnumBoundColumns();

		public abstract UserDefinedDataType[] EnumBoundDataTypes();

		/// <summary>
		/// Supplies the SMO object behind the TextBody, TextHeader and TextMode properties, so
		/// subclasses must return their own rule or default.
		/// </summary>
		internal abstract Microsoft.SqlServer.Management.Smo.DefaultRuleBase SmoRuleBase{get;}

        public string Script()
        {
            string scriptValue;
            this.scripterSqlObject.ScriptCreate(out scriptValue);
            return scriptValue;
        }
	}
}
