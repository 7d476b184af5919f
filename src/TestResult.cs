/*
 * Records test-run results as an XML document loaded from and saved back to one file. The filename
 * constructor loads a file whose root element every later write uses, so it must run before the
 * write methods. WriteInitialDetails clears the root and stamps the script name, date and machine
 * environment. WriteTestCaseResult then appends one numbered TestCase element per call and saves
 * the file each time.
 */
using System;
using System.Xml;


namespace OBVANIA.Net.Tester
{
    class TestResult : XmlDocument
    {
        /// <summary>
        /// Counts cases written by this instance; it is incremented before use, so the first case
        /// gets ID 1.
        /// </summary>
        private int TestCaseCount;

        public string FileName = string.Empty;
        public string UserName = string.Empty;

        public TestResult()
        {
            // A null resolver keeps the document from fetching external resources such as DTDs
            // while loading.
            XmlResolver = null;
        }

        public TestResult(string filename)
        {
            XmlResolver = null;
            FileName = filename;
            Load(FileName);

        }

        public void WriteInitialDetails(string TestScriptName)
        {
            // RemoveAll drops the root's attributes as well as its children, so earlier results
            // and environment data are discarded.
            DocumentElement.RemoveAll();
            DocumentElement.SetAttribute("TestScriptName", TestScriptName);
            DocumentElement.SetAttribute("Date", DateTime.Now.ToString());
            
            WriteTestEnvironmentInfo();
            
        }

        private void WriteTestEnvironmentInfo()
        {
            OBVANIA.Net.Common.GetMachineInfo MachineInfo = new Common.GetMachineInfo();

            XmlElement Environment = CreateElement("Environment");
            XmlElement MachineName = CreateElement("MachineName");
            MachineName.InnerText = MachineInfo.GetSystemName();
            XmlElement Os = CreateElement("OS");
            Os.InnerText = MachineInfo.GetOperatingSystem();
            XmlElement Processor = CreateElement("Processor");
            Processor.InnerText = MachineInfo.GetProcessorInfo();
            XmlElement RAM = CreateElement("RAM");
            RAM.InnerText = MachineInfo.GetTotalPhysicalMemory();

            Environment.AppendChild(MachineName);
            Environment.AppendChild(Os);
            Environment.AppendChild(Processor);
            Environment.AppendChild(RAM);

            DocumentElement.AppendChild(Environment);

        }

        public void WriteTestCaseResult(string Case, string Result, string Comment)
        {
            TestCaseCount++;

            XmlElement Test = CreateElement("TestCase");
            Test.SetAttribute("ID", TestCaseCount.ToString());
            Test.SetAttribute("Case", Case);
            Test.SetAttribute("Result", Result);
            Test.SetAttribute("Time", DateTime.Now.ToString());
            Test.SetAttribute("Comment", Comment);
            DocumentElement.AppendChild(Test);

            // Saving after every case leaves the file holding all cases written so far if the run
            // stops midway.
            Save();

        }

        public void Save()
        {
            Save(FileName);
        }
    }
}
