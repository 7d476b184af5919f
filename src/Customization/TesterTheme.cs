// The tester's own dock theme: the plainest DockPanelSuite theme that shows tool windows and documents.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace OBVANIA.Net.Tester.Customization
{
    ///<summary>
    /// Plain dock theme: a caption with text and close button on tool windows, flat tabs on documents
    /// (close button on the active one). Auto-hide strips and drag indicators are drawn empty.
    ///</summary>
    public class TesterTheme : ThemeBase
    {
        ///<summary>Fills all eleven factories of the Extender.</summary>
        public TesterTheme()
        {
            // Factories keeps no state, so one instance fills every slot; each Create call still
            // returns a new object.
            Factories f = new Factories();
            Extender.DockPaneCaptionFactory = f;
            Extender.DockPaneStripFactory = f;
            Extender.AutoHideStripFactory = f;
            Extender.AutoHideWindowFactory = f;
            Extender.DockWindowFactory = f;
            Extender.DockPaneSplitterControlFactory = f;
            Extender.WindowSplitterControlFactory = f;
            Extender.DockOutlineFactory = f;
            Extender.DockIndicatorFactory = f;
            Extender.PaneIndicatorFactory = f;
            Extender.PanelIndicatorFactory = f;
        }

        ///<summary>Draws a close button: its bitmap and a frame, so the blank placeholder art stays visible.</summary>
        internal static void DrawButton(Graphics g, Image image, Rectangle r)
        {
            if (image != null)
            {
                // Integer division centres the image, so a 10-pixel image in a 16-pixel box starts
                // 3 pixels in.
                g.DrawImage(image, r.X + (r.Width - image.Width) / 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
            }
            // Width and height are reduced by one because DrawRectangle outlines one pixel beyond
            // the given size; this keeps the frame inside r.
            g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
        }
    }

    ///<summary>One object serving as all eleven factories; the library's own classes are used where they are instantiable.</summary>
    internal class Factories : DockPanelExtender.IDockPaneCaptionFactory, DockPanelExtender.IDockPaneStripFactory,
        DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory, DockPanelExtender.IDockWindowFactory,
        DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IWindowSplitterControlFactory,
        DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IDockIndicatorFactory,
        DockPanelExtender.IPaneIndicatorFactory, DockPanelExtender.IPanelIndicatorFactory
    {
        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new Caption(pane); }
        public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new Strip(pane); }
        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new AutoHideStrip(panel); }
        public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new DockPanel.AutoHideWindowControl(panel); }
        public DockWindow CreateDockWindow(DockPanel panel, DockState state) { return new Window(panel, state); }
        public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new DockPane.SplitterControlBase(pane); }
        /// <summary>
        /// Two CreateSplitterControl overloads serve two interfaces and differ only in parameter
        /// type; here the host is not used.
        /// </summary>
        public SplitterBase CreateSplitterControl(ISplitterHost host) { return new SplitterBase(); }
        public DockOutlineBase CreateDockOutline() { return new Outline(); }
        public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) { return new DockPanel.DockDragHandler.DockIndicator(handler); }
        /// <summary>
        /// A new indicator is made on each call, and the theme and style arguments are ignored.
        /// </summary>
        public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new Indicator(); }
        public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new Indicator(); }
    }

    ///<summary>Tool window caption: the pane's caption text and a close button on the right.</summary>
    internal class Caption : DockPaneCaptionBase
    {
        public Caption(DockPane pane) : base(pane) { }

        private Rectangle CloseBounds
        {
            // The close box is a square inset 2 pixels from the top, its left edge Height pixels
            // from the right: at width 200 and height 21 it covers x 179 to 195 and y 2 to 18.
            get { return new Rectangle(Width - Height, 2, Height - 4, Height - 4); }
        }

        protected override int MeasureHeight()
        {
            // The caption is the font height plus 4 pixels above and below; CloseBounds scales
            // with this height.
            return Font.Height + 8;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.Control);
            Color text = DockPane.IsActivated ? SystemColors.ActiveCaptionText : SystemColors.ControlText;
            // The text area runs from x 4 to Width - Height - 2, ending just left of the close
            // box, so a long caption ends in an ellipsis rather than under the button.
            Rectangle r = new Rectangle(4, 0, Width - Height - 6, Height);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, r, text, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            IDockContent content = DockPane.ActiveContent;
            if (content != null && content.DockHandler.CloseButtonVisible)
            {
                // CloseButton picks the enabled or disabled art, while CloseButtonVisible decides
                // whether anything is drawn at all.
                TesterTheme.DrawButton(e.Graphics, content.DockHandler.CloseButton ? Resources.DockPaneCaption_CloseEnabled : Resources.DockPaneCaption_CloseDisabled, CloseBounds);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            IDockContent content = DockPane.ActiveContent;
            // A left click inside the box returns before base.OnMouseDown even when the button is
            // disabled, so that click is not handled any further.
            if (e.Button == MouseButtons.Left && CloseBounds.Contains(e.Location) && content != null)
            {
                if (content.DockHandler.CloseButton && content.DockHandler.CloseButtonVisible)
                {
                    DockPane.CloseActiveContent();
                }
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnRefreshChanges()
        {
            // The caption only repaints, because OnPaint reads every value it draws afresh.
            Invalidate();
        }
    }

    ///<summary>Tab strip: flat tabs side by side; the active document tab carries a close button.</summary>
    internal class Strip : DockPaneStripBase
    {
        public Strip(DockPane pane) : base(pane)
        {
            // All drawing happens in OnPaint and is repeated on every resize.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }

        private bool IsDocument
        {
            get { return Appearance == DockPane.AppearanceStyle.Document; }
        }

        private bool HasClose(int i)
        {
            IDockContent c = Tabs[i].Content;
            // Only the active tab of a document pane whose content allows a visible close button
            // gets a close box; tool window tabs never do, since the caption carries theirs.
            return IsDocument && c == DockPane.ActiveContent && c.DockHandler.CloseButtonVisible;
        }

        private Rectangle TabBounds(int index)
        {
            int x = 0;
            for (int i = 0; i < Tabs.Count; i++)
            {
                // Widths are summed from the first tab on every call, so positions shift when the
                // active tab changes: with 40 and 60 pixels of text on a 21-pixel strip and the
                // first tab active, it spans 0 to 73 and the second 73 to 145.
                int w = TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText, Font).Width + 12 + (HasClose(i) ? Height : 0);
                if (i == index)
                {
                    return new Rectangle(x, 0, w, Height);
                }
                x += w;
            }
            // An index outside the tabs, including -1 from IndexOf for a tab not listed, gets an
            // empty rectangle.
            return Rectangle.Empty;
        }

        private Rectangle CloseBounds(Rectangle tab)
        {
            // The close box is a square inset 3 pixels at the tab's right end; on a 21-pixel strip
            // it is 15 pixels wide and starts 20 pixels before the tab's right edge.
            return new Rectangle(tab.Right - Height + 1, 3, Height - 6, Height - 6);
        }

        protected override int MeasureHeight()
        {
            // A tool window pane with a single tab gets zero height, so only the caption names it;
            // a document pane always keeps room for its tabs.
            return IsDocument || Tabs.Count > 1 ? Font.Height + 8 : 0;
        }

        /// <summary>
        /// Tabs are laid out from x 0 with no scrolling, so this method has nothing to do.
        /// </summary>
        protected override void EnsureTabVisible(IDockContent content)
        {
        }

        protected override int HitTest(Point point)
        {
            // The first tab whose bounds hold the point wins; empty strip space right of the last
            // tab gives -1.
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (TabBounds(i).Contains(point))
                {
                    return i;
                }
            }
            return -1;
        }

        public override GraphicsPath GetOutline(int index)
        {
            GraphicsPath path = new GraphicsPath();
            // TabBounds is in strip coordinates, so the rectangle is converted to screen
            // coordinates for the outline.
            path.AddRectangle(RectangleToScreen(TabBounds(index)));
            return path;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            return TabBounds(Tabs.IndexOf(tab));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            for (int i = 0; i < Tabs.Count; i++)
            {
                IDockContent c = Tabs[i].Content;
                Rectangle r = TabBounds(i);
                // The active tab gets a window-coloured background; the others keep the control
                // colour from Clear.
                bool active = c == DockPane.ActiveContent;
                if (active)
                {
                    e.Graphics.FillRectangle(SystemBrushes.Window, r);
                }
                e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                // The text keeps 6 pixels on each side and, on the tab with a close box, leaves
                // the strip height free on the right, matching the width TabBounds adds.
                Rectangle text = new Rectangle(r.X + 6, 0, r.Width - 12 - (HasClose(i) ? Height : 0), Height);
                TextRenderer.DrawText(e.Graphics, c.DockHandler.TabText, Font, text, SystemColors.ControlText, TextFormatFlags.VerticalCenter);
                if (HasClose(i))
                {
                    TesterTheme.DrawButton(e.Graphics, c.DockHandler.CloseButton ? Resources.DockPaneStrip_CloseEnabled : Resources.DockPaneStrip_CloseDisabled, CloseBounds(r));
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            int index = HitTest(e.Location);
            // The close box counts only on a tab that has one; clicks anywhere else on a tab, or
            // off the tabs, go on to the base handler.
            if (e.Button == MouseButtons.Left && index != -1 && HasClose(index) && CloseBounds(TabBounds(index)).Contains(e.Location))
            {
                if (Tabs[index].Content.DockHandler.CloseButton)
                {
                    // A click on a disabled close box is used up without closing the tab.
                    TryCloseTab(index);
                }
                return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }

    ///<summary>
    /// Auto-hide strip: the theme offers no auto-hide button, so it takes no room and shows no tabs. It stays
    /// hidden, since Mono ignores its empty Region and it would otherwise cover the docked tool windows.
    ///</summary>
    internal class AutoHideStrip : AutoHideStripBase
    {
        public AutoHideStrip(DockPanel panel) : base(panel) { Visible = false; }
        protected override int MeasureHeight() { return 0; }
        /// <summary>
        /// No tab is ever reported under the pointer, since none is drawn.
        /// </summary>
        protected override IDockContent HitTest(Point point) { return null; }
        protected override Rectangle GetTabBounds(Tab tab) { return Rectangle.Empty; }
    }

    ///<summary>Dock window: the library's, whose constructor is only open to subclasses.</summary>
    internal class Window : DockWindow
    {
        public Window(DockPanel panel, DockState state) : base(panel, state) { }
    }

    ///<summary>Drag outline: drawn nowhere.</summary>
    internal class Outline : DockOutlineBase
    {
        protected override void OnShow() { }
        protected override void OnClose() { }
    }

    ///<summary>Drag indicator without art: never a drop target.</summary>
    internal class Indicator : Control, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator
    {
        /// <summary>
        /// Zero size keeps the indicator from taking room, and its path stays empty for the life of
        /// the instance.
        /// </summary>
        public Indicator() { Size = Size.Empty; }
        public GraphicsPath DisplayingGraphicsPath { get; } = new GraphicsPath();
        public DockStyle Status { get; set; }
        public DockStyle HitTest(Point pt) { return DockStyle.None; }
    }
}
