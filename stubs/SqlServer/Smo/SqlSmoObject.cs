// Stands in for SMO (Microsoft.SqlServer.Management.Smo): the object bases and collections, over the stand-in's catalog.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.SqlServer.Management.Sdk.Sfc;

namespace Microsoft.SqlServer.Management.Smo
{
    /// <summary>Base of every SMO object: its parent and the T-SQL that created it.</summary>
    public abstract partial class SqlSmoObject
    {
        /// <summary>The object that holds this one (null for a server).</summary>
        internal SqlSmoObject parent;

        /// <summary>The statement of the catalog script that created the object, as written.</summary>
        internal string ddl;

        /// <summary>When the object was created: the catalog script's time.</summary>
        internal DateTime created;

        /// <summary>The object's address: its type and key under its parent's.</summary>
        public Urn Urn
        {
            get { return new Urn((parent == null ? "" : parent.Urn + "/") + GetType().Name + "[" + UrnKey + "]"); }
        }

        internal virtual string UrnKey
        {
            get { return ""; }
        }
    }

    /// <summary>An SMO object with a name.</summary>
    public abstract partial class NamedSmoObject : SqlSmoObject
    {
        public string Name { get; set; }

        public int ID { get; internal set; }

        internal override string UrnKey
        {
            get { return "@Name='" + Name.Replace("'", "''") + "'"; }
        }

        internal static string Quote(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        public override string ToString()
        {
            return Quote(Name);
        }
    }

    /// <summary>Scripts an object: the T-SQL that creates it.</summary>
    public interface IScriptable
    {
        StringCollection Script();
    }

    /// <summary>A named object that scripts as the statement that created it.</summary>
    public abstract partial class ScriptNameObjectBase : NamedSmoObject, IScriptable, IExtendedProperties
    {
        private ExtendedPropertyCollection extendedProperties;

        /// <summary>The extended properties (sp_addextendedproperty) of the object.</summary>
        public ExtendedPropertyCollection ExtendedProperties
        {
            get { return extendedProperties ?? (extendedProperties = new ExtendedPropertyCollection(this)); }
        }

        public bool IsSystemObject { get; internal set; }

        public DateTime CreateDate
        {
            get { return created; }
        }

        public DateTime DateLastModified
        {
            get { return created; }
        }

        public StringCollection Script()
        {
            StringCollection script = new StringCollection();
            if (ddl != null)
            {
                script.Add(ddl);
            }
            return script;
        }
    }

    /// <summary>An object with extended properties.</summary>
    public interface IExtendedProperties
    {
        ExtendedPropertyCollection ExtendedProperties { get; }
    }

    /// <summary>An extended property: a name and a value.</summary>
    public sealed partial class ExtendedProperty : ScriptNameObjectBase
    {
        public object Value { get; set; }
    }

    public sealed partial class ExtendedPropertyCollection : SimpleObjectCollectionBase<ExtendedProperty, SqlSmoObject>
    {
        internal ExtendedPropertyCollection(SqlSmoObject parent) : base(parent) { }
    }

    /// <summary>A named object in a schema.</summary>
    public abstract partial class ScriptSchemaObjectBase : ScriptNameObjectBase
    {
        public string Schema { get; set; }

        internal override string UrnKey
        {
            get { return base.UrnKey + " and @Schema='" + Schema.Replace("'", "''") + "'"; }
        }

        public override string ToString()
        {
            return Quote(Schema) + "." + Quote(Name);
        }
    }

    /// <summary>Base of the SMO collections: items in catalog order, looked up by position or name (case-insensitive).</summary>
    public abstract partial class SmoCollectionBase<TObject, TParent> : ICollection, IEnumerable<TObject>
        where TObject : NamedSmoObject
        where TParent : SqlSmoObject
    {
        internal readonly List<TObject> items = new List<TObject>();

        internal SmoCollectionBase(TParent parent)
        {
            Parent = parent;
        }

        public TParent Parent { get; private set; }

        public int Count
        {
            get { return items.Count; }
        }

        public TObject this[int index]
        {
            get { return items[index]; }
        }

        internal TObject Find(string name, string schema)
        {
            return items.Find(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase)
                && (schema == null || string.Equals(((ScriptSchemaObjectBase)(object)o).Schema, schema, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>Adds the item, in place of one of the same name (ALTER, CREATE OR ALTER).</summary>
        internal void Add(TObject item)
        {
            item.parent = Parent;
            int index = items.FindIndex(o => string.Equals(o.ToString(), item.ToString(), StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                items.Add(item);
            }
            else
            {
                items[index] = item;
            }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)items).CopyTo(array, index);
        }

        public IEnumerator<TObject> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return items; }
        }
    }

    /// <summary>A collection whose items are looked up by name alone.</summary>
    public abstract partial class SimpleObjectCollectionBase<TObject, TParent> : SmoCollectionBase<TObject, TParent>
        where TObject : NamedSmoObject
        where TParent : SqlSmoObject
    {
        internal SimpleObjectCollectionBase(TParent parent) : base(parent)
        {
        }

        /// <summary>The item of that name, or null.</summary>
        public TObject this[string name]
        {
            get { return Find(name, null); }
        }

        public bool Contains(string name)
        {
            return Find(name, null) != null;
        }
    }

    /// <summary>A collection of schema objects, looked up by name (in the default schema dbo) or by name and schema.</summary>
    public abstract partial class SchemaCollectionBase<TObject, TParent> : SmoCollectionBase<TObject, TParent>
        where TObject : ScriptSchemaObjectBase
        where TParent : SqlSmoObject
    {
        internal SchemaCollectionBase(TParent parent) : base(parent)
        {
        }

        public TObject this[string name]
        {
            get { return Find(name, "dbo"); }
        }

        public TObject this[string name, string schema]
        {
            get { return Find(name, schema); }
        }

        public bool Contains(string name)
        {
            return Find(name, "dbo") != null;
        }

        public bool Contains(string name, string schema)
        {
            return Find(name, schema) != null;
        }
    }

    /// <summary>An SMO error.</summary>
    public partial class SmoException : Exception
    {
        public SmoException(string message) : base(message)
        {
        }
    }

    /// <summary>A property that the server's version does not have.</summary>
    public partial class UnknownPropertyException : SmoException
    {
        public UnknownPropertyException(string propertyName) : base("Unknown property " + propertyName + ".")
        {
        }
    }
}
