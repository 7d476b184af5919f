/*
 * Records actions made on an AutForm into a fresh suite's script and reads them back.
 * StartRecording attaches an editor to the form's handle and waits for RecorderStarted. A test
 * then changes the form's controls, pumping after each change, and ends by unsubscribing or by
 * closing the form, waiting for RecorderStopped. Steps joins each recorded ActionNode with its
 * element's name from the GUI map file. The started and stopped flags are reset at each start.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace OBVANIA.Net.Tester.Tests
{
    public class RecordTests
    {
        static bool started, stopped;

        static TestScriptEditor StartRecording(TestSuiteManager manager, AutForm aut)
        {
            TestScriptEditor editor = Fixtures.NewEditor(manager);
            started = stopped = false;
            editor.RecorderStarted += delegate { started = true; };
            editor.RecorderStopped += delegate { stopped = true; };
            editor.StartRecording(aut.Handle);
            Fixtures.PumpUntil(() => started);
            return editor;
        }

        /// <summary>
        /// The recorded steps as "Operation Value on ElementName".
        /// </summary>
        static List<string> Steps(TestSuiteManager manager, TestScriptEditor editor)
        {
            UIElements map = new UIElements(manager.ReturnGUIMapFileName("GUIMap"));
            List<string> steps = new List<string>();
            // Only the root's direct children are read, and nodes that are not ActionNode are
            // skipped.
            foreach (TreeNode node in ((TreeView)editor.Controls[0]).Nodes[0].Nodes)
            {
                ActionNode step = node as ActionNode;
                if (step != null)
                    steps.Add(step.Operation + " " + step.Value + " on " + map.ReturnUIElement(step.WindowID, step.ElementID).Name);
            }
            return steps;
        }

        static void Type(AutForm aut, string text)
        {
            aut.textBox.Focus();
            aut.textBox.Text = text;
            Fixtures.Pump();
        }

        [Fact]
        public void ClickTypedValueAndToggleAreRecordedInOrderOnTheirElements()
        {
            TestSuiteManager manager = Fixtures.NewSuite();
            AutForm aut = new AutForm();
            aut.textBox.AccessibleName = "Query";
            // A culture that writes "1,5" still reads the window's stored rectangle back.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The current culture is switched to German for the whole recording and restored only
            // after the recorder has stopped.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            TestScriptEditor editor = StartRecording(manager, aut);

            aut.button.PerformClick();
            Fixtures.Pump();
            Type(aut, "abc");
            aut.checkBox.Checked = true;
            Fixtures.Pump();
            aut.Left += 20;
            Fixtures.Pump();
            editor.UnSubscribeEvents();
            Fixtures.PumpUntil(() => stopped);
            Thread.CurrentThread.CurrentCulture = culture;

            // The four steps come in the order they were made. Invoke has an empty value, hence
            // the two spaces, and the Move value is the form's final position.
            Assert.Equal(new string[] { "Invoke  on Go", "SetValue abc on Query", "Toggle On on Option", "Move " + aut.Left + "," + aut.Top + " on Application" }, Steps(manager, editor));
            Assert.Equal(4, new UIElements(manager.ReturnGUIMapFileName("GUIMap")).ReturnElementCollection(1).Count);
            aut.Close();
        }

        [Fact]
        public void PausedStepsAreDroppedAndClosingTheWindowRecordsCloseAndStops()
        {
            TestSuiteManager manager = Fixtures.NewSuite();
            AutForm aut = new AutForm();
            TestScriptEditor editor = StartRecording(manager, aut);

            // While LogEvent is false the button click is not recorded, so only the later toggle
            // appears.
            editor.LogEvent = false;
            aut.button.PerformClick();
            Fixtures.Pump();
            editor.LogEvent = true;
            aut.checkBox.Checked = true;
            Fixtures.Pump();
            aut.Close();
            // Closing the form records Close and stops the recorder, after which the script tree
            // is enabled again.
            Fixtures.PumpUntil(() => stopped);

            Assert.Equal(new string[] { "Toggle On on Option", "Close  on Application" }, Steps(manager, editor));
            Assert.True(((TreeView)editor.Controls[0]).Enabled);
        }
    }
}
