using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace OBVANIA.Net.Tester.Tests
{
    public class MainFormTests
    {
        static DockPanel Panel(MainForm main)
        {
            return main.Controls.OfType<DockPanel>().Single();
        }

        static TreeView ExplorerTree(MainForm main)
        {
            return Fixtures.Find<TreeView>(main.testSuiteExplorer);
        }

        static string NewSuiteFile()
        {
            return Path.Combine(Path.GetDirectoryName(Fixtures.NewSuite().ReturnTestScriptFileName("TestScript")), "..", "New.testsuite");
        }

        [Fact]
        public void MainWindowStartsThemedWithTheExplorerDockedAndViewShowsItAgain()
        {
            MainForm main = Fixtures.StartMainWindow();

            Assert.IsType<Customization.TesterTheme>(Panel(main).Theme);
            Assert.Equal(DockState.DockRight, main.testSuiteExplorer.DockState);
            Assert.True(main.testSuiteExplorer.Visible);
            main.testSuiteExplorer.Pane.CloseActiveContent();
            Assert.Equal(DockState.Hidden, main.testSuiteExplorer.DockState);
            Fixtures.Click(main, "View", "Test Suite Explorer");
            Assert.Equal(DockState.DockRight, main.testSuiteExplorer.DockState);
            main.Close();
        }

        [Fact]
        public void NewSuiteIsBuiltFromTheTemplatesShownInTheExplorerAndReopenedFromTheStartPage()
        {
            MainForm main = Fixtures.StartMainWindow();
            string first = NewSuiteFile();
            Assert.True(main.NewTestSuite(first));

            string folder = Path.GetDirectoryName(first);
            Assert.Single(Directory.GetFiles(Path.Combine(folder, "testscripts")));
            TreeNode suite = ExplorerTree(main).Nodes[0];
            Assert.Equal("New", suite.Text);
            Assert.Equal(new[] { "Application Under Test", "Test Scripts", "GUI Maps", "Reports" }, suite.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("TestScript", suite.Nodes[1].Nodes[0].Text);
            Assert.Equal("GUIMap", suite.Nodes[2].Nodes[0].Text);

            // A second suite reaches an explorer that follows its later changes.
            string second = NewSuiteFile();
            Assert.True(main.NewTestSuite(second));
            main.testsuitemanager.CreateTestScript("More");
            Fixtures.Pump();
            Assert.NotNull(Fixtures.FindNode(ExplorerTree(main).Nodes, "More"));

            TreeView recent = Fixtures.Find<TreeView>((DockContent)Panel(main).Documents.First());
            Assert.Equal(second, ((treeRecentNodes)recent.Nodes[0]).FileName);
            Fixtures.DoubleClick(recent.Nodes[1]);
            Assert.Equal(first, ((treeRecentNodes)recent.Nodes[0]).FileName);
            Assert.Null(Fixtures.FindNode(ExplorerTree(main).Nodes, "More"));
            main.Close();
        }

        [Fact]
        public void ScriptOpensInOneDocumentAndStaysMarkedOpenUntilItCloses()
        {
            MainForm main = Fixtures.StartMainWindow();
            main.NewTestSuite(NewSuiteFile());
            TreeNode script = Fixtures.FindNode(ExplorerTree(main).Nodes, "TestScript");

            Fixtures.DoubleClick(script);
            Fixtures.DoubleClick(script);

            DockContent[] scripts = Panel(main).Documents.Cast<DockContent>().Where(d => d.Tag is TestScriptEditor).ToArray();
            Assert.Single(scripts);
            Assert.Equal("TestScript", main.ActiveEditor.TestScriptName);
            Assert.False(main.testsuitemanager.ChangeTestScriptName("TestScript", "Renamed"));
            scripts[0].Close();
            Assert.True(main.testsuitemanager.ChangeTestScriptName("TestScript", "Renamed"));
            main.Close();
        }

        static string Shape(TreeNode node)
        {
            return node.Text + "[" + string.Join(",", node.Nodes.Cast<TreeNode>().Select(Shape)) + "]";
        }

        [Fact]
        public void EditCommandsChangeTheActiveScriptAndSaveLoadsBackTheSame()
        {
            MainForm main = Fixtures.StartMainWindow();
            main.NewTestSuite(NewSuiteFile());
            File.WriteAllText(main.testsuitemanager.ReturnTestScriptFileName("TestScript"), "<testscript ElementFile=\"GUIMap\">"
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"Loop\" Value=\"2\"><Loop>"
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"Delay\" Value=\"5\" /></Loop></Action></testscript>");
            TestScriptEditor editor = main.OpenTestScript("TestScript");
            TreeView tree = (TreeView)editor.Controls[0];

            Fixtures.Click(main, "Edit", "Insert Step");
            Assert.Equal("Wait for 0 milliseconds.", tree.SelectedNode.Text);
            Assert.Equal(1, tree.SelectedNode.Index);
            Fixtures.Click(main, "Edit", "Move Up");
            Assert.Equal(0, tree.SelectedNode.Index);
            Fixtures.Click(main, "Edit", "Insert Step");
            Fixtures.Click(main, "Edit", "Remove Step");
            Fixtures.Click(main, "Edit", "Move Down");
            Assert.Equal(1, tree.SelectedNode.Index);
            Assert.True(editor.ShowActionEditor);
            Fixtures.Click(main, "Edit", "Action Editor");
            Assert.False(editor.ShowActionEditor);

            string shape = Shape(tree.Nodes[0]);
            Fixtures.Click(main, "File", "Save");
            editor.LoadFile("TestScript");
            Assert.Equal(shape, Shape(tree.Nodes[0]));
            Assert.Contains("Loop[Wait for 5 milliseconds.[]]", shape);
            main.Close();
        }
    }
}
