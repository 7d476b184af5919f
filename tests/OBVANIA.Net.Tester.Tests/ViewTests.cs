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
        static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                    return found;
            }
            return null;
        }

        static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "views" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ReportViewShowsEnvironmentAndEveryCase()
        {
            string folder = NewFolder();
            TestSuiteManager manager = new TestSuiteManager();
            manager.CreateTestSuite(Path.Combine(folder, "Suite.testsuite"));
            TestResult result = new TestResult(manager.CreateReport("r1"));
            result.WriteInitialDetails("TestScript");
            result.WriteTestCaseResult("Click OK", "Pass", "");
            result.WriteTestCaseResult("Check title", "Fail", "title differs");

            using (ReportView view = new ReportView(result.FileName))
            {
                view.Show();
                Assert.Equal("r1", view.TabText);
                string details = Find<Label>(view).Text;
                Assert.Contains("TestScript", details);
                Assert.Contains("MachineName: " + Environment.MachineName, details);
                Assert.Contains("RAM: ", details);
                ListView list = Find<ListView>(view);
                Assert.Equal(new[] { "1|Click OK|Pass|", "2|Check title|Fail|title differs" },
                    list.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + "|" + i.SubItems[1].Text + "|" + i.SubItems[2].Text + "|" + i.SubItems[4].Text));
            }
            Directory.Delete(folder, true);
        }

        // One Element as UIElements.ReturnWindowID (children given) or ReturnElementID (null) writes it.
        static string Element(int id, int windowId, string type, string name, string children)
        {
            return string.Format("<Element ID='{0}' WindowID='{1}' ClassName='C{0}' ControlType='ControlType.{2}' Culture='' AutomationId='a{0}' " +
                "LocalizedControlType='{2}' Name='{3}' IsPassword='False' IsControlElement='True' IsContentElement='True' AccessKey='' " +
                "AcceleratorKey='' HelpText='' BoundingRectangle='0,0,100,20'{4}</Element>", id, windowId, type, name, children == null ? " InnerText=''>" : ">" + children);
        }

        static string Shape(TreeView tree)
        {
            return string.Join(";", tree.Nodes.Cast<TreeNode>().Select(w => w.Text + "[" + string.Join(",", w.Nodes.Cast<TreeNode>().Select(n => n.Text)) + "]"));
        }

        [Fact]
        public void GUIMapViewShowsPropertiesAndDeletes()
        {
            string folder = NewFolder();
            string file = Path.Combine(folder, "map.guimap");
            File.WriteAllText(file, "<guimap TotalElement='5'>" +
                Element(1, 1, "Window", "Main", Element(2, 1, "Button", "OK", null) + Element(3, 1, "Edit", "Name", null)) +
                Element(4, 4, "Window", "About", Element(5, 4, "Button", "Close", null)) + "</guimap>");
            ImageList icons = new ImageList();

            using (GUIMapView view = new GUIMapView(file, icons))
            {
                view.Show();
                TreeView tree = Find<TreeView>(view);
                PropertyGrid grid = Find<PropertyGrid>(view);
                Assert.Same(icons, tree.ImageList);
                Assert.Equal("Main[OK,Name];About[Close]", Shape(tree));

                tree.SelectedNode = tree.Nodes[0].Nodes[0];
                UIElementProperties shown = (UIElementProperties)grid.SelectedObject;
                Assert.Equal("OK", shown.Name);
                Assert.Equal("ControlType.Button", shown.ControlType);

                tree.SelectedNode = tree.Nodes[0].Nodes[1];
                tree.SelectedNode.ContextMenuStrip.Items[0].PerformClick();
                tree.SelectedNode = tree.Nodes[1];
                tree.SelectedNode.ContextMenuStrip.Items[0].PerformClick();
                Assert.Equal("Main[OK]", Shape(tree));
            }
            XmlDocument saved = new XmlDocument();
            saved.Load(file);
            Assert.Equal(new[] { "Main", "OK" }, saved.SelectNodes("//Element/@Name").Cast<XmlNode>().Select(a => a.Value));
            Directory.Delete(folder, true);
        }
    }
}
