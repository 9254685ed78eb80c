using SelsaRen.Enforce.SqlMetaData;
using System.Data.SqlClient;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
	/// <summary>
	/// Variable or variable with default value declared as T-SQL procedure parameter
	/// </summary>
	public class Variable: ParamVariable
	{
        internal Variable(Declaration Statement, XmlElement stick)
            : base(Statement, stick)
        {
        }

        /// <summary>
        /// Inited means a constant default was found; a non-constant initializer leaves this false.
        /// </summary>
        public override bool Inited { get { return !string.IsNullOrEmpty(InitValue); } }


        /// <summary>
        /// The cast holds because the constructor accepts only a Declaration.
        /// </summary>
        public Declaration DeclarationStatement { 
            get { return (Declaration)Statement; } 
        }
	}
}
