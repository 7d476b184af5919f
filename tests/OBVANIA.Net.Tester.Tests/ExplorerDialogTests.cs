using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace OBVANIA.Net.Tester.Tests
{
    /// <summary>
    /// The explorer's name dialogs and the AUT dialog, shown modally and driven from a timer.
    /// </summary>
    public class ExplorerDialogTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string path;
        private readonly TestSuiteManager manager = new TestSuiteManager();
        private readonly List<string> shown = new List<string>(); //Texts of the message boxes closed by Box()

        public ExplorerDialogTests()
        {
            Directory.CreateDirectory(dir);
            path = Path.Combine(dir, "Suite.testsuite");
            Assert.Equal(path, manager.CreateTestSuite(path));
        }

        public void Dispose() { Directory.Delete(dir, true); }

        private class Step { public Func<Form, bool> Ready; public Action<Form> Act; }

        // Runs show() while a timer plays the steps on the topmost form, each once that form suits it.
        // Steps run via BeginInvoke: Mono does not tick a timer whose handler is still running (in a
        // message box). After 2 s with no step to play the top form is closed, so nothing hangs.

        private static void Play(Action show, params Step[] steps)
        {
            Queue<Step> queue = new Queue<Step>(steps);
            bool pending = false;
            int idle = 0;
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (top == null || pending)
                    return;
                if (queue.Count > 0 && queue.Peek().Ready(top))
                {
                    Step step = queue.Dequeue();
                    pending = true;
                    idle = 0;
                    top.BeginInvoke((MethodInvoker)delegate { pending = false; step.Act(top); });
                }
                else if (++idle > 40)
                    top.Close();
            };
            timer.Start();
            show();
            timer.Dispose();
            Assert.Equal(0, queue.Count); //steps left
        }

        private static Step On(Action<Form> act)
        {
            return new Step { Ready = f => f.GetType().Assembly == typeof(AUTConfigDialog).Assembly, Act = act };
        }

        // Types into the named text boxes (name, text, name, text...) and clicks OK

        private static Step Ok(params string[] fields)
        {
            return On(d =>
            {
                for (int i = 0; i < fields.Length; i += 2)
                    d.Controls.Find(fields[i], true)[0].Text = fields[i + 1];
                d.AcceptButton.PerformClick();
            });
        }

        // Closes a message box (Mono's MessageBoxForm), noting its text

        private Step Box()
        {
            return new Step { Ready = f => f.GetType().Name == "MessageBoxForm", Act = f => { shown.Add((string)Get(f, "msgbox_text")); f.Close(); } };
        }

        private static object Get(object o, string field)
        {
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static readonly Step Cancel = On(d => d.CancelButton.PerformClick());

        private TestSuiteManager Saved()
        {
            TestSuiteManager saved = new TestSuiteManager();
            Assert.True(saved.LoadFile(path));
            return saved;
        }

        private static TreeNode Find(TreeNodeCollection nodes, string text)
        {
            return nodes.Cast<TreeNode>().Select(n => n.Text == text ? n : Find(n.Nodes, text)).FirstOrDefault(n => n != null);
        }

        [Theory]
        [InlineData("createNewTestScript", "Test Scripts", "TestScript,Login", "GUIMap")]
        [InlineData("rename", "TestScript", "Login", "GUIMap")]
        [InlineData("rename", "GUIMap", "TestScript", "Login")]
        [InlineData("copy", "TestScript", "TestScript,Login", "GUIMap")]
        public void ExplorerMenuDialogAppliesTheNameTyped(string menu, string selected, string scripts, string maps)
        {
            TestSuiteExplorer explorer = new TestSuiteExplorer { testsuitemanager = manager, IconList = new ImageList() };
            explorer.UpdateTestSuiteExplorer();
            TreeView tree = (TreeView)Get(explorer, "treeView");
            tree.SelectedNode = Find(tree.Nodes, selected);
            string prefilled = null;
            //Script files are named by the second: one made in the suite's second would collide
            for (int second = DateTime.Now.Second; DateTime.Now.Second == second; )
                System.Threading.Thread.Sleep(20);

            Play(((ToolStripMenuItem)Get(explorer, menu + "ToolStripMenuItem")).PerformClick,
                On(d => prefilled = d.Controls.Find("nameBox", true)[0].Text),
                Ok("nameBox", "Login"));

            Assert.Equal(menu == "createNewTestScript" ? "" : selected, prefilled);
            TestSuiteManager saved = Saved();
            Assert.Equal(scripts.Split(','), saved.ReturnTestScriptsCollection().Cast<string>());
            Assert.Equal(maps.Split(','), saved.ReturnGUIMapsCollection().Cast<string>());
            string[] files = scripts.Split(',').Select(saved.ReturnTestScriptFileName).ToArray();
            Assert.Equal(files.Length, files.Where(File.Exists).Distinct().Count()); //each script has its own file
        }

        [Theory]
        [InlineData("New")]
        [InlineData("Rename")]
        [InlineData("Copy")]
        public void NameDialogRefusesEmptyAndTakenNamesAndStaysOpen(string kind)
        {
            manager.CreateTestScript("Other");
            TestSuiteExplorerDialog dialog = kind == "New" ? new TestSuiteExplorerNewDialog() : kind == "Rename"
                ? (TestSuiteExplorerDialog)new TestSuiteExplorerReplaceDialog() : new TestSuiteExplorerCopyDialog();
            dialog.NodeType = kind == "New" ? "TestScriptsNode" : "TestScriptNode";
            dialog.NodeText = kind == "New" ? null : "TestScript";
            dialog.testsuitemanager = manager;
            string before = File.ReadAllText(path);

            Play(() => dialog.ShowDialog(),
                Ok("nameBox", "  "), Box(),
                Ok("nameBox", kind == "New" ? "TestScript" : "Other"), Box(),
                Cancel);

            Assert.Equal(new[] { "Please enter a name.", manager.LastError }, shown);
            Assert.EndsWith("exist.", manager.LastError); //refused for the taken name
            Assert.Equal(before, File.ReadAllText(path));
        }

        [Fact]
        public void AUTDialogShowsAndSavesTheFourValues()
        {
            manager.UpdateAUTConfig(new TestSuiteManager.AUTConfig("app.exe", "-v", "C:\\app", 30));
            string[] names = { "application", "arguments", "workingDirectory", "timeout" };
            string[] seen = null;

            Play(() => new AUTConfigDialog(manager).ShowDialog(),
                On(d => seen = names.Select(n => d.Controls.Find(n, true)[0].Text).ToArray()),
                Ok("application", "b.exe", "arguments", "-x 1", "workingDirectory", "D:\\b", "timeout", " 45 "));

            Assert.Equal(new[] { "app.exe", "-v", "C:\\app", "30" }, seen);
            TestSuiteManager.AUTConfig config = Saved().ReturnAUTConfig();
            Assert.Equal(new object[] { "b.exe", "-x 1", "D:\\b", 45 }, new object[] { config.Application, config.Arugments, config.WorkingDirectory, config.Timeout });
        }

        [Theory]
        [InlineData("abc")]
        [InlineData("1.5")]
        [InlineData("")]
        public void AUTDialogRefusesATimeoutThatIsNotAWholeNumber(string timeout)
        {
            string before = File.ReadAllText(path);

            Play(() => new AUTConfigDialog(manager).ShowDialog(),
                Ok("application", "b.exe", "timeout", timeout), Box(),
                Cancel);

            Assert.Equal(new[] { "The startup timeout must be a whole number." }, shown);
            Assert.Equal(before, File.ReadAllText(path));
        }
    }
}
