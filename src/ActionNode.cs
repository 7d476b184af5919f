/*
 * Defines Windows Forms tree nodes for a tree of test steps. There are True, False and Loop marker
 * nodes, a blank placeholder node, and action nodes that carry a window id, element id, operation
 * and value. Two further node kinds pair display text with a file name. Clone on the True, False,
 * Loop and Action nodes builds a fresh node and then copies its children. For each child it checks
 * the exact runtime type and calls that child's own Clone, so whole subtrees of those four kinds
 * are copied recursively. Action nodes can be built empty, from values, or from an XML element's
 * attributes, and can be compared by their four data fields.
 */
using System;
using System.Windows.Forms;
using System.Xml;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Placeholder with image 32 and a single space as text. Its exact type matches none of the
    /// clone helpers' checks, so it is left out of every cloned subtree.
    /// </summary>
    public class DummyNode : TreeNode
    {
        public DummyNode()
            : base()
        {
            // Both indices are set so the icon stays the same when the node is selected; they
            // index the owning TreeView's ImageList.
            this.ImageIndex = 32;
            this.SelectedImageIndex = 32;
            this.Text = " ";
        }
    }

    public class TrueNode : TreeNode
    {
        public TrueNode()
            : base()
        {
            this.ImageIndex = 38;
            this.SelectedImageIndex = 38;
            this.Text = "True";
        }

        public override object Clone()
        {
            // Starts from a new TrueNode, so only the children copied below carry over; other
            // TreeNode state such as Tag or Checked is not copied.
            TrueNode clonedNode = new TrueNode();
            this.CloneChildNodes(this, clonedNode);
            return clonedNode;
        }

        /// <summary>
        /// Walks the children in order and appends a clone of each child whose exact type is
        /// ActionNode, TrueNode, FalseNode or LoopNode. A child of any other type, subclasses
        /// included, is dropped, so children [Action, Dummy, Loop] clone to [Action, Loop].
        /// </summary>
        private void CloneChildNodes(TrueNode sourceNode, TrueNode destNode)
        {
            if (sourceNode.Nodes.Count > 0)
            {
                for (int i = 0; i < sourceNode.Nodes.Count; i++)
                {
                    Type typeofNode = sourceNode.Nodes[i].GetType();
                    if (typeofNode == typeof(ActionNode))
                        destNode.Nodes.Add((ActionNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(TrueNode))
                        destNode.Nodes.Add((TrueNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(FalseNode))
                        destNode.Nodes.Add((FalseNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(LoopNode))
                        destNode.Nodes.Add((LoopNode)sourceNode.Nodes[i].Clone());
                }
            }
        }

    }

    public class FalseNode : TreeNode
    {
        public FalseNode()
            : base()
        {
            this.ImageIndex = 39;
            this.SelectedImageIndex = 39;
            this.Text = "False";
        }

        public override object Clone()
        {
            // Same rebuild-then-copy-children pattern as TrueNode.Clone, with the same child type
            // rule.
            FalseNode clonedNode = new FalseNode();
            this.CloneChildNodes(this, clonedNode);
            return clonedNode;
        }
        private void CloneChildNodes(FalseNode sourceNode, FalseNode destNode)
        {
            if (sourceNode.Nodes.Count > 0)
            {
                for (int i = 0; i < sourceNode.Nodes.Count; i++)
                {
                    Type typeofNode = sourceNode.Nodes[i].GetType();
                    if (typeofNode == typeof(ActionNode))
                        destNode.Nodes.Add((ActionNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(TrueNode))
                        destNode.Nodes.Add((TrueNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(FalseNode))
                        destNode.Nodes.Add((FalseNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(LoopNode))
                        destNode.Nodes.Add((LoopNode)sourceNode.Nodes[i].Clone());
                }
            }
        }
    }

    public class LoopNode : TreeNode
    {
        public LoopNode()
            : base()
        {
            this.ImageIndex = 40;
            this.SelectedImageIndex = 40;
            this.Text = "Loop";
        }

        public override object Clone()
        {
            // Same rebuild-then-copy-children pattern as TrueNode.Clone; a Loop's body is copied
            // through the children's own Clone calls.
            LoopNode clonedNode = new LoopNode();
            this.CloneChildNodes(this, clonedNode);
            return clonedNode;
        }

        private void CloneChildNodes(LoopNode sourceNode, LoopNode destNode)
        {
            if (sourceNode.Nodes.Count > 0)
            {
                for (int i = 0; i < sourceNode.Nodes.Count; i++)
                {
                    Type typeofNode = sourceNode.Nodes[i].GetType();
                    if (typeofNode == typeof(ActionNode))
                        destNode.Nodes.Add((ActionNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(TrueNode))
                        destNode.Nodes.Add((TrueNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(FalseNode))
                        destNode.Nodes.Add((FalseNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(LoopNode))
                        destNode.Nodes.Add((LoopNode)sourceNode.Nodes[i].Clone());
                }
            }
        }
    }

    public class ActionNode : TreeNode
    {
        /// <summary>
        /// Public data fields copied by Clone and compared by isEquals; the XML constructor fills
        /// them from the UIElementID, UIWindowID, Operation and Value attributes.
        /// </summary>
        public int ElementID;
        public int WindowID;
        public string Operation;
        public string Value;

        /// <summary>
        /// Zero ids and empty strings; SelectedImageIndex is left at its default.
        /// </summary>
        public ActionNode()
			:base()
        {
            WindowID = 0;
            ElementID = 0;
            Operation = "";
            Value = "";

            Text = "";
            ImageIndex = 0;
        }

        public ActionNode(int elementid, int windowid, string operation, string value)
			:base()
        {
            WindowID = windowid;
            ElementID = elementid;
            Operation = operation;
            Value = value;

            Text = "";
            ImageIndex = 0;
        }
        /// <summary>
        /// Reads the four attributes by name. If an attribute is missing, GetNamedItem returns null
        /// and the .Value access throws; a non-integer id makes int.Parse throw FormatException.
        /// </summary>
        public ActionNode(XmlNode xmlnode)
			:base()
        {
            WindowID = int.Parse(xmlnode.Attributes.GetNamedItem("UIWindowID").Value);
            ElementID = int.Parse(xmlnode.Attributes.GetNamedItem("UIElementID").Value);
            Operation = xmlnode.Attributes.GetNamedItem("Operation").Value;
            Value = xmlnode.Attributes.GetNamedItem("Value").Value;

            Text = "";
            ImageIndex = 0;
        }

        public override object Clone()
        {
            // The value constructor resets Text to empty and ImageIndex to 0, so both are copied
            // back afterwards, along with SelectedImageIndex.
            ActionNode clonedNode = new ActionNode(ElementID, WindowID, Operation, Value);

            clonedNode.Text = Text;
            clonedNode.ImageIndex = ImageIndex;
            clonedNode.SelectedImageIndex = SelectedImageIndex;

            // Children are copied after the node's own state, using the same exact-type rule as
            // the other node kinds.
            this.CloneChildNodes(this, clonedNode);
            return clonedNode;
        }

        private void CloneChildNodes(ActionNode sourceNode, ActionNode destNode)
        {
            if (sourceNode.Nodes.Count > 0)
            {
                for (int i = 0; i < sourceNode.Nodes.Count; i++)
                {
                    Type typeofNode = sourceNode.Nodes[i].GetType();
                    if (typeofNode == typeof(ActionNode))
                        destNode.Nodes.Add((ActionNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(TrueNode))
                        destNode.Nodes.Add((TrueNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(FalseNode))
                        destNode.Nodes.Add((FalseNode)sourceNode.Nodes[i].Clone());
                    else if (typeofNode == typeof(LoopNode))
                        destNode.Nodes.Add((LoopNode)sourceNode.Nodes[i].Clone());
                }
            }
        }
        /// <summary>
        /// Compares only the four data fields and ignores Text, images and children. Strings
        /// compare by value, so two nodes read from identical XML attributes are equal; a null
        /// argument throws NullReferenceException.
        /// </summary>
        public bool isEquals(ActionNode actionNode)
        {
            return (WindowID == actionNode.WindowID) && (ElementID == actionNode.ElementID)
                    && (Operation == actionNode.Operation) && (Value == actionNode.Value);
        }


    }

    /// <summary>
    /// Shows the file name as the tooltip; setting FileName later changes only the stored name, not
    /// ToolTipText.
    /// </summary>
    class treeRecentNodes : TreeNode
    {
        private string Filename;
        public string FileName
        {
            get { return Filename; }
            set { Filename = value; }
        }

        public treeRecentNodes(string text, string filename) : base()
        {
            Text = text;
            Filename = filename;
            ToolTipText = filename;
        }
    }

    class treeHelpNodes : TreeNode
    {
        private string Filename;
        public string FileName
        {
            get { return Filename; }
            set { Filename = value; }
        }
        /// <summary>
        /// Stores text and file name like treeRecentNodes but sets no tooltip.
        /// </summary>
        public treeHelpNodes(string text, string filename)
            : base()
        {
            Text = text;
            Filename = filename;

        }
    }
}
