using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.SqlServer.Broker
{
	/// <summary>
	/// Represents a Service Broker queue, which stores the messages of the services bound to it.
	/// </summary>
	public sealed class ServiceQueue : BrokerObjectBase
	{
		private readonly SelsaRen.Common.Scripting.Sql2005Queue scripterQueue;

		private readonly ServiceBroker broker;

		private EventNotificationCollection eventNotifications;

		internal ServiceQueue(SelsaRen.Common.Scripting.Sql2005Queue q, ServiceBroker b)
			: base(b.Server, q)
		{
			this.scripterQueue = q;
			this.broker = b;
		}

		/// <summary>
		/// Gets the event notifications defined on the queue.
		/// </summary>
		public EventNotificationCollection EventNotifications
		{
			get
			{
				if (this.eventNotifications == null)
				{
					this.eventNotifications = new EventNotificationCollection(this);
				}
				return this.eventNotifications;
			}
		}

		/// <summary>
		/// Gets the queue ID.
		/// </summary>
		public int ID
		{
			get { return this.scripterQueue.Id; }
		}

		/// <summary>
		/// Gets the schema of the queue.
		/// </summary>
		public string Schema
		{
			get { return this.scripterQueue.SchemaName; }
		}

		/// <summary>
		/// Gets the Service Broker of the database that owns the queue.
		/// </summary>
		public ServiceBroker Parent
		{
			get { return this.broker; }
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get { return this.broker.Parent; }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.Queue; }
		}
	}

	/// <summary>
	/// Defines a collection of Service Broker queues.
	/// </summary>
	public sealed class ServiceQueueCollection : SqlObjectsBase<ServiceQueue>
	{
		private readonly ServiceBroker parent;

		internal ServiceQueueCollection(ServiceBroker broker)
		{
			this.parent = broker;
			foreach (SelsaRen.Common.Scripting.Sql2005Queue queue in broker.Parent.Scripter.Queues)
			{
				this.Add(new ServiceQueue(queue, broker));
			}
		}

		public ServiceBroker Parent
		{
			get { return this.parent; }
		}
	}

	/// <summary>
	/// Represents a Service Broker route: where messages for a remote service are sent.
	/// </summary>
	public sealed class ServiceRoute : BrokerObjectBase
	{
		private readonly SelsaRen.Common.Scripting.Sql2005Route scripterRoute;

		private readonly ServiceBroker broker;

		internal ServiceRoute(SelsaRen.Common.Scripting.Sql2005Route r, ServiceBroker b)
			: base(b.Server, r)
		{
			this.scripterRoute = r;
			this.broker = b;
		}

		public string Address
		{
			get { return this.scripterRoute.Address; }
		}

		public string BrokerInstance
		{
			get { return this.scripterRoute.BrokerInstance; }
		}

		public int ID
		{
			get { return this.scripterRoute.Id; }
		}

		public string MirrorAddress
		{
			get { return this.scripterRoute.MirrorAddress; }
		}

		public string Owner
		{
			get { return this.scripterRoute.Owner; }
		}

		public string RemoteService
		{
			get { return this.scripterRoute.RemoteServiceName; }
		}

		public ServiceBroker Parent
		{
			get { return this.broker; }
		}

		protected override RuledObjectBase ParentSqlObject
		{
			get { return this.broker.Parent; }
		}

		public override SqlObjectTypeScope SqlObjectType
		{
			get { return SqlObjectTypeScope.Route; }
		}
	}

	/// <summary>
	/// Defines a collection of Service Broker routes.
	/// </summary>
	public sealed class ServiceRouteCollection : SqlObjectsBase<ServiceRoute>
	{
		private readonly ServiceBroker parent;

		internal ServiceRouteCollection(ServiceBroker broker)
		{
			this.parent = broker;
			foreach (SelsaRen.Common.Scripting.Sql2005Route route in broker.Parent.Scripter.Routes)
			{
				this.Add(new ServiceRoute(route, broker));
			}
		}

		public ServiceBroker Parent
		{
			get { return this.parent; }
		}
	}
}
