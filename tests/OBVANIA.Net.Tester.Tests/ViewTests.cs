/*
 * Tests two Windows Forms views against files built on disk: a report view that reads a result
 * file written through TestResult, and a GUI map view that reads a hand-built XML map. Each test
 * shows the form, finds its controls through Fixtures.Find and checks what they display. The GUI
 * map test also deletes nodes through their context menus, then reloads the file to confirm the
 * deletions were saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace OBVANIA.Net.Tester.Tests
{
    public class ViewTests
    {
        [Fact]
        public void ReportViewShowsEnvironmentAndEveryCase()
        {
            TestSuiteManager manager = Fixtures.NewSuite();
            TestResult result = new TestResult(manager.CreateReport("r1"));
            result.WriteInitialDetails("TestScript");
            result.WriteTestCaseResult("Click OK", "Pass", "");
            result.WriteTestCaseResult("Check title", "Fail", "title differs");

            using (ReportView view = new ReportView(result.FileName))
            {
                view.Show();
                Assert.Equal("r1", view.TabText);
                string details = Fixtures.Find<Label>(view).Text;
                Assert.Contains("TestScript", details);
                Assert.Contains("MachineName: " + Environment.MachineName, details);
                Assert.Contains("RAM: ", details);
                ListView list = Fixtures.Find<ListView>(view);
                // Rows are numbered from 1 in the order the cases were written; sub-item 3 is left
                // out of the comparison.
                Assert.Equal(new[] { "1|Click OK|Pass|", "2|Check title|Fail|title differs" },
                    list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text + "|" + i.SubItems[4].Text));
            }
        }

        static string Shape(TreeView tree)
        {
            // Flattens two levels into "Window[child,child];..." so one string compare checks both
            // the order and the nesting; deeper nodes are ignored.
            return string.Join(";", tree.Nodes.Cast<TreeNode>().Select(w => w.Text + "[" + string.Join(",", w.Nodes.Cast<TreeNode>().Select(n => n.Text)) + "]"));
        }

        [Fact]
        public void GUIMapViewShowsPropertiesAndDeletes()
        {
            string file = Fixtures.NewSuite().ReturnGUIMapFileName("GUIMap");
            File.WriteAllText(file, "<guimap TotalElement='5'>" +
                Fixtures.Element(1, 1, "Window", "Main", Fixtures.Element(2, 1, "Button", "OK", null) + Fixtures.Element(3, 1, "Edit", "Name", null)) +
                Fixtures.Element(4, 4, "Window", "About", Fixtures.Element(5, 4, "Button", "Close", null)) + "</guimap>");
            ImageList icons = new ImageList();

            using (GUIMapView view = new GUIMapView(file, icons))
            {
                view.Show();
                TreeView tree = Fixtures.Find<TreeView>(view);
                PropertyGrid grid = Fixtures.Find<PropertyGrid>(view);
                Assert.Same(icons, tree.ImageList);
                // Each window becomes a top-level node in file order, with its controls nested
                // beneath it.
                Assert.Equal("Main[OK,Name];About[Close]", Shape(tree));

                // Selecting a node fills the grid with that element's properties; the control type
                // is shown with a "ControlType." prefix.
                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                UIElementProperties shown = (UIElementProperties)grid.SelectedObject;
                Assert.Equal("OK", shown.Name);
                Assert.Equal("ControlType.Button", shown.ControlType);

                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                // Item 0 deletes the selected node. Deleting the About window also removes its
                // Close child, which leaves Main[OK].
                tree.SelectedNode.ContextMenuStrip.Items[0].PerformClick();
                tree.SelectedNode = tree.Nodes[1];
                tree.SelectedNode.ContextMenuStrip.Items[0].PerformClick();
                Assert.Equal("Main[OK]", Shape(tree));
            }
            // The view has been disposed by this point, and the file keeps only the Name
            // attributes Main and OK.
            XmlDocument saved = new XmlDocument();
            saved.Load(file);
            Assert.Equal(new[] { "Main", "OK" }, saved.SelectNodes("//Element/@Name").Cast<XmlNode>().Select(a => a.Value));
        }
    }
}
