/*
 * Builds a suite whose GUI map holds one window with a button and a checkbox nested in it, and
 * opens a script editor on that suite. It keeps the action editor's three combo boxes for every
 * test. A test inserts a step and picks combo items by prefix with Choose. Apply then fills the
 * value box, clicks the button and hands back the tree's selected node, so its operation, IDs,
 * text and children can be checked. The constructor's lookups assume a fixed control layout, so
 * reordering the editor's controls breaks every test here.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace OBVANIA.Net.Tester.Tests
{
    /// <summary>
    /// Drives the action editor the way a user does: a suite with a GUI map of one window, a
    /// button and a checkbox; a step inserted into the script; choices made and Apply clicked.
    /// </summary>
    public class ActionEditorTests
    {
        readonly TestScriptEditor editor;
        readonly TreeView tree;
        readonly ActionEditor actionEditor;
        readonly ComboBox window, element, operation;

        public ActionEditorTests()
        {
            TestSuiteManager suite = Fixtures.NewSuite();
            // TotalElement='3' counts the three elements written here. The button and checkbox sit
            // inside the window element, and the later assertions expect OK as WindowID 1,
            // ElementID 2.
            File.WriteAllText(suite.ReturnGUIMapFileName("GUIMap"), "<guimap TotalElement='3'>" + Fixtures.Element(1, 1, "Window", "Main",
                Fixtures.Element(2, 1, "Button", "OK", null) + Fixtures.Element(3, 1, "CheckBox", "Remember", null)) + "</guimap>");
            editor = Fixtures.NewEditor(suite);
            tree = (TreeView)editor.Controls[0];
            actionEditor = tree.Controls.OfType<ActionEditor>().Single();
            // The combos are told apart only by their order among the action editor's controls:
            // window, then element, then operation.
            ComboBox[] combos = actionEditor.Controls.OfType<ComboBox>().ToArray();
            window = combos[0];
            element = combos[1];
            operation = combos[2];
        }

        static string[] Items(ComboBox comboBox)
        {
            return comboBox.Items.Cast<object>().Select(o => o.ToString()).ToArray();
        }

        static void Choose(ComboBox comboBox, string text)
        {
            // Takes the first item that starts with the text, so "OK" picks "OK [Button]" and
            // "Main" in the element list picks "Main [Window]". With no match, FindIndex gives -1,
            // which clears the selection, and the assertion fails.
            comboBox.SelectedIndex = Array.FindIndex(Items(comboBox), s => s.StartsWith(text));
            Assert.NotEqual(-1, comboBox.SelectedIndex);
        }

        ActionNode Apply(string value)
        {
            actionEditor.Controls.OfType<TextBox>().Single().Text = value;
            actionEditor.Controls.OfType<Button>().Single().PerformClick();
            // Relies on the edited step still being the tree's selected node after the click.
            return (ActionNode)tree.SelectedNode;
        }

        [Fact]
        public void StepsWithoutElementOfferNoElementOperationsAndLoopGainsLoopChild()
        {
            editor.NodeInsert();
            Assert.True(actionEditor.Visible);
            Assert.Equal(new[] { "Main" }, Items(window));
            Assert.Equal("(no element)", element.Text);
            Assert.Equal(new[] { "Delay", "SaveScreenshot", "Loop", "RunScript", "Pause" }, Items(operation));
            Assert.Equal("Delay", operation.Text);

            Choose(operation, "Loop");
            ActionNode step = Apply("3");
            // A step with no element keeps both IDs at 0, and a Loop step gains a single LoopNode
            // child.
            Assert.Equal(new object[] { "Loop", "3", 0, 0 }, new object[] { step.Operation, step.Value, step.WindowID, step.ElementID });
            Assert.Equal("Execute the below action(s) 3 time.", step.Text);
            Assert.IsType<LoopNode>(step.Nodes.Cast<TreeNode>().Single());

            Choose(operation, "Delay");
            // Changing the same step back to Delay removes the Loop child again.
            Assert.Empty(Apply("50").Nodes);
        }

        [Fact]
        public void ElementOperationsFollowControlTypeAndChecksGainBranches()
        {
            editor.NodeInsert();
            Choose(element, "OK");
            Assert.Equal(new[] { "(no element)", "Main [Window]", "OK [Button]", "Remember [CheckBox]" }, Items(element));
            Assert.Equal("Invoke", Items(operation)[0]);
            Assert.Contains("CheckName", Items(operation));
            Assert.DoesNotContain("Toggle", Items(operation));
            Assert.DoesNotContain("CheckValue", Items(operation));
            Assert.DoesNotContain("CheckWindowState", Items(operation));

            ActionNode step = Apply("");
            Assert.Equal(new object[] { "Invoke", 1, 2 }, new object[] { step.Operation, step.WindowID, step.ElementID });
            Assert.Equal("Invoke the button \"OK\" from the \"Main\" window.", step.Text);
            Assert.Empty(step.Nodes);

            Choose(operation, "CheckName");
            Apply("OK");
            // Switching to a check operation adds True and False branches, where Invoke above left
            // the step with no children.
            Assert.Equal(new[] { "True", "False" }, step.Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.IsType<TrueNode>(step.Nodes[0]);
            Assert.IsType<FalseNode>(step.Nodes[1]);

            // The check and its branches survive saving and loading the script.
            editor.SaveFile("TestScript");
            editor.LoadFile("TestScript");
            // After loading, the step is the first child of the first root node.
            step = (ActionNode)tree.Nodes[0].Nodes[0];
            Assert.Equal(2, step.Nodes.Count);

            // Selecting the step again fills the editor from it.
            tree.SelectedNode = step;
            Assert.Equal(new[] { "Main", "OK [Button]", "CheckName", "OK" },
                new[] { window.Text, element.Text, operation.Text, actionEditor.Controls.OfType<TextBox>().Single().Text });

            Choose(element, "Main");
            // The window element offers window operations that the button's list did not.
            Assert.Contains("Maximize", Items(operation));
            Assert.Contains("CheckWindowState", Items(operation));
            Choose(element, "Remember");
            Choose(operation, "Toggle");
            step = Apply("On");
            Assert.Equal("Select the checkbox \"Remember\" from the \"Main\" window.", step.Text);
            Assert.Empty(step.Nodes);
        }
    }
}
