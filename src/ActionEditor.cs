using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    public class ActionEditor : UserControl
    {
        public delegate void ActionEditorEventHandler(ActionNode actionNode);
        public event ActionEditorEventHandler ActionUpdated;
        public UIElements uiElements;
        public ImageList IconList;
        public string[] CheckActions = new string[0];

        public void UpdateActionEditor(ActionNode actionNode)
        {
        }
    }
}
