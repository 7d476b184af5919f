using System;
using System.Drawing;
using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Base of the explorer's name dialogs: a name box with OK and Cancel. OK closes only when
    /// Apply succeeds; on failure it shows the manager's LastError and stays open.
    /// </summary>
    public abstract class TestSuiteExplorerDialog : Form
    {
        public string NodeType; //Class name of the selected explorer node, e.g. "GUIMapNode"
        public string NodeText; //Text of the selected explorer node, null for the New dialog
        public TestSuiteManager testsuitemanager;
        protected TextBox nameBox = new TextBox();

        protected TestSuiteExplorerDialog(string title)
        {
            Label label = new Label();
            label.Text = "Name:";
            label.Location = new Point(12, 15);
            label.AutoSize = true;
            nameBox.Name = "nameBox";
            nameBox.Location = new Point(60, 12);
            nameBox.Width = 228;
            Button ok = new Button();
            ok.Text = "OK";
            ok.Location = new Point(132, 48);
            ok.Click += new EventHandler(ok_Click);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.Location = new Point(213, 48);
            cancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { label, nameBox, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            Text = title;
            ClientSize = new Size(300, 83);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        ///<summary>
        ///Applies the name to the test suite
        ///</summary>
        ///<return>true if the manager accepted it, otherwise false with LastError set</return>
        protected abstract bool Apply(string name);

        protected override void OnLoad(EventArgs e)
        {
            nameBox.Text = NodeText ?? string.Empty; //The fields are filled after construction
            base.OnLoad(e);
        }

        private void ok_Click(object sender, EventArgs e)
        {
            string name = nameBox.Text.Trim();
            if (!Apply(name))
            {
                MessageBox.Show(this, testsuitemanager.LastError, Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            else
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }

    /// <summary>
    /// Creates a test script under the name typed.
    /// </summary>
    public class TestSuiteExplorerNewDialog : TestSuiteExplorerDialog
    {
        public TestSuiteExplorerNewDialog() : base("New Test Script")
        {
        }

        protected override bool Apply(string name)
        {
            return testsuitemanager.CreateTestScript(name) != string.Empty;
        }
    }

    /// <summary>
    /// Renames the selected test script, or the selected GUI map when NodeType is "GUIMapNode".
    /// </summary>
    public class TestSuiteExplorerReplaceDialog : TestSuiteExplorerDialog
    {
        public TestSuiteExplorerReplaceDialog() : base("Rename")
        {
        }

        protected override bool Apply(string name)
        {
            if (NodeType == "GUIMapNode")
            {
                return testsuitemanager.ChangeGUIMapName(NodeText, name);
            }
            return testsuitemanager.ChangeTestScriptName(NodeText, name);
        }
    }

    /// <summary>
    /// Copies the selected test script to a new script under the name typed.
    /// </summary>
    public class TestSuiteExplorerCopyDialog : TestSuiteExplorerDialog
    {
        public TestSuiteExplorerCopyDialog() : base("Copy Test Script")
        {
        }

        protected override bool Apply(string name)
        {
            return testsuitemanager.CopyTestScript(NodeText, name);
        }
    }
}
