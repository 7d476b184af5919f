using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Reflection;
using OBVANIA.Net.Common;
namespace OBVANIA.Net.Tester
{
	/// <summary>
	/// Holds the whole test suite XML in memory. Every member expects a root element with a "name"
	/// attribute and child lists named testscripts, guimaps, reports and autconfig, and reads
	/// attributes through GetNamedItem(...).Value, so a missing attribute throws instead of
	/// returning a default.
	/// </summary>
	public class TestSuiteManager:XmlDocument
	{
		public string LastError;
		public string testsuitepath;
		private string testsuitefilename;
		public event EventHandler TestSuiteManagerUpdated;
		public TestSuiteManager()
		{
			// SaveTestSuite raises TestSuiteManagerUpdated after each structural change. Listeners
			// get null sender and null args from that path.
		}

		private void OnTestSuiteManagerUpdated(object sender, EventArgs e)
		{
			if(TestSuiteManagerUpdated !=null)
			{
				TestSuiteManagerUpdated(sender,e);
			}

		}
		///<summary>
		///Loads the test suite file
		///</summary>
		///<param name="filename">test suite files name with complete path</param>
		///<return>true if file loaded properly, otherwise false</return>
		public bool LoadFile(string filename)
		{
            // Only the empty string is rejected here. A null name passes this check and fails
            // later in File.Exists or Load.
            if (filename == string.Empty)
            {
                LastError = "Not a valid test suite file name";
                return false;
            }
            if (File.Exists(filename) == false)
            {
                LastError = "Test suite file not exist";
                return false;
            }
            testsuitefilename = filename;

            // Load replaces the whole document, so any unsaved edits to the previous suite are
            // dropped.
            this.Load(testsuitefilename);

            // Every script is forced to closed on load. An "opened" flag that was saved by an
            // earlier session would otherwise keep rename and remove blocked for good.
            this.SetAllTestScriptAsClosed();

            AppInfo objAppInfo = new AppInfo();
            // The suite name is read from the file just loaded. A root element without "name"
            // throws here after the document is already replaced.
            objAppInfo.AddLastOpenedTestSuiteName(this.DocumentElement.Attributes.GetNamedItem("name").Value,filename);
            //update the testsuitepath member
            testsuitepath = Path.GetDirectoryName(filename);
            return true;
        }

        private void SetAllTestScriptAsClosed()
		{
            //load testscripts element
            XmlNode testscriptsnode = this.DocumentElement.GetElementsByTagName("testscripts")[0];

            foreach (XmlNode childnode in testscriptsnode.ChildNodes)
            {
                childnode.Attributes.GetNamedItem("opened").Value = "false";
            }
        }

		///<summary>
		///Saves the test suite
		///</summary>
		public void Save()
		{
			// Writes to the path recorded by LoadFile or CreateTestSuite. Before either has run,
			// that path is null.
			this.Save(testsuitefilename);
		}
		
		///<summary>
		///Test suite name
		///</summary>
		public string TestSuiteName
		{
			set
			{
				this.DocumentElement.SetAttribute("name",value);
			}
			get
			{
				return this.DocumentElement.Attributes.GetNamedItem("name").Value;
			}
		}
		
		/// <summary>
		/// A plain value holder for how the application under test is started. ReturnAUTConfig
		/// fills it from the autconfig element, and UpdateAUTConfig writes it back.
		/// </summary>
		public class AUTConfig
		{
			private string application;
			private string workingdirectory;
			private string arguments;
			private int timeout;
			public AUTConfig(string applicationname,string arguments,string workingdirectory,int timeout)
			{
				application= applicationname;
				this.arguments = arguments;
				this.workingdirectory = workingdirectory;
				this.timeout = timeout;
			}
			public AUTConfig()
			{
			}
			
			///<summary>
			///Application Name
			///</summary>
			public string Application
			{
				set
				{
					application = value;
				}
				get
				{
					return application;
				}
			}
			///<summary>
			///Working Directory
			///</summary>
			public string WorkingDirectory
			{
				set
				{
					workingdirectory = value;
				}
				get
				{
					return workingdirectory;
				}
			}
			///<summary>
			///Application Arguments
			///</summary>
			public string Arguments
			{
				set
				{
					arguments = value;
				}
				get
				{
					return arguments;
				}
			}
			///<summary>
			///startup Time out
			///</summary>
			public int Timeout
			{
				set
				{
					timeout = value;
				}
				get
				{
					return timeout;
				}
			}
		}

		///<summary>
		///Returns AUT Configuration
		///</summary>
		///<returns>AUT Configuration workspace</returns>
		public AUTConfig ReturnAUTConfig()
		{
			AUTConfig autconfig = new AUTConfig();
			XmlNode autconfignode = this.DocumentElement.GetElementsByTagName("autconfig")[0];
			autconfig.Application = autconfignode.Attributes.GetNamedItem("application").Value;
			autconfig.Arguments = autconfignode.Attributes.GetNamedItem("arguments").Value;
			autconfig.WorkingDirectory = autconfignode.Attributes.GetNamedItem("working_directory").Value;
			// startup_timeout must hold an integer string. int.Parse throws on an empty or
			// non-numeric value.
			autconfig.Timeout = int.Parse(autconfignode.Attributes.GetNamedItem("startup_timeout").Value);
			return autconfig;
		}
		
		///<summary>
		///Updates the AUTConfig
		///<param name="autConfig"> AUTConfig workspace</param>
		///</summary>
		public void UpdateAUTConfig(AUTConfig autConfig)
		{
			// Only existing attributes are overwritten; none are created. The autconfig element
			// must already carry all four attributes, and the file is saved at once.
			XmlNode autconfignode = this.DocumentElement.GetElementsByTagName("autconfig")[0];
			autconfignode.Attributes.GetNamedItem("application").Value = autConfig.Application;
			autconfignode.Attributes.GetNamedItem("arguments").Value = autConfig.Arguments;
			autconfignode.Attributes.GetNamedItem("working_directory").Value = autConfig.WorkingDirectory;
			// Timeout is stored with ToString, so the value round-trips through int.Parse in
			// ReturnAUTConfig.
			autconfignode.Attributes.GetNamedItem("startup_timeout").Value= autConfig.Timeout.ToString();
			this.Save();
		}
		
		///<summary>
		///Create test suite files by given name in given path
		///</summary>
		///<param name="filename">test suite file name</param>
		///<return>Created files fullname</return>
		///<remarks>
		///Returns string.empty with LastError changed
		///if failed to create
		///while creating creates file name.testsuite as well
		/// as testscripts directory and [current date].testscript
		/// as well as guimaps directory and [current date].guimap
		///</remarks>
		public string CreateTestSuite(string filename)
		{
			string returnvalue;
			
			if(filename==string.Empty)
			{
				LastError = "Not a valid test suite file name.";
				return string.Empty;
			}
			string rootdirectoryname = Path.GetDirectoryName(filename);
			returnvalue = filename;
			try
			{
                DirectoryInfo rootdirectory = new DirectoryInfo(rootdirectoryname);

                // The template is read as an embedded resource from the assembly that holds
                // MainForm. Renaming the resource path or moving the file out of that assembly
                // breaks creation.
                Assembly asm = Assembly.GetAssembly(typeof(MainForm));

                XmlDocument doc = new XmlDocument();
                doc.Load(asm.GetManifestResourceStream("OBVANIA.Net.Tester.Resources.testsuite.testsuite.xml"));

                // The template is saved first and then reloaded, so this document and
                // testsuitefilename both point at the new file before any script or map is added.
                doc.Save(returnvalue);
                Load(returnvalue);

                testsuitefilename = returnvalue;
                // The suite name is the file name without its extension. For example,
                // "C:\Tests\Login.testsuite" gives "Login".
                DocumentElement.Attributes.GetNamedItem("name").Value = Path.GetFileNameWithoutExtension(filename);

                // These calls save the suite themselves. Any exception they throw, including one
                // from a file write, is caught below and reported only as a generic failure.
                CreateTestScript("TestScript");
                CreateGUIMap("GUIMap");
            }
			catch(Exception)
			{
                // On failure the suite file may already be written and loaded, but the method
                // still returns an empty string.
                returnvalue = string.Empty;
				LastError = "Failed to create test suite.";	
			}

            return returnvalue;
		}

        private void SaveTestSuite()
        {
            this.Save();
            // Every add, remove or rename goes through here, so listeners are told only after the
            // file is written.
            this.OnTestSuiteManagerUpdated(null,null);
        }
		///<summary>
		///Creats a test script in testscripts directory as [current date].testscript
		///in the give test suite
		///</summary>
		///<param name="name">name of test script</param>
		///<return>fullname of created test script, returns string.Empty if failed to create</return>
		public string CreateTestScript(string name)
		{
			//load testscripts element
			XmlNode testscriptsnode = this.DocumentElement.GetElementsByTagName("testscripts")[0];
			
			//Check whether the name already exist or not			
			foreach(XmlNode childnode in testscriptsnode.ChildNodes)
			{
				// Names are compared ordinally and are case sensitive, so "Login" and "login" can
				// both exist.
				if(childnode.Attributes.GetNamedItem("name").Value == name)
				{
					LastError = "Test script with this name already exist.";
					return string.Empty;
				}
			}

			//create tscript name
			DirectoryInfo rootdirectory = new DirectoryInfo(Path.GetDirectoryName(testsuitefilename));
			// CreateSubdirectory succeeds when the directory already exists, so this call is safe
			// to repeat.
			string scriptdirectoryname = rootdirectory.CreateSubdirectory("testscripts").FullName;
			// File names are stamped with the 24-hour time down to the tick, so scripts created in
			// the same second, or twelve hours apart, get files of their own.
			string scriptfilename = Path.Combine(scriptdirectoryname,DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff") + ".testscript");
			//create file
			Assembly asm = Assembly.GetAssembly(typeof(MainForm));
			XmlDocument doc = new XmlDocument();
            doc.Load(asm.GetManifestResourceStream("OBVANIA.Net.Tester.Resources.testsuite.testscripts.testscript.xml"));
            doc.Save(scriptfilename);
			//update the xml
			XmlElement testscriptelement = this.CreateElement("testscript");
			testscriptelement.SetAttribute("name",name);
            // The path is stored relative to the suite folder with a Windows separator. The
            // Return...FileName methods rebuild the full path from it.
            testscriptelement.SetAttribute("file", "testscripts\\" + Path.GetFileName(scriptfilename));
			testscriptelement.SetAttribute("opened","false");
			testscriptsnode.AppendChild(testscriptelement);
			//sve the test suite
            SaveTestSuite();

			return scriptfilename;
		}
		
		///<summary>
		///updates the testscript status in whether its opened or closed
		///</summary>
		///<param name="name">name of the test script</param>
		///<param name="OpenedOrNot">OpenedOrNot</param>
		public void UpdateScriptStatus(string name,bool OpenedOrNot)
		{
			// Changes only the in-memory document and does not save. The flag reaches disk only
			// with the next save, and LoadFile clears it again anyway.
			XmlNode testscriptsnode = DocumentElement.GetElementsByTagName("testscripts")[0];
		
			XmlNode scriptnode = null;
			//loop through eerything inside testscripts and get current name
			foreach(XmlNode childnode in testscriptsnode.ChildNodes)
			{
				if(childnode.Attributes.GetNamedItem("name").Value == name)
				{
					scriptnode = childnode;
					break;
				}
			}
			// An unknown name is silently ignored.
			if(scriptnode!=null)
			{
				if(OpenedOrNot==true)
				{
					scriptnode.Attributes.GetNamedItem("opened").Value = "true";
				}
				else
				{
					scriptnode.Attributes.GetNamedItem("opened").Value = "false";
				}
			}
        }
		
		
		///<summary>
		///Removes the test script from the current test suite
		///</summary>
		///<param name="name">name of test script</param>
		///<return>true, otherwise false</return>
		public bool RemoveTestScript(string name)
		{
			//load testscripts element
			XmlNode testscriptsnode = DocumentElement.GetElementsByTagName("testscripts")[0];
			XmlNode scriptnode = null;
			//loop through eerything inside testscripts and get current name
			foreach(XmlNode childnode in testscriptsnode.ChildNodes)
			{
				if(childnode.Attributes.GetNamedItem("name").Value == name)
				{
					scriptnode = childnode;
					break;
				}
			}
			if(scriptnode == null)
			{
				LastError = "Script not found.";
				return false;
			}
			// An open script cannot be removed. The flag is the string "true", compared exactly.
			if(scriptnode.Attributes.GetNamedItem("opened").Value == "true")
			{
				LastError = "Close the file before removing";
				return false;
			}
			
			//got script node. now removes it
			string file = Path.Combine(Path.GetDirectoryName(testsuitefilename),scriptnode.Attributes.GetNamedItem("file").Value);
			// The file is deleted before the node is removed. If the delete throws, the node stays
			// and nothing is saved. A file that is already gone does not throw.
			File.Delete(file);
			testscriptsnode.RemoveChild(scriptnode);			
			SaveTestSuite();
			return true;
		}

        ///<summary>
        ///Copies the given test script to a new test script with the new name
        ///</summary>
        ///<param name="old_name">current name of script</param>
        ///<param name="new_name">name of the copy</param>
        ///<return>true if successful (Remark: it be false is new_name already exist) otherwise false</return>
        public bool CopyTestScript(string old_name, string new_name)
        {
            //load testscripts element
            XmlNode testscriptsnode = this.DocumentElement.GetElementsByTagName("testscripts")[0];
            XmlNode scriptnode = null;
            //loop through eerything inside testscripts and get current name
            foreach (XmlNode childnode in testscriptsnode.ChildNodes)
            {
                // There is no break here, so the whole list is scanned for a clash with new_name.
                // When old_name equals new_name, the clash check fires and the method returns
                // false.
                if (childnode.Attributes.GetNamedItem("name").Value == old_name)
                {
                    scriptnode = childnode;
                }
                // and at the same time check whether new_name alreay exist or not
                if (childnode.Attributes.GetNamedItem("name").Value == new_name)
                {
                    this.LastError = "Test script with the same name alreay exist.";
                    return false;
                }
            }
            if (scriptnode == null)
            {
                // Unlike the other failures, this one leaves LastError unchanged.
                return false;
            }

            //got script node. now copy its file
            string file = Path.Combine(Path.GetDirectoryName(this.testsuitefilename), scriptnode.Attributes.GetNamedItem("file").Value);

            string newfile = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff") + ".testscript";
            string newfullfile = Path.Combine(Path.GetDirectoryName(file), newfile);

            File.Copy(file, newfullfile);

            //got the script node. now copy
            XmlNode copynode = scriptnode.Clone();
            copynode.Attributes.GetNamedItem("name").Value = new_name;
            // The new file is placed in the same directory as the source but is always recorded
            // under "testscripts\", whatever folder the source entry named.
            copynode.Attributes.GetNamedItem("file").Value = "testscripts\\" + newfile;

            testscriptsnode.AppendChild(copynode);

            SaveTestSuite();
            return true;

        }


        ///<summary>
        ///Changes the script name for the given test script
        ///</summary>
        ///<param name="old_name">current name of script</param>
        ///<param name="new_name">new name</param>
        ///<return>true if successful (Remark: it be false is new_name already exist) otherwise false</return>
        public bool ChangeTestScriptName(string old_name,string new_name)
		{
			//load testscripts element
			XmlNode testscriptsnode = this.DocumentElement.GetElementsByTagName("testscripts")[0];
			XmlNode scriptnode = null;
			//loop through eerything inside testscripts and get current name
			foreach(XmlNode childnode in testscriptsnode.ChildNodes)
			{
				// Because of the else, an entry whose name equals both old_name and new_name
				// counts as the match. Renaming to the same name therefore succeeds.
				if(childnode.Attributes.GetNamedItem("name").Value == old_name)
				{
					scriptnode = childnode;
				}
				// and at the same time check whether new_name alreay exist or not
				else if(childnode.Attributes.GetNamedItem("name").Value == new_name)
				{
					LastError = "Test script with this name already exist.";
					return false;
				}
			}
			if(scriptnode == null)
			{
				LastError = "Couldn't find test script.";
				return false;
			}
			// An open script cannot be renamed, but GUI map renames have no such check.
			if(scriptnode.Attributes.GetNamedItem("opened").Value == "true")
			{
				LastError = "Close the file before renaming";
				return false;
			}
			//got script node. now change the attribute
			scriptnode.Attributes.GetNamedItem("name").Value = new_name;
			SaveTestSuite();
			return true;
		}
	
		///<summary>
		///Return full path and filename of the give name
		///</summary>
		///<param name="name">name of script</param>
		///<remarks>returns string.Empty if failed to find test script of given name</remarks>
		///<return>full path and filename of name</return>
		public string ReturnTestScriptFileName(string name)
		{
			//load testscripts element
			XmlNode testscriptsnode = DocumentElement.GetElementsByTagName("testscripts")[0];
			//loop through eerything inside testscripts and get current name
			foreach(XmlNode childnode in testscriptsnode.ChildNodes)
			{
				if(childnode.Attributes.GetNamedItem("name").Value == name)
				{
					return Path.Combine(Path.GetDirectoryName(testsuitefilename),childnode.Attributes.GetNamedItem("file").Value);
				}
			}
			return string.Empty;
		}
		
		///<summary>
		///Returns the collection of test scripts in the given test suite
		///</summary>
		///<return>with collection of testscripts, use it as ArrayList or IEnumerable so that you can loop through it</return>
		public ArrayList ReturnTestScriptsCollection()
		{
			ArrayList retarray = new ArrayList();
			//load testscripts element
			XmlNode testscriptsnode = DocumentElement.GetElementsByTagName("testscripts")[0];
			//loop through eerything inside testscripts and get current name
			foreach(XmlNode childnode in testscriptsnode.ChildNodes)
			{
				// Entries are returned in document order, as strings.
				retarray.Add(childnode.Attributes.GetNamedItem("name").Value);
			}
			return retarray;
		}
	
		///<summary>
		///Creates a GUI map in guimaps directory as [current date].guimap
		///in the give test suite
		///</summary>
		///<param name="name">name for gui map</param>
		///<return>fullname of created gui map, returns string.Empty if failed to create</return>
		public string CreateGUIMap(string name)
		{
			//load guimaps element
			XmlNode guimapsnode = DocumentElement.GetElementsByTagName("guimaps")[0];
			
			//Check whether the name already exist or not			
			foreach(XmlNode childnode in guimapsnode.ChildNodes)
			{
				if(childnode.Attributes.GetNamedItem("name").Value == name)
				{
					LastError = "GUI map with this name already exist.";
					return string.Empty;
				}
			}

			//create name
			DirectoryInfo rootdirectory = new DirectoryInfo(Path.GetDirectoryName(testsuitefilename));
			string directoryname = rootdirectory.CreateSubdirectory("guimaps").FullName;
			// Stamped to the tick like test scripts.
			string filename = Path.Combine(directoryname,DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fffffff") + ".guimap");
			//create file
			Assembly asm = Assembly.GetAssembly(typeof(MainForm));
			XmlDocument doc = new XmlDocument();
            doc.Load(asm.GetManifestResourceStream("OBVANIA.Net.Tester.Resources.testsuite.guimaps.guimap.xml"));
            doc.Save(filename);
			//update the xml
			XmlElement guimapelement = this.CreateElement("guimap");
			guimapelement.SetAttribute("name",name);
            guimapelement.SetAttribute("file", "guimaps\\" + Path.GetFileName(filename));
			guimapsnode.AppendChild(guimapelement);
			//sve the test suite
            SaveTestSuite();

			return filename;
		}
		
		///<summary>
		///Removes the GUI map of the given name and its file
		///</summary>
		///<param name="name">name of gui map</param>
		public void RemoveGUIMap(string name)
		{
			//load guimaps element
			XmlNode guimapsnode = DocumentElement.GetElementsByTagName("guimaps")[0];
			XmlNode guimapnode = null;
			//loop through eerything inside guimaps and get current name
			foreach(XmlNode childnode in guimapsnode.ChildNodes)
			{
				if(childnode.Attributes.GetNamedItem("name").Value == name)
				{
					guimapnode = childnode;
					break;
				}
			}
			// Returns silently when the name is not found; there is no LastError or result value.
			if(guimapnode == null)
				return;
			//got gui map node. now removes it
			string file = Path.Combine(Path.GetDirectoryName(testsuitefilename),guimapnode.Attributes.GetNamedItem("file").Value);
			File.Delete(file);
			guimapsnode.RemoveChild(guimapnode);			
			SaveTestSuite();
		}

		///<summary>
		///Changes the name of the given gui map
		///</summary>
		///<param name="old_name">current name of gui map</param>
		///<param name="new_name">new name</param>
		///<return>true if successful (Remark: it be false is new_name already exist) otherwise false</return>
		public bool ChangeGUIMapName(string old_name,string new_name)
		{
			//load guimaps element
			XmlNode guimapsnode = DocumentElement.GetElementsByTagName("guimaps")[0];
			XmlNode subnode = null;
			//loop through eerything inside guimaps and get current name
			foreach(XmlNode childnode in guimapsnode.ChildNodes)
			{
				if(childnode.Attributes.GetNamedItem("name").Value == old_name)
				{
					subnode = childnode;
				}
				// and at the same time check whether new_name alreay exist or not
				else if(childnode.Attributes.GetNamedItem("name").Value == new_name)
				{
					LastError = "GUI map with this name already exist.";
					return false;
				}
			}
			if(subnode == null)
			{
				LastError = "Couldn't find gui map.";
				return false;
			}
			//got subnode node. now change the attribute
			subnode.Attributes.GetNamedItem("name").Value = new_name;
			SaveTestSuite();
			return true;
		}
	
		///<summary>
		///Return full path and file name of the give gui maps name
		///</summary>
		///<param name="name">name of gui map</param>
		///<remarks>returns string.Empty if failed to find</remarks>
		///<return>returns full path and filename of name</return>
		public string ReturnGUIMapFileName(string name)
		{
			//load guimaps element
			XmlNode guimapsnode= DocumentElement.GetElementsByTagName("guimaps")[0];
			//loop through eerything inside guimaps and get current name
			foreach(XmlNode childnode in guimapsnode.ChildNodes)
			{
				if(childnode.Attributes.GetNamedItem("name").Value == name)
				{
					return Path.Combine(Path.GetDirectoryName(testsuitefilename),childnode.Attributes.GetNamedItem("file").Value);
				}
			}
			return string.Empty;
		}

		///<summary>
		///Returns the collection of gui maps in the current test suite
		///</summary>
		///<return>with collection of gui maps, use it as ArrayList or IEnumerable so that you can loop through it</return>
		public ArrayList ReturnGUIMapsCollection()
		{
			ArrayList retarray = new ArrayList();
			//load guimaps element
			XmlNode guimapsnode = DocumentElement.GetElementsByTagName("guimaps")[0];
			//loop through eerything inside guimaps and get current name
			foreach(XmlNode childnode in guimapsnode.ChildNodes)
			{
				retarray.Add(childnode.Attributes.GetNamedItem("name").Value);
			}
			return retarray;
		}

        ///<summary>
        ///Creates a Report by the given name in report directory
        ///in the give test suite
        ///</summary>
        ///<param name="name">name of report to create</param>
        ///<return>full path of created report</return>
        ///<remarks>
        ///also writes the report style sheet to reports\style\Report.xslt
        ///</remarks>
        public string CreateReport(string name)
        {
            //load reports element
            XmlNode subnode = DocumentElement.GetElementsByTagName("reports")[0];

            //create name
            DirectoryInfo rootdirectory = new DirectoryInfo(Path.GetDirectoryName(testsuitefilename));
            string directoryname = rootdirectory.CreateSubdirectory("reports").FullName;
            // The report file is named after the report itself, and no duplicate check is made.
            // Creating a report whose name already exists overwrites the file and adds a second
            // entry with the same name.
            string filename = Path.Combine(directoryname, name + ".xml");
            //create file
            string reportstyledirectoryname = rootdirectory.CreateSubdirectory("reports\\style").FullName;
            string reportstylefilename = Path.Combine(reportstyledirectoryname, "Report.xslt");

            Assembly asm = Assembly.GetAssembly(typeof(MainForm));
            XmlDocument doc = new XmlDocument();
            doc.Load(asm.GetManifestResourceStream("OBVANIA.Net.Tester.Resources.testsuite.reports.report.xml"));
            doc.Save(filename);

            // The same document object is reused, so the report template must be saved before this
            // load replaces it.
            doc.Load(asm.GetManifestResourceStream("OBVANIA.Net.Tester.Resources.testsuite.reports.style.Report.xslt"));
            doc.Save(reportstylefilename);
            //update the xml
            XmlElement subelement = this.CreateElement("report");
            subelement.SetAttribute("name", name);
            subelement.SetAttribute("file", "reports\\" + Path.GetFileName(filename));
            subnode.AppendChild(subelement);
            //sve the test suite
            SaveTestSuite();

            return filename;
        }

        ///<summary>
        ///Removes the given report name
        ///</summary>
        ///<param name="name">name of report to remove</param>
        public void RemoveReport(string name)
        {
            //load reports element
            XmlNode reportsnode = DocumentElement.GetElementsByTagName("reports")[0];
            XmlNode reportnode = null;
            //loop through eerything inside reports and get current name
            foreach (XmlNode childnode in reportsnode.ChildNodes)
            {
                if (childnode.Attributes.GetNamedItem("name").Value == name)
                {
                    reportnode = childnode;
                    break;
                }
            }
            if (reportnode == null)
                return;
            //got report node. now removes it
            string file = Path.Combine(Path.GetDirectoryName(testsuitefilename), reportnode.Attributes.GetNamedItem("file").Value);
            File.Delete(file);
            reportsnode.RemoveChild(reportnode);
            SaveTestSuite();
        }

        ///<summary>
        ///Return the file of the given report name
        ///</summary>
        ///<param name="name">name of report</param>
        ///<return>file of report relative to the test suite directory</return>
        public string ReturnReportFileName(string name)
        {
            //load reports element
            XmlNode reportsnode = DocumentElement.GetElementsByTagName("reports")[0];
            //loop through eerything inside reports and get current name
            foreach (XmlNode childnode in reportsnode.ChildNodes)
            {
                if (childnode.Attributes.GetNamedItem("name").Value == name)
                {
                    // Unlike the script and GUI map lookups, this returns the stored relative path
                    // rather than a full path.
                    return childnode.Attributes.GetNamedItem("file").Value;
                }
            }
            return string.Empty;
        }

        ///<summary>
        ///Returns the collection of reports in the current test suite
        ///</summary>
        ///<return>with collection of reports, use it as ArrayList or IEnumerable so that you can loop through it</return>
        public ArrayList ReturnReportsCollection()
        {
            ArrayList retarray = new ArrayList();
            //load reports element
            XmlNode reportsnode = DocumentElement.GetElementsByTagName("reports")[0];
            //loop through eerything inside reports and get current name
            foreach (XmlNode childnode in reportsnode.ChildNodes)
            {
                retarray.Add(childnode.Attributes.GetNamedItem("name").Value);
            }
            return retarray;
        }

	}
}
