using System.Windows.Forms;

namespace OBVANIA.Net.Tester
{
    public class MainForm : Form
    {
        public ImageList IconList = new ImageList();
    }
}
