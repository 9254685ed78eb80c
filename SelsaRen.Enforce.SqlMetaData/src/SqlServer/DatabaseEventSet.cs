using System;
using System.Collections;

namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// Specifies the Transact-SQL statement-based triggers for a DatabaseDdlTrigger.
    /// </summary>
    public sealed class DatabaseEventSet : EventSetBase
    {
        /// <summary>
        /// Initialzies a new instance of the DatabaseEventSet class.
        /// </summary>
        internal DatabaseEventSet() 
            : base(typeof(DatabaseEventValues))
        {
        }

        /// <summary>
        /// Specifies whether an ADD MEMBER event notification is used.
        /// </summary>
        public bool AddRoleMember 
        { 
            // A new BitArray starts with every bit false, so each property reports false unless
            // its bit has been set. The getters below all follow this same pattern.
            get { return m_storage.Get((int)DatabaseEventValues.AddRoleMember); }
        }

        /// <summary>
        /// Specifies whether an ALTER APPLICATION ROLE event notification is used.
        /// </summary>
        public bool AlterApplicationRole 
        { 
            // This reads the bit at the index of DatabaseEventValues.AlterApplicationRole.
            // Reordering the enum would change which bit each property reads.
            get { return m_storage.Get((int)DatabaseEventValues.AlterApplicationRole); }
        }

        /// <summary>
        /// Specifies whether an ALTER ASSEMBLY event notification is used.
        /// </summary>
        public bool AlterAssembly
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterAssembly); }
        }

        /// <summary>
        /// Specifies whether an ALTER AUTHORIZATION event notification is used.
        /// </summary>
        public bool AlterAuthorizationDatabase 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterAuthorizationDatabase); }
        }

        /// <summary>
        /// Specifies whether an ALTER CERTIFICATE event notification is used.
        /// </summary>
        public bool AlterCertificate 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterCertificate); }
        }

        /// <summary>
        /// Specifies whether an ALTER FUNCTION event notification is used.
        /// </summary>
        public bool AlterFunction 
        { 
            // Each event has its own bit. The Alter, Create and Drop variants of the same object
            // type are independent flags.
            get { return m_storage.Get((int)DatabaseEventValues.AlterFunction); }
        }

        /// <summary>
        /// Specifies whether an ALTER INDEX event notification is used.
        /// </summary>
        public bool AlterIndex 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterIndex); }
        }

        /// <summary>
        /// Specifies whether an ALTER MESSAGE TYPE event notification is used.
        /// </summary>
        public bool AlterMessageType
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterMessageType); }
        }

        /// <summary>
        /// Specifies whether an ALTER PARTITION FUNCTION event notification is used.
        /// </summary>
        public bool AlterPartitionFunction 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterPartitionFunction); }
        }

        /// <summary>
        /// Specifies whether an ALTER PARTITION SCHEME event notification is used.
        /// </summary>
        public bool AlterPartitionScheme 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterPartitionScheme); }
        }

        /// <summary>
        /// Specifies whether an ALTER PROCEDURE event notification is used.
        /// </summary>
        public bool AlterProcedure 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterProcedure); }
        }

        /// <summary>
        /// Specifies whether an ALTER QUEUE event notification is used.
        /// </summary>
        public bool AlterQueue 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterQueue); }
        }

        /// <summary>
        /// Specifies whether an ALTER REMOTE SERVICE BINDING event notification is used.
        /// </summary>
        public bool AlterRemoteServiceBinding 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterRemoteServiceBinding); }
        }

        /// <summary>
        /// Specifies whether an ALTER ROLE event notification is used.
        /// </summary>
        public bool AlterRole 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterRole); }
        }

        /// <summary>
        /// Specifies whether an ALTER ROUTE event notification is used.
        /// </summary>
        public bool AlterRoute 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterRoute); }
        }

        /// <summary>
        /// Specifies whether an ALTER SCHEMA event notification is used.
        /// </summary>
        public bool AlterSchema 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterSchema); }
        }

        /// <summary>
        /// Specifies whether an ALTER SERVICE event notification is used.
        /// </summary>
        public bool AlterService 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterService); }
        }

        /// <summary>
        /// Specifies whether an ALTER TABLE event notification is used.
        /// </summary>
        public bool AlterTable 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterTable); }
        }

        /// <summary>
        /// Specifies whether an ALTER TRIGGER event notification is used.
        /// </summary>
        public bool AlterTrigger 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterTrigger); }
        }

        /// <summary>
        /// Specifies whether an ALTER USER event notification is used.
        /// </summary>
        public bool AlterUser 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterUser); }
        }

        /// <summary>
        /// Specifies whether an ALTER VIEW event notification is used.
        /// </summary>
        public bool AlterView 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterView); }
        }

        /// <summary>
        /// Specifies whether an ALTER XML SCHEMA COLLECTION event notification is used.
        /// </summary>
        public bool AlterXmlSchemaCollection 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.AlterXmlSchemaCollection); }
        }

        /// <summary>
        /// Specifies whether an BROKER QUEUE DISABLED event notification is used.
        /// </summary>
        public bool BrokerQueueDisabled 
        { 
            // BrokerQueueDisabled is a Service Broker event rather than a DDL statement. It is
            // still stored in the same bit array and indexed the same way.
            get { return m_storage.Get((int)DatabaseEventValues.BrokerQueueDisabled); }
        }

        /// <summary>
        /// Specifies whether an CREATE APPLICATION ROLE event notification is used.
        /// </summary>
        public bool CreateApplicationRole 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateApplicationRole); }
        }

        /// <summary>
        /// Specifies whether an CREATE ASSEMBLY event notification is used.
        /// </summary>
        public bool CreateAssembly 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateAssembly); }
        }

        /// <summary>
        /// Specifies whether an CREATE CERTIFICATE event notification is used.
        /// </summary>
        public bool CreateCertificate 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateCertificate); }
        }

        /// <summary>
        /// Specifies whether an CREATE CONTRACT event notification is used.
        /// </summary>
        public bool CreateContract 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateContract); }
        }

        /// <summary>
        /// Specifies whether an CREATE EVENT NOTIFICATION event notification is used.
        /// </summary>
        public bool CreateEventNotification 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateEventNotification); }
        }

        /// <summary>
        /// Specifies whether an CREATE FUNCTION event notification is used.
        /// </summary>
        public bool CreateFunction 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateFunction); }
        }

        /// <summary>
        /// Specifies whether an CREATE INDEX event notification is used.
        /// </summary>
        public bool CreateIndex 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateIndex); }
        }

        /// <summary>
        /// Specifies whether an CREATE MESSAGE TYPE event notification is used.
        /// </summary>
        public bool CreateMessageType 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateMessageType); }
        }

        /// <summary>
        /// Specifies whether an CREATE PARTITION FUNCTION event notification is used.
        /// </summary>
        public bool CreatePartitionFunction 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreatePartitionFunction); }
        }

        /// <summary>
        /// Specifies whether an CREATE PARTITION SCHEME event notification is used.
        /// </summary>
        public bool CreatePartitionScheme 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreatePartitionScheme); }
        }

        /// <summary>
        /// Specifies whether an CREATE PROCEDURE event notification is used.
        /// </summary>
        public bool CreateProcedure 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateProcedure); }
        }

        /// <summary>
        /// Specifies whether an CREATE QUEUE event notification is used.
        /// </summary>
        public bool CreateQueue 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateQueue); }
        }

        /// <summary>
        /// Specifies whether an CREATE REMOTE SERVICE BINDING event notification is used.
        /// </summary>
        public bool CreateRemoteServiceBinding 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateRemoteServiceBinding); }
        }

        /// <summary>
        /// Specifies whether an CREATE ROLE event notification is used.
        /// </summary>
        public bool CreateRole 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateRole); }
        }

        /// <summary>
        /// Specifies whether an CREATE ROUTE event notification is used.
        /// </summary>
        public bool CreateRoute 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateRoute); }
        }

        /// <summary>
        /// Specifies whether an CREATE SCHEMA event notification is used.
        /// </summary>
        public bool CreateSchema 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateSchema); }
        }

        /// <summary>
        /// Specifies whether an CREATE SERVICE event notification is used.
        /// </summary>
        public bool CreateService 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateService); }
        }

        /// <summary>
        /// Specifies whether an CREATE STATISTICS event notification is used.
        /// </summary>
        public bool CreateStatistics 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateStatistics); }
        }

        /// <summary>
        /// Specifies whether an CREATE SYNONYM event notification is used.
        /// </summary>
        public bool CreateSynonym 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateSynonym); }
        }

        /// <summary>
        /// Specifies whether an CREATE TABLE event notification is used.
        /// </summary>
        public bool CreateTable 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateTable); }
        }

        /// <summary>
        /// Specifies whether an CREATE TRIGGER event notification is used.
        /// </summary>
        public bool CreateTrigger 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateTrigger); }
        }

        /// <summary>
        /// Specifies whether an CREATE TYPE event notification is used.
        /// </summary>
        public bool CreateType 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateType); }
        }

        /// <summary>
        /// Specifies whether an CREATE USER event notification is used.
        /// </summary>
        public bool CreateUser 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateUser); }
        }

        /// <summary>
        /// Specifies whether an CREATE VIEW event notification is used.
        /// </summary>
        public bool CreateView 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateView); }
        }

        /// <summary>
        /// Specifies whether an CREATE XML INDEX event notification is used.
        /// </summary>
        public bool CreateXmlIndex 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateXmlIndex); }
        }

        /// <summary>
        /// Specifies whether an CREATE XML SCHEMA COLLECTION event notification is used.
        /// </summary>
        public bool CreateXmlSchemaCollection 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.CreateXmlSchemaCollection); }
        }

        /// <summary>
        /// Specifies whether an DENY DATABASE event notification is used.
        /// </summary>
        public bool DenyDatabase
        { 
            // Deny, Grant and Revoke database events each have a separate bit. Setting one says
            // nothing about the others.
            get { return m_storage.Get((int)DatabaseEventValues.DenyDatabase); }
        }

        /// <summary>
        /// Specifies whether an DROP APPLICATION ROLE event notification is used.
        /// </summary>
        public bool DropApplicationRole 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropApplicationRole); }
        }

        /// <summary>
        /// Specifies whether an DROP ASSEMBLY event notification is used.
        /// </summary>
        public bool DropAssembly 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropAssembly); }
        }

        /// <summary>
        /// Specifies whether an DROP CERTIFICATE event notification is used.
        /// </summary>
        public bool DropCertificate 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropCertificate); }
        }

        /// <summary>
        /// Specifies whether an DROP CONTRACT event notification is used.
        /// </summary>
        public bool DropContract 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropContract); }
        }

        /// <summary>
        /// Specifies whether an DROP DATABASE event notification is used.
        /// </summary>
        public bool DropDatabase 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropDatabase); }
        }

        /// <summary>
        /// Specifies whether an DROP EVENT NOTIFICATION event notification is used.
        /// </summary>
        public bool DropEventNotification 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropEventNotification); }
        }

        /// <summary>
        /// Specifies whether an DROP FUNCTION event notification is used.
        /// </summary>
        public bool DropFunction 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropFunction); }
        }

        /// <summary>
        /// Specifies whether an DROP INDEX event notification is used.
        /// </summary>
        public bool DropIndex 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropIndex); }
        }

        /// <summary>
        /// Specifies whether an DROP MESSAGE TYPE event notification is used.
        /// </summary>
        public bool DropMessageType 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropMessageType); }
        }

        /// <summary>
        /// Specifies whether an DROP PARTITION FUNCTION event notification is used.
        /// </summary>
        public bool DropPartitionFunction 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropPartitionFunction); }
        }

        /// <summary>
        /// Specifies whether an DROP PARTITION SCHEME event notification is used.
        /// </summary>
        public bool DropPartitionScheme 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropPartitionScheme); }
        }

        /// <summary>
        /// Specifies whether an DROP PROCEDURE event notification is used.
        /// </summary>
        public bool DropProcedure 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropProcedure); }
        }

        /// <summary>
        /// Specifies whether an DROP QUEUE event notification is used.
        /// </summary>
        public bool DropQueue 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropQueue); }
        }

        /// <summary>
        /// Specifies whether an DROP REMOTE SERVICE BINDING event notification is used.
        /// </summary>
        public bool DropRemoteServiceBinding 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropRemoteServiceBinding); }
        }

        /// <summary>
        /// Specifies whether an DROP ROLE event notification is used.
        /// </summary>
        public bool DropRole 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropRole); }
        }

        /// <summary>
        /// Specifies whether an DROP ROLE MEMBER event notification is used.
        /// </summary>
        public bool DropRoleMember 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropRoleMember); }
        }

        /// <summary>
        /// Specifies whether an DROP ROUTE event notification is used.
        /// </summary>
        public bool DropRoute 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropRoute); }
        }

        /// <summary>
        /// Specifies whether an DROP SCHEMA event notification is used.
        /// </summary>
        public bool DropSchema 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropSchema); }
        }

        /// <summary>
        /// Specifies whether an DROP SERVICE event notification is used.
        /// </summary>
        public bool DropService 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropService); }
        }

        /// <summary>
        /// Specifies whether an DROP STATISTICS event notification is used.
        /// </summary>
        public bool DropStatistics 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropStatistics); }
        }

        /// <summary>
        /// Specifies whether an DROP SYNONYM event notification is used.
        /// </summary>
        public bool DropSynonym 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropSynonym); }
        }

        /// <summary>
        /// Specifies whether an DROP TABLE event notification is used.
        /// </summary>
        public bool DropTable 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropTable); }
        }

        /// <summary>
        /// Specifies whether an DROP TRIGGER event notification is used.
        /// </summary>
        public bool DropTrigger 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropTrigger); }
        }

        /// <summary>
        /// Specifies whether an DROP TYPE event notification is used.
        /// </summary>
        public bool DropType 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropType); }
        }

        /// <summary>
        /// Specifies whether an DROP USER event notification is used.
        /// </summary>
        public bool DropUser 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropUser); }
        }

        /// <summary>
        /// Specifies whether an DROP VIEW event notification is used.
        /// </summary>
        public bool DropView 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropView); }
        }

        /// <summary>
        /// Specifies whether an DROP XML SCHEMA COLLECTION event notification is used.
        /// </summary>
        public bool DropXmlSchemaCollection 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.DropXmlSchemaCollection); }
        }

        /// <summary>
        /// Specifies whether an GRANT DATABASE event notification is used.
        /// </summary>
        public bool GrantDatabase 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.GrantDatabase); }
        }

        /// <summary>
        /// Specifies whether an QUEUE ACTIVATION event notification is used.
        /// </summary>
        public bool QueueActivation 
        { 
            // QueueActivation is stored like every other flag. Its index comes from its position
            // value in DatabaseEventValues.
            get { return m_storage.Get((int)DatabaseEventValues.QueueActivation); }
        }

        /// <summary>
        /// Specifies whether an REVOKE DATABASE event notification is used.
        /// </summary>
        public bool RevokeDatabase 
        { 
            get { return m_storage.Get((int)DatabaseEventValues.RevokeDatabase); }
        }

        /// <summary>
        /// Specifies whether an UPDATE STATISTICS event notification is used.
        /// </summary>
        public bool UpdateStatistics  
        { 
            get { return m_storage.Get((int)DatabaseEventValues.UpdateStatistics); }
        }

    }
}
