/*
 * Keeps a two-level XML catalogue of UI Automation elements: the root's children are windows, and
 * each window's children are the controls recorded inside it. New IDs come from a TotalElement
 * counter on the root that windows and controls share. ReturnNewElementID only ever raises this
 * counter, so a new ID never repeats one handed out before. ReturnWindowID, then ReturnElementID
 * with its result, find an AutomationElement by eight of its properties, or append a new node and
 * save the file. The other methods read, update or remove nodes by those IDs. UpdateInnerText and
 * SetWindowBoundingRectangle change only the in-memory document until some later save.
 */
using System;
using System.Windows.Automation;
using System.Xml;
using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    /// <summary>
    /// The object is itself the XmlDocument. Every method walks DocumentElement.ChildNodes, so a
    /// root element must be loaded before any lookup.
    /// </summary>
    public class UIElements:XmlDocument
    {
        /// <summary>
        /// Set only by the file-name constructor, so each save writes back to the file that was
        /// loaded.
        /// </summary>
        string UIElementFileName = string.Empty;

        /// <summary>
        /// Leaves the document empty and the file name unset, so DocumentElement is null and the
        /// lookup methods cannot run until content is loaded.
        /// </summary>
        public UIElements()
        {
        }

        /// <summary>
        /// Writes the whole in-memory document over the file, including the current TotalElement
        /// counter. The adding and removing methods call this straight after each change.
        /// </summary>
        public void SaveUIElementToFile()
        {
            this.Save(UIElementFileName);
        }

        public UIElements(string FileName)
        {
            this.UIElementFileName = FileName;
            // Load replaces any content. The loaded root needs an integer TotalElement attribute,
            // and every node needs an integer ID attribute, for the other methods to work.
            this.Load(UIElementFileName);
        }

        /// <summary>
        /// Checks ElementID against the top-level window nodes first, so passing a window's own ID
        /// as ElementID returns that window's type. Otherwise it searches the children of the
        /// window whose ID equals WindowID, and it returns an empty string when nothing matches.
        /// Every node visited must carry an ID attribute that Int32.Parse accepts, or the call
        /// throws.
        /// </summary>
        public string ReturnUIElementType(int WindowID, int ElementID)
        {
            foreach (XmlNode node in this.DocumentElement.ChildNodes)
            {
                if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == ElementID)
                {
                    return node.Attributes.GetNamedItem("ControlType").Value;
                }

                else if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == WindowID)
                {
                    // Scanning doesn't stop at this window: if the element is not under it, the
                    // outer loop goes on to later top-level nodes.
                    foreach (XmlNode Childnode in node.ChildNodes)
                    {
                        if (Int32.Parse(Childnode.Attributes.GetNamedItem("ID").Value) == ElementID)
                        {
                            return Childnode.Attributes.GetNamedItem("ControlType").Value;
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Follows the same search order as ReturnUIElementType but builds a UIElement from the
        /// node's attributes, and returns null when no node matches.
        /// </summary>
        public UIElement ReturnUIElement(int WindowID, int ElementID)
        {
            foreach (XmlNode node in this.DocumentElement.ChildNodes)
            {
                if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == ElementID)
                {
                    // For a matched window node, its own Name is passed both as the fourth and as
                    // the last argument.
                    return new UIElement(node.Attributes.GetNamedItem("AutomationId").Value, Int32.Parse(node.Attributes.GetNamedItem("ID").Value), Int32.Parse(node.Attributes.GetNamedItem("WindowID").Value), node.Attributes.GetNamedItem("Name").Value, node.Attributes.GetNamedItem("ControlType").Value, node.Attributes.GetNamedItem("Name").Value);
                }

                else if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == WindowID)
                {
                    foreach (XmlNode Childnode in node.ChildNodes)
                    {
                        if (Int32.Parse(Childnode.Attributes.GetNamedItem("ID").Value) == ElementID)
                        {
                            // The last argument is the parent window's Name, not the child's.
                            return new UIElement(Childnode.Attributes.GetNamedItem("AutomationId").Value, Int32.Parse(Childnode.Attributes.GetNamedItem("ID").Value), Int32.Parse(Childnode.Attributes.GetNamedItem("WindowID").Value), Childnode.Attributes.GetNamedItem("Name").Value, Childnode.Attributes.GetNamedItem("ControlType").Value, node.Attributes.GetNamedItem("Name").Value);
                        }
                    }
                }

            }
            return null;
        }

        /// <summary>
        /// Removing a window node takes its whole subtree of controls with it. Returns false and
        /// leaves the file untouched when no ID matches.
        /// </summary>
        public bool RemoveUIElement(int WindowID, int ElementID)
        {
            foreach (XmlNode node in this.DocumentElement.ChildNodes)
            {
                if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == ElementID)
                {
                    // The method returns right after removing, so the foreach never goes on over a
                    // child list it has just changed. TotalElement is not lowered, so the removed
                    // ID is not handed out again.
                    this.DocumentElement.RemoveChild(node);
                    SaveUIElementToFile();
                    return true;
                }

                else if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == WindowID)
                {
                    foreach (XmlNode Childnode in node.ChildNodes)
                    {
                        if (Int32.Parse(Childnode.Attributes.GetNamedItem("ID").Value) == ElementID)
                        {
                            node.RemoveChild(Childnode);
                            SaveUIElementToFile();
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the window first, then its children in document order. For example, window 3
        /// holding controls 5 and 8 gives UIElements for 3, 5 and 8.
        /// </summary>
        public System.Collections.ArrayList ReturnElementCollection(int WindowID)
        {
            System.Collections.ArrayList elements = new System.Collections.ArrayList();
            foreach (XmlNode node in this.DocumentElement.ChildNodes)
            {
                
                if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == WindowID)
                {
                    elements.Add(new UIElement(node.Attributes.GetNamedItem("AutomationId").Value, Int32.Parse(node.Attributes.GetNamedItem("ID").Value), Int32.Parse(node.Attributes.GetNamedItem("WindowID").Value), node.Attributes.GetNamedItem("Name").Value, node.Attributes.GetNamedItem("ControlType").Value, node.Attributes.GetNamedItem("Name").Value));
                    foreach (XmlNode Childnode in node.ChildNodes)
                    {
                        elements.Add(new UIElement(Childnode.Attributes.GetNamedItem("AutomationId").Value, Int32.Parse(Childnode.Attributes.GetNamedItem("ID").Value), Int32.Parse(Childnode.Attributes.GetNamedItem("WindowID").Value), Childnode.Attributes.GetNamedItem("Name").Value, Childnode.Attributes.GetNamedItem("ControlType").Value, node.Attributes.GetNamedItem("Name").Value));
                    }
                    // Only the first window with this ID is used. An unknown WindowID gives an
                    // empty list, not null.
                    break;
                }
            }
            return elements;
        }


        public XmlNode ReturnElementXmlNode(XmlNode parentNode, AutomationElement automationElement)
        {
            return null;
        }

        /// <summary>
        /// A window matches when all eight compared attributes equal the live element's values as
        /// text. The booleans are compared in their ToString form. BoundingRectangle, AccessKey,
        /// AcceleratorKey and HelpText are not compared, so a moved or resized window still matches
        /// its node. Only top-level nodes are searched.
        /// </summary>
        public int ReturnWindowID(AutomationElement automationElement)
        {
            foreach (XmlNode parentNode in this.DocumentElement.ChildNodes)
            {
                if (parentNode.Attributes.GetNamedItem("ClassName").Value == automationElement.Current.ClassName)
                {
                    if (parentNode.Attributes.GetNamedItem("ControlType").Value == automationElement.Current.ControlType.ProgrammaticName)
                    {
                        if (parentNode.Attributes.GetNamedItem("AutomationId").Value == automationElement.Current.AutomationId)
                        {
                            if (parentNode.Attributes.GetNamedItem("LocalizedControlType").Value == automationElement.Current.ControlType.LocalizedControlType)
                            {
                                if (parentNode.Attributes.GetNamedItem("Name").Value == automationElement.Current.Name)
                                {
                                    if (parentNode.Attributes.GetNamedItem("IsPassword").Value == automationElement.Current.IsPassword.ToString())
                                    {
                                        if (parentNode.Attributes.GetNamedItem("IsControlElement").Value == automationElement.Current.IsControlElement.ToString())
                                        {
                                            if (parentNode.Attributes.GetNamedItem("IsContentElement").Value == automationElement.Current.IsContentElement.ToString())
                                            {
                                                return Int32.Parse(parentNode.Attributes.GetNamedItem("ID").Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

            }
            // No stored window matched, so the live element is recorded as a new window with a
            // freshly raised ID.
            string WindowID = ReturnNewElementID();

            XmlElement element = this.CreateElement("Element");
            element.SetAttribute("ID", WindowID);
            // A window's WindowID is its own ID. Controls added by ReturnElementID instead copy
            // their parent window's ID.
            element.SetAttribute("WindowID", WindowID);
            element.SetAttribute("ClassName", automationElement.Current.ClassName);
            element.SetAttribute("ControlType", automationElement.Current.ControlType.ProgrammaticName);
            element.SetAttribute("Culture", "");
            element.SetAttribute("AutomationId", automationElement.Current.AutomationId);
            element.SetAttribute("LocalizedControlType", automationElement.Current.ControlType.LocalizedControlType);
            element.SetAttribute("Name", automationElement.Current.Name);
            element.SetAttribute("IsPassword", automationElement.Current.IsPassword.ToString());
            element.SetAttribute("IsControlElement", automationElement.Current.IsControlElement.ToString());
            element.SetAttribute("IsContentElement", automationElement.Current.IsContentElement.ToString());
            element.SetAttribute("AccessKey", automationElement.Current.AccessKey);
            element.SetAttribute("AcceleratorKey", automationElement.Current.AcceleratorKey);
            element.SetAttribute("HelpText", automationElement.Current.HelpText);
            // Written with the invariant culture so the separators don't depend on the machine.
            // ReturnWindowBoundingRectangle can then read the text back with Rect.Parse.
            element.SetAttribute("BoundingRectangle", automationElement.Current.BoundingRectangle.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // Appended at root level and saved at once. The save also persists the TotalElement
            // value that ReturnNewElementID just raised.
            this.DocumentElement.AppendChild(element);
            this.SaveUIElementToFile();

            return Int32.Parse(WindowID);
        }

        /// <summary>
        /// Raises TotalElement by one and returns the new value as text; for example, "7" becomes
        /// "8" and "8" is returned. The change is only in memory until the next
        /// SaveUIElementToFile. The root must carry an integer TotalElement attribute.
        /// </summary>
        private string ReturnNewElementID()
        {
            int ID = Int32.Parse(this.DocumentElement.Attributes.GetNamedItem("TotalElement").Value);
            ID++;
            this.DocumentElement.Attributes.GetNamedItem("TotalElement").Value = ID.ToString();
            return ID.ToString();
        }
        /// <summary>
        /// WindowID must name an existing top-level node, normally one returned by ReturnWindowID.
        /// Otherwise window stays null and the loop over its children throws
        /// NullReferenceException. Only that window's children are compared, on the same eight
        /// attributes that ReturnWindowID uses.
        /// </summary>
        public int ReturnElementID(int WindowID, AutomationElement automationElement)
        {
            XmlNode window=null;
            foreach (XmlNode parentNode in this.DocumentElement.ChildNodes)
            {
                if(Int32.Parse(parentNode.Attributes.GetNamedItem("ID").Value)==WindowID)
                {
                    window = parentNode;
                    break;
                }
            }
            
            foreach (XmlNode node in window.ChildNodes)
            {
                if (node.Attributes.GetNamedItem("ClassName").Value == automationElement.Current.ClassName)
                {
                    if (node.Attributes.GetNamedItem("ControlType").Value == automationElement.Current.ControlType.ProgrammaticName)
                    {
                        if (node.Attributes.GetNamedItem("AutomationId").Value == automationElement.Current.AutomationId)
                        {
                            if (node.Attributes.GetNamedItem("LocalizedControlType").Value == automationElement.Current.ControlType.LocalizedControlType)
                            {
                                if (node.Attributes.GetNamedItem("Name").Value == automationElement.Current.Name)
                                {
                                    if (node.Attributes.GetNamedItem("IsPassword").Value == automationElement.Current.IsPassword.ToString())
                                    {
                                        if (node.Attributes.GetNamedItem("IsControlElement").Value == automationElement.Current.IsControlElement.ToString())
                                        {
                                            if (node.Attributes.GetNamedItem("IsContentElement").Value == automationElement.Current.IsContentElement.ToString())
                                            {
                                                return Int32.Parse(node.Attributes.GetNamedItem("ID").Value);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Draws from the same counter as windows, so a new control ID never equals any ID
            // already allocated to a window or a control.
            string ElementID = ReturnNewElementID();

            XmlElement element = this.CreateElement("Element");
            element.SetAttribute("ID", ElementID);
            element.SetAttribute("WindowID", window.Attributes.GetNamedItem("ID").Value);
            element.SetAttribute("ClassName", automationElement.Current.ClassName);
            element.SetAttribute("ControlType", automationElement.Current.ControlType.ProgrammaticName);
            element.SetAttribute("Culture", "");
            element.SetAttribute("AutomationId", automationElement.Current.AutomationId);
            element.SetAttribute("LocalizedControlType", automationElement.Current.ControlType.LocalizedControlType);
            element.SetAttribute("Name", automationElement.Current.Name);
            element.SetAttribute("IsPassword", automationElement.Current.IsPassword.ToString());
            element.SetAttribute("IsControlElement", automationElement.Current.IsControlElement.ToString());
            element.SetAttribute("IsContentElement", automationElement.Current.IsContentElement.ToString());
            element.SetAttribute("AccessKey", automationElement.Current.AccessKey);
            element.SetAttribute("AcceleratorKey", automationElement.Current.AcceleratorKey);
            element.SetAttribute("HelpText", automationElement.Current.HelpText);
            element.SetAttribute("BoundingRectangle", automationElement.Current.BoundingRectangle.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // Only control nodes get an InnerText attribute; window nodes have none.
            // ReturnInnerText reads this attribute and UpdateInnerText sets it.
            element.SetAttribute("InnerText", "");

            window.AppendChild(element);
            this.SaveUIElementToFile();

            return Int32.Parse(ElementID);
        }

        /// <summary>
        /// The window must exist, or the second loop throws. Only its children are searched, and
        /// IDs are compared as text: ElementID 8 matches "8" but not "08", unlike the Int32.Parse
        /// comparisons elsewhere. Returns an empty string when no child matches.
        /// </summary>
        public string ReturnInnerText(int WindowID,int ElementID)
        {
            string InnerText = "";
            XmlNode Window = null;
            foreach (XmlNode node in this.DocumentElement.ChildNodes)
            {
                if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == WindowID)
                {
                    Window = node;
                    break;
                }
            }
            foreach (XmlNode node in Window.ChildNodes)
            {
                if (node.Attributes.GetNamedItem("ID").Value == ElementID.ToString())
                {
                    InnerText = node.Attributes.GetNamedItem("InnerText").Value;
                    return InnerText;
                }
            }
            return InnerText;
        }
        /// <summary>
        /// Changes only the in-memory document. The new text reaches the file only when a later
        /// call saves, and nothing changes if no child has this ID. The window must exist, or the
        /// second loop throws.
        /// </summary>
        public void UpdateInnerText(int WindowID,int ElementID,string InnerText)
        {
            XmlNode Window = null;
            foreach (XmlNode node in this.DocumentElement.ChildNodes)
            {
                if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == WindowID)
                {
                    Window = node;
                    break;
                }
            }
            // Each child is cast to XmlElement, so a child that is not an element, such as a
            // comment node, makes the foreach throw InvalidCastException.
            foreach (XmlElement node in Window.ChildNodes)
            {
                if (node.GetAttribute("ID") == ElementID.ToString())
                {
                    node.SetAttribute("InnerText", InnerText);
                    break;
                }
            }
        }
        /// <summary>
        /// Searches only top-level nodes and returns Rect.Empty for an unknown WindowID. The stored
        /// text must be in the invariant form written by ReturnWindowID or
        /// SetWindowBoundingRectangle.
        /// </summary>
        public System.Windows.Rect ReturnWindowBoundingRectangle(int WindowID)
        {
            foreach (XmlNode node in this.DocumentElement.ChildNodes)
            {
                if (Int32.Parse(node.Attributes.GetNamedItem("ID").Value) == WindowID)
                {
                    return System.Windows.Rect.Parse(node.Attributes.GetNamedItem("BoundingRectangle").Value);
                }
            }
            return System.Windows.Rect.Empty;
        }
        /// <summary>
        /// Updates the in-memory document only and does nothing for an unknown WindowID.
        /// GetAttribute returns an empty string when ID is missing, and Int32.Parse throws on it.
        /// </summary>
        public void SetWindowBoundingRectangle(int WindowID, System.Windows.Rect BoundingRectangle)
        {
            foreach (XmlElement node in this.DocumentElement.ChildNodes)
            {
                if (Int32.Parse(node.GetAttribute("ID")) == WindowID)
                {
                    node.SetAttribute("BoundingRectangle",BoundingRectangle.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    break;
                }
            }
        }

    }
}
