/*
 * A fixed-size modal dialog builds its four text rows with AddRow, where the row index sets each
 * row's vertical place, and fills them once from the suite's current configuration. Cancel closes
 * through the form's CancelButton and DialogResult without calling into the suite. OK goes through
 * ok_Click, which builds a new AUTConfig from all four boxes only once the timeout text parses.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Edits how the suite starts its application under test. It shows ReturnAUTConfig() and OK
    /// writes the values back with UpdateAUTConfig(), which saves the suite; a startup timeout
    /// that is not a whole number is refused and the dialog stays open.
    /// </summary>
    public class AUTConfigDialog : Form
    {
        private TestSuiteManager testsuitemanager;
        private TextBox application;
        private TextBox arguments;
        private TextBox workingDirectory;
        private TextBox timeout;

        public AUTConfigDialog(TestSuiteManager testsuitemanager)
        {
            this.testsuitemanager = testsuitemanager;
            application = AddRow("Application:", "application", 0);
            arguments = AddRow("Arguments:", "arguments", 1);
            workingDirectory = AddRow("Working directory:", "workingDirectory", 2);
            timeout = AddRow("Startup timeout:", "timeout", 3);
            // The configuration is read after the rows exist, since the text boxes must be created
            // before they can be filled; the timeout is shown with ToString, so a stored whole
            // number passes the OK check unchanged.
            TestSuiteManager.AUTConfig config = testsuitemanager.ReturnAUTConfig();
            application.Text = config.Application;
            arguments.Text = config.Arguments;
            workingDirectory.Text = config.WorkingDirectory;
            timeout.Text = config.Timeout.ToString();
            Button ok = new Button();
            ok.Text = "OK";
            // The fourth row's box starts at y 12 + 3 * 27 = 93, so the buttons at y 126 sit below
            // it inside the 161-pixel client height.
            ok.Location = new Point(252, 126);
            ok.Click += new EventHandler(ok_Click);
            Button cancel = new Button();
            cancel.Text = "Cancel";
            cancel.Location = new Point(333, 126);
            cancel.DialogResult = DialogResult.Cancel;
            Controls.Add(ok);
            Controls.Add(cancel);
            // With AcceptButton set, Enter also runs ok_Click and so also goes through the timeout
            // check; with CancelButton set, Escape closes with Cancel.
            AcceptButton = ok;
            CancelButton = cancel;
            Text = "Application Under Test";
            ClientSize = new Size(420, 161);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        // Adds a label and a text box on the given row and returns the text box

        private TextBox AddRow(string caption, string name, int row)
        {
            Label label = new Label();
            label.Text = caption;
            // Rows are 27 pixels apart: row 2 puts its label at y 69 and its box at y 66, the
            // label 3 pixels lower so its text lines up with the box.
            label.Location = new Point(12, 15 + row * 27);
            label.AutoSize = true;
            TextBox box = new TextBox();
            box.Name = name;
            box.Location = new Point(130, 12 + row * 27);
            box.Width = 278;
            Controls.Add(label);
            Controls.Add(box);
            return box;
        }

        private void ok_Click(object sender, EventArgs e)
        {
            int seconds;
            // Surrounding spaces are trimmed first, so " 30 " passes; "1.5", an empty box or a
            // number beyond the Int32 range fails TryParse and leaves the dialog open with the
            // text as typed.
            if (!int.TryParse(timeout.Text.Trim(), out seconds))
            {
                MessageBox.Show(this, "The startup timeout must be a whole number.", Text, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            // This line is reached only after parsing succeeds, so seconds holds the parsed value;
            // the other three fields are passed exactly as typed, untrimmed.
            testsuitemanager.UpdateAUTConfig(new TestSuiteManager.AUTConfig(application.Text, arguments.Text, workingDirectory.Text, seconds));
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
