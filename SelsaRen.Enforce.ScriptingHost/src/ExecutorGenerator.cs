using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// ExecutorGenerator generates derived classes of IExecutor that implement
    /// IExecutor.Execute methods.
    /// </summary>
    internal class ExecutorGenerator : DerivedClassGenerator
    {
        //Executor base types.
        private readonly Type interfaceType;
        private string methodBody;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ExecutorGenerator()
        {
            interfaceType = typeof(IExecutor);
        }

        /// <summary>
        /// Gets or sets the body of Execute method.
        /// </summary>
        public string MethodBody
        {
            get
            {
                return methodBody;
            }
            set
            {
                methodBody = value;
            }
        }

        /// <summary>
        /// Creates class members.
        /// </summary>
        /// <param name="codeClass">parent class</param>
        protected override void CreateMembers(CodeTypeDeclaration codeClass)
        {
            // Adds IExecutor next to the base type that DerivedClassGenerator.GenerateSource
            // already added.
            codeClass.BaseTypes.Add(interfaceType);

            //Create Execute method (private implementation)
            CodeMemberMethod executeMethod = new CodeMemberMethod();
            // This is an explicit interface implementation of IExecutor.Execute. No return type is
            // set, so the method is void.
            executeMethod.PrivateImplementationType = new CodeTypeReference(interfaceType);
            executeMethod.Name = "Execute";

            //Method Body
            CodeSnippetStatement statement = new CodeSnippetStatement(methodBody);
            // Compiler errors report the class name as the file, counted from line 1.
            statement.LinePragma = new CodeLinePragma(codeClass.Name, 1);

            executeMethod.Statements.Add(statement);
            codeClass.Members.Add(executeMethod);
        }
    }
}
