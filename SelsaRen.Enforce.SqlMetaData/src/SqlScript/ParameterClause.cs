/*
 * Models one parameter of a CREATE PROCEDURE or CREATE FUNCTION statement and keeps its list
 * position. The default value is read from an element whose name is built from the owner's
 * el_specific_part_name, so a procedure owner looks up ".//procedure_parameter_default_value".
 * Usage and assignment searches cover the statements of the enclosing Module rather than the batch
 * that the base class scans, and neither result is cached.
 */
using SelsaRen.Enforce.SqlMetaData;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
	public class ParameterClause : ParamVariable
	{
		internal ParameterClause(CreateParametrizedModuleStatement Statement, XmlElement stick, int num)
			: base(Statement, stick)
		{
			ParamNumber = num;
		}

		/// <summary>
		/// Gets parameter list position.
		/// </summary>
		public readonly int ParamNumber;

		/// <summary>
		/// Gets parameter default value ( CREATE PROC sp_something (@a=1) => "1" )
		/// </summary>
		public string DefaultValue { get { return Stick.Text(".//" + Statement.el_specific_part_name + "_parameter_default_value"); } }

        /// <summary>
        /// Always true; CalcAssignment is overridden below and decides the assignment from
        /// DefaultValue instead of this flag.
        /// </summary>
        public override bool Inited
        {
            get
            {
                return true;
            }
        }

        public Module Module { get {return Statement.Module; } }

        /// <summary>
        /// Parent statement, typically CREATE PROC
        /// </summary>
        public new CreateParametrizedModuleStatement Statement { get { return (CreateParametrizedModuleStatement)base.Statement; } }

        /// <summary>
        /// Gets parameter kind - ParameterKind.Input or ParameterKind.InputOutput
        /// </summary>
        public ParameterKind ParameterKind
        {
            get
            {
                // A missing or unrecognized tag gives Input, so only an OUT or OUTPUT marker
                // yields InputOutput.
                return Stick.Text(".//out_or_output_tag").IsEqual("out", "output") ? ParameterKind.InputOutput : ParameterKind.Input;
            }
        }

        /// <summary>
        /// Parameter is OUT/OUTPUT parameter
        /// </summary>
        public bool IsOutputParameter { get { return ParameterKind == ParameterKind.InputOutput; } }

        /// <summary>
        /// Parameter is regular input parameter
        /// </summary>
        public bool IsInputParameter { get { return ParameterKind == ParameterKind.Input; } }

        /// <summary>
        /// Matches against each statement's VariableNames list rather than splitting the
        /// statement's text into words, and keeps only DML and conditional statements.
        /// </summary>
        protected override List<Statement> CalcAppearances()
        {
            List<Statement> stmts = new List<Statement>();
            foreach (Statement stmt in Module.Statements)
            {
                if (stmt is DMLStatement || stmt is ConditionalStatement)
                    if (stmt.VariableNames.ContainsIgnoreCase(Name))
                        stmts.Add(stmt);
            }
            return stmts;
        }


        /// <summary>
        /// A declared default makes the CREATE statement itself the assignment. Otherwise the first
        /// SET or SELECT in the module that assigns the name wins, or null if there is none.
        /// </summary>
        protected override Statement CalcAssignment()
        {
            if (!string.IsNullOrWhiteSpace(DefaultValue))
                return Statement;

            foreach (AssignVarExpr stmt in Module.AssignVarExpressions)
                foreach (string variableName in stmt.VariableNames)
                    if (Name.IsEqual(variableName))
                        return stmt;
            return null;
        }
    }
}
