/*
 * Captures each rendered frame from the OpenGL back buffer and streams it as raw BGRA bytes to a
 * video writer started through ReplayRenderFfmpeg, optionally recording audio alongside.
 * Initialize sets up the stream, the audio and a capture path. WriteFrame, WriteDuplicateFrame and
 * UpdateAudio are then called per frame, and Stop drains pending frames, closes everything and
 * builds the final output. Where pixel buffer objects exist, a ring of three buffers makes
 * readback asynchronous, so each frame reaches the stream two captures late; otherwise pixels are
 * read synchronously into a pinned array. Both paths and duplicate frames share frameOutput, which
 * holds the last frame written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using osu.Audio;
using osu.Configuration;
using osu.Graphics.Notifications;
using osu.Graphics.OpenGl;
using osu.GameplayElements.Scoring;
using OpenTK.Graphics.OpenGL;

namespace osu.ReplayRendering
{
    internal sealed class OpenGlReplayDumpManager : IReplayDumpManager
    {
        /// <summary>
        /// Size of the readback ring: a buffer is mapped only after two newer reads have been
        /// issued behind it.
        /// </summary>
        private const int PboCount = 3;

        /// <summary>
        /// OpenGL buffer names; zero until InitializePbos fills them, and zeroed again after
        /// deletion.
        /// </summary>
        private int[] framePbos = new int[PboCount];
        private bool usePbos;
        /// <summary>
        /// Slot the next capture goes into; right after a capture it points at the oldest filled
        /// slot, which is the one mapped.
        /// </summary>
        private int pboWriteIndex;
        /// <summary>
        /// Counts since the last reset; their difference is the number of captured frames still
        /// waiting in buffers.
        /// </summary>
        private int framesCaptured;
        private int framesWritten;

        private int width;
        private int height;
        private int frameBytes;
        /// <summary>
        /// One frame of width × height × 4 bytes, e.g. 1920 × 1080 gives 8,294,400 bytes.
        /// </summary>
        private byte[] frameOutput;
        /// <summary>
        /// Pins frameOutput so ReadPixels can write straight into it; only taken on the non-PBO
        /// path.
        /// </summary>
        private GCHandle frameOutputHandle;
        private IntPtr frameOutputPointer;
        private Stream videoStream;
        private Process ffmpegProcess;

        private string baseDir;
        private string rendererName;
        private string videoPath;
        private string audioPath;
        private string outputPath;
        private int framerate;
        private bool screenRecording;
        private ScreenRecordController.EditorRecorderFormat outputFormat;
        private bool captureAudio;

        internal bool Initialized { get; private set; }

        public void Initialize(int targetFramerate)
        {
            rendererName = "OpenGL";
            screenRecording = ScreenRecordController.InitializingScreenRecorder;
            // Screen recordings use the configured format, while replay renders are always MP4.
            outputFormat = screenRecording ? ScreenRecordController.OutputFormat : ScreenRecordController.EditorRecorderFormat.Mp4;
            // Replay renders always capture audio; screen recordings only when configured to.
            captureAudio = !screenRecording || ScreenRecordController.ShouldCaptureAudio;
            framerate = targetFramerate <= 0 ? 60 : targetFramerate;
            width = GameBase.WindowWidth;
            height = GameBase.WindowHeight;
            frameBytes = width * height * 4;
            frameOutput = new byte[frameBytes];

            baseDir = ReplayRenderFileNames.RendererDirectory;
            string renderId = rendererName;
            // The timestamp gives each screen recording its own temp file names, while replay
            // renders reuse the renderer name alone.
            if (screenRecording)
                renderId += "-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff");

            videoPath = ReplayRenderFileNames.CreateTempVideoPath(renderId);
            audioPath = ReplayRenderFileNames.CreateTempAudioPath(renderId);
            // Screen recordings have no score, so null is passed for naming.
            Score scoreForFilename = screenRecording ? null : ReplayRenderController.Score;
            outputPath = ReplayRenderFileNames.CreateOutputPath(scoreForFilename, rendererName, outputFormat);

            // Video and the capture path are set up before audio starts.
            InitializeVideo();

            if (captureAudio)
            {
                if (screenRecording)
                    AudioEngine.BeginScreenRecordAudio(audioPath, framerate);
                else
                    AudioEngine.BeginReplayRenderAudio(audioPath, framerate);
            }

            // Set only after every step above has succeeded; if one throws, the per-frame methods
            // and Stop remain no-ops.
            Initialized = true;
        }

        public void WriteFrame()
        {
            if (!Initialized)
                return;

            // The GL control is made current before any GL read.
            GameBase.GlControl.MakeCurrent(false);

            if (usePbos)
                WriteFramePbo();
            else
                WriteFrameReadPixels();
        }

        public void WriteDuplicateFrame()
        {
            if (!Initialized)
                return;

            if (frameOutput == null || videoStream == null)
                return;

            // Pending PBO reads are flushed first, so the repeat lands after them in the stream
            // and repeats the newest capture. The counters then restart at zero, so the ring fills
            // three slots again before it maps.
            if (usePbos && framesCaptured > framesWritten)
            {
                GameBase.GlControl.MakeCurrent(false);
                FlushDelayedFrames();
                framesCaptured = 0;
                framesWritten = 0;
            }

            videoStream.Write(frameOutput, 0, frameOutput.Length);
        }

        private void WriteFramePbo()
        {
            // Example: on the third capture slots 0, 1 and 2 are filled, the index wraps to 0, and
            // slot 0 (the first frame) is mapped and written, while slots 1 and 2 stay pending.
            int index = pboWriteIndex;
            pboWriteIndex = (pboWriteIndex + 1) % PboCount;

            GL.ReadBuffer(ReadBufferMode.Back);
            GL.BindBuffer(BufferTarget.PixelPackBuffer, framePbos[index]);
            int x = GlControl.Viewport.X;
            int y = GlControl.Viewport.Y;
            // With a pack buffer bound, the last argument is an offset into that buffer, so the
            // read is queued into it rather than copied to client memory.
            GL.ReadPixels(x, y, width, height, PixelFormat.Bgra, PixelType.UnsignedByte, IntPtr.Zero);

            framesCaptured++;
            if (framesCaptured >= PboCount)
                MapAndWritePbo(pboWriteIndex);

            // Unbound so later pixel reads are not redirected into the buffer.
            GL.BindBuffer(BufferTarget.PixelPackBuffer, 0);
        }

        private void WriteFrameReadPixels()
        {
            GL.ReadBuffer(ReadBufferMode.Back);
            int x = GlControl.Viewport.X;
            int y = GlControl.Viewport.Y;
            // No pack buffer is bound, so pixels go straight into the pinned frameOutput and the
            // call waits for the read to finish.
            GL.ReadPixels(x, y, width, height, PixelFormat.Bgra, PixelType.UnsignedByte, frameOutputPointer);

            videoStream.Write(frameOutput, 0, frameOutput.Length);
            framesCaptured++;
            framesWritten++;
        }

        public void UpdateAudio()
        {
            if (!Initialized || !captureAudio)
                return;

            // The controller calls this on every tick, whether or not a frame is captured on it.
            AudioEngine.WriteReplayRenderAudioMillisecond();
        }

        public void Stop()
        {
            if (!Initialized)
                return;

            if (usePbos)
            {
                // Each teardown step has its own try, so a failure in one still lets the rest run.
                // Pending PBO frames are drained before the stream is closed.
                try
                {
                    FlushDelayedFrames();
                }
                catch {}
            }

            try
            {
                if (captureAudio)
                {
                    if (screenRecording)
                        AudioEngine.EndScreenRecordAudio();
                    else
                        AudioEngine.EndReplayRenderAudio();
                }
            }
            catch {}

            try
            {
                if (videoStream != null)
                    videoStream.Flush();
            }
            catch {}

            try
            {
                if (videoStream != null)
                    videoStream.Close();
            }
            catch {}
            videoStream = null;

            // The writer process is waited on only after its stream has been flushed and closed.
            try
            {
                if (ffmpegProcess != null && !ffmpegProcess.HasExited)
                    ffmpegProcess.WaitForExit();
            }
            catch {}
            finally
            {
                ffmpegProcess?.Dispose();
            }
            ffmpegProcess = null;

            // A failure to build the final output is held until GL resources and flags are
            // released, then rethrown wrapped.
            Exception finishError = null;
            try
            {
                ReplayRenderFfmpeg.FinishOutput(outputFormat, baseDir, videoPath, audioPath, outputPath);
            }
            catch (Exception e)
            {
                finishError = e;
            }

            if (usePbos)
                DisposePbos();

            // Frees the pinned handle if one was taken, and does nothing otherwise.
            DisposeReadPixelsFallback();

            usePbos = false;
            Initialized = false;
            screenRecording = false;
            captureAudio = false;
            outputFormat = ScreenRecordController.EditorRecorderFormat.Mp4;

            if (finishError != null)
                throw new Exception("Final output could not be created.", finishError);
        }

        private void InitializeVideo()
        {
            GameBase.GlControl.MakeCurrent(false);
            // The writer is told the frames are BGRA and asked to flip them vertically, because
            // OpenGL returns rows bottom-up.
            ReplayRenderFfmpeg.StartRawVideoWriter(baseDir, videoPath, width, height, framerate, "bgra", "vflip", out ffmpegProcess, out videoStream);

            usePbos = SupportsPixelBufferObjects();
            // If buffer creation fails, any partial buffers are deleted and the pinned path is
            // used instead.
            if (usePbos && !InitializePbos())
            {
                DisposePbos();
                usePbos = false;
            }

            if (!usePbos)
                InitializeReadPixelsFallback();
        }

        private bool InitializePbos()
        {
            GL.GenBuffers(PboCount, framePbos);

            for (int i = 0; i < PboCount; i++)
            {
                // A zero name means generation failed.
                if (framePbos[i] == 0)
                    return false;

                GL.BindBuffer(BufferTarget.PixelPackBuffer, framePbos[i]);
                // Allocates storage for one frame with no initial data; StreamRead marks it as
                // written by the GPU and read by the CPU.
                GL.BufferData(BufferTarget.PixelPackBuffer, (IntPtr)frameBytes, IntPtr.Zero, BufferUsageHint.StreamRead);
            }

            GL.BindBuffer(BufferTarget.PixelPackBuffer, 0);
            // Any GL error raised during allocation counts as failure.
            return GL.GetError() == ErrorCode.NoError;
        }

        private void InitializeReadPixelsFallback()
        {
            // Guarded so a second call does not pin the array twice.
            if (!frameOutputHandle.IsAllocated)
            {
                frameOutputHandle = GCHandle.Alloc(frameOutput, GCHandleType.Pinned);
                frameOutputPointer = frameOutputHandle.AddrOfPinnedObject();
            }
        }

        private void MapAndWritePbo(int index)
        {
            GL.BindBuffer(BufferTarget.PixelPackBuffer, framePbos[index]);
            IntPtr ptr = GL.MapBuffer(BufferTarget.PixelPackBuffer, BufferAccess.ReadOnly);
            // If mapping fails, the frame is written as zeros, so the stream still gets one frame
            // per capture and timing stays aligned.
            if (ptr != IntPtr.Zero)
            {
                Marshal.Copy(ptr, frameOutput, 0, frameBytes);
                GL.UnmapBuffer(BufferTarget.PixelPackBuffer);
            }
            else
            {
                Array.Clear(frameOutput, 0, frameOutput.Length);
            }

            videoStream.Write(frameOutput, 0, frameOutput.Length);
            framesWritten++;
        }

        private void FlushDelayedFrames()
        {
            int pendingFrames = framesCaptured - framesWritten;
            // At most two frames can be pending, because a third capture maps the oldest one.
            if (pendingFrames > PboCount - 1)
                pendingFrames = PboCount - 1;

            for (int i = 1; i <= pendingFrames; i++)
                MapAndWritePbo((pboWriteIndex - pendingFrames + i - 1 + PboCount) % PboCount);

            GL.BindBuffer(BufferTarget.PixelPackBuffer, 0);
        }

        private static bool SupportsPixelBufferObjects()
        {
            string version = GL.GetString(StringName.Version);
            // Pixel buffer objects are core from OpenGL 2.1; older contexts need one of the two
            // extensions.
            if (OpenGlVersionAtLeast(version, 2, 1))
                return true;

            string extensions = GL.GetString(StringName.Extensions);
            return ContainsExtension(extensions, "GL_ARB_pixel_buffer_object") ||
                ContainsExtension(extensions, "GL_EXT_pixel_buffer_object");
        }

        private static bool OpenGlVersionAtLeast(string version, int requiredMajor, int requiredMinor)
        {
            if (String.IsNullOrEmpty(version))
                return false;

            // Skips any leading text before the first digit.
            int i = 0;
            while (i < version.Length && !Char.IsDigit(version[i])) i++;
            if (i >= version.Length)
                return false;

            int majorStart = i;
            while (i < version.Length && Char.IsDigit(version[i])) i++;
            // A major number without a following dot is rejected.
            if (i >= version.Length || version[i] != '.')
                return false;

            string majorText = version.Substring(majorStart, i - majorStart);
            i++;
            int minorStart = i;
            while (i < version.Length && Char.IsDigit(version[i])) i++;
            if (i == minorStart)
                return false;

            string minorText = version.Substring(minorStart, i - minorStart);
            int major;
            int minor;
            // int.Parse throws on numbers too large for int, and that case counts as an unknown
            // version.
            try
            {
                major = int.Parse(majorText);
                minor = int.Parse(minorText);
            }
            catch
            {
                return false;
            }

            // Example: "3.3.0" gives 3 > 2, so true; "2.0" has an equal major but 0 < 1, so false.
            if (major > requiredMajor)
                return true;
            if (major == requiredMajor && minor >= requiredMinor)
                return true;
            return false;
        }

        private static bool ContainsExtension(string extensions, string extension)
        {
            if (String.IsNullOrEmpty(extensions) || String.IsNullOrEmpty(extension))
                return false;

            int index = 0;
            while (true)
            {
                int found = extensions.IndexOf(extension, index);
                if (found < 0)
                    return false;

                // The match must be a whole whitespace-separated token. A longer name starting
                // with the wanted one fails the suffix check, and the search resumes after it.
                bool prefixOk = found == 0 || Char.IsWhiteSpace(extensions[found - 1]);
                int end = found + extension.Length;
                bool suffixOk = end == extensions.Length || Char.IsWhiteSpace(extensions[end]);
                if (prefixOk && suffixOk)
                    return true;

                index = end;
            }
        }

        private void DisposeReadPixelsFallback()
        {
            frameOutputPointer = IntPtr.Zero;
            if (frameOutputHandle.IsAllocated)
                frameOutputHandle.Free();
        }

        private void DisposePbos()
        {
            if (framePbos != null)
            {
                GL.DeleteBuffers(PboCount, framePbos);
                // A fresh zeroed array replaces the deleted names, so a later InitializePbos
                // starts clean and its zero check holds.
                framePbos = new int[PboCount];
            }

            // Counters and the ring position restart with the buffers.
            framesCaptured = 0;
            framesWritten = 0;
            pboWriteIndex = 0;
        }
    }
}
