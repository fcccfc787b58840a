/*
 * Runs a settings dialog for display resolution, renderer and frame limiter, reading its starting
 * values from static fields on ns52.Class326 and writing the choices back there. The constructor
 * loads those values, fills the controls through LoadSettings and LoadResolutions, and then sizes
 * everything in LayoutControls. LoadResolutions builds one resolution list for fullscreen and one
 * for windowed from the modes Windows reports, and the track bar indexes whichever list is active.
 * The start button copies the selection into Class326 and calls smethod_12, and the reset button
 * restores desktop-based defaults and reloads the form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
namespace ns57
{
	public class Configuration : ns8.Form1
	{
		/// <summary>
		/// Mutable width and height pair. Matches compares both values, and the list sort swaps
		/// values inside existing instances rather than moving the instances.
		/// </summary>
		public class Resolution
		{
			protected int width;

			protected int height;

			public Resolution(int width, int height)
			{
				this.width = width;
				this.height = height;
			}

			/// <summary>
			/// The argument is passed by ref but only read, so the new instance holds its own copy
			/// of the width and height.
			/// </summary>
			public Resolution(ref Configuration.Resolution other)
			{
				width = other.GetWidth();
				height = other.GetHeight();
			}

			public int GetWidth()
			{
				return width;
			}

			public void SetWidth(int value)
			{
				width = value;
			}

			public int GetHeight()
			{
				return height;
			}

			public void SetHeight(int value)
			{
				height = value;
			}

			public bool Matches(Configuration.Resolution other)
			{
				return width == other.GetWidth() && height == other.GetHeight();
			}
		}

		/// <summary>
		/// Current desktop mode from EnumDisplaySettings, or 640x480 if that call fails. It is the
		/// default windowed size and the height cap for the windowed list.
		/// </summary>
		private Configuration.Resolution desktopResolution;

		/// <summary>
		/// Index 0 holds the fullscreen choices and index 1 the windowed choices, matching the Full
		/// Screen check box. The lists are built once, on the first LoadResolutions call.
		/// </summary>
		private List<List<Configuration.Resolution>> resolutionLists;

		/// <summary>
		/// Screen mode that Class326 held when the dialog opened.
		/// </summary>
		protected ns32.Enum35 originalScreenMode;

		/// <summary>
		/// Renderer name as it was when the dialog opened. Reset restores it.
		/// </summary>
		protected string originalRenderer;

		/// <summary>
		/// Saved windowed size. LoadResolutions may replace it with the desktop size if it exceeds
		/// what the display supports.
		/// </summary>
		protected Configuration.Resolution windowedResolution;

		protected Configuration.Resolution fullscreenResolution;

		/// <summary>
		/// Factor applied to the 400x500 base form size in LayoutControls.
		/// </summary>
		protected double dpiScale;

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TabPage tabPageVisualSetting;

		private System.Windows.Forms.Button buttonResetSetting;

		private System.Windows.Forms.Button buttonStartOsu;

		private System.Windows.Forms.Label labelFrameIntro;

		private System.Windows.Forms.Label labelFrameLimiter;

		private System.Windows.Forms.ComboBox comboBoxFrameLimiter;

		private System.Windows.Forms.Label labelRendererIntro;

		private System.Windows.Forms.Label labelRenderer;

		private System.Windows.Forms.ComboBox comboBoxRenderer;

		private System.Windows.Forms.Panel panelResolution;

		private System.Windows.Forms.CheckBox checkBoxFullScreen;

		private System.Windows.Forms.Label labelResolution;

		private System.Windows.Forms.TrackBar trackBarResolution;

		private System.Windows.Forms.TabControl tabSettings;

		private System.Windows.Forms.Label labelResolutionValue;

		[DllImport("user32.dll", EntryPoint = "EnumDisplaySettings")]
		public static extern bool EnumDisplaySettings(string deviceName, int modeNum, ref ns9.Struct48 devMode);

		/// <summary>
		/// Position of the desktop size in the sorted windowed list. Reset moves the track bar
		/// here.
		/// </summary>
		private int defaultWindowedIndex = -1;

		/// <summary>
		/// Which of resolutionLists the track bar indexes. It stays -1 until LoadResolutions runs,
		/// so UpdateResolutionLabel must not be called before then.
		/// </summary>
		private short activeListIndex = -1;

		private readonly int listCount = 2;

		public Configuration()
		{
			this.InitializeComponent();
			// Class326 is initialised on demand before its fields are read below.
			if (!ns52.Class326.bool_61)
			{
				ns52.Class326.smethod_10();
			}
			// Divides by 96 so that a value of 96 gives scale 1.0. For example, 144 gives 1.5,
			// which makes the form 600x750.
			this.dpiScale = (double)ns9.Class479.smethod_0(this, false) / 96.0;
			this.windowedResolution = new Configuration.Resolution(ns52.Class326.int_6, ns52.Class326.int_3);
			this.fullscreenResolution = new Configuration.Resolution(ns52.Class326.int_7, ns52.Class326.int_8);
			this.originalRenderer = ns52.Class326.string_3;
			this.originalScreenMode = ns52.Class326.enum35_0;
			// LoadSettings fills the combo boxes before LayoutControls runs, because
			// LayoutControls measures their items to set their widths.
			this.LoadSettings();
			this.LayoutControls();
		}

		/// <summary>
		/// Places every control in code, overriding the designer coordinates. It uses a two-column
		/// layout: the renderer controls are centred in the left half and the frame limiter
		/// controls in the right half. At scale 1.0 the form is 400 wide, so the resolution panel
		/// starts at 20 and is 360 wide.
		/// </summary>
		protected void LayoutControls()
		{
			this.Width = Convert.ToInt32(400.0 * this.dpiScale);
			this.Height = Convert.ToInt32(500.0 * this.dpiScale);
			this.tabSettings.Left = 0;
			this.tabSettings.Top = 0;
			this.tabSettings.Size = this.Size;
			this.tabPageVisualSetting.Size = this.Size;
			this.tabPageVisualSetting.Left = 0;
			this.tabPageVisualSetting.Top = 0;
			this.panelResolution.Top = 0;
			this.panelResolution.Left = this.Width / 20;
			this.panelResolution.Width = this.Width * 9 / 10;
			this.panelResolution.Height = this.Height / 3;
			this.labelResolution.Left = 20;
			this.labelResolution.Top = 10;
			this.labelResolutionValue.Left = (this.panelResolution.Width - this.labelResolutionValue.Width) / 2;
			this.labelResolutionValue.Top = this.labelResolution.Top;
			this.trackBarResolution.Width = this.panelResolution.Width - 40;
			this.trackBarResolution.Left = 20;
			this.trackBarResolution.Top = this.labelResolution.Top + this.labelResolution.Height + 10;
			this.checkBoxFullScreen.Top = this.trackBarResolution.Top + this.trackBarResolution.Height;
			this.checkBoxFullScreen.Left = 20;
			this.labelRenderer.Top = this.checkBoxFullScreen.Top + this.checkBoxFullScreen.Height + 20;
			this.labelRenderer.Left = (this.Width / 2 - this.labelRenderer.Width) / 2;
			this.labelFrameLimiter.Top = this.labelRenderer.Top;
			this.labelFrameLimiter.Left = (this.Width / 2 - this.labelFrameLimiter.Width) / 2 + this.Width / 2;
			// Both combo boxes are measured and then given the larger of the two widths so that
			// the columns look even.
			this.comboBoxRenderer.Width = this.MeasureComboBoxWidth(ref this.comboBoxRenderer);
			this.comboBoxFrameLimiter.Width = this.MeasureComboBoxWidth(ref this.comboBoxFrameLimiter);
			if (this.comboBoxFrameLimiter.Width < this.comboBoxRenderer.Width)
			{
				this.comboBoxFrameLimiter.Width = this.comboBoxRenderer.Width;
			}
			else
			{
				this.comboBoxRenderer.Width = this.comboBoxFrameLimiter.Width;
			}
			this.comboBoxRenderer.Top = this.labelRenderer.Top + this.labelRenderer.Height;
			this.comboBoxRenderer.Left = (this.Width / 2 - this.comboBoxRenderer.Width) / 2;
			this.comboBoxFrameLimiter.Top = this.labelFrameLimiter.Top + this.labelFrameLimiter.Height;
			this.comboBoxFrameLimiter.Left = (this.Width / 2 - this.comboBoxFrameLimiter.Width) / 2 + this.Width / 2;
			this.labelRendererIntro.Left = this.comboBoxRenderer.Left;
			this.labelRendererIntro.Top = this.comboBoxRenderer.Top + this.comboBoxRenderer.Height;
			this.labelRendererIntro.Width = this.comboBoxRenderer.Width;
			this.labelRendererIntro.Height = this.Height / 5;
			this.labelFrameIntro.Left = this.comboBoxFrameLimiter.Left;
			this.labelFrameIntro.Top = this.labelRendererIntro.Top;
			this.labelFrameIntro.Size = this.labelRendererIntro.Size;
			// Both buttons sit on one row whose bottom is five sixths of the form height. The
			// reset button is placed using the start button's width.
			this.buttonStartOsu.Top = this.Height * 5 / 6 - this.buttonStartOsu.Height;
			this.buttonStartOsu.Left = (this.Width / 2 - this.buttonStartOsu.Width) / 2;
			this.buttonResetSetting.Top = this.buttonStartOsu.Top;
			this.buttonResetSetting.Left = (this.Width / 2 - this.buttonStartOsu.Width) / 2 + this.Width / 2;
		}

		/// <summary>
		/// Returns the pixel width of the widest item text in the box's font, plus room for a
		/// vertical scroll bar. An empty box returns only the scroll bar width.
		/// </summary>
		protected int MeasureComboBoxWidth(ref ComboBox comboBox)
		{
			int maxWidth = 0;
			int textWidth = 0;
			foreach (object item in comboBox.Items)
			{
				textWidth = TextRenderer.MeasureText(item.ToString(), comboBox.Font).Width;
				if (textWidth > maxWidth)
				{
					maxWidth = textWidth;
				}
			}
			return maxWidth + SystemInformation.VerticalScrollBarWidth;
		}

		/// <summary>
		/// Builds both resolution lists on the first call only. Every call then clamps the saved
		/// sizes, picks the list for the check box state, and moves the track bar to the saved
		/// size. If the saved size is not in the list, it is appended at the end, outside the sort
		/// order, and selected there.
		/// </summary>
		protected void LoadResolutions()
		{
			if (this.resolutionLists == null)
			{
				this.resolutionLists = new List<List<Configuration.Resolution>>();
				for (int i = 0; i < this.listCount; i++)
				{
					this.resolutionLists.Add(new List<Configuration.Resolution>());
				}
				List<Configuration.Resolution> modes = new List<Configuration.Resolution>();
				try
				{
					ns9.Struct48 devMode = default(ns9.Struct48);
					int modeIndex = 0;
					// Mode number -1 asks Windows for the current display settings, which are
					// taken as the desktop size.
					if (Configuration.EnumDisplaySettings(null, -1, ref devMode))
					{
						this.desktopResolution = new Configuration.Resolution(devMode.int_7, devMode.int_8);
					}
					else
					{
						this.desktopResolution = new Configuration.Resolution(640, 480);
					}
					// Walks mode numbers 0, 1, 2 and so on until the call fails. Modes that differ
					// only in fields other than width and height are kept once.
					while (Configuration.EnumDisplaySettings(null, modeIndex++, ref devMode))
					{
						Configuration.Resolution mode = new Configuration.Resolution(devMode.int_7, devMode.int_8);
						bool found = false;
						int k = 0;
						while (k < modes.Count && !found)
						{
							found |= mode.Matches(modes[k]);
							k++;
						}
						if (!found)
						{
							modes.Add(mode);
						}
					}
				}
				catch
				{
					// If enumeration throws, only 640x480, 800x600 and 1024x768 are offered.
					modes.Clear();
					modes = null;
					modes = new List<Configuration.Resolution>();
					modes.Add(new Configuration.Resolution(640, 480));
					modes.Add(new Configuration.Resolution(800, 600));
					modes.Add(new Configuration.Resolution(1024, 768));
				}
				// Finds the widest mode, breaking ties by height, starting from 640x480. For
				// example, 1920x1080 beats 1680x1050 and 1920x1200 beats 1920x1080.
				Configuration.Resolution largest = new Configuration.Resolution(640, 480);
				for (int i = 0; i < modes.Count; i++)
				{
					if (modes[i].GetWidth() > largest.GetWidth() || (modes[i].GetWidth() == largest.GetWidth() && modes[i].GetHeight() > largest.GetHeight()))
					{
						largest.SetWidth(modes[i].GetWidth());
						largest.SetHeight(modes[i].GetHeight());
					}
				}
				// 4:3 is about 1.333 and falls below the 1.34 threshold, while 16:10 (1.6) and
				// 16:9 (1.78) pass. Only wide displays get the widescreen presets.
				bool wideDisplay = (float)largest.GetWidth() / (float)largest.GetHeight() >= 1.34f;
				this.resolutionLists[0].Add(new Configuration.Resolution(640, 480));
				this.resolutionLists[0].Add(new Configuration.Resolution(800, 600));
				this.resolutionLists[0].Add(new Configuration.Resolution(1024, 768));
				this.resolutionLists[0].Add(new Configuration.Resolution(1280, 960));
				this.resolutionLists[0].Add(new Configuration.Resolution(1600, 1200));
				if (wideDisplay)
				{
					this.resolutionLists[0].Add(new Configuration.Resolution(1024, 600));
					this.resolutionLists[0].Add(new Configuration.Resolution(1280, 800));
					this.resolutionLists[0].Add(new Configuration.Resolution(1366, 768));
					this.resolutionLists[0].Add(new Configuration.Resolution(1440, 900));
					this.resolutionLists[0].Add(new Configuration.Resolution(1680, 1050));
					this.resolutionLists[0].Add(new Configuration.Resolution(1920, 1080));
					this.resolutionLists[0].Add(new Configuration.Resolution(1920, 1200));
				}
				bool containsDesktop = false;
				// Removes presets taller than the largest mode, and steps i back after each
				// removal so the shifted entry is not skipped. With a largest mode of 1920x1080,
				// both 1600x1200 and 1920x1200 are dropped. Only height is compared, so a wider
				// preset of acceptable height stays.
				for (int i = 0; i < this.resolutionLists[0].Count; i++)
				{
					if (this.resolutionLists[0][i].GetHeight() > largest.GetHeight())
					{
						this.resolutionLists[0].RemoveAt(i);
						i--;
					}
					else if (this.desktopResolution.Matches(this.resolutionLists[0][i]))
					{
						containsDesktop = true;
					}
				}
				if (!containsDesktop)
				{
					this.resolutionLists[0].Add(new Configuration.Resolution(ref this.desktopResolution));
				}
				// The windowed list uses the same presets, but it is keyed to the desktop's aspect
				// ratio and capped at the desktop height instead of the largest mode.
				bool wideDesktop = (float)this.desktopResolution.GetWidth() / (float)this.desktopResolution.GetHeight() >= 1.34f;
				this.resolutionLists[1].Add(new Configuration.Resolution(640, 480));
				this.resolutionLists[1].Add(new Configuration.Resolution(800, 600));
				this.resolutionLists[1].Add(new Configuration.Resolution(1024, 768));
				this.resolutionLists[1].Add(new Configuration.Resolution(1280, 960));
				this.resolutionLists[1].Add(new Configuration.Resolution(1600, 1200));
				if (wideDesktop)
				{
					this.resolutionLists[1].Add(new Configuration.Resolution(1024, 600));
					this.resolutionLists[1].Add(new Configuration.Resolution(1280, 800));
					this.resolutionLists[1].Add(new Configuration.Resolution(1366, 768));
					this.resolutionLists[1].Add(new Configuration.Resolution(1440, 900));
					this.resolutionLists[1].Add(new Configuration.Resolution(1680, 1050));
					this.resolutionLists[1].Add(new Configuration.Resolution(1920, 1080));
					this.resolutionLists[1].Add(new Configuration.Resolution(1920, 1200));
				}
				containsDesktop = false;
				for (int i = 0; i < this.resolutionLists[1].Count; i++)
				{
					if (this.resolutionLists[1][i].GetHeight() > this.desktopResolution.GetHeight())
					{
						this.resolutionLists[1].RemoveAt(i);
						i--;
					}
					else if (this.desktopResolution.Matches(this.resolutionLists[1][i]))
					{
						containsDesktop = true;
						this.defaultWindowedIndex = i;
					}
				}
				if (!containsDesktop)
				{
					this.resolutionLists[1].Add(new Configuration.Resolution(ref this.desktopResolution));
					this.defaultWindowedIndex = this.resolutionLists[1].Count - 1;
				}
				// Exchange sort by height and then width, done by swapping field values between
				// the two entries. After it, 1024x600 comes before 800x600 is false: 800x600 comes
				// first because both are 600 tall and 800 is narrower.
				for (int i = 0; i < this.resolutionLists[0].Count - 1; i++)
				{
					for (int j = i + 1; j < this.resolutionLists[0].Count; j++)
					{
						if (this.resolutionLists[0][i].GetHeight() > this.resolutionLists[0][j].GetHeight() || (this.resolutionLists[0][i].GetHeight() == this.resolutionLists[0][j].GetHeight() && this.resolutionLists[0][i].GetWidth() > this.resolutionLists[0][j].GetWidth()))
						{
							int width = this.resolutionLists[0][i].GetWidth();
							int height = this.resolutionLists[0][i].GetHeight();
							this.resolutionLists[0][i].SetWidth(this.resolutionLists[0][j].GetWidth());
							this.resolutionLists[0][i].SetHeight(this.resolutionLists[0][j].GetHeight());
							this.resolutionLists[0][j].SetWidth(width);
							this.resolutionLists[0][j].SetHeight(height);
						}
					}
				}
				for (int i = 0; i < this.resolutionLists[1].Count - 1; i++)
				{
					for (int j = i + 1; j < this.resolutionLists[1].Count; j++)
					{
						if (this.resolutionLists[1][i].GetHeight() > this.resolutionLists[1][j].GetHeight() || (this.resolutionLists[1][i].GetHeight() == this.resolutionLists[1][j].GetHeight() && this.resolutionLists[1][i].GetWidth() > this.resolutionLists[1][j].GetWidth()))
						{
							int width = this.resolutionLists[1][i].GetWidth();
							int height = this.resolutionLists[1][i].GetHeight();
							this.resolutionLists[1][i].SetWidth(this.resolutionLists[1][j].GetWidth());
							this.resolutionLists[1][i].SetHeight(this.resolutionLists[1][j].GetHeight());
							this.resolutionLists[1][j].SetWidth(width);
							this.resolutionLists[1][j].SetHeight(height);
						}
					}
				}
				// The sort moves the desktop entry, so its index is found again here. The indices
				// recorded above no longer apply.
				for (int i = 0; i < this.resolutionLists[1].Count; i++)
				{
					if (this.desktopResolution.Matches(this.resolutionLists[1][i]))
					{
						this.defaultWindowedIndex = i;
					}
				}
			}
			// A saved size is replaced by the desktop size only when both its width and height
			// exceed the larger of the list's last entry and the desktop. For example, with a last
			// entry of 1920x1080, 2560x1440 is clamped but 2560x1080 is not.
			if (this.fullscreenResolution.GetWidth() > Math.Max(this.resolutionLists[0][this.resolutionLists[0].Count - 1].GetWidth(), this.desktopResolution.GetWidth()) && this.fullscreenResolution.GetHeight() > Math.Max(this.resolutionLists[0][this.resolutionLists[0].Count - 1].GetHeight(), this.desktopResolution.GetHeight()))
			{
				// This assigns the same instance as desktopResolution, not a copy.
				this.fullscreenResolution = this.desktopResolution;
			}
			if (this.windowedResolution.GetWidth() > Math.Max(this.resolutionLists[1][this.resolutionLists[1].Count - 1].GetWidth(), this.desktopResolution.GetWidth()) && this.windowedResolution.GetHeight() > Math.Max(this.resolutionLists[1][this.resolutionLists[1].Count - 1].GetHeight(), this.desktopResolution.GetHeight()))
			{
				this.windowedResolution = this.desktopResolution;
			}
			if (this.checkBoxFullScreen.Checked)
			{
				this.activeListIndex = 0;
				this.trackBarResolution.Minimum = 0;
				this.trackBarResolution.Maximum = this.resolutionLists[0].Count - 1;
				bool found = false;
				int i;
				for (i = 0; i < this.resolutionLists[0].Count; i++)
				{
					if (this.fullscreenResolution.Matches(this.resolutionLists[0][i]))
					{
						found = true;
						break;
					}
				}
				if (found)
				{
					this.trackBarResolution.Value = i;
				}
				else
				{
					// An unknown saved size is appended as a copy. Maximum is raised by one so the
					// track bar can reach the new last index.
					this.resolutionLists[0].Add(new Configuration.Resolution(ref this.fullscreenResolution));
					this.trackBarResolution.Maximum++;
					this.trackBarResolution.Value = this.trackBarResolution.Maximum;
				}
			}
			else
			{
				this.activeListIndex = 1;
				this.trackBarResolution.Minimum = 0;
				this.trackBarResolution.Maximum = this.resolutionLists[1].Count - 1;
				bool found = false;
				int i;
				for (i = 0; i < this.resolutionLists[1].Count; i++)
				{
					if (this.windowedResolution.Matches(this.resolutionLists[1][i]))
					{
						found = true;
						break;
					}
				}
				if (found)
				{
					this.trackBarResolution.Value = i;
				}
				else
				{
					this.resolutionLists[1].Add(new Configuration.Resolution(ref this.windowedResolution));
					this.trackBarResolution.Maximum++;
					this.trackBarResolution.Value = this.trackBarResolution.Maximum;
				}
			}
			this.trackBarResolution.TickFrequency = 1;
			this.trackBarResolution.SmallChange = 1;
			// Cleared ticks and single steps keep the track bar as a plain index picker over the
			// list.
			this.trackBarResolution.LargeChange = 2;
			this.trackBarResolution.TickStyle = TickStyle.None;
			this.UpdateResolutionLabel();
		}

		/// <summary>
		/// Resets and refills the controls from Class326. Setting the check box can fire
		/// CheckedChanged, which calls LoadResolutions, and LoadResolutions is then called again
		/// explicitly. On any call after the first, only the clamping and selection part of
		/// LoadResolutions repeats.
		/// </summary>
		protected void LoadSettings()
		{
			this.comboBoxRenderer.Items.Clear();
			this.comboBoxFrameLimiter.Items.Clear();
			if (ns52.Class326.enum35_0 == ns32.Enum35.const_1)
			{
				this.checkBoxFullScreen.Checked = true;
			}
			else
			{
				this.checkBoxFullScreen.Checked = false;
			}
			this.LoadResolutions();
			this.comboBoxRenderer.Items.Add("OpenGL");
			this.comboBoxRenderer.Items.Add("DirectX");
			// Compared against the lower-case form that the start button stores, so "OpenGL"
			// round-trips as "opengl". Any other value selects DirectX.
			if (ns52.Class326.string_3 == "opengl")
			{
				this.comboBoxRenderer.SelectedIndex = 0;
			}
			else
			{
				this.comboBoxRenderer.SelectedIndex = 1;
			}
			// The item order here must match the index switch in buttonStartOsu_Click.
			this.comboBoxFrameLimiter.Items.Add(ns52.Class326.int_15.ToString() + "fps");
			this.comboBoxFrameLimiter.Items.Add(ns8.Class41.smethod_0(osu_common.Helpers.OsuString.Options_Graphics_FrameLimiter_60));
			this.comboBoxFrameLimiter.Items.Add(ns8.Class41.smethod_0(osu_common.Helpers.OsuString.Options_Graphics_FrameLimiter_UnlimGreen));
			this.comboBoxFrameLimiter.Items.Add(ns8.Class41.smethod_0(osu_common.Helpers.OsuString.Options_Graphics_FrameLimiter_LowLatency));
			this.comboBoxFrameLimiter.Items.Add(ns8.Class41.smethod_0(osu_common.Helpers.OsuString.Options_Graphics_FrameLimiter_Unlim));
			// The value returned by smethod_0 is used directly as the item index.
			this.comboBoxFrameLimiter.SelectedIndex = (int)ns52.Class326.smethod_0();
		}

		protected void checkBoxFullScreen_CheckedChanged(object sender, EventArgs e)
		{
			this.LoadResolutions();
		}

		/// <summary>
		/// Writes the dialog's choices back to Class326, then calls smethod_12. If smethod_12
		/// throws, the dialog closes with Abort; otherwise it closes with OK.
		/// </summary>
		protected void buttonStartOsu_Click(object sender, EventArgs e)
		{
			// Trimmed and lower-cased so that LoadSettings can compare the stored value with
			// "opengl".
			ns52.Class326.string_3 = this.comboBoxRenderer.SelectedItem.ToString().Trim().ToLower();
			switch (this.comboBoxFrameLimiter.SelectedIndex)
			{
			// Unexpected indices fall back to the same value as index 1.
			default:
				ns52.Class326.smethod_1(ns21.Enum94.const_0);
				break;
			case 0:
				ns52.Class326.smethod_1(ns21.Enum94.const_1);
				break;
			case 1:
				ns52.Class326.smethod_1(ns21.Enum94.const_0);
				break;
			case 2:
				ns52.Class326.smethod_1(ns21.Enum94.const_2);
				break;
			case 3:
				ns52.Class326.smethod_1(ns21.Enum94.const_3);
				break;
			case 4:
				ns52.Class326.smethod_1(ns21.Enum94.const_4);
				break;
			}
			ns52.Class326.enum35_0 = (this.checkBoxFullScreen.Checked ? ns32.Enum35.const_1 : ns32.Enum35.const_0);
			if (ns52.Class326.enum35_0 == ns32.Enum35.const_1)
			{
				// The selected entry comes from the active list at the track bar position. That
				// list always matches the check box, because toggling the box reruns
				// LoadResolutions.
				ns52.Class326.int_7 = this.resolutionLists[(int)this.activeListIndex][this.trackBarResolution.Value].GetWidth();
				ns52.Class326.int_8 = this.resolutionLists[(int)this.activeListIndex][this.trackBarResolution.Value].GetHeight();
			}
			else
			{
				ns52.Class326.int_6 = this.resolutionLists[(int)this.activeListIndex][this.trackBarResolution.Value].GetWidth();
				ns52.Class326.int_3 = this.resolutionLists[(int)this.activeListIndex][this.trackBarResolution.Value].GetHeight();
				Screen primaryScreen = Screen.PrimaryScreen;
				// A windowed size that reaches or exceeds the primary screen in either dimension
				// switches the mode to const_2. For example, 1920x1080 on a 1920x1080 screen
				// triggers it.
				if (ns52.Class326.int_6 >= primaryScreen.Bounds.Width || ns52.Class326.int_3 >= primaryScreen.Bounds.Height)
				{
					ns52.Class326.enum35_0 = ns32.Enum35.const_2;
				}
			}
			try
			{
				ns52.Class326.smethod_12();
			}
			catch
			{
				base.DialogResult = DialogResult.Abort;
				this.Close();
				return;
			}
			base.DialogResult = DialogResult.OK;
			this.Close();
		}

		/// <summary>
		/// Stores desktop-based defaults in Class326 and reloads the form. The mode is set to
		/// const_2, which leaves the check box unchecked so the windowed list is active.
		/// </summary>
		protected void buttonResetSetting_Click(object sender, EventArgs e)
		{
			// desktopResolution is read just below, so the lists are built first if it is unset.
			if (this.desktopResolution == null)
			{
				this.LoadSettings();
			}
			ns52.Class326.enum35_0 = ns32.Enum35.const_2;
			ns52.Class326.smethod_1(ns21.Enum94.const_1);
			ns52.Class326.string_3 = this.originalRenderer;
			ns52.Class326.int_6 = this.desktopResolution.GetWidth();
			ns52.Class326.int_3 = this.desktopResolution.GetHeight();
			ns52.Class326.int_7 = this.fullscreenResolution.GetWidth();
			ns52.Class326.int_8 = this.fullscreenResolution.GetHeight();
			this.LoadSettings();
			this.LayoutControls();
			// LoadSettings selects the saved windowedResolution field, which reset does not
			// change. This line moves the track bar to the desktop entry instead.
			this.trackBarResolution.Value = this.defaultWindowedIndex;
			this.UpdateResolutionLabel();
		}

		protected void trackBarResolution_Scroll(object sender, EventArgs e)
		{
			this.UpdateResolutionLabel();
		}

		/// <summary>
		/// Shows the selected entry as width x height, for example "1280x720". activeListIndex and
		/// the track bar range must already have been set by LoadResolutions.
		/// </summary>
		protected void UpdateResolutionLabel()
		{
			this.labelResolutionValue.Text = this.resolutionLists[(int)this.activeListIndex][this.trackBarResolution.Value].GetWidth().ToString() + "x" + this.resolutionLists[(int)this.activeListIndex][this.trackBarResolution.Value].GetHeight().ToString();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup. The sizes and locations here are later overridden by LayoutControls. The
		/// handlers wired here connect the check box, the track bar and both buttons to the methods
		/// above.
		/// </summary>
		private void InitializeComponent()
		{
			this.tabPageVisualSetting = new System.Windows.Forms.TabPage();
			this.labelRenderer = new System.Windows.Forms.Label();
			this.labelRendererIntro = new System.Windows.Forms.Label();
			this.comboBoxRenderer = new System.Windows.Forms.ComboBox();
			this.labelFrameIntro = new System.Windows.Forms.Label();
			this.buttonResetSetting = new System.Windows.Forms.Button();
			this.labelFrameLimiter = new System.Windows.Forms.Label();
			this.buttonStartOsu = new System.Windows.Forms.Button();
			this.comboBoxFrameLimiter = new System.Windows.Forms.ComboBox();
			this.panelResolution = new System.Windows.Forms.Panel();
			this.labelResolutionValue = new System.Windows.Forms.Label();
			this.checkBoxFullScreen = new System.Windows.Forms.CheckBox();
			this.labelResolution = new System.Windows.Forms.Label();
			this.trackBarResolution = new System.Windows.Forms.TrackBar();
			this.tabSettings = new System.Windows.Forms.TabControl();
			this.tabPageVisualSetting.SuspendLayout();
			this.panelResolution.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.trackBarResolution).BeginInit();
			this.tabSettings.SuspendLayout();
			base.SuspendLayout();
			this.tabPageVisualSetting.BackColor = System.Drawing.Color.Transparent;
			this.tabPageVisualSetting.Controls.Add(this.labelRenderer);
			this.tabPageVisualSetting.Controls.Add(this.labelRendererIntro);
			this.tabPageVisualSetting.Controls.Add(this.comboBoxRenderer);
			this.tabPageVisualSetting.Controls.Add(this.labelFrameIntro);
			this.tabPageVisualSetting.Controls.Add(this.buttonResetSetting);
			this.tabPageVisualSetting.Controls.Add(this.labelFrameLimiter);
			this.tabPageVisualSetting.Controls.Add(this.buttonStartOsu);
			this.tabPageVisualSetting.Controls.Add(this.comboBoxFrameLimiter);
			this.tabPageVisualSetting.Controls.Add(this.panelResolution);
			this.tabPageVisualSetting.ForeColor = System.Drawing.Color.Black;
			this.tabPageVisualSetting.Location = new System.Drawing.Point(4, 22);
			this.tabPageVisualSetting.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.tabPageVisualSetting.Name = "tabPageVisualSetting";
			this.tabPageVisualSetting.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.tabPageVisualSetting.Size = new System.Drawing.Size(377, 337);
			this.tabPageVisualSetting.TabIndex = 0;
			this.tabPageVisualSetting.Text = "Graphics";
			this.labelRenderer.AutoSize = true;
			this.labelRenderer.ForeColor = System.Drawing.Color.Black;
			this.labelRenderer.Location = new System.Drawing.Point(44, 109);
			this.labelRenderer.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelRenderer.Name = "labelRenderer";
			this.labelRenderer.Size = new System.Drawing.Size(62, 17);
			this.labelRenderer.TabIndex = 1;
			this.labelRenderer.Text = "Renderer";
			this.labelRendererIntro.Location = new System.Drawing.Point(220, 188);
			this.labelRendererIntro.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelRendererIntro.Name = "labelRendererIntro";
			this.labelRendererIntro.Size = new System.Drawing.Size(93, 57);
			this.labelRendererIntro.TabIndex = 2;
			this.comboBoxRenderer.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxRenderer.FormattingEnabled = true;
			this.comboBoxRenderer.Location = new System.Drawing.Point(34, 149);
			this.comboBoxRenderer.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.comboBoxRenderer.Name = "comboBoxRenderer";
			this.comboBoxRenderer.Size = new System.Drawing.Size(95, 20);
			this.comboBoxRenderer.TabIndex = 0;
			this.labelFrameIntro.Location = new System.Drawing.Point(44, 188);
			this.labelFrameIntro.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelFrameIntro.Name = "labelFrameIntro";
			this.labelFrameIntro.Size = new System.Drawing.Size(93, 57);
			this.labelFrameIntro.TabIndex = 2;
			this.buttonResetSetting.AutoSize = true;
			this.buttonResetSetting.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonResetSetting.Location = new System.Drawing.Point(223, 260);
			this.buttonResetSetting.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.buttonResetSetting.Name = "buttonResetSetting";
			this.buttonResetSetting.Size = new System.Drawing.Size(98, 26);
			this.buttonResetSetting.TabIndex = 4;
			this.buttonResetSetting.Text = "Reset Setting";
			this.buttonResetSetting.UseVisualStyleBackColor = true;
			this.buttonResetSetting.Click += new System.EventHandler(this.buttonResetSetting_Click);
			this.labelFrameLimiter.AutoSize = true;
			this.labelFrameLimiter.ForeColor = System.Drawing.Color.Black;
			this.labelFrameLimiter.Location = new System.Drawing.Point(234, 109);
			this.labelFrameLimiter.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelFrameLimiter.Name = "labelFrameLimiter";
			this.labelFrameLimiter.Size = new System.Drawing.Size(87, 17);
			this.labelFrameLimiter.TabIndex = 1;
			this.labelFrameLimiter.Text = "Frame Limiter";
			this.buttonStartOsu.AutoSize = true;
			this.buttonStartOsu.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.buttonStartOsu.Location = new System.Drawing.Point(47, 261);
			this.buttonStartOsu.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.buttonStartOsu.Name = "buttonStartOsu";
			this.buttonStartOsu.Size = new System.Drawing.Size(93, 26);
			this.buttonStartOsu.TabIndex = 3;
			this.buttonStartOsu.Text = "Start osu!";
			this.buttonStartOsu.UseVisualStyleBackColor = true;
			this.buttonStartOsu.Click += new System.EventHandler(this.buttonStartOsu_Click);
			this.comboBoxFrameLimiter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxFrameLimiter.FormattingEnabled = true;
			this.comboBoxFrameLimiter.Location = new System.Drawing.Point(237, 149);
			this.comboBoxFrameLimiter.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.comboBoxFrameLimiter.Name = "comboBoxFrameLimiter";
			this.comboBoxFrameLimiter.Size = new System.Drawing.Size(95, 20);
			this.comboBoxFrameLimiter.TabIndex = 0;
			this.panelResolution.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.panelResolution.BackColor = System.Drawing.Color.Transparent;
			this.panelResolution.Controls.Add(this.labelResolutionValue);
			this.panelResolution.Controls.Add(this.checkBoxFullScreen);
			this.panelResolution.Controls.Add(this.labelResolution);
			this.panelResolution.Controls.Add(this.trackBarResolution);
			this.panelResolution.Location = new System.Drawing.Point(0, 0);
			this.panelResolution.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.panelResolution.Name = "panelResolution";
			this.panelResolution.Size = new System.Drawing.Size(369, 106);
			this.panelResolution.TabIndex = 0;
			this.labelResolutionValue.AutoSize = true;
			this.labelResolutionValue.Location = new System.Drawing.Point(97, 4);
			this.labelResolutionValue.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelResolutionValue.Name = "labelResolutionValue";
			this.labelResolutionValue.Size = new System.Drawing.Size(0, 17);
			this.labelResolutionValue.TabIndex = 3;
			this.checkBoxFullScreen.AutoSize = true;
			this.checkBoxFullScreen.ForeColor = System.Drawing.Color.Black;
			this.checkBoxFullScreen.Location = new System.Drawing.Point(13, 58);
			this.checkBoxFullScreen.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.checkBoxFullScreen.Name = "checkBoxFullScreen";
			this.checkBoxFullScreen.Size = new System.Drawing.Size(89, 21);
			this.checkBoxFullScreen.TabIndex = 2;
			this.checkBoxFullScreen.Text = "Full Screen";
			this.checkBoxFullScreen.UseVisualStyleBackColor = true;
			this.checkBoxFullScreen.CheckedChanged += new System.EventHandler(this.checkBoxFullScreen_CheckedChanged);
			this.labelResolution.AutoSize = true;
			this.labelResolution.ForeColor = System.Drawing.Color.Black;
			this.labelResolution.Location = new System.Drawing.Point(12, 4);
			this.labelResolution.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
			this.labelResolution.Name = "labelResolution";
			this.labelResolution.Size = new System.Drawing.Size(69, 17);
			this.labelResolution.TabIndex = 1;
			this.labelResolution.Text = "Resolution";
			this.trackBarResolution.BackColor = System.Drawing.SystemColors.Control;
			this.trackBarResolution.Location = new System.Drawing.Point(5, 21);
			this.trackBarResolution.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.trackBarResolution.Name = "trackBarResolution";
			this.trackBarResolution.Size = new System.Drawing.Size(227, 45);
			this.trackBarResolution.TabIndex = 0;
			this.trackBarResolution.Scroll += new System.EventHandler(this.trackBarResolution_Scroll);
			this.tabSettings.Controls.Add(this.tabPageVisualSetting);
			this.tabSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabSettings.Location = new System.Drawing.Point(0, 0);
			this.tabSettings.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.tabSettings.Name = "tabSettings";
			this.tabSettings.SelectedIndex = 0;
			this.tabSettings.Size = new System.Drawing.Size(385, 363);
			this.tabSettings.TabIndex = 0;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.SystemColors.Control;
			base.ClientSize = new System.Drawing.Size(385, 363);
			base.Controls.Add(this.tabSettings);
			this.Font = new System.Drawing.Font("Microsoft YaHei", 9f);
			this.ForeColor = System.Drawing.Color.Black;
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			base.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Configuration";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "osu! Configuration";
			base.TopMost = true;
			this.tabPageVisualSetting.ResumeLayout(false);
			this.tabPageVisualSetting.PerformLayout();
			this.panelResolution.ResumeLayout(false);
			this.panelResolution.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.trackBarResolution).EndInit();
			this.tabSettings.ResumeLayout(false);
			base.ResumeLayout(false);
		}
	}
}
