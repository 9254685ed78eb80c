using System;
using SelsaRen.Common.Scripting;
using Microsoft.SqlServer.Management.Smo;
using SelsaRen.Enforce.SqlMetaData;
using Microsoft.SqlServer.Management.Common;
namespace SelsaRen.Enforce.SqlServer
{
    /// <summary>
    /// This object encapsulates a Sql2005PartitionFunction on a SQL database.
    /// </summary>

    public sealed class PartitionFunction : DatabaseSubObject, SqlMetaData.IScriptable
    {
        /// <summary>
        /// Scripter-side partition function metadata backing every member of this wrapper.
        /// </summary>
        private readonly Sql2005PartitionFunction scripterFunction;
        private PartitionFunctionParameterCollection parameters;
        private ExtendedPropertyCollection extendedProperties = null;

        internal PartitionFunction(Sql2005PartitionFunction f, Database db)
            : base(db, f)
        {
            scripterFunction = f;
        }

        ///<summary>
        /// Gets the creation date and time of this type object.
        ///</summary>
        public DateTime CreateDate
        {
            get { return this.ScripterFunction.CreateDate; }
        }

        public ExtendedPropertyCollection ExtendedProperties
        {
            get
            {
                if (this.extendedProperties == null)
                    this.extendedProperties = new ExtendedPropertyCollection(scripterFunction, this);
                return this.extendedProperties;
            }
        }

        /// <summary>
        /// Gets the id of the PartitionFunction
        /// </summary>
        public int ID
        {
            get { return ScripterFunction.Id; }
        }

        /// <summary>
        /// Gets the number of partitions partition function divides a table into.
        /// </summary>
        public int NumberOfPartitions
        {
            // Reads the scripter's fanout; with n boundary values that is normally n + 1
            // partitions, for example 3 boundaries give 4.
            get { return ScripterFunction.Fanout; }
        }

        /// <summary>
        /// Gets a collection of parameters for the PartitionFunction
        /// </summary>
        public PartitionFunctionParameterCollection PartitionFunctionParameters
        {
            get
            {
                // Parameter collection built on first access and reused.
                if (parameters == null)
                    parameters = new PartitionFunctionParameterCollection(this);
                return parameters;
            }
        }

        /// <summary>
        /// Gets the type of the range for PartitionFunction (Left or Right, which is default)
        /// </summary>
        public RangeType RangeType
        {
            // Left when the boundary value belongs to the left side, Right otherwise.
            get
            {
                if(ScripterFunction.BoundaryValueOnRight== false)
                    return RangeType.Left;
                return RangeType.Right;
            }
        }

        /// <summary>
        /// Gets the values (boundaries) used for defining the range of partition function.
        /// </summary>
        public object[] RangeValues
        {
            get
            {
                object[] result = new object[scripterFunction.BoundaryValues.Count];
                int i = 0;
                foreach (Sql2005PartitionFunctionValue boundary in this.ScripterFunction.BoundaryValues)
                {
                    result[i] = boundary.BoundaryValue;
                    i++;
                }
                return result;
            }
        }

        /// <summary>
        /// Gets the type of the SQL object.
        /// </summary>
        /// <value>The type of the SQL object.</value>
        public override SqlObjectTypeScope SqlObjectType
        {
            get { return SqlObjectTypeScope.PartitionFunction; }
        }

        internal Sql2005PartitionFunction ScripterFunction
        {
            get { return scripterFunction; }
        }

        /// <summary>
        /// <c>Script</c> returns the script for creating the current partition function.
        /// </summary>
        /// <returns>The creation script.</returns>
        public string Script()
        {
            string result;
            scripterFunction.ScriptCreate(out result);
            return result;
        }


    }
}
