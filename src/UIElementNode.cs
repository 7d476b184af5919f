using System;
using System.Windows.Forms;
using System.Xml;
namespace OBVANIA.Net.Tester
{
	/// <summary>
	/// A tree node built from one captured element in XML. All values are kept as the strings found
	/// in the file except ID and WindowID.
	/// </summary>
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
		/// Every listed attribute must be present. A missing one throws a null reference, and a
		/// non-integer ID or WindowID throws in int.Parse.
		/// </summary>
		public UIElementNode(XmlNode xmlnode)
		{
			ID = int.Parse(xmlnode.Attributes.GetNamedItem("ID").Value);
			ClassName = xmlnode.Attributes.GetNamedItem("ClassName").Value;
			ControlType = xmlnode.Attributes.GetNamedItem("ControlType").Value;
			AutomationId = xmlnode.Attributes.GetNamedItem("AutomationId").Value;
			LocalizedControlType = xmlnode.Attributes.GetNamedItem("LocalizedControlType").Value;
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
			// The selected image is set to the same icon so that selecting the node does not
			// switch it to the tree's default image.
			this.SelectedImageIndex = this.ImageIndex;
		}

		///<summary>
		///Return the Image Index to be associated with tree node
		///</summary>
		///<param name="elementtype">UI element type</param>
		///<return>index of the imagelist associated with tree node</return>
		private int ReturnImageIndex(string elementtype)
		{
			// Matches the string form "ControlType.X" exactly. The returned numbers are positions
			// in the tree's image list, so reordering that list changes the icons.
			if(elementtype == "ControlType.Window")
			{
				return 0;
			}
			else if(elementtype == "ControlType.Button")
			{
				return 1;
			}
			else if(elementtype == "ControlType.Hyperlink")
			{
				return 9;
			}
			else if(elementtype == "ControlType.CheckBox")
			{
				return 2;
			}
			else if(elementtype == "ControlType.ComboBox")
			{
				return 4;
			}
			else if(elementtype == "ControlType.List" || elementtype== "ControlType.DataGrid")
			{
				return 3;
			}
			else if(elementtype == "ControlType.Edit")
			{
				return 24;
			}
			else if(elementtype == "ControlType.Spinner")
			{
				return 16;
			}
			else if(elementtype == "ControlType.MenuBar")
			{
				return 13;
			}
			else if(elementtype == "ControlType.RadioButton")
			{
				return 19;
			}
			else if(elementtype == "ControlType.Document")
			{
				return 20;
			}
			else if(elementtype == "ControlType.Tab")
			{
				return 23;
			}
			else if(elementtype == "ControlType.Tree")
			{
				return 29;
			}
			else if(elementtype == "ControlType.Slider")
			{
				return 28;
			}
			// Unlisted types fall back to the Window icon.
			return 0; // index zero corresponds to Window

		}
	}
}
