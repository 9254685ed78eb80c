using System.CodeDom.Compiler;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;
using DevExpress.XtraBars;
using SelsaRen.Common.UI.Controls;
using SelsaRen.Common.UI.Forms;
using SelsaRen.Common.UI.Forms.Editors;
using SelsaRen.Enforce.Legacy;
using Xunit;

namespace SelsaRen.Enforce.Tests.Editors
{
    /// <summary>The condition editor as the GUI's ScriptEditorForm uses it: through its protected members.</summary>
    public class ConditionEditor : DotNetScriptEditorForm
    {
        public SyntaxEditor Editor { get { return CurrentEditor; } }

        /// <summary>Clicks the command item that carries the tag, as the user does from the menu.</summary>
        public void Click(string tag)
        {
            BarItem item = CommandManager.Items.Cast<BarItem>().First(i => (string)i.Tag == tag);
            item.GetType().GetMethod("PerformClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(BarItemLink) }, null)
                .Invoke(item, new object[] { null });
        }

        public void Output(string text, object tag)
        {
            AddMessageToOutput(text, tag);
        }

        public SyntaxEditor OutputEditor
        {
            get { return All(this).OfType<SyntaxEditor>().First(e => e != editor); }
        }

        public static Control[] All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c))).ToArray();
        }
    }

    [Collection("WinForms")]
    public class ScriptEditorTests
    {
        [Fact]
        public void Commands_CommentUndoFindAndGoToLine_ChangeTextAndCaret()
        {
            using (var form = new ConditionEditor { ScriptText = "int a = 1;\nint b = 2;\nreturn a + b;" })
            {
                form.Show();
                SyntaxEditor editor = form.Editor;
                editor.Select(0, 12);

                form.Click("cmdComment");
                Assert.Equal("//int a = 1;\n//int b = 2;\nreturn a + b;", form.ScriptText);
                form.Click("cmdUncomment");
                Assert.Equal("int a = 1;\nint b = 2;\nreturn a + b;", form.ScriptText);
                form.Click("cmdUndo");
                Assert.Equal("//int a = 1;\n//int b = 2;\nreturn a + b;", form.ScriptText);
                Assert.True(form.IsDocumentModified);

                editor.Caret.Offset = 0;
                form.Click("cmdFind");
                var find = Application.OpenForms.OfType<FindFormDevX>().Single();
                ConditionEditor.All(find).OfType<TextBox>().First().Text = "return";
                ConditionEditor.All(find).OfType<Button>().First(b => b.Text == "Find Next").PerformClick();
                Assert.Equal("return", editor.SelectedText);

                var timer = new Timer { Interval = 50 };
                timer.Tick += (s, e) =>
                {
                    var go = Application.OpenForms.OfType<GotoFormDevX>().FirstOrDefault();
                    if (go != null)
                    {
                        timer.Stop();
                        go.Value = 2;
                        go.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                form.Click("cmdGoTo");
                Assert.Equal(new DocumentPosition(1, 0), editor.Caret.DocumentPosition);
                form.Close();
            }
        }

        [Fact]
        public void CompilerErrorInOutput_DoubleClicked_MarksItsLineAndColumn()
        {
            using (var form = new ConditionEditor { ScriptText = "int a = 1;\nint b = 2 \nreturn a + b;" })
            {
                form.Show();
                var error = new CompilerError("Rule001", 2, 5, "CS1002", "; expected");
                form.Output("Rule001(2,5): error CS1002: ; expected", error);

                SyntaxEditor output = form.OutputEditor;
                output.Caret.Offset = 0;
                typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(output, new object[] { System.EventArgs.Empty });

                SpanIndicatorLayer layer = form.Editor.Document.SpanIndicatorLayers[CompilerErrorSpanIndicator.DefaultName];
                Assert.Same(error, layer[0].Tag);
                Assert.Equal(new TextRange(15, 16), layer.GetRange(0));
                Assert.Equal(15, form.Editor.Caret.Offset);
                form.Close();
            }
        }

        [Fact]
        public void ImageList16_HasTheSlotOfEveryPng16Value()
        {
            var images = Images.Instance.ImageList16.Images;

            Assert.Equal(1 + (int)System.Enum.GetValues(typeof(Png16)).Cast<Png16>().Max(), images.Count);
            Assert.Equal(16, images[(int)Png16.RUN].Width);
        }

        [Fact]
        public void ScriptShower_ShowsScriptInSqlEditorAndFindsText()
        {
            using (var form = new ScriptShower("CREATE TABLE dbo.Orders (ID int)", null, false, "dbo.Orders", true))
            {
                var editor = (SqlEditor)form.Controls[0];
                bool found;
                editor.Find("Orders", out found, false, false, false, false, false);

                Assert.True(found);
                Assert.Equal("CREATE TABLE dbo.Orders (ID int)", form.ScriptText);
                Assert.Equal("Orders", editor.Document.SelectedText);
            }
        }
    }
}
