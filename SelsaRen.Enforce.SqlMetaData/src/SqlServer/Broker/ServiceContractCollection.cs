using SelsaRen.Common.Scripting;

namespace SelsaRen.Enforce.SqlServer.Broker
{
    /// <summary>
    /// Holds one ServiceContract per contract the scripter reports, in the order the scripter
    /// returns them.
    /// </summary>
    public sealed class ServiceContractCollection : SqlObjectsBase<ServiceContract>
    {
        private readonly ServiceBroker parent;

        /// <summary>
        /// Create an instance of the ServiceContractCollection class
        /// </summary>
        /// <param name="b">ServiceBroker object.</param>
        internal ServiceContractCollection(ServiceBroker b)
        {
            parent = b;

            // Every contract is wrapped at construction; no filtering, so system contracts are
            // included, and an empty scripter list gives an empty collection.
            foreach (Sql2005Contract contract in b.Parent.Scripter.Contracts)
            {
                Add(new ServiceContract(contract, b));
            }
        }

        /// <summary>
        /// The parent ServiceBroker object.
        /// </summary>
        public ServiceBroker Parent
        {
            get
            {
                return parent;
            }
        }
    }
}
