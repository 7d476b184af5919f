/*
 * Builds a tree node for one UI element from an XML element's attributes. The XML constructor
 * copies each attribute into a public field and puts the Name attribute in the node's Text. It
 * then picks an image index from the ControlType string and uses the same index for the selected
 * image, so the node shows one image whether selected or not.
 */
using System;
using System.Windows.Forms;
using System.Xml;
namespace OBVANIA.Net.Tester
{
	public class UIElementNode:TreeNode
	{
		public int ID;
		public string ClassName;
		public string ControlType;
		public string AutomationId;
		public string LocalizedControlType;
		public string IsPassword;
		public string IsControlElement;
		public string IsContentElement;
		public string AccessKey;
		public string AcceleratorKey;
		public string HelpText;
		public int WindowID;
		public UIElementNode()
		{
		}
		/// <summary>
		/// Every attribute read here must exist. GetNamedItem returns null for a missing one, and
		/// reading Value on it throws NullReferenceException. ID and WindowID must also hold
		/// integers, or int.Parse throws FormatException.
		/// </summary>
		public UIElementNode(XmlNode xmlnode)
		{
			ID = int.Parse(xmlnode.Attributes.GetNamedItem("ID").Value);
			ClassName = xmlnode.Attributes.GetNamedItem("ClassName").Value;
			ControlType = xmlnode.Attributes.GetNamedItem("ControlType").Value;
			AutomationId = xmlnode.Attributes.GetNamedItem("AutomationId").Value;
			LocalizedControlType = xmlnode.Attributes.GetNamedItem("LocalizedControlType").Value;
			// Name is stored as the node's Text, which the tree displays and
			// UIElementProperties.Name returns.
			this.Text = xmlnode.Attributes.GetNamedItem("Name").Value;
			IsPassword = xmlnode.Attributes.GetNamedItem("IsPassword").Value;
			IsControlElement = xmlnode.Attributes.GetNamedItem("IsControlElement").Value;
			IsContentElement = xmlnode.Attributes.GetNamedItem("IsContentElement").Value;
			AccessKey = xmlnode.Attributes.GetNamedItem("AccessKey").Value;
			AcceleratorKey = xmlnode.Attributes.GetNamedItem("AcceleratorKey").Value;
			HelpText = xmlnode.Attributes.GetNamedItem("HelpText").Value;           
			WindowID = int.Parse(xmlnode.Attributes.GetNamedItem("WindowID").Value);
			//set to the appropriate image index in the image list
			ImageIndex = this.ReturnImageIndex(ControlType);
			this.SelectedImageIndex = this.ImageIndex;
		}

		///<summary>
		///Return the Image Index to be associated with tree node
		///</summary>
		///<param name="elementtype">UI element type</param>
		///<return>index of the imagelist associated with tree node</return>
		private int ReturnImageIndex(string elementtype)
		{
			// Matching is exact and case-sensitive against the full "ControlType." string. For
			// example, "ControlType.Button" yields Icons.Button, while plain "Button" falls
			// through to the default.
			if(elementtype == "ControlType.Window")
			{
				return (int)Icons.Windows;
			}
			else if(elementtype == "ControlType.Button")
			{
				return (int)Icons.Button;
			}
			else if(elementtype == "ControlType.Hyperlink")
			{
				return (int)Icons.Referal;
			}
			else if(elementtype == "ControlType.CheckBox")
			{
				return (int)Icons.CheckBox;
			}
			else if(elementtype == "ControlType.ComboBox")
			{
				return (int)Icons.FormTextBox;
			}
			else if(elementtype == "ControlType.List" || elementtype== "ControlType.DataGrid")
			{
				return (int)Icons.SelectList;
			}
			else if(elementtype == "ControlType.Edit")
			{
				return (int)Icons.TextFile;
			}
			else if(elementtype == "ControlType.Spinner")
			{
				return (int)Icons.OriginalFileRestore;
			}
			else if(elementtype == "ControlType.MenuBar")
			{
				return (int)Icons.AssemblyGroup;
			}
			else if(elementtype == "ControlType.RadioButton")
			{
				return (int)Icons.RadioButton;
			}
			else if(elementtype == "ControlType.Document")
			{
				return (int)Icons.OriginalFile;
			}
			else if(elementtype == "ControlType.Tab")
			{
				return (int)Icons.Tab;
			}
			else if(elementtype == "ControlType.Tree")
			{
				return (int)Icons.TreeView;
			}
			else if(elementtype == "ControlType.Slider")
			{
				return (int)Icons.Property;
			}
			// Any other value, including null or empty, gets the same image as ControlType.Window.
			return (int)Icons.Windows;

		}
	}
}
