// Stand-in for UI Automation (see Identifiers.cs): control patterns. A Form has WindowPattern and
// TransformPattern, a Button InvokePattern, a CheckBox TogglePattern, a RadioButton
// SelectionItemPattern and a TextBox ValuePattern. The other patterns are supported by no control
// here; they keep the members that are called and throw as for a pattern an element lacks.
using System.Windows.Automation.Text;
using System.Windows.Forms;

namespace System.Windows.Automation
{
    public class BasePattern
    {
        internal readonly AutomationElement element;

        internal BasePattern(AutomationElement element)
        {
            this.element = element;
        }

        internal static InvalidOperationException Unsupported()
        {
            return new InvalidOperationException("The element does not support this pattern.");
        }
    }

    public class InvokePattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("InvokePatternIdentifiers.Pattern");
        public static readonly AutomationEvent InvokedEvent = new AutomationEvent("InvokePatternIdentifiers.InvokedEvent");

        internal InvokePattern(AutomationElement element) : base(element) { }

        public void Invoke()
        {
            Button button = (Button)element.control;
            element.Run(() =>
            {
                if (!button.Enabled)
                    throw new ElementNotEnabledException();
                button.PerformClick();
            });
        }
    }

    public class ValuePattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("ValuePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ValueProperty = new AutomationProperty("ValuePatternIdentifiers.ValueProperty");

        internal ValuePattern(AutomationElement element) : base(element) { }

        public void SetValue(string value)
        {
            TextBox textBox = (TextBox)element.control;
            element.Run(() =>
            {
                if (!textBox.Enabled)
                    throw new ElementNotEnabledException();
                if (textBox.ReadOnly)
                    throw new InvalidOperationException("The textbox is read-only.");
                textBox.Text = value;
            });
        }

        public ValuePatternInformation Current
        {
            get { return new ValuePatternInformation(this); }
        }

        public struct ValuePatternInformation
        {
            readonly ValuePattern pattern;

            internal ValuePatternInformation(ValuePattern pattern)
            {
                this.pattern = pattern;
            }

            public string Value
            {
                get { return pattern.element.Read(c => c.Text); }
            }
        }
    }

    public class TogglePattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("TogglePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ToggleStateProperty = new AutomationProperty("TogglePatternIdentifiers.ToggleStateProperty");

        internal TogglePattern(AutomationElement element) : base(element) { }

        // Off, On, then Indeterminate where the checkbox has three states, as a click goes.
        public void Toggle()
        {
            CheckBox checkBox = (CheckBox)element.control;
            element.Run(() =>
            {
                if (!checkBox.Enabled)
                    throw new ElementNotEnabledException();
                if (checkBox.CheckState == CheckState.Unchecked)
                    checkBox.CheckState = CheckState.Checked;
                else if (checkBox.CheckState == CheckState.Checked && checkBox.ThreeState)
                    checkBox.CheckState = CheckState.Indeterminate;
                else
                    checkBox.CheckState = CheckState.Unchecked;
            });
        }

        public TogglePatternInformation Current
        {
            get { return new TogglePatternInformation(this); }
        }

        public struct TogglePatternInformation
        {
            readonly TogglePattern pattern;

            internal TogglePatternInformation(TogglePattern pattern)
            {
                this.pattern = pattern;
            }

            public ToggleState ToggleState
            {
                get { return ToToggleState(pattern.element.Read(c => ((CheckBox)c).CheckState)); }
            }
        }

        internal static ToggleState ToToggleState(CheckState state)
        {
            return state == CheckState.Checked ? ToggleState.On : state == CheckState.Indeterminate ? ToggleState.Indeterminate : ToggleState.Off;
        }
    }

    public class SelectionItemPattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("SelectionItemPatternIdentifiers.Pattern");
        public static readonly AutomationEvent ElementSelectedEvent = new AutomationEvent("SelectionItemPatternIdentifiers.ElementSelectedEvent");
        public static readonly AutomationEvent ElementAddedToSelectionEvent = new AutomationEvent("SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent");
        public static readonly AutomationEvent ElementRemovedFromSelectionEvent = new AutomationEvent("SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent");

        internal SelectionItemPattern(AutomationElement element) : base(element) { }

        public void Select()
        {
            RadioButton radioButton = (RadioButton)element.control;
            element.Run(() =>
            {
                if (!radioButton.Enabled)
                    throw new ElementNotEnabledException();
                radioButton.Checked = true;
            });
        }

        // A radio button belongs to a group that holds a single selection.
        public void AddToSelection()
        {
            throw new InvalidOperationException("The selection container does not allow more than one selected item.");
        }

        public void RemoveFromSelection()
        {
            throw new InvalidOperationException("The selection container requires a selected item.");
        }
    }

    public class WindowPattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = WindowPatternIdentifiers.Pattern;
        public static readonly AutomationEvent WindowClosedEvent = WindowPatternIdentifiers.WindowClosedEvent;
        public static readonly AutomationEvent WindowOpenedEvent = WindowPatternIdentifiers.WindowOpenedEvent;
        public static readonly AutomationProperty WindowVisualStateProperty = WindowPatternIdentifiers.WindowVisualStateProperty;

        internal WindowPattern(AutomationElement element) : base(element) { }

        /// <summary>
        /// This stub applies any of the three states even when the form's MaximizeBox or
        /// MinimizeBox is off. Real UI Automation throws InvalidOperationException for a state the
        /// window cannot take.
        /// </summary>
        public void SetWindowVisualState(WindowVisualState state)
        {
            Form form = (Form)element.control;
            element.Run(() =>
            {
                form.WindowState = state == WindowVisualState.Maximized ? FormWindowState.Maximized
                    : state == WindowVisualState.Minimized ? FormWindowState.Minimized : FormWindowState.Normal;
            });
        }

        public void Close()
        {
            element.Run(((Form)element.control).Close);
        }

        public WindowPatternInformation Current
        {
            get { return new WindowPatternInformation(this); }
        }

        public struct WindowPatternInformation
        {
            readonly WindowPattern pattern;

            internal WindowPatternInformation(WindowPattern pattern)
            {
                this.pattern = pattern;
            }

            public WindowVisualState WindowVisualState
            {
                get { return ToVisualState(pattern.element.Read(c => ((Form)c).WindowState)); }
            }
        }

        internal static WindowVisualState ToVisualState(FormWindowState state)
        {
            return state == FormWindowState.Maximized ? WindowVisualState.Maximized
                : state == FormWindowState.Minimized ? WindowVisualState.Minimized : WindowVisualState.Normal;
        }
    }

    public class TransformPattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("TransformPatternIdentifiers.Pattern");

        internal TransformPattern(AutomationElement element) : base(element) { }

        /// <summary>
        /// The int casts drop fractions, so 10.9 becomes 10. The form is moved without the check by
        /// which real UI Automation throws InvalidOperationException for an element that cannot be
        /// moved.
        /// </summary>
        public void Move(double x, double y)
        {
            Form form = (Form)element.control;
            element.Run(() => form.Location = new Drawing.Point((int)x, (int)y));
        }

        /// <summary>
        /// As with Move, sizes are truncated, and nothing stops a resize that real UI Automation
        /// would refuse with InvalidOperationException for a window that cannot be resized.
        /// </summary>
        public void Resize(double width, double height)
        {
            Form form = (Form)element.control;
            element.Run(() => form.Size = new Drawing.Size((int)width, (int)height));
        }
    }

    public class ExpandCollapsePattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("ExpandCollapsePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ExpandCollapseStateProperty = new AutomationProperty("ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty");

        ExpandCollapsePattern() : base(null) { }

        public void Expand() { throw Unsupported(); }
        public void Collapse() { throw Unsupported(); }
    }

    public class ScrollPattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("ScrollPatternIdentifiers.Pattern");
        public static readonly AutomationProperty HorizontalScrollPercentProperty = new AutomationProperty("ScrollPatternIdentifiers.HorizontalScrollPercentProperty");
        public static readonly AutomationProperty VerticalScrollPercentProperty = new AutomationProperty("ScrollPatternIdentifiers.VerticalScrollPercentProperty");

        ScrollPattern() : base(null) { }

        public void SetScrollPercent(double horizontalPercent, double verticalPercent) { throw Unsupported(); }
    }

    public class RangeValuePattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("RangeValuePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ValueProperty = new AutomationProperty("RangeValuePatternIdentifiers.ValueProperty");

        RangeValuePattern() : base(null) { }

        public void SetValue(double value) { throw Unsupported(); }
    }

    public class TextPattern : BasePattern
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern("TextPatternIdentifiers.Pattern");
        public static readonly AutomationEvent TextSelectionChangedEvent = new AutomationEvent("TextPatternIdentifiers.TextSelectionChangedEvent");

        TextPattern() : base(null) { }

        public TextPatternRange DocumentRange { get { throw Unsupported(); } }

        public TextPatternRange[] GetSelection() { throw Unsupported(); }
    }

    public class ElementNotEnabledException : InvalidOperationException
    {
        public ElementNotEnabledException() : base("The element is not enabled.") { }
    }
}
