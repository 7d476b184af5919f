/*
 * Builds the tester's main window, which holds the menus, the dock panel, a start page listing
 * recent suites and one document per open script, GUI map or report. Each opened suite gets a
 * fresh TestSuiteManager and a fresh TestSuiteExplorer, and the explorer's NodeSelected events
 * decide which document opens. Test commands act on the editor found through ActiveEditor; Execute
 * and Record first start the application under test and pass its main window handle to that
 * editor. The editor events RecorderStarted, RecorderStopped and ExecutionCompleted call
 * SetCommands, which switches the menus between the idle, executing and recording states.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using OBVANIA.Net.Common;
using WeifenLuo.WinFormsUI.Docking;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// The main window: the menus, the dock panel with the TestSuiteExplorer, the start page and
    /// one document per open script, GUI map or report. It owns the IconList that the explorer and
    /// the script editors share.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// These values go unchanged to TestScriptEditor.GetReadyToExecute, which uses them to
        /// choose which steps run.
        /// </summary>
        const int EXECUTEFROMTOP = 0;
        const int EXECUTEFROMCURRENT = 1;
        const int EXECUTECURRENT = 3;
        /// <summary>
        /// The explorer and every script editor receive this same list, so image indexes must agree
        /// with the Icons enum.
        /// </summary>
        public ImageList IconList;
        /// <summary>
        /// Null until a suite loads, and replaced only after LoadFile succeeds in OpenTestSuite.
        /// </summary>
        public TestSuiteManager testsuitemanager;
        public TestSuiteExplorer testSuiteExplorer;
        private DockPanel dockPanel;
        private DockContent startPage;
        private TreeView recentTree;
        private MenuStrip menuStrip;
        private ToolStripMenuItem editMenu;
        private ToolStripMenuItem executeFromTopMenuItem;
        private ToolStripMenuItem executeFromCurrentMenuItem;
        private ToolStripMenuItem executeCurrentMenuItem;
        private ToolStripMenuItem recordMenuItem;
        private ToolStripMenuItem pauseRecordingMenuItem;
        private ToolStripMenuItem stopMenuItem;
        /// <summary>
        /// Set by editor_RecorderStarted before the Pause Recording and Stop items are enabled, so
        /// those handlers find it set.
        /// </summary>
        private TestScriptEditor recordingEditor;

        public MainForm()
        {
            // This must run first, because NewExplorer reads IconList and Show needs dockPanel.
            InitializeComponent();
            testSuiteExplorer = NewExplorer();
            testSuiteExplorer.Show(dockPanel);
            startPage.Show(dockPanel, DockState.Document);
            UpdateRecentTestSuites();
        }

        /// <summary>
        /// The script editor of the active document, or null.
        /// </summary>
        public TestScriptEditor ActiveEditor
        {
            get
            {
                // The pane's active content, which follows tab clicks under Mono where the panel's
                // focus-tracked ActiveDocument does not.
                DockPane pane = dockPanel.ActiveDocumentPane;
                // With no active document pane, the loop takes the first pane docked as a
                // document, since pane stops being null after that.
                foreach (DockPane documentPane in dockPanel.Panes)
                {
                    if (pane == null && documentPane.DockState == DockState.Document)
                        pane = documentPane;
                }
                DockContent document = pane == null ? null : pane.ActiveContent as DockContent;
                // Only documents made by OpenTestScript carry an editor in Tag, so GUI maps,
                // reports and the start page give null.
                return document == null ? null : document.Tag as TestScriptEditor;
            }
        }

        ///<summary>
        ///Creates a test suite in the given file and opens it
        ///</summary>
        ///<return>true if created, otherwise false with LastError shown</return>
        public bool NewTestSuite(string filename)
        {
            TestSuiteManager manager = new TestSuiteManager();
            // CreateTestSuite signals failure with an empty string, and then the suite is not
            // opened.
            if (manager.CreateTestSuite(filename) == string.Empty)
            {
                MessageBox.Show(manager.LastError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return OpenTestSuite(filename);
        }

        ///<summary>
        ///Opens the test suite file in a new explorer; the suite open before stays on failure
        ///</summary>
        ///<return>true if opened, otherwise false with LastError shown</return>
        public bool OpenTestSuite(string filename)
        {
            TestSuiteManager manager = new TestSuiteManager();
            if (!manager.LoadFile(filename))
            {
                MessageBox.Show(manager.LastError, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // DocumentsToArray returns a copy, so closing documents here cannot disturb the loop;
            // every editor tied to the old manager is closed before the manager is swapped.
            foreach (IDockContent content in dockPanel.DocumentsToArray())
            {
                if (content != startPage)
                    content.DockHandler.Close();
            }
            testsuitemanager = manager;
            // The explorer subscribes to its manager only when it loads, so each suite gets a new one.
            testSuiteExplorer.RemoveContents();
            testSuiteExplorer.Dispose();
            testSuiteExplorer = NewExplorer();
            testSuiteExplorer.testsuitemanager = manager;
            testSuiteExplorer.Show(dockPanel);
            // Re-reads the recent list from AppInfo, so the start page reflects the suite just
            // opened.
            UpdateRecentTestSuites();
            return true;
        }

        private TestSuiteExplorer NewExplorer()
        {
            TestSuiteExplorer explorer = new TestSuiteExplorer();
            explorer.IconList = IconList;
            // The handler is attached per explorer instance, so each replacement explorer must be
            // wired up again here.
            explorer.NodeSelected += new TestSuiteExplorer.TestSuiteExplorerEventHandler(testSuiteExplorer_NodeSelected);
            return explorer;
        }

        private void UpdateRecentTestSuites()
        {
            recentTree.Nodes.Clear();
            foreach (DictionaryEntry suite in new AppInfo().ReturnLastOpenedTestSuites())
                recentTree.Nodes.Add(new treeRecentNodes((string)suite.Key, (string)suite.Value));
        }

        private void recentTree_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            treeRecentNodes node = e.Node as treeRecentNodes;
            if (node != null)
                OpenTestSuite(node.FileName);
        }

        private void testSuiteExplorer_NodeSelected(TreeNode node)
        {
            if (node is TestSuiteExplorer.TestScriptNode)
                OpenTestScript(node.Text);
            else if (node is TestSuiteExplorer.GUIMapNode)
            {
                // The tab title is overwritten with the explorer's node text, replacing the file
                // name the GUIMapView constructor set.
                GUIMapView view = new GUIMapView(testsuitemanager.ReturnGUIMapFileName(node.Text), IconList);
                view.TabText = view.Text = node.Text;
                ShowDocument(view);
            }
            else if (node is TestSuiteExplorer.ReportNode)
                ShowDocument(new ReportView(Path.Combine(testsuitemanager.testsuitepath, testsuitemanager.ReturnReportFileName(node.Text))));
            else if (node is TestSuiteExplorer.AUTConfigNode)
                new AUTConfigDialog(testsuitemanager).ShowDialog(this);
        }

        private void ShowDocument(DockContent document)
        {
            document.Show(dockPanel, DockState.Document);
        }

        ///<summary>
        ///Opens the test script in a document, or brings its document forward if already open
        ///</summary>
        public TestScriptEditor OpenTestScript(string name)
        {
            // Scripts are matched by TestScriptName, so asking for a script that is already open
            // activates its tab instead of loading it twice.
            foreach (IDockContent content in dockPanel.Documents)
            {
                TestScriptEditor open = ((DockContent)content).Tag as TestScriptEditor;
                if (open != null && open.TestScriptName == name)
                {
                    content.DockHandler.Activate();
                    return open;
                }
            }
            TestScriptEditor editor = new TestScriptEditor();
            editor.testsuitemanager = testsuitemanager;
            editor.IconList = IconList;
            editor.Dock = DockStyle.Fill;
            editor.LoadFile(name);
            editor.ExecutionCompleted += new EventHandler(editor_ExecutionCompleted);
            editor.RecorderStarted += new EventHandler(editor_RecorderStarted);
            editor.RecorderStopped += new EventHandler(editor_RecorderStopped);
            // The local copy fixes the manager that was current at opening, and the close handler
            // reports to that manager even if the field changes later.
            TestSuiteManager manager = testsuitemanager;
            // The script is marked open now and marked closed by the FormClosed handler, using the
            // editor's name at the time it closes.
            manager.UpdateScriptStatus(name, true);
            DockContent document = new DockContent();
            document.Text = name;
            document.Tag = editor;
            document.Controls.Add(editor);
            document.FormClosed += delegate { manager.UpdateScriptStatus(editor.TestScriptName, false); };
            ShowDocument(document);
            return editor;
        }

        private void Execute(int executionType)
        {
            TestScriptEditor editor = ActiveEditor;
            if (editor == null)
                return;
            // When GetReadyToExecute refuses, nothing is started and the user is asked to select a
            // step.
            if (!editor.GetReadyToExecute(executionType))
            {
                MessageBox.Show("Select a step to execute.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // Each run starts a new instance of the application; a zero handle means the user has
            // already seen an error message.
            IntPtr handle = StartApplicationUnderTest();
            if (handle == IntPtr.Zero)
                return;
            // Every command stays off during execution until editor_ExecutionCompleted turns the
            // idle commands back on.
            SetCommands(false, false);
            editor.StartExecuting(handle);
        }

        ///<summary>
        ///Starts the application under test as the suite configures it and waits up to its
        ///startup timeout, in seconds, for its main window
        ///</summary>
        ///<return>the main window's handle, or IntPtr.Zero with a message</return>
        public IntPtr StartApplicationUnderTest()
        {
            TestSuiteManager.AUTConfig autconfig = testsuitemanager.ReturnAUTConfig();
            Process process = new Process();
            process.StartInfo.FileName = autconfig.Application;
            process.StartInfo.Arguments = autconfig.Arguments;
            process.StartInfo.WorkingDirectory = autconfig.WorkingDirectory;
            process.StartInfo.UseShellExecute = false;
            try
            {
                process.Start();
                // Timeout is in seconds; with 10, the loop checks about every 100 ms, roughly 100
                // times, and stops early if the process exits.
                DateTime deadline = DateTime.Now.AddSeconds(autconfig.Timeout);
                while (DateTime.Now < deadline && !process.HasExited)
                {
                    // Refresh drops Process's cached data, without which MainWindowHandle would
                    // keep its first value of zero.
                    process.Refresh();
                    if (process.MainWindowHandle != IntPtr.Zero)
                        return process.MainWindowHandle;
                    // Pumps messages so the main window stays responsive while it waits.
                    Application.DoEvents();
                    Thread.Sleep(100);
                }
                // Shown both when the deadline passes and when the process exits without showing a
                // window.
                MessageBox.Show("The application under test showed no window within " + autconfig.Timeout + " seconds.", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show("The application under test could not be started: " + ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return IntPtr.Zero;
        }

        private void Record()
        {
            TestScriptEditor editor = ActiveEditor;
            if (editor == null)
                return;
            IntPtr handle = StartApplicationUnderTest();
            // The menus are not changed here; they switch when the editor raises RecorderStarted.
            if (handle != IntPtr.Zero)
                editor.StartRecording(handle);
        }

        /// <summary>
        /// Editing and starting commands are on while the scripts are idle; Pause Recording and
        /// Stop only while recording.
        /// </summary>
        private void SetCommands(bool idle, bool recording)
        {
            editMenu.Enabled = idle;
            executeFromTopMenuItem.Enabled = idle;
            executeFromCurrentMenuItem.Enabled = idle;
            executeCurrentMenuItem.Enabled = idle;
            recordMenuItem.Enabled = idle;
            pauseRecordingMenuItem.Enabled = recording;
            // Resets the check mark, so a new recording always starts out shown as unpaused.
            pauseRecordingMenuItem.Checked = false;
            stopMenuItem.Enabled = recording;
        }

        private void editor_RecorderStarted(object sender, EventArgs e)
        {
            recordingEditor = (TestScriptEditor)sender;
            SetCommands(false, true);
        }

        private void editor_RecorderStopped(object sender, EventArgs e)
        {
            SetCommands(true, false);
        }

        private void editor_ExecutionCompleted(object sender, EventArgs e)
        {
            SetCommands(true, false);
            // Each completed run opens its report as a new document, using the path the editor
            // exposes.
            ShowDocument(new ReportView(((TestScriptEditor)sender).TestReportFile));
        }

        private void newTestSuiteMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Filter = "Test suite (*.testsuite)|*.testsuite";
            if (dialog.ShowDialog(this) == DialogResult.OK)
                NewTestSuite(dialog.FileName);
        }

        private void openTestSuiteMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "Test suite (*.testsuite)|*.testsuite";
            if (dialog.ShowDialog(this) == DialogResult.OK)
                OpenTestSuite(dialog.FileName);
        }

        private void saveMenuItem_Click(object sender, EventArgs e)
        {
            if (ActiveEditor != null)
                ActiveEditor.SaveFile(ActiveEditor.TestScriptName);
        }

        private void pauseRecordingMenuItem_Click(object sender, EventArgs e)
        {
            // Pausing turns LogEvent off, and the check mark shows the paused state, which is the
            // inverse of LogEvent.
            recordingEditor.LogEvent = !recordingEditor.LogEvent;
            pauseRecordingMenuItem.Checked = !recordingEditor.LogEvent;
        }

        /// <summary>
        /// Adds a menu item whose command acts on the active script editor, if there is one.
        /// </summary>
        private ToolStripMenuItem AddEditorCommand(ToolStripMenuItem menu, string text, Action<TestScriptEditor> command)
        {
            // ActiveEditor is read when the item is clicked, not when the menu is built, so the
            // command follows whichever tab is active.
            return AddCommand(menu, text, delegate
            {
                if (ActiveEditor != null)
                    command(ActiveEditor);
            });
        }

        /// <summary>
        /// Returns the item so callers can keep it for enabling and disabling in SetCommands.
        /// </summary>
        private ToolStripMenuItem AddCommand(ToolStripMenuItem menu, string text, EventHandler click)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, click);
            menu.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// Fills IconList with 41 blank 16x16 images, covering indexes 0 through 40, and starts the
        /// menus in the idle state. The start page hides instead of closing, so View &gt; Start
        /// Page can show it again. The Stop item calls recordingEditor.UnSubscribeEvents and is
        /// enabled only while recording.
        /// </summary>
        private void InitializeComponent()
        {
            IconList = new ImageList();
            // Blank placeholders; the indexes are those of the Icons enum and the explorer's nodes.
            for (int i = 0; i < 41; i++)
                IconList.Images.Add(new Bitmap(16, 16));
            menuStrip = new MenuStrip();
            dockPanel = new DockPanel();
            SuspendLayout();
            ToolStripMenuItem fileMenu = new ToolStripMenuItem("&File");
            AddCommand(fileMenu, "&New Test Suite...", newTestSuiteMenuItem_Click);
            AddCommand(fileMenu, "&Open Test Suite...", openTestSuiteMenuItem_Click);
            AddCommand(fileMenu, "&Save", saveMenuItem_Click);
            fileMenu.DropDownItems.Add(new ToolStripSeparator());
            AddCommand(fileMenu, "E&xit", delegate { Close(); });
            editMenu = new ToolStripMenuItem("&Edit");
            AddEditorCommand(editMenu, "&Insert Step", editor => editor.NodeInsert());
            AddEditorCommand(editMenu, "&Remove Step", editor => editor.NodeRemove());
            AddEditorCommand(editMenu, "Move &Up", editor => editor.NodeMoveUp());
            AddEditorCommand(editMenu, "Move &Down", editor => editor.NodeMoveDown());
            AddEditorCommand(editMenu, "&Action Editor", editor => editor.ShowActionEditor = !editor.ShowActionEditor);
            ToolStripMenuItem viewMenu = new ToolStripMenuItem("&View");
            AddCommand(viewMenu, "&Test Suite Explorer", delegate { testSuiteExplorer.Show(dockPanel); });
            AddCommand(viewMenu, "&Start Page", delegate { startPage.Show(dockPanel, DockState.Document); });
            ToolStripMenuItem testMenu = new ToolStripMenuItem("&Test");
            executeFromTopMenuItem = AddCommand(testMenu, "Execute From &Top", delegate { Execute(EXECUTEFROMTOP); });
            executeFromCurrentMenuItem = AddCommand(testMenu, "Execute From &Current Step", delegate { Execute(EXECUTEFROMCURRENT); });
            executeCurrentMenuItem = AddCommand(testMenu, "&Execute Current Step", delegate { Execute(EXECUTECURRENT); });
            testMenu.DropDownItems.Add(new ToolStripSeparator());
            recordMenuItem = AddCommand(testMenu, "&Record", delegate { Record(); });
            pauseRecordingMenuItem = AddCommand(testMenu, "&Pause Recording", pauseRecordingMenuItem_Click);
            stopMenuItem = AddCommand(testMenu, "&Stop", delegate { recordingEditor.UnSubscribeEvents(); });
            menuStrip.Items.AddRange(new ToolStripItem[] { fileMenu, editMenu, viewMenu, testMenu });
            SetCommands(true, false);
            dockPanel.Dock = DockStyle.Fill;
            dockPanel.Theme = new Customization.TesterTheme();
            recentTree = new TreeView();
            recentTree.Dock = DockStyle.Fill;
            recentTree.ShowNodeToolTips = true;
            recentTree.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(recentTree_NodeMouseDoubleClick);
            Label recentLabel = new Label();
            recentLabel.Text = "Recent test suites (double-click to open)";
            recentLabel.Dock = DockStyle.Top;
            startPage = new DockContent();
            startPage.Text = "Start Page";
            startPage.HideOnClose = true;
            startPage.Controls.Add(recentTree);
            startPage.Controls.Add(recentLabel);
            Controls.Add(dockPanel);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            ClientSize = new Size(900, 600);
            Text = "OBVANIA.Net.Tester";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
