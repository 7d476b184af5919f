using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace OBVANIA.Net.Tester.Tests
{
    /// <summary>
    /// Shared setup: a suite made for the test, a small form standing for the application under
    /// test, and a message pump to wait on the program's posted work.
    /// </summary>
    static class Fixtures
    {
        static Fixtures()
        {
            // The recent suites (AppInfo) go to a folder of the tests, not the user's.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "obvania-config-" + Guid.NewGuid().ToString("N")));
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "obvania-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static TestSuiteManager NewSuite()
        {
            TestSuiteManager manager = new TestSuiteManager();
            Assert(manager.CreateTestSuite(Path.Combine(NewFolder(), "Suite.testsuite")) != string.Empty, manager.LastError);
            return manager;
        }

        /// <summary>
        /// One GUI map entry as UIElements writes it: a window holding its children's entries, or a
        /// control when children is null.
        /// </summary>
        public static string Element(int id, int windowId, string type, string name, string children)
        {
            return string.Format("<Element ID='{0}' WindowID='{1}' ClassName='C{0}' ControlType='ControlType.{2}' Culture='' AutomationId='a{0}' " +
                "LocalizedControlType='{2}' Name='{3}' IsPassword='False' IsControlElement='True' IsContentElement='True' AccessKey='' " +
                "AcceleratorKey='' HelpText='' BoundingRectangle='0,0,100,20'{4}</Element>", id, windowId, type, name, children == null ? " InnerText=''>" : ">" + children);
        }

        public static ImageList IconList()
        {
            ImageList icons = new ImageList();
            for (int i = 0; i < 41; i++)
                icons.Images.Add(new Bitmap(16, 16));
            return icons;
        }

        /// <summary>
        /// A script editor on the suite's manager, in a shown form so that it has a handle.
        /// </summary>
        public static TestScriptEditor NewEditor(TestSuiteManager manager)
        {
            TestScriptEditor editor = new TestScriptEditor();
            editor.testsuitemanager = manager;
            editor.IconList = IconList();
            editor.Dock = DockStyle.Fill;
            Form host = new Form();
            host.Controls.Add(editor);
            host.Show();
            editor.LoadFile("TestScript");
            return editor;
        }

        public static MainForm StartMainWindow()
        {
            Pump();
            MainForm main = new MainForm();
            main.Show();
            Pump();
            return main;
        }

        /// <summary>
        /// A menu command of the main window, given by its menu's and its own text.
        /// </summary>
        public static ToolStripMenuItem MenuItem(MainForm main, string menu, string command)
        {
            foreach (ToolStripMenuItem top in main.MainMenuStrip.Items)
            {
                foreach (ToolStripItem item in top.DropDownItems)
                {
                    if (top.Text.Replace("&", "") == menu && item.Text.Replace("&", "") == command)
                        return (ToolStripMenuItem)item;
                }
            }
            throw new InvalidOperationException(menu + " > " + command + " not found");
        }

        public static void Click(MainForm main, string menu, string command)
        {
            MenuItem(main, menu, command).PerformClick();
            Pump();
        }

        public static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static TreeNode FindNode(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Text == text ? node : FindNode(node.Nodes, text);
                if (found != null)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Double-clicks a node as the mouse does.
        /// </summary>
        public static void DoubleClick(TreeNode node)
        {
            typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(node.TreeView, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0) });
            Pump();
        }

        public static void PumpUntil(Func<bool> done)
        {
            DateTime deadline = DateTime.Now.AddSeconds(20);
            while (!done())
            {
                Assert(DateTime.Now < deadline, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new InvalidOperationException(message);
        }
    }

    /// <summary>
    /// Stands for the application under test: a textbox, a button and a checkbox.
    /// </summary>
    class AutForm : Form
    {
        public TextBox textBox = new TextBox();
        public Button button = new Button();
        public CheckBox checkBox = new CheckBox();
        public int Clicks;

        public AutForm()
        {
            Text = "Application";
            textBox.Name = "textBox";
            button.Name = "button";
            button.Text = "&Go";
            button.Top = 30;
            button.Click += delegate { Clicks++; };
            checkBox.Name = "checkBox";
            checkBox.Text = "Option";
            checkBox.Top = 60;
            Controls.AddRange(new Control[] { textBox, button, checkBox });
            Show();
            Fixtures.Pump();
        }
    }
}

namespace OBVANIA.Net.Tester.Tests
{
    /// <summary>
    /// Drives modal dialogs and message boxes: Play runs show() while a timer plays the steps on
    /// the topmost form, each once that form suits it. Steps run through BeginInvoke, as Mono does
    /// not tick a timer whose handler is still running (in a message box). After 2 s with no step
    /// to play the top form is closed, so nothing hangs.
    /// </summary>
    static class Modal
    {
        public class Step { public Func<Form, bool> Ready; public Action<Form> Act; }

        public static void Play(Action show, params Step[] steps)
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
            Xunit.Assert.Equal(0, queue.Count); //steps left
        }

        /// <summary>
        /// Acts on the program's modal dialog.
        /// </summary>
        public static Step On(Action<Form> act)
        {
            return new Step { Ready = f => f.Modal && f.GetType().Assembly == typeof(MainForm).Assembly, Act = act };
        }

        /// <summary>
        /// Types into the named text boxes (name, text, name, text...) and clicks OK.
        /// </summary>
        public static Step Ok(params string[] fields)
        {
            return On(d =>
            {
                for (int i = 0; i < fields.Length; i += 2)
                    d.Controls.Find(fields[i], true)[0].Text = fields[i + 1];
                d.AcceptButton.PerformClick();
            });
        }

        public static readonly Step Cancel = On(d => d.CancelButton.PerformClick());

        /// <summary>
        /// Closes a message box (Mono's MessageBoxForm), adding its text to shown.
        /// </summary>
        public static Step Box(List<string> shown)
        {
            return new Step { Ready = f => f.GetType().Name == "MessageBoxForm", Act = f => { shown.Add((string)Get(f, "msgbox_text")); f.Close(); } };
        }

        public static object Get(object o, string field)
        {
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
    }
}
