/*
 * Each test gets a fresh suite file in its own folder, deleted in Dispose, and drives a modal
 * dialog through Modal.Play with a list of steps. The results are judged from disk: Saved reloads
 * the suite into a new manager, and a refused change shows as the file text being the same before
 * and after. The naming theory reaches the dialogs through the explorer's menu items; the other
 * tests create the dialogs directly.
 */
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
        private readonly string dir = Fixtures.NewFolder();
        private readonly string path;
        private readonly TestSuiteManager manager = new TestSuiteManager();
        private readonly List<string> shown = new List<string>(); //Texts of the message boxes closed by Modal.Box(shown)

        public ExplorerDialogTests()
        {
            path = Path.Combine(dir, "Suite.testsuite");
            // The theory rows below expect the new suite to start with one script, TestScript, and
            // one map, GUIMap.
            Assert.Equal(path, manager.CreateTestSuite(path));
        }

        public void Dispose() { Directory.Delete(dir, true); }

        private TestSuiteManager Saved()
        {
            TestSuiteManager saved = new TestSuiteManager();
            Assert.True(saved.LoadFile(path));
            return saved;
        }

        private static TreeNode Find(TreeNodeCollection nodes, string text)
        {
            // Searches depth-first in tree order, testing each node before its children.
            // FirstOrDefault stops at the first hit because Select is lazy, and null means no node
            // has that text.
            return nodes.Cast<TreeNode>().Select(n => n.Text == text ? n : Find(n.Nodes, text)).FirstOrDefault(n => n != null);
        }

        /// <summary>
        /// Each row gives a menu item, the node selected before clicking it, and the script and map
        /// lists expected after typing Login. Renaming GUIMap, for instance, leaves TestScript
        /// alone and turns the map list into Login.
        /// </summary>
        [Theory]
        [InlineData("createNewTestScript", "Test Scripts", "TestScript,Login", "GUIMap")]
        [InlineData("rename", "TestScript", "Login", "GUIMap")]
        [InlineData("rename", "GUIMap", "TestScript", "Login")]
        [InlineData("copy", "TestScript", "TestScript,Login", "GUIMap")]
        public void ExplorerMenuDialogAppliesTheNameTyped(string menu, string selected, string scripts, string maps)
        {
            TestSuiteExplorer explorer = new TestSuiteExplorer { testsuitemanager = manager, IconList = new ImageList() };
            explorer.UpdateTestSuiteExplorer();
            TreeView tree = (TreeView)Modal.Get(explorer, "treeView");
            tree.SelectedNode = Find(tree.Nodes, selected);
            string prefilled = null;

            Modal.Play(((ToolStripMenuItem)Modal.Get(explorer, menu + "ToolStripMenuItem")).PerformClick,
                Modal.On(d => prefilled = d.Controls.Find("nameBox", true)[0].Text),
                Modal.Ok("nameBox", "Login"));

            // The new-script dialog's name box starts empty, while rename and copy start with the
            // selected node's name.
            Assert.Equal(menu == "createNewTestScript" ? "" : selected, prefilled);
            TestSuiteManager saved = Saved();
            Assert.Equal(scripts.Split(','), saved.ReturnTestScriptsCollection().Cast<string>());
            Assert.Equal(maps.Split(','), saved.ReturnGUIMapsCollection().Cast<string>());
            string[] files = scripts.Split(',').Select(saved.ReturnTestScriptFileName).ToArray();
            // Where drops scripts whose file is missing, and Distinct merges scripts that share a
            // file, so either case makes the count fall short.
            Assert.Equal(files.Length, files.Where(File.Exists).Distinct().Count()); //each script has its own file
        }

        [Theory]
        [InlineData("New")]
        [InlineData("Rename")]
        [InlineData("Copy")]
        public void NameDialogRefusesATakenNameAndStaysOpen(string kind)
        {
            manager.CreateTestScript("Other");
            TestSuiteExplorerDialog dialog = kind == "New" ? new TestSuiteExplorerNewDialog() : kind == "Rename"
                ? (TestSuiteExplorerDialog)new TestSuiteExplorerReplaceDialog() : new TestSuiteExplorerCopyDialog();
            dialog.NodeType = kind == "New" ? "TestScriptsNode" : "TestScriptNode";
            dialog.NodeText = kind == "New" ? null : "TestScript";
            dialog.testsuitemanager = manager;
            string before = File.ReadAllText(path);

            // The dialog must still be open after the message box for the Cancel step to close it.
            Modal.Play(() => dialog.ShowDialog(),
                Modal.Ok("nameBox", kind == "New" ? "TestScript" : "Other"), Modal.Box(shown),
                Modal.Cancel);

            Assert.Equal(new[] { manager.LastError }, shown);
            Assert.EndsWith("exist.", manager.LastError); //refused for the taken name
            // The suite file's text is unchanged, so nothing was saved for the refused name.
            Assert.Equal(before, File.ReadAllText(path));
        }

        [Fact]
        public void AUTDialogShowsAndSavesTheFourValues()
        {
            manager.UpdateAUTConfig(new TestSuiteManager.AUTConfig("app.exe", "-v", "C:\\app", 30));
            string[] names = { "application", "arguments", "workingDirectory", "timeout" };
            string[] seen = null;

            // The timeout is typed with spaces around it and is still saved as the number 45.
            Modal.Play(() => new AUTConfigDialog(manager).ShowDialog(),
                Modal.On(d => seen = names.Select(n => d.Controls.Find(n, true)[0].Text).ToArray()),
                Modal.Ok("application", "b.exe", "arguments", "-x 1", "workingDirectory", "D:\\b", "timeout", " 45 "));

            Assert.Equal(new[] { "app.exe", "-v", "C:\\app", "30" }, seen);
            TestSuiteManager.AUTConfig config = Saved().ReturnAUTConfig();
            Assert.Equal(new object[] { "b.exe", "-x 1", "D:\\b", 45 }, new object[] { config.Application, config.Arguments, config.WorkingDirectory, config.Timeout });
        }

        [Fact]
        public void AUTDialogRefusesATimeoutThatIsNotAWholeNumber()
        {
            string before = File.ReadAllText(path);

            // Only the timeout is at fault: "1.5" brings up the message box, and the suite file is
            // left as it was.
            Modal.Play(() => new AUTConfigDialog(manager).ShowDialog(),
                Modal.Ok("application", "b.exe", "timeout", "1.5"), Modal.Box(shown),
                Modal.Cancel);

            Assert.Equal(new[] { "The startup timeout must be a whole number." }, shown);
            Assert.Equal(before, File.ReadAllText(path));
        }
    }
}
