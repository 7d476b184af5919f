// Stand-in for UI Automation (see Identifiers.cs): an AutomationElement is a Windows Forms control
// of this process, or the desktop, whose children are the open top-level forms. Every read and
// every pattern call runs on the control's own thread.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace System.Windows.Automation
{
    public sealed class AutomationElement
    {
        public static readonly AutomationProperty AutomationIdProperty = AutomationElementIdentifiers.AutomationIdProperty;
        public static readonly AutomationProperty BoundingRectangleProperty = AutomationElementIdentifiers.BoundingRectangleProperty;
        public static readonly AutomationProperty ClassNameProperty = AutomationElementIdentifiers.ClassNameProperty;
        public static readonly AutomationProperty ControlTypeProperty = AutomationElementIdentifiers.ControlTypeProperty;
        public static readonly AutomationProperty IsContentElementProperty = AutomationElementIdentifiers.IsContentElementProperty;
        public static readonly AutomationProperty IsControlElementProperty = AutomationElementIdentifiers.IsControlElementProperty;
        public static readonly AutomationProperty IsPasswordProperty = AutomationElementIdentifiers.IsPasswordProperty;
        public static readonly AutomationProperty LocalizedControlTypeProperty = AutomationElementIdentifiers.LocalizedControlTypeProperty;
        public static readonly AutomationProperty NameProperty = AutomationElementIdentifiers.NameProperty;
        public static readonly AutomationEvent AutomationFocusChangedEvent = new AutomationEvent("AutomationElementIdentifiers.AutomationFocusChangedEvent");
        public static readonly AutomationEvent AutomationPropertyChangedEvent = new AutomationEvent("AutomationElementIdentifiers.AutomationPropertyChangedEvent");

        static readonly ConditionalWeakTable<Control, object> runtimeIds = new ConditionalWeakTable<Control, object>();
        static int lastRuntimeId;

        // null for the desktop
        internal readonly Control control;

        internal AutomationElement(Control control)
        {
            this.control = control;
        }

        public static AutomationElement RootElement
        {
            get { return new AutomationElement(null); }
        }

        public static AutomationElement FromHandle(IntPtr hwnd)
        {
            // A handle that is not a Windows Forms control of this process throws here, unlike UI
            // Automation, which gives an element for a window of any process.
            Control control = Control.FromHandle(hwnd);
            if (control == null)
                throw new ElementNotAvailableException();
            return new AutomationElement(control);
        }

        public AutomationElementInformation Current
        {
            get { return new AutomationElementInformation(this); }
        }

        // Nothing is cached apart from the element: cached properties read the control as Current does.
        public AutomationElementInformation Cached
        {
            get { return new AutomationElementInformation(this); }
        }

        public int[] GetRuntimeId()
        {
            if (control == null)
                return new int[] { 42, 0 };
            return new int[] { 42, (int)runtimeIds.GetValue(control, c => System.Threading.Interlocked.Increment(ref lastRuntimeId)) };
        }

        public AutomationElement FindFirst(TreeScope scope, Condition condition)
        {
            foreach (AutomationElement element in InScope(scope))
                if (condition.Matches(element))
                    return element;
            return null;
        }

        public AutomationElementCollection FindAll(TreeScope scope, Condition condition)
        {
            List<AutomationElement> found = new List<AutomationElement>();
            foreach (AutomationElement element in InScope(scope))
                if (condition.Matches(element))
                    found.Add(element);
            return new AutomationElementCollection(found);
        }

        public object GetCurrentPattern(AutomationPattern pattern)
        {
            object patternObject;
            if (!TryGetCurrentPattern(pattern, out patternObject))
                throw new InvalidOperationException("The element does not support the pattern " + pattern.ProgrammaticName + ".");
            return patternObject;
        }

        public bool TryGetCurrentPattern(AutomationPattern pattern, out object patternObject)
        {
            patternObject = null;
            // Only these six pairs give a pattern; any other, such as ExpandCollapse, Scroll, Text
            // or RangeValue, fails here. UI Automation gives every pattern the control's provider
            // supports.
            if (control is Form && pattern == WindowPattern.Pattern)
                patternObject = new WindowPattern(this);
            else if (control is Form && pattern == TransformPattern.Pattern)
                patternObject = new TransformPattern(this);
            else if (control is Button && pattern == InvokePattern.Pattern)
                patternObject = new InvokePattern(this);
            else if (control is CheckBox && pattern == TogglePattern.Pattern)
                patternObject = new TogglePattern(this);
            else if (control is RadioButton && pattern == SelectionItemPattern.Pattern)
                patternObject = new SelectionItemPattern(this);
            else if (control is TextBox && pattern == ValuePattern.Pattern)
                patternObject = new ValuePattern(this);
            return patternObject != null;
        }

        public void SetFocus()
        {
            Run(() =>
            {
                Form form = control as Form;
                if (form != null)
                    form.Activate();
                else if (!control.Focus())
                    throw new InvalidOperationException("The element cannot take the focus.");
            });
        }

        public override bool Equals(object obj)
        {
            AutomationElement other = obj as AutomationElement;
            return !ReferenceEquals(other, null) && other.control == control;
        }

        public override int GetHashCode()
        {
            return control == null ? 0 : control.GetHashCode();
        }

        public static bool operator ==(AutomationElement left, AutomationElement right)
        {
            if (ReferenceEquals(left, null))
                return ReferenceEquals(right, null);
            return left.Equals(right);
        }

        public static bool operator !=(AutomationElement left, AutomationElement right)
        {
            return !(left == right);
        }

        internal T Read<T>(Func<T> read)
        {
            if (control == null)
                return read();
            if (control.IsDisposed)
                throw new ElementNotAvailableException();
            try
            {
                if (control.InvokeRequired)
                    return (T)control.Invoke(read);
                return read();
            }
            catch (ObjectDisposedException)
            {
                throw new ElementNotAvailableException();
            }
        }

        internal T Read<T>(Func<Control, T> read)
        {
            return Read(() => read(control));
        }

        internal void Run(Action action)
        {
            Read<object>(() => { action(); return null; });
        }

        internal ControlType ControlType
        {
            get
            {
                if (control is Form) return ControlType.Window;
                if (control is Button) return ControlType.Button;
                if (control is CheckBox) return ControlType.CheckBox;
                if (control is RadioButton) return ControlType.RadioButton;
                if (control is TextBox) return ControlType.Edit;
                // Labels, combo boxes and all other controls are Pane here, unlike UI Automation,
                // which gives them their own types such as Text or ComboBox.
                return ControlType.Pane;
            }
        }

        internal AutomationElement Parent()
        {
            if (control == null)
                return null;
            return Read(() =>
            {
                Form form = control as Form;
                if (control.Parent != null)
                    return new AutomationElement(control.Parent);
                if (form != null && form.Owner != null)
                    return new AutomationElement(form.Owner);
                return RootElement;
            });
        }

        internal List<AutomationElement> Children()
        {
            return Read(() =>
            {
                List<AutomationElement> children = new List<AutomationElement>();
                if (control == null)
                {
                    foreach (Form form in new ArrayList(Application.OpenForms))
                        if (form.TopLevel && form.Owner == null && !form.IsDisposed)
                            children.Add(new AutomationElement(form));
                    return children;
                }
                foreach (Control child in control.Controls)
                    children.Add(new AutomationElement(child));
                if (control is Form)
                    foreach (Form owned in ((Form)control).OwnedForms)
                        children.Add(new AutomationElement(owned));
                return children;
            });
        }

        internal List<AutomationElement> InScope(TreeScope scope)
        {
            List<AutomationElement> elements = new List<AutomationElement>();
            if ((scope & TreeScope.Element) != 0)
                elements.Add(this);
            if ((scope & TreeScope.Descendants) != 0)
            {
                foreach (AutomationElement child in Children())
                    elements.AddRange(child.InScope(TreeScope.Subtree));
            }
            else if ((scope & TreeScope.Children) != 0)
                elements.AddRange(Children());
            return elements;
        }

        internal object GetPropertyValue(AutomationProperty property)
        {
            AutomationElementInformation current = Current;
            if (property == NameProperty) return current.Name;
            if (property == AutomationIdProperty) return current.AutomationId;
            if (property == ClassNameProperty) return current.ClassName;
            if (property == ControlTypeProperty) return current.ControlType;
            if (property == LocalizedControlTypeProperty) return current.LocalizedControlType;
            if (property == BoundingRectangleProperty) return current.BoundingRectangle;
            if (property == IsPasswordProperty) return current.IsPassword;
            if (property == IsControlElementProperty) return current.IsControlElement;
            if (property == IsContentElementProperty) return current.IsContentElement;
            // A condition on any other property, IsEnabled included, throws here, whereas UI
            // Automation can match on any property.
            throw new ArgumentException("Property not supported: " + property.ProgrammaticName);
        }

        public struct AutomationElementInformation
        {
            readonly AutomationElement element;

            internal AutomationElementInformation(AutomationElement element)
            {
                this.element = element;
            }

            Control Control { get { return element.control; } }

            public string Name
            {
                get
                {
                    if (Control == null)
                        return "Desktop";
                    // A textbox's text is its value, not its name.
                    return element.Read(c => c.AccessibleName ?? (c is TextBox ? "" : c.Text.Replace("&", "")));
                }
            }

            public string AutomationId { get { return Control == null ? "" : element.Read(c => c.Name); } }

            public string ClassName { get { return Control == null ? "#32769" : Control.GetType().Name; } }

            public ControlType ControlType { get { return element.ControlType; } }

            public string LocalizedControlType { get { return element.ControlType.LocalizedControlType; } }

            public Rect BoundingRectangle
            {
                get
                {
                    if (Control == null)
                        return ToRect(Screen.PrimaryScreen.Bounds);
                    return element.Read(c => ToRect(c.Parent == null ? c.Bounds : c.Parent.RectangleToScreen(c.Bounds)));
                }
            }

            public bool IsEnabled { get { return Control == null || element.Read(c => c.Enabled); } }

            public bool IsOffscreen
            {
                get
                {
                    return Control != null && element.Read(c => !c.Visible || (c is Form && ((Form)c).WindowState == FormWindowState.Minimized));
                }
            }

            public bool HasKeyboardFocus { get { return Control != null && element.Read(c => c.Focused); } }

            public string HelpText { get { return Control == null ? "" : element.Read(c => c.AccessibleDescription ?? ""); } }

            public string AccessKey
            {
                get
                {
                    if (Control == null)
                        return "";
                    string text = element.Read(c => c.Text);
                    int mnemonic = text.IndexOf('&');
                    if (mnemonic < 0 || mnemonic == text.Length - 1 || Control is TextBox)
                        return "";
                    return "Alt+" + char.ToUpper(text[mnemonic + 1]);
                }
            }

            /// <summary>
            /// Always empty here, whereas UI Automation reports whatever the provider sets.
            /// </summary>
            public string AcceleratorKey { get { return ""; } }

            public bool IsPassword
            {
                get
                {
                    TextBox textBox = Control as TextBox;
                    return textBox != null && element.Read(c => textBox.UseSystemPasswordChar || textBox.PasswordChar != '\0');
                }
            }

            /// <summary>
            /// Always true here for every element, whereas UI Automation reports for each element
            /// whether it belongs to the control and content views.
            /// </summary>
            public bool IsControlElement { get { return true; } }

            public bool IsContentElement { get { return true; } }

            static Rect ToRect(Drawing.Rectangle r)
            {
                return new Rect(r.X, r.Y, r.Width, r.Height);
            }
        }
    }

    public class AutomationElementCollection : IEnumerable
    {
        readonly List<AutomationElement> elements;

        internal AutomationElementCollection(List<AutomationElement> elements)
        {
            this.elements = elements;
        }

        public IEnumerator GetEnumerator() { return elements.GetEnumerator(); }
    }

    public sealed class TreeWalker
    {
        public static readonly TreeWalker ControlViewWalker = new TreeWalker();

        TreeWalker() { }

        public AutomationElement GetParent(AutomationElement element)
        {
            return element.Parent();
        }
    }

    public abstract class Condition
    {
        internal abstract bool Matches(AutomationElement element);
    }

    public class PropertyCondition : Condition
    {
        readonly AutomationProperty property;
        readonly object value;

        public PropertyCondition(AutomationProperty property, object value)
        {
            this.property = property;
            this.value = value;
        }

        internal override bool Matches(AutomationElement element)
        {
            return Equals(element.GetPropertyValue(property), value);
        }
    }

    public sealed class CacheRequest
    {
        public TreeScope TreeScope { get; set; }

        /// <summary>
        /// The property is not recorded and Activate does nothing here. In UI Automation, an active
        /// cache request makes the elements it fetches carry the cached values.
        /// </summary>
        public void Add(AutomationProperty property) { }

        public IDisposable Activate()
        {
            return new Scope();
        }

        sealed class Scope : IDisposable
        {
            public void Dispose() { }
        }
    }
}
