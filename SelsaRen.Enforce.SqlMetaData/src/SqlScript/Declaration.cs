using SelsaRen.Enforce.SqlMetaData;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SelsaRen.Enforce.SqlScript
{
	/// <summary>
	/// Represents DECLARE clause - the declaration of T-SQL variable
	/// </summary>
	public sealed class Declaration: Statement
	{
		public Declaration(StatementBuilder builder) :
			base(builder)
		{
            // Each declare_body becomes its own Variable, so a comma list of several variables
            // gives several entries; the field initializer has already run, so the cast to List is
            // valid.
            builder.stick.ForEachSubStick(".//declare_body", el => ((List<Variable>)Variables).Add(new Variable(this, el)));
        }

        /// <summary>
        /// As 
        /// properly handles  
        ///		DECLARE @ModelName nvarchar = 23, 
        ///			    @CatalogDescription xml = 345  
        ///				
        ///(newer versions of SQL Parser unwantendly join such definitions) 
        /// </summary>
        public readonly IReadOnlyCollection<Variable> Variables = new List<Variable>();
    }
}
