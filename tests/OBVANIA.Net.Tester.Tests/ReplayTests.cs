/*
 * Replays scripts against an AutForm and checks both the form and the XML report. WriteScript
 * registers the form and its three controls in the suite's GUI map through UI Automation and
 * writes the script file, turning the placeholders {0} to {3} into their IDs. Action builds one
 * step whose window is {0} and whose element is the placeholder of the given index. Replay runs
 * the script in a fresh editor and loads the report once ExecutionCompleted fires. MainFormTests
 * also uses WriteScript and Action.
 */
using System.IO;
using System.Windows.Automation;
using System.Xml;
using Xunit;

namespace OBVANIA.Net.Tester.Tests
{
    public class ReplayTests
    {
        /// <summary>
        /// Records the form and its three controls in the suite's GUI map as the recorder does, and
        /// writes the script; returns the IDs of the window, textbox, button and checkbox.
        /// </summary>
        internal static int[] WriteScript(TestSuiteManager manager, AutForm aut, string actions)
        {
            UIElements map = new UIElements(manager.ReturnGUIMapFileName("GUIMap"));
            AutomationElement window = AutomationElement.FromHandle(aut.Handle);
            // The window's ID is taken first, since each element ID is taken under it.
            int windowId = map.ReturnWindowID(window);
            int[] ids = new int[] { windowId, 0, 0, 0 };
            string[] names = new string[] { "", "textBox", "button", "checkBox" };
            for (int i = 1; i < 4; i++)
                ids[i] = map.ReturnElementID(windowId, window.FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.AutomationIdProperty, names[i])));
            for (int i = 0; i < 4; i++)
                actions = actions.Replace("{" + i + "}", ids[i].ToString());
            XmlDocument script = new XmlDocument();
            // The actions are wrapped in a root that names GUIMap as the element file, and the
            // result is saved over the template script TestScript.
            script.LoadXml("<testscript ElementFile=\"GUIMap\">" + actions + "</testscript>");
            script.Save(manager.ReturnTestScriptFileName("TestScript"));
            return ids;
        }

        internal static string Action(int element, string operation, string value, string children = "")
        {
            // For example, Action(2, "Invoke", "") gives UIWindowID="{0}" UIElementID="{2}"
            // Operation="Invoke" Value="" with no child elements.
            return "<Action UIWindowID=\"{0}\" UIElementID=\"{" + element + "}\" Operation=\"" + operation + "\" Value=\"" + value + "\">" + children + "</Action>";
        }

        /// <summary>
        /// Runs the whole script against the form and returns the report.
        /// </summary>
        static XmlDocument Replay(TestSuiteManager manager, AutForm aut)
        {
            TestScriptEditor editor = Fixtures.NewEditor(manager);
            editor.DelayPeriod = 0;
            bool completed = false;
            editor.ExecutionCompleted += delegate { completed = true; };
            // GetReadyToExecute must succeed before StartExecuting is run on the form's handle.
            Assert.True(editor.GetReadyToExecute(0));
            editor.StartExecuting(aut.Handle);
            // PumpUntil fails the test if the run has not completed within 20 seconds.
            Fixtures.PumpUntil(() => completed);
            XmlDocument report = new XmlDocument();
            report.Load(editor.TestReportFile);
            return report;
        }

        [Fact]
        public void ScriptReplaysOnTheApplicationAndReportsEachStepPassed()
        {
            TestSuiteManager manager = Fixtures.NewSuite();
            AutForm aut = new AutForm();
            WriteScript(manager, aut, Action(1, "SetValue", "hello") + Action(2, "Invoke", "") + Action(3, "Toggle", "On")
                + Action(1, "CheckValue", "hello", "<True/><False/>"));

            XmlDocument report = Replay(manager, aut);

            Assert.Equal("hello", aut.textBox.Text);
            Assert.Equal(1, aut.Clicks);
            Assert.True(aut.checkBox.Checked);
            XmlNodeList cases = report.SelectNodes("/TestResult/TestCase");
            // The report holds one TestCase for each of the four steps, and each must be marked
            // Passed.
            Assert.Equal(4, cases.Count);
            foreach (XmlElement testCase in cases)
                Assert.Equal("Passed", testCase.GetAttribute("Result"));
            Assert.Equal("Set value\"hello\" in textbox \"\" from the \"Application\" window.", ((XmlElement)cases[0]).GetAttribute("Case"));
            // The report also records the test machine's environment, whose RAM entry must not be
            // empty.
            Assert.NotEqual("", report.SelectSingleNode("/TestResult/Environment/RAM").InnerText);
            aut.Close();
        }

        [Fact]
        public void FailingCheckRunsItsFalseBranchLoopRepeatsAndAMissingElementFails()
        {
            TestSuiteManager manager = Fixtures.NewSuite();
            AutForm aut = new AutForm();
            string screenshot = Path.Combine(Fixtures.NewFolder(), "desktop.png");
            // The button's text is "&Go", so CheckName "Stop" fails and its False branch turns the
            // box on. The Loop clicks three times, and "abc" is no point for Move. SetValue
            // targets the textbox, which is removed from the map below.
            int[] ids = WriteScript(manager, aut,
                Action(2, "CheckName", "Stop", "<True>" + Action(3, "Toggle", "Off") + "</True><False>" + Action(3, "Toggle", "On") + "</False>")
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"Loop\" Value=\"3\"><Loop>" + Action(2, "Invoke", "") + "</Loop></Action>"
                + "<Action UIWindowID=\"0\" UIElementID=\"0\" Operation=\"SaveScreenshot\" Value=\"" + screenshot + "\" />"
                + Action(0, "Move", "abc") + Action(1, "SetValue", "gone"));
            // The last step's element leaves the GUI map.
            UIElements map = new UIElements(manager.ReturnGUIMapFileName("GUIMap"));
            // ids[0] and ids[1] are the window and the textbox.
            map.RemoveUIElement(ids[0], ids[1]);
            aut.checkBox.Checked = false;

            XmlDocument report = Replay(manager, aut);

            XmlNodeList cases = report.SelectNodes("/TestResult/TestCase");
            Assert.True(aut.checkBox.Checked);
            Assert.Equal("Failed", ((XmlElement)cases[0]).GetAttribute("Result"));
            // The failed check's comment names the button's actual text, "Go".
            Assert.Contains("Go", ((XmlElement)cases[0]).GetAttribute("Comment"));
            Assert.Equal("Passed", ((XmlElement)cases[1]).GetAttribute("Result"));
            Assert.Equal(3, aut.Clicks);
            // There are eight cases: the check, its branch, three loop clicks, the screenshot, the
            // move and the missing element. The Loop itself adds none, which gives the indexes
            // used here.
            Assert.Equal(8, cases.Count);
            Assert.Equal("Passed", ((XmlElement)cases[5]).GetAttribute("Result"));
            Assert.True(new FileInfo(screenshot).Length > 0);
            Assert.Equal("Failed", ((XmlElement)cases[6]).GetAttribute("Result")); //a Move value that is no point
            XmlElement missing = (XmlElement)cases[7];
            Assert.Equal("", aut.textBox.Text);
            Assert.Equal("Failed", missing.GetAttribute("Result"));
            Assert.NotEqual("", missing.GetAttribute("Comment"));
            aut.Close();
        }
    }
}
