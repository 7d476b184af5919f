// Stand-in for UI Automation (see Identifiers.cs): event handlers. Each handler is hooked to the
// Windows Forms events of the controls in its scope when it is added, and raised on the control's
// thread with what UI Automation raises for that control.
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace System.Windows.Automation
{
    public delegate void AutomationEventHandler(object sender, AutomationEventArgs e);
    public delegate void AutomationPropertyChangedEventHandler(object sender, AutomationPropertyChangedEventArgs e);
    public delegate void AutomationFocusChangedEventHandler(object sender, AutomationFocusChangedEventArgs e);

    public class AutomationEventArgs : EventArgs
    {
        readonly AutomationEvent eventId;

        public AutomationEventArgs(AutomationEvent eventId)
        {
            this.eventId = eventId;
        }

        public AutomationEvent EventId { get { return eventId; } }
    }

    public sealed class AutomationPropertyChangedEventArgs : AutomationEventArgs
    {
        readonly AutomationProperty property;
        readonly object newValue;

        /// <summary>
        /// oldValue is dropped and there is no OldValue property here, unlike UI Automation, whose
        /// event arguments expose both OldValue and NewValue.
        /// </summary>
        public AutomationPropertyChangedEventArgs(AutomationProperty property, object oldValue, object newValue)
            : base(AutomationElement.AutomationPropertyChangedEvent)
        {
            this.property = property;
            this.newValue = newValue;
        }

        public AutomationProperty Property { get { return property; } }
        public object NewValue { get { return newValue; } }
    }

    public sealed class AutomationFocusChangedEventArgs : AutomationEventArgs
    {
        /// <summary>
        /// Both ids are ignored and no ObjectId or ChildId is exposed, unlike UI Automation, whose
        /// focus event arguments keep them.
        /// </summary>
        public AutomationFocusChangedEventArgs(int idObject, int idChild)
            : base(AutomationElement.AutomationFocusChangedEvent)
        {
        }
    }

    public sealed class WindowClosedEventArgs : AutomationEventArgs
    {
        readonly int[] runtimeId;

        public WindowClosedEventArgs(int[] runtimeId)
            : base(WindowPattern.WindowClosedEvent)
        {
            this.runtimeId = runtimeId;
        }

        public int[] GetRuntimeId()
        {
            return runtimeId;
        }
    }

    public static class Automation
    {
        static readonly List<Action> unhooks = new List<Action>();

        public static void AddAutomationEventHandler(AutomationEvent eventId, AutomationElement element, TreeScope scope, AutomationEventHandler eventHandler)
        {
            foreach (AutomationElement target in element.InScope(scope))
            {
                AutomationElement source = target;
                // Only these three pairs of event and control type are hooked, and any other gets
                // nothing here. UI Automation raises these events for any element whose provider
                // supports them.
                if (eventId == InvokePattern.InvokedEvent && source.control is Button)
                    Hook(source, "Click", new EventHandler((s, a) => eventHandler(source, new AutomationEventArgs(eventId))));
                else if (eventId == SelectionItemPattern.ElementSelectedEvent && source.control is RadioButton)
                    Hook(source, "CheckedChanged", new EventHandler((s, a) =>
                    {
                        if (((RadioButton)source.control).Checked)
                            eventHandler(source, new AutomationEventArgs(eventId));
                    }));
                else if (eventId == WindowPattern.WindowClosedEvent && source.control is Form)
                {
                    int[] runtimeId = source.GetRuntimeId();
                    Hook(source, "FormClosed", new FormClosedEventHandler((s, a) => eventHandler(source, new WindowClosedEventArgs(runtimeId))));
                }
            }
        }

        // ToggleState arrives as its number and WindowVisualState as its enum, as the recorder reads
        // them; a toggle gives two notifications.
        public static void AddAutomationPropertyChangedEventHandler(AutomationElement element, TreeScope scope, AutomationPropertyChangedEventHandler eventHandler, params AutomationProperty[] properties)
        {
            List<AutomationProperty> wanted = new List<AutomationProperty>(properties);
            foreach (AutomationElement target in element.InScope(scope))
            {
                AutomationElement source = target;
                Control control = source.control;
                if (control is TextBox && wanted.Contains(ValuePattern.ValueProperty))
                    Hook(source, "TextChanged", new EventHandler((s, a) =>
                        eventHandler(source, new AutomationPropertyChangedEventArgs(ValuePattern.ValueProperty, null, control.Text))));
                if (control is CheckBox && wanted.Contains(TogglePattern.ToggleStateProperty))
                {
                    // Mono raises CheckedChanged or CheckStateChanged or both for one change.
                    ToggleState last = source.Read(c => TogglePattern.ToToggleState(((CheckBox)c).CheckState));
                    EventHandler toggled = (s, a) =>
                    {
                        ToggleState state = TogglePattern.ToToggleState(((CheckBox)control).CheckState);
                        if (state == last)
                            return;
                        last = state;
                        for (int i = 0; i < 2; i++)
                            eventHandler(source, new AutomationPropertyChangedEventArgs(TogglePattern.ToggleStateProperty, null, (int)state));
                    };
                    Hook(source, "CheckedChanged", toggled);
                    Hook(source, "CheckStateChanged", toggled);
                }
                if (control is Form && wanted.Contains(AutomationElement.BoundingRectangleProperty))
                {
                    EventHandler moved = (s, a) =>
                        eventHandler(source, new AutomationPropertyChangedEventArgs(AutomationElement.BoundingRectangleProperty, null, source.Current.BoundingRectangle));
                    Hook(source, "Move", moved);
                    Hook(source, "Resize", moved);
                }
                if (control is Form && wanted.Contains(WindowPattern.WindowVisualStateProperty))
                {
                    WindowVisualState last = source.Read(() => WindowPattern.ToVisualState(((Form)control).WindowState));
                    Hook(source, "Resize", new EventHandler((s, a) =>
                    {
                        WindowVisualState state = WindowPattern.ToVisualState(((Form)control).WindowState);
                        if (state == last)
                            return;
                        WindowVisualState old = last;
                        last = state;
                        eventHandler(source, new AutomationPropertyChangedEventArgs(WindowPattern.WindowVisualStateProperty, old, state));
                    }));
                }
            }
        }

        // Focus changes are watched in every open window of this process.
        public static void AddAutomationFocusChangedEventHandler(AutomationFocusChangedEventHandler eventHandler)
        {
            foreach (AutomationElement target in AutomationElement.RootElement.InScope(TreeScope.Descendants))
            {
                AutomationElement source = target;
                Hook(source, "GotFocus", new EventHandler((s, a) => eventHandler(source, new AutomationFocusChangedEventArgs(0, 0))));
            }
        }

        public static void RemoveAllEventHandlers()
        {
            Action[] all;
            lock (unhooks)
            {
                all = unhooks.ToArray();
                unhooks.Clear();
            }
            foreach (Action unhook in all)
                unhook();
        }

        static void Hook(AutomationElement source, string eventName, Delegate handler)
        {
            Control control = source.control;
            EventInfo ev = control.GetType().GetEvent(eventName);
            ev.AddEventHandler(control, handler);
            lock (unhooks)
                unhooks.Add(() => ev.RemoveEventHandler(control, handler));
        }
    }
}
