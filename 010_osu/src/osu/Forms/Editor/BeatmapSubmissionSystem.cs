/*
 * Runs a dialog that sends the current beatmap set to the web host in three stages on one
 * BackgroundWorker. The Upload button starts a worker that posts each difficulty file to get a set
 * id and upload tickets, and may pack an archive. Its completion handler fills in the subject and
 * message, then rewires the worker to upload the ticketed files. The Submit button then rewires it
 * to post the forum message, after which the window closes. Each stage unhooks its handlers before
 * the next attaches, and the fields below carry server replies from one stage to the next.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Net;
using ICSharpCode.SharpZipLib.Zip;
using osu.GameplayElements.Beatmaps;
using osu.Configuration;
using System.Drawing;
using System.Web;
using osu;

namespace osu.Forms.Editor
{
    class BeatmapSubmissionSystem : Form
    {
        /// <summary>
        /// Shared by all three stages; which work runs depends only on the DoWork and
        /// RunWorkerCompleted handlers attached at the time.
        /// </summary>
        BackgroundWorker bgWeb = new BackgroundWorker();
        int progress;
        /// <summary>
        /// Set by a worker stage; when non-null, the completion handler shows it and closes the
        /// window.
        /// </summary>
        string error;
        /// <summary>
        /// Generated header that forumSubmit_do puts in front of the user's own text.
        /// </summary>
        string newMessage;
        string oldMessage;
        string oldSubject;

        /// <summary>
        /// Local files paired with server tickets; when an archive is built it is the only entry,
        /// placed first.
        /// </summary>
        List<UploadTicket> osuUploadTickets = new List<UploadTicket>();

        /// <summary>
        /// Zero after the first stage means no set id was received, which the completion handler
        /// treats as an error.
        /// </summary>
        int beatmapSetId = 0;
        string oszTicket;
        /// <summary>
        /// Server-supplied archive name, used as a local path relative to the working directory and
        /// in download URLs.
        /// </summary>
        string oszFilename;
        /// <summary>
        /// Archive size in kilobytes, either measured after packing or parsed from the existing
        /// topic's text.
        /// </summary>
        long filesize;

        bool uploadError;
        bool formClosing;
        bool isNewSubmission = true;
        int threadId;
        int approved;

        /// <summary>
        /// Used for the forum post; OnClosing cancels it if a request is still running.
        /// </summary>
        WebClient w = new WebClient();

        List<Beatmap> beatmaps;

        internal BeatmapSubmissionSystem()
        {
            InitializeComponent();
            checkLoad.Checked = ConfigManager.sLoadSubmittedThread;

            timer1.Tick += new EventHandler(timer1_Tick);

            // Difficulties of one set are found by equal artist, title and creator to the current
            // beatmap.
            beatmaps =
                    BeatmapManager.BeatmapAvailable.FindAll(
                    delegate(Beatmap b)
                        {
                            return b.Artist == BeatmapManager.Current.Artist
                                && b.Title == BeatmapManager.Current.Title
                                && b.Creator == BeatmapManager.Current.Creator;
                        }
                    );
        }


        /// <summary>
        /// The marquee bar steps 5 per tick and wraps: 100 + 5 = 105, and 105 % 105 = 0. Any
        /// exception from Invoke, such as after the window handle is gone, is ignored.
        /// </summary>
        void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                this.Invoke((VoidDelegate)delegate
                {
                    progressBar1.Value = (progressBar1.Value + 5) % 105;
                });
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs on the worker thread. Reply lines: [0] status, [1] set id, [2] archive ticket, [3]
        /// this file's ticket, [4] archive name; for status "old", also [5] topic id, [6] approval
        /// state, [7] subject, and [8] onward the old message.
        /// </summary>
        void initialSubmission_do(object sender, DoWorkEventArgs e)
        {
            bool isNewBeatmap = true;

            foreach (Beatmap b in beatmaps)
            {
                // r=1 is sent until one reply has been parsed, then r=0 for the remaining
                // difficulties.
                string requestURL = String.Format(ConfigManager.sWebHost + "/web/osu-bmsubmit-getid2.php?u={0}&p={1}&r={2}", HttpUtility.UrlEncode(ConfigManager.sUsername), HttpUtility.UrlEncode(ConfigManager.sPassword), isNewBeatmap ? 1 : 0);

                FileStream fs = File.OpenRead(b.FilenameFull);
                byte[] bytes = new byte[fs.Length];
                fs.Read(bytes, 0, (int)fs.Length);
                fs.Close();

                string response = UploadFileEx(bytes, Path.GetFileName(b.Filename), requestURL);
                string[] args = response.Split('\n');

                if (args[0] == "ranked") {
					// The completion handler shows it and closes the window, on the window's own thread.
					error = "This beatmap is already ranked.  Updates to ranked maps are not supported currently!";
					return;
				}

                // A one-line reply is taken as the error text itself.
                if (args.Length < 2) {
                    error = args[0];
                } else {
                    beatmapSetId = int.Parse(args[1]);
                    oszTicket = args[2];

                    osuUploadTickets.Add(new UploadTicket(b.FilenameFull, args[3]));

                    // The name becomes a local path, so anything other than a single plain file
                    // name is rejected.
                    if (!IsPlainFileName(args[4])) {
                        error = "Invalid archive name received: " + args[4];
                        return;
                    }
                    oszFilename = args[4];

                    if (args[0] == "old") {
                        isNewSubmission = false;

                        threadId = int.Parse(args[5]);
                        approved = int.Parse(args[6]);
                        oldSubject = args[7];
                        oldMessage = "";
                        // Rebuilds the old message with CRLF line ends. Filesize example:
                        // "[b]Filesize:[/b] 1,234kb" loses everything before the last space, then
                        // the comma and "kb", leaving " 1234", which int.Parse reads as 1234.
                        for (int i = 8; i < args.Length; i++)
                        {
                            if (args[i].Contains("Filesize"))
                                filesize = int.Parse(args[i].Remove(0, args[i].LastIndexOf(' ')).Replace(",","").Replace("kb",""));

                            oldMessage += args[i] + "\r\n";
                        }
                    }

                    // Marks that one reply succeeded, so later requests send r=0.
                    isNewBeatmap = false;
                }
            }

            // An archive is built for a new set or for a full submission; clearing first drops the
            // per-file tickets so only the archive is uploaded. A standard resubmission keeps the
            // per-file tickets and builds no archive.
            if (isNewSubmission || radioFull.Checked) {
                osuUploadTickets.Clear();

                // The entry-name code page is a static setting, so it is set before packing.
                ZipStrings.CodePage = 932;

                FastZip fz = new FastZip();
                // Packs only the top level of the beatmap folder (not recursive); the filter
                // leaves out any file whose name ends in 'z'.
                fz.CreateZip(oszFilename, BeatmapManager.Current.ContainingFolder, false, "[^z]+$");
                // Integer division by 1024, so 5,000,000 bytes gives 4882.
                filesize = new FileInfo(oszFilename).Length / 1024;

                // Inserted first so the upload loop sends r=1 for the archive.
                osuUploadTickets.Insert(0, new UploadTicket(oszFilename, oszTicket));
            }
        }

        /// <summary>
        /// Path.GetInvalidFileNameChars includes the directory separators, so a name that passes
        /// cannot point into another folder.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name)
                && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// formClosing is set first so later updateStatus calls stop touching the form. Deleting an
        /// archive that is already gone is not an error.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
			formClosing = true;

			if (w.IsBusy)
				w.CancelAsync();
			
			if (oszFilename != null)
                File.Delete(oszFilename);

            base.OnClosing(e);
            timer1.Stop();
        }

        /// <summary>
        /// Runs on the UI thread after the first stage. On success it enables the editing panel and
        /// starts the upload stage at once.
        /// </summary>
        void initialSubmission_complete(object sender, RunWorkerCompletedEventArgs e)
        {	
			if (error != null) {
				MessageBox.Show(this, "An error occurred:\n" + error);
				Close();
				return;
			}

			if (beatmapSetId == 0) {
				MessageBox.Show(this, "An error occurred.");
				Close();
				return;
			}


			panelMain.Enabled = true;

			if (isNewSubmission) {
				checkBump.Enabled = false;
			} else {
				// For an existing topic, approval -1 selects Work in Progress and 0 selects
				// Complete Submission.
				radioButton1.Checked = approved == -1;
				radioButton2.Checked = approved == 0;
			}


			// Unhooked before the upload handlers attach, so the shared worker does not run the
			// first stage again.
			bgWeb.DoWork -= initialSubmission_do;
			bgWeb.RunWorkerCompleted -= initialSubmission_complete;
			newMessage = "[size=85]This beatmap was submitted using in-game submission on " + DateTime.Now.ToLongDateString() + " at " + DateTime.Now.ToLongTimeString() + "[/size]\n";
			newMessage += "\n[b]Artist:[/b] " + beatmaps[0].Artist;
			newMessage += "\n[b]Title:[/b] " + beatmaps[0].Title;
			// BPM is 60000 divided by the first timing point's beat length; 500 ms gives
			// 1000/500*60 = 120.
			newMessage += "\n[b]BPM:[/b] " + Math.Round(1000/beatmaps[0].TimingPoints[0].beatLength*60, 2);
			newMessage += "\n[b]Filesize:[/b] " + filesize.ToString(GameBase.nfi) + "kb";
			// Total length is in milliseconds: 185000 gives 3 minutes and 5 seconds, shown as
			// "03:05".
			newMessage += "\n[b]Play Time:[/b] " + String.Format("{0:00}:{1:00}",beatmaps[0].TotalLength / 60000, (beatmaps[0].TotalLength % 60000) / 1000);
			newMessage += "\n[b]Difficulties Available:[/b]\n[list]";

			// Square brackets in file names are percent-encoded so they do not end the url tag
			// early; an empty version name is shown as "Normal".
			foreach (Beatmap b in beatmaps)
				newMessage += "[*][url=" + ConfigManager.sWebHost + "/web/maps/" + Path.GetFileName(b.Filename).Replace("[","%5B").Replace("]","%5D") + "]" + (b.Version.Length > 0 ? b.Version : "Normal") + "[/url] (" + Math.Round(b.DifficultyStarsRaw,2) + " stars, " + b.ObjectCount + " notes)\n";

			newMessage += "[/list]\n";
			newMessage += "\n[size=150][b]Download: [url=" + ConfigManager.sWebHost + "/bss/" + oszFilename + "]" + beatmaps[0].Artist + " - " + beatmaps[0].Title + "[/url][/b][/size]";
			newMessage += "\n[b]Information:[/b] [url=" + ConfigManager.sWebHost + "/index.php?p=song&s=" + beatmapSetId + "]Scores/Beatmap Listing[/url]";

			// This separator lets a later edit split the generated header from the user's text.
			newMessage += "\n---------------\n";

			if (beatmaps[0].Artist.Length == 0)
				textSubject.Text = beatmaps[0].Title;
			else
				textSubject.Text = beatmaps[0].Artist + " - " + beatmaps[0].Title;

			textMessage.Text = "Enter your message here.  Links and general information will automatically be added above this.";

			if (!isNewSubmission) {
				textSubject.Text = oldSubject;
				// The separator plus CRLF is 17 characters, so the Remove keeps only what follows
				// it. A separator at index 0 falls to the else branch.
				if (oldMessage.IndexOf("---------------\r\n") > 0)
					textMessage.Text = oldMessage.Remove(0, oldMessage.IndexOf("---------------")+17).Trim(new char[] { '\n', '\r' });
				else
					textMessage.Text = oldMessage;
			}
			// The placeholder is selected so typing replaces it.
			textMessage.Focus();
			textMessage.SelectAll();


			bgWeb.DoWork += uploadFiles_do;
			bgWeb.RunWorkerCompleted += uploadFiles_complete;
			bgWeb.RunWorkerAsync();
		}

		/// <summary>
		/// On Retry the upload handlers stay attached, so RunWorkerAsync repeats only the upload
		/// stage. They are unhooked only after a clean run.
		/// </summary>
		void uploadFiles_complete(object sender, RunWorkerCompletedEventArgs e)
		{
            timer1.Stop();
			
			if (!formClosing)
				progressBar1.Value = 100;
			
			download.Enabled = true;
			// Spaces in the archive name are encoded so the URL can be copied as it is.
			download.Text = ConfigManager.sWebHost + "/bss/" + oszFilename.Replace(" ", "%20");
			
			if (uploadError) {
				if (DialogResult.Yes == MessageBox.Show(this, "Error during upload.  Retry?", "osu!", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1)) {
					bgWeb.RunWorkerAsync();
					return;
				} else {
					Close();
					return;
				}
			} else updateStatus("Files uploaded!");

			bgWeb.DoWork -= uploadFiles_do;
			bgWeb.RunWorkerCompleted -= uploadFiles_complete;
			buttonSubmit.Enabled = true;
		}

		/// <summary>
		/// Runs on the worker thread. The first entry sends r=1; a failed upload sets uploadError
		/// but the loop goes on with the next file.
		/// </summary>
		void uploadFiles_do(object sender, DoWorkEventArgs e)
		{
			uploadError = false;

			updateStatus("Ready to upload " + osuUploadTickets.Count + " files.");
			for (int i = 0; i < osuUploadTickets.Count; ++i) {
                UploadTicket osuUploadTicket = osuUploadTickets[i];

				updateStatus(String.Format("Uploading {0}...", Path.GetFileName(osuUploadTicket.Filename), osuUploadTicket.Ticket));

				string requestURL = String.Format(ConfigManager.sWebHost + "/upload.php?u={0}&p={1}&c={2}&of={3}&oc={4}&r={5}", 
                    HttpUtility.UrlEncode(ConfigManager.sUsername), HttpUtility.UrlEncode(ConfigManager.sPassword), osuUploadTicket.Ticket, 
                    HttpUtility.UrlEncode(oszFilename), oszTicket, i==0 ? 1:0);

				FileStream fs = File.OpenRead(osuUploadTicket.Filename);
				byte[] bytes = new byte[fs.Length];
				fs.Read(bytes, 0, (int)fs.Length);
				fs.Close();

				string response;
				
				try
				{
					response = UploadFileEx(bytes, Path.GetFileName(osuUploadTicket.Filename), requestURL);
					Console.WriteLine(response);
				}
				catch (Exception) { uploadError = true; }

				// Percent done after each file: with 3 files, after the second (i = 1) it is
				// (2/3)*100, truncated to 66.
				progress = (int)((i + 1) / (float)osuUploadTickets.Count * 100);
			}

			// A failed upload keeps the archive for a retry; closing the window deletes it.
			if (oszFilename != null && !uploadError)
                File.Delete(oszFilename);
		}

		/// <summary>
		/// Sends one multipart/form-data POST with a single file part named "osu" and returns the
		/// reply body as text. Exceptions from the request reach the caller.
		/// </summary>
		internal string UploadFileEx(byte[] bytes, string filename, string url)
		{
			Uri uri = new Uri(url);
			// The boundary comes from the current tick count in hex.
			string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
			request.Timeout = 100000000;
			request.ContentType = "multipart/form-data; boundary=" + boundary;
			request.Method = "POST";

			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("--");
			stringBuilder.Append(boundary);
			stringBuilder.Append("\r\n");

			stringBuilder.Append("Content-Disposition: form-data; name=\"");
			stringBuilder.Append("osu");
			stringBuilder.Append("\"; filename=\"");
			stringBuilder.Append(filename);
			stringBuilder.Append("\"");
			stringBuilder.Append("\r\n");

			stringBuilder.Append("Content-Type: ");

			stringBuilder.Append("application/octet-stream");

			stringBuilder.Append("\r\n");
			stringBuilder.Append("\r\n");

			string postHeader = stringBuilder.ToString();
			// The part header is UTF-8 encoded, so a non-ASCII file name takes several bytes;
			// ContentLength below is summed from these byte arrays, not from string lengths.
			byte[] postHeaderBytes = System.Text.Encoding.UTF8.GetBytes(postHeader);

			byte[] boundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

			long length = postHeaderBytes.Length + bytes.Length + boundaryBytes.Length;
			request.ContentLength = length;

			Stream requestStream = request.GetRequestStream();

			requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
			requestStream.Write(bytes, 0, bytes.Length);

			requestStream.Write(boundaryBytes, 0, boundaryBytes.Length);

			WebResponse responce = request.GetResponse();
			
			Stream s = responce.GetResponseStream();
			StreamReader sr = new StreamReader(s);

			string output = sr.ReadToEnd();

			Console.WriteLine(output);
			return output;
		}

		private void buttonSubmit_Click(object sender, EventArgs e)
		{
			// Disabling the button stops a second post while the worker runs.
			timer1.Start();
			bgWeb.DoWork += forumSubmit_do;
			bgWeb.RunWorkerCompleted += forumSubmit_complete;
			bgWeb.RunWorkerAsync();
			buttonSubmit.Enabled = false;
		}

		/// <summary>
		/// Runs on the UI thread; threadId comes from the post reply, so the browser opens the
		/// topic just created or updated.
		/// </summary>
		void forumSubmit_complete(object sender, RunWorkerCompletedEventArgs e)
		{
            timer1.Stop();

			if (!formClosing)
				progressBar1.Value = 100;
			
			updateStatus("Posted to forums!");

            if (checkLoad.Checked)
                System.Diagnostics.Process.Start(ConfigManager.sWebHost + "/forum/viewtopic.php?t=" + threadId);
 
			Close();
		}

		void forumSubmit_do(object sender, DoWorkEventArgs e)
		{
			updateStatus("Posting to forums...");

			NameValueCollection n = new NameValueCollection();

			n.Add("u", ConfigManager.sUsername);
			n.Add("p", ConfigManager.sPassword);
			n.Add("b", beatmapSetId.ToString());
			n.Add("subject", textSubject.Text);
			// Carriage returns are removed so the posted message uses bare newlines throughout.
			n.Add("message", newMessage + textMessage.Text.Replace("\r", ""));
			n.Add("bumprequest", checkBump.Checked ? "1" : "0");
			// radioButton2 is Complete Submission; unchecked, it posts as work in progress.
			n.Add("complete", radioButton2.Checked ? "1" : "0");

			byte[] responseArray = w.UploadValues(ConfigManager.sWebHost + "/web/osu-bmsubmit-post2.php", "POST", n);

			string[] args = System.Text.Encoding.UTF8.GetString(responseArray).Split('\n');

			// The first reply line is the topic id.
			threadId = int.Parse(args[0]);
		}

		/// <summary>
		/// Invoke runs the update on the UI thread and blocks the caller until it is done; it is
		/// skipped once the window is closing.
		/// </summary>
		void updateStatus(string message)
		{
			if (formClosing) return;
			this.Invoke((VoidDelegate)delegate { status.Text = message; });
		}

		private void buttonUpload_Click(object sender, EventArgs e)
		{
            timer1.Start();

			// panel1 covers the same area as panelMain, so hiding it shows the still-disabled
			// editing panel.
			panel1.Visible = false;

			bgWeb.RunWorkerCompleted += initialSubmission_complete;
			bgWeb.DoWork += initialSubmission_do;
			bgWeb.RunWorkerAsync();
			updateStatus("Authenticating and retrieving beatmap upload tickets.");
		}

		private void checkLoad_CheckedChanged(object sender, EventArgs e)
		{
			ConfigManager.sLoadSubmittedThread = checkLoad.Checked;
		}

		private void download_Click(object sender, EventArgs e)
		{
			download.SelectAll();
		}

		/// <summary>
		/// Any edit is overwritten with the download URL, so the box acts as a copyable display.
		/// </summary>
		private void download_TextChanged(object sender, EventArgs e)
		{
			download.Text = ConfigManager.sWebHost + "/bss/" + oszFilename.Replace(" ", "%20");
		}

		/// <summary>
		/// Keeps the two choices opposite and shows the selected one in indigo;
		/// radioFull_CheckedChanged mirrors it.
		/// </summary>
		private void radioStandard_CheckedChanged(object sender, EventArgs e)
		{
			radioFull.Checked = !radioStandard.Checked;
			radioFull.ForeColor = radioFull.Checked ? Color.Indigo : Color.Black;
			radioStandard.ForeColor = radioStandard.Checked ? Color.Indigo : Color.Black;
		}

		private void radioFull_CheckedChanged(object sender, EventArgs e)
		{
			radioStandard.Checked = !radioFull.Checked;

			radioFull.ForeColor = radioFull.Checked ? Color.Indigo : Color.Black;
			radioStandard.ForeColor = radioStandard.Checked ? Color.Indigo : Color.Black;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the controls. panel1 and panelMain share one location and size, and panelMain and
		/// buttonSubmit start disabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BeatmapSubmissionSystem));
			this.textMessage = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panelForum = new System.Windows.Forms.Panel();
			this.textBox2 = new System.Windows.Forms.TextBox();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.buttonSubmit = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textSubject = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.panelMain = new System.Windows.Forms.Panel();
			this.download = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.checkBump = new System.Windows.Forms.CheckBox();
			this.checkLoad = new System.Windows.Forms.CheckBox();
			this.status = new System.Windows.Forms.Label();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label4 = new System.Windows.Forms.Label();
			this.radioStandard = new System.Windows.Forms.RadioButton();
			this.radioFull = new System.Windows.Forms.RadioButton();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.buttonUpload = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panelForum.SuspendLayout();
			this.panelMain.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// textMessage
			// 
			this.textMessage.AcceptsReturn = true;
			this.textMessage.Location = new System.Drawing.Point(9, 113);
			this.textMessage.Multiline = true;
			this.textMessage.Name = "textMessage";
			this.textMessage.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textMessage.Size = new System.Drawing.Size(569, 161);
			this.textMessage.TabIndex = 0;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 98);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 13);
			this.label1.TabIndex = 1;
			this.label1.Text = "Message:";
			// 
			// panelForum
			// 
			this.panelForum.Controls.Add(this.textBox2);
			this.panelForum.Controls.Add(this.radioButton2);
			this.panelForum.Controls.Add(this.radioButton1);
			this.panelForum.Location = new System.Drawing.Point(340, 6);
			this.panelForum.Name = "panelForum";
			this.panelForum.Size = new System.Drawing.Size(240, 101);
			this.panelForum.TabIndex = 2;
			// 
			// textBox2
			// 
			this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox2.Location = new System.Drawing.Point(5, 5);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.ReadOnly = true;
			this.textBox2.Size = new System.Drawing.Size(227, 37);
			this.textBox2.TabIndex = 12;
			this.textBox2.Text = "Select a forum to post to (changing this for an existing post will move it):";
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Checked = true;
			this.radioButton2.Location = new System.Drawing.Point(51, 69);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(125, 17);
			this.radioButton2.TabIndex = 1;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = "Complete Submission";
			this.radioButton2.UseVisualStyleBackColor = true;
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.Location = new System.Drawing.Point(51, 46);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(133, 17);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.Text = "Work in Progress/Help";
			this.radioButton1.UseVisualStyleBackColor = true;
			// 
			// buttonSubmit
			// 
			this.buttonSubmit.Enabled = false;
			this.buttonSubmit.Location = new System.Drawing.Point(333, 338);
			this.buttonSubmit.Name = "buttonSubmit";
			this.buttonSubmit.Size = new System.Drawing.Size(144, 37);
			this.buttonSubmit.TabIndex = 3;
			this.buttonSubmit.Text = "Submit";
			this.buttonSubmit.UseVisualStyleBackColor = true;
			this.buttonSubmit.Click += new System.EventHandler(this.buttonSubmit_Click);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(12, 352);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(266, 23);
			this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressBar1.TabIndex = 4;
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(483, 338);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(98, 37);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// textSubject
			// 
			this.textSubject.Location = new System.Drawing.Point(11, 72);
			this.textSubject.Name = "textSubject";
			this.textSubject.Size = new System.Drawing.Size(323, 20);
			this.textSubject.TabIndex = 6;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(11, 54);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(46, 13);
			this.label3.TabIndex = 7;
			this.label3.Text = "Subject:";
			// 
			// panelMain
			// 
			this.panelMain.Controls.Add(this.download);
			this.panelMain.Controls.Add(this.label2);
			this.panelMain.Controls.Add(this.checkBump);
			this.panelMain.Controls.Add(this.checkLoad);
			this.panelMain.Controls.Add(this.textSubject);
			this.panelMain.Controls.Add(this.label3);
			this.panelMain.Controls.Add(this.textMessage);
			this.panelMain.Controls.Add(this.label1);
			this.panelMain.Controls.Add(this.panelForum);
			this.panelMain.Enabled = false;
			this.panelMain.Location = new System.Drawing.Point(1, -3);
			this.panelMain.Name = "panelMain";
			this.panelMain.Size = new System.Drawing.Size(591, 335);
			this.panelMain.TabIndex = 8;
			// 
			// download
			// 
			this.download.Enabled = false;
			this.download.Location = new System.Drawing.Point(11, 28);
			this.download.Name = "download";
			this.download.Size = new System.Drawing.Size(323, 20);
			this.download.TabIndex = 11;
			this.download.Text = "Currently Uploading...";
			this.download.TextChanged += new System.EventHandler(this.download_TextChanged);
			this.download.Click += new System.EventHandler(this.download_Click);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(12, 10);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(147, 13);
			this.label2.TabIndex = 12;
			this.label2.Text = "Beatmap Download Location:";
			// 
			// checkBump
			// 
			this.checkBump.AutoSize = true;
			this.checkBump.Checked = true;
			this.checkBump.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBump.Location = new System.Drawing.Point(13, 303);
			this.checkBump.Name = "checkBump";
			this.checkBump.Size = new System.Drawing.Size(227, 17);
			this.checkBump.TabIndex = 10;
			this.checkBump.Text = "Bump this topic (maximum of once per day)";
			this.checkBump.UseVisualStyleBackColor = true;
			// 
			// checkLoad
			// 
			this.checkLoad.AutoSize = true;
			this.checkLoad.Location = new System.Drawing.Point(13, 280);
			this.checkLoad.Name = "checkLoad";
			this.checkLoad.Size = new System.Drawing.Size(243, 17);
			this.checkLoad.TabIndex = 9;
			this.checkLoad.Text = "Load forum topic in a browser after submission";
			this.checkLoad.UseVisualStyleBackColor = true;
			this.checkLoad.CheckedChanged += new System.EventHandler(this.checkLoad_CheckedChanged);
			// 
			// status
			// 
			this.status.AutoSize = true;
			this.status.Location = new System.Drawing.Point(13, 335);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(132, 13);
			this.status.TabIndex = 9;
			this.status.Text = "Ready to upload your files!";
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label4);
			this.panel1.Controls.Add(this.radioStandard);
			this.panel1.Controls.Add(this.radioFull);
			this.panel1.Controls.Add(this.textBox1);
			this.panel1.Controls.Add(this.buttonUpload);
			this.panel1.Location = new System.Drawing.Point(1, -3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(591, 335);
			this.panel1.TabIndex = 9;
			// 
			// label4
			// 
			this.label4.ForeColor = System.Drawing.Color.Maroon;
			this.label4.Location = new System.Drawing.Point(8, 267);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(373, 48);
			this.label4.TabIndex = 16;
			this.label4.Text = "Please note that standard submission is a lot faster after the first upload - audio/video files are not required to be reuploaded as packaging is handled server-side.";
			// 
			// radioStandard
			// 
			this.radioStandard.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioStandard.Checked = true;
			this.radioStandard.ForeColor = System.Drawing.Color.Indigo;
			this.radioStandard.Location = new System.Drawing.Point(24, 75);
			this.radioStandard.Name = "radioStandard";
			this.radioStandard.Size = new System.Drawing.Size(380, 93);
			this.radioStandard.TabIndex = 15;
			this.radioStandard.TabStop = true;
			this.radioStandard.Text = resources.GetString("radioStandard.Text");
			this.radioStandard.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioStandard.UseVisualStyleBackColor = true;
			this.radioStandard.CheckedChanged += new System.EventHandler(this.radioStandard_CheckedChanged);
			// 
			// radioFull
			// 
			this.radioFull.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioFull.Location = new System.Drawing.Point(24, 177);
			this.radioFull.Name = "radioFull";
			this.radioFull.Size = new System.Drawing.Size(380, 62);
			this.radioFull.TabIndex = 13;
			this.radioFull.Text = "Full Submission\r\n\r\n- Resubmitting a beatmap with new images/video/sounds.\r\n- Resubmitting a beatmap with images/video/sounds removed.";
			this.radioFull.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.radioFull.UseVisualStyleBackColor = true;
			this.radioFull.CheckedChanged += new System.EventHandler(this.radioFull_CheckedChanged);
			// 
			// textBox1
			// 
			this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textBox1.Location = new System.Drawing.Point(11, 12);
			this.textBox1.Multiline = true;
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(341, 57);
			this.textBox1.TabIndex = 11;
			this.textBox1.Text = "Welcome to the beatmap submission system.\r\n\r\nTo get started, click the 'Upload Files' button.  This will begin uploading all necessary files for your beatmap to be distributed to others.";
			// 
			// buttonUpload
			// 
			this.buttonUpload.Location = new System.Drawing.Point(410, 12);
			this.buttonUpload.Name = "buttonUpload";
			this.buttonUpload.Size = new System.Drawing.Size(171, 308);
			this.buttonUpload.TabIndex = 10;
			this.buttonUpload.Text = "Upload Files";
			this.buttonUpload.UseVisualStyleBackColor = true;
			this.buttonUpload.Click += new System.EventHandler(this.buttonUpload_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 25;
			// 
			// BeatmapSubmissionSystem
			// 
			this.AcceptButton = this.buttonSubmit;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(593, 387);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSubmit);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panelMain);
			this.Controls.Add(this.status);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BeatmapSubmissionSystem";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BSS (Beatmap Submission System)";
			this.panelForum.ResumeLayout(false);
			this.panelForum.PerformLayout();
			this.panelMain.ResumeLayout(false);
			this.panelMain.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TextBox textMessage;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panelForum;
		private System.Windows.Forms.RadioButton radioButton2;
		private System.Windows.Forms.RadioButton radioButton1;
		private System.Windows.Forms.Button buttonSubmit;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TextBox textSubject;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Label status;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button buttonUpload;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.TextBox textBox1;
		private System.Windows.Forms.CheckBox checkLoad;
		private System.Windows.Forms.CheckBox checkBump;
		private System.Windows.Forms.TextBox textBox2;
		private System.Windows.Forms.TextBox download;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.RadioButton radioFull;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.RadioButton radioStandard;

		/// <summary>
		/// Pairs a local file path with the ticket sent as the c parameter when that file is
		/// uploaded.
		/// </summary>
		private struct UploadTicket
		{
            readonly internal string Filename;
            readonly internal string Ticket;

            internal UploadTicket(String filename, String ticket)
			{
                Filename = filename;
                Ticket = ticket;
			}
		}

		/// <summary>
		/// Gives anonymous methods a delegate type so they can be passed to Invoke.
		/// </summary>
		private delegate void VoidDelegate();
    }
}
