/*
 * Wraps one symmetric key's metadata, taking most values from the scripter key given at
 * construction and a few from an SMO key object. CreateDate, IsOpen and ProviderName go through
 * the private SmoKey property, which finds the SMO key by name in the parent database's SMO key
 * collection on first use and caches it. The other properties read only the scripter key and never
 * touch SMO. EncryptionAlgorithm turns the scripter's short algorithm code into the enum value.
 */
using System;
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Access to SMO symmetric key metadata
    /// </summary>
    public sealed class SymmetricKey : DatabaseSubObject
    {
        /// <summary>
        /// Holds the scripter metadata behind ID, Owner, KeyGuid, KeyLength, DateLastModified and
        /// EncryptionAlgorithm, and supplies the name used for the SMO lookup.
        /// </summary>
        private readonly Sql2005SymmetricKey scripterKey;

        /// <summary>
        /// Stays null until SmoKey first runs, so building this wrapper costs no SMO access.
        /// </summary>
        private Microsoft.SqlServer.Management.Smo.SymmetricKey smoKey;

        internal SymmetricKey(Sql2005SymmetricKey key, Database db)
            : base(db, key)
        {
            this.scripterKey = key;
        }

        public DateTime CreateDate
        {
            get { return this.SmoKey.CreateDate; }
        }

        /// <summary>
        /// This date comes from the scripter key, while CreateDate comes from SMO, so the two can
        /// reflect different loads.
        /// </summary>
        public DateTime DateLastModified
        {
            get { return scripterKey.ModifyDate; }
        }

        public SymmetricKeyEncryptionAlgorithm EncryptionAlgorithm
        {
            get
            {
                // Codes are compared exactly, including case and trailing spaces.
                switch (scripterKey.KeyAlgorithm)
                {
                    case "R2":
                        return SymmetricKeyEncryptionAlgorithm.RC2;
                    case "R4":
                        return SymmetricKeyEncryptionAlgorithm.RC4;
                    // Both the one-character code and the space-padded form map to Des, so either
                    // spelling of that stored code is accepted.
                    case "D":
                    case "D ":
                        return SymmetricKeyEncryptionAlgorithm.Des;
                    case "D3":
                        return SymmetricKeyEncryptionAlgorithm.TripleDes;
                    case "DT":
                        return SymmetricKeyEncryptionAlgorithm.TripleDes3Key;
                    case "DX":
                        return SymmetricKeyEncryptionAlgorithm.DesX;
                    case "A1":
                        return SymmetricKeyEncryptionAlgorithm.Aes128;
                    case "A2":
                        return SymmetricKeyEncryptionAlgorithm.Aes192;
                    case "A3":
                        return SymmetricKeyEncryptionAlgorithm.Aes256;
                    default:
                        // Any code not listed above fails the whole property read with
                        // MetadataLoadException rather than returning a fallback value.
                        throw new MetadataLoadException(string.Format("Unknown Key Encryption Algorithm for Symmetric Key: {0}", scripterKey.KeyAlgorithm));
                }
            }
        }

        public int ID
        {
            get { return scripterKey.Id; }
        }

        public bool IsOpen
        {
            get { return this.SmoKey.IsOpen; }
        }

        public Guid KeyGuid
        {
            get { return scripterKey.KeyGuid; }
        }

        public int KeyLength
        {
            get { return scripterKey.KeyLength; }
        }

        public string Owner
        {
            get { return scripterKey.Owner; }
        }

        public string ProviderName
        {
            get { return this.SmoKey.ProviderName; }
        }

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.SymmetricKey; }
        }

        private Microsoft.SqlServer.Management.Smo.SymmetricKey SmoKey
        {
            get
            {
                // The lookup result is cached only when it is non-null, so a failed lookup is
                // retried on the next access.
                if (smoKey == null)
                {
                    smoKey = this.Database.SmoDatabase.SymmetricKeys[scripterKey.Name];
                }
                return smoKey;
            }
        }
    }
}
