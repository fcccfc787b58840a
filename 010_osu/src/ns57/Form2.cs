/*
 * Shows a borderless, taskbar-hidden splash window that draws a bundled bitmap while another form
 * loads. A 30 ms timer may fade it in, polls Class100.form_0 and closes the window once that form
 * is created.
 */
using ns9;
using ns21;
using System;
using System.Drawing;
using osu.Properties;
using System.ComponentModel;
using System.Windows.Forms;
namespace ns57
{
	public class Form2 : Form
	{
		private System.Windows.Forms.Timer fadeTimer;
		private IContainer components;
		public Form2()
		{
			InitializeComponent();
			if (Class473.smethod_0())
			{
				// Only when Class473.smethod_0() is true does the window start invisible and fade;
				// otherwise it stays fully opaque.
				this.Opacity = 0.0;
			}
			this.fadeTimer = new System.Windows.Forms.Timer();
			this.fadeTimer.Interval = 30;
			this.fadeTimer.Tick += new System.EventHandler(this.fadeTimer_Tick);
			this.fadeTimer.Start();
		}
		private void fadeTimer_Tick(object sender, System.EventArgs e)
		{
			if (this.Opacity < 0.8)
			{
				// Each tick closes a tenth of the gap to 1.0 (0, 0.1, 0.19, …) and stops once
				// opacity reaches 0.8.
				this.Opacity += (1.0 - this.Opacity) * 0.1;
			}
			if (Class100.form_0 != null && Class100.form_0.Created)
			{
				// The timer must stop first, or OnClosing cancels this close.
				this.fadeTimer.Stop();
				this.Close();
				base.Dispose();
			}
		}
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pevent)
		{
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (this.fadeTimer.Enabled)
			{
				// Any close request is refused while the timer runs.
				e.Cancel = true;
			}
			base.OnClosing(e);
		}
		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
		{
			using (System.Drawing.Bitmap splash = Resources.splash)
			{
				pevent.Graphics.DrawImage(splash, new System.Drawing.Rectangle(0, 0, splash.Width, splash.Height));
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.SuspendLayout();
			base.ClientSize = new System.Drawing.Size(488, 466);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "osu! (loading)";
			this.ResumeLayout(false);
		}
	}
}
