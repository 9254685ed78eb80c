using System;
using SelsaRen.Enforce.SqlMetaData;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;

namespace SelsaRen.Enforce.Model
{
	/// <summary>
	/// Base class for all model items.
	/// </summary>
	[DefaultProperty("Name")]
    public abstract class ModelObject : IComparable
    {
        private Controller dc = Controller.Instance;

       
        /// <summary>
        /// -1 marks an item that has no row yet. Save replaces it with the row id.
        /// </summary>
        internal int id = Controller.NEW_ID;
        protected string name = string.Empty;
        
        internal ModelObject()
        {

        }
		#region --- public Props ---
		[Category("Basic")]
		[Description("Unique ID.")]
		[PropertyOrder(0)]
		[System.Xml.Serialization.XmlElement]
		public int ID
		{
			get
			{
				return id;
			}
		}
		
		[Category("Basic")]
		[Description("Unique name.")]
		[PropertyOrder(5)]
		[Editor(typeof(SelsaRen.Enforce.Model.SingleLineTextPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public virtual string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		[Browsable(false)]
		public string Key
		{
			get
			{
				return Name;
			}
		}
		#endregion
		#region --- methods ---
        internal abstract void Load(DataRow row);

		/// <summary>
		/// Save item to project datasource.
		/// </summary>
		internal abstract void Save(DataSet ds);
		
	
		public override string ToString()
		{
			return name;
		}

        public int CompareTo(Object obj)
        {
            // Orders by Key, which is the name, using a culture-sensitive string comparison.
            // Passing anything that is not a ModelObject throws.
            return Key.CompareTo(((ModelObject)obj).Key);
        }
		#endregion

	}

	/// <summary>
	/// Base class for all model collections.
	/// </summary>
	public abstract class ModelCollection<TKey, TItem> : KeyedCollection<string, TItem>
	{
		protected Controller dc = Controller.Instance;

        internal ModelCollection()
        {
        }

        protected override string GetKeyForItem(TItem item)
        {
            // The key is the item's Name, so a rename must go through ChangeItemKey or lookups by
            // the new name will fail.
            return (item as ModelObject).Key;
        }

        /// <summary>
		/// Return item which is stored under
		/// aName index. 
		/// </summary>
		/// <param name="aName"></param>
		/// <returns>Item or null</returns>
		/// <remarks>This routine does not throw, so
		/// no need for exceptioin handling.
		/// </remarks>
		public TItem GetByName(string aName)
		{
			// A missing name returns default(TItem), which is null for reference types, instead of
			// throwing.
			if(Contains(aName))
				return this[aName];
		
			return default(TItem);
		}

		public abstract TItem NewItem{get;}

		/// <summary>
		/// Load collection from project datasource.
		/// </summary>
		/// <param name="ds"></param>
		internal abstract void Load(DataSet ds);

		/// <summary>
		///  Save collection to project datasource.
		/// </summary>
		/// <param name="ds"></param>
		internal abstract void Save(DataSet ds);
        
        
        /// <summary>
        /// Update Key of renamed objects
        /// </summary>
        /// <param name="item"></param>
        /// <param name="newKey"></param>
        internal void ChangeItemKey(TItem item, string newKey)
        {
            // Exposes the protected KeyedCollection method to the assembly. It throws
            // ArgumentException when newKey is already in use.
            base.ChangeItemKey(item, newKey);
        }

	}
}
