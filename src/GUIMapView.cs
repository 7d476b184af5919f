using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI.Docking;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Document showing one GUI map: its windows with their elements as a tree, and the captured
    /// properties of the selected node. Delete removes a node from the map and saves the file.
    /// </summary>
    public class GUIMapView : DockContent
    {
        private UIElements uiElements;
        private IContainer components;
        private TreeView treeView;
        private PropertyGrid propertyGrid;
        private ContextMenuStrip contextMenu;

        ///<summary>
        ///Loads the GUI map and fills the tree
        ///</summary>
        ///<param name="guimapFileName">full path and file name of the GUI map</param>
        ///<param name="iconList">shared icon list, indexed as UIElementNode sets its images</param>
        public GUIMapView(string guimapFileName, ImageList iconList)
        {
            InitializeComponent();
            TabText = Text = Path.GetFileNameWithoutExtension(guimapFileName);
            treeView.ImageList = iconList;

            uiElements = new UIElements(guimapFileName);
            foreach (XmlNode window in uiElements.DocumentElement.SelectNodes("Element"))
            {
                UIElementNode windowNode = new UIElementNode(window);
                windowNode.ContextMenuStrip = contextMenu;
                foreach (XmlNode element in window.SelectNodes("Element"))
                {
                    UIElementNode elementNode = new UIElementNode(element);
                    elementNode.ContextMenuStrip = contextMenu;
                    windowNode.Nodes.Add(elementNode);
                }
                treeView.Nodes.Add(windowNode);
            }
            treeView.ExpandAll();
        }

        private void ShowProperties(TreeNode node)
        {
            propertyGrid.SelectedObject = node == null ? null : new UIElementProperties((UIElementNode)node);
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ShowProperties(e.Node);
        }

        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The menu acts on SelectedNode, which a right click does not set by itself.
            if (e.Button == MouseButtons.Right)
            {
                treeView.SelectedNode = e.Node;
            }
        }

        private void deleteMenuItem_Click(object sender, EventArgs e)
        {
            UIElementNode node = treeView.SelectedNode as UIElementNode;
            // A window's WindowID is its own ID, so the window goes with all its elements.
            if (node != null && uiElements.RemoveUIElement(node.WindowID, node.ID))
            {
                node.Remove();
                ShowProperties(treeView.SelectedNode);
            }
        }

        /// <summary>
        /// Disposes the components, which hold the context menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            SplitContainer splitContainer = new SplitContainer();
            this.treeView = new TreeView();
            this.propertyGrid = new PropertyGrid();
            this.contextMenu = new ContextMenuStrip(this.components);
            splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView
            // 
            this.treeView.Dock = DockStyle.Fill;
            this.treeView.HideSelection = false;
            this.treeView.AfterSelect += new TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = DockStyle.Fill;
            this.propertyGrid.ToolbarVisible = false;
            // 
            // contextMenu
            // 
            this.contextMenu.Items.Add("Delete", null, new EventHandler(this.deleteMenuItem_Click));
            // 
            // splitContainer
            // 
            splitContainer.Dock = DockStyle.Fill;
            splitContainer.Panel1.Controls.Add(this.treeView);
            splitContainer.Panel2.Controls.Add(this.propertyGrid);
            // 
            // GUIMapView
            // 
            this.ClientSize = new System.Drawing.Size(600, 400);
            this.Controls.Add(splitContainer);
            this.DockAreas = DockAreas.Document;
            splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
