using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace OBVANIA.Net.Common
{
    /// <summary>
    /// What the tester remembers between sessions, kept in AppInfo.xml in the user's application
    /// data folder: the test suites opened last, the most recent first.
    /// </summary>
    public class AppInfo
    {
        const int MaxLastOpenedTestSuites = 10;
        private string appinfofilename;
        private XmlDocument doc = new XmlDocument();

        public AppInfo()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OBVANIA.Net.Tester");
            appinfofilename = Path.Combine(folder, "AppInfo.xml");
            if (File.Exists(appinfofilename))
                doc.Load(appinfofilename);
            else
                doc.LoadXml("<appinfo><lastopened/></appinfo>");
        }

        ///<summary>
        ///Puts the test suite first in the list of those opened last; a file already listed moves up
        ///</summary>
        ///<param name="name">name of the test suite</param>
        ///<param name="filename">test suite file name with complete path</param>
        public void AddLastOpenedTestSuiteName(string name, string filename)
        {
            XmlNode lastopened = doc.DocumentElement.SelectSingleNode("lastopened");
            foreach (XmlElement suite in lastopened.SelectNodes("testsuite"))
            {
                if (suite.GetAttribute("file") == filename)
                    lastopened.RemoveChild(suite);
            }
            XmlElement element = doc.CreateElement("testsuite");
            element.SetAttribute("name", name);
            element.SetAttribute("file", filename);
            lastopened.PrependChild(element);
            while (lastopened.ChildNodes.Count > MaxLastOpenedTestSuites)
                lastopened.RemoveChild(lastopened.LastChild);
            Directory.CreateDirectory(Path.GetDirectoryName(appinfofilename));
            doc.Save(appinfofilename);
        }

        ///<summary>
        ///Returns the test suites opened last, the most recent first
        ///</summary>
        ///<return>DictionaryEntry items: Key is the suite's name, Value its file name</return>
        public ArrayList ReturnLastOpenedTestSuites()
        {
            ArrayList retarray = new ArrayList();
            foreach (XmlElement suite in doc.DocumentElement.SelectNodes("lastopened/testsuite"))
                retarray.Add(new DictionaryEntry(suite.GetAttribute("name"), suite.GetAttribute("file")));
            return retarray;
        }
    }
}
