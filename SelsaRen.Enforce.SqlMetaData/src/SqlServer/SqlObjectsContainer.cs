/*
 * Provides the shared storage behind the metadata collections. An internal keyed collection
 * indexes items by their Key, and the abstract base wraps it, creating it on first use, to offer
 * positional and key lookup, membership tests, enumeration and copying. Items enter only through
 * the internal Add, which derived collections call from their constructors.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace SelsaRen.Enforce.SqlServer
{
    internal class SqlObjectsContainer<T> : KeyedCollection<string, T> where T : SqlServerSubObject
    {
        /// <summary>
        /// Items are indexed by item.Key. KeyedCollection rejects a second item with an existing
        /// key, so two objects sharing a Key cannot both be added to one collection.
        /// </summary>
        protected override string GetKeyForItem(T item)
        {
            return item.Key;
        }
    }

    public abstract class SqlObjectsBase<T> : ICollection, IEnumerable<T> where T : SqlServerSubObject
    {
        private SqlObjectsContainer<T> dbObjectsContainer;
        protected internal SqlObjectsBase()
        {
        }
        private SqlObjectsContainer<T> dbObjects
        {
            get
            {
                if (dbObjectsContainer == null)
                    dbObjectsContainer = new SqlObjectsContainer<T>();
                return dbObjectsContainer;
            }
        }
        protected void Clear()
        {
            dbObjects.Clear();
        }
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return dbObjects.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return dbObjects.GetEnumerator();
        }

        internal void Add(T item)
        {
            dbObjects.Add(item);
        }

        public T this[int index]
        {
            get
            {
                return dbObjects[index];
            }
        }
        public T this[string name]
        {
            // A missing name yields null instead of the KeyNotFoundException the underlying keyed
            // indexer would throw.
            get { return dbObjects.Contains(name) ? dbObjects[name] : null; }
        }
        public bool Contains(string key)
        {
            return dbObjects.Contains(key);
        }
        public bool Contains(T item)
        {
            return dbObjects.Contains(item);
        }

        public int Count
        {
            get { return dbObjects.Count; }
        }
        public void CopyTo(ref T[] array)
        {
            // The caller's array is resized to exactly Count, so it may be reallocated or
            // truncated before items are copied in order. For example, a 10-slot array passed for
            // 3 items comes back with 3 slots.
            Array.Resize<T>(ref array, this.Count);
            for (int x = 0; x < this.Count; x++)
                array.SetValue(this[x], x);

        }
        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)dbObjects).CopyTo(array, index);
        }
        bool ICollection.IsSynchronized
        {
            get { return false; }
        }
        object ICollection.SyncRoot
        {
            get { return (dbObjects as ICollection).SyncRoot; }
        }

        public override string ToString()
        {
            return string.Format("Collection: {0} item(s).", this.Count);
        }
    }
}
