/*
 * Scans the Songs folder under the working directory once and sorts each loose file found there,
 * while a borderless progress window shows each file's name. Check clears the shared static
 * results and runs the scan. Run unpacks osz2, osz and zip archives into a scratch _tmp folder,
 * reads the .osu headers inside to choose a folder name, then renames or merges that folder into
 * Songs. It moves mp3, ogg and osu files into a folder named after the file. The static checksum
 * and file name fields keep the first new item found, and Check returns whether anything new was
 * handled.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using osu.Configuration;
using osu.Constants;
using osu.GameplayElements.Beatmaps;
using osu_common.Osz;
using osu.Graphics.Notifications;
using FileInfo = System.IO.FileInfo;

namespace osu.Helpers.Forms
{
    /// <summary>
    ///     Progress window shown while new beatmaps are extracted.
    /// </summary>
    public class ProcessBeatmaps : Form
    {
        /// <summary>
        /// Set by Run whenever a file is moved or an archive is unpacked, and read back by Check
        /// after the scan finishes.
        /// </summary>
        private static bool hasNewFiles;
        private static ProcessBeatmaps instance;
        /// <summary>
        /// Checksum of the first .osu found in any archive during this scan. It stays empty if none
        /// was found, which is why only an empty value gets overwritten.
        /// </summary>
        internal static string newBeatmapChecksum = "";
        /// <summary>
        /// Name of the first mp3 moved during this scan, or empty if there was none.
        /// </summary>
        internal static string newFileFilename = "";

        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private IContainer components;

        internal Label text;

        internal ProcessBeatmaps()
        {
            InitializeComponent();
            Point p = GameBase.Form.Location;
            // Centres the 400 by 64 window over the game window. For example, a game window at
            // (100,100) of size 800x600 puts it at (300,368).
            p.Offset(GameBase.Form.Width/2 - 200, GameBase.Form.Height/2 - 32);
            Location = p;
            Size = new Size(400, 64);
        }

        /// <summary>
        /// Clears the results of any earlier scan before running, so the returned flag and the two
        /// static fields describe only this call. Run executes synchronously on the calling thread.
        /// </summary>
        internal static bool Check()
        {
            newBeatmapChecksum = "";
            newFileFilename = "";
            instance = new ProcessBeatmaps();
            instance.Run();
            return hasNewFiles;
        }

        private void Run()
        {
            hasNewFiles = false;
            // The Songs folder is resolved against the current directory, so the result depends on
            // the process working directory at call time.
            string destpath = Directory.GetCurrentDirectory() + @"\Songs\";
            if (!Directory.Exists(destpath))
            {
                Directory.CreateDirectory(destpath);
            }

            // Only files directly in Songs are visited, so subfolders that already hold songs are
            // not touched. The list is taken once, so folders created below do not disturb the
            // loop.
            foreach (string f in Directory.GetFiles(destpath))
            {
                // The extension is taken without the dot and lowercased, so "Song.OSZ" matches the
                // "osz" case.
                string extension = Path.GetExtension(f).Trim('.').ToLower();
                // deal with DB
                if (extension.Equals("db", StringComparison.OrdinalIgnoreCase))
                {
                    // A failed delete is ignored. The db file then just falls through the switch,
                    // which has no db case.
                    try
                    {
                        File.Delete(f);
                    }
                    catch
                    {
                    }
                }
                // The window is only shown once a file is found, parented to the game form, so an
                // empty Songs folder never shows it.
                if (!Visible)
                {
                    Show(GameBase.Form);
                }
                string fileName = Path.GetFileName(f);
                // Names longer than 50 characters are cut to the first 50 plus an ellipsis.
                // Refresh forces a repaint because the loop blocks the message pump.
                text.Text = fileName.Length > 50 ? Path.GetFileName(f).Remove(50) + "..." : fileName;
                Refresh();
                switch (extension)
                {
                    case "osz2":
                        // Scratch folder shared by all archive types. Leftover files from an
                        // earlier run are deleted first so they are not merged into this song.
                        string destpathTEMP = destpath + "_tmp";
                        if (!Directory.Exists(destpathTEMP))
                            Directory.CreateDirectory(destpathTEMP);
                        else
                        {
                            foreach (string t in Directory.GetFiles(destpathTEMP))
                            {
                                File.Delete(t);
                            }
                        }

                        new OszContainer(f, General.OSU_KEY).ExtractAll(destpathTEMP);

                        {
                            // A read-only archive is made writable first, because File.Delete
                            // throws on read-only files.
                            FileInfo archiveInfo = new FileInfo(f);
                            if ((Convert.ToInt32(archiveInfo.Attributes) & Convert.ToInt32(FileAttributes.ReadOnly)) > 0)
                            {
                                archiveInfo.Attributes = archiveInfo.Attributes & ~FileAttributes.ReadOnly;
                            }
                            File.Delete(f);


                            // The folder name defaults to the archive name and is replaced by the
                            // sort title of any .osu with both artist and title set. With several
                            // such files, the last one wins.
                            string dirname = Path.GetFileNameWithoutExtension(f);

                            string[] files = Directory.GetFiles(destpathTEMP, "*.osu");

                            foreach (string osuFile in files)
                            {
                                Beatmap b = new BeatmapV2(f);
                                b.Filename = osuFile;
                                BeatmapManager.ProcessHeaders(b);

                                // Every checksum is recorded in NewFiles, but only the first one
                                // becomes newBeatmapChecksum.
                                GameBase.NewFiles.Add(b.BeatmapChecksum);

                                if (newBeatmapChecksum.Length == 0)
                                    newBeatmapChecksum = b.BeatmapChecksum;

                                if (b.Artist.Length > 0 && b.Title.Length > 0)
                                    dirname = b.SortTitle;
                            }

                            // Strips characters unusable in a Windows path from the chosen name
                            // before the destination path is built.
                            dirname = GameBase.WindowsFilenameStrip(dirname);

                            // If the song folder already exists, the scratch folder is merged into
                            // it file by file, replacing same-named files. Otherwise the whole
                            // scratch folder is renamed into place, which also removes _tmp.
                            if (Directory.Exists(destpath + dirname))
                                RecursiveMove(destpathTEMP, destpath + dirname);
                            else
                                Directory.Move(destpathTEMP, destpath + dirname);
                            hasNewFiles = true;
                        }
                        break;
                    case "osz":
                    case "zip":
                        string destpathTEMPZ = destpath + "_tmp";
                        // Any failure here, including an unreadable archive, only shows a message.
                        // The archive then stays in Songs and the loop goes on to the next file.
                        try
                        {
                            if (!Directory.Exists(destpathTEMPZ))
                                Directory.CreateDirectory(destpathTEMPZ);
                            else
                            {
                                foreach (string t in Directory.GetFiles(destpathTEMPZ))
                                {
                                    File.Delete(t);
                                }
                            }

                            ExtractArchive(f, destpathTEMPZ);

                            {
                                FileInfo archiveInfo = new FileInfo(f);
                                if ((Convert.ToInt32(archiveInfo.Attributes) & Convert.ToInt32(FileAttributes.ReadOnly)) > 0)
                                {
                                    archiveInfo.Attributes = archiveInfo.Attributes & ~FileAttributes.ReadOnly;
                                }

                                File.Delete(f);
                            }

                            string dirname = Path.GetFileNameWithoutExtension(f);

                            string[] files = Directory.GetFiles(destpathTEMPZ, "*.osu");

                            foreach (string osuFile in files)
                            {
                                Beatmap b = new Beatmap();
                                b.Filename = osuFile;
                                BeatmapManager.ProcessHeaders(b);

                                GameBase.NewFiles.Add(b.BeatmapChecksum);

                                if (newBeatmapChecksum.Length == 0)
                                    newBeatmapChecksum = b.BeatmapChecksum;

                                if (b.Artist.Length > 0 && b.Title.Length > 0)
                                    dirname = b.SortTitle;
                            }

                            dirname = GameBase.WindowsFilenameStrip(dirname);

                            if (Directory.Exists(destpath + dirname))
                                RecursiveMove(destpathTEMPZ, destpath + dirname);
                            else
                                Directory.Move(destpathTEMPZ, destpath + dirname);
                            hasNewFiles = true;
                        }
                        catch (Exception)
                        {
                            NotificationManager.ShowMessage("Unable to move beatmap " + Path.GetFileName(f) +
                                                           " - to/from the tmp directory.");
                            Console.WriteLine("breakpoint");
                        }
                        break;
                    case "mp3":
                    case "ogg":
                    case "osu":
                        // Each loose audio or chart file gets a folder named after the file
                        // without its extension. For example, Songs\track.mp3 goes to
                        // Songs\track\track.mp3.
                        string destpathTEMPB = destpath + Path.GetFileNameWithoutExtension(f);
                        if (!Directory.Exists(destpathTEMPB))
                        {
                            Directory.CreateDirectory(destpathTEMPB);
                        }
                        // Only the first mp3 of the scan is remembered. hasNewFiles is set even if
                        // the move below fails.
                        if (extension.Equals("mp3", StringComparison.OrdinalIgnoreCase) && newFileFilename.Length == 0)
                        {
                            newFileFilename = Path.GetFileName(f);
                        }
                        hasNewFiles = true;
                        try
                        {
                            // A same-named file already in the target folder is removed so the
                            // move can succeed. A failure here is ignored and surfaces in the move
                            // instead.
                            if (File.Exists(destpathTEMPB + @"\" + Path.GetFileName(f)))
                            {
                                File.Delete(destpathTEMPB + @"\" + Path.GetFileName(f));
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            try
                            {
                                // The move is tried first. If it throws, the file is copied
                                // instead, which leaves the original in Songs.
                                File.Move(destpath + Path.GetFileName(f), destpathTEMPB + @"\" + Path.GetFileName(f));
                            }
                            catch
                            {
                                File.Copy(destpath + Path.GetFileName(f), destpathTEMPB + @"\" + Path.GetFileName(f));
                            }
                        }
                        catch (Exception)
                        {
                            NotificationManager.ShowMessage("Unable to move file " + Path.GetFileName(f) +
                                                           " - probably in use by another application.");
                        }
                        break;
                }
            }

            // Ends the progress window once every file has been handled.
            Close();
        }

        /// <summary>
        /// Writes every entry of the zip under targetFolder, creating folders as needed and
        /// overwriting existing files. Entry paths are resolved to full paths, and any entry whose
        /// result falls outside root, such as a name climbing with "..", is skipped. The trailing
        /// separator on root keeps a sibling folder like "_tmp2" from passing the prefix test.
        /// </summary>
        private static void ExtractArchive(string archive, string targetFolder)
        {
            string root = Path.GetFullPath(targetFolder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;

            using (ZipFile zip = new ZipFile(archive))
            {
                foreach (ZipEntry entry in zip)
                {
                    string target = Path.GetFullPath(Path.Combine(root, entry.Name));
                    if (!target.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                        continue;

                    if (entry.IsDirectory)
                    {
                        Directory.CreateDirectory(target);
                        continue;
                    }
                    // Entries that are neither folders nor regular files are skipped.
                    if (!entry.IsFile)
                        continue;

                    string dir = Path.GetDirectoryName(target);
                    if (!string.IsNullOrEmpty(dir))
                        Directory.CreateDirectory(dir);

                    using (Stream input = zip.GetInputStream(entry))
                    using (FileStream output = File.Create(target))
                    {
                        input.CopyTo(output);
                    }
                }
            }
        }

        /// <summary>
        /// Merges oldFolder into newFolder depth first. Subfolders are recreated and merged, then
        /// files are moved over, replacing same-named targets. Finally oldFolder, now empty, is
        /// deleted.
        /// </summary>
        private void RecursiveMove(string oldFolder, string newFolder)
        {
            if (oldFolder == @"Songs\")
            {
                return;
            }

            string[] folders = Directory.GetDirectories(oldFolder);
            foreach (string d in folders)
            {
                // Takes the last path segment of d. For example, C:\x\Songs\_tmp\sb gives
                // newFolder\sb.
                string folder = newFolder + @"\" + d.Remove(0, d.LastIndexOf('\\') + 1);
                try
                {
                    // Errors are ignored here, and CreateDirectory does nothing when the folder
                    // already exists.
                    Directory.CreateDirectory(folder);
                }
                catch
                {
                }
                RecursiveMove(d, folder);
            }

            string[] files = Directory.GetFiles(oldFolder);
            foreach (string f in files)
            {
                string file = newFolder + @"\" + Path.GetFileName(f);
                try
                {
                    if (File.Exists(file))
                    {
                        File.Delete(file);
                    }

                    try
                    {
                        File.Move(f, file);
                    }
                    catch (Exception)
                    {
                        File.Copy(f, file);
                    }
                }
                catch (Exception)
                {
                    // If neither the move nor the copy works, the source file is deleted so that
                    // the final Directory.Delete finds an empty folder.
                    if (File.Exists(f))
                    {
                        File.Delete(f);
                    }
                }
            }

            // Directory.Delete without recursion requires an empty folder, which the loops above
            // arrange.
            Directory.Delete(oldFolder);
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            text = new Label();
            SuspendLayout();
            // 
            // text
            // 
            text.BackColor = Color.Transparent;
            text.FlatStyle = FlatStyle.Flat;
            text.Font = new Font("Verdana", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte) (0)));
            text.ForeColor = Color.White;
            text.Location = new Point(3, 22);
            text.Name = "text";
            text.Size = new Size(392, 25);
            text.TabIndex = 0;
            text.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // ProcessBeatmaps
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackgroundImage = Properties.Resources.extracting;
            ClientSize = new Size(400, 64);
            ControlBox = false;
            Controls.Add(text);
            FormBorderStyle = FormBorderStyle.None;
            Name = "ProcessBeatmaps";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Extracting New Beatmaps!";
            ResumeLayout(false);
        }

        #endregion
    }
}
