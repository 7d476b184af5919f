// Example: a small form stands for the application under test, in the same process as the
// tester. A suite is created in the main window, its script records a few actions done on the
// form, is saved, then replayed; the recorded steps and the report's results are printed.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using OBVANIA.Net.Tester;

static class Program
{
    static void PumpUntil(Func<bool> done)
    {
        while (!done())
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    [STAThread]
    static void Main()
    {
        // The application under test.
        Form application = new Form();
        application.Text = "Greeter";
        TextBox name = new TextBox();
        name.Name = "name";
        name.AccessibleName = "Your name";
        Button greet = new Button();
        greet.Name = "greet";
        greet.Text = "Greet";
        greet.Top = 30;
        CheckBox remember = new CheckBox();
        remember.Name = "remember";
        remember.Text = "Remember me";
        remember.Top = 60;
        Label greeting = new Label();
        greeting.Top = 90;
        greet.Click += delegate { greeting.Text = "Hello " + name.Text; };
        application.Controls.AddRange(new Control[] { name, greet, remember, greeting });
        application.Show();

        // The tester: a new suite and its script open in the main window.
        MainForm tester = new MainForm();
        tester.Show();
        string folder = Path.Combine(Path.GetTempPath(), "RecordReplay-" + DateTime.Now.Ticks);
        Directory.CreateDirectory(folder);
        tester.NewTestSuite(Path.Combine(folder, "Greeter.testsuite"));
        TestScriptEditor editor = tester.OpenTestScript("TestScript");

        bool recording = false;
        editor.RecorderStarted += delegate { recording = true; };
        editor.RecorderStopped += delegate { recording = false; };
        editor.StartRecording(application.Handle);
        PumpUntil(() => recording);

        // What a user does in the application while it is recorded.
        name.Focus();
        name.Text = "World";
        greet.PerformClick();
        remember.Checked = true;
        Application.DoEvents();
        editor.UnSubscribeEvents();
        PumpUntil(() => !recording);
        editor.SaveFile("TestScript");

        Console.WriteLine("Recorded steps:");
        XmlDocument script = new XmlDocument();
        script.Load(tester.testsuitemanager.ReturnTestScriptFileName("TestScript"));
        UIElements map = new UIElements(tester.testsuitemanager.ReturnGUIMapFileName("GUIMap"));
        foreach (XmlElement step in script.DocumentElement.ChildNodes)
        {
            UIElement element = map.ReturnUIElement(int.Parse(step.GetAttribute("UIWindowID")), int.Parse(step.GetAttribute("UIElementID")));
            Console.WriteLine("  " + step.GetAttribute("Operation") + " \"" + step.GetAttribute("Value") + "\" on " + element.ControlType + " \"" + element.Name + "\"");
        }

        // Replay on the application, back in its first state.
        name.Text = "";
        remember.Checked = false;
        greeting.Text = "";
        bool completed = false;
        editor.ExecutionCompleted += delegate { completed = true; };
        editor.DelayPeriod = 100;
        editor.GetReadyToExecute(0);
        editor.StartExecuting(application.Handle);
        PumpUntil(() => completed);

        Console.WriteLine("Report " + editor.TestReportFile + ":");
        XmlDocument report = new XmlDocument();
        report.Load(editor.TestReportFile);
        foreach (XmlElement testCase in report.DocumentElement.SelectNodes("TestCase"))
            Console.WriteLine("  " + testCase.GetAttribute("ID") + " " + testCase.GetAttribute("Result") + ": " + testCase.GetAttribute("Case"));
        Console.WriteLine("The application shows: " + greeting.Text);
        tester.Close();
        application.Close();
    }
}
