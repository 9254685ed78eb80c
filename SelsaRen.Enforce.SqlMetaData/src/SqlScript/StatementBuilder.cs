/*
 * Carries the context for constructing a statement (server, script, batch, parent statement, scope
 * and parse-tree element) and creates statements by reflection. Activator.CreateInstance picks the
 * type's public constructor that takes one StatementBuilder, which is the shape every statement
 * class here declares.
 */
using System;
using SelsaRen.Enforce.SqlServer;
using SelsaRen.Enforce.SqlMetaData;
using System.Xml;

namespace SelsaRen.Enforce.SqlScript
{
    public sealed class StatementBuilder
    {
        internal Statement parent;
        internal SqlObjectTypeScope scope;
        internal XmlElement stick;
        internal Batch batch;
        internal SQLScript script;
        internal Server server;

        internal static Statement Build(Server server, Type type, SQLScript script, Batch batch, Statement parent, SqlObjectTypeScope scope, XmlElement el)
        {
            StatementBuilder builder = new StatementBuilder(server, script, batch, parent, scope, el);
            return Build(type, builder);
        }

        internal static Statement Build(Type type, StatementBuilder builder)
        {
            // A type that lacks such a constructor makes CreateInstance throw, and a type that is
            // not a Statement fails the cast.
            return (Statement)Activator.CreateInstance(type, builder);
        }

        internal StatementBuilder(Server server, SQLScript script, Batch batch, Statement parent, SqlObjectTypeScope scope, XmlElement stick)
        {
            this.parent = parent;
            this.scope = scope;
            this.stick = stick;
            this.batch = batch;
            this.script = script;
            this.server = server;
        }

        /// <summary>
        /// Copies only the six references, so the clone shares the same element and batch, but its
        /// fields can be reassigned independently.
        /// </summary>
        internal StatementBuilder Clone()
        {
            return new StatementBuilder(server, script, batch, parent, scope, stick);
        }

        internal Statement Build(Type type)
        {
            return (Statement)Activator.CreateInstance(type, this);
        }
    }
}
