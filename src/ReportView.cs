using System.IO;
using System.Windows.Forms;
using System.Xml;
using WeifenLuo.WinFormsUI.Docking;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Document showing one report as TestResult writes it: the script, date and environment
    /// above a list of the test cases. It is read once, when the view is made.
    /// </summary>
    public class ReportView : DockContent
    {
        private Label detailsLabel;
        private ListView caseList;

        ///<summary>
        ///Loads the report and fills the view
        ///</summary>
        ///<param name="reportFileName">full path and file name of the report</param>
        public ReportView(string reportFileName)
        {
            InitializeComponent();
            TabText = Text = Path.GetFileNameWithoutExtension(reportFileName);

            XmlDocument report = new XmlDocument();
            report.XmlResolver = null;
            report.Load(reportFileName);
            XmlElement root = report.DocumentElement;

            // A report that was created but never run has no attributes and no Environment.
            string details = "Test script: " + root.GetAttribute("TestScriptName") + "\r\nDate: " + root.GetAttribute("Date");
            XmlNode environment = root["Environment"];
            if (environment != null)
            {
                foreach (XmlNode item in environment.ChildNodes)
                {
                    details += "\r\n" + item.Name + ": " + item.InnerText;
                }
            }
            detailsLabel.Text = details;

            foreach (XmlElement testCase in root.GetElementsByTagName("TestCase"))
            {
                caseList.Items.Add(new ListViewItem(new string[] {
                    testCase.GetAttribute("ID"), testCase.GetAttribute("Case"), testCase.GetAttribute("Result"),
                    testCase.GetAttribute("Time"), testCase.GetAttribute("Comment") }));
            }
        }

        private void InitializeComponent()
        {
            this.detailsLabel = new Label();
            this.caseList = new ListView();
            this.SuspendLayout();
            // 
            // detailsLabel
            // 
            this.detailsLabel.AutoSize = true;
            this.detailsLabel.Dock = DockStyle.Top;
            this.detailsLabel.Padding = new Padding(4);
            // 
            // caseList
            // 
            this.caseList.Dock = DockStyle.Fill;
            this.caseList.View = View.Details;
            this.caseList.FullRowSelect = true;
            this.caseList.Columns.Add("ID", 40);
            this.caseList.Columns.Add("Case", 320);
            this.caseList.Columns.Add("Result", 70);
            this.caseList.Columns.Add("Time", 140);
            this.caseList.Columns.Add("Comment", 240);
            // 
            // ReportView
            // 
            this.ClientSize = new System.Drawing.Size(660, 400);
            this.Controls.Add(this.caseList);
            this.Controls.Add(this.detailsLabel);
            this.DockAreas = DockAreas.Document;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
