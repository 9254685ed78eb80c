/*
 * Gathers event notifications from a scripter's list and splits them by owner. The database
 * constructor takes those with no parent. The queue constructor takes those whose parent is a
 * queue with a matching ID.
 */
using SelsaRen.Common.Scripting;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.SqlServer.Broker;

namespace SelsaRen.Enforce.SqlServer
{
    public sealed class EventNotificationCollection : SqlObjectsBase<EventNotification>
    {
        private readonly SqlServerSubObject parent;
        #region Internal members
        internal EventNotificationCollection(Database db)
        {
            parent = db;

            foreach (Sql2005EventNotification en in db.Scripter.EventNotifications)
            {
                // A null parent marks a database-level notification; queue-scoped ones are left
                // for the queue constructor.
                if (en.Parent == null)
                {
                    Add(new EventNotification(en, db));
                }
            }
        }

        internal EventNotificationCollection(ServiceQueue queue)
        {
            parent = queue;
            foreach (
                Sql2005EventNotification en in
                    queue.Parent.Parent.Scripter.EventNotifications)
            {
                // Notifications whose parent is not a Sql2005Queue are skipped. The ID comparison
                // then ties each remaining one to this specific queue.
                Sql2005Queue parentQueue = en.Parent as Sql2005Queue;
                if (parentQueue != null)
                {
                    if (parentQueue.Id == queue.ID)
                    {
                        Add(new EventNotification(en, queue));
                    }
                }
            }
        }

        #endregion

        #region Public members

        public SqlServerSubObject Parent
        {
            get { return parent; }
        }

        #endregion

    }
}
