/*
 * Stores a permission set as a fixed-length BitArray in which bit i means permission code i.
 * Subclasses turn codes into names through PermissionEnumToString. The base supports copying,
 * overlap tests between sets of the same type, bit-by-bit equality and a comma-separated text
 * form.
 */
using System;
using System.Collections;
using System.Text;
using Microsoft.SqlServer.Management.Common;

namespace SelsaRen.Enforce.SqlServer
{
	/// <summary>
	/// base class for ObjectPermissionSet and SqlPermissionSet
	/// </summary>
	public abstract class PermissionSetBase
    {
        private readonly System.Collections.BitArray m_storage;
		#region abstract method
		internal abstract string PermissionEnumToString(int permCode);
		#endregion

		#region constructors
		internal PermissionSetBase(int numberOfElements)
		{
            m_storage = new BitArray(numberOfElements);
		}

		/// <summary>
		/// Cloning the bits means later changes to either set do not affect the other.
		/// </summary>
		internal PermissionSetBase(PermissionSetBase permissionSetBase)
		{
            m_storage = (BitArray)permissionSetBase.m_storage.Clone();
		}
		#endregion

		#region internal methods
		/// <summary>
		/// Appends the names of set bits in ascending code order, separated by ", ", and returns
		/// whether any were written. Example: bits 1 and 4 set append name(1), then ", ", then
		/// name(4), and return true. An empty set appends nothing and returns false.
		/// </summary>
		internal bool AddPermissionList(StringBuilder sb)
		{
			bool isFirst = true;
			for(int i = 0; i < m_storage.Count; i++)
			{
				if(m_storage[i])
				{
					if(isFirst == true)
						isFirst = false;
					else
						sb.Append(", ");

					sb.Append(PermissionEnumToString(i));
				}
			}

			return !isFirst;
		}
		internal bool IsOverlappedWith(PermissionSetBase anotherSet)
		{
			if(anotherSet == null)
			{
				throw new ArgumentNullException();
			}

			// Overlap is defined only between sets of exactly the same runtime type. A different
			// subclass raises InvalidArgumentException.
			if(false == this.GetType().Equals(anotherSet.GetType()))
			{
				throw new InvalidArgumentException();
			}

			// The loop runs over this set's length, so anotherSet must have at least as many bits
			// or the indexing throws.
			for(int i = 0; i < this.NumberOfElements; i++)
			{
				if(m_storage[i] && anotherSet.m_storage[i])
					return true;
			}

			return false;
		}
		internal int NumberOfElements {
			get { return m_storage.Length; }
		}
		internal BitArray Storage
		{
            get
            {
                return m_storage;
            }
        }
		#endregion

		#region public methods
		public override bool Equals(object obj)
		{
			if(null == obj)
				return false;

			if(this.GetType() != obj.GetType())
				return false;

			PermissionSetBase ps = obj as PermissionSetBase;

			// Two sets of the same runtime type are equal when every bit up to this set's length
			// matches.
			for(int i = 0; i < this.NumberOfElements; i++)
			{
				if(this.m_storage[i] != ps.m_storage[i]) 
					return false;
			}

			return true;
		}
		public override int GetHashCode()
		{
            return m_storage.GetHashCode();
		}
		/// <summary>
		/// An empty set gives an empty string.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			AddPermissionList(sb);
			return sb.ToString();
		}
		#endregion
	}
}
