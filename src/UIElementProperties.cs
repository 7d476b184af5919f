/*
 * Gives a read-only view of one UIElementNode. Each getter reads the node's field at call time, so
 * later changes to the node show through. Name comes from the node's Text. ID and WindowID are not
 * exposed.
 */
using System.Windows.Forms;
namespace OBVANIA.Net.Tester
{
	public class UIElementProperties
	{
		private UIElementNode uiElementNode;
		public string Name
		{
			get
			{
				return uiElementNode.Text;
			}
		}
		public string ClassName
		{
			get
			{
				return uiElementNode.ClassName;
			}
		}

		public string ControlType
		{
			get
			{
				return uiElementNode.ControlType;
			}
		}

		public string AutomationId
		{
			get
			{
				return uiElementNode.AutomationId;
			}
		}
		public string LocalizedControlType
		{
			get
			{
				return uiElementNode.LocalizedControlType;
			}
		}
		public string IsPassword
		{
			get
			{
				return uiElementNode.IsPassword;
			}
		}
		public string IsControlElement
		{
			get
			{
				return uiElementNode.IsControlElement;
			}
		}
		public string IsContentElement
		{
			get
			{
				return uiElementNode.IsContentElement;
			}
		}
		public string AccessKey
		{
			get
			{
				return uiElementNode.AccessKey;
			}
		}
		public string AcceleratorKey
		{
			get
			{
				return uiElementNode.AcceleratorKey;
			}
		}
		public string HelpText
		{
			get
			{
				return uiElementNode.HelpText;
			}
		}
		/// <summary>
		/// The node is kept as given, not copied. A null node makes every getter throw
		/// NullReferenceException.
		/// </summary>
		public UIElementProperties(UIElementNode uielementnode)
		{
			this.uiElementNode = uielementnode;
		}

	}
}
