/*
 * Play, Pause and Seek only set fields, and Update advances the position at most once per rendered
 * frame while playing. As a result, Position follows game time scaled by the playback rate, and a
 * reversed track runs backwards.
 */
namespace osu.Audio
{
    /// <summary>
    ///     A silent audio track whose position advances with elapsed game time.
    /// </summary>
    internal sealed class AudioTrackVirtual : AudioTrack
    {
        public AudioTrackVirtual()
            : base()
        {
            // playbackRate is a percentage where 100 means normal speed; Update divides it by 100.
            playbackRate = 100.0f;
        }

        internal override void SetDirection(bool reverse)
        {
            reversed = reverse;
        }

        internal override void Seek(double seek)
        {
            position = seek;
        }

        internal override void Play(bool restart = true)
        {
            if (restart) position = 0;
            isPlaying = true;
        }

        internal override void Pause()
        {
            isPlaying = false;
        }

        public override bool IsPlaying { get { return isPlaying; } }

        internal override double Position { get { return position; } }

        internal override float Volume { get { return 0; } set { } }

        public override void Update()
        {
            // A second call in the same frame returns early, so elapsed time is not added twice.
            if (GameBase.TotalFramesRendered == lastUpdateFrame)
                return;

            if (isPlaying)
            {
                // For example, 16 ms elapsed at a playbackRate of 150 adds 24 ms to the position.
                position += (reversed ? -1 : 1) * GameBase.ElapsedMilliseconds * playbackRate / 100.0;
                lastUpdateFrame = GameBase.TotalFramesRendered;
            }
        }

        public override double PlaybackRate { get { return playbackRate; } set { if (value == playbackRate) return; playbackRate = value; } }

        internal override bool SamplesMatchPlaybackRate
        {
            get { return true; }
        }
    }
}
