/*
 * Paints the panel background as a translucent white fill framed by three nested one-pixel
 * borders, then copies the four 4x4 quadrants of a resource bitmap onto the panel's corners; the
 * bitmap is loaded once and reused on every paint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace osu.Helpers.Forms
{
    sealed class GlassGroupPanel : System.Windows.Forms.Panel
    {
        private Bitmap m_corner;
        public GlassGroupPanel()
        {
            BackColor = Color.FromArgb(128, 255, 255, 255);
            m_corner = osu.Properties.Resources.glasscorner;
        }

        protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
        {
            System.Drawing.Graphics g = e.Graphics;
            // SourceCopy makes the fill and strokes replace pixels, alpha included, instead of
            // blending with what lies beneath.
            g.CompositingMode = CompositingMode.SourceCopy;
            g.Clear(Color.FromArgb(191, 255, 255, 255));

            int w = Width;
            int h = Height;
            // Below 8 pixels the inset rectangles and corner stamps would overlap, so only the
            // fill is drawn.
            if (w < 8 || h < 8)
                return; //Paintception

            Pen white = new Pen(Color.FromArgb(223, 255, 255, 255));
            Pen black = new Pen(Color.FromArgb(191, 0, 0, 0));
            Pen light = new Pen(Color.FromArgb(128, 255, 255, 255));

            // Each border sits one pixel further in, and the -1, -3, -5 sizes keep each stroke
            // inside the panel.
            g.DrawRectangle(light, 0, 0, w-1, h-1);
            g.DrawRectangle(black, 1, 1, w-3, h-3);
            g.DrawRectangle(white, 2, 2, w-5, h-5);

            white.Dispose();
            black.Dispose();
            light.Dispose();

            // Each source quadrant goes to its matching corner, e.g. quadrant (4,0) lands at
            // (Width-4, 0).
            g.DrawImage(m_corner, new Rectangle(0, 0, 4, 4), new Rectangle(0, 0, 4, 4), GraphicsUnit.Pixel);
            g.DrawImage(m_corner, new Rectangle(Width - 4, 0, 4, 4), new Rectangle(4, 0, 4, 4), GraphicsUnit.Pixel);
            g.DrawImage(m_corner, new Rectangle(0, Height - 4, 4, 4), new Rectangle(0, 4, 4, 4), GraphicsUnit.Pixel);
            g.DrawImage(m_corner, new Rectangle(Width - 4, Height - 4, 4, 4), new Rectangle(4, 4, 4, 4), GraphicsUnit.Pixel);
        }
    }
}
