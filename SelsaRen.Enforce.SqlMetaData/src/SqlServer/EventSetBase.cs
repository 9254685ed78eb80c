/*
 * Holds a set of enum members as a bit array, with one bit per member, indexed by the member's
 * integer value. Parse turns names into bits, FitsMask tests set inclusion, and ToString lists the
 * members that are set.
 */
using System;
using System.Text;
using System.Collections;

namespace SelsaRen.Enforce.SqlServer
{
    public abstract class EventSetBase
    {
        internal readonly BitArray m_storage;
        private readonly Type baseEnum;
        /// <summary>
        /// Throws ArgumentException for a non-enum type. The bit count equals the number of enum
        /// values, so member values must run from 0 to count-1 for every member to fit.
        /// </summary>
        internal EventSetBase(Type enumType)
        {
            if (!enumType.IsEnum)
            {
                throw new ArgumentException();
            }
            baseEnum = enumType;
            m_storage = new BitArray(Enum.GetValues(enumType).Length);
        }
        /// <summary>
        /// Example: "ALTER_TABLE" becomes "ALTERTABLE" and is matched case-insensitively. An
        /// unknown name makes Enum.Parse throw ArgumentException. A value beyond the bit range
        /// throws ArgumentOutOfRangeException, which derives from ArgumentException. Both are
        /// swallowed and no bit is set.
        /// </summary>
        internal void Parse(string eventName)
        {
            try
            {
                int elem = (int)Enum.Parse(baseEnum, eventName.Replace("_", ""), true);
                m_storage[elem] = true;
            }
            catch (ArgumentException)
            {

            }
        }
        /// <summary>
        /// Returns true when every bit set in mask is also set here. Example: mask {1,3} against
        /// {1,2,3} gives true; against {1,2} it gives false at bit 3. Sizes must match or
        /// ArgumentException is thrown.
        /// </summary>
        internal bool FitsMask(EventSetBase mask)
        {
            if (mask.NumberOfElements != NumberOfElements)
            {
                throw new ArgumentException();
            }
            for (int i = 0; i < mask.NumberOfElements; i++)
            {
                if (mask.m_storage[i] && !m_storage[i])
                {
                    return false;
                }
            }
            return true;
        }
        #region Internal members
        internal int NumberOfElements
        {
            get { return m_storage.Length; }
        }
        internal BitArray Storage
        {
            get { return m_storage; }
        }
        #endregion

        /// <summary>
        /// Produces "TypeName: A, B" with names in bit order; an empty set gives just "TypeName: ".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append((this.GetType().Name) + ": ");
            bool bFirst = true;
            for (int i = 0; i < this.Storage.Count; i++)
            {
                if (this.Storage[i])
                {
                    if (bFirst)
                    {
                        bFirst = false;
                    }
                    else
                    {
                        sb.Append(", ");
                    }
                    sb.Append(Enum.GetName(baseEnum, i));
                }
            }
            return sb.ToString();
        }
    }
}
