/*
 * Exposes one SMO server endpoint as a rule-checkable object. Every property reads straight from
 * the wrapped SMO endpoint, and Script renders it with GetSqlScript. Both Parent and the
 * rule-engine parent resolve to the owning Server.
 */
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Smo;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class Endpoint : SqlServerSubObject, SqlMetaData.IScriptable
    {
        private readonly Microsoft.SqlServer.Management.Smo.Endpoint smoEndpoint;

        /// <summary>
        /// The base receives the endpoint name and the SMO object's string form. The SMO object
        /// itself is kept and read on every property access.
        /// </summary>
        internal Endpoint(Microsoft.SqlServer.Management.Smo.Endpoint ep, Server s)
            : base(s, ep.Name, ep.ToString())
        {
            smoEndpoint = ep;
        }

        #region Public members
        public EndpointState EndpointState
        {
            get { return smoEndpoint.EndpointState; }
        }

        public EndpointType EndpointType
        {
            get { return smoEndpoint.EndpointType; }
        }

        public int ID
        {
            get { return smoEndpoint.ID; }
        }

        public bool IsAdminEndpoint
        {
            get { return smoEndpoint.IsAdminEndpoint; }
        }

        public string Owner
        {
            get { return smoEndpoint.Owner; }
        }

        public Server Parent
        {
            get { return Server; }
        }

        public ProtocolType ProtocolType
        {
            get { return smoEndpoint.ProtocolType; }
        }

        public string Script()
        {
            return GetSqlScript(smoEndpoint);
        }
        #endregion

        #region Internal members

        /// <summary>
        /// The key is the bare endpoint name, with no parent prefix added.
        /// </summary>
        internal override string Key
        {
            get { return Name; }
        }

        #endregion

        /// <summary>
        /// Rules climb from an endpoint directly to the server, with no database level in between.
        /// </summary>
        protected override RuledObjectBase ParentSqlObject
        {
            get { return Server; }
        }

        #region Public members

        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.Endpoint; }
        }

        #endregion

    }
}
