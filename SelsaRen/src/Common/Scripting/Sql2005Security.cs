/*
 * Wraps SMO security objects of a database or server as SqlObject values: roles, application
 * roles, users, schemas, asymmetric and symmetric keys, certificates and credentials. Each
 * constructor copies the SMO properties once, and each Script method appends one CREATE statement
 * to the caller's StringBuilder without a terminator, so the caller decides how statements are
 * separated. Roles keep their member names as strings and resolve them against the database's
 * users and roles only when MembersList is first read, so those collections must be loaded by
 * then. Short codes such as MK, PW, R2 or A3 come from EncryptionCode and from the symmetric key's
 * switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Smo = Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Common.Scripting
{
    /// <summary>
    /// A database role or application role.
    /// </summary>
    public class Sql2005Role : SqlObject
    {
        /// <summary>
        /// Needed only to resolve member names in MembersList; the application-role constructor
        /// leaves it unset.
        /// </summary>
        private readonly Sql2005Database db;
        /// <summary>
        /// Member names captured from SMO at construction; always empty for application roles.
        /// </summary>
        private readonly string[] memberNames;
        /// <summary>
        /// Null until MembersList is first read, then holds the cached resolved members.
        /// </summary>
        private List<SqlObject> members;

        // Extended properties of roles are placed at level 0 type USER.
        internal Sql2005Role(Sql2005Database db, Smo.DatabaseRole r) : base("USER", r.Name, null)
        {
            this.db = db;
            ObjectClass = SqlObjClass.sbSqlServerRole;
            Id = r.ID;
            CreateDate = r.CreateDate;
            Owner = r.Owner;
            // Fixed roles and the role named public both count as system objects.
            IsSystemObject = r.IsFixedRole || r.Name == "public";
            // EnumMembers returns a StringCollection, which is copied into a plain array of the
            // same length.
            System.Collections.Specialized.StringCollection names = r.EnumMembers();
            memberNames = new string[names.Count];
            names.CopyTo(memberNames, 0);
            ReadExProperties(r, null, null, null, null);
        }

        internal Sql2005Role(Smo.ApplicationRole r) : base("USER", r.Name, null)
        {
            ObjectClass = SqlObjClass.sbApplicationRole;
            Id = r.ID;
            CreateDate = r.CreateDate;
            DefaultSchemaName = r.DefaultSchema;
            // An empty array keeps the MembersList loop from running, so the unset db field is
            // never dereferenced for an application role.
            memberNames = new string[0];
            ReadExProperties(r, null, null, null, null);
        }

        public SqlObjClass ObjectClass { get; private set; }
        public DateTime CreateDate { get; private set; }
        public string DefaultSchemaName { get; private set; }
        public string Owner { get; private set; }

        /// <summary>
        /// Users (<see cref="Sql2005User"/>) and roles (<see cref="Sql2005Role"/>) that are members of the role.
        /// </summary>
        public ICollection MembersList
        {
            get
            {
                // Built lazily on first read and then cached, so later changes to the database's
                // Users or Roles are not reflected in this list.
                if (members == null)
                {
                    members = new List<SqlObject>();
                    foreach (string name in memberNames)
                    {
                        // A name is looked up among users first, then roles; a user and a role
                        // with the same name resolve to the user, and a name found in neither is
                        // dropped without error.
                        SqlObject member = db.Find(db.Users, name, null) ?? db.Find(db.Roles, name, null);
                        if (member != null)
                        {
                            members.Add(member);
                        }
                    }
                }
                return members;
            }
        }

        internal override void Script(StringBuilder sb)
        {
            // Application roles script their default schema and return early, so they never get
            // AUTHORIZATION, and database roles never get DEFAULT_SCHEMA.
            if (ObjectClass == SqlObjClass.sbApplicationRole)
            {
                sb.Append("CREATE APPLICATION ROLE ").Append(QualifiedName);
                if (!string.IsNullOrEmpty(DefaultSchemaName))
                {
                    sb.Append(" WITH DEFAULT_SCHEMA = ").Append(Quote(DefaultSchemaName));
                }
                return;
            }
            sb.Append("CREATE ROLE ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
        }
    }

    /// <summary>
    /// A database user.
    /// </summary>
    public class Sql2005User : SqlObject
    {
        private readonly string login;
        private readonly string defaultSchema;

        internal Sql2005User(Smo.User u) : base("USER", u.Name, null)
        {
            Id = u.ID;
            IsSystemObject = u.IsSystemObject;
            login = u.Login;
            defaultSchema = u.DefaultSchema;
            ReadExProperties(u, null, null, null, null);
        }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE USER ").Append(QualifiedName);
            // A null or empty login scripts the user WITHOUT LOGIN; otherwise the user is mapped
            // to the quoted login name.
            sb.Append(string.IsNullOrEmpty(login) ? " WITHOUT LOGIN" : " FOR LOGIN " + Quote(login));
            // Both null and empty default schemas leave the clause out.
            if (!string.IsNullOrEmpty(defaultSchema))
            {
                sb.Append(" WITH DEFAULT_SCHEMA = ").Append(Quote(defaultSchema));
            }
        }
    }

    /// <summary>
    /// A schema.
    /// </summary>
    public class Sql2005Schema : SqlObject
    {
        internal Sql2005Schema(Smo.Schema s) : base("SCHEMA", s.Name, null)
        {
            Id = s.ID;
            IsSystemObject = s.IsSystemObject;
            Owner = s.Owner;
            ReadExProperties(s, null, null, null, null);
        }

        public string Owner { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE SCHEMA ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
        }
    }

    /// <summary>
    /// An asymmetric key.
    /// </summary>
    public class Sql2005AsymmetricKey : SqlObject
    {
        internal Sql2005AsymmetricKey(Smo.AsymmetricKey k) : base("ASYMMETRIC KEY", k.Name, null)
        {
            Id = k.ID;
            // The SMO enum name is upper-cased and an underscore inserted after RSA, so Rsa2048
            // becomes RSA_2048 for display.
            AlgorithmDesc = k.KeyEncryptionAlgorithm.ToString().ToUpperInvariant().Replace("RSA", "RSA_");
            KeyLength = k.KeyLength;
            Owner = k.Owner;
            PublicKey = k.PublicKey;
            Sid = k.Sid;
            Thumbprint = k.Thumbprint;
            // Reuses the certificate's mapping, so keys and certificates report the same MK, PW or
            // NA codes.
            PvtKeyEncryptionType = Sql2005Certificate.EncryptionCode(k.PrivateKeyEncryptionType);
        }

        /// <summary>
        /// RSA_512, RSA_1024 or RSA_2048.
        /// </summary>
        public string AlgorithmDesc { get; private set; }
        public int KeyLength { get; private set; }
        public string Owner { get; private set; }
        public byte[] PublicKey { get; private set; }
        public byte[] Sid { get; private set; }
        public byte[] Thumbprint { get; private set; }

        /// <summary>
        /// MK (master key), PW (password) or NA.
        /// </summary>
        public string PvtKeyEncryptionType { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE ASYMMETRIC KEY ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
            // The underscore added in the constructor is removed again here, so RSA_2048 is
            // written as RSA2048.
            sb.Append(" WITH ALGORITHM = ").Append(AlgorithmDesc.Replace("_", string.Empty));
        }
    }

    /// <summary>
    /// A certificate.
    /// </summary>
    public class Sql2005Certificate : SqlObject
    {
        internal Sql2005Certificate(Smo.Certificate c) : base("CERTIFICATE", c.Name, null)
        {
            Id = c.ID;
            IsActiveForBeginDialog = c.ActiveForServiceBrokerDialog;
            ExpiryDate = c.ExpirationDate;
            StartDate = c.StartDate;
            IssuerName = c.Issuer;
            OwningPrincipalName = c.Owner;
            CertSerialNumber = c.Serial;
            Subject = c.Subject;
            PvtKeyEncryptionType = EncryptionCode(c.PrivateKeyEncryptionType);
        }

        public bool IsActiveForBeginDialog { get; private set; }
        public DateTime ExpiryDate { get; private set; }
        public DateTime StartDate { get; private set; }
        public string IssuerName { get; private set; }
        public string OwningPrincipalName { get; private set; }
        public string CertSerialNumber { get; private set; }
        public string Subject { get; private set; }
        public string PvtKeyEncryptionType { get; private set; }

        /// <summary>
        /// MasterKey maps to MK, Password to PW, and every other value to NA.
        /// </summary>
        internal static string EncryptionCode(Smo.PrivateKeyEncryptionType type)
        {
            return type == Smo.PrivateKeyEncryptionType.MasterKey ? "MK" : type == Smo.PrivateKeyEncryptionType.Password ? "PW" : "NA";
        }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE CERTIFICATE ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(OwningPrincipalName))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(OwningPrincipalName));
            }
            // The subject goes through Literal as a string literal, and both dates are formatted
            // as eight digits, year then month then day, before being quoted the same way.
            sb.Append(" WITH SUBJECT = ").Append(Literal(Subject))
                .Append(", START_DATE = ").Append(Literal(StartDate.ToString("yyyyMMdd")))
                .Append(", EXPIRY_DATE = ").Append(Literal(ExpiryDate.ToString("yyyyMMdd")));
            // The clause is written only when the certificate is not active, so an active
            // certificate relies on the statement's default.
            if (!IsActiveForBeginDialog)
            {
                sb.Append(" ACTIVE FOR BEGIN_DIALOG = OFF");
            }
        }
    }

    /// <summary>
    /// A symmetric key.
    /// </summary>
    public class Sql2005SymmetricKey : SqlObject
    {
        internal Sql2005SymmetricKey(Smo.SymmetricKey k) : base("SYMMETRIC KEY", k.Name, null)
        {
            Id = k.ID;
            ModifyDate = k.DateLastModified;
            KeyGuid = k.KeyGuid;
            KeyLength = k.KeyLength;
            Owner = k.Owner;
            // Maps the SMO algorithm to a short code; an algorithm outside these cases keeps its
            // enum name as the code.
            switch (k.EncryptionAlgorithm)
            {
                case Smo.SymmetricKeyEncryptionAlgorithm.RC2: KeyAlgorithm = "R2"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.RC4: KeyAlgorithm = "R4"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.Des: KeyAlgorithm = "D"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.TripleDes: KeyAlgorithm = "D3"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.TripleDes3Key: KeyAlgorithm = "DT"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.DesX: KeyAlgorithm = "DX"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.Aes128: KeyAlgorithm = "A1"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.Aes192: KeyAlgorithm = "A2"; break;
                case Smo.SymmetricKeyEncryptionAlgorithm.Aes256: KeyAlgorithm = "A3"; break;
                default: KeyAlgorithm = k.EncryptionAlgorithm.ToString(); break;
            }
            // Separately builds the T-SQL algorithm name: Aes256 becomes AES_256, TripleDes
            // becomes TRIPLE_DES, TripleDes3Key becomes TRIPLE_DES_3KEY, while Des, DesX, RC2 and
            // RC4 are only upper-cased.
            algorithm = k.EncryptionAlgorithm.ToString().ToUpperInvariant().Replace("AES", "AES_").Replace("TRIPLEDES", "TRIPLE_DES").Replace("3KEY", "_3KEY");
        }

        /// <summary>
        /// Used only by Script; the public KeyAlgorithm holds the short code instead.
        /// </summary>
        private readonly string algorithm;

        public DateTime ModifyDate { get; private set; }

        /// <summary>
        /// The algorithm's code: R2, R4, D, D3, DT, DX, A1, A2 or A3.
        /// </summary>
        public string KeyAlgorithm { get; private set; }
        public Guid KeyGuid { get; private set; }
        public int KeyLength { get; private set; }
        public string Owner { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            sb.Append("CREATE SYMMETRIC KEY ").Append(QualifiedName);
            if (!string.IsNullOrEmpty(Owner))
            {
                sb.Append(" AUTHORIZATION ").Append(Quote(Owner));
            }
            sb.Append(" WITH ALGORITHM = ").Append(algorithm);
        }
    }

    /// <summary>
    /// A credential of the server.
    /// </summary>
    public class Sql2005Credential : SqlObject
    {
        internal Sql2005Credential(Smo.Credential c) : base("CREDENTIAL", c.Name, null)
        {
            Id = c.ID;
            CreateDate = c.CreateDate;
            Identity = c.Identity;
        }

        public DateTime CreateDate { get; private set; }
        public string Identity { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // The identity is always written as a quoted string literal, even when empty.
            sb.Append("CREATE CREDENTIAL ").Append(QualifiedName).Append(" WITH IDENTITY = ").Append(Literal(Identity));
        }
    }

    /// <summary>
    /// A credential with the cryptographic provider of SQL Server 2008.
    /// </summary>
    public class Sql2008Credential : Sql2005Credential
    {
        internal Sql2008Credential(Smo.Credential c) : base(c)
        {
            MappedClassType = c.MappedClassType.ToString();
            ProviderName = c.ProviderName;
        }

        public string MappedClassType { get; private set; }
        public string ProviderName { get; private set; }

        internal override void Script(StringBuilder sb)
        {
            // Writes the 2005 form first and appends the provider clause only when a provider name
            // is set, so a credential without a provider scripts exactly as in 2005.
            base.Script(sb);
            if (!string.IsNullOrEmpty(ProviderName))
            {
                sb.Append(" FOR CRYPTOGRAPHIC PROVIDER ").Append(Quote(ProviderName));
            }
        }
    }
}
