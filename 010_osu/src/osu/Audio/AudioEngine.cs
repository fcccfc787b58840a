global using AudioStates = osu.Audio.AudioEngine.AudioStates;

/*
 * The game's audio: one music track at a time, the interface sounds, the volumes and the audio clock. Time
 * is the position of the music in milliseconds as of the current frame plus the universal offset (sOffset):
 * the time the game plays and judges at. Update advances it once a frame; seekTo takes a track position.
 * A mode change stops the music unless continuePlayback was set before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using osu.Configuration;
using osu.GameplayElements.Beatmaps;
using RetroGecko.PluginSdk;
using Un4seen.Bass;

namespace osu.Audio
{
    internal static partial class AudioEngine
    {
        internal enum AudioStates
        {
            Stopped,
            Playing
        }

        /// <summary>
        /// The music track, or null when no music is loaded.
        /// </summary>
        internal static AudioTrack AudioTrack;

        internal static string audioFilename;

        /// <summary>
        /// Position of the music in milliseconds plus the universal offset, as of this frame and the last.
        /// </summary>
        internal static int Time;
        internal static int TimeLastFrame;

        /// <summary>
        /// Keep the music playing through the next mode change.
        /// </summary>
        internal static bool continuePlayback;

        /// <summary>
        /// The beat the music is at: length and offset of a beat in milliseconds, and whether they are known
        /// for the music that plays. While they are, they are the live values of the timing point they come from:
        /// a change to them changes that point of the beatmap.
        /// </summary>
        internal static double beatLength { get => beatLengthValue; set => beatLengthValue = beatPoint == null ? value : beatPoint.beatLength = value; }
        internal static double beatOffset { get => beatOffsetValue; set => beatOffsetValue = beatPoint == null ? value : beatPoint.offset = value; }
        private static double beatLengthValue, beatOffsetValue;
        private static ControlPoint beatPoint => beatSync && TimingPoints.Contains(timingPoint) ? timingPoint : null;
        private static ControlPoint timingPoint;
        internal static bool beatSync;
        internal static bool KiaiEnabled;

        /// <summary>
        /// The output level of the music this frame, per side (0 to 1) and in all.
        /// </summary>
        internal static AudioVelocity Velocity;

        internal static int s_MenuHit;
        internal static int s_MenuBack;
        internal static int s_MenuClick;
        internal static int s_MetronomeLow;
        internal static int s_MetronomeHigh;
        internal static int s_FailSound;
        internal static int s_SectionPass;
        internal static int s_SectionFail;
        internal static int s_Applause;
        internal static int s_Ready;
        internal static int s_Count3;
        internal static int s_Count2;
        internal static int s_Count1;
        internal static int s_Go;

        /// <summary>
        /// Volumes from 0 to 100: the master volume applies to both the music and the effects. They are kept in the config.
        /// </summary>
        internal static int VolumeUniversal { get => ConfigManager.sVolumeUniversal; set => ConfigManager.sVolumeUniversal = value; }
        internal static int VolumeMusicRaw { get => ConfigManager.sVolumeMusic; set => ConfigManager.sVolumeMusic = value; }
        internal static int VolumeEffectRaw { get => ConfigManager.sVolumeEffect; set => ConfigManager.sVolumeEffect = value; }

        /// <summary>
        /// The volume of hit samples at the current point of the music, from 0 to 100.
        /// </summary>
        internal static int VolumeSample = 100;

        private static double currentPlaybackRate = 100;
        private static bool paused;
        private static OsuModes lastMode = OsuModes.Unknown;
        private static readonly List<AudioTrack> tracks = new List<AudioTrack>();
        private static readonly Dictionary<int, AudioSample> samples = new Dictionary<int, AudioSample>();
        private static readonly Dictionary<string, int> namedSamples = new Dictionary<string, int>();

        internal static int VolumeMusic
        {
            get { return VolumeMusicRaw; }
            set { VolumeMusicRaw = value; }
        }

        internal static int VolumeEffect
        {
            get { return VolumeEffectRaw; }
            set { VolumeEffectRaw = value; }
        }

        internal static int VolumeEffectAdjusted => VolumeEffectRaw * VolumeUniversal / 100;

        /// <summary>
        /// The volume of the music track, from 0 to 1.
        /// </summary>
        internal static float volumeMusicFadeCalculated => VolumeMusicRaw * VolumeUniversal / 10000f;

        /// <summary>
        /// The playback rate of the music as a percentage, where 100 is normal speed.
        /// </summary>
        internal static double CurrentPlaybackRate
        {
            get { return currentPlaybackRate; }
            set
            {
                currentPlaybackRate = value;
                if (AudioTrack != null)
                    AudioTrack.PlaybackRate = value;
            }
        }

        internal static AudioStates AudioState => AudioTrack?.State ?? AudioStates.Stopped;

        internal static bool Paused => paused;

        /// <summary>
        /// The length of the music in milliseconds.
        /// </summary>
        internal static int AudioLength => AudioTrack == null ? 0 : (int)AudioTrack.Length;

        /// <summary>
        /// Opens the sound device and loads the interface sounds.
        /// </summary>
        internal static void Initialize()
        {
            Bass.BASS_Init(-1, 44100, BASSInit.BASS_DEVICE_DEFAULT, IntPtr.Zero);

            s_MenuHit = loadSample(@"menuhit");
            s_MenuBack = loadSample(@"menuback");
            s_MenuClick = loadSample(@"menuclick");
            s_MetronomeLow = loadSample(@"metronomelow");
            s_MetronomeHigh = loadSample(@"metronomehigh");
            s_FailSound = loadSample(@"failsound");
            s_SectionPass = loadSample(@"sectionpass");
            s_SectionFail = loadSample(@"sectionfail");
            s_Applause = loadSample(@"applause");
            s_Ready = loadSample(@"readys");
            s_Count3 = loadSample(@"count3s");
            s_Count2 = loadSample(@"count2s");
            s_Count1 = loadSample(@"count1s");
            s_Go = loadSample(@"gos");
        }

        /// <summary>
        /// Loads a sound of the game's resources, or the skin's file of that name (with hyphens) while the skin's
        /// sound samples are used (sSkinSamples); 0 when there is none.
        /// </summary>
        private static int loadSample(string name)
        {
            byte[] data = mellerio.ResourceStore.ResourceManager.GetObject(name) as byte[];
            if (ConfigManager.sSkinSamples && !Graphics.Skinning.SkinManager.IsDefault)
                foreach (string extension in new[] { ".wav", ".ogg", ".mp3" })
                {
                    string file = Path.Combine(Graphics.Skinning.SkinManager.Current.Directory, name.Replace('_', '-') + extension);
                    if (File.Exists(file))
                    {
                        data = File.ReadAllBytes(file);
                        break;
                    }
                }
            return data == null ? 0 : Bass.BASS_SampleLoad(data, 0, data.Length, 8, BASSFlag.BASS_DEFAULT);
        }

        internal static void Update()
        {
            if (GameBase.Mode != lastMode)
            {
                if (!continuePlayback)
                    Stop();
                continuePlayback = false;
                lastMode = GameBase.Mode;
            }

            TimeLastFrame = Time;
            FrameAverage = FrameAverage * 0.9 + GameBase.ElapsedMilliseconds * 0.1;

            if (AudioTrack == null)
                return;

            stepManualTime();
            AudioTrack.Update();

            // A track that has played to its end stops.
            if (AudioTrack.State == AudioStates.Playing && !AudioTrack.IsPlaying)
                AudioTrack.State = AudioStates.Stopped;

            Time = (int)Math.Round(AudioTrack.Position) + Offset;
            updateTimingPoint();
            updateSampleCache();

            int level = (AudioTrack as AudioTrackBass)?.Level ?? 0;
            int left = level & 0xFFFF;
            int right = (level >> 16) & 0xFFFF;
            Velocity = new AudioVelocity { LeftAim = left / 32768f, RightAim = right / 32768f, TotalVelocity = left + right };
        }

        internal static void RegisterTrack(AudioTrack track)
        {
            tracks.Add(track);
        }

        internal static void UnregisterTrack(AudioTrack track)
        {
            tracks.Remove(track);
        }

        /// <summary>
        /// Loads the music file (a silent track of the same clock when it cannot be played) and plays it, from
        /// the current beatmap's preview point when previewPosition is set, or else from the start.
        /// </summary>
        internal static void LoadAndPreviewMp3(string filename, bool previewPosition)
        {
            FreeMusic();

            try
            {
                // A beatmap names its audio file relative to its folder.
                AudioTrack = new AudioTrackBass(File.OpenRead(Path.Combine(BeatmapManager.Current?.ContainingFolder ?? string.Empty, filename)));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is AudioNotLoadedException)
            {
                AudioTrack = new AudioTrackVirtual();
            }

            audioFilename = filename;
            AudioTrack.Reset();
            AudioTrack.PlaybackRate = currentPlaybackRate;

            if (previewPosition && BeatmapManager.Current != null && BeatmapManager.Current.PreviewTime > 0)
                seekTo(BeatmapManager.Current.PreviewTime);

            Play();
        }

        /// <summary>
        /// Rewinds the music to the start and pauses it there, ready to be played; the sounds queued for the
        /// last play are dropped.
        /// </summary>
        internal static void ResetMp3()
        {
            if (AudioTrack == null)
                return;

            AudioTrack.Reset();
            paused = true;
            Time = 0;
            SampleCache.Clear();
        }

        internal static void FreeMusic()
        {
            AudioTrack?.Dispose();
            AudioTrack = null;
            audioFilename = null;
            paused = false;
            Time = 0;
        }

        /// <summary>
        /// Plays the music from where it is.
        /// </summary>
        internal static void Play()
        {
            if (AudioTrack == null)
                return;

            AudioTrack.Play(false);
            AudioTrack.State = AudioStates.Playing;
            paused = false;
        }

        /// <summary>
        /// Pauses the music, or resumes it when it is paused. Returns whether it is paused now.
        /// </summary>
        internal static bool TogglePause()
        {
            if (AudioTrack == null)
                return false;

            if (AudioTrack.IsPlaying)
            {
                AudioTrack.Pause();
                AudioTrack.State = AudioStates.Stopped;
                paused = true;
            }
            else
                Play();

            return paused;
        }

        internal static bool Pause() => TogglePause();

        /// <summary>
        /// Stops the music and rewinds it to the start.
        /// </summary>
        internal static void Stop()
        {
            ResetMp3();
            paused = false;
        }

        /// <summary>
        /// Moves the music to a position in milliseconds (a game time less the universal offset).
        /// </summary>
        internal static void seekTo(int time)
        {
            if (AudioTrack == null)
                return;

            AudioTrack.Seek(time);
            Time = (int)Math.Round(AudioTrack.Position) + Offset;
            updateTimingPoint();
        }

        /// <summary>
        /// Moves the music to a time in seconds.
        /// </summary>
        internal static void seekTo(float seconds)
        {
            seekTo((int)Math.Round(seconds * 1000));
        }

        /// <summary>
        /// Sets how fast the music plays, where 1 is normal speed and a negative rate plays it backwards.
        /// </summary>
        internal static void SetPlaybackRate(double rate)
        {
            AudioTrack?.SetDirection(rate < 0);
            CurrentPlaybackRate = Math.Abs(rate) * 100;
        }

        internal static void SetVolumeMusic(int volume)
        {
            VolumeMusicRaw = volume;
            updateMusicVolume();
        }

        internal static void SetVolumeEffect(int volume)
        {
            VolumeEffectRaw = volume;
        }

        internal static void SetVolumeUniversal(int volume)
        {
            VolumeUniversal = volume;
            updateMusicVolume();
        }

        private static void updateMusicVolume()
        {
            foreach (AudioTrack track in tracks)
                track.Volume = volumeMusicFadeCalculated;
        }

        /// <summary>
        /// Plays a loaded sound at a volume from 0 to 100, panned from -10000 (left) to 10000 (right); answers its channel.
        /// </summary>
        internal static int PlaySample(int sample, int volume = 100, int pan = 0)
        {
            return playSample(sample, volume, pan, false);
        }

        /// <summary>
        /// Plays a loaded sound; with newChannel it plays over the earlier playing of the same sound rather
        /// than restarting it.
        /// </summary>
        internal static void PlaySample(int sample, bool newChannel)
        {
            playSample(sample, 100, 0, newChannel);
        }

        /// <summary>
        /// Plays a sound of the game's resources by name, loading it the first time.
        /// </summary>
        internal static void PlaySample(string name, int volume = 100)
        {
            if (!namedSamples.TryGetValue(name, out int sample))
                namedSamples[name] = sample = loadSample(name.Replace('-', '_'));

            PlaySample(sample, volume);
        }

        /// <summary>
        /// The sound of a click on the interface.
        /// </summary>
        internal static void Click(object sender = null, string sample = @"click-short")
        {
            PlaySample(sample);
        }

        /// <summary>
        /// Stops a channel that PlaySample answered.
        /// </summary>
        internal static void StopChannel(int channel)
        {
            Bass.BASS_ChannelStop(channel);
        }

        private static int playSample(int sample, int volume, int pan, bool newChannel)
        {
            if (!samples.TryGetValue(sample, out AudioSample s))
                samples[sample] = s = new AudioSample(sample);

            s.Volume = volume / 100f;
            s.Balance = pan / 10000f;
            s.Play(true, newChannel);
            return s.Channel;
        }
    }
}
