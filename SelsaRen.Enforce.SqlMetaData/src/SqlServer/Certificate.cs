using System;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Represents a certificate belonging to a database on a SQL Server 2005 or later instance.
    /// </summary>
    public sealed class Certificate : DatabaseSubObject
    {
        /// <summary>
        /// Initializes a new instance of the Certificate class.
        /// </summary>
        /// <param name="c">The ScripterCertificate object that contains the metadata.</param>
        /// <param name="db">The Database object that owns this certificate.</param>
        internal Certificate(Sql2005Certificate c, Database db)
            : base(db, c)
        {
            this.scripterCertificate = c;
            // The same mapping as asymmetric keys is used: "MK" and "SK" mean MasterKey, "PW"
            // means Password, and anything else means NoKey. It is worked out once at
            // construction.
            this.privateKeyEncryptionType = AsymmetricKey.GetPrivateKeyEncryptionType(c.PvtKeyEncryptionType);
        }

        /// <summary>
        /// Indicates whether the certificate can be used to validate inbound messages 
        /// for a Service Broker dialog.
        /// </summary>
        public bool ActiveForServiceBrokerDialog
        {
            get { return this.scripterCertificate.IsActiveForBeginDialog; }
        }

        /// <summary>
        /// Gets the expiration date for the certificate.
        /// </summary>
        public DateTime ExpirationDate
        {
            get { return this.scripterCertificate.ExpiryDate; }
        }

        /// <summary>
        /// An integer value that identifies this Certificate.
        /// </summary>
        public int ID
        {
            get { return this.scripterCertificate.Id; }
        }

        /// <summary>
        /// Gets the name of the certificate, as defined by the issuing authority.
        /// </summary>
        public string Issuer
        {
            get { return this.scripterCertificate.IssuerName; }
        }

        /// <summary>
        /// Gets the owner name of this certificate.
        /// </summary>
        public string Owner
        {
            get { return this.scripterCertificate.OwningPrincipalName; }
        }

        /// <summary>
        /// Gets the private key encrytion type of this certificate.
        /// </summary>
        public PrivateKeyEncryptionType PrivateKeyEncryptionType
        {
            get { return this.privateKeyEncryptionType; }
        }

        /// <summary>
        /// Gets the certificate number assigned to the certificate by the 
        /// issuing authority(TCA).
        /// </summary>
        public string Serial
        {
            get { return this.scripterCertificate.CertSerialNumber; }
        }

        /// <summary>
        /// Gets the security identification number of this certificate.
        /// </summary>
        public byte[] Sid
        {
            // Sid and Thumbprint come from SMO rather than the scripter. Reading either one
            // triggers the lazy SMO lookup.
            get { return this.SmoCertificate.Sid; }
        }

        /// <summary>
        /// Gets the effective date of the certificate.
        /// </summary>
        public DateTime StartDate
        {
            get { return this.scripterCertificate.StartDate; }
        }

        /// <summary>
        /// Gets the subject names in the certificate.
        /// </summary>
        public string Subject
        {
            get { return this.scripterCertificate.Subject; }
        }

        /// <summary>
        /// Gets the SHA-1 hash of public key value in an application-specific format.
        /// </summary>
        public byte[] Thumbprint
        {
            get { return this.SmoCertificate.Thumbprint; }
        }

        /// <summary>
        /// The type of this SQL Server object as defined by the SqlServerType enumeration.
        /// </summary>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Certificate; }
        }

        private Microsoft.SqlServer.Management.Smo.Certificate SmoCertificate
        {
            get
            {
                // The lookup uses the scripter certificate's name. A null result is not cached, so
                // it is looked up again on the next access.
                if (smoCertificate == null)
                    smoCertificate = this.Database.SmoDatabase.Certificates[this.scripterCertificate.Name];
                return smoCertificate;
            }
        }

        private readonly Sql2005Certificate scripterCertificate;
        private Microsoft.SqlServer.Management.Smo.Certificate smoCertificate;
        private readonly PrivateKeyEncryptionType privateKeyEncryptionType;
    }
}
