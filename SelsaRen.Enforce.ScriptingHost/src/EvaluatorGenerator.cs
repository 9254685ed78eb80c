using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Reflection;

namespace SelsaRen.Enforce.ScriptingHost
{
    /// <summary>
    /// EvaluatorGenerator generates derived classes of IEvaluator that implement
    /// IEvaluator.Evaluate methods.
    /// </summary>
    internal class EvaluatorGenerator : DerivedClassGenerator
    {
        //Evaluator base types.
        private readonly Type interfaceType;
        private string methodBody;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public EvaluatorGenerator()
        {
            interfaceType = typeof(IEvaluator);
        }

        /// <summary>
        /// Gets or sets the body of Evaluate method.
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
            // The class derives from both the base type and IEvaluator. The base type is added
            // first in DerivedClassGenerator.GenerateSource.
            codeClass.BaseTypes.Add(interfaceType);

            //Create Evaluate method (private implementation)
            CodeMemberMethod evaluator = new CodeMemberMethod();
            // This is an explicit interface implementation, so Evaluate can be called only through
            // an IEvaluator reference.
            evaluator.PrivateImplementationType = new CodeTypeReference(interfaceType);
            evaluator.Name = "Evaluate";
            evaluator.ReturnType = new CodeTypeReference(typeof(object));

            //Evaluator Body
            CodeSnippetStatement statement = new CodeSnippetStatement(methodBody);
            statement.LinePragma = new CodeLinePragma(codeClass.Name, 1);

            evaluator.Statements.Add(statement);
            codeClass.Members.Add(evaluator);
        }


    }
}
