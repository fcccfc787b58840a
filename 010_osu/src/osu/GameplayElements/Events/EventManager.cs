/*
 * The events of the beatmap in play: its background and breaks as the [Events] section gives them
 * ("0,0,file" or "Background,0,file"; "2,start,end" or "Break,start,end"; other lines are left out).
 * Update sets BreakMode and BreakCurrent by the audio time. The static events tell storyboard triggers of
 * hit sounds, hits and the play turning to passing or failing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using osu.Audio;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.HitObjects;
using osu.Graphics.Sprites;

namespace osu.GameplayElements.Events
{
    internal partial class EventManager : IDisposable
    {
        internal static bool BreakMode;
        internal static EventBreak BreakCurrent;
        internal static bool ShowStoryboard = true;

        /// <summary>
        /// How dark the background is drawn, in percent.
        /// </summary>
        internal static int UserDimLevel = 30;

        internal static event Action<HitSoundInfo> OnHitSound;
        internal static event Action<HitObject> OnHitObjectHit;
        internal static event Action OnPassing;
        internal static event Action OnFailing;

        internal List<Event> events = new List<Event>();
        internal List<EventBreak> eventBreaks = new List<EventBreak>();
        internal Event backgroundEvent;
        internal SpriteManager spriteManager = new SpriteManager(true);

        internal EventManager(Beatmap beatmap, List<string> lines)
        {
            BreakMode = false;
            BreakCurrent = null;
            UserDimLevel = Configuration.ConfigManager.gDimLevel;
            foreach (string line in lines)
            {
                string[] parts = line.Split(',');
                if (parts.Length < 3)
                    continue;
                try
                {
                    switch (parts[0].Trim())
                    {
                        case "0":
                        case "Background":
                            if (backgroundEvent == null)
                                Add(backgroundEvent = new EventBackground(beatmap.ContainingFolder, parts[2].Trim('"')));
                            break;
                        case "2":
                        case "Break":
                            int start = (int)double.Parse(parts[1], CultureInfo.InvariantCulture);
                            int end = (int)double.Parse(parts[2], CultureInfo.InvariantCulture);
                            if (end > start)
                                Add(new EventBreak(start, end));
                            break;
                    }
                }
                catch (Exception e) when (e is FormatException || e is OverflowException)
                {
                }
            }
        }

        internal void Add(Event e)
        {
            events.Add(e);
            events.Sort();
            if (e is EventBreak b)
            {
                eventBreaks.Add(b);
                eventBreaks.Sort((x, y) => x.StartTime.CompareTo(y.StartTime));
            }
            if (e.Sprite != null)
                spriteManager.Add(e.Sprite);
        }

        internal void Remove(Event e)
        {
            events.Remove(e);
            if (e is EventBreak b)
                eventBreaks.Remove(b);
            if (e.Sprite != null)
                spriteManager.Remove(e.Sprite);
            if (e == backgroundEvent)
                backgroundEvent = null;
        }

        internal void Update()
        {
            int time = AudioEngine.Time;
            BreakCurrent = eventBreaks.Find(b => time >= b.StartTime && time <= b.EndTime);
            BreakMode = BreakCurrent != null;
        }

        internal void Draw()
        {
            if (backgroundEvent != null && backgroundEvent.Load())
                backgroundEvent.Sprite.CurrentAlpha = 1 - UserDimLevel / 100f;
            spriteManager.Draw();
        }

        /// <summary>
        /// Tells of the hit sound h plays: its sample sets fall back to the ones in force, as the sound does.
        /// </summary>
        internal static void InvokeOnHitSound(HitObject h)
        {
            ControlPoint point = BeatmapManager.Current?.ControlPointAt(h.StartTime);
            OnHitSound?.Invoke(new HitSoundInfo(h.SoundType, h.SampleSet == SampleSet.None ? AudioEngine.CurrentSampleSet : h.SampleSet,
                h.CustomSampleSet != 0 ? h.CustomSampleSet : point?.customSamples ?? 0, AudioEngine.VolumeSample, h.SampleSetAdditions));
        }

        internal static void InvokeOnHitObjectHit(HitObject h) => OnHitObjectHit?.Invoke(h);

        public void Dispose()
        {
            spriteManager.Dispose();
            BreakMode = false;
            BreakCurrent = null;
        }
    }
}
