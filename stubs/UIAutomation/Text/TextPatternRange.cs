// Stand-in for UI Automation (see ../Identifiers.cs): no control here supports TextPattern, so a
// text range is never handed out; its members throw as for a pattern an element lacks.
namespace System.Windows.Automation.Text
{
    public class TextPatternRange
    {
        TextPatternRange() { }

        public string GetText(int maxLength) { throw BasePattern.Unsupported(); }

        public TextPatternRange FindText(string text, bool backward, bool ignoreCase) { throw BasePattern.Unsupported(); }

        public void Select() { throw BasePattern.Unsupported(); }
    }
}
