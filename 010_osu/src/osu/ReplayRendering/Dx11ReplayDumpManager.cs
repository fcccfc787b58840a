/*
 * Records one DX11 replay render or screen recording by streaming raw RGBA frames to an ffmpeg
 * writer and, when enabled, capturing audio through AudioEngine in step with the frame rate.
 * Initialize must run first: it sizes the frame buffer from the viewport, picks temporary and
 * final paths, starts the writer and creates a CPU-readable staging texture. WriteFrame,
 * WriteDuplicateFrame and UpdateAudio then do nothing until the initialized flag is set. Stop ends
 * audio, closes the stream, waits for ffmpeg, builds the final file and resets the flags so the
 * manager can be initialized again.
 */
using osu.Audio;
using osu.Constants;
using osu.GameplayElements.Scoring;
using SharpDX;
using SharpDX.Direct3D11;
using System;
using System.Diagnostics;
using System.IO;
using Device = SharpDX.Direct3D11.Device;
using DxFormat = SharpDX.DXGI.Format;

namespace osu.ReplayRendering
{
    /// <summary>
    /// Holds per-dump state in fields that Initialize fills and Stop clears, so only one dump can
    /// be active per instance at a time.
    /// </summary>
    internal sealed class Dx11ReplayDumpManager : IReplayDumpManager
    {
        int width;
        int height;
        int frameBytes;
        int framerate;
        /// <summary>
        /// Reused frame buffer of frameBytes bytes; WriteFrame fills it from the back buffer and
        /// WriteDuplicateFrame resends whatever it holds.
        /// </summary>
        byte[] frameOutput;
        /// <summary>
        /// Staging texture the back buffer is copied into so the CPU can read the pixels; it is
        /// created in Initialize and disposed in Stop.
        /// </summary>
        Texture2D stagingTexture;
        Stream videoStream;
        Process ffmpegProcess;
        string baseDir;
        string rendererName;
        string videoPath;
        string audioPath;
        string outputPath;
        bool screenRecording;
        ScreenRecordController.EditorRecorderFormat outputFormat;
        bool captureAudio;
        /// <summary>
        /// Set only as the last step of Initialize, so if any earlier step throws, every other
        /// public method stays a no-op.
        /// </summary>
        bool initialized;

        /// <summary>
        /// Initializes raw frame, ffmpeg, and deterministic audio capture resources for one DX11 dump.
        /// </summary>
        /// <param name="targetFramerate">Requested output frames per second.</param>
        /// <returns>Nothing.</returns>
        public void Initialize(int targetFramerate)
        {
            Graphics.DirectX11.Dx11Renderer renderer = GameBase.Dx11Renderer;
            if (renderer == null || renderer.Device == null)
            {
                throw new Exception("DX11 renderer is not ready.");
            }

            rendererName = "DX11";
            // A screen recording takes its format and audio choice from ScreenRecordController; a
            // replay dump is always MP4 and always captures audio.
            screenRecording = ScreenRecordController.InitializingScreenRecorder;
            outputFormat = screenRecording
                ? ScreenRecordController.OutputFormat
                : ScreenRecordController.EditorRecorderFormat.Mp4;
            captureAudio = !screenRecording || ScreenRecordController.ShouldCaptureAudio;
            // A framerate of zero or less falls back to 60, and the viewport size is clamped to at
            // least 1 so the buffer and texture are never empty.
            framerate = targetFramerate > 0 ? targetFramerate : 60;
            width = Math.Max(1, renderer.ViewportWidth);
            height = Math.Max(1, renderer.ViewportHeight);
            // Four bytes per pixel for RGBA; a 1920x1080 viewport gives 1920 * 1080 * 4 =
            // 8,294,400 bytes per frame.
            frameBytes = width * height * 4;
            frameOutput = new byte[frameBytes];
            baseDir = General.rendererDirectory;
            Directory.CreateDirectory(baseDir);
            string fileNameSeed = rendererName;
            // Only screen recordings get a UTC timestamp in the seed, so repeated recordings get
            // distinct temp names; replay dumps always use the bare renderer name.
            if (screenRecording)
            {
                fileNameSeed = rendererName + "-" + DateTime.UtcNow.ToString("yyyyMMdd-HHmmss-fff");
            }

            videoPath = ReplayRenderFileNames.CreateTempVideoPath(fileNameSeed);
            audioPath = ReplayRenderFileNames.CreateTempAudioPath(fileNameSeed);
            // Screen recordings have no score, so CreateOutputPath gets null and builds the name
            // from the renderer and format alone.
            Score score = screenRecording
                ? null
                : ReplayRenderController.Score;
            outputPath = ReplayRenderFileNames.CreateOutputPath(score, rendererName, outputFormat);
            // The pixel format "rgba" and the width, height and framerate here must match the
            // bytes WriteFrame sends, or ffmpeg would misread the frame layout.
            ReplayRenderFfmpeg.StartRawVideoWriter(
                baseDir,
                videoPath,
                width,
                height,
                framerate,
                "rgba",
                null,
                out ffmpegProcess,
                out videoStream);
            // The staging texture uses the same width and height as the buffer, so a full copy
            // fills exactly frameBytes bytes.
            CreateStagingTexture(renderer.Device);

            // Audio starts only after the video writer and texture exist, so a failure earlier in
            // Initialize never leaves audio capture running.
            if (captureAudio)
            {
                if (screenRecording)
                {
                    AudioEngine.BeginScreenRecordAudio(audioPath, framerate);
                }
                else
                {
                    AudioEngine.BeginReplayRenderAudio(audioPath, framerate);
                }
            }

            initialized = true;
        }

        /// <summary>
        /// Captures the currently rendered DX11 back buffer and queues it for ffmpeg.
        /// </summary>
        /// <returns>Nothing.</returns>
        public void WriteFrame()
        {
            if (!initialized)
            {
                return;
            }

            Graphics.DirectX11.Dx11Renderer renderer = GameBase.Dx11Renderer;
            // If the renderer is gone or the back-buffer copy fails, the frame is dropped and
            // nothing is written, so the video gets one frame fewer.
            if (renderer == null || !renderer.CopyBackBufferTo(stagingTexture, frameOutput, width, height))
            {
                return;
            }

            videoStream.Write(frameOutput, 0, frameOutput.Length);
        }

        /// <summary>
        /// Repeats the last captured DX11 frame when render driver variance skips a mapper frame.
        /// </summary>
        /// <returns>Nothing.</returns>
        public void WriteDuplicateFrame()
        {
            if (!initialized)
            {
                return;
            }

            if (frameOutput == null || videoStream == null)
            {
                return;
            }

            // Resends the buffer as it stands, which after a successful WriteFrame is the last
            // captured frame; this keeps the frame count in step when a render frame is missing.
            videoStream.Write(frameOutput, 0, frameOutput.Length);
        }

        /// <summary>
        /// Writes the current deterministic replay render audio millisecond accumulator.
        /// </summary>
        /// <returns>Nothing.</returns>
        public void UpdateAudio()
        {
            if (initialized && captureAudio)
            {
                // Called once per step of the render loop; it writes nothing unless a dump is
                // active and audio capture was chosen in Initialize.
                AudioEngine.WriteReplayRenderAudioMillisecond();
            }
        }

        /// <summary>
        /// Stops audio/video capture, disposes staging resources, and renders the requested final output.
        /// </summary>
        /// <returns>Nothing.</returns>
        public void Stop()
        {
            if (!initialized)
            {
                return;
            }

            // Each teardown step has its own try/catch, so a failure in audio, flush or close does
            // not stop the later steps from running.
            try
            {
                if (captureAudio)
                {
                    if (screenRecording)
                    {
                        AudioEngine.EndScreenRecordAudio();
                    }
                    else
                    {
                        AudioEngine.EndReplayRenderAudio();
                    }
                }
            }
            catch
            {
            }

            try
            {
                if (videoStream != null)
                {
                    videoStream.Flush();
                }
            }
            catch
            {
            }

            try
            {
                // The stream is closed before waiting on ffmpeg; WaitForExit has no timeout, so it
                // blocks until that process ends.
                if (videoStream != null)
                {
                    videoStream.Close();
                }
            }
            catch
            {
            }

            videoStream = null;

            try
            {
                if (ffmpegProcess != null && !ffmpegProcess.HasExited)
                {
                    ffmpegProcess.WaitForExit();
                }
            }
            catch
            {
            }
            finally
            {
                // The process is disposed in finally, so it is released even if HasExited or
                // WaitForExit throws.
                if (ffmpegProcess != null)
                {
                    ffmpegProcess.Dispose();
                }
            }

            ffmpegProcess = null;

            // Errors from FinishOutput are held back so the staging texture is still disposed and
            // the state still reset before the error is rethrown.
            Exception finishError = null;
            try
            {
                ReplayRenderFfmpeg.FinishOutput(outputFormat, baseDir, videoPath, audioPath, outputPath);
            }
            catch (Exception e)
            {
                finishError = e;
            }

            if (stagingTexture != null)
            {
                stagingTexture.Dispose();
                stagingTexture = null;
            }

            // State is cleared before the rethrow, so a second Stop after a failed finish does
            // nothing.
            initialized = false;
            screenRecording = false;
            captureAudio = false;
            outputFormat = ScreenRecordController.EditorRecorderFormat.Mp4;

            if (finishError != null)
            {
                throw new Exception("Final output could not be created.", finishError);
            }
        }

        /// <summary>
        /// Describes a single-mip, non-multisampled R8G8B8A8 staging texture with CPU read access
        /// and no bind flags, which is the kind of texture the CPU can map to read the copied back
        /// buffer.
        /// </summary>
        void CreateStagingTexture(Device device)
        {
            Texture2DDescription description;
            description.Width = width;
            description.Height = height;
            description.MipLevels = 1;
            description.ArraySize = 1;
            description.Format = DxFormat.R8G8B8A8_UNorm;
            description.SampleDescription = new SharpDX.DXGI.SampleDescription(1, 0);
            description.Usage = ResourceUsage.Staging;
            description.BindFlags = BindFlags.None;
            description.CpuAccessFlags = CpuAccessFlags.Read;
            description.OptionFlags = ResourceOptionFlags.None;

            stagingTexture = new Texture2D(device, description);
        }
    }
}
