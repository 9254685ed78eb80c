using System;
using Microsoft.SqlServer.Management.Smo;
using Microsoft.SqlServer.Management.Common;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a asymmetric key belonging to a database on a SQL Server 2005 or later instance.
    /// </summary>
    public sealed class AsymmetricKey : DatabaseSubObject
    {
        /// <summary>
        /// Initializes a new instance of the AsymmetricKey class.
        /// </summary>
        /// <param name="key">The ScripterAsymmetricKey object that contains the metadata.</param>
        /// <param name="db">The Database object that owns this key.</param>
        internal AsymmetricKey(Sql2005AsymmetricKey key, Database db)
            : base(db, key)
        {
            scripterKey = key;

            // Matching ignores case because of ToUpper. Example: "rsa_2048" maps to Rsa2048. Any
            // name not listed, including newer algorithms, maps to Unknown instead of throwing.
            switch (key.AlgorithmDesc.ToUpper())
            {
                case "RSA_512":
                    encryptionAlgorithm = AsymmetricKeyEncryptionAlgorithm.Rsa512;
                    break;
                case "RSA_1024":
                    encryptionAlgorithm = AsymmetricKeyEncryptionAlgorithm.Rsa1024;
                    break;
                case "RSA_2048":
                    encryptionAlgorithm = AsymmetricKeyEncryptionAlgorithm.Rsa2048;
                    break;
                default:
                    encryptionAlgorithm = AsymmetricKeyEncryptionAlgorithm.Unknown;
                    break;
            }
            // This is worked out once at construction, so later reads of PrivateKeyEncryptionType
            // never re-parse the string.
            this.privateKeyEncryptionType = GetPrivateKeyEncryptionType(
                scripterKey.PvtKeyEncryptionType);
        }

        /// <summary>
        /// An integer value that identifies this AsymmetricKey.
        /// </summary>
        public int ID
        {
            get { return scripterKey.Id; }
        }

        /// <summary>
        /// Gets the key encryption algorihms this AsymmetricKey.
        /// </summary>
        public AsymmetricKeyEncryptionAlgorithm KeyEncryptionAlgorithm
        {
            get { return encryptionAlgorithm; }
        }

        /// <summary>
        /// Gets the length of the key in bits for this AsymmetricKey.
        /// </summary>
        public int KeyLength
        {
            get { return scripterKey.KeyLength; }
        }

        /// <summary>
        /// Gets the owner name of this AsymmetricKey.
        /// </summary>
        public string Owner
        {
            get { return scripterKey.Owner; }
        }

        /// <summary>
        /// Gets the private key encrytion type of this AsymmetricKey.
        /// </summary>
        public PrivateKeyEncryptionType PrivateKeyEncryptionType
        {
            get { return this.privateKeyEncryptionType; }
        }

        /// <summary>
        /// Gets the public key for this AsymmetricKey.
        /// </summary>
        public byte[] PublicKey
        {
            get { return scripterKey.PublicKey; }
        }

        /// <summary>
        /// Gets the security identification number of this AsymmetricKey.
        /// </summary>
        public byte[] Sid
        {
            get { return scripterKey.Sid; }
        }

        /// <summary>
        /// Gets the SHA-1 hash of public key value in an application-specific format.
        /// </summary>
        public byte[] Thumbprint
        {
            get { return scripterKey.Thumbprint; }
        }

        /// <summary>
        /// The type of this SQL Server object as defined by the SqlServerType enumeration.
        /// </summary>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.AsymmetricKey; }
        }

        /// <summary>
        /// Gets the private key type for this AsymmetricKey.
        /// </summary>
        /// <param name="encryptionType">
        /// An encryption type value as provided by the ScripterAsymmetricKey.PvtKeyEncryptionType property.
        /// </param>
        /// <returns>A PrivateKeyEncryptionType value as determined by the encryption type.</returns>
        internal static PrivateKeyEncryptionType GetPrivateKeyEncryptionType(string encryptionType)
        {
            // This is shared with Certificate. Both "MK" and "SK" map to MasterKey, and any other
            // code maps to NoKey. A null string throws here because of ToUpper.
            switch (encryptionType.ToUpper())
            {
                case "MK":
                case "SK":
                    return PrivateKeyEncryptionType.MasterKey;
                case "PW":
                    return PrivateKeyEncryptionType.Password;
                default:
                    return PrivateKeyEncryptionType.NoKey;
            }
        }

        private readonly Sql2005AsymmetricKey scripterKey;
        private readonly AsymmetricKeyEncryptionAlgorithm encryptionAlgorithm;
        private readonly PrivateKeyEncryptionType privateKeyEncryptionType;
    }
}
