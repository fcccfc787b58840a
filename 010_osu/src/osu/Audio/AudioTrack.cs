/*
 * The base of the game's music tracks. A track plays, pauses and seeks; its position and length are in
 * milliseconds, and PlaybackRate is a percentage where 100 is normal speed.
 */
using System;

namespace osu.Audio
{
    internal abstract class AudioTrack : IDisposable
    {
        protected double position;
        protected bool isPlaying;
        protected bool reversed;
        protected double playbackRate;
        protected int lastUpdateFrame = -1;

        /// <summary>
        /// Loaded for a quick preview, without tempo or reverse playback.
        /// </summary>
        internal bool Preview;

        internal bool Looping;

        /// <summary>
        /// The length of the track in milliseconds.
        /// </summary>
        internal double Length;

        internal AudioEngine.AudioStates State;

        internal bool IsDisposed { get; private set; }

        public abstract bool IsPlaying { get; }

        internal abstract double Position { get; }

        internal abstract float Volume { get; set; }

        public abstract double PlaybackRate { get; set; }

        /// <summary>
        /// Whether a change of playback rate keeps the pitch (changing the tempo) rather than the frequency.
        /// </summary>
        public virtual bool FrequencyLock { get; set; }

        /// <summary>
        /// A track that outputs no sound.
        /// </summary>
        internal virtual bool IsDummyDevice => true;

        internal virtual bool SamplesMatchPlaybackRate => false;

        internal abstract void Play(bool restart = true);

        internal abstract void Pause();

        internal abstract void Seek(double seek);

        public abstract void Update();

        /// <summary>
        /// Plays the track backwards when reverse is true, for tracks that can.
        /// </summary>
        internal virtual void SetDirection(bool reverse)
        {
        }

        /// <summary>
        /// Stops the track and rewinds it to the start, ready to be played again.
        /// </summary>
        internal virtual void Reset()
        {
            Pause();
            Seek(0);
            State = AudioEngine.AudioStates.Stopped;
        }

        public void Dispose()
        {
            if (IsDisposed)
                return;

            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            IsDisposed = true;
        }
    }
}
