using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    public class TestSuiteExplorerNewDialog : Form
    {
        public string NodeType;
        public string NodeText;
        public TestSuiteManager testsuitemanager;
    }

    public class TestSuiteExplorerReplaceDialog : Form
    {
        public string NodeType;
        public string NodeText;
        public TestSuiteManager testsuitemanager;
    }

    public class TestSuiteExplorerCopyDialog : Form
    {
        public string NodeType;
        public string NodeText;
        public TestSuiteManager testsuitemanager;
    }
}
