/*
 * Drives and checks one control of the application under test through UI Automation, and turns
 * every outcome into a bool. Actions go through Act and checks through Check, and both run through
 * Do. A missing element or any exception therefore becomes false, with LastComment holding the
 * reason. Item operations first find a descendant by name with FindItem, which throws so that Do
 * can report the miss. The GUI-map constructor leaves the live element null, so every action on
 * that instance fails with the not-found comment. FindByUIElement, called on an instance that has
 * a live element, returns the AutomationElement for a map entry.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Text;
using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Playback engine for one element of the application under test. It is built either from a
    /// GUI map entry (to be found with FindByUIElement) or from a live AutomationElement. Every
    /// operation returns false with LastComment saying why when the element is missing or cannot
    /// do it; none throws.
    /// </summary>
    public class UIElement
    {
        /// <summary>
        /// When AutomationId is not empty, FindByUIElement searches by it; only when it is empty is
        /// Name used instead.
        /// </summary>
        public string AutomationId = string.Empty;
        public int ID;
        public int WindowID;
        public string Name = string.Empty;
        /// <summary>
        /// Compared with the ControlType.ProgrammaticName of each candidate, so it must hold that
        /// exact text, such as "ControlType.Button".
        /// </summary>
        public string ControlType = string.Empty;
        public string WindowName = string.Empty;
        /// <summary>
        /// Written only on failure and never reset, so after a success it still holds the previous
        /// failure; read it only after a call returned false.
        /// </summary>
        public string LastComment = string.Empty;
        /// <summary>
        /// Null when the instance was built from GUI-map fields or given a null element; Do then
        /// fails every operation.
        /// </summary>
        private AutomationElement automationElement;

        /// <summary>
        /// For steps that act on no control: Delay, SaveScreenshot, Pause.
        /// </summary>
        public UIElement()
        {
        }

        /// <summary>
        /// A live element; null when the element recorded is gone.
        /// </summary>
        public UIElement(AutomationElement automationElement)
        {
            this.automationElement = automationElement;
        }

        public UIElement(string automationId, int id, int windowId, string name, string controlType, string windowName)
        {
            AutomationId = automationId;
            ID = id;
            WindowID = windowId;
            Name = name;
            ControlType = controlType;
            WindowName = windowName;
        }

        ///<summary>
        ///Finds under this element the element that the GUI map recorded: by its automation id,
        ///else by its name, and by its control type
        ///</summary>
        ///<return>the element, or null when it is gone</return>
        public AutomationElement FindByUIElement(UIElement uiElement)
        {
            // A missing map entry or a missing live element gives null rather than an exception.
            if (uiElement == null || automationElement == null)
                return null;
            try
            {
                // The id wins over the name: when the id is set, the recorded name plays no part
                // even if the control's name changed. With an empty id and an empty name, the
                // search looks for elements whose name is empty.
                Condition condition = uiElement.AutomationId != string.Empty
                    ? new PropertyCondition(AutomationElement.AutomationIdProperty, uiElement.AutomationId)
                    : new PropertyCondition(AutomationElement.NameProperty, uiElement.Name);
                // Subtree includes this element itself, so the entry can match the element the
                // search starts from. Candidates come in FindAll order and the first with the
                // right control type wins, so duplicate id and type pairs resolve to the earliest.
                foreach (AutomationElement found in automationElement.FindAll(TreeScope.Subtree, condition))
                {
                    if (found.Current.ControlType.ProgrammaticName == uiElement.ControlType)
                        return found;
                }
            }
            catch (Exception)
            {
            }
            // Reached both when nothing matched and when a lookup threw, for example because the
            // element vanished mid-search; the caller cannot tell the two apart.
            return null;
        }

        /// <summary>
        /// Runs one operation on the element: false with LastComment set when the element is
        /// missing or the operation throws.
        /// </summary>
        private bool Do(Func<AutomationElement, bool> operation)
        {
            // Checked before the operation runs, so the lambdas can use the element without a null
            // test.
            if (automationElement == null)
            {
                LastComment = "The element was not found in the application.";
                return false;
            }
            try
            {
                // The operation's own result passes through; only Check returns false without an
                // exception.
                return operation(automationElement);
            }
            catch (Exception ex)
            {
                // Any exception ends up here as its message, including an unsupported pattern from
                // Pattern or a missing item from FindItem.
                LastComment = ex.Message;
                return false;
            }
        }

        private bool Act(Action<AutomationElement> operation)
        {
            // Reaching the end of the action counts as success, so an action can fail only by
            // throwing.
            return Do(element => { operation(element); return true; });
        }

        /// <summary>
        /// Compares the element's current state with the value of the step.
        /// </summary>
        private bool Check(Func<AutomationElement, object> read, object expected)
        {
            return Do(element =>
            {
                object actual = read(element);
                // object.Equals on boxed values needs type and value to match exactly, with no
                // tolerance. A height of 100.5 against an expected 100 fails, and null only equals
                // null.
                if (object.Equals(actual, expected))
                    return true;
                // With expected 100 and actual 100.5 this gives "Expected 100 but found 100.5.",
                // the numbers written in the current culture.
                LastComment = "Expected " + expected + " but found " + actual + ".";
                return false;
            });
        }

        private AutomationElement FindItem(AutomationElement element, string name)
        {
            // Descendants leaves out the element itself, and the first match by name wins. Of two
            // items with the same name, only the earlier in tree order is ever used.
            AutomationElement item = element.FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.NameProperty, name));
            // Throwing instead of returning null lets Do turn a missing item into LastComment.
            if (item == null)
                throw new InvalidOperationException("No item named " + name + " was found.");
            return item;
        }

        private static T Pattern<T>(AutomationElement element, AutomationPattern pattern)
        {
            // GetCurrentPattern throws when the element lacks the pattern, and Do reports that as
            // failure.
            return (T)element.GetCurrentPattern(pattern);
        }

        public bool WaitFor(int milliseconds)
        {
            // Blocks the calling thread; the application under test keeps running meanwhile.
            Thread.Sleep(milliseconds);
            return true;
        }

        public bool SaveScreenshot(string fileName)
        {
            try
            {
                // Only the primary screen is captured; other monitors are left out.
                Rectangle bounds = Screen.PrimaryScreen.Bounds;
                using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                        graphics.CopyFromScreen(bounds.Location, System.Drawing.Point.Empty, bounds.Size);
                    bitmap.Save(fileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                LastComment = ex.Message;
                return false;
            }
        }

        public bool Pause()
        {
            // The modal box holds the run until the user presses OK.
            MessageBox.Show("Execution is paused. Press OK to continue.", "OBVANIA.Net.Tester");
            return true;
        }

        public bool SetFocus()
        {
            return Act(element => element.SetFocus());
        }

        public bool Close()
        {
            return Act(element => Pattern<WindowPattern>(element, WindowPattern.Pattern).Close());
        }

        ///<param name="state">Maximize, Restore or Minimize</param>
        public bool SetWindowVisualState(string state)
        {
            // Anything other than exactly "Maximize" or "Minimize" restores to Normal, including
            // "Restore", a different letter case or a typo.
            WindowVisualState visualState = state == "Maximize" ? WindowVisualState.Maximized
                : state == "Minimize" ? WindowVisualState.Minimized : WindowVisualState.Normal;
            return Act(element => Pattern<WindowPattern>(element, WindowPattern.Pattern).SetWindowVisualState(visualState));
        }

        public bool MoveWindow(double x, double y)
        {
            return Act(element => Pattern<TransformPattern>(element, TransformPattern.Pattern).Move(x, y));
        }

        public bool ResizeWindow(double width, double height)
        {
            return Act(element => Pattern<TransformPattern>(element, TransformPattern.Pattern).Resize(width, height));
        }

        public bool Invoke()
        {
            return Act(element => Pattern<InvokePattern>(element, InvokePattern.Pattern).Invoke());
        }

        ///<param name="on">the state the element must end in</param>
        public bool Toggle(bool on)
        {
            return Act(element => ToggleTo(element, on ? ToggleState.On : ToggleState.Off));
        }

        private static void ToggleTo(AutomationElement element, ToggleState state)
        {
            // When the state is still not reached after three toggles, the loop just stops without
            // throwing, so Toggle, CheckItem and UnCheckItem then still return true.
            TogglePattern toggle = Pattern<TogglePattern>(element, TogglePattern.Pattern);
            // A three-state control takes at most three toggles to reach any state.
            for (int i = 0; i < 3 && toggle.Current.ToggleState != state; i++)
                toggle.Toggle();
        }

        public bool SetValue(string value)
        {
            return Act(element => Pattern<ValuePattern>(element, ValuePattern.Pattern).SetValue(value));
        }

        public bool SetText(string text)
        {
            // Text is written through ValuePattern, the same way as SetValue.
            return SetValue(text);
        }

        public bool ExpandCollapse(bool expand)
        {
            return Act(element =>
            {
                ExpandCollapsePattern pattern = Pattern<ExpandCollapsePattern>(element, ExpandCollapsePattern.Pattern);
                if (expand)
                    pattern.Expand();
                else
                    pattern.Collapse();
            });
        }

        public bool Select()
        {
            return Act(element => Pattern<SelectionItemPattern>(element, SelectionItemPattern.Pattern).Select());
        }

        public bool SelectItem(string name)
        {
            // The item is found by name among the descendants and then selected through its own
            // SelectionItemPattern. A name that matches no item fails through FindItem's
            // exception.
            return Act(element => Pattern<SelectionItemPattern>(FindItem(element, name), SelectionItemPattern.Pattern).Select());
        }

        public bool SelectTab(string name)
        {
            // Tabs are selected as named items, the same way as SelectItem.
            return SelectItem(name);
        }

        public bool InvokeItem(string name)
        {
            return Act(element => Pattern<InvokePattern>(FindItem(element, name), InvokePattern.Pattern).Invoke());
        }

        public bool AddItemToSelection(string name)
        {
            return Act(element => Pattern<SelectionItemPattern>(FindItem(element, name), SelectionItemPattern.Pattern).AddToSelection());
        }

        public bool RemoveItemFromSelection(string name)
        {
            return Act(element => Pattern<SelectionItemPattern>(FindItem(element, name), SelectionItemPattern.Pattern).RemoveFromSelection());
        }

        public bool CheckItem(string name)
        {
            return Act(element => ToggleTo(FindItem(element, name), ToggleState.On));
        }

        public bool UnCheckItem(string name)
        {
            return Act(element => ToggleTo(FindItem(element, name), ToggleState.Off));
        }

        public bool ExpandTree(string name)
        {
            return Act(element => Pattern<ExpandCollapsePattern>(FindItem(element, name), ExpandCollapsePattern.Pattern).Expand());
        }

        public bool CollapseTree(string name)
        {
            return Act(element => Pattern<ExpandCollapsePattern>(FindItem(element, name), ExpandCollapsePattern.Pattern).Collapse());
        }

        public bool Scroll(double horizontalPercent, double verticalPercent)
        {
            return Act(element => Pattern<ScrollPattern>(element, ScrollPattern.Pattern).SetScrollPercent(horizontalPercent, verticalPercent));
        }

        public bool SelectText(string text)
        {
            return Act(element =>
            {
                // Searches forward and case-sensitively over the whole document, because both
                // flags are false; only the first occurrence gets selected.
                TextPatternRange range = Pattern<TextPattern>(element, TextPattern.Pattern).DocumentRange.FindText(text, false, false);
                if (range == null)
                    throw new InvalidOperationException("The text " + text + " was not found.");
                range.Select();
            });
        }

        ///<param name="path">menu names from the menu bar down, each followed by ';'</param>
        public bool InvokeMenu(string path)
        {
            return Act(element =>
            {
                AutomationElement item = element;
                // Empty entries are dropped, so "File;Open;" gives File then Open, and a trailing
                // or doubled ';' is harmless. An empty path invokes the element itself.
                foreach (string name in path.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Each name is searched under the previous item, so the path narrows level by
                    // level.
                    item = FindItem(item, name);
                    object expand;
                    // Expanding opens the submenu so that its items can be found on the next pass;
                    // items without the pattern are passed through unexpanded.
                    if (item.TryGetCurrentPattern(ExpandCollapsePattern.Pattern, out expand))
                        ((ExpandCollapsePattern)expand).Expand();
                }
                // Only the last item on the path is invoked.
                Pattern<InvokePattern>(item, InvokePattern.Pattern).Invoke();
            });
        }

        public bool SetRangeValue(string value)
        {
            // double.Parse uses the current culture, so where ',' is the decimal mark "1.5" may
            // parse as 15. Text that does not parse becomes LastComment through Do.
            return Act(element => Pattern<RangeValuePattern>(element, RangeValuePattern.Pattern).SetValue(double.Parse(value)));
        }

        public bool CheckEnabled()
        {
            // Expects true, so a disabled element gives "Expected True but found False."
            return Check(element => element.Current.IsEnabled, true);
        }

        public bool CheckBoundingRectangle(Rect rect)
        {
            // Rect equality is exact on position and size.
            return Check(element => element.Current.BoundingRectangle, rect);
        }

        public bool CheckHeight(double height)
        {
            return Check(element => element.Current.BoundingRectangle.Height, height);
        }

        public bool CheckWidth(double width)
        {
            return Check(element => element.Current.BoundingRectangle.Width, width);
        }

        public bool CheckTop(double top)
        {
            return Check(element => element.Current.BoundingRectangle.Top, top);
        }

        public bool CheckLeft(double left)
        {
            return Check(element => element.Current.BoundingRectangle.Left, left);
        }

        public bool CheckName(string name)
        {
            return Check(element => element.Current.Name, name);
        }

        public bool CheckWindowState(string state)
        {
            // The enum's names are compared, so the expected text must be "Maximized", "Minimized"
            // or "Normal", not the "Maximize" that SetWindowVisualState takes.
            return Check(element => Pattern<WindowPattern>(element, WindowPattern.Pattern).Current.WindowVisualState.ToString(), state);
        }

        public bool CheckOffScreen()
        {
            // Passes only when the element is off screen.
            return Check(element => element.Current.IsOffscreen, true);
        }

        public bool CheckKeyboardFocus()
        {
            return Check(element => element.Current.HasKeyboardFocus, true);
        }

        public bool CheckHelpText(string helpText)
        {
            return Check(element => element.Current.HelpText, helpText);
        }

        public bool CheckAcceleratorKey(string acceleratorKey)
        {
            return Check(element => element.Current.AcceleratorKey, acceleratorKey);
        }

        public bool CheckAccessKey(string accessKey)
        {
            return Check(element => element.Current.AccessKey, accessKey);
        }

        public bool CheckValue(string value)
        {
            return Check(element => Pattern<ValuePattern>(element, ValuePattern.Pattern).Current.Value, value);
        }

        public bool CheckSubItem(string name)
        {
            // Passes when any descendant, at any depth, has the name; the element itself is not
            // looked at.
            return Check(element => element.FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.NameProperty, name)) != null, true);
        }
    }
}
