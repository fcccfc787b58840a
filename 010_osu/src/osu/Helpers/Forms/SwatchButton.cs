/*
 * Paints a button as a rounded block of a chosen colour, with a glass frame cut from a shared
 * bitmap and centred, shadowed text. Setting the colour or moving the mouse in or out only updates
 * a field and invalidates. OnPaint reads those fields and redraws everything, layering the frame a
 * second time while hovered.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using osu.Properties;

namespace osu.Helpers.Forms
{
   internal sealed class SwatchButton : Button
   {
      Color m_swatch_colour;
      bool m_hover;
      /// <summary>
      /// Loaded on first construction and shared by every instance.
      /// </summary>
      static Bitmap corner;

      public bool Visible2 = true;

      public SwatchButton()
      {
         if (corner == null)
            corner = Properties.Resources.glassbutton;

         MouseEnter += new EventHandler(SwatchButton_MouseEnter);
         MouseLeave += new EventHandler(SwatchButton_MouseLeave);
      }
      public Color SwatchColor
      {
         get
         {
            return m_swatch_colour;
         }
         set
         {
            m_swatch_colour = value;
            Invalidate();
         }
      }
      protected override void OnPaintBackground(PaintEventArgs pevent)
      {
         base.OnPaintBackground(pevent);
      }
      protected override void OnPaint(PaintEventArgs pevent)
      {
         OnPaintBackground(pevent);

         System.Drawing.Graphics g = pevent.Graphics;
         int w = Width, h = Height;

         Brush swatch = new SolidBrush(m_swatch_colour);

         // Below 22 pixels the two 11-pixel frame corners would overlap, so only a flat fill is
         // drawn.
         if (w < 22 || h < 22)
         {
            g.FillRectangle(swatch, 0, 0, w, h);
            swatch.Dispose();
            return;
         }

         //top row
         g.FillRectangle(swatch, 3, 1, w - 6, 1);
         // With the row above, these fills step in by 3, 2, 1, 2 and 3 pixels so the colour block
         // has rounded corners, leaving rows 0 and h-1 to the frame.
         g.FillRectangle(swatch, 2, 2, w - 4, 1);
         g.FillRectangle(swatch, 1, 3, w - 2, h - 6);
         g.FillRectangle(swatch, 2, h - 3, w - 4, 1);
         g.FillRectangle(swatch, 3, h - 2, w - 6, 1);
         swatch.Dispose();

         // Hovering draws the whole frame a second time on top of the first.
         int num_overdraw = m_hover ? 2 : 1;
         for (int i = 0; i < num_overdraw; i++)
         {
            // The bitmap is cut into nine pieces: 11-pixel corners at source offsets 0 and 21, and
            // 10-pixel edge strips at offset 11 stretched to w-22 or h-22, for example 18 pixels
            // on a 40-pixel-wide button.
            g.DrawImage(corner,
               new Rectangle(0, 0, 11, 11),
               new Rectangle(0, 0, 11, 11),
               GraphicsUnit.Pixel);
            g.DrawImage(corner,
               new Rectangle(w - 11, 0, 11, 11),
               new Rectangle(21, 0, 11, 11),
               GraphicsUnit.Pixel);
            g.DrawImage(corner,
               new Rectangle(0, h - 11, 11, 11),
               new Rectangle(0, 21, 11, 11),
               GraphicsUnit.Pixel);
            g.DrawImage(corner,
               new Rectangle(w - 11, h - 11, 11, 11),
               new Rectangle(21, 21, 11, 11),
               GraphicsUnit.Pixel);

            g.DrawImage(corner,
               new Rectangle(11, 0, w - 22, 11),
               new Rectangle(11, 0, 10, 11),
               GraphicsUnit.Pixel);
            g.DrawImage(corner,
               new Rectangle(0, 11, 11, h - 22),
               new Rectangle(0, 11, 11, 10),
               GraphicsUnit.Pixel);
            g.DrawImage(corner,
               new Rectangle(11, h - 11, w - 22, 11),
               new Rectangle(11, 21, 10, 11),
               GraphicsUnit.Pixel);
            g.DrawImage(corner,
               new Rectangle(w - 11, 11, 11, h - 22),
               new Rectangle(21, 11, 11, 10),
               GraphicsUnit.Pixel);
         }

         Brush b = new SolidBrush(ForeColor);
         Brush bs = new SolidBrush(Color.FromArgb(191, 0, 0, 0));
         StringFormat format = new StringFormat();
         format.Alignment = StringAlignment.Center;
         format.LineAlignment = StringAlignment.Center;
         Point pt = new Point(w / 2, h / 2);
         // A copy in 191/255 black, one pixel lower, is drawn first so it shows as a drop shadow
         // under the foreground text.
         g.DrawString(Text, Font, bs, new Point(pt.X, pt.Y + 1), format);
         g.DrawString(Text, Font, b, pt, format);
         b.Dispose();
         bs.Dispose();
         format.Dispose();
      }
      private void SwatchButton_MouseEnter(object sender, EventArgs e)
      {
         // OnPaint reads this flag, and Invalidate makes the control repaint with it.
         m_hover = true;
         Invalidate();
      }
      private void SwatchButton_MouseLeave(object sender, EventArgs e)
      {
         m_hover = false;
         Invalidate();
      }
   }
}
