using Microsoft.CSharp;
using Microsoft.VisualBasic;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// Provides services for script compilation and execution.
    /// </summary>
    public class ScriptHost
    {
        /// <summary>
        /// csc /lib takes a comma-separated list of directories, while vbc /libpath takes a
        /// semicolon-separated one.
        /// </summary>
        private const char CSharpSeparator = ',';
        private const char VBSeparator = ';';

        private readonly CodeObjectCollection codeObjects;
        private readonly StringCollection referencedAssemblies = new StringCollection();
        private readonly StringCollection importedNamespaces = new StringCollection();
        private ScriptLanguage language;
        private CompilerParameters compilerParameters;
        /// <summary>
        /// Set by AddCodeObject to force a rebuild. The cached compilerParameters is reused until
        /// then.
        /// </summary>
        private bool updateCompilerParameters;

        /// <summary>
        /// Creates a script object using default C# as script language.
        /// </summary>
        public ScriptHost() : this(ScriptLanguage.CSharp)
        {
        }

        /// <summary>
        /// Creates a script object for specified script language.
        /// </summary>
        /// <param name="language"></param>
        public ScriptHost(ScriptLanguage language)
        {
            this.language = language;
            this.codeObjects = new CodeObjectCollection();
            this.updateCompilerParameters = false;
        }

        /// <summary>
        /// Gets or sets the scripting language.
        /// </summary>
        public ScriptLanguage Language
        {
            get
            {
                return language;
            }
            set
            {
                if (language != value)
                {
                    //Invalidate parameters.
                    compilerParameters = null;
                    language = value;
                }
            }
        }

        /// <summary>
        /// Gets an instance of string collection containing referenced assemblies.
        /// </summary>
        public StringCollection ReferencedAssemblies
        {
            get { return referencedAssemblies; }
        }

        /// <summary>
        /// Gets an instance of string collection containing imported namespaces.
        /// </summary>
        public StringCollection ImportedNamespaces
        {
            get
            {
                return importedNamespaces;
            }
        }

        /// <summary>
        /// Generates script source to specified output file.
        /// </summary>
        /// <param name="fileName">the name of the file to be generated</param>
        /// <param name="scriptText">script-specific source code</param>
        public void GenerateSource(string fileName, string scriptText)
        {
            // A void return makes Run generate as a method with no return value.
            GenerateSource(fileName, scriptText, typeof(void));
        }

        /// <summary>
        /// Generates script source to specified output file.
        /// </summary>
        /// <param name="fileName">the name of the file to be generated</param>
        /// <param name="scriptText">script-specific source code</param>
        /// <param name="returnType">specific return code</param>
        public void GenerateSource(string fileName, string scriptText, Type returnType)
        {

            //Ensure target directory exists.
            FileInfo file = new FileInfo(fileName);
            // Missing parent directories are created so the StreamWriter does not fail.
            if (!file.Directory.Exists)
            {
                file.Directory.Create();
            }

            // The second argument false overwrites any existing file instead of appending.
            using (StreamWriter writer = new StreamWriter(fileName, false))
            {
                GenerateSource(writer, scriptText, returnType);
            }
        }

        /// <summary>
        /// Generates script source.
        /// </summary>
        /// <param name="textWriter">TextWriter instance</param>
        /// <param name="scriptText">script-specific source code</param>
        public void GenerateSource(TextWriter textWriter, string scriptText)
        {
            GenerateSource(textWriter, scriptText, typeof(void));
        }


        /// <summary>
        /// Generates script source.
        /// </summary>
        /// <param name="textWriter">TextWriter instance</param>
        /// <param name="scriptText">script-specific source code</param>
        /// <param name="returnType">specific return code</param>
        public void GenerateSource(TextWriter textWriter, string scriptText, Type returnType)
        {

            Compiler compiler = new Compiler(this.language);
            SourceGenerator sourceGenerator = new SourceGenerator(compiler.Provider);

            CodeDomProvider provider = compiler.Provider;

            //Generate Source.
            CodeCompileUnit unit = sourceGenerator.GenerateSource(scriptText, codeObjects, returnType);

            //Output Formatting.
            IndentedTextWriter indentedTextWriter = new IndentedTextWriter(textWriter);

            //Generate code
            ICodeGenerator gen = provider.CreateGenerator(indentedTextWriter);
            CodeGeneratorOptions opts = new CodeGeneratorOptions();
            // "C" bracing puts each brace on its own line in the generated output.
            opts.BracingStyle = "C";

            gen.GenerateCodeFromCompileUnit(unit, indentedTextWriter, opts);
        }

        /// <summary>
        /// Compiles the code, then creates the instance of the class provided with the code.
        /// It calls specific constructor depending on number of code objects in the collection.
        /// </summary>
        /// <param name="script">script-specific source code</param>
        /// <param name="returnType">specific return code</param>
        private object CreateInstance(string script, Type returnType)
        {
            CompilerResults results = Compile(script, returnType);
            // A non-zero native return value means the compile failed. Errors is then thrown as a
            // CompilerErrorException.
            if (results.NativeCompilerReturnValue != 0)
            {
                throw new CompilerErrorException(results.Errors);
            }
            Assembly assembly = results.CompiledAssembly;

            object[] constructorParams = new object[codeObjects.Count];

            int i = 0;
            // Values are passed in collection order, which matches the order of the _p{n}
            // parameters generated by SourceGenerator.
            foreach (string key in codeObjects)
            {
                constructorParams[i++] = codeObjects[key];
            }
            // CreateInstance picks the constructor that matches constructorParams. With no code
            // objects this is the parameterless one.
            return assembly.CreateInstance(
                SourceGenerator.ClassName, //type name
                true,
                BindingFlags.Default,
                null,
                constructorParams,
                null,
                null);
        }

        /// <summary>
        /// Compiles the code, then invokes Run method to execute code within the script. Returns some specific value.
        /// </summary>
        /// <param name="script">script-specific source code</param>
        /// <param name="returnType">specific return code</param>
        public object Run(string script, Type returnType)
        {
            // Compilation and instantiation failures surface directly, before the try block.
            object instance = CreateInstance(script, returnType);
            try
            {
                // Run is public and non-static, so InvokeMember finds it by name. The result is
                // boxed, or null when the method is void.
                return instance.GetType().InvokeMember("Run", BindingFlags.InvokeMethod, null, instance, new object[0]);
            }
            catch (TargetInvocationException ex)
            {
                //Wrap the inner exception generate by scripting code.
                throw new ScriptRuntimeException(ex.InnerException);
            }
        }

        /// <summary>
        /// Compiles the code, then invokes Run method to execute code within the script.
        /// It calls specific constructor depending on number of code objects in the collection.
        /// </summary>
        /// <param name="script">script-specific source code</param>
        public void Run(string script)
        {
            // This overload compiles the script with a void Run.
            CompilerResults results = Compile(script);
            if (results.NativeCompilerReturnValue != 0)
            {
                throw new CompilerErrorException(results.Errors);
            }
            Assembly assembly = results.CompiledAssembly;

            object[] constructorParams = new object[codeObjects.Count];

            int i = 0;
            foreach (string key in codeObjects)
            {
                constructorParams[i++] = codeObjects[key];
            }
            object instance = assembly.CreateInstance(
                SourceGenerator.ClassName, //type name
                true,
                BindingFlags.Default,
                null,
                constructorParams,
                null,
                null);

            try
            {
                instance.GetType().InvokeMember("Run", BindingFlags.InvokeMethod, null, instance, new object[0]);
            }
            catch (TargetInvocationException ex)
            {
                //Wrap the inner exception generate by scripting code.
                throw new ScriptRuntimeException(ex.InnerException);
            }
        }

        /// <summary>
        /// Compiles the code.
        /// </summary>
        /// <param name="scriptText">script-specific source code</param>
        public CompilerResults Compile(string scriptText)
        {

            Compiler compiler = new Compiler(this.language);
            SourceGenerator sourceGenerator = new SourceGenerator(compiler.Provider);
            //Generate Source.
            CodeCompileUnit unit = sourceGenerator.GenerateSource(scriptText, codeObjects, typeof(void));
            // Every call regenerates the source and compiles a new assembly. Only the parameters
            // are cached.
            return compiler.Compile(GetCompilerParameters(), unit);
        }

        /// <summary>
        /// Compiles the code.
        /// </summary>
        /// <param name="scriptText">script-specific source code</param>
        public CompilerResults Compile(string scriptText, Type returnType)
        {

            Compiler compiler = new Compiler(this.language);
            SourceGenerator sourceGenerator = new SourceGenerator(compiler.Provider);
            //Generate Source.
            CodeCompileUnit unit = sourceGenerator.GenerateSource(scriptText, codeObjects, returnType);
            return compiler.Compile(GetCompilerParameters(), unit);
        }

        /// <summary>
        /// Adds a code object to the code object collection.
        /// </summary>
        /// <param name="name">...</param>
        /// <param name="objValue">...</param>
        public void AddCodeObject(string name, object objValue)
        {
            // The name must be unique. A duplicate causes NameObjectCollectionBase to store it
            // twice and generates a duplicate field.
            codeObjects.Add(name, objValue);
            //Invalidate compiler parameters.
            updateCompilerParameters = true;
        }

        /// <summary>
        /// Creates compiler parameters.
        /// </summary>
        /// <returns></returns>
        private CompilerParameters CreateCompilerParameters()
        {
            CompilerParameters compilerParameters = new CompilerParameters();

            //No standalone executable needed.
            compilerParameters.GenerateExecutable = false;

            //A memory flag.
            //CompilerParameters.OutputAssembly could be used instead
            //but at least additional temp .cs files generatd by
            //ASP.net CodeDomProvider have to be removed manually.
            compilerParameters.GenerateInMemory = true;
            // No debug information is produced, so script stack traces have no line numbers.
            compilerParameters.IncludeDebugInformation = false;

            // References added by the user through ReferencedAssemblies apply to every compile
            // made by this host.
            foreach (string assemblyPath in referencedAssemblies)
            {
                compilerParameters.ReferencedAssemblies.Add(assemblyPath);
            }
            return compilerParameters;
        }

        /// <summary>
        /// Returns the cached instance of compiler parameters unless it was
        /// invalidated by any operation that has no sense to the existing
        /// parameters e.g. adding a second code object once the parameters have already
        /// been calculated.
        /// </summary>
        /// <returns></returns>
        private CompilerParameters GetCompilerParameters()
        {
            // The cache is rebuilt when it is missing, after a language change, after a new
            // code object is added, or after a new referenced assembly is added.
            if (compilerParameters == null || updateCompilerParameters || ReferencesMissing())
            {
                compilerParameters = CreateCompilerParameters();

                // With no code objects, no CompilerOptions are added, so C# gets neither /optimize
                // nor /langversion.
                if (codeObjects.Count > 0)
                {
                    StringBuilder builder = new StringBuilder();
                    int i = 0;
                    // The separator goes between quoted paths but not after the last one. For
                    // example, two directories give "a","b".
                    int lastIndex = codeObjects.AssemblyLocations.Count - 1;
                    char separator = CSharpSeparator;

                    switch (language)
                    {
                        case ScriptLanguage.CSharp:
                            builder.Append(" /optimize /langversion:" + Properties.Resources.CSharpVersion + " /lib:");
                            separator = CSharpSeparator;
                            break;
                        case ScriptLanguage.VB:
                            builder.Append(" /libpath:");
                            separator = VBSeparator;
                            break;
                    }


                    foreach (string asmLocation in codeObjects.AssemblyLocations)
                    {
                        builder.AppendFormat("\"{0}\"", asmLocation);

                        if (i < lastIndex)
                        {
                            builder.Append(separator);
                        }
                        i++;
                    }
                    // The options are appended to the fresh parameters from
                    // CreateCompilerParameters, so they are added only once per rebuild.
                    compilerParameters.CompilerOptions += builder.ToString();

                    foreach (string assemblyFileName in codeObjects.ReferencedAssemblies)
                    {
                        compilerParameters.ReferencedAssemblies.Add(assemblyFileName);
                    }
                }
                // The flag is cleared only after a full rebuild. A language change alone relies on
                // compilerParameters being null.
                updateCompilerParameters = false;
            }

            return compilerParameters;

        }

        /// <summary>
        /// Returns true when a user referenced assembly is not in the cached parameters.
        /// </summary>
        private bool ReferencesMissing()
        {
            foreach (string assemblyPath in referencedAssemblies)
            {
                if (!compilerParameters.ReferencedAssemblies.Contains(assemblyPath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Generates derived source of IEvaluator.
        /// </summary>
        /// <param name="textWriter">...</param>
        /// <param name="className">...</param>
        /// <param name="baseClassType">...</param>
        /// <param name="methodBody">...</param>
        /// <param name="args">...</param>
        public void GenerateEvaluatorSource(TextWriter textWriter, string className, Type baseClassType, string methodBody, params object[] args)
        {
            EvaluatorGenerator generator = new EvaluatorGenerator();
            generator.BaseType = baseClassType;
            generator.ClassName = className;
            generator.ConstructorArgs = args;
            generator.MethodBody = methodBody;
            // The host's namespace list is shared by reference, so later changes affect any
            // further generation from it.
            generator.ImportedNamespaces = importedNamespaces;

            CodeCompileUnit unit = generator.GenerateSource();

            //Output Formatting.
            IndentedTextWriter indentedTextWriter = new IndentedTextWriter(textWriter);

            //Generate code
            ICodeGenerator gen = Compiler.GetProvider(this.language).CreateGenerator(indentedTextWriter);
            CodeGeneratorOptions opts = new CodeGeneratorOptions();
            opts.BracingStyle = "C";

            gen.GenerateCodeFromCompileUnit(unit, indentedTextWriter, opts);
        }

        /// <summary>
        /// Compiles code and returns results.
        /// </summary>
        /// <param name="args">ctor arguments</param>
        /// <returns>compiler results</returns>
        public CompilerResults CompileEvaluator(string className, Type baseClassType, string methodBody, params object[] args)
        {
            EvaluatorGenerator generator = new EvaluatorGenerator();
            generator.BaseType = baseClassType;
            generator.ClassName = className;
            generator.ConstructorArgs = args;
            generator.MethodBody = methodBody;
            generator.ImportedNamespaces = importedNamespaces;

            CodeCompileUnit unit = generator.GenerateSource();
            // Derived classes get fresh parameters on every call and never touch the script cache.
            CompilerParameters compilerParameters = GetCompilerParameters(baseClassType);
            Compiler compiler = new Compiler(this.language);
            return compiler.Compile(compilerParameters, unit);
        }

        /// <summary>
        /// Compiles code and creates IEvaluator implementation.
        /// </summary>
        /// <param name="className">name of derived class</param>
        /// <param name="baseClassType">base type</param>
        /// <param name="methodBody">...</param>
        /// <param name="args">ctor arguments</param>
        /// <returns>Derived IEvaluator</returns>
        public IEvaluator CreateEvaluator(string className, Type baseClassType, string methodBody, params object[] args)
        {

            EvaluatorGenerator generator = new EvaluatorGenerator();
            generator.BaseType = baseClassType;
            generator.ClassName = className;
            generator.ConstructorArgs = args;
            generator.MethodBody = methodBody;
            generator.ImportedNamespaces = importedNamespaces;
            CodeCompileUnit unit = generator.GenerateSource();
            CompilerParameters compilerParameters = GetCompilerParameters(baseClassType);
            Compiler compiler = new Compiler(this.language);
            CompilerResults results = compiler.Compile(compilerParameters, unit);
            if (results.NativeCompilerReturnValue != 0)
            {
                throw new CompilerErrorException(results.Errors);
            }

            // The type is looked up as BaseType.Namespace plus className, which matches
            // DerivedClassGenerator's namespace. If the namespace is null, a leading "." results.
            return (IEvaluator)results.CompiledAssembly.CreateInstance(
                baseClassType.Namespace + "." + className,
                true,
                BindingFlags.Default,
                null,
                args,
                null,
                null);
        }

        /// <summary>
        /// Determines compiler parameters.
        /// 
        ///  Adds itself and given type's parent assembly locations among referenced assemblies 
        ///  required while compiling derived classes.
        /// </summary>
        /// <param name="type">base class type</param>
        /// <returns>CompilerParameters object</returns>
        private CompilerParameters GetCompilerParameters(Type type)
        {

            CompilerParameters compilerParameters = CreateCompilerParameters();

            StringBuilder builder = new StringBuilder();
            //Needed to find BaseType.
            Assembly thisAssembly = Assembly.GetAssembly(GetType());

            //Base Type parent assembly referenced as external library.
            switch (language)
            {
                case ScriptLanguage.CSharp:
                    builder.Append(" /optimize /langversion:" + Properties.Resources.CSharpVersion + " /lib:");
                    // Only the base type's directory is searched. It is quoted so that paths with
                    // spaces survive.
                    builder.AppendFormat("\"{0}\"", Path.GetDirectoryName(type.Assembly.Location));
                    break;
                case ScriptLanguage.VB:
                    builder.Append(" /libpath:");
                    builder.AppendFormat("\"{0}\"", Path.GetDirectoryName(type.Assembly.Location));
                    break;
            }


            compilerParameters.CompilerOptions += builder.ToString();

            // Add system references
            compilerParameters.ReferencedAssemblies.Add("System.dll");
            compilerParameters.ReferencedAssemblies.Add("System.Core.dll");
            compilerParameters.ReferencedAssemblies.Add("System.Xml.dll");
            compilerParameters.ReferencedAssemblies.Add("System.Data.dll");

            // Add referenced assemblies (this file for reference to
            // IExecutor and IEvaluator interfaces).

            compilerParameters.ReferencedAssemblies.Add(thisAssembly.Location);
            // The base type's assembly is referenced by full path. If it is the same as
            // thisAssembly, it is added twice.
            compilerParameters.ReferencedAssemblies.Add(type.Assembly.Location);
            return compilerParameters;
        }

        /// <summary>
        /// Generates derived source of IExecutor.
        /// </summary>
        /// <param name="textWriter">...</param>
        /// <param name="className">name of the derived class</param>
        /// <param name="baseClassType">base type</param>
        /// <param name="methodBody">method body</param>
        /// <param name="args">ctor arguments</param>
        public void GenerateExecutorSource(TextWriter textWriter, string className, Type baseClassType, string methodBody, params object[] args)
        {
            ExecutorGenerator generator = new ExecutorGenerator();
            generator.BaseType = baseClassType;
            generator.ClassName = className;
            generator.ConstructorArgs = args;
            generator.MethodBody = methodBody;
            generator.ImportedNamespaces = importedNamespaces;

            CodeCompileUnit unit = generator.GenerateSource();

            //Output Formatting.
            IndentedTextWriter indentedTextWriter = new IndentedTextWriter(textWriter);

            //Generate code
            ICodeGenerator gen = Compiler.GetProvider(this.language).CreateGenerator(indentedTextWriter);
            CodeGeneratorOptions opts = new CodeGeneratorOptions();
            opts.BracingStyle = "C";

            gen.GenerateCodeFromCompileUnit(unit, indentedTextWriter, opts);
        }

        /// <summary>
        /// Compiles code and returns results.
        /// </summary>
        /// <param name="args">ctor arguments</param>
        /// <returns>compiler results</returns>
        public CompilerResults CompileExecutor(string className, Type baseClassType, string methodBody, params object[] args)
        {
            ExecutorGenerator generator = new ExecutorGenerator();
            generator.BaseType = baseClassType;
            generator.ClassName = className;
            generator.ConstructorArgs = args;
            generator.MethodBody = methodBody;
            generator.ImportedNamespaces = importedNamespaces;

            CodeCompileUnit unit = generator.GenerateSource();
            Compiler compiler = new Compiler(this.language);
            CompilerParameters compilerParameters = GetCompilerParameters(baseClassType);
            return compiler.Compile(compilerParameters, unit);
        }

        /// <summary>
        /// Compiles code and creates IExecutor implementation.
        /// </summary>
        /// <param name="className">...</param>
        /// <param name="baseClassType">...</param>
        /// <param name="methodBody">...</param>
        /// <param name="args">...</param>
        /// <returns>Derived IExecutor</returns>
        public IExecutor CreateExecutor(string className, Type baseClassType, string methodBody, params object[] args)
        {
            ExecutorGenerator generator = new ExecutorGenerator();
            generator.BaseType = baseClassType;
            generator.ClassName = className;
            generator.ConstructorArgs = args;
            generator.MethodBody = methodBody;
            generator.ImportedNamespaces = importedNamespaces;

            CodeCompileUnit unit = generator.GenerateSource();

            Compiler compiler = new Compiler(this.language);
            CompilerParameters compilerParameters = GetCompilerParameters(baseClassType);

            CompilerResults results = compiler.Compile(compilerParameters, unit);
            // A failed compile throws before any instance is created.
            if (results.NativeCompilerReturnValue != 0)
            {
                throw new CompilerErrorException(results.Errors);
            }

            // The cast fails if the generated type does not implement IExecutor. ExecutorGenerator
            // always adds that interface.
            return (IExecutor)results.CompiledAssembly.CreateInstance(
                baseClassType.Namespace + "." + className,
                true,
                BindingFlags.Default,
                null,
                args,
                null,
                null);
        }
    }
}
