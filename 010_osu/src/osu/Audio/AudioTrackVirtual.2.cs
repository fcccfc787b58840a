/*
 * Acts as a silent audio track whose position is a clock advanced every frame. Each frame adds the
 * elapsed milliseconds scaled by playbackRate, where 100 means normal speed, and a reversed track
 * runs backwards. Volume always reads 0.
 */
using osu.Graphics.Primitives;
using osu.GameplayElements.Beatmaps;

namespace osu.Audio
{
    internal sealed class AudioTrackVirtual : AudioTrack
    {
        public AudioTrackVirtual()
        {
            playbackRate = 100;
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
            // Play with restart rewinds to zero; otherwise playback resumes from the current
            // position.
            if (restart)
                position = 0;
            isPlaying = true;
        }

        internal override void Pause()
        {
            isPlaying = false;
        }

        public override bool IsPlaying
        {
            get { return isPlaying; }
        }

        internal override double Position
        {
            get { return position; }
        }

        internal override float Volume
        {
            get
            {
                // The track is always silent, and setting the volume is ignored.
                return 0;
            }
            set
            {
            }
        }

        public override void Update()
        {
            // Update can be called more than once per frame, and this check stops the position
            // from advancing twice in one frame.
            if (GameBase.TotalFramesRendered == lastUpdateFrame) return;

            if (isPlaying)
            {
                // At rate 150 with 16 ms elapsed, the position moves 24 ms.
                position += (reversed ? -1 : 1) * GameBase.ElapsedMilliseconds * playbackRate / 100;
                lastUpdateFrame = GameBase.TotalFramesRendered;
            }
        }

        public override double PlaybackRate
        {
            get
            {
                return playbackRate;
            }
            set
            {
                if (value == playbackRate)
                    return;

                playbackRate = value;
            }
        }

        internal override bool SamplesMatchPlaybackRate { get { return true; } }
    }
}
