/*
 * Keeps an editable rulebase in a typed DataSet (DsRulebase) and moves it to and from a "rulebase"
 * node in the project XML document. Categories, severities and SQL object types are built lazily
 * from that dataset and cached. ReadProjectDocument throws those caches away before it reloads the
 * rules, so that rules resolve against objects built from the new data. RulebaseVersion holds the
 * rulebase's major.minor.revision number, which is restored on load and raised on each later save
 * while AutoIncrement is on.
 */
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using SelsaRen.Common.Misc;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Enforce.SqlMetaData;

namespace SelsaRen.Enforce.Model
{
    public class EnforceProject : Project
    {
        // Constants
        public const string DEFAULT_PROJECT_NAME = "New rulebase";
        public const string RULEBASES_FOLDER = "Rulebases";
        public const string LOG_ROOT_FOLDER = "Trace logs";
        
        // Members
        private DsRulebase rulebase;
        private Categories categories;
        private SqlObjectTypes objectTypes;
        private Severities severities;
        private bool m_IsAddin;
        private Controller dc = Controller.Instance;
      
        /// <summary>
        /// Version number of a rulebase, made of three ushort parts and a flag, round-tripped
        /// through the version fields of DsRulebase. A fresh instance starts at 1.0.0 with
        /// AutoIncrement on.
        /// </summary>
        public class RulebaseVersion
        {
            /// <summary>
            /// Shared instance behind Instance. The project's Version property returns its own
            /// rulebaseVersion field instead, so changes to one do not reach the other.
            /// </summary>
            private static readonly RulebaseVersion instance = new RulebaseVersion();
            
            ushort major = 1, minor, revision;
            bool autoIncrement = true;
            
            internal RulebaseVersion()
            {

            }
            
            public static RulebaseVersion Instance
            {
                get
                {
                    return instance;
                }
            }
            
            public ushort Major
            {
                get
                {
                    return major;
                }
                set
                {
                    major = value;
                }
            }
            
            public ushort Minor
            {
                get
                {
                    return minor;
                }
                set
                {
                    minor = value;
                }
            }
            
            public ushort Revision
            {
                get
                {
                    return revision;
                }
                set
                {
                    revision = value;
                }
            }
            
            public bool AutoIncrement
            {
                get
                {
                    return autoIncrement;
                }
                set
                {
                    autoIncrement = value;
                }
            }

            /// <summary>
            /// Increments the revision and carries over into the next part when a part reaches
            /// ushort.MaxValue, so a part never stays at 65535. Example: 1.2.65534 becomes
            /// 1.2.65535 after the increment, which carries to 1.3.0. In the same way,
            /// 1.65534.65534 becomes 1.65535.0 and then carries to 2.0.0.
            /// </summary>
            public void Increment()
            {
                revision++;
                if (revision == ushort.MaxValue)
                {
                    minor++;
                    revision = 0;
                }
                if (minor == ushort.MaxValue)
                {
                    major++;
                    minor = 0;
                }
            }
            
            /// <summary>
            /// Dotted form, for example "1.3.0".
            /// </summary>
            public override string ToString()
            {
                return string.Format("{0}.{1}.{2}", major, minor, revision);
            }
            
            /// <summary>
            /// Restores the three numbers and AutoIncrement.
            /// </summary>
            internal void Load(DsRulebase rulebase)
            {
                major = rulebase.VersionMajor;
                minor = rulebase.VersionMinor;
                revision = rulebase.VersionRevision;
                autoIncrement = rulebase.VersionAutoInc;
            }
            
            /// <summary>
            /// Counterpart of Load, writing the same four values back into the dataset.
            /// </summary>
            internal void Save(DsRulebase rulebase)
            {
                rulebase.VersionMajor = major;
                rulebase.VersionMinor = minor;
                rulebase.VersionRevision = revision;
                rulebase.VersionAutoInc = autoIncrement;
            }
        }
        
        readonly RulebaseVersion rulebaseVersion = new RulebaseVersion();
        readonly EnforceRulePrincipals rules = new EnforceRulePrincipals();
        
        // .Ctor
        public EnforceProject()
        {
            // The IsExists setter already sets IsNew to true. The later IsNew assignment gives the
            // same result.
            IsExists = false;
            IsDirty = false;
            IsNew = true;
            rulebase = new DsRulebase();
            categories = null;
            severities = null;
            objectTypes = null;
            Name = DEFAULT_PROJECT_NAME;
            FileTypeName = "Rulebase";
        }
        
        /// <summary>
        /// Sets IsAddin to true and leaves IsNew, Name and FileTypeName as they are, unlike the
        /// parameterless constructor.
        /// </summary>
        public EnforceProject(bool addin)
        {
            IsExists = false;
            IsDirty = false;
            rulebase = new DsRulebase();
            categories = null;
            severities = null;
            objectTypes = null;
            m_IsAddin = true;
        }
        
        // Props
        public override string CurrentExt
        {
            get
            {
                return "axrb";
            }
        }
        
        internal EnforceRulePrincipals Rules
        {
            get
            {
                return rules;
            }
        }
        
        public bool IsAddin
        {
            get
            {
                return m_IsAddin;
            }
        }
        
        public SqlObjectTypes ObjectTypes
        {
            get
            {
                // On first access the object types are written into the dataset and, when no other
                // edits are pending, committed at once so they do not show up as pending edits.
                if (objectTypes == null)
                {
                    // Read before Save, because the write into the dataset would otherwise look
                    // like a pending edit.
                    bool hadPendingEdits = Rulebase.IsDirty;
                    objectTypes = new SqlObjectTypes();
                    objectTypes.Save(Rulebase);
                    if (!hadPendingEdits)
                    {
                        Rulebase.AcceptChanges();
                    }
                }

                return objectTypes;
            }
        }
        
        public Categories Categories
        {
            get
            {
                // Built from whatever dataset is current at first access. The cached value lasts
                // until ReadProjectDocument resets it to null.
                if (categories == null)
                {
                    categories = new Categories();
                    categories.Load(Rulebase);
                }

                return categories;
            }
        }
        
        public Severities Severities
        {
            get
            {
                if (severities == null)
                {
                    severities = new Severities();
                    severities.Load(Rulebase);
                }

                return severities;
            }
        }
        
        protected override void DoSave(string fileName)
        {
            // While IsNew is true the version stays unchanged. Every later save with AutoIncrement
            // on bumps the revision, for example 1.0.4 becomes 1.0.5.
            if (Version.AutoIncrement && !IsNew)
            {
                Version.Increment();
            }
            // The version goes into the dataset before the base save runs, so the stored fields
            // match Version.
            Version.Save(Rulebase);
            base.DoSave(fileName);
        }
        
        public void Save()
        {
            base.Save(FileName);
        }
        
        // Misc
        private bool IsExists
        {
            get
            {
                return !IsNew;
            }
            set
            {
                base.IsExists = value;
                IsNew = !value;
            }
        }
        
        // Props
        
        public new bool IsDirty
        {
            get
            {
                // Pending dataset edits count only when the rulebase has at least one rule, one
                // severity and one category. Example: if the dataset has changes but no rules, and
                // the base flag is false, the result is false.
                return base.IsDirty || (Rulebase.IsDirty && Rulebase.Rule.Count > 0
                    && Rulebase.Severity.Count > 0 && Rulebase.Category.Count > 0);
            }
            set
            {
                base.IsDirty = value;
            }
        }
        
        public override string Filter
        {
            get
            {
                // Produces a file-dialog filter, for example "SelsaRen Enforce Rulebase
                // (*.axrb)|*.axrb".
                return "SelsaRen Enforce Rulebase (*." + CurrentExt + ")|*." + CurrentExt;
            }
        }
        
        // methods
        public EnforceProject New()
        {
            // Returns a separate project and leaves this one untouched. The new project starts out
            // marked dirty through the base flag.
            return new EnforceProject { Name = DEFAULT_PROJECT_NAME, Comments = "", IsDirty = true };
        }
                    
        // Properties
        public DsRulebase Rulebase
        {
            get
            {
                return rulebase;
            }
        }
        
        private XmlNode RulebaseNode
        {
            get
            {
                // Looks for a "rulebase" child of the document element. If there is none, an empty
                // one is created and appended to xe, so the getter never returns null.
                XmlNode rulebaseNode = doc.DocumentElement.SelectSingleNode("rulebase");

                if (rulebaseNode == null)
                {
                    rulebaseNode = doc.CreateElement("rulebase");
                    xe.AppendChild(rulebaseNode);
                }

                return rulebaseNode;
            }
        }
        
        public override void FillProjectDocument()
        {
            // Commits pending row changes before the dataset is serialized into the node's inner
            // XML.
            Rulebase.AcceptChanges();
            RulebaseNode.InnerXml = Rulebase.GetXml();
        }
        
        public override bool ReadProjectDocument(bool firstTime)
        {
            // Starts from a fresh dataset and drops all three caches. This way Categories,
            // Severities and ObjectTypes are rebuilt from the XML just read when the rules look
            // them up.
            rulebase = new DsRulebase();
            categories = null;
            severities = null;
            objectTypes = null;
            using (StringReader sr = new StringReader(RulebaseNode.InnerXml))
            {
                Rulebase.ReadXml(sr);
                // Accepting right after the read keeps the loaded rows from counting as pending
                // edits.
                Rulebase.AcceptChanges();

                // Load rules
                rules.Clear();
                // Rules resolve their object type, severity and category through this project's
                // lazy properties, so this has to follow the read.
                rules.LoadFromProject(Rulebase, this);
                // Load Version
                Version.Load(Rulebase);
                // Returns true once the read completes, whatever firstTime is.
                return true;
            }
        }
    
        public RulebaseVersion Version
        {
            get
            {
                return rulebaseVersion;
            }
        }
    }
}
