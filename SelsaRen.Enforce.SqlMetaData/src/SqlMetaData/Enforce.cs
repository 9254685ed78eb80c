using System.Collections.Generic;
using System.Text;
using SelsaRen.Enforce.SqlServer;

namespace SelsaRen.Enforce.SqlMetaData
{
    /// <summary>
    /// The run context that compiled conditions see (the connected server, the object under check
    /// and its rule), and the names the results show for objects.
    /// </summary>
    public class Enforce
    {
        private static Server server;
        private static IRuledObjectBase activeObject;
        private static IRuleProvider activeRule;
        private static bool useDefaultSchemaQualification;

        /// <summary>
        /// The server last connected to.
        /// </summary>
        public static Server Server
        {
            get { return server; }
            internal set { server = value; }
        }

        /// <summary>
        /// The object under check, null between runs.
        /// </summary>
        public static IRuledObjectBase ActiveObject
        {
            get { return activeObject; }
        }

        /// <summary>
        /// The rule being run, null between runs.
        /// </summary>
        public static IRuleProvider ActiveRule
        {
            get { return activeRule; }
        }

        /// <summary>
        /// Whether names show the default schema (dbo) too.
        /// </summary>
        public static bool UseDefaultSchemaQualification
        {
            get { return useDefaultSchemaQualification; }
            set { useDefaultSchemaQualification = value; }
        }

        protected static void Initialize(IRuledObjectBase anActiveObject, IRuleProvider anActiveRule)
        {
            activeObject = anActiveObject;
            activeRule = anActiveRule;
        }

        /// <summary>
        /// The DDL script of an object, empty for one that has none.
        /// </summary>
        public static string GetDdlScript(IRuledObjectBase obj)
        {
            IScriptable scriptable = obj as IScriptable;
            return scriptable == null ? string.Empty : scriptable.Script();
        }

        protected static IRuledObjectBase GetParentForSqlObjectInternal(IRuledObjectBase obj)
        {
            return obj == null ? null : obj.GetParent();
        }

        /// <summary>
        /// The names of the object and its parents from the top, separated by backslashes.
        /// </summary>
        protected static string GetPathForObjectInternal(IRuledObjectBase obj)
        {
            List<string> names = new List<string>();
            for (IRuledObjectBase o = obj; o != null; o = o.GetParent())
                names.Insert(0, GetDisplayNameInternal(o, false));
            return string.Join("\\", names.ToArray());
        }

        /// <summary>
        /// The object's name; with useParentForSubObjects, a part of an object (column, index...)
        /// is named after its owner too, e.g. dbo.Orders.Id.
        /// </summary>
        protected static string GetDisplayNameInternal(IRuledObjectBase obj, bool useParentForSubObjects)
        {
            RuledObjectBase ruled = obj as RuledObjectBase;
            if (ruled == null)
                return obj.ToString();
            StringBuilder sb = new StringBuilder();
            IRuledObjectBase parent = ruled.GetParent();
            if (useParentForSubObjects && parent != null
                && parent.SqlObjectType != SqlObjectTypeScope.Server && parent.SqlObjectType != SqlObjectTypeScope.Database)
            {
                sb.Append(GetDisplayNameInternal(parent, true));
                sb.Append('.');
            }
            ruled.GetDisplayName(sb);
            return sb.ToString();
        }

        protected static string GetNameForGridInternal(RuledObjectBase obj)
        {
            return GetDisplayNameInternal(obj, false);
        }
    }
}
