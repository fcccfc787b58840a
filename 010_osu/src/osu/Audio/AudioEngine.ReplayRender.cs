/*
 * The audio side of replay rendering. While a render (or an analysis with manual time) runs, the music does
 * not follow the wall clock: each game tick moves it on by the tick's milliseconds, and the render writes the
 * mix of each millisecond to a WAV file beside the frames (44.1 kHz, 16-bit stereo). The BASS stand-in keeps
 * time but plays no sound, so the mix it gives is silence of the render's length.
 */
using System;
using System.IO;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        private const int renderFrequency = 44100;
        private const int renderChannels = 2;
        private const int renderBytesPerSample = 2;

        /// <summary>
        /// The music moves with the game clock rather than by itself (a replay analysis steps it).
        /// </summary>
        internal static bool ReplayAnalysisManualTime;

        private static bool replayRenderMix;
        private static BinaryWriter renderAudio;
        private static long renderAudioMilliseconds;
        private static long renderAudioSamples;
        private static double manualPosition;

        private static bool manualTime => replayRenderMix || ReplayAnalysisManualTime;

        /// <summary>
        /// Starts a render's mix: the music is stepped by the game clock from now on, and no audio file is open yet.
        /// </summary>
        internal static void ResetReplayRenderBassMix()
        {
            EndReplayRenderAudio();
            replayRenderMix = true;
        }

        /// <summary>
        /// The music plays by itself again.
        /// </summary>
        internal static void RestorePlaybackAfterReplayRender()
        {
            replayRenderMix = false;
        }

        internal static void BeginReplayRenderAudio(string path, int framerate)
        {
            EndReplayRenderAudio();
            renderAudio = new BinaryWriter(File.Create(path));
            renderAudioMilliseconds = 0;
            renderAudioSamples = 0;
            writeWavHeader(0);
        }

        internal static void BeginScreenRecordAudio(string path, int framerate) => BeginReplayRenderAudio(path, framerate);

        /// <summary>
        /// Writes the mix of one more millisecond.
        /// </summary>
        internal static void WriteReplayRenderAudioMillisecond()
        {
            if (renderAudio == null)
                return;

            renderAudioMilliseconds++;
            long samples = renderAudioMilliseconds * renderFrequency / 1000;
            renderAudio.Write(new byte[(samples - renderAudioSamples) * renderChannels * renderBytesPerSample]);
            renderAudioSamples = samples;
        }

        internal static void EndReplayRenderAudio()
        {
            if (renderAudio == null)
                return;

            renderAudio.Seek(0, SeekOrigin.Begin);
            writeWavHeader((int)(renderAudioSamples * renderChannels * renderBytesPerSample));
            renderAudio.Close();
            renderAudio = null;
        }

        internal static void EndScreenRecordAudio() => EndReplayRenderAudio();

        private static void writeWavHeader(int dataLength)
        {
            renderAudio.Write(@"RIFF".ToCharArray());
            renderAudio.Write(36 + dataLength);
            renderAudio.Write(@"WAVEfmt ".ToCharArray());
            renderAudio.Write(16);
            renderAudio.Write((short)1);
            renderAudio.Write((short)renderChannels);
            renderAudio.Write(renderFrequency);
            renderAudio.Write(renderFrequency * renderChannels * renderBytesPerSample);
            renderAudio.Write((short)(renderChannels * renderBytesPerSample));
            renderAudio.Write((short)(renderBytesPerSample * 8));
            renderAudio.Write(@"data".ToCharArray());
            renderAudio.Write(dataLength);
        }

        /// <summary>
        /// Under manual time, moves playing music on by the game tick's milliseconds at the playback rate
        /// (a virtual track follows the game clock already).
        /// </summary>
        private static void stepManualTime()
        {
            if (!manualTime || !(AudioTrack is AudioTrackBass) || AudioTrack.State != AudioStates.Playing)
                return;

            // Positions fall on whole samples, so the step goes on from where the last one meant to be,
            // unless the music was moved since.
            if (Math.Abs(manualPosition - (Time - Offset)) > 1)
                manualPosition = Time - Offset;
            manualPosition += GameBase.ElapsedMilliseconds * CurrentPlaybackRate / 100;
            if (manualPosition < AudioLength)
                AudioTrack.Seek(manualPosition);
        }
    }
}
