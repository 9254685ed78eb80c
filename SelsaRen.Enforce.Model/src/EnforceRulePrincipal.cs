/*
 * Models one checking rule. It holds the rule's name and GUID, links to its object type, category
 * and severity, a condition script with its language, and one flag per SQL Server version.
 * LoadFromProject fills the fields from a DsRulebase RuleRow and resolves IDs through the
 * project's lookup collections. Save writes them back, and adds the row and reads back its ID when
 * the rule is new. The collection that Name and IsActive report to is always the controller's rule
 * list. During evaluation the helper methods raise OnViolation or OnPass, using the Result notes
 * as the default message. Clone produces a copy with a new identity; MultiClone keeps the
 * identity.
 */
using System;
using System.Data;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;
using SelsaRen.Enforce.ScriptingHost;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Common.UI.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.CodeDom.Compiler;

namespace SelsaRen.Enforce.Model
{
    [TypeConverter(typeof(PropertySorter))]
	public class EnforceRulePrincipal : ModelObject, IRuleProvider, ICloneable
	{
        public const int MAX_RULE_NAME_LENGHT =64;

        #region --- private vars ---
        
		protected global::System.Guid _guid = global::System.Guid.Empty;
		protected string _description = string.Empty;
		protected string _advice = string.Empty;
        /// <summary>
        /// Scopes checked by a rule whose object type is MultiObject. They are stored in rule_multi
        /// as numbers, each followed by a space, so scopes 3 and 7 are stored as "3 7 ".
        /// </summary>
        public List<SqlObjectTypeScope> MultiObjects = new List<SqlObjectTypeScope>();
		protected string _condition = string.Empty;
		protected Category _category;
		protected SqlObjectType _objectType;
		protected SeverityModel _severity;
		protected bool _isActive;
        protected uint _impact;
		protected ResultsetItem _result;
        private int m_iObjectsCount;
		protected bool _isChecked;
		/// <summary>
		/// Every version flag starts as true, so a rule built in code applies to all versions until
		/// a flag is cleared or a row is loaded.
		/// </summary>
		protected bool _mssql70 = true;
        protected bool _mssql2000 = true;
        protected bool _mssql2005 = true;
        protected bool _mssql2008 = true;
        protected bool _mssql2008R2 = true;
        protected bool _mssql2012 = true;
        protected bool _mssql2014 = true;
        protected bool _mssql2016 = true;
        protected bool _mssqlvNext = true;
		/// <summary>
		/// Both dates default to construction time. LoadFromProject and Clone overwrite them.
		/// </summary>
		protected DateTime _dateCreated = DateTime.Now;
		protected DateTime _dateUpdated = DateTime.Now;		
        private ConditionLanguage m_ScriptLang = ConditionLanguage.CSharp;
		private IResultsetItemProvider m_ResultsetItem;
		private IRuledObjectBase m_ActiveObject;
		private IExecutor m_Executor;
		
        /// <summary>
        /// Looked up on every access instead of being cached in a field.
        /// </summary>
        protected Controller dc
        {
            get
            {
                return Controller.Instance;
            }
        }
		#endregion
        #region --- public Props ---
        public int ObjectsCount
        {
            get
            {
                return m_iObjectsCount;
            }
            set
            {
                m_iObjectsCount = value;
            }
        }
        public bool MSSQL7
        {
            get
            {
                return _mssql70;
            }
            set
            {
                _mssql70 = value;
            }
        }
        public bool MSSQL2000
        {
            get
            {
                return _mssql2000;
            }
            set
            {
                _mssql2000 = value;
            }
        }
        public bool MSSQL2005
        {
            get
            {
                return _mssql2005;
            }
            set
            {
                _mssql2005 = value;
            }
        }
        public bool MSSQL2008
        {
            get
            {
                return _mssql2008;
            }
            set
            {
                _mssql2008 = value;
            }
        }
        public bool MSSQL2008R2
        {
            get
            {
                return _mssql2008R2;
            }
            set
            {
                _mssql2008R2 = value;
            }
        }
        public bool MSSQL2012
        {
            get
            {
                return _mssql2012;
            }
            set
            {
                _mssql2012 = value;
            }
        }
        public bool MSSQL2014
        {
            get
            {
                return _mssql2014;
            }
            set
            {
                _mssql2014 = value;
            }
        }
        public bool MSSQL2016
        {
            get
            {
                return _mssql2016;
            }
            set
            {
                _mssql2016 = value;
            }
        }
        public bool MSSQLvNext
        {
            get
            {
                return _mssqlvNext;
            }
            set
            {
                _mssqlvNext = value;
            }
        }
		public bool IsChecked
		{
			get
			{
				return _isChecked;
			}
			set
			{
				_isChecked = value;
			}
		}
        /// <summary>
        /// Always the controller's rule list, whichever collection the rule was created for. Name
        /// and IsActive report changes to it.
        /// </summary>
        protected EnforceRulePrincipals Owner
        {
            get
            {
                return Controller.Instance.Rules;
            }
        }
       
		public global::System.Guid GUID
		{
			get
			{
				return _guid;
			}
		}

		private string _idPrefix = string.Empty;
		public string IDPrefix
		{
			get
			{
				return _idPrefix;
			}
			set
			{
				_idPrefix = value;
			}
		}
        
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // Trims first, so "  Rule A " is stored as "Rule A" and a name of only spaces
                // counts as empty.
                value = value.Trim();

                if (value.Length == 0)
                {
                    throw new EnforceException("Rule name cannot be empty.", RunResultScope.RulePrincipal);
                }
                // The collection is re-keyed while Name still holds the old key, which is needed
                // to find the entry. A failure, such as a name already used by another rule,
                // becomes an EnforceException and leaves the old name in place, because base.Name
                // is assigned only afterwards.
                if (Owner.Contains(this))
                {
                    try
                    {
                        Owner.ChangeItemKey(this, value);
                    }
                    catch
                    {
                        throw new EnforceException("Invalid rule name.", RunResultScope.RulePrincipal);
                    }
                }
                base.Name = value;
            }
        }
        
        

        [Category("Basic")]
        [DisplayName("Object Type")]
		[Description("MSSQL object type checked by rule.")]
		[ReadOnly(true)]
        [Editor(typeof(global::SelsaRen.Enforce.Model.SqlObjectTypeDropDownEditor), typeof(UITypeEditor))]
        [PropertyOrder(20)]
		public SqlObjectType ObjectType
		{
			get
			{
				return _objectType;
			}
			set
			{
                // UpdateRules runs on the incoming value and then on the outgoing one, while
                // _objectType still refers to the old object. Category and SeverityValue follow
                // the same order.
                if (value != null)
                {
                    value.UpdateRules();
                }
                
				if (_objectType != null)
				{
					_objectType.UpdateRules();
				}
				
				_objectType = value;
			}
		}

        [Category("Basic")]
		[DefaultValue(null)]
		[Description("A way to classify rules using custom categories.")]
		[Editor(typeof(global::SelsaRen.Enforce.Model.CategoryDropDownEditor), typeof(UITypeEditor))]
        [PropertyOrder(30)]
		public Category Category
		{
			get
			{
				return _category;
			}
			set
			{
                if (value != null)
                {
                    value.UpdateRules();
                }
                
				if (_category != null)
				{
					_category.UpdateRules();
				}
				
				_category = value;
			}
		}

        
        /// <summary>
        /// Read-only interface view of SeverityValue.
        /// </summary>
        public ISeverityProvider Severity
        {
            get
            {
                return SeverityValue;
            }
        }

        [Category("Basic")]
        [DefaultValue(null)]
        [Description("Default degree of importance. Can be overwritten in conditions.")]
        [Editor(typeof(global::SelsaRen.Enforce.Model.SeverityDropDownEditor), typeof(UITypeEditor))]        
        [PropertyOrder(40)]
        public SeverityModel SeverityValue
        {
            get
            {
                return _severity;
            }
            set
            {
                SeverityModel newSeverity = value;
                
                if (newSeverity != null)
                {
                    newSeverity.UpdateRules();
                }
                
                if (_severity != null)
                {
                    _severity.UpdateRules();
                }
                
                _severity = newSeverity;
            }
        }

        [Category("Basic")]
        [DefaultValue(null)]
        [Description("Impact on result. Inherited from severity. Can be overriden here.")]
        [Editor(typeof(SingleLineTextPropertyEditor), typeof(UITypeEditor))]
        [PropertyOrder(42)]
        public uint Impact
        {
            get
            {
                return _impact;
            }
            set
            {
                _impact = value;
            }
        }

        [Category("Basic")]
		[DefaultValue(ScriptLanguage.CSharp)]
		[Description("Condition languageBoolean condition (script) which is executed in order to evaluate MSSQL object.")]
		[Editor(typeof(ConditionLanguageDropDownEditor), typeof(UITypeEditor))]
        [PropertyOrder(45)]
        public ConditionLanguage Language
        {
            get
            {
                return m_ScriptLang;
            }
            set
            {
                // A change is refused with a warning while the condition is non-empty. Setting the
                // same language always passes, as does any change while the condition is empty.
                if (value != m_ScriptLang && Condition.Length > 0)
                {
                    MetroMessage.Warning(null, "Condition is not empty." + 
                        "Cannot change condition language.", MessageBoxButtons.OK);
                    return;
                }

                m_ScriptLang = value;
            }
        }

		[Category("Basic")]
		[DefaultValue(null)]
		[Description("Boolean condition (script) which is executed in order to evaluate MSSQL object.")]
        [Editor(typeof(EnforceRuleConditionPropertyEditor), typeof(UITypeEditor))]
        [PropertyOrder(50)]
        public string Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // Assigning through the property always compiles. LoadFromProject writes
                // _condition directly and does no compilation.
                SetCondition(value, true);
            }
        }  
        
        public void SetCondition(string newCondition, bool compile)
        {
            // Trims first, so a condition of only whitespace is stored empty and is never
            // compiled.
            newCondition = newCondition.Trim();

            CompilerErrorCollection errors;

            // Compiles only when compilation is requested and the condition is non-empty. Only the
            // first compiler error is reported. ObjectTypeValue reads ObjectType, so ObjectType
            // must be set for this check.
            if (compile && newCondition.Length > 0 && !Controller.Instance.CanCompile(this, newCondition, this.Language, this.ObjectTypeValue, out errors))
            {
                throw new EnforceException(errors[0].ErrorText, RunResultScope.Criteria);
            }
            
            _condition = newCondition;
            // The executor is dropped so the next evaluation cannot run code built from the
            // previous condition.
            m_Executor = null;
        }
		#endregion
		#region --- public Props Info---
		[Category("Info")]
		[DefaultValue("")]
		[Description("Description.")]
		[Editor(typeof(MultiLineTextPropertyEditor), typeof(UITypeEditor))]
        [PropertyOrder(100)]
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		[Category("Info")]
		[DefaultValue("")]
		[Description("Step(s) that need to be done in order to statisfy rule condition.")]
		[Editor(typeof(MultiLineTextPropertyEditor), typeof(UITypeEditor))]
        [PropertyOrder(110)]
		public string Advice
		{
			get
			{
				return _advice;
			}
			set
			{
				_advice = value;
			}
		}

		[Description("If true, rule condition is evaluated.")]
		public bool IsActive
		{
			get
			{
				return _isActive;
			}
			set
			{                
                // UpdateActiveRules is called only when the value really changes, and before
                // _isActive holds the new value.
                if (_isActive != value)
                {                  
                    this.Owner.UpdateActiveRules();                    
                }                               
                    
                _isActive = value;
			}
		}	

        [Category("Misc")]
        [DefaultValue("")]
        [ReadOnly(true)]
        [DisplayName("Date Created")]
        [Description("Date created.")]
        [PropertyOrder(250)]
        public DateTime DateCreated
        {
            get
            {
                return _dateCreated;
            }
            set
            {
                _dateCreated = value;
            }
        }

		[Category("Misc")]
		[DefaultValue("")]
		[ReadOnly(true)]
		[DisplayName("Date Updated")]
		[Description("Date when rule is updated last time.")]
        [PropertyOrder(260)]
		public DateTime DateUpdated
		{
			get
			{
				return _dateUpdated;
			}
			set
			{
				_dateUpdated = value;
			}
		}

		#endregion
		#region --- public Props Runtime---
		[Browsable(false)]
		[DefaultValue(false)]
        public IRuledObjectBase ActiveObject
        {
            get
            {
                return m_ActiveObject;
            }
            set
            {
                m_ActiveObject = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(false)]
        public IResultsetItemProvider Result
        {
            get
            {
                return _result;
            }
            set
            {
                // The value is cast to ResultsetItem. Null passes, but any other
                // IResultsetItemProvider type throws InvalidCastException.
                _result = (ResultsetItem)value;
            }
        }
        
		[Browsable(false)]
		[DefaultValue(false)]
		public IExecutor Executor
		{
			get
			{
				return m_Executor;
			}
			set
			{
				m_Executor = value;
			}
		}
		#endregion
		#region --- methods ---
		internal EnforceRulePrincipal()
		{
		}	
	
		// Events
        public event EventHandler<ViolateEventArgs> OnViolation;
        public event EventHandler<string> OnPass;

		// Overrides
		public override string ToString()
		{
			return Name;
		}
        internal override void Load(DataRow row)
        {

        }
		
        internal void LoadFromProject(DataRow row, EnforceProject project)
        { 
            // The project's lookup collections are built here, if not already cached, before any
            // ID is resolved against them.
            Severities severities = project.Severities;
            Categories categories = project.Categories;
            SqlObjectTypes objectTypes = project.ObjectTypes;

            DsRulebase.RuleRow ruleRow = row as DsRulebase.RuleRow;
            id = ruleRow.rule_id;
            IDPrefix = ruleRow.rule_idprefix;
            // A rule stored without a GUID gets a new one, which Save then writes back.
            _guid = ruleRow.Isrule_guidNull() ? global::System.Guid.NewGuid() : ruleRow.rule_guid;
            name = ruleRow.rule_name;
            _objectType = ruleRow.Isrule_objtypeNull() ? null : objectTypes.GetByID(ruleRow.rule_objtype);
            // rule_multi is parsed only for MultiObject rules. Scopes are appended to
            // MultiObjects, so anything already in the list is kept.
            if (_objectType != null && _objectType.ObjectTypeValue == SqlObjectTypeScope.MultiObject)
            {
                ruleRow.rule_multi.ForEachWord(e => MultiObjects.Add((SqlObjectTypeScope)e.ToInt()));
            }
            // An object type, severity or category that is null or cannot be found stops the load
            // with an ApplicationException that names the rule's ID and name.
            if (_objectType == null)
				throw new System.ApplicationException(string.Format("Object Type for rule {0} '{1}' cannot be resolved.", id, name));
            _severity = ruleRow.Isrule_severityNull() ? null : severities.GetByID(ruleRow.rule_severity);
            if (_severity == null)
				throw new System.ApplicationException(string.Format("Severity for rule {0} '{1}' cannot be resolved.", id, name));
            
            // Stored as int in the row and cast to uint here. Save casts it back.
            this._impact = (uint)ruleRow.rule_impact;
            
            _category = ruleRow.Isrule_categoryNull() ? null : categories.GetByID(ruleRow.rule_category);
            if (_category == null)
				throw new System.ApplicationException(string.Format("Category for rule {0} '{1}' cannot be resolved.", id, name));
            _isActive = ruleRow.rule_active;
            _description = ruleRow.rule_desc;
            _advice = ruleRow.rule_advice;
            _condition = ruleRow.rule_script;
            // Only the stored value equal to ConditionLanguage.CSharp maps to CSharp; every other
            // stored value maps to VB.
            this.m_ScriptLang = (ConditionLanguage)(ruleRow.rule_script_lang == (int)ConditionLanguage.CSharp ? ScriptLanguage.CSharp : ScriptLanguage.VB);
            // Missing dates fall back to the time of loading.
            this._dateCreated = ruleRow.Isrule_date_createdNull() ? DateTime.Now : ruleRow.rule_date_created;
            this._dateUpdated = ruleRow.Isrule_date_updatedNull() ? DateTime.Now : ruleRow.rule_date_updated;
            this._mssql70 = ruleRow.rule_sql7;
            this._mssql2000 = ruleRow.rule_sql2000;
            this._mssql2005 = ruleRow.rule_sql2005;
            this._mssql2008 = ruleRow.rule_sql2008;
            this._mssql2008R2 = ruleRow.rule_sql2008R2;
            this._mssql2012 = ruleRow.rule_sql2012;
            this._mssql2014 = ruleRow.rule_sql2014;
            this._mssql2016 = ruleRow.rule_sql2016;
            this._mssqlvNext = ruleRow.rule_sqlvNext;
        }

        public void Save()
        {
            // Writes into the controller's current rulebase and refreshes DateUpdated.
            Save(dc.Rulebase);
        }
        
        /// <summary>
        /// Saving through the base signature always refreshes DateUpdated.
        /// </summary>
        internal override void Save(DataSet ds)
        {
            Save(ds, true);
        }

        internal void Save(DataSet ds, bool updateTime)
        {
            DsRulebase rulebase = ds as DsRulebase;
            bool isNewRow = false;
            // A rule with no matching ID, such as a new rule with Controller.NEW_ID, gets a fresh
            // detached row.
            DsRulebase.RuleRow row = rulebase.Rule.FindByrule_id(ID);
    
            if(row == null)
            {
                isNewRow = true;
                row = rulebase.Rule.NewRuleRow();
            }

            // A GUID is assigned on first save if the rule has none, so the stored row always
            // carries one.
            if(_guid == global::System.Guid.Empty)
            {
                _guid = global::System.Guid.NewGuid();
            }
            row.rule_guid = _guid;
            row.rule_name = Name;       
            row.rule_idprefix = IDPrefix;
            
			if (ObjectType != null)
            {
                row.rule_objtype = ObjectType.ID;
            }
            else
            {
                row.Setrule_objtypeNull();
            }
            // Rebuilt from scratch each time, so a rule with no scopes stores an empty string.
            row.rule_multi = string.Empty;
            if (MultiObjects.Count > 0)
            {
                MultiObjects.ForEach(o => row.rule_multi += ((int)o).ToString() + " ");
            }
            // A missing category, severity or object type is stored as a database null, not as an
            // ID.
            if(this.Category != null)
            {
                row.rule_category = this.Category.ID;
            }
            else
            {
                row.Setrule_categoryNull();
            }

            if(SeverityValue != null)
            {
                row.rule_severity = SeverityValue.ID;
            }
            else
            {
                row.Setrule_severityNull();
            }
 
            row.rule_impact = (int)this.Impact;
            row.rule_active = IsActive;
            row.rule_desc = Description;
            row.rule_advice = Advice;
            row.rule_script = Condition;
            row.rule_script_lang = (int)Language;
			// A new row gets the current time. An existing row keeps DateCreated.
			row.rule_date_created = isNewRow ? DateTime.Now : this.DateCreated;

            if (updateTime)
            {
                _dateUpdated = DateTime.Now;  
            }

			row.rule_date_updated = _dateUpdated;
			row.rule_sql7 = _mssql70;
            row.rule_sql2000 = _mssql2000;
            row.rule_sql2005 = _mssql2005;
            row.rule_sql2008 = _mssql2008;
            row.rule_sql2008R2 = _mssql2008R2;
            row.rule_sql2012 = _mssql2012;
            row.rule_sql2014 = _mssql2014;
            row.rule_sql2016 = _mssql2016;
            row.rule_sqlvNext = _mssqlvNext;
           
			// A row flagged with errors stops the save before a new row is added to the table.
			if(row.HasErrors)
			    throw new Exception("Error while saving rule '" + name + "'");

			// Only a new row is still detached. It is added here and its ID is read back
			// afterwards, so the rule picks up the ID the table holds for it.
			if(row.RowState == DataRowState.Detached)
			{
			   	rulebase.Rule.AddRuleRow(row);
			  	id = row.rule_id;
			}
		}
        

        /// <summary>
        /// Check if rule is server related or not
        /// </summary>
        /// <returns>True if rule is server related. False if it is not</returns>
        public bool IsServerRelated()
        {
            /// check ObjectType
            if (
                this.ObjectTypeValue == SqlObjectTypeScope.Server ||
                this.ObjectTypeValue == SqlObjectTypeScope.Service ||
                this.ObjectTypeValue == SqlObjectTypeScope.Database ||
                this.ObjectTypeValue == SqlObjectTypeScope.Login ||
                this.ObjectTypeValue == SqlObjectTypeScope.ServerDdlTrigger ||
                this.ObjectTypeValue == SqlObjectTypeScope.ServerRole ||
                this.ObjectTypeValue == SqlObjectTypeScope.Endpoint ||
                this.ObjectTypeValue == SqlObjectTypeScope.Credential ||
                this.ObjectTypeValue == SqlObjectTypeScope.DatabaseMail )
            {
                // Reached only for the nine server-level scopes listed. Every other scope,
                // MultiObject included, returns false. ObjectTypeValue throws when ObjectType is
                // null.
                return true;
            }
            else
            {
                return false;
            }          
        }


        [Browsable(false)]
        public string FixSQL
        {
            // Passes straight through to Result, so Result must be set before either accessor is
            // used.
            set
            {
                this.Result.FixSQL = value;
            }
            get
            {
                return this.Result.FixSQL;
            }
        }

        [Browsable(false)]
        public string CategoryName
        {
            get
            {
                if (this.Category == null)
                {
                    return string.Empty;
                }

                return this.Category.Name;
            }
        }
 
        [Browsable(false)]
        public SqlObjectTypeScope ObjectTypeValue
        {
            get
            {
                // Requires ObjectType to be set; with no object type this throws
                // NullReferenceException.
                return ObjectType.ObjectTypeValue;
            }
        }

        public XmlNode ToXmlNode(XmlDocument xmlDoc)
		{
			// Builds a detached "rule" element holding a set of attributes. A missing category or
			// severity is written as the literal text "null". Dates use the current culture's
			// default format, and version flags are written only for 7, 2000, 2005 and 2008.
			XmlElement root = xmlDoc.CreateElement("rule");

			XmlAttribute attributeId = xmlDoc.CreateAttribute("id");
			attributeId.Value = ID.ToString();
			root.Attributes.Append(attributeId);
			
			XmlAttribute attributeGUID = xmlDoc.CreateAttribute("guid");
			attributeGUID.Value = GUID.ToString();
			root.Attributes.Append(attributeGUID);

			XmlAttribute attributeName = xmlDoc.CreateAttribute("name");
			attributeName.Value = Name.ToString();
			root.Attributes.Append(attributeName);

			XmlAttribute attributeCat = xmlDoc.CreateAttribute("category");
			attributeCat.Value = this.Category == null ? "null" : this.Category.Name;
			root.Attributes.Append(attributeCat);

			XmlAttribute attributeSeverity = xmlDoc.CreateAttribute("severity");
			attributeSeverity.Value = SeverityValue == null ? "null" : SeverityValue.Name;
			root.Attributes.Append(attributeSeverity);

			XmlAttribute attributeCondition = xmlDoc.CreateAttribute("condition");
			attributeCondition.Value = Condition;
			root.Attributes.Append(attributeCondition);

			XmlAttribute attributeDesc = xmlDoc.CreateAttribute("description");
			attributeDesc.Value = Description;
			root.Attributes.Append(attributeDesc);

			XmlAttribute attributeLang = xmlDoc.CreateAttribute("language");
			attributeLang.Value = Language.ToString();
			root.Attributes.Append(attributeLang);
			
			XmlAttribute attributeCreated = xmlDoc.CreateAttribute("date_created");
			attributeCreated.Value = DateCreated.ToString();
			root.Attributes.Append(attributeCreated);
	
			XmlAttribute attributeUpdated = xmlDoc.CreateAttribute("date_updated");
			attributeUpdated.Value = DateUpdated.ToString();
			root.Attributes.Append(attributeUpdated);

			XmlAttribute attributeSql7 = xmlDoc.CreateAttribute("sql7");
			attributeSql7.Value = MSSQL7.ToString();
			root.Attributes.Append(attributeSql7);		
			XmlAttribute attributeSql2000 = xmlDoc.CreateAttribute("sql2000");
			attributeSql2000.Value = MSSQL2000.ToString();
            root.Attributes.Append(attributeSql2000);
			XmlAttribute attributeSql2005 = xmlDoc.CreateAttribute("sql2005");
			attributeSql2005.Value = MSSQL2005.ToString();
			root.Attributes.Append(attributeSql2005);
			XmlAttribute attribute2008 = xmlDoc.CreateAttribute("sql2008");
			attribute2008.Value = MSSQL2008.ToString();
			root.Attributes.Append(attribute2008);
			
            return root;
		}
	    


		public new void RaiseViolation()
        {
            // No event is raised without subscribers. The message is the current Result's notes,
            // or null when no Result is set.
            if (OnViolation != null)
            {
                OnViolation(this, new ViolateEventArgs(this.Result == null ? null : this.Result.Notes));
            }
        }

		public new void RaiseViolation(string message)
        {
            if (OnViolation != null)
            {
                // A null or empty message falls back to the Result notes, as in the parameterless
                // overload.
                OnViolation(this, new ViolateEventArgs(string.IsNullOrEmpty(message) ? (this.Result == null ? null : this.Result.Notes) : message));
            }
        }

		public new void PassCriteria()
		{
			if(OnPass != null)
			{
				// The sender is the object under evaluation, not the rule, and the message is
				// null.
				OnPass(ActiveObject, null);
			}
		}

		public new void PassCriteria(object subObject)
		{								
			if(OnPass != null)
            {				
				// The given sub-object is reported as the sender, in place of ActiveObject.
				OnPass(subObject, null);
        }   
        }

		public new void PassCriteria(object subObject, string message)
		{
			if(OnPass != null)
            {
				OnPass(subObject, message);
        }   
        }

		public new void RaiseViolation(object subObject, string message)
		{
			// Same as the four-argument overload with no context and index 0.
			if(OnViolation != null)
				OnViolation(this, new ViolateEventArgs(subObject, null, 0,
					string.IsNullOrEmpty(message) ? (this.Result == null ? null : this.Result.Notes) : message));
		}
	
		public new void RaiseViolation(object subObject, object context, int index, string message)
		{
			if(OnViolation != null)
				OnViolation(this, new ViolateEventArgs(subObject, context, index,
					string.IsNullOrEmpty(message) ? (this.Result == null ? null : this.Result.Notes) : message));
		}

		/// <summary>
		/// Simply ignores item, typically called from
		/// Before* event.
		/// </summary>
		/// <remarks>
		/// This method implicitly throws an IgnoreException.
		/// Typical usage is:<br/> <br/>
		/// <code>
		/// public void BeforeTable(DirectiveResult res, Table table)
		/// {
		///		//
		///		if( != "Administrator")
		///		{
		///			// log something
		///			//..
		///			// ignore the rest
		///			Ignore(); 
		///		}
		///		
		/// }	
		/// </code>
		/// Ignore() cause the current executor to exit  and continue
		/// with next item, as if nothing is happend.<br/>
		/// </remarks>
		public new void Ignore()
		{
			throw new IgnoreException();
		}

		public new void LogTrace(string anInfo)
		{
			// Forwards to the controller's current resultset item, so tracing is only possible
			// while an item is being processed.
			dc.CurrentResultsetItem.LogTrace( anInfo);
		}

		
        public object Clone()
        {
            // A shallow copy, so the clone shares the original's MultiObjects list and its
            // OnViolation and OnPass subscribers.
            EnforceRulePrincipal cloneRule = (EnforceRulePrincipal)this.MemberwiseClone();


            // NEW_ID lets the copy's first Save create a new row. It also gets a new GUID, no
            // executor, and the current time as both dates.
            cloneRule.id = Controller.NEW_ID;
            cloneRule._guid = global::System.Guid.NewGuid();
            cloneRule.m_Executor = null;
            cloneRule._dateCreated = DateTime.Now;
            cloneRule._dateUpdated = DateTime.Now;
            return cloneRule;
        }
        
        public object MultiClone()
        {
            // Keeps the original's ID, GUID and dates and clears only the executor, so saving the
            // copy writes over the original's row.
            EnforceRulePrincipal cloneRule = (EnforceRulePrincipal)this.MemberwiseClone();
            cloneRule.m_Executor = null;
            return cloneRule;
        }
    #endregion
	}
}
