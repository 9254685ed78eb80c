using SelsaRen.Enforce.SqlMetaData;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Shared base for declared variables and module parameters; both look up where the name is
    /// used and assigned.
    /// </summary>
    public abstract class ParamVariable : StatementsPart
    {
        internal ParamVariable(Statement Statement, XmlElement stick)
            : base(stick, Statement)
        {
        }

        /// <summary>
        /// Cached on first use and never reset, so later changes to the batch are not seen.
        /// </summary>
        List<Statement> lstAppearances;

        /// <summary>
        /// determines whether given variable is initialized right at declaration
        /// </summary>
        public abstract bool Inited { get ; }

        /// <summary>
        /// default value declared for variable or output parameter
        /// </summary>
        public string InitValue
        {
            get
            {
                XmlElement constStick = Stick.SingleStick(".//constant");
                if (constStick == null)
                    return null;

                return constStick.Text();
            }
        }

        /// <summary>
        /// name of variable
        /// </summary>
        public string Name
        {
            get
            {
                // The name is the first word of the declaration text, e.g. "@n int = 1" gives
                // "@n".
                return Stick.Text().Word(1);
            }
        }

        /// <summary>
        /// type as typed in code, specific for this particular declaration statements
        /// </summary>
        public TypeInfo Type
        {
            get
            {
                return LazyLoadedType();
            }
        }

        /// <summary>
        /// statements that depend on this variable
        /// </summary>
        public IReadOnlyCollection<Statement> Appearances
        {
            get
            {
                return CalcAppearances();
            }
        }

        protected virtual List<Statement> CalcAppearances()
        {
            if (lstAppearances == null)
            {
                lstAppearances = new List<Statement>();
                foreach (Statement stmt in Batch.Statements)
                {
                    // Only DML and conditional statements count; a match is any word equal to the
                    // name, so the same statement may be added more than once.
                    if (stmt is DMLStatement || stmt is ConditionalStatement)
                        stmt.ToString().ForEachWord(wrd =>
                        {
                            if (Name.IsEqual(wrd))
                                lstAppearances.Add(stmt);
                        });
                }
            }

            return lstAppearances;
        }

        private TypeInfo LazyLoadedType()
        {
            return new TypeInfo(this.Statement,
                                                    Stick.SingleStick(".//sql_type"),
                                                    this);
        }

        /// <summary>
        /// SELECT or SET statement that assigns variable (if any), in no assignment was done, returns null
        /// It's assumed that no assignment was done if Inited is true
        /// </summary>
        public Statement Assignment { get { return CalcAssignment(); } }

        Statement assignment;
        protected virtual Statement CalcAssignment()
        {
            if (assignment == null)
            {
                // An initialised variable counts its own declaration as the assignment, and later
                // SET or SELECT statements are not searched.
                if (Inited)
                    assignment = Statement;
                else
                {
                    // Only the first assignment in the batch is kept.
                    foreach (AssignVarExpr stmt in Batch.AssignVarExpressions)
                    {
                        foreach (string variableName in stmt.VariableNames)
                            if (Name.IsEqual(variableName))
                            {
                                assignment = stmt;
                                break;
                            }
                        if (assignment != null)
                            break;
                    }
                }//not inited
            }

            return assignment;
        }
    }

}
