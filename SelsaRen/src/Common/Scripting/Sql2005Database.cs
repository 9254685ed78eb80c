/*
 * Wraps one SMO database and turns each of its collections into lists of scripting objects. Each
 * list is built the first time a property asks for it and kept in a dictionary keyed by kind name,
 * so later reads return the same list instance. Most properties go through the one List helper,
 * while Roles, FileGroups, DataTypes and AliasTypes combine lists. ScriptCreate walks the lists in
 * a fixed dependency order and joins the script of each non-system object into one GO-separated
 * text. Find and its variants let the object wrappers resolve references to other objects of the
 * same database by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// The objects of one database, read through SMO when first asked for. On SQL Server 2008 and
    /// later the Sql2008 classes are used.
    /// </summary>
    public class Sql2005Database
    {
        /// <summary>
        /// SMO database that all lists are read from; its server version also decides IsSql2008.
        /// </summary>
        private readonly Smo.Database database;
        /// <summary>
        /// Cache of built lists keyed by kind name, such as "Tables" or "AliasTypes". Once a key
        /// exists its list is returned as stored and the SMO collection is not enumerated again;
        /// nothing in this class removes entries.
        /// </summary>
        private readonly Dictionary<string, IList> lists = new Dictionary<string, IList>();

        /// <summary>
        /// Initializes the objects of an SMO database; nothing is read yet.
        /// </summary>
        public Sql2005Database(Smo.Database database)
        {
            this.database = database;
            // Major version 10 and higher counts as SQL Server 2008 or later, so a server
            // reporting 9 gets only the Sql2005 wrappers, and 10 or 11 gets the Sql2008 ones where
            // they exist.
            IsSql2008 = database.Parent.Information.Version.Major >= 10;
        }

        internal bool IsSql2008 { get; private set; }

        /// <summary>
        /// Each of these properties hands List a cache key, the SMO collection and a factory that
        /// casts an element to its SMO type; an element of another type would throw
        /// InvalidCastException on the first read. Wrappers built with this get the database so
        /// they can look up related objects.
        /// </summary>
        public ICollection Tables { get { return List("Tables", database.Tables, o => new Sql2005Table(this, (Smo.Table)o)); } }
        public ICollection Views { get { return List("Views", database.Views, o => new Sql2005View(this, (Smo.View)o)); } }
        public ICollection Procedures { get { return List("Procedures", database.StoredProcedures, o => new Sql2005Procedure(this, (Smo.StoredProcedure)o)); } }
        public ICollection Functions { get { return List("Functions", database.UserDefinedFunctions, o => new Sql2005Function(this, (Smo.UserDefinedFunction)o)); } }
        /// <summary>
        /// DDL triggers go through the Create factory, which picks the CLR subclass by
        /// implementation type.
        /// </summary>
        public ICollection DDLTriggers { get { return List("DDLTriggers", database.Triggers, o => Sql2005DDLTrigger.Create((Smo.DatabaseDdlTrigger)o)); } }
        public ICollection Defaults { get { return List("Defaults", database.Defaults, o => new Sql2005Default((Smo.Default)o)); } }
        public ICollection Rules { get { return List("Rules", database.Rules, o => new Sql2005Rule((Smo.Rule)o)); } }
        public ICollection Synonyms { get { return List("Synonyms", database.Synonyms, o => new Sql2005Synonym((Smo.Synonym)o)); } }
        public ICollection XmlSchemaCollections { get { return List("XmlSchemaCollections", database.XmlSchemaCollections, o => new Sql2005XmlSchemaCollection((Smo.XmlSchemaCollection)o)); } }
        public ICollection Schemas { get { return List("Schemas", database.Schemas, o => new Sql2005Schema((Smo.Schema)o)); } }
        public ICollection Users { get { return List("Users", database.Users, o => new Sql2005User((Smo.User)o)); } }
        public ICollection Assemblies { get { return List("Assemblies", database.Assemblies, o => new Sql2005Assembly((Smo.SqlAssembly)o)); } }
        public ICollection AsymmetricKeys { get { return List("AsymmetricKeys", database.AsymmetricKeys, o => new Sql2005AsymmetricKey((Smo.AsymmetricKey)o)); } }
        public ICollection Certificates { get { return List("Certificates", database.Certificates, o => new Sql2005Certificate((Smo.Certificate)o)); } }
        public ICollection SymmetricKeys { get { return List("SymmetricKeys", database.SymmetricKeys, o => new Sql2005SymmetricKey((Smo.SymmetricKey)o)); } }
        public ICollection PartitionFunctions { get { return List("PartitionFunctions", database.PartitionFunctions, o => new Sql2005PartitionFunction((Smo.PartitionFunction)o)); } }
        public ICollection PartitionSchemes { get { return List("PartitionSchemes", database.PartitionSchemes, o => new Sql2005PartitionScheme(this, (Smo.PartitionScheme)o)); } }
        public ICollection FulltextCatalogs { get { return List("FulltextCatalogs", database.FullTextCatalogs, o => new Sql2005FulltextCatalog((Smo.FullTextCatalog)o)); } }

        /// <summary>
        /// Full-text stoplists; none before SQL Server 2008.
        /// </summary>
        public ICollection FulltextStopLists
        {
            // Before 2008 an empty array is cached under the key, so the cast in the factory never
            // runs on older servers.
            get { return List("FulltextStopLists", IsSql2008 ? (IEnumerable)database.FullTextStopLists : new object[0], o => new Sql2008FullTextStopList((Smo.FullTextStopList)o)); }
        }

        /// <summary>
        /// Event notifications (<see cref="Sql2005EventNotification"/>): SMO does not list them, so none.
        /// </summary>
        public ICollection EventNotifications { get { return List("EventNotifications", new object[0], o => (Sql2005EventNotification)o); } }

        /// <summary>
        /// Database roles and application roles, told apart by <see cref="Sql2005Role.ObjectClass"/>.
        /// </summary>
        public ICollection Roles
        {
            get
            {
                // Database roles are cached under "Roles", and that same cached list is then
                // extended in place with the application roles.
                IList roles = List("Roles", database.Roles, o => new Sql2005Role(this, (Smo.DatabaseRole)o));
                // The check uses the "ApplicationRoles" key, which List stores during the loop
                // below, so application roles are appended once; without it each read of Roles
                // would add them to the cached list again.
                if (!lists.ContainsKey("ApplicationRoles"))
                {
                    foreach (object r in List("ApplicationRoles", database.ApplicationRoles, o => new Sql2005Role((Smo.ApplicationRole)o)))
                    {
                        roles.Add(r);
                    }
                }
                return roles;
            }
        }

        /// <summary>
        /// File groups (<see cref="Sql2005FileGroup"/>) followed by partition schemes: all data spaces.
        /// </summary>
        public ICollection FileGroups
        {
            get
            {
                List<Sql2005DataSpace> spaces = new List<Sql2005DataSpace>();
                // Not cached: each read builds a new list from the cached ones, file groups first
                // and partition schemes after; the cast throws if an element is not a
                // Sql2005DataSpace.
                foreach (Sql2005DataSpace fg in FileGroupList)
                {
                    spaces.Add(fg);
                }
                foreach (Sql2005DataSpace ps in PartitionSchemes)
                {
                    spaces.Add(ps);
                }
                return spaces;
            }
        }

        /// <summary>
        /// User-defined types: alias types and CLR types, then (from SQL Server 2008) table types.
        /// </summary>
        public ICollection DataTypes
        {
            get
            {
                // Cached under its own key; alias and CLR types come from the AliasTypes cache, so
                // the same wrapper objects appear in both lists.
                if (!lists.ContainsKey("DataTypes"))
                {
                    List<Sql2005Type> types = new List<Sql2005Type>();
                    foreach (Sql2005Type t in AliasTypes)
                    {
                        types.Add(t);
                    }
                    if (IsSql2008)
                    {
                        // Table types are added only here and not to AliasTypes, so FindType does
                        // not find them.
                        foreach (Smo.UserDefinedTableType t in database.UserDefinedTableTypes)
                        {
                            types.Add(new Sql2008Type(this, t));
                        }
                    }
                    lists["DataTypes"] = types;
                }
                return lists["DataTypes"];
            }
        }

        public ICollection MessageTypes { get { return List("MessageTypes", database.ServiceBroker.MessageTypes, o => new Sql2005MessageType(this, (Smo.Broker.MessageType)o)); } }
        public ICollection Contracts { get { return List("Contracts", database.ServiceBroker.ServiceContracts, o => new Sql2005Contract((Smo.Broker.ServiceContract)o)); } }
        public ICollection Queues { get { return List("Queues", database.ServiceBroker.Queues, o => new Sql2005Queue((Smo.Broker.ServiceQueue)o)); } }
        public ICollection Services { get { return List("Services", database.ServiceBroker.Services, o => new Sql2005Service(this, (Smo.Broker.BrokerService)o)); } }
        public ICollection Routes { get { return List("Routes", database.ServiceBroker.Routes, o => new Sql2005Route((Smo.Broker.ServiceRoute)o)); } }
        public ICollection RemoteServiceBindings { get { return List("RemoteServiceBindings", database.ServiceBroker.RemoteServiceBindings, o => new Sql2005RemoteServiceBinding(this, (Smo.Broker.RemoteServiceBinding)o)); } }

        private IList FileGroupList
        {
            // IsSql2008 is fixed in the constructor, so all file groups of one database get the
            // same wrapper class. ScriptCreate and FindDataSpace use this list rather than
            // FileGroups, so partition schemes are not scripted or searched twice.
            get { return List("FileGroupList", database.FileGroups, o => IsSql2008 ? new Sql2008FileGroup((Smo.FileGroup)o) : new Sql2005FileGroup((Smo.FileGroup)o)); }
        }

        private IList AliasTypes
        {
            get
            {
                if (!lists.ContainsKey("AliasTypes"))
                {
                    List<Sql2005Type> types = new List<Sql2005Type>();
                    // Alias types are built with the database so their constructor can look up
                    // bound defaults and rules, which loads the Defaults and Rules lists if they
                    // are not yet read.
                    foreach (Smo.UserDefinedDataType t in database.UserDefinedDataTypes)
                    {
                        types.Add(IsSql2008 ? new Sql2008Type(this, t) : new Sql2005Type(this, t));
                    }
                    // CLR types follow the alias types in the list.
                    foreach (Smo.UserDefinedType t in database.UserDefinedTypes)
                    {
                        types.Add(IsSql2008 ? new Sql2008Type(t) : new Sql2005Type(t));
                    }
                    lists["AliasTypes"] = types;
                }
                return lists["AliasTypes"];
            }
        }

        /// <summary>
        /// Scripts every user object of the database, dependencies first, as batches separated by GO.
        /// </summary>
        /// <returns>true when there was anything to script</returns>
        public bool ScriptCreate(out string script)
        {
            // Batches collect in creation order: storage, assemblies, users, roles and schemas
            // first, then types and tables, table indexes and statistics, functions and views,
            // view indexes, triggers, and last procedures, keys and Service Broker objects.
            List<string> batches = new List<string>();
            foreach (ICollection list in new ICollection[] { FileGroupList, PartitionFunctions, PartitionSchemes, Assemblies, Users, Roles,
                Schemas, XmlSchemaCollections, Defaults, Rules, DataTypes, FulltextCatalogs, FulltextStopLists, Tables })
            {
                Add(batches, list);
            }
            // Add skips system tables themselves but not their children, hence the check here;
            // children come only after every table exists.
            foreach (Sql2005Table t in Tables)
            {
                if (!t.IsSystemObject)
                {
                    Add(batches, t.Indexes);
                    Add(batches, t.XmlIndexes);
                    foreach (SqlStatistics s in t.Statistics)
                    {
                        // Statistics not created by users get an empty array; a one-element array
                        // lets Add filter and script a single object.
                        Add(batches, s.IsUserCreated ? new object[] { s } : new object[0]);
                    }
                    if (t.FulltextIndex != null)
                    {
                        Add(batches, new object[] { t.FulltextIndex });
                    }
                }
            }
            // Functions and views follow tables and their indexes.
            foreach (ICollection list in new ICollection[] { Functions, Views })
            {
                Add(batches, list);
            }
            foreach (Sql2005View v in Views)
            {
                if (!v.IsSystemObject)
                {
                    Add(batches, v.Indexes);
                }
            }
            // Triggers are scripted once all tables, views and functions exist.
            foreach (Sql2005Table t in Tables)
            {
                Add(batches, t.IsSystemObject ? new object[0] : t.Triggers);
            }
            foreach (Sql2005View v in Views)
            {
                Add(batches, v.IsSystemObject ? new object[0] : v.Triggers);
            }
            foreach (ICollection list in new ICollection[] { Procedures, Synonyms, DDLTriggers, Certificates, AsymmetricKeys, SymmetricKeys,
                MessageTypes, Contracts, Queues, Services, Routes, RemoteServiceBindings })
            {
                Add(batches, list);
            }
            // Two batches "A" and "B" give "A\r\nGO\r\nB"; with no batches the script is the empty
            // string and the method returns false.
            script = string.Join("\r\nGO\r\n", batches.ToArray());
            return batches.Count > 0;
        }

        /// <summary>
        /// Adds the script of each object of a list that is no system object; objects that script
        /// to nothing are left out.
        /// </summary>
        private static void Add(List<string> batches, ICollection list)
        {
            string s;
            foreach (object o in list)
            {
                // Top-level objects are skipped when they are system objects; anything that is not
                // a SqlObject is treated as a SqlSubObject, and the cast throws if it is neither.
                SqlObject obj = o as SqlObject;
                if (obj != null && obj.IsSystemObject)
                {
                    continue;
                }
                // Only objects whose ScriptCreate returns true contribute a batch.
                if (obj != null ? obj.ScriptCreate(out s) : ((SqlSubObject)o).ScriptCreate(out s))
                {
                    batches.Add(s);
                }
            }
        }

        /// <summary>
        /// The object of a list with the given name and, when given, schema; null when there is none.
        /// </summary>
        internal SqlObject Find(ICollection list, string name, string schemaName)
        {
            // Every element must be a SqlObject, or the foreach cast throws.
            foreach (SqlObject o in list)
            {
                // Names and schemas compare case-insensitively; a null schemaName matches any
                // schema, and an object without a schema compares as the empty string. The first
                // match in list order wins.
                if (string.Compare(o.Name, name, true) == 0 && (schemaName == null || string.Compare(o.SchemaName ?? string.Empty, schemaName, true) == 0))
                {
                    return o;
                }
            }
            return null;
        }

        /// <summary>
        /// An alias or CLR type by name and schema.
        /// </summary>
        internal Sql2005Type FindType(string name, string schemaName)
        {
            // An empty schema is turned into null so that it matches any schema; only alias and
            // CLR types are searched.
            return (Sql2005Type)Find(AliasTypes, name, string.IsNullOrEmpty(schemaName) ? null : schemaName);
        }

        /// <summary>
        /// A file group or partition scheme by name; null for none.
        /// </summary>
        internal Sql2005DataSpace FindDataSpace(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            // File groups are searched before partition schemes, so a name used by both resolves
            // to the file group.
            return (Sql2005DataSpace)(Find(FileGroupList, name, null) ?? Find(PartitionSchemes, name, null));
        }

        /// <summary>
        /// The list of a kind of objects, read from its SMO collection the first time.
        /// </summary>
        private IList List(string kind, IEnumerable smoObjects, Func<object, object> create)
        {
            IList list;
            // Every caller evaluates the smoObjects expression, but it is enumerated only when the
            // key is missing.
            if (!lists.TryGetValue(kind, out list))
            {
                list = new ArrayList();
                foreach (object o in smoObjects)
                {
                    list.Add(create(o));
                }
                // Stored even when empty, so an empty collection is also read only once.
                lists[kind] = list;
            }
            return list;
        }
    }
}
