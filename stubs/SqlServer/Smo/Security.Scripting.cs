// Stands in for SMO (Microsoft.SqlServer.Management.Smo): members of keys, certificates, assemblies, full-text,
// partition and file group objects that the metadata library SelsaRen.Common.Scripting reads besides those of
// Security.cs and Database.cs.
using System;
using System.Collections.Specialized;

namespace Microsoft.SqlServer.Management.Smo
{
    public sealed partial class Certificate
    {
        public bool ActiveForServiceBrokerDialog { get; set; } = true;
        public DateTime ExpirationDate { get; set; }
        public DateTime StartDate { get; set; }
        public string Issuer { get; internal set; }
        public string Owner { get; set; }
        public string Serial { get; internal set; }
        public string Subject { get; set; }
        public PrivateKeyEncryptionType PrivateKeyEncryptionType { get; internal set; }
    }

    public sealed partial class SymmetricKey
    {
        public SymmetricKeyEncryptionAlgorithm EncryptionAlgorithm { get; internal set; }
        public Guid KeyGuid { get; internal set; }
        public int KeyLength { get; internal set; }
        public string Owner { get; set; }
    }

    public sealed partial class SqlAssembly
    {
        internal SqlAssembly()
        {
            SqlAssemblyFiles = new SqlAssemblyFileCollection(this);
        }

        public bool IsVisible { get; set; } = true;
        public string Owner { get; set; }
        public SqlAssemblyFileCollection SqlAssemblyFiles { get; private set; }
    }

    /// <summary>A file of an assembly.</summary>
    public sealed partial class SqlAssemblyFile : NamedSmoObject
    {
    }

    public sealed partial class FullTextCatalog
    {
        public string Owner { get; set; }
        public string FileGroup { get; set; }
        public bool IsAccentSensitive { get; set; }
        public bool IsDefault { get; set; }
    }

    public sealed partial class FullTextStopList
    {
        public string Owner { get; set; }
    }

    public sealed partial class PartitionScheme
    {
        public string PartitionFunction { get; set; }
        public StringCollection FileGroups { get; } = new StringCollection();
    }

    public sealed partial class FileGroup
    {
        public Database Parent
        {
            get { return (Database)parent; }
        }

        public bool IsFileStream { get; internal set; }
    }

    public sealed partial class SqlAssemblyFileCollection : SimpleObjectCollectionBase<SqlAssemblyFile, SqlAssembly>
    {
        internal SqlAssemblyFileCollection(SqlAssembly parent) : base(parent) { }
    }
}
