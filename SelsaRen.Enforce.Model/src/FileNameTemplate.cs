/*
 * Turns a file name template containing %server%, %database% and %rulebase% tags into a concrete
 * file name for a given server, database and rulebase. Validate checks a candidate template, and
 * the Value setter stores only templates that pass, so a rejected value leaves the previous
 * template in place. GetValue scans the stored template for %...% pairs and matches each pair
 * case-insensitively against AcceptedTags. Replace substitutes the supplied name for each matching
 * tag, after dropping control characters and mapping reserved file name characters through
 * EncodeFileName. SampleValue runs any template through a fresh instance with fixed sample names.
 */
#region Using Directives

using System;
using System.IO;
using System.Text;

#endregion

namespace SelsaRen.Enforce.Model
{
    /// <summary>
    /// FileName template for Trace Log and Rulebase reports
    /// </summary>
    [Serializable]
    public class FileNameTemplate
    {
        #region Accepted tags

        /// <summary>
        /// Server Name tag
        /// </summary>
        protected const string ServerTag = @"%server%";
        /// <summary>
        /// Database Name tag
        /// </summary>
        protected const string DatabaseTag = @"%database%";
        /// <summary>
        /// Rulebase(Project) Name tag
        /// </summary>
        protected const string RulebaseTag = @"%rulebase%";

        /// <summary>
        /// By default
        /// </summary>
        protected const string SAMPLE_SERVER = "MyServer";
        /// <summary>
        /// By default
        /// </summary>
        protected const string SAMPLE_PROJECT = "MyProject";
        /// <summary>
        /// By default
        /// </summary>
        protected const string SAMPLE_DATABASE = "";

        /// <summary>
        /// Avaiable tags
        /// </summary>
		static readonly string[] acceptedTags = {ServerTag, DatabaseTag, RulebaseTag  };
		
		/// <summary>
		/// Directory/Volume devider
		/// </summary>
		public static readonly char[] DirectoryChars = new char[] {Path.VolumeSeparatorChar}; 	

        #endregion

        /// <summary>
        /// Current value
        /// </summary>
        protected string currentValue;

        /// <summary>
        /// New DateTime.Now
        /// </summary>
        DateTime dateTimeNow = DateTime.MinValue;


        /// <summary>
        /// Constructor
        /// </summary>
        public FileNameTemplate()
        {
            // Calling ResetToDefault here means currentValue is never null, which GetValue relies
            // on because it reads Length and IndexOf without a null check.
            ResetToDefault();
        }

        /// <summary>
        /// Validate current <see cref=">FileNameTemplate"/> into the <see cref="out"/> string parameter.
        /// </summary>
        /// <param name="fileName"><see cref="FileNameTemplate.Value"/></param>
        /// <param name="errorMessage"><see cref="Exception.Message"/></param>
        /// <returns>Valid result</returns>
        public bool Validate(string fileName, out string errorMessage)
        {
            // A null or empty template counts as valid, with an empty message; the Value setter
            // then stores string.Empty for null.
            if (!String.IsNullOrEmpty(fileName))
            {
                StringBuilder builder = new StringBuilder(fileName);

                // Each tag becomes one ordinary letter, so only the literal text around the tags
                // is checked; for example "%server%:x" becomes "a:x" and fails on ':'.
                foreach (string tag in AcceptedTags)
                {
                    builder.Replace(tag, "a");
                }

                string file = builder.ToString();

                // 0 - 31: ASCII control codes
                int index = file.IndexOfAny(Path.GetInvalidPathChars());
                // Only the first offending character is reported, taken from the tag-free string
                // rather than the original template.
                if (index > -1)
                {
                    errorMessage = string.Format("File Name template cannot contain symbol '{0}'.",
                                                    file[index]);
                    return false;
                }

                // volume separator symbol: ':'
                index = file.IndexOfAny(DirectoryChars);
                // DirectoryChars holds only the volume separator, so '\' and '/' are not rejected
                // by this check.
                if (index > -1)
                {
                    errorMessage = string.Format("File Name template cannot contain symbol '{0}'.",
                                                    file[index]);
                    return false;
                }

                try
                {
                    // The FileInfo is built only so that its constructor can throw on a name it
                    // rejects; that exception's message becomes the error text, and the object is
                    // discarded.
                    new FileInfo(file);
                }
                catch (Exception e)
                {
                    errorMessage = e.Message;
                    return false;
                }
            }

            // Valid
            errorMessage = string.Empty;
            return true;
        }
        /// <summary>
        /// Current [file name|directory name] template value
        /// </summary>
        public string Value
        {
            get
            {
                return currentValue;
            }

            set
            {
                string message;

                // The validation message is discarded, so an invalid assignment leaves
                // currentValue unchanged without any signal to the caller.
                if (Validate(value, out message))
                {
                    currentValue = value ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Restore itself with the original value
        /// </summary>
        public virtual void ResetToDefault()
        {
            // Produces "%server%.%database%.%rulebase%", the same string that Sample returns.
            currentValue = string.Format("{0}.{1}.{2}", ServerTag, DatabaseTag, RulebaseTag);
        }

        /// <summary>
        /// Accepted tags
        /// </summary>
        public virtual string[] AcceptedTags
        {			
            get
            {
                return acceptedTags;
            }
        }

        /// <summary>
        /// Template sample
        /// </summary>
        public virtual string Sample
        {
            get
            {
                return string.Format("{0}.{1}.{2}", ServerTag, DatabaseTag, RulebaseTag);
            }
        }

        /// <summary>
        /// New DateTime.Now
        /// </summary>
        public DateTime DateTimeNow
        {
            set
            {
                dateTimeNow = value;
            }
        }

        /// <summary>
        /// Return the sample value by current template
        /// </summary>
        /// <param name="template">Template</param>
        /// <returns>Converted <see cref="FileNameTemplate"/></returns>
        public virtual string SampleValue(string template)
        {
            // A fresh base instance is used so this object's template stays untouched; if the
            // template fails validation, the fresh instance keeps the default template. For
            // example, "%server%_%database%" yields "MyServer_DATABASE", because the empty sample
            // database name falls back to the placeholder.
            FileNameTemplate fnt = new FileNameTemplate();
            fnt.Value = template;

            return fnt.GetValue(SAMPLE_SERVER, SAMPLE_DATABASE, SAMPLE_PROJECT);
        }

        /// <summary>
        /// Calculate value for current <see cref="currentValue"/> template
        /// </summary>
        /// <param name="aServerName">Server Name</param>
        /// <param name="aDatabaseName">Database Name</param>
        /// <param name="aRulebaseName">Rulebase(Project) Name</param>
        /// <returns>converted <see cref="FileNameTemplate"/></returns>
        internal string GetValue(string aServerName, string aDatabaseName, string aRulebaseName)
        {
            StringBuilder sb = new StringBuilder();

            int prevIndex = 0;

            int index = -1;
            int closingIndex = -1;

            do
            {
                // Worked trace for "a%x%server%": the first '%' at 1 pairs with the one at 3, but
                // "%x%" is not accepted, so only one '%' is copied and scanning resumes at 2. The
                // '%' at 3 then pairs with the one at 10 to form "%server%". The result is "a%x"
                // followed by the server name.
                index = currentValue.IndexOf('%', prevIndex);
                // Because the search starts at prevIndex, this test is equivalent to index != -1.
                if (index >= prevIndex)
                {
                    // Copies the literal text between the previous stopping point and this '%'.
                    sb.Append(currentValue.Substring(prevIndex, index - prevIndex));
                    prevIndex = index;

                    closingIndex = currentValue.IndexOf('%', index + 1);
                    // With no closing '%', the loop ends and the tail, including the lone '%', is
                    // copied after the loop.
                    if (closingIndex != -1)
                    {
                        string tag = currentValue.Substring(index, closingIndex - index + 1);
                        bool isAcceptedTag = false;
                        // Recognized Tag
                        foreach (string accepted in AcceptedTags)
                        {
                            // Matching ignores case, so "%SERVER%" is accepted. The tag is
                            // lowercased before Replace because its switch compares the constants
                            // exactly.
                            if (string.Compare(accepted, tag, true) == 0)
                            {                                
                                tag = Replace(tag.ToLower(), aServerName, aDatabaseName, aRulebaseName);

                                isAcceptedTag = true;
                                break;
                            }
                        }

                        if (isAcceptedTag)
                        {
                            sb.Append(tag);
                            prevIndex = closingIndex + 1;
                        }
                        else
                        {
                            // For an unknown pair, only its opening '%' is consumed, so the
                            // closing '%' can still start the next tag.
                            sb.Append(currentValue[index]);
                            ++prevIndex;
                        }
                    }
                }
            }
            while (index != -1 &&
                   closingIndex != -1 &&
                   prevIndex < currentValue.Length);

            // Copies whatever follows the last replaced tag or unmatched '%'.
            if (currentValue.Length > prevIndex)
            {
                sb.Append(currentValue.Substring(prevIndex));
            }

            return sb.ToString();
        }

        /// <summary>
        /// File name encoder
        /// DesignValidatorController use the same encode function
        /// </summary>
        /// <param name="fileName">File name</param>
        /// <returns>Encoded string</returns>
        public static string EncodeFileName(string fileName)
        {
            StringBuilder sb = new StringBuilder(fileName);

            // Characters reserved in Windows file names are mapped to substitutes. ':' and '\'
            // both become '-', so "db:1/a" becomes "db-1&a".
            sb.Replace(":", "-");
            sb.Replace(">", "}");
            sb.Replace("<", "{");
            // Character 34 is the double quote, which is replaced by an apostrophe.
            sb.Replace(Convert.ToChar(34).ToString(), "'");
            sb.Replace(@"\", "-");
            sb.Replace(@"/", "&");
            sb.Replace(@"|", "^");
            sb.Replace("*", "%");
            sb.Replace("?", ";");
            
            return sb.ToString();
        }

        /// <summary>
        /// Removes minor white spaces
        /// </summary>
        /// <param name="text">Text</param>
        /// <returns>Procesed text</returns>
        static string RemoveNonPrintableChars(string text)
        {
            // Control characters, as Char.IsControl defines them, are dropped before encoding. A
            // null input yields an empty string.
            StringBuilder sb = new StringBuilder();
            if (text != null)
            {
                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (!Char.IsControl(ch))
                    { 
                        sb.Append(ch);
                    }
                }
            }

            return EncodeFileName(sb.ToString());
        }

        /// <summary>
        /// Replace
        /// </summary>
        /// <param name="tag">Tag</param>
        /// <param name="aServerName">Server Name</param>
        /// <param name="aDatabaseName">Database Name</param>
        /// <param name="aRulebaseName">Rulebase(Project) Name</param>
        /// <returns>converted <see cref="FileNameTemplate"/></returns>
        static string Replace(string tag, string aServerName, string aDatabaseName, string aRulebaseName)
        {
            string result = string.Empty;

            // A tag outside these three cases, such as one added by an AcceptedTags override,
            // yields an empty string. An empty or null name falls back to an uppercase placeholder
            // such as "SERVER".
            switch (tag)
            {
                case ServerTag:
                    if (!String.IsNullOrEmpty(aServerName))
                    {
                        result = RemoveNonPrintableChars(aServerName);
                    }                    
                    else
                    {
                        result = "SERVER";
                    }
                    break;

                case DatabaseTag:
                    if (!String.IsNullOrEmpty(aDatabaseName))
                    {
                        result = RemoveNonPrintableChars(aDatabaseName);
                    }                    
                    else
                    {
                        result = "DATABASE";
                    }
                    break;

                case RulebaseTag:
                    if (!string.IsNullOrEmpty(aRulebaseName))
                    {
                        result = RemoveNonPrintableChars(aRulebaseName);
                    }                    
                    else
                    {
                        result = "RULEBASE";
                    }
                    break;
            }

            return result;
        }
    }
}
