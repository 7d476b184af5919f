using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// Small panel shown under the selected step of the script tree. It offers the windows of the
    /// script's GUI map, the elements of the chosen window (or no element), the operations that
    /// the step text knows for the element's control type, and a value. Apply raises
    /// ActionUpdated with the new step; the script editor then updates the selected node.
    /// </summary>
    public class ActionEditor : UserControl
    {
        public delegate void ActionEditorEventHandler(ActionNode actionNode);
        public event ActionEditorEventHandler ActionUpdated;
        public UIElements uiElements;
        public ImageList IconList;

        /// <summary>
        /// Operations that ExecuteAction runs as checks: their steps get True and False branches.
        /// </summary>
        public readonly string[] CheckActions = new string[]
        {
            "CheckEnabled", "CheckBoundingRectangle", "CheckHeight", "CheckWidth", "CheckTop",
            "CheckLeft", "CheckName", "CheckWindowState", "CheckOffScreen", "CheckKeyboardFocus",
            "CheckHelpText", "CheckAcceleratorKey", "CheckAccessKey", "CheckValue", "CheckSubItem"
        };

        /// <summary>
        /// Operations for steps with no element (window and element IDs 0).
        /// </summary>
        static readonly string[] NoElementActions = { "Delay", "SaveScreenshot", "Loop", "RunScript", "Pause" };

        /// <summary>
        /// Control type (without the "ControlType." prefix) followed by the operations other than
        /// checks that FormatActionNode describes for it. List shares DataGrid's entry.
        /// </summary>
        static readonly string[][] ElementActions = new string[][]
        {
            new string[] { "Window", "SetFocus", "Restore", "Maximize", "Minimize", "Move", "Resize", "Close" },
            new string[] { "Button", "Invoke" },
            new string[] { "Hyperlink", "Invoke" },
            new string[] { "CheckBox", "Toggle" },
            new string[] { "ComboBox", "ExpandCollapse", "SetValue", "SelectItem" },
            new string[] { "DataGrid", "SelectItem", "InvokeItem", "CheckItem", "UnCheckItem", "AddItemToSelection", "RemoveItemFromSelection", "ScrollVertical", "ScrollHorizontal", "InvokeHeader" },
            new string[] { "Edit", "SetValue", "SelectText" },
            new string[] { "Spinner", "SetRangeValue" },
            new string[] { "MenuBar", "InvokeMenu" },
            new string[] { "RadioButton", "Select" },
            new string[] { "Document", "SetText", "SelectText", "ScrollVertical", "ScrollHorizontal" },
            new string[] { "Tab", "SelectTab" },
            new string[] { "Tree", "ExpandTree", "CollapseTree", "SelectItem", "CheckItem", "UnCheckItem", "AddItemToSelection", "RemoveItemFromSelection", "ScrollVertical", "ScrollHorizontal" },
            new string[] { "Slider", "SetRangeValue" }
        };

        /// <summary>
        /// Control types whose steps can check the value (CheckValue).
        /// </summary>
        static readonly string[] ValueTypes = { "Edit", "Spinner", "Document", "Slider" };

        /// <summary>
        /// A combo box entry: an ID from the GUI map and the text shown for it.
        /// </summary>
        class Choice
        {
            public int ID;
            public string Text;
            public Choice(int id, string text)
            {
                ID = id;
                Text = text;
            }
            public override string ToString()
            {
                return Text;
            }
        }

        ComboBox cmbWindow = new ComboBox();
        ComboBox cmbElement = new ComboBox();
        ComboBox cmbOperation = new ComboBox();
        TextBox txtValue = new TextBox();
        Button btnApply = new Button();

        public ActionEditor()
        {
            this.SuspendLayout();
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Size = new Size(440, 60);
            AddRow(0, "Window", cmbWindow, "Element", cmbElement);
            AddRow(28, "Operation", cmbOperation, "Value", txtValue);
            txtValue.Width = 90;
            btnApply.Text = "Apply";
            btnApply.SetBounds(370, 27, 60, 23);
            this.Controls.Add(btnApply);
            cmbWindow.SelectedIndexChanged += new EventHandler(cmbWindow_SelectedIndexChanged);
            cmbElement.SelectedIndexChanged += new EventHandler(cmbElement_SelectedIndexChanged);
            btnApply.Click += new EventHandler(btnApply_Click);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Lays out one row of two captioned controls; combo boxes are made pick-only, with a list
        /// wide enough for the longest operation names.
        /// </summary>
        private void AddRow(int top, string caption1, Control control1, string caption2, Control control2)
        {
            Control[] controls = { control1, control2 };
            string[] captions = { caption1, caption2 };
            for (int i = 0; i < 2; i++)
            {
                Label label = new Label();
                label.Text = captions[i];
                label.SetBounds(4 + i * 216, top + 6, 58, 16);
                controls[i].SetBounds(62 + i * 216, top + 3, 150, 21);
                if (controls[i] is ComboBox)
                {
                    ((ComboBox)controls[i]).DropDownStyle = ComboBoxStyle.DropDownList;
                    ((ComboBox)controls[i]).DropDownWidth = 220;
                }
                this.Controls.Add(label);
                this.Controls.Add(controls[i]);
            }
        }

        /// <summary>
        /// Fills the controls from the selected step: its window, its element (or no element when
        /// the element ID is 0), its operation and its value.
        /// </summary>
        public void UpdateActionEditor(ActionNode actionNode)
        {
            cmbWindow.Items.Clear();
            if (uiElements != null && uiElements.DocumentElement != null)
            {
                foreach (XmlElement window in uiElements.DocumentElement.SelectNodes("Element"))
                {
                    int id = Int32.Parse(window.GetAttribute("ID"));
                    cmbWindow.Items.Add(new Choice(id, window.GetAttribute("Name") == "" ? "Window " + id : window.GetAttribute("Name")));
                }
            }
            // Choosing a window fills the elements, and choosing an element fills the operations.
            Select(cmbWindow, actionNode.WindowID);
            if (cmbWindow.SelectedIndex < 0 && cmbWindow.Items.Count > 0)
                cmbWindow.SelectedIndex = 0;
            if (cmbWindow.SelectedIndex < 0)
                FillElements();
            Select(cmbElement, actionNode.ElementID);
            if (cmbElement.SelectedIndex < 0)
                cmbElement.SelectedIndex = 0;
            // An operation the list does not offer is kept, so Apply does not change it silently.
            if (actionNode.Operation != "" && !cmbOperation.Items.Contains(actionNode.Operation))
                cmbOperation.Items.Add(actionNode.Operation);
            cmbOperation.SelectedItem = actionNode.Operation;
            txtValue.Text = actionNode.Value;
        }

        /// <summary>
        /// Selects the entry with the given ID, or nothing when there is none.
        /// </summary>
        private static void Select(ComboBox comboBox, int id)
        {
            comboBox.SelectedIndex = -1;
            for (int i = 0; i < comboBox.Items.Count; i++)
            {
                if (((Choice)comboBox.Items[i]).ID == id)
                {
                    comboBox.SelectedIndex = i;
                    return;
                }
            }
        }

        private static int SelectedID(ComboBox comboBox)
        {
            return comboBox.SelectedItem == null ? 0 : ((Choice)comboBox.SelectedItem).ID;
        }

        private void cmbWindow_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillElements();
            cmbElement.SelectedIndex = 0;
        }

        /// <summary>
        /// No element first, then the chosen window and its controls as the GUI map holds them.
        /// </summary>
        private void FillElements()
        {
            cmbElement.Items.Clear();
            cmbElement.Items.Add(new Choice(0, "(no element)"));
            if (uiElements == null || cmbWindow.SelectedItem == null)
                return;
            foreach (UIElement element in uiElements.ReturnElementCollection(SelectedID(cmbWindow)))
            {
                cmbElement.Items.Add(new Choice(element.ID, element.Name + " [" + element.ControlType.Replace("ControlType.", "") + "]"));
            }
        }

        /// <summary>
        /// Offers the operations of the chosen element's control type, keeping the current
        /// operation when it is still offered.
        /// </summary>
        private void cmbElement_SelectedIndexChanged(object sender, EventArgs e)
        {
            object operation = cmbOperation.SelectedItem;
            cmbOperation.Items.Clear();
            int elementId = SelectedID(cmbElement);
            if (elementId == 0)
                cmbOperation.Items.AddRange(NoElementActions);
            else
                cmbOperation.Items.AddRange(ReturnOperations(uiElements.ReturnUIElementType(SelectedID(cmbWindow), elementId)));
            if (operation != null && cmbOperation.Items.Contains(operation))
                cmbOperation.SelectedItem = operation;
            else if (cmbOperation.Items.Count > 0)
                cmbOperation.SelectedIndex = 0;
        }

        /// <summary>
        /// The control type's operations, then the checks that FormatActionNode describes for it:
        /// CheckWindowState only for windows, CheckValue only for controls that hold a value.
        /// Empty for a control type the step text does not know.
        /// </summary>
        private object[] ReturnOperations(string controlType)
        {
            ArrayList operations = new ArrayList();
            string type = controlType.Replace("ControlType.", "");
            if (type == "List")
                type = "DataGrid";
            foreach (string[] entry in ElementActions)
            {
                if (entry[0] != type)
                    continue;
                for (int i = 1; i < entry.Length; i++)
                    operations.Add(entry[i]);
                foreach (string check in CheckActions)
                {
                    if (check == "CheckWindowState" && type != "Window")
                        continue;
                    if (check == "CheckValue" && Array.IndexOf(ValueTypes, type) < 0)
                        continue;
                    operations.Add(check);
                }
            }
            return operations.ToArray();
        }

        /// <summary>
        /// Raises ActionUpdated with the chosen step. With no element both IDs are 0, as NodeInsert
        /// makes them.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            if (cmbOperation.SelectedItem == null || ActionUpdated == null)
                return;
            int elementId = SelectedID(cmbElement);
            int windowId = elementId == 0 ? 0 : SelectedID(cmbWindow);
            ActionUpdated(new ActionNode(elementId, windowId, (string)cmbOperation.SelectedItem, txtValue.Text));
        }
    }
}
