using System.Collections.Generic;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlScript
{
    /// <summary>
    /// Base class for statements that define database objects
    /// </summary>
    public abstract class DDLStatement : Statement
    {
        protected DDLStatement(StatementBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// Object kind in element names of the parse tree, e.g. "procedure" in procedure_parameter.
        /// </summary>
        internal abstract string el_specific_part_name { get; }

        /// <summary>
        /// Name of the defined object as written, the first name in the statement
        /// </summary>
        protected virtual string objectName => Stick.Text(".//object_name");

        /// <summary>
        /// Owner (schema) of the defined object as written, "" if none is given
        /// </summary>
        public virtual string Owner => objectName.ParseName(2);
    }

    /// <summary>
    /// Base class for CREATE/ALTER of objects with a body: procedures, functions, triggers, views
    /// </summary>
    public abstract class CreateModuleStatement : DDLStatement
    {
        private Module module;

        protected CreateModuleStatement(StatementBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// The body of the object with its statements
        /// </summary>
        public Module Module => module ?? (module = LazyLoadedModule());

        private Module LazyLoadedModule()
        {
            var builder = CloneBuilder();
            builder.parent = this;
            builder.scope = SqlObjectTypeScope.None;
            builder.stick = Stick.SingleStick("./module_body") ?? Stick;
            return new Module(builder);
        }
    }

    /// <summary>
    /// Base class for CREATE/ALTER of procedures and functions
    /// </summary>
    public abstract class CreateParametrizedModuleStatement : CreateModuleStatement
    {
        protected CreateParametrizedModuleStatement(StatementBuilder builder) : base(builder)
        {
        }

        /// <summary>
        /// Parameters in declaration order
        /// </summary>
        public IReadOnlyCollection<ParameterClause> Parameters => LazyLoadedParameters();

        private IReadOnlyCollection<ParameterClause> LazyLoadedParameters()
        {
            var lst = new List<ParameterClause>();
            Stick.ForEachSubStick("./" + el_specific_part_name + "_parameter", stick => lst.Add(new ParameterClause(this, stick, lst.Count + 1)));
            return lst;
        }
    }
}
