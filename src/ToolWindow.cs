using WeifenLuo.WinFormsUI.Docking;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Base of the tool windows docked beside the documents, such as the TestSuiteExplorer.
    /// </summary>
    public class ToolWindow : DockContent
    {
    }
}
