using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using Microsoft.VisualBasic;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// Generates wrapper source code around script-specific code.  
    /// The script-specific code becomes the body of a public
    /// method called Run.
    /// </summary>
    internal class SourceGenerator
    {

        /// <summary>
        /// Contains the root namespace of our assembly.
        /// </summary>
        public const string RootNamespace = "SelsaRen.ScriptHost";
        /// <summary>
        /// Contains the class name of our assembly.
        /// </summary>
        public const string ScriptClassName = "Host";

        /// <summary>
        /// Contains namespaced name of the script class 
        /// contained in our assembly.
        /// </summary>
        public static string ClassName
        {
            get
            {
                // The result is "SelsaRen.ScriptHost.Host". ScriptHost uses this exact name to
                // locate the compiled type.
                return RootNamespace + "." + ScriptClassName;

            }
        }

        /// <summary>
        /// This is overwritten by each GenerateSource call, so one instance should not be used
        /// concurrently.
        /// </summary>
        private CodeTypeDeclaration codeClass;
        private readonly CodeDomProvider provider;

        private string scriptFileName = "Script";


        /// <summary>
        /// C'tor that takes the CodeDOM provider used to
        /// generate the script source.
        /// </summary>
        /// <param name="provider">
        /// The CodeDOM provider of the script language
        /// </param>
        public SourceGenerator(CodeDomProvider provider)
        {
            this.provider = provider;
        }

        /// <summary>
        /// These are imported into both the script wrapper and the derived classes. Each needs a
        /// matching compiler reference for its types to resolve.
        /// </summary>
        internal static readonly string[] ImportedNamespaces = {
            "System",
            "System.Collections",
            "System.Collections.Generic",
            "System.Collections.Specialized",
            "System.Xml",
            "System.Text",
            "System.Text.RegularExpressions",
            "System.IO",
            "System.Linq",
            "System.Data",
            "System.Data.SqlClient",
            "System.Diagnostics"
        };

        /// <summary>
        /// Generates the actual code that will be compiled
        /// for the script.
        /// </summary>
        /// <returns> 
        /// A CodeCompileUnit object that will actually provide
        /// the generated source code
        /// </returns>
        /// <param name="scriptText">
        /// The script text used by the user
        /// </param>
        /// <param name="objects">
        /// Any objects the user wants to pass to the script.
        /// CodeSourceGenerator will generate the necessary
        /// code so the objects are available as members of
        /// the class for use.
        /// </param>
        /// <param name="returnType">
        /// The required return type for the Run method.
        /// </param>
        public CodeCompileUnit GenerateSource(string scriptText, CodeObjectCollection objects, Type returnType)
        {

            //Create a new code compile unit object that will provide the
            //source generated for the script.  CodeDOM will generate all
            //the actual source
            CodeCompileUnit unit = new CodeCompileUnit();

            //Create a new namespace that will reside in our compile unit
            //to provide the namespace for our script.  The first parameter
            //represents the root namespace for the script
            CodeNamespace namespaceHost = new CodeNamespace(RootNamespace);
            unit.Namespaces.Add(namespaceHost);

            //Add the using statements to the class so the environment that
            //the script is running in is as close to the developers own 
            //environment as possible.
            foreach (string namespaceName in ImportedNamespaces)
            {
                namespaceHost.Imports.Add(new CodeNamespaceImport(namespaceName));
            }

            //Create the Host class that will actually hold the code the
            //developer enters plus any of their objects and supporting
            //methods
            codeClass = new CodeTypeDeclaration(ScriptClassName);
            namespaceHost.Types.Add(codeClass);

            //Create the public constructor for our Host class.  Note that a
            //constructor is authomatically given a name of ClassName so we
            //don't need to change it.
            CodeConstructor constructor = new CodeConstructor();
            constructor.Attributes = MemberAttributes.Public;
            codeClass.Members.Add(constructor);

            //Gererate the code for each of the objects 
            int counter = 0;
            // Keys are enumerated in insertion order, which is the same order ScriptHost uses to
            // build constructor arguments.
            foreach (string memberName in objects.Keys)
            {
                // The runtime type is used, not the declared type, so the field has the concrete
                // class type.
                Type type = objects[memberName].GetType();
                //Add the using statement that will make it easier to use the objects
                //from the script as well as add them to the code
                namespaceHost.Imports.Add(new CodeNamespaceImport(type.Namespace));

                // Nested and generic types have FullName values such as "Outer+Inner" that are not
                // valid in source, so the provider renders the type name.
                string typeFullName = provider.GetTypeOutput(new CodeTypeReference(type));
                //Add the parameter to the constructor
                codeClass.Members.Add(CreateField(memberName, typeFullName));
                // Parameters are named _p0, _p1 and so on, which avoids clashing with the field
                // names used in the assignment.
                string paramName = string.Format("_p{0}", counter);
                constructor.Parameters.Add(new CodeParameterDeclarationExpression(new CodeTypeReference(type), paramName));
                // The field is referenced by its member name, so the name must be a valid
                // identifier in the script language.
                constructor.Statements.Add(new CodeAssignStatement(new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), memberName), new CodeSnippetExpression(paramName)));
                counter++;
            }

            //Create member method to run user code.
            CodeMemberMethod runMethod = new CodeMemberMethod();
            runMethod.Attributes = MemberAttributes.Public;
            runMethod.Name = "Run";

            //Run method may have an optional return code.
            //By default it will be void.
            if (null != returnType)
            {
                runMethod.ReturnType = new CodeTypeReference(returnType.FullName);
            }

            //Script Text/Code body.
            CodeSnippetStatement scriptBody = new CodeSnippetStatement(scriptText);
            // Errors are reported against "Script.cs" or "Script.vb", counted from line 1 of the
            // user text.
            scriptBody.LinePragma = new CodeLinePragma(Path.ChangeExtension(this.scriptFileName, provider.FileExtension), 1);

            //Add script body.
            runMethod.Statements.Add(scriptBody);

            //Add method body to class body.
            codeClass.Members.Add(runMethod);

            return unit;
        }

        private CodeTypeMember CreateField(string fieldName, string type)
        {
            string fieldTemplate;

            // Fields are emitted as raw snippets because CodeDOM has no readonly field modifier.
            if (provider is CSharpCodeProvider)
            {
                fieldTemplate = "readonly {0} {1};";
            }
            else if (provider is VBCodeProvider)
            {
                fieldTemplate = "Private ReadOnly Dim {1} As {0}";
            }
            else
            {
                // Only the C# and VB providers are handled. Any other provider is rejected here.
                throw new NotSupportedException(string.Format(
                    "CodeDOM provider {0} is not supported.", provider.GetType()));
            }

            return new CodeSnippetTypeMember(string.Format(
                fieldTemplate, type, fieldName));
        }

    }
}
