/*
 * A dockable tool window that shows the loaded test suite as a tree: a suite root with four fixed
 * children (application under test, test scripts, GUI maps, reports) and one leaf per name the
 * TestSuiteManager returns. The tree is built on load and rebuilt in full whenever the manager
 * raises TestSuiteManagerUpdated, which may arrive on another thread, so the rebuild is queued
 * onto the UI thread. Double click or Enter raises NodeSelected so the host can open matching
 * content. Context menus pass the selected node's text and type name to dialogs, or call the
 * manager's remove methods, instead of editing nodes here. testsuitemanager must be assigned
 * before the window loads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace OBVANIA.Net.Tester
{
    public class TestSuiteExplorer : ToolWindow // The explorer extends the weifen luo windows form property tool window
    {
        public delegate void TestSuiteExplorerEventHandler(TreeNode e); //Used to tell MainForm that we want to generate node dependant content
        public event TestSuiteExplorerEventHandler NodeSelected; //Used to tell MainForm that we want to generate node dependant content
        private delegate void UpdateEventDelegate(); //Please see form load and UpdateTestSuiteExplorer() inside event testsuitemanager for usage. Found out how to fix cross threading problem on wikipedia
        private event UpdateEventDelegate updateEventReceived; //Used to update explorer during event testsuitemanager (thread operation)
        public ImageList IconList; //Icon list used by the tree nodes
        public TestSuiteManager testsuitemanager; //Remember which methods we have we can call from the TestSuiteManager

        //Constructor

        public TestSuiteExplorer()
        {
            InitializeComponent();
            // Built once here so every update handler reuses the same delegate as the target that
            // BeginInvoke runs on the UI thread.
            updateEventReceived = new UpdateEventDelegate(UpdateExplorer);
        }

        private void UpdateExplorer()
        {
            UpdateTestSuiteExplorer();
        }

        // Fills the explorer upon loading and listens for test suite changes

        private void TestSuiteExplorer_Load(object sender, EventArgs e)
        {
            // Load fires once per window, so with no manager at this point the tree stays empty
            // and no update subscription is ever made here.
            if (testsuitemanager == null)
            {
                //No test suite loaded
                return;
            }
            // Filled before subscribing, so the first picture comes from this call and later ones
            // from the update handler.
            UpdateTestSuiteExplorer();
            testsuitemanager.TestSuiteManagerUpdated += new EventHandler(testsuitemanager_TestSuiteManagerUpdated);
        }

        // Removes content from the TestSuiteExplorer treeview in order to load a new Testsuite

        public void RemoveContents()
        {
            treeView.Nodes.Clear(); // Removes test suite nodes   
            // The subscription made on load goes too, so the old manager no longer raises updates
            // into this explorer.
            if (testsuitemanager != null)
                testsuitemanager.TestSuiteManagerUpdated -= new EventHandler(testsuitemanager_TestSuiteManagerUpdated);
            // From here on UpdateTestSuiteExplorer must not run until a manager is assigned again,
            // because it reads testsuitemanager without a null check.
            testsuitemanager = null; // Sets testsuitemanager to null
        }

        private void testsuitemanager_TestSuiteManagerUpdated(object sender, EventArgs e)
        {
            // BeginInvoke needs a window handle; an update that arrives while there is none is
            // dropped rather than queued.
            if (IsHandleCreated)
            {
                // BeginInvoke queues the rebuild on the UI thread and returns at once, so the
                // manager's thread does not wait for the tree to be redrawn.
                BeginInvoke(updateEventReceived);
            }
        }

        // The function rebuilds the explorer tree from the contents of the test suite manager

        public void UpdateTestSuiteExplorer()
        {
            // The image indices set in the node classes below look up in IconList, not in the
            // designer's imageList1.
            treeView.ImageList = IconList;
            // Every call throws away all nodes and builds them again, so selection and collapse
            // state are not kept between rebuilds.
            treeView.Nodes.Clear();
            //Inserts the different nodes and icons in the correct order
            TestSuiteNode TestsuiteNode = new TestSuiteNode(testsuitemanager.TestSuiteName); //Test suite currently loaded
            treeView.Nodes.Add(TestsuiteNode);
            AUTConfigNode AutConfigRootNode = new AUTConfigNode(); //Application under test configuration root node
            TestsuiteNode.Nodes.Add(AutConfigRootNode);
            TestScriptsNode TestScriptsRootNode = new TestScriptsNode(); //Test root node
            // Only the Test Scripts root carries the New menu, so the New dialog always receives
            // the type name of this node.
            TestScriptsRootNode.ContextMenuStrip = this.ContextMenuNew;
            TestsuiteNode.Nodes.Add(TestScriptsRootNode);
            GUIMapsNode GUIMapRootNode = new GUIMapsNode(); //GUI root node
            TestsuiteNode.Nodes.Add(GUIMapRootNode);
            ReportsNode ReportsRootNode = new ReportsNode();
            TestsuiteNode.Nodes.Add(ReportsRootNode);
            //Children to the root nodes are inserted
            foreach (string testScriptName in testsuitemanager.ReturnTestScriptsCollection())
            {
                TestScriptNode TestScriptsChildNode = new TestScriptNode(testScriptName);
                // Delete, rename and copy all go through this menu. GUI map nodes get it too,
                // without Copy (see ContextMenuRenameRemove_Opening).
                TestScriptsChildNode.ContextMenuStrip = this.ContextMenuRenameRemove;
                TestScriptsRootNode.Nodes.Add(TestScriptsChildNode);
            }

            foreach (string guiMapName in testsuitemanager.ReturnGUIMapsCollection())
            {
                GUIMapNode GUIMapChildNode = new GUIMapNode(guiMapName);
                GUIMapChildNode.ContextMenuStrip = this.ContextMenuRenameRemove;
                GUIMapRootNode.Nodes.Add(GUIMapChildNode);
            }

            // Report leaves get a menu holding only Remove, handled by
            // removeToolStripMenuItem1_Click.
            foreach (string reportName in testsuitemanager.ReturnReportsCollection())
            {
                ReportNode ReportChildNode = new ReportNode(reportName);
                ReportChildNode.ContextMenuStrip = this.ContextMenuReport;
                ReportsRootNode.Nodes.Add(ReportChildNode);
            }
            
            // Reopens every branch, since the rebuild above starts from collapsed nodes.
            treeView.ExpandAll(); //We expand all tree nodes 
        }

        // Tells MainForm that we want to populate the middle dock container with the appropiate test script gui

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (NodeSelected != null)
            {
                // Subscribers get the node itself and tell what was chosen by its nested node
                // class.
                NodeSelected(e.Node);
            }
        }

        private void treeView_KeyUp(object sender, KeyEventArgs e)
        {
            // SelectedNode can be null when nothing is selected, so a subscriber may receive null
            // here.
            if (e.KeyCode == Keys.Enter && NodeSelected != null)
            {
                NodeSelected(treeView.SelectedNode);
            }
        }


        //Context menu

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {

            TestSuiteExplorerReplaceDialog TDialog = new TestSuiteExplorerReplaceDialog();
            TDialog.NodeText = treeView.SelectedNode.Text;
            // The nested class name, such as "TestScriptNode" or "GUIMapNode", tells the dialog
            // which kind of item it is renaming.
            TDialog.NodeType = treeView.SelectedNode.GetType().Name;
            TDialog.testsuitemanager = this.testsuitemanager;
            // Shown modally; any change made through the manager comes back through the update
            // event rather than here.
            TDialog.ShowDialog();

        }
        
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A TreeView does not select on right click by itself; selecting here makes the
                // menu handlers, which read SelectedNode, act on the clicked node.
                treeView.SelectedNode = e.Node;
            }
        }

        private void ContextMenuRenameRemove_Opening(object sender, CancelEventArgs e)
        {
            // Only scripts can be copied. The menu can open before the right click selects the
            // node under the mouse.
            TreeNode node = treeView.GetNodeAt(treeView.PointToClient(Cursor.Position)) ?? treeView.SelectedNode;
            // The same menu serves scripts and GUI maps, so visibility is set again on every
            // opening.
            copyToolStripMenuItem.Visible = node is TestScriptNode;
        }

        private void removeToolStripMenuItem_Click(object sender, EventArgs e)
        {

            Type SelectedNodeType = treeView.SelectedNode.GetType();
            string SelectedNodeText = treeView.SelectedNode.Text;
            // An exact type comparison, so only these two node classes are acted on; any other
            // node reaching this menu does nothing.
            if (SelectedNodeType == typeof(TestSuiteExplorer.TestScriptNode))
            {
                // A failed script removal shows the manager's LastError in a message box titled
                // with the window text.
                if (!testsuitemanager.RemoveTestScript(SelectedNodeText))
                    MessageBox.Show(testsuitemanager.LastError, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else if (SelectedNodeType == typeof(TestSuiteExplorer.GUIMapNode))
            {
                // The result of GUI map removal is not checked.
                testsuitemanager.RemoveGUIMap(SelectedNodeText);
            }
        }



        private void createNewTestScriptToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TestSuiteExplorerNewDialog TDialog = new TestSuiteExplorerNewDialog();
            // Always the Test Scripts root in practice, since that is the only node given
            // ContextMenuNew.
            TDialog.NodeType = treeView.SelectedNode.GetType().Name;
            TDialog.testsuitemanager = this.testsuitemanager;
            TDialog.ShowDialog();

        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
           
            TestSuiteExplorerCopyDialog TDialog = new TestSuiteExplorerCopyDialog();
            TDialog.NodeText = treeView.SelectedNode.Text;
            // Copy is only visible on script nodes, so this is normally "TestScriptNode".
            TDialog.NodeType = treeView.SelectedNode.GetType().Name;
            TDialog.testsuitemanager = this.testsuitemanager;
            TDialog.ShowDialog();

        }

        private void removeToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            Type SelectedNodeType = treeView.SelectedNode.GetType();
            string SelectedNodeText = treeView.SelectedNode.Text;
            // Only report nodes carry this menu; the type check still guards any other node.
            if (SelectedNodeType == typeof(TestSuiteExplorer.ReportNode))
            {
                testsuitemanager.RemoveReport(SelectedNodeText);
            }
        }

        // Designer generated layout

        private IContainer components;
        private TreeView treeView;
        private ImageList imageList1;
        private ContextMenuStrip ContextMenuNew;
        private ToolStripMenuItem createNewTestScriptToolStripMenuItem;
        private ContextMenuStrip ContextMenuRenameRemove;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem renameToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ContextMenuStrip ContextMenuReport;
        private ToolStripMenuItem removeToolStripMenuItem1;

        protected override void Dispose(bool disposing)
        {
            // The context menus and imageList1 were created inside components, so they are
            // released here; the tree view goes with the form's controls through the base call.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; handlers for tree clicks, keys, menu items and Load are all wired here,
        /// so a handler not hooked up here never runs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TestSuiteExplorer));
            this.treeView = new TreeView();
            this.ContextMenuNew = new ContextMenuStrip(this.components);
            this.createNewTestScriptToolStripMenuItem = new ToolStripMenuItem();
            this.imageList1 = new ImageList(this.components);
            this.ContextMenuRenameRemove = new ContextMenuStrip(this.components);
            this.removeToolStripMenuItem = new ToolStripMenuItem();
            this.renameToolStripMenuItem = new ToolStripMenuItem();
            this.copyToolStripMenuItem = new ToolStripMenuItem();
            this.ContextMenuReport = new ContextMenuStrip(this.components);
            this.removeToolStripMenuItem1 = new ToolStripMenuItem();
            this.ContextMenuNew.SuspendLayout();
            this.ContextMenuRenameRemove.SuspendLayout();
            this.ContextMenuReport.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Dock = DockStyle.Fill;
            this.treeView.Indent = 19;
            this.treeView.Location = new Point(0, 24);
            this.treeView.Name = "treeView";
            this.treeView.Size = new Size(245, 297);
            this.treeView.TabIndex = 0;
            this.treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(this.treeView_NodeMouseDoubleClick);
            this.treeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            this.treeView.KeyUp += new KeyEventHandler(this.treeView_KeyUp);
            // 
            // ContextMenuNew
            // 
            this.ContextMenuNew.Items.AddRange(new ToolStripItem[] {
            this.createNewTestScriptToolStripMenuItem});
            this.ContextMenuNew.Name = "TestSuiteExplorerMenu";
            this.ContextMenuNew.Size = new Size(107, 26);
            // 
            // createNewTestScriptToolStripMenuItem
            // 
            this.createNewTestScriptToolStripMenuItem.Name = "createNewTestScriptToolStripMenuItem";
            this.createNewTestScriptToolStripMenuItem.Size = new Size(106, 22);
            this.createNewTestScriptToolStripMenuItem.Text = "New";
            this.createNewTestScriptToolStripMenuItem.Click += new EventHandler(this.createNewTestScriptToolStripMenuItem_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            // 
            // ContextMenuRenameRemove
            // 
            this.ContextMenuRenameRemove.Items.AddRange(new ToolStripItem[] {
            this.removeToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.copyToolStripMenuItem});
            this.ContextMenuRenameRemove.Name = "ContextMenuRenameRemove";
            this.ContextMenuRenameRemove.Size = new Size(125, 70);
            this.ContextMenuRenameRemove.Opening += new CancelEventHandler(this.ContextMenuRenameRemove_Opening);
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            this.removeToolStripMenuItem.Size = new Size(124, 22);
            this.removeToolStripMenuItem.Text = "Delete";
            this.removeToolStripMenuItem.Click += new EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new Size(124, 22);
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new EventHandler(this.renameToolStripMenuItem_Click);
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Size = new Size(124, 22);
            this.copyToolStripMenuItem.Text = "Copy";
            this.copyToolStripMenuItem.Click += new EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // ContextMenuReport
            // 
            this.ContextMenuReport.Items.AddRange(new ToolStripItem[] {
            this.removeToolStripMenuItem1});
            this.ContextMenuReport.Name = "ContextMenuReport";
            this.ContextMenuReport.Size = new Size(125, 26);
            // 
            // removeToolStripMenuItem1
            // 
            this.removeToolStripMenuItem1.Name = "removeToolStripMenuItem1";
            this.removeToolStripMenuItem1.Size = new Size(124, 22);
            this.removeToolStripMenuItem1.Text = "Remove";
            this.removeToolStripMenuItem1.Click += new EventHandler(this.removeToolStripMenuItem1_Click);
            // 
            // TestSuiteExplorer
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(245, 322);
            this.Controls.Add(this.treeView);
            this.DockAreas = WeifenLuo.WinFormsUI.Docking.DockAreas.DockLeft | WeifenLuo.WinFormsUI.Docking.DockAreas.DockRight | WeifenLuo.WinFormsUI.Docking.DockAreas.DockTop | WeifenLuo.WinFormsUI.Docking.DockAreas.DockBottom;
            this.HideOnClose = true;
            this.Name = "TestSuiteExplorer";
            this.Padding = new Padding(0, 24, 0, 1);
            this.ShowHint = DockState.DockRight;
            this.ShowIcon = false;
            this.TabPageContextMenuStrip = null;
            this.TabText = "TestSuite Explorer";
            this.Text = "TestSuite Explorer";
            this.Load += new EventHandler(this.TestSuiteExplorer_Load);
            this.ContextMenuNew.ResumeLayout(false);
            this.ContextMenuRenameRemove.ResumeLayout(false);
            this.ContextMenuReport.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // This section defines the actual icons for the treenodes

        // Test root node
        public class TestScriptsNode : TreeNode
        {
            public TestScriptsNode()
            {
                Text = "Test Scripts";
                // Index 35 is shared by every folder-like node: the suite, scripts, GUI maps and
                // reports roots.
                ImageIndex = 35;
                SelectedImageIndex = 35;
            }
        }
        // Test child node
        public class TestScriptNode : TreeNode
        {
            public TestScriptNode(string name)
            {
                Text = name;
                // Each leaf kind has its own icon index: scripts 33, GUI maps 36, reports 37.
                ImageIndex = 33;
                SelectedImageIndex = 33;

            }

        }
        // Map root node
        public class GUIMapsNode : TreeNode
        {
            public GUIMapsNode()
            {
                Text = "GUI Maps";
                ImageIndex = 35;
                SelectedImageIndex = 35;

            }

        }
        // Map child node
        public class GUIMapNode : TreeNode
        {
            public GUIMapNode(string name)
            {
                // Text is the map name from the manager and is what remove and rename pass back to
                // it.
                Text = name;
                ImageIndex = 36;
                SelectedImageIndex = 36;

            }

        }
        // AUT node
        public class AUTConfigNode : TreeNode
        {
            public AUTConfigNode()
            {
                Text = "Application Under Test";
                ImageIndex = 34;
                SelectedImageIndex = 34;

            }

        }

        // Testsuite node
        public class TestSuiteNode : TreeNode
        {
            public TestSuiteNode(string name)
            {
                // The suite name comes from testsuitemanager.TestSuiteName at each rebuild.
                Text = name;
                ImageIndex = 35;
                SelectedImageIndex = 35;
            }

        }

        // Reports rootnode
        public class ReportsNode : TreeNode
        {
            public ReportsNode()
            {
                Text = "Reports";
                ImageIndex = 35;
                SelectedImageIndex = 35;
            }

        }

        // Report child node
        public class ReportNode : TreeNode
        {
            public ReportNode(string name)
            {
                // The text is the report name, which removeToolStripMenuItem1_Click passes to
                // RemoveReport.
                Text = name;
                ImageIndex = 37;
                SelectedImageIndex = 37;
            }

        }
    }
}
