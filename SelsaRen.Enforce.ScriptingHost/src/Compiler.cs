using Microsoft.CSharp;
using Microsoft.VisualBasic;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// Compiles generated code units with the CodeDomProvider
    /// of the given script language (c#, vb.net).
    /// </summary>
    internal class Compiler
    {
        private readonly ScriptLanguage scriptLanguage;

        private CodeDomProvider provider;

        /// <summary>
        /// Creates a Compiler instance for specified script language.
        /// </summary>
        /// <param name="language"></param>
        public Compiler(ScriptLanguage language)
        {
            // The provider is created once here and kept for the life of this instance, so the
            // language cannot change afterwards.
            this.scriptLanguage = language;
            this.provider = GetProvider();
        }

        public CodeDomProvider Provider
        {
            get
            {
                return provider;
            }
        }
        /// <summary>
        /// Determine the CodeDomProvider based on given script language.
        /// </summary>
        /// <returns></returns>
        private CodeDomProvider GetProvider()
        {
            return GetProvider(this.scriptLanguage);
        }

        /// <summary>
        /// Determine the CodeDomProvider based on given script language.
        /// </summary>
        /// <returns></returns>
        public static CodeDomProvider GetProvider(ScriptLanguage scriptLanguage)
        {
            CodeDomProvider provider = null;

            switch (scriptLanguage)
            {
                //C# Provider
                case ScriptLanguage.CSharp:
                    // The C# provider is pinned to the compiler version from resources. VB uses
                    // the default provider with no options.
                    provider = new CSharpCodeProvider(new Dictionary<string, string>()
                    {
                    { "CompilerVersion",  Properties.Resources.CompilerVersion }
                    });
                    break;

                //VB.NET Provider
                case ScriptLanguage.VB:
                    provider = new VBCodeProvider();
                    break;

                default:
                    // Thrown for any enum value other than CSharp or VB, including out-of-range
                    // casts.
                    throw new ApplicationException("Provider was not found.");
            }
            return provider;
        }

        /// <summary>
        /// Invokes a method of a specified compiler provider based on
        /// Scripting laguage.A method accepts object of CompilerParameters, 
        /// </summary>
        /// <param name="compilerParameters">compiler parameters </param>
        /// <param name="unit"></param>
        /// <returns>compiled output</returns>
        public CompilerResults Compile(CompilerParameters compilerParameters, CodeCompileUnit unit)
        {
            // Each call compiles a single unit into one new assembly. In-memory assemblies are
            // never unloaded from the AppDomain.
            return provider.CompileAssemblyFromDom(compilerParameters, new CodeCompileUnit[] { unit });
        }
    }
}
