/*
 * Exercises the main window end to end. Each test starts a shown MainForm through Fixtures,
 * creates a suite in a fresh temporary folder, drives menus, explorer nodes and dock documents,
 * and checks the dock panel, the explorer tree and the suite manager. Menu clicks and node
 * double-clicks pump the message loop afterwards, so the checks see work the program has posted.
 * Runs and recordings are awaited with PumpUntil. Dialogs and message boxes are answered through
 * Modal.Play, which fails the test if any step is left unplayed, and every test closes its windows
 * at the end.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace OBVANIA.Net.Tester.Tests
{
    public class MainFormTests
    {
        /// <summary>
        /// The main window is expected to hold exactly one DockPanel; Single throws if it holds
        /// none or several.
        /// </summary>
        static DockPanel Panel(MainForm main)
        {
            return main.Controls.OfType<DockPanel>().Single();
        }

        /// <summary>
        /// The explorer's tree is found by a depth-first search of its controls, and the first
        /// TreeView met is taken.
        /// </summary>
        static TreeView ExplorerTree(MainForm main)
        {
            return Fixtures.Find<TreeView>(main.testSuiteExplorer);
        }

        /// <summary>
        /// Every call gives a new empty folder, so the suite's subfolders start empty, and the file
        /// name "New" is what the explorer's root node shows.
        /// </summary>
        static string NewSuiteFile()
        {
            return Path.Combine(Fixtures.NewFolder(), "New.testsuite");
        }

        [Fact]
        public void MainWindowStartsThemedWithTheExplorerDockedAndViewShowsItAgain()
        {
            MainForm main = Fixtures.StartMainWindow();

            // The window starts with the program's own theme and with the explorer docked on the
            // right.
            Assert.IsType<Customization.TesterTheme>(Panel(main).Theme);
            Assert.Equal(DockState.DockRight, main.testSuiteExplorer.DockState);
            Assert.True(main.testSuiteExplorer.Visible);
            // Closing the explorer's content only hides it (DockState.Hidden), so the View command
            // can dock the same window back on the right.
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
            // Creating the suite puts exactly one template script into the testscripts folder
            // beside the suite file.
            Assert.Single(Directory.GetFiles(Path.Combine(folder, "testscripts")));
            TreeNode suite = ExplorerTree(main).Nodes[0];
            Assert.Equal("New", suite.Text);
            // The root node holds four groups in this order; the indexes 1 and 2 used below rely
            // on it.
            Assert.Equal(new[] { "Application Under Test", "Test Scripts", "GUI Maps", "Reports" }, suite.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("TestScript", suite.Nodes[1].Nodes[0].Text);
            Assert.Equal("GUIMap", suite.Nodes[2].Nodes[0].Text);

            // A second suite reaches an explorer that follows its later changes.
            string second = NewSuiteFile();
            // A second suite replaces the first in the explorer.
            Assert.True(main.NewTestSuite(second));
            // A script created through the manager after the switch must show up in the explorer,
            // so the explorer follows the current suite's later changes.
            main.testsuitemanager.CreateTestScript("More");
            Fixtures.Pump();
            Assert.NotNull(Fixtures.FindNode(ExplorerTree(main).Nodes, "More"));

            // The first document of the dock panel is taken as the start page, and its tree lists
            // recent suites newest first, so node 0 is the second suite.
            TreeView recent = Fixtures.Find<TreeView>((DockContent)Panel(main).Documents.First());
            Assert.Equal(second, ((treeRecentNodes)recent.Nodes[0]).FileName);
            // Double-clicking the older entry reopens the first suite and moves it to the top;
            // "More" exists only in the second suite, so it leaves the explorer.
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

            // The second double-click must not open another document; filtering on the Tag keeps
            // only script documents.
            Fixtures.DoubleClick(script);
            Fixtures.DoubleClick(script);

            DockContent[] scripts = Panel(main).Documents.Cast<DockContent>().Where(d => d.Tag is TestScriptEditor).ToArray();
            Assert.Single(scripts);
            Assert.Equal("TestScript", main.ActiveEditor.TestScriptName);
            // Renaming is refused while the script is open and allowed once its document is
            // closed.
            Assert.False(main.testsuitemanager.ChangeTestScriptName("TestScript", "Renamed"));
            scripts[0].Close();
            Assert.True(main.testsuitemanager.ChangeTestScriptName("TestScript", "Renamed"));
            main.Close();
        }

        static string Shape(TreeNode node)
        {
            // Renders a node and its subtree as Text[child,child], so that two trees compare as
            // one string. For example, a loop holding one delay gives "Loop[Wait for 5
            // milliseconds.[]]".
            return node.Text + "[" + string.Join(",", node.Nodes.Cast<TreeNode>().Select(Shape)) + "]";
        }

        [Fact]
        public void EditCommandsChangeTheActiveScriptAndSaveLoadsBackTheSame()
        {
            MainForm main = Fixtures.StartMainWindow();
            main.NewTestSuite(NewSuiteFile());
            // The script is written straight to its file. It holds a Loop of 2 around a Delay of
            // 5, then a CheckName with a Pause in True and an empty False, so the root has two
            // steps.
            File.WriteAllText(main.testsuitemanager.ReturnTestScriptFileName("TestScript"), "<testscript ElementFile=\"GUIMap\">"
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"Loop\" Value=\"2\"><Loop>"
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"Delay\" Value=\"5\" /></Loop></Action>"
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"CheckName\" Value=\"x\"><True>"
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"Pause\" Value=\"\" /></True><False /></Action></testscript>");
            TestScriptEditor editor = main.OpenTestScript("TestScript");
            TreeView tree = (TreeView)editor.Controls[0];

            Fixtures.Click(main, "Edit", "Insert Step");
            TreeNode inserted = tree.SelectedNode;
            Assert.Equal("Wait for 0 milliseconds.", inserted.Text);
            // The new Wait step lands at index 2, after the loop and the check.
            Assert.Equal(2, inserted.Index);
            Fixtures.Click(main, "Edit", "Move Up");
            Assert.Equal(1, tree.SelectedNode.Index);
            Fixtures.Click(main, "Edit", "Move Down");
            TreeNode moved = tree.SelectedNode;
            Assert.Equal(2, moved.Index);
            // With the moved step selected at index 2, the new step takes index 2 and pushes the
            // moved step to 3.
            Fixtures.Click(main, "Edit", "Insert Step");
            Assert.Equal(2, tree.SelectedNode.Index);
            Fixtures.Click(main, "Edit", "Remove Step");
            // Removing it leaves Loop, Check and the moved Wait.
            Assert.Equal(3, tree.Nodes[0].Nodes.Count);
            // The selection moves to the next step, else the previous one, as on Windows.
            Assert.Same(moved, tree.SelectedNode);
            Fixtures.Click(main, "Edit", "Insert Step");
            Assert.Equal(2, tree.SelectedNode.Index);
            Fixtures.Click(main, "Edit", "Remove Step");
            // The first removal drops the second inserted step and selects the moved step. The
            // second removal drops the moved step, and with no next step the selection falls back
            // to the check at index 1.
            Fixtures.Click(main, "Edit", "Remove Step");
            Assert.Same(tree.Nodes[0].Nodes[1], tree.SelectedNode);
            Assert.Equal(2, tree.Nodes[0].Nodes.Count);
            Assert.True(editor.ShowActionEditor);
            Fixtures.Click(main, "Edit", "Action Editor");
            Assert.False(editor.ShowActionEditor);

            string shape = Shape(tree.Nodes[0]);
            // Saving and reloading must give the same shape, including the delay nested under Loop
            // and the empty False branch.
            Fixtures.Click(main, "File", "Save");
            editor.LoadFile("TestScript");
            Assert.Equal(shape, Shape(tree.Nodes[0]));
            Assert.Contains("Loop[Wait for 5 milliseconds.[]]", shape);
            Assert.Contains("True[Pause execution and wait from user interaction.[]],False[]", shape);
            // A check dropped onto a step of its own True branch stays as it was.
            TreeNode check = tree.Nodes[0].LastNode, inner = check.FirstNode.FirstNode;
            // The drop point is the middle of the Pause step's row, five pixels in, turned to
            // screen coordinates as DragEventArgs carries them.
            System.Drawing.Point drop = tree.PointToScreen(new System.Drawing.Point(inner.Bounds.X + 5, inner.Bounds.Y + inner.Bounds.Height / 2));
            // OnDragDrop is invoked by reflection with the check node as the dragged data.
            typeof(Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(tree, new object[] { new DragEventArgs(new DataObject(check), 0, drop.X, drop.Y, DragDropEffects.Move, DragDropEffects.Move) });
            Assert.Equal(shape, Shape(tree.Nodes[0]));
            main.Close();
        }

        [Fact]
        public void FailedOpenKeepsTheSuiteAndExplorerDeleteRefusesAnOpenScript()
        {
            MainForm main = Fixtures.StartMainWindow();
            string file = NewSuiteFile();
            main.NewTestSuite(file);
            List<string> shown = new List<string>();

            // Opening a missing file shows one message box and returns false, while the explorer
            // keeps showing the suite "New".
            Modal.Play(() => Assert.False(main.OpenTestSuite(file + ".missing")), Modal.Box(shown));
            Assert.Equal("New", ExplorerTree(main).Nodes[0].Text);

            TestScriptEditor editor = main.OpenTestScript("TestScript");
            // The explorer's remove command is a private field, read by reflection.
            ToolStripMenuItem delete = (ToolStripMenuItem)Modal.Get(main.testSuiteExplorer, "removeToolStripMenuItem");
            ExplorerTree(main).SelectedNode = Fixtures.FindNode(ExplorerTree(main).Nodes, "TestScript");
            // Removing a script whose document is open is refused with a message box. The document
            // is closed through its parent form, after which the same command is run without
            // Modal.Play and must remove the node.
            Modal.Play(delete.PerformClick, Modal.Box(shown));
            Assert.Equal(new[] { "Test suite file not exist", "Close the file before removing" }, shown);
            ((Form)editor.Parent).Close();
            delete.PerformClick();
            Fixtures.Pump();
            Assert.Null(Fixtures.FindNode(ExplorerTree(main).Nodes, "TestScript"));

            string report = Path.Combine(Path.GetDirectoryName(file), main.testsuitemanager.ReturnReportFileName("r1"));
            main.testsuitemanager.CreateReport("r1");
            Fixtures.Pump();
            // Reports are removed through a second command, removeToolStripMenuItem1; removal must
            // also empty the manager's report collection.
            ExplorerTree(main).SelectedNode = Fixtures.FindNode(ExplorerTree(main).Nodes, "r1");
            ((ToolStripMenuItem)Modal.Get(main.testSuiteExplorer, "removeToolStripMenuItem1")).PerformClick();
            Fixtures.Pump();
            Assert.Null(Fixtures.FindNode(ExplorerTree(main).Nodes, "r1"));
            Assert.Empty(main.testsuitemanager.ReturnReportsCollection());
            main.Close();
        }

        [Fact]
        public void ApplicationUnderTestIsEditedFromTheExplorerAndExecuteSaysWhatIsMissing()
        {
            MainForm main = Fixtures.StartMainWindow();
            main.NewTestSuite(NewSuiteFile());
            List<string> shown = new List<string>();
            // Double-clicking the Application Under Test node opens the program's modal dialog,
            // and Modal.Ok fills the text boxes named application and timeout and then clicks OK.
            Modal.Play(() => Fixtures.DoubleClick(Fixtures.FindNode(ExplorerTree(main).Nodes, "Application Under Test")),
                Modal.Ok("application", "/bin/true", "timeout", "2"));
            Assert.Equal("/bin/true", main.testsuitemanager.ReturnAUTConfig().Application);

            main.OpenTestScript("TestScript");
            // With no step selected, Execute Current Step only shows a message box.
            Modal.Play(() => Fixtures.Click(main, "Test", "Execute Current Step"), Modal.Box(shown));
            // /bin/true exits without opening a window, so after the 2-second timeout set above a
            // box reports it; no report is created and Record stays enabled.
            Modal.Play(() => Fixtures.Click(main, "Test", "Execute From Top"), Modal.Box(shown));

            Assert.Equal(new[] { "Select a step to execute.", "The application under test showed no window within 2 seconds." }, shown);
            Assert.Empty(main.testsuitemanager.ReturnReportsCollection());
            Assert.True(Fixtures.MenuItem(main, "Test", "Record").Enabled);
            main.Close();
        }

        [Fact]
        public void RunEndOpensItsReportAndTheExplorerOpensReportsAndGUIMaps()
        {
            MainForm main = Fixtures.StartMainWindow();
            main.NewTestSuite(NewSuiteFile());
            AutForm aut = new AutForm();
            // The script holds one Invoke on the button, which is slot 2 of WriteScript's IDs.
            ReplayTests.WriteScript(main.testsuitemanager, aut, ReplayTests.Action(2, "Invoke", ""));
            TestScriptEditor editor = main.OpenTestScript("TestScript");
            editor.DelayPeriod = 0;
            editor.GetReadyToExecute(0);
            editor.StartExecuting(aut.Handle);
            // When the run ends it opens a ReportView document and adds the result to the
            // explorer; each of these is awaited separately.
            Fixtures.PumpUntil(() => Panel(main).Documents.OfType<ReportView>().Any());
            Fixtures.PumpUntil(() => Fixtures.FindNode(ExplorerTree(main).Nodes, editor.TestResultName) != null);
            Assert.Equal(1, aut.Clicks);

            // Opening the result from the explorer adds a second ReportView, and opening GUIMap
            // adds a GUIMapView titled with the map's name.
            Fixtures.DoubleClick(Fixtures.FindNode(ExplorerTree(main).Nodes, editor.TestResultName));
            Fixtures.DoubleClick(Fixtures.FindNode(ExplorerTree(main).Nodes, "GUIMap"));

            Assert.Equal(2, Panel(main).Documents.OfType<ReportView>().Count());
            Assert.Equal("GUIMap", Panel(main).Documents.OfType<GUIMapView>().Single().TabText);
            aut.Close();
            main.Close();
        }

        [Fact]
        public void RecordingCommandsFollowTheRecorder()
        {
            MainForm main = Fixtures.StartMainWindow();
            main.NewTestSuite(NewSuiteFile());
            AutForm aut = new AutForm();
            TestScriptEditor editor = main.OpenTestScript("TestScript");
            ToolStripMenuItem record = Fixtures.MenuItem(main, "Test", "Record");
            ToolStripMenuItem stop = Fixtures.MenuItem(main, "Test", "Stop");

            // Recording starts asynchronously. Stop turning enabled marks the recorder as running,
            // while Record and the Edit menu that owns Insert Step are disabled.
            editor.StartRecording(aut.Handle);
            Fixtures.PumpUntil(() => stop.Enabled);
            Assert.False(record.Enabled);
            Assert.False(Fixtures.MenuItem(main, "Edit", "Insert Step").OwnerItem.Enabled);
            // Pause and Stop act on the recording script, whichever document is active.
            Fixtures.Click(main, "View", "Start Page");
            Assert.Null(main.ActiveEditor);
            Fixtures.Click(main, "Test", "Pause Recording");
            Assert.False(editor.LogEvent);
            Fixtures.Click(main, "Test", "Stop");
            Fixtures.PumpUntil(() => record.Enabled);
            Assert.False(stop.Enabled);
            aut.Close();
            main.Close();
        }
    }
}
