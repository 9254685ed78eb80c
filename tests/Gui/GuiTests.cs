using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using SelsaRen.Common.Cli;
using SelsaRen.Common.Logging;
using Logger = SelsaRen.Common.Logging.Logger;
using SelsaRen.Enforce.Gui;
using SelsaRen.Enforce.Gui.Cli;
using SelsaRen.Enforce.Gui.UserControls;
using SelsaRen.Enforce.Model;
using SelsaRen.Enforce.SqlMetaData;
using SelsaRen.Enforce.Tests.Model;
using Xunit;

namespace SelsaRen.Enforce.Tests.Gui
{
    /// <summary>
    /// The program's start, its command line behind the licence check, and the main window.
    /// </summary>
    [Collection("Controller")]
    public class GuiTests
    {
        private readonly ModelFixture fixture;

        public GuiTests(ModelFixture fixture)
        {
            this.fixture = fixture;
        }

        private static string Capture(Func<int> run, out int code)
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                code = run();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>The licence server refuses: the command line prints so and ends with TrialExpired.</summary>
        [Fact]
        public void MainWithArgumentsIsRefusedByTheLicence()
        {
            MethodInfo main = typeof(ProductInfo).Assembly.EntryPoint;
            LoggingLevel level = Logger.Level;
            string logFolder = Logger.LogFolder, logFileName = Logger.LogFileName;
            string text;
            int code;
            try
            {
                text = Capture(() => (int)main.Invoke(null, new object[] { new[] { "/rulebase:any.axrb" } }), out code);
            }
            finally
            {
                // Main's logger settings and crash handlers are the process's: the tests after this one start without them.
                Logger.Level = level;
                Logger.LogFolder = logFolder;
                Logger.LogFileName = logFileName;
                Application.ThreadException -= (ThreadExceptionEventHandler)Delegate.CreateDelegate(typeof(ThreadExceptionEventHandler), main.DeclaringType, "Application_ThreadException");
                AppDomain.CurrentDomain.UnhandledException -= (UnhandledExceptionEventHandler)Delegate.CreateDelegate(typeof(UnhandledExceptionEventHandler), main.DeclaringType, "CurrentDomain_UnhandledException");
            }
            Assert.Equal((int)ErrorCode.TrialExpired, code);
            Assert.Contains("expired", text);
        }

        [Fact]
        public void ConsoleHelpPrintsTheUsage()
        {
            string text = Capture(() => new EnforceConsole().Process(new[] { "/?" }), out int code);
            Assert.Equal(0, code);
            Assert.Contains("/rb, /rulebase:<value>", text);
            Assert.Contains("h   HTML", text);
            Assert.Contains("/v, /verbose", text);
        }

        /// <summary>Behind the licence check: the window shows the opened rulebase's rules and object types.</summary>
        [Fact]
        public void MainFormShowsTheRulebase()
        {
            ProgramStart.Reset();
            Controller dc = ModelFixture.NewRulebase(("Table names", SqlObjectTypeScope.Table, "return true;"),
                ("Column names", SqlObjectTypeScope.Column, "return true;"));
            string file = Path.Combine(fixture.Folder, "gui.axrb");
            dc.Project.Save(file);
            dc.StartNewProject();
            // The rulebase opens as the program opens one given at the start.
            FieldInfo startup = typeof(MainFormDevX).Assembly.GetType("SelsaRen.Enforce.Gui.Program").GetField("StartupProjectName");
            startup.SetValue(null, file);
            using (MainFormDevX form = new MainFormDevX())
            {
                form.Show();
                Application.DoEvents();
                startup.SetValue(null, null);
                RulesListView rules = (RulesListView)Field(form, "usrRules");
                Assert.Equal(2, ((GridView)rules.GetCurrentGrid().MainView).DataRowCount);
                TreeList tree = (TreeList)Field(Field(form, "usrObjectTypes"), "treeListExplorer");
                string[] names = Enumerable.Range(0, 1000).Select(tree.GetNodeByVisibleIndex).TakeWhile(n => n != null).Select(n => n.GetDisplayText(0)).ToArray();
                Assert.Contains("Table (1, 1)", names);
                Assert.Contains("Column (1, 1)", names);
                form.Close();
            }
            ProgramStart.Reset();
        }

        private static object Field(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }
    }
}
