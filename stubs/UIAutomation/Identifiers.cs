// Stand-in for UI Automation (UIAutomationClient, UIAutomationTypes), which neither Mono nor NuGet
// serves. It mirrors the member shapes of the real assemblies that OBVANIA.Net.Tester calls and
// serves the Windows Forms windows of its own process. Identifiers, control types and enums.
namespace System.Windows.Automation
{
    public class AutomationIdentifier
    {
        readonly string programmaticName;

        internal AutomationIdentifier(string programmaticName)
        {
            this.programmaticName = programmaticName;
        }

        public string ProgrammaticName { get { return programmaticName; } }
    }

    public class AutomationProperty : AutomationIdentifier
    {
        internal AutomationProperty(string programmaticName) : base(programmaticName) { }
    }

    public class AutomationEvent : AutomationIdentifier
    {
        internal AutomationEvent(string programmaticName) : base(programmaticName) { }
    }

    public class AutomationPattern : AutomationIdentifier
    {
        internal AutomationPattern(string programmaticName) : base(programmaticName) { }
    }

    public class ControlType : AutomationIdentifier
    {
        readonly string localizedControlType;

        ControlType(string name, string localized) : base("ControlType." + name)
        {
            localizedControlType = localized;
        }

        /// <summary>
        /// In this stub, LocalizedControlType is a fixed English string such as "check box"; in
        /// real UI Automation it follows the system's display language.
        /// </summary>
        public string LocalizedControlType { get { return localizedControlType; } }

        /// <summary>
        /// This stub has only these 22 control types; the real ControlType class also has others,
        /// such as Group, Text and ToolBar.
        /// </summary>
        public static readonly ControlType Button = new ControlType("Button", "button");
        public static readonly ControlType CheckBox = new ControlType("CheckBox", "check box");
        public static readonly ControlType ComboBox = new ControlType("ComboBox", "combo box");
        public static readonly ControlType DataGrid = new ControlType("DataGrid", "data grid");
        public static readonly ControlType DataItem = new ControlType("DataItem", "data item");
        public static readonly ControlType Document = new ControlType("Document", "document");
        public static readonly ControlType Edit = new ControlType("Edit", "edit");
        public static readonly ControlType Hyperlink = new ControlType("Hyperlink", "hyperlink");
        public static readonly ControlType List = new ControlType("List", "list");
        public static readonly ControlType ListItem = new ControlType("ListItem", "list item");
        public static readonly ControlType Menu = new ControlType("Menu", "menu");
        public static readonly ControlType MenuBar = new ControlType("MenuBar", "menu bar");
        public static readonly ControlType MenuItem = new ControlType("MenuItem", "menu item");
        public static readonly ControlType Pane = new ControlType("Pane", "pane");
        public static readonly ControlType RadioButton = new ControlType("RadioButton", "radio button");
        public static readonly ControlType Slider = new ControlType("Slider", "slider");
        public static readonly ControlType Spinner = new ControlType("Spinner", "spinner");
        public static readonly ControlType Tab = new ControlType("Tab", "tab");
        public static readonly ControlType TabItem = new ControlType("TabItem", "tab item");
        public static readonly ControlType Tree = new ControlType("Tree", "tree");
        public static readonly ControlType TreeItem = new ControlType("TreeItem", "tree item");
        public static readonly ControlType Window = new ControlType("Window", "window");
    }

    [Flags]
    public enum TreeScope
    {
        Element = 1,
        Children = 2,
        Descendants = 4,
        /// <summary>
        /// Unlike the real TreeScope, this one has no Parent or Ancestors values.
        /// </summary>
        Subtree = 7
    }

    public enum ToggleState { Off, On, Indeterminate }

    public enum WindowVisualState { Normal, Maximized, Minimized }

    public static class AutomationElementIdentifiers
    {
        public static readonly AutomationProperty AutomationIdProperty = new AutomationProperty("AutomationElementIdentifiers.AutomationIdProperty");
        public static readonly AutomationProperty BoundingRectangleProperty = new AutomationProperty("AutomationElementIdentifiers.BoundingRectangleProperty");
        public static readonly AutomationProperty ClassNameProperty = new AutomationProperty("AutomationElementIdentifiers.ClassNameProperty");
        public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty("AutomationElementIdentifiers.ControlTypeProperty");
        public static readonly AutomationProperty IsContentElementProperty = new AutomationProperty("AutomationElementIdentifiers.IsContentElementProperty");
        public static readonly AutomationProperty IsControlElementProperty = new AutomationProperty("AutomationElementIdentifiers.IsControlElementProperty");
        public static readonly AutomationProperty IsPasswordProperty = new AutomationProperty("AutomationElementIdentifiers.IsPasswordProperty");
        public static readonly AutomationProperty LocalizedControlTypeProperty = new AutomationProperty("AutomationElementIdentifiers.LocalizedControlTypeProperty");
        public static readonly AutomationProperty NameProperty = new AutomationProperty("AutomationElementIdentifiers.NameProperty");
    }

    public static class WindowPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("WindowPatternIdentifiers.Pattern");
        public static readonly AutomationEvent WindowClosedEvent = new AutomationEvent("WindowPatternIdentifiers.WindowClosedEvent");
        public static readonly AutomationEvent WindowOpenedEvent = new AutomationEvent("WindowPatternIdentifiers.WindowOpenedEvent");
        public static readonly AutomationProperty WindowVisualStateProperty = new AutomationProperty("WindowPatternIdentifiers.WindowVisualStateProperty");
    }

    public class ElementNotAvailableException : InvalidOperationException
    {
        public ElementNotAvailableException() : base("The element is not available.") { }
    }
}
