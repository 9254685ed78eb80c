#region Using Directives

using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using SelsaRen.Common.Shared;

#endregion

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// This class represents base OptionsBase member
    /// </summary>
    [Serializable]
    [XmlRoot("Options")]
    public abstract class OptionsBase : SelsaRen.Common.UI.IThemeOptions
    {
        #region Private members

        /// <summary>
        /// Current version
        /// </summary>
        private const int CURRENT_VERSION = 1;

        #endregion

        #region Protected members

        /// <summary>
        /// Container of detailed <see cref="OptionBase"/>
        /// </summary>
        [XmlIgnore]
        protected Dictionary<string, OptionBase> items = new Dictionary<string, OptionBase>();

        #endregion

        #region Constructor / Deconstructor

        /// <summary>
        /// Constructor
        /// </summary>
        protected OptionsBase() { }

        #endregion

        #region Initializer

        /// <summary>
        /// After a controller instance was created then we would like to set current values
        /// </summary>
        public virtual void Initialize()
        {
        }

        #endregion

        #region DataMembers
        
        /// <summary>
        /// Returns the default author name
        /// Used for AuthorName property default value
        /// </summary>
        /// <returns></returns>
        public static string GetFullUserName()
        {
            string fullUserName =  "[Insert author name]";
            // The value is a constant and never empty, so both returns give the same placeholder
            // text.
            if (!string.IsNullOrEmpty(fullUserName)) return fullUserName;

            return "[Insert author name]";
        }
        
        /// <summary>
        /// Gets the author company.
        /// </summary>
        public static string GetCompanyName()
        {
            string companyName = "[Insert company name]";
            // Same as above: the placeholder is always returned.
            if (!string.IsNullOrEmpty(companyName)) return companyName;

            return "[Insert company name]";
        }
        
        /// <summary>
        /// Theme to use when user opens the UI.
        /// </summary>
        public string Theme { get; set; }

        #endregion

        #region Public static

        /// <summary>
        /// Options file name
        /// </summary>
        public static readonly string Filename = FileSystem.Instance.AppLocalAppData + @"\" + "Options.xml";

        /// <summary>
        /// Default value for Base Document folder
        /// </summary>
        public static string DefaultBaseDocumentFolder { get { return FileSystem.Instance.AppMyDocuments; } }

        #endregion

        #region Public methods - static

        /// <summary>
        /// Return configured instance from file
        /// </summary>
        /// <returns>New Options instance</returns>
        public static Options GetLastOptions()
        {
            Options options = null;

            // With no file, or a file that cannot be read, this falls through to a fresh Options
            // built from code defaults.
            if (File.Exists(Filename))
            {
                object fileOptions = CreateFromFile(typeof(Options), Filename);
                if (fileOptions != null)
                {
                    // An instance loaded from the file skips the theme default and Initialize
                    // below. A subclass must not depend on Initialize having run for loaded
                    // options.
                    options = (Options)fileOptions;
                }
            }

            if (options == null)
            {                
                options = new Options();
                if (options.Theme == null)
                {
                    // The theme is only null here if the Options constructor left it unset. Loaded
                    // options keep whatever the file holds, even null.
                    options.Theme = SelsaRen.Common.UI.Theming.GetDefaultTheme();
                }

                // Initializes current data context
                options.Initialize();

                // Like new
                options.VersionFormat.ConfigValue = CURRENT_VERSION;
            }

            return options;
        }
        
        /// <summary>
        /// Create <see cref="OptionsBase"/> from file        
        /// </summary>
        /// <param name="optionsClassType">Type of class registered in <see cref="LoggerOptions"/></param>
        /// <param name="fileName">File name</param>
        /// <returns>New object instance from file</returns>
        protected static object CreateFromFile(Type optionsClassType, string fileName)
        {
            // The reader is opened outside the try, so a missing or locked file throws to the
            // caller instead of returning null.
            StreamReader reader = new StreamReader(fileName);
            try
            {
                // Any parse error, such as a changed schema or a damaged file, returns null, and
                // the caller then uses defaults.
                return new System.Xml.Serialization.XmlSerializer(optionsClassType).Deserialize(reader);
            }
            catch
            {
                return null;
            }
            finally
            {
                reader.Close();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Save current configurator 
        /// </summary>
        internal void Save()
        {
            // Overwrites the file in place. A failure while writing can leave a partial file,
            // which the next load rejects as null and replaces with defaults.
            using (StreamWriter writer = new StreamWriter(Filename))
            {
                // Serializes the runtime type, so the same type must be passed to CreateFromFile
                // when loading.
                XmlSerializer s = new XmlSerializer(GetType());
                s.Serialize(writer, this);
            }
        }

        #endregion
    }

    /// <summary>
    /// Represents base class for user settings
    /// </summary>
    [Serializable]
    public abstract class OptionBase
    {
        #region Protected members

        /// <summary>
        /// Default Value. We do not need to store it in the XML file.
        /// </summary>
        [XmlIgnore]
        protected object defaultValue;

        /// <summary>
        /// Config value which is stored in Options.xml file
        /// </summary>
        protected object configValue;

        /// <summary>
        /// Running Value
        /// </summary>
        [XmlIgnore]
        protected object runningValue;
                
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal OptionBase() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default value</param>
        internal OptionBase(object aDefaultValue)
        {
            // Any value already read from the XML file is kept, and only gaps are filled with the
            // default.
            Initialize(aDefaultValue);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Initializes current default value
        /// Used for complex <param name="newDefaultValue"></param>
        /// </summary>
        /// <param name="newDefaultValue">Default value</param>
        public virtual void Initialize(object newDefaultValue)
        {
            defaultValue = newDefaultValue;
            // If deserialization set these first, they are kept. Only values still null take the
            // new default.
            runningValue = runningValue == null ? newDefaultValue : runningValue;
            configValue = configValue == null ? newDefaultValue : configValue;
        }
       
        /// <summary>
        /// Sets members to default values
        /// </summary>
        public void ResetToDefaultValue()
        {
            // Resets the saved value as well. The default is stored in the file only on the next
            // Save.
            runningValue = configValue = defaultValue;
        }

        /// <summary>
        /// Sets members to values from Options.xml
        /// </summary>
        public void ResetToConfigValue()
        {
            runningValue = configValue;
        }

        /// <summary>
        /// Apply runing settings
        /// </summary>
        public void Apply()
        {
            // Both fields then share one reference. For mutable values such as HtmlOptions, later
            // edits to the running value also change the saved value.
            configValue = runningValue;
        }
        
        /// <summary>
        /// Indicator whether the value was changed
        /// </summary>
        public virtual bool IsDirty
        {
            get
            {
                // Throws if the saved value is null. Uses Equals, so reference types without their
                // own Equals count as changed whenever the objects differ.
                return !configValue.Equals(runningValue);
            }
        }
        
        /// <summary>
        /// Indicator whether the value is a default value
        /// </summary>
        public virtual bool IsDefault
        {
            get
            {
                // Throws if no default was set, for example on an instance made by the
                // parameterless constructor and never initialized.
                return defaultValue.Equals(runningValue);
            }
        }
                
        #endregion
    }

    /// <summary>
    /// The class represents string based class member
    /// </summary>
    public class StringOptionBase : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal StringOptionBase() {}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default string value</param>
        internal StringOptionBase(string aDefaultValue) : base(aDefaultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public string DefaultValue
        {
            get
            {
                // Calling ToString on a null default throws. The string getters all assume the
                // value was initialized.
                return defaultValue.ToString();
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        [XmlAttribute]
        public string ConfigValue
        {
            get
            {
                return configValue.ToString();
            }
            
            set
            {
                // The XML serializer loads through this setter, so a loaded value also becomes the
                // running value.
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public string RunningValue
        {
            get
            {
                return runningValue.ToString();
            }
            set
            {
                runningValue = value;
            }
        }
    }

    /// <summary>
    /// The class represents string color based class member
    /// </summary>
    public class ColorOptionBase : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal ColorOptionBase() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default color value</param>
        internal ColorOptionBase(System.Drawing.Color aDefaultValue) : base(aDefaultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color DefaultValue
        {
            get
            {
                return (System.Drawing.Color)defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color ConfigValue
        {
            get
            {
                return ((System.Drawing.Color)configValue);
            }
            
            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public System.Drawing.Color RunningValue
        {
            get
            {
                return (System.Drawing.Color)runningValue;
            }
            set
            {
                runningValue = value;
            }
        }
        
        /// <summary>
        /// Return int value of Color
        /// </summary>
        [XmlAttribute]
        public int RealValue
        {
            get
            {
                // Saved as a packed ARGB integer, because Color cannot be written as an XML
                // attribute.
                return ((System.Drawing.Color)configValue).ToArgb();
            }
            set
            {
                // Fix empty color problem
                System.Drawing.Color color = System.Drawing.Color.FromArgb(value);

                // Any color with zero alpha becomes Color.Empty, so an empty color survives a save
                // and load. Fully transparent colors are lost.
                if (color.A == 0)
                {
                    color = System.Drawing.Color.Empty;
                }

                configValue = runningValue = color;
            }
        }
    }
    
    /// <summary>
    /// The class represents an author name based class member
    /// </summary>
    public class AuthorNameOption : OptionBase
    {
        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        internal AuthorNameOption() { }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default string value</param>
        internal AuthorNameOption(string aDefaultValue) : base(aDefaultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public string DefaultValue
        {
            get
            {
                return defaultValue.ToString();
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        [XmlAttribute]
        public string ConfigValue
        {
            get
            {
                return configValue.ToString();
            }
            
            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public string RunningValue
        {
            get
            {
                return runningValue.ToString();
            }
            set
            {
                runningValue = value;
            }
        }
    }

    /// <summary>
    /// The class represents an author company based class member
    /// </summary>
    public class AuthorCompanyOption : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal AuthorCompanyOption() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default string value</param>
        internal AuthorCompanyOption(string aDefaultValue) : base(aDefaultValue) { }
        
        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public string DefaultValue
        {
            get
            {
                return defaultValue.ToString();
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        [XmlAttribute]
        public string ConfigValue
        {
            get
            {
                return configValue.ToString();
            }
            
            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public string RunningValue
        {
            get
            {
                return runningValue.ToString();
            }
            set
            {
                runningValue = value;
            }
        }
    }

    /// <summary>
    /// The class represents integer based class member
    /// </summary>
    public class IntOptionBase : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal IntOptionBase() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default string value</param>
        internal IntOptionBase(int aDefaultValue) : base(aDefaultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public int DefaultValue
        {
            get
            {
                return (int)defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gest ConfigFile Value
        /// </summary>
        public int ConfigValue
        {
            get
            {
                // The cast throws if configValue is null or holds a boxed type other than int.
                return (int)configValue;
            }
            
            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue
        /// </summary>
        [XmlIgnore]
        public int RunningValue
        {
            get
            {
                return (int)runningValue;
            }
            set
            {
                runningValue = value;
            }
        }
    }

    /// <summary>
    /// The class represents booleaan based class member
    /// </summary>
    public class BoolOptionBase : OptionBase
    {
        #region Constructors
        
        /// <summary>
        /// Constructor
        /// </summary>
        internal BoolOptionBase() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefultValue">Default boolean value</param>
        internal BoolOptionBase(bool aDefultValue) : base(aDefultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public bool DefaultValue
        {
            get
            {
                return (bool)defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        public bool ConfigValue
        {
            get
            {
                return (bool)configValue;
            }
            
            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue
        /// </summary>
        [XmlIgnore]
        public bool RunningValue
        {
            get
            {
                return (bool)runningValue;
            }
            set
            {
                runningValue = value;
            }
        }
    }

    #region Custom options

    /// <summary>
    /// Visual Style options
    /// </summary>
    public class VisualStyleOption : OptionBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        internal VisualStyleOption()
        {
        }
    }

    /// <summary>
    /// The class represents <see cref="LoggerOperationType"/> based member
    /// </summary>
    public class LoggerOperationTypeOption : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal LoggerOperationTypeOption() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default string value</param>
        internal LoggerOperationTypeOption(LoggerOperationType aDefaultValue) : base(aDefaultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public LoggerOperationType DefaultValue
        {
            get
            {
                return (LoggerOperationType)defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        public LoggerOperationType ConfigValue
        {
            get
            {
                return (LoggerOperationType)configValue;
            }

            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public LoggerOperationType RunningValue
        {
            get
            {
                return (LoggerOperationType)runningValue;
            }
            set
            {
                runningValue = value;
            }
        }
    }

    /// <summary>
    /// The class represents <see cref="LoggerFilterType"/> based member
    /// </summary>
    public class LoggerFilterTypeOption : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal LoggerFilterTypeOption() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default string value</param>
        internal LoggerFilterTypeOption(LoggerFilterType aDefaultValue) : base(aDefaultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public LoggerFilterType DefaultValue
        {
            get
            {
                return (LoggerFilterType)defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        public LoggerFilterType ConfigValue
        {
            get
            {
                return (LoggerFilterType)configValue;
            }

            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public LoggerFilterType RunningValue
        {
            get
            {
                return (LoggerFilterType)runningValue;
            }
            set
            {
                runningValue = value;
            }
        }
    }

    /// <summary>
    /// The class represents <see cref="SelsaRen.Enforce.ScriptingHost.ScriptLanguage"/> based member
    /// </summary>
    public class ScriptLanguageOption : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal ScriptLanguageOption() { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aDefaultValue">Default string value</param>
        internal ScriptLanguageOption(SelsaRen.Enforce.ScriptingHost.ScriptLanguage aDefaultValue) : base(aDefaultValue) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public SelsaRen.Enforce.ScriptingHost.ScriptLanguage DefaultValue
        {
            get
            {
                return (SelsaRen.Enforce.ScriptingHost.ScriptLanguage)defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        public SelsaRen.Enforce.ScriptingHost.ScriptLanguage ConfigValue
        {
            get
            {
                return (SelsaRen.Enforce.ScriptingHost.ScriptLanguage)configValue;
            }

            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public SelsaRen.Enforce.ScriptingHost.ScriptLanguage RunningValue
        {
            get
            {
                return (SelsaRen.Enforce.ScriptingHost.ScriptLanguage)runningValue;
            }
            set
            {
                runningValue = value;
            }
        }
    }
    /// <summary>
    /// The class represents <see cref="SelsaRen.Enforce.Model.HtmlOptions"/> based member
    /// </summary>
    public class HtmlReportOptions : OptionBase
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        internal HtmlReportOptions() : base(new HtmlOptions()) { }

        #endregion

        /// <summary>
        /// Gets DefaultValue.
        /// </summary>
        [XmlIgnore]
        public HtmlOptions DefaultValue
        {
            get
            {
                return (HtmlOptions)defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Gets ConfigFile Value
        /// </summary>
        public HtmlOptions ConfigValue
        {
            get
            {
                return (HtmlOptions)configValue;
            }

            set
            {
                configValue = runningValue = value;
            }
        }

        /// <summary>
        /// Gets RunningValue.
        /// </summary>
        [XmlIgnore]
        public HtmlOptions RunningValue
        {
            get
            {
                return (HtmlOptions)runningValue;
            }
            set
            {
                runningValue = value;
            }
        }
    }
    #endregion
}
