using System;
using System.IO;
using System.Linq;
using osu.Audio;
using osu.GameplayElements;
using osu.GameplayElements.Beatmaps;
using osu.GameplayElements.Events;
using osu.GameplayElements.Events.Trigger;
using osu.GameplayElements.HitObjects.Osu;
using osu.Graphics.Sprites;
using Xunit;

namespace RetroGecko.Tests.Client.Play;

/// <summary>
/// Storyboard triggers fire their loop on a hit: any hit, or one whose hit sound matches the description.
/// </summary>
[Collection("Client statics")]
public class StoryboardTriggerTests : IDisposable
{
    private const string Map = @"osu file format v14

[TimingPoints]
0,500,4,2,0,100,1,0

[HitObjects]
100,100,1000,5,0
200,100,1500,1,2
";

    private readonly string root = Path.Combine(Path.GetTempPath(), "rg-triggers-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        BeatmapManager.Current = null;
        Directory.Delete(root, true);
    }

    private static pSprite bound(EventTrigger trigger)
    {
        pSprite sprite = new pSprite(null);
        TriggerLoop loop = new TriggerLoop(EventLoopTrigger.HitSoundWhistle, 0, 0);
        loop.Transformations.Add(new Transformation(TransformationType.Fade, 0, 1, 0, 100));
        trigger.Bind(new EventBreak(0, 0), loop, sprite);
        return sprite;
    }

    [Fact]
    public void AHitPlaysTheLoopOfItsTriggersFromTheTimeOfTheHit()
    {
        Directory.CreateDirectory(root);
        File.WriteAllText(Path.Combine(root, "map.osu"), Map);
        BeatmapManager.Current = new Beatmap { ContainingFolder = root, Filename = "map.osu" };
        HitObjectManager hom = new HitObjectManagerOsu { Beatmap = BeatmapManager.Current };
        hom.LoadFile();
        AudioEngine.LoadSampleSet(SampleSet.Soft);

        pSprite anyHit = bound(new EventTriggerHitObjectHit(""));
        pSprite whistle = bound(new EventTriggerHitSound("Whistle"));
        pSprite normalWhistle = bound(new EventTriggerHitSound("NormalWhistle"));

        AudioEngine.Time = 1000;
        hom.Hit(hom.hitObjects[0]);
        Assert.Equal(new[] { 1000 }, anyHit.Transformations.Select(t => t.Time1));
        Assert.Empty(whistle.Transformations);

        AudioEngine.Time = 1500;
        hom.Hit(hom.hitObjects[1]);
        Assert.Equal(new[] { 1500 }, anyHit.Transformations.Select(t => t.Time1));
        Assert.Equal(new[] { 1500 }, whistle.Transformations.Select(t => t.Time1));
        // The soft timing point plays the whistle as a soft one.
        Assert.Empty(normalWhistle.Transformations);

        Assert.Throws<Exception>(() => new EventTriggerHitSound("Whistle2x"));
    }
}
