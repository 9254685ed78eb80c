/*
 * Tests ScriptHost: CreateExecutor compiles a condition body into a class derived from the given
 * base type, passing the argument array to the base constructor, and Execute runs the body. A body
 * that does not compile throws CompilerErrorException carrying the compiler's errors.
 */
using System.CodeDom.Compiler;
using System.Linq;
using SelsaRen.Enforce.ScriptingHost;
using Xunit;

namespace SelsaRen.Enforce.Tests.ScriptingHost
{
    /// <summary>A base class of a compiled condition: it takes the rule's argument in its constructor, as the model's rules do.</summary>
    public class CountingBase
    {
        /// <summary>
        /// Static so the test can read what the compiled code reported.
        /// </summary>
        public static string Seen;
        protected readonly string Name;

        public CountingBase(string name)
        {
            Name = name;
        }

        protected void Report(string text)
        {
            Seen = text;
        }
    }

    public class ScriptHostTests
    {
        [Fact]
        public void CreateExecutor_CompilesConditionAgainstBaseClassAndRunsIt()
        {
            ScriptHost host = new ScriptHost(ScriptLanguage.CSharp);
            IExecutor executor = host.CreateExecutor("MyRule", typeof(CountingBase), "Report(Name + \" checked\");", new object[] { "dbo.Orders" });
            // Cleared before running so the assertion sees only this execution's report.
            CountingBase.Seen = null;

            executor.Execute();

            Assert.Equal("dbo.Orders checked", CountingBase.Seen);
            Assert.IsAssignableFrom<CountingBase>(executor);
        }

        [Fact]
        public void CreateExecutor_ConditionWithError_ThrowsWithCompilerErrors()
        {
            ScriptHost host = new ScriptHost(ScriptLanguage.CSharp);

            CompilerErrorException ex = Assert.Throws<CompilerErrorException>(
                () => host.CreateExecutor("MyRule", typeof(CountingBase), "Report(UnknownThing);", new object[] { "x" }));

            Assert.NotEmpty(ex.Errors);
            // The unknown name must produce at least one real error, not a warning, that names it.
            Assert.Contains(ex.Errors.Cast<CompilerError>(), e => !e.IsWarning && e.ErrorText.Contains("UnknownThing"));
        }
    }
}
