// Stands in for SMO (Microsoft.SqlServer.Management.Smo): the database objects that the metadata library
// SelsaRen.Common.Scripting reads besides those of Database.cs. The catalog script creates none of these kinds.
using System;

namespace Microsoft.SqlServer.Management.Smo
{
    public sealed partial class Database
    {
        private UserDefinedTypeCollection userDefinedTypes;
        private PartitionFunctionCollection partitionFunctions;
        private AsymmetricKeyCollection asymmetricKeys;
        private Broker.ServiceBroker serviceBroker;

        public UserDefinedTypeCollection UserDefinedTypes
        {
            get { return userDefinedTypes ?? (userDefinedTypes = new UserDefinedTypeCollection(this)); }
        }

        public PartitionFunctionCollection PartitionFunctions
        {
            get { return partitionFunctions ?? (partitionFunctions = new PartitionFunctionCollection(this)); }
        }

        public AsymmetricKeyCollection AsymmetricKeys
        {
            get { return asymmetricKeys ?? (asymmetricKeys = new AsymmetricKeyCollection(this)); }
        }

        public Broker.ServiceBroker ServiceBroker
        {
            get { return serviceBroker ?? (serviceBroker = new Broker.ServiceBroker { parent = this }); }
        }
    }

    /// <summary>A CLR type (CREATE TYPE ... EXTERNAL NAME).</summary>
    public sealed partial class UserDefinedType : ScriptSchemaObjectBase
    {
        public string AssemblyName { get; set; }
        public string ClassName { get; set; }
        public int MaxLength { get; internal set; }
        public bool IsNullable { get; internal set; } = true;
    }

    /// <summary>A partition function (CREATE PARTITION FUNCTION).</summary>
    public sealed partial class PartitionFunction : ScriptNameObjectBase
    {
        internal PartitionFunction()
        {
            PartitionFunctionParameters = new PartitionFunctionParameterCollection(this);
        }

        public PartitionFunctionParameterCollection PartitionFunctionParameters { get; private set; }
        public RangeType RangeType { get; set; }
        public object[] RangeValues { get; set; } = new object[0];

        public int NumberOfPartitions
        {
            get { return RangeValues.Length + 1; }
        }
    }

    /// <summary>The type a partition function partitions by.</summary>
    public sealed partial class PartitionFunctionParameter : ScriptNameObjectBase
    {
        public string Collation { get; set; }
        public int Length { get; set; }
        public int NumericPrecision { get; set; }
        public int NumericScale { get; set; }
    }

    /// <summary>An asymmetric key (CREATE ASYMMETRIC KEY).</summary>
    public sealed partial class AsymmetricKey : ScriptNameObjectBase
    {
        public AsymmetricKeyEncryptionAlgorithm KeyEncryptionAlgorithm { get; set; }
        public int KeyLength { get; internal set; }
        public string Owner { get; set; }
        public byte[] PublicKey { get; internal set; }
        public byte[] Sid { get; internal set; }
        public byte[] Thumbprint { get; internal set; }
        public PrivateKeyEncryptionType PrivateKeyEncryptionType { get; internal set; }
    }

    public enum AsymmetricKeyEncryptionAlgorithm { Rsa512 = 0, Rsa1024 = 1, Rsa2048 = 2 }

    public enum SymmetricKeyEncryptionAlgorithm { RC2 = 0, RC4 = 1, TripleDes = 2, DesX = 3, Aes128 = 4, Aes192 = 5, Aes256 = 6, Des = 8 }

    public sealed partial class UserDefinedTypeCollection : SchemaCollectionBase<UserDefinedType, Database>
    {
        internal UserDefinedTypeCollection(Database parent) : base(parent) { }
    }

    public sealed partial class PartitionFunctionCollection : SimpleObjectCollectionBase<PartitionFunction, Database>
    {
        internal PartitionFunctionCollection(Database parent) : base(parent) { }
    }

    public sealed partial class PartitionFunctionParameterCollection : SimpleObjectCollectionBase<PartitionFunctionParameter, PartitionFunction>
    {
        internal PartitionFunctionParameterCollection(PartitionFunction parent) : base(parent) { }
    }

    public sealed partial class AsymmetricKeyCollection : SimpleObjectCollectionBase<AsymmetricKey, Database>
    {
        internal AsymmetricKeyCollection(Database parent) : base(parent) { }
    }
}
