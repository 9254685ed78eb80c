using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Specialized;
using System.Reflection;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// DerivedClassGenerator provides base capabilities for
    /// a derived class code generator.
    /// </summary>
    internal class DerivedClassGenerator
    {
        private string className;
        private Type baseType;
        private object[] constructorArgs;
        private StringCollection importedNamespaces;

        /// <summary>
        /// Gets or sets a derived class name.
        /// </summary>
        public string ClassName
        {
            get
            {
                return className;
            }
            set
            {
                className = value;
            }
        }

        /// <summary>
        /// Gets or sets a base class for derived class.
        /// </summary>
        public Type BaseType
        {
            get
            {
                return baseType;
            }
            set
            {
                baseType = value;
            }
        }

        /// <summary>
        /// Gets or sets constructor arguments.
        /// </summary>
        public object[] ConstructorArgs
        {
            get
            {
                return constructorArgs;
            }
            set
            {
                constructorArgs = value;
            }
        }

        /// <summary>
        /// Gets or sets namespaces to be imported.
        /// </summary>
        public StringCollection ImportedNamespaces
        {
            get
            {
                return importedNamespaces;
            }
            set
            {
                importedNamespaces = value;
            }
        }

        /// <summary>
        /// Generates source code for derived class.
        /// </summary>
        public CodeCompileUnit GenerateSource()
        {

            //Create a new code compile unit object that will provide the
            //source generated
            CodeCompileUnit unit = new CodeCompileUnit();

            // The derived class shares its base type's namespace, and CreateEvaluator and
            // CreateExecutor rely on that to find it.
            CodeNamespace @namespace = new CodeNamespace(BaseType.Namespace);
            unit.Namespaces.Add(@namespace);

            //Add the using statements.
            foreach (string namespaceName in SourceGenerator.ImportedNamespaces)
            {
                @namespace.Imports.Add(new CodeNamespaceImport(namespaceName));
            }

            // Host namespaces are optional and may repeat the defaults.
            if (importedNamespaces != null)
            {
                foreach (string namespaceName in importedNamespaces)
                {
                    @namespace.Imports.Add(new CodeNamespaceImport(namespaceName));
                }
            }

            CodeTypeDeclaration codeClass = new CodeTypeDeclaration(ClassName);
            codeClass.BaseTypes.Add(BaseType);
            @namespace.Types.Add(codeClass);

            // The constructor must be built before CreateMembers so that its signature reflects
            // ConstructorArgs.
            CodeConstructor constructor = CreateConstructor();

            codeClass.Members.Add(constructor);

            // Subclasses add the interface and its method here. The base implementation adds
            // nothing.
            CreateMembers(codeClass);
            return unit;

        }

        /// <summary>
        /// Creates class members.
        /// </summary>
        /// <param name="codeClass">...</param>
        protected virtual void CreateMembers(CodeTypeDeclaration codeClass)
        {
        }

        /// <summary>
        /// Create ctor using inspected ctor (if any) of the base type.
        ///
        /// ctor required in base class of a base type must be non-private.
        /// </summary>
        /// <returns></returns>
        private CodeConstructor CreateConstructor()
        {
            CodeConstructor ctor = new CodeConstructor();
            ctor.Attributes = MemberAttributes.Public;
            // Non-public constructors are included so that protected ones can be found.
            ConstructorInfo[] baseCtors = BaseType.GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);

            foreach (ConstructorInfo baseCtor in baseCtors)
            {
                //Use only non-private ctor
                if (baseCtor.IsPublic || baseCtor.IsFamily)
                {
                    ParameterInfo[] parameterInfos = baseCtor.GetParameters();

                    // Constructors are matched only by argument count. The first public or
                    // protected one whose count matches is chosen, regardless of argument types.
                    // ConstructorArgs must not be null.
                    if (parameterInfos.Length == ConstructorArgs.Length)
                    {
                        foreach (ParameterInfo parameterInfo in parameterInfos)
                        {
                            ctor.Parameters.Add(new CodeParameterDeclarationExpression(parameterInfo.ParameterType, parameterInfo.Name));
                            ctor.BaseConstructorArgs.Add(new CodeArgumentReferenceExpression(parameterInfo.Name));
                        }
                        break;
                    }
                }
            }
            // If no constructor matches, a parameterless constructor is emitted. It compiles only
            // if the base type has an accessible parameterless constructor.
            return ctor;
        }
    }
}
