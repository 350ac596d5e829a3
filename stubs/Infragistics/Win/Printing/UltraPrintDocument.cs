// Part of the Infragistics stand-in: a PrintDocument with header and footer sections; subclasses draw the body of each page.
using System.Drawing;
using System.Drawing.Printing;

namespace Infragistics.Win.Printing
{
    public abstract class UltraPrintDocument : PrintDocument
    {
        private readonly PageSection mHeader = new PageSection();
        private readonly PageSection mFooter = new PageSection();
        private int mPage;

        public PageSection Header { get { return mHeader; } }
        public PageSection Footer { get { return mFooter; } }

        /// <summary>Page number in the current print run (1-based).</summary>
        protected int PageNumber { get { return mPage; } }

        protected override void OnBeginPrint(PrintEventArgs e)
        {
            mPage = 0;
            base.OnBeginPrint(e);
            BeginDocument();
        }

        protected override void OnPrintPage(PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            mPage++;
            Rectangle bounds = e.MarginBounds;
            int top = mHeader.Draw(e.Graphics, bounds, true, mPage);
            int bottom = mFooter.Draw(e.Graphics, bounds, false, mPage);
            Rectangle body = Rectangle.FromLTRB(bounds.Left, bounds.Top + top, bounds.Right, bounds.Bottom - bottom);
            e.HasMorePages = PrintBody(e.Graphics, body, mPage);
        }

        /// <summary>Prepares the content before the first page.</summary>
        protected virtual void BeginDocument()
        {
        }

        /// <summary>Draws one page's content; returns true when more pages follow.</summary>
        protected abstract bool PrintBody(Graphics g, Rectangle bounds, int page);
    }

    public class PageSection
    {
        private Appearance mAppearance;

        public string TextLeft { get; set; }
        public string TextCenter { get; set; }
        public string TextRight { get; set; }
        public int Height { get; set; }
        public Appearance Appearance { get { return mAppearance ?? (mAppearance = new Appearance()); } set { mAppearance = value; } }

        /// <summary>Draws the texts ("[Page #]" becomes the page number); returns the height used.</summary>
        internal int Draw(Graphics g, Rectangle bounds, bool top, int page)
        {
            if (string.IsNullOrEmpty(TextLeft) && string.IsNullOrEmpty(TextCenter) && string.IsNullOrEmpty(TextRight)) return Height;
            using (Font font = mAppearance == null ? new Font(FontFamily.GenericSansSerif, 9f) : mAppearance.FontData.CreateFont(new Font(FontFamily.GenericSansSerif, 9f)))
            {
                int h = System.Math.Max(Height, (int)font.GetHeight(g) + 6);
                Rectangle r = top ? new Rectangle(bounds.Left, bounds.Top, bounds.Width, h) : new Rectangle(bounds.Left, bounds.Bottom - h, bounds.Width, h);
                Color fore = mAppearance != null && !mAppearance.ForeColor.IsEmpty ? mAppearance.ForeColor : Color.Black;
                using (Brush b = new SolidBrush(fore))
                {
                    DrawText(g, TextLeft, font, b, r, StringAlignment.Near, page);
                    DrawText(g, TextCenter, font, b, r, StringAlignment.Center, page);
                    DrawText(g, TextRight, font, b, r, StringAlignment.Far, page);
                }
                return h;
            }
        }

        private static void DrawText(Graphics g, string text, Font font, Brush brush, Rectangle r, StringAlignment align, int page)
        {
            if (string.IsNullOrEmpty(text)) return;
            using (StringFormat f = new StringFormat { Alignment = align, LineAlignment = StringAlignment.Center })
            {
                // Only the [Page #] token is replaced in this stub; Infragistics also expands
                // other bracketed tokens in page sections, such as [Date Printed].
                g.DrawString(text.Replace("[Page #]", page.ToString()), font, brush, r, f);
            }
        }
    }
}
