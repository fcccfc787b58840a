/*
 * Drives connected Buttplug devices from gameplay by turning hit judgements, song progress and
 * audio level into vibration and linear commands. Callers such as HandleHit send pulses through
 * VibratePulse into Enqueue, which keeps one playing pulse and one queued pulse under a mutex. A
 * background thread started by Initialize counts the playing pulse down, promotes the queued one
 * when it ends, and sends the resulting strength to every device. Update must be called regularly
 * to refresh the background level used when no pulse plays and the pacing gap between device
 * messages. Dispose stops that thread and hands client shutdown to the scheduler.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Buttplug.Client;
using Buttplug.Client.Connectors.WebsocketConnector;
using Zallevan.Engine.Logging;
using Zallevan.Engine.Scheduler;
using osu_common.Helpers;
using osu.Audio;
using osu.Configuration;
using osu.Constants;
using RetroGecko.PluginSdk;
using Logger = Zallevan.Engine.Logging.Logger;
using osu.GameModes.Play;
using osu.GameModes.Play.Rulesets;
using osu.GameplayElements;

namespace osu.Integrations;

public class BPIntegration : IDisposable
{
    private ButtplugClient client = new(General.BUILD_NAME);
    /// <summary>
    /// Runs device work off the calling thread: Linear, the song-sync calculation in Update, and
    /// client shutdown in Dispose are queued here.
    /// </summary>
    private readonly ThreadedScheduler clientScheduler = new(50);

    /// <summary>
    /// The playing pulse's strength, remaining milliseconds and priority, changed only while
    /// holding mutex.
    /// </summary>
    private double curr;
    private double currLengthLeft;
    private BPPriority priority;

    /// <summary>
    /// A single queued slot, promoted by threadLoop when the playing pulse runs out; nextPriority
    /// None means the slot is empty.
    /// </summary>
    private double next;
    private uint nextLength;
    private BPPriority nextPriority;
    /// <summary>
    /// The largest MessageTimingGap among devices, set by Update; it is -1 until then, so
    /// threadLoop's sleeps fall back to their 50 and 100 ms minimums.
    /// </summary>
    private int messageGap = -1;

    /// <summary>
    /// When not -1, replaces the pulse strength in threadLoop; Clear resets it to -1.
    /// </summary>
    public double Absolute = -1;

    /// <summary>
    /// The song-sync level written by Update; half of it is sent whenever the chosen strength is
    /// zero.
    /// </summary>
    private double background;

    private bool isDisposed;

    private readonly Mutex mutex = new();
    private bool connected => client?.Connected ?? false;

    public void Initialize()
    {
        ButtplugWebsocketConnector connector = new(new Uri(ConfigManager.sBPHost.Value));
        // Blocks until the connection is made and scanning has started, so a failure surfaces as
        // an exception from Initialize.
        client.ConnectAsync(connector).Wait();
        client.StartScanningAsync().Wait();
        client.ErrorReceived += (_, args) => Logger.Log(args.Exception.ToString(), LogLevel.Error);

        // Sends a half-strength 100 ms pulse 500 ms later through the normal queue.
        GameBase.Scheduler.AddDelayed(() => VibratePulse(0.5D, 100, BPPriority.Reward), 500, false);

        Thread thread = new Thread(() =>
        {
            try
            {
                // Runs until Dispose sets isDisposed; exceptions go to softHandle instead of
                // escaping the thread and ending the process.
                threadLoop();
            }
            catch (Exception e)
            {
                GameBase.softHandle(e);
            }
        });
        thread.Start();
    }

    /// <summary>
    /// Sends a device to vibrate for a select amount of time, in milliseconds
    /// </summary>
    public void VibratePulse(double strength = 1, uint pulseLength = 250, BPPriority priority = BPPriority.Normal)
    {
        if (!connected) return;
        // Zero strength or length is dropped, so HandleHit's zero-strength misses outside punish
        // mode produce nothing.
        if (strength == 0 || pulseLength == 0) return;

        Enqueue(strength, pulseLength, priority);
    }

    public void VibratePulse(double strength = 1, uint pulseLength = 250, bool isPunish = false)
    {
        if (!connected) return;
        if (strength == 0 || pulseLength == 0) return;

        Enqueue(strength, pulseLength, isPunish ? BPPriority.Punishment : BPPriority.Reward);
    }

    private void vibrate(double strength = 1)
    {
        vibrate(strength, strength);
    }

    private void vibrate(double leftStrength, double rightStrength)
    {
        if (!connected) return;

        // Clamped to 0..1 before the configured multiplier is applied.
        leftStrength = Math.Max(0, Math.Min(leftStrength, 1));
        rightStrength = Math.Max(0, Math.Min(rightStrength, 1));

        // Each device command is waited on, so the calling thread stays blocked until every device
        // has received its value.
        foreach (ButtplugClientDevice device in client.Devices)
        {
            if (device.VibrateAttributes.Count == 0) continue;

            double multiplier = ConfigManager.sBPStrengthMultiplier.Value;
            // Two-motor devices get each side separately; any other motor count gets the average,
            // e.g. 0.4 and 0.8 with multiplier 1 send 0.6.
            if (device.VibrateAttributes.Count == 2)
            {
                device.VibrateAsync([leftStrength * multiplier, rightStrength * multiplier]).Wait();
            }
            else
            {
                double deviceStrength = (leftStrength + rightStrength) / 2D * multiplier;
                device.VibrateAsync(deviceStrength).Wait();
            }
        }
    }

    public void Linear()
    {
        if (!connected) return;

        foreach (ButtplugClientDevice device in client.Devices)
        {
            if (device.LinearAttributes.Count == 0) continue;

            clientScheduler.Add(() =>
            {
                if (!connected) return;

                // Moves over one 60 fps frame to a position equal to song progress, e.g. 30 s into
                // a 120 s track gives 0.25.
                device.LinearAsync((uint)GameBase.SixtyFramesPerSecondLength, AudioEngine.Time / (double)AudioEngine.AudioLength).Wait();
            }, false);
        }
    }

    /// <summary>
    /// The pulse timer loop: each pass advances the pulse state under the mutex, then picks a
    /// strength outside the lock and sends it, so Enqueue never waits on device I/O.
    /// </summary>
    private void threadLoop()
    {
        Stopwatch sw = new();
        long lastTime = 0;
        sw.Start();
        while (!isDisposed)
        {
            mutex.WaitOne();
            bool changed = false;

            long currTime = sw.ElapsedMilliseconds;
            if (currLengthLeft > 0)
            {
                // Subtracts the real time since the last pass, so a 100 ms pulse lasts about 100
                // ms whatever the sleep lengths were.
                currLengthLeft -= currTime - lastTime;
                changed = true;

                if (currLengthLeft <= 0)
                {
                    curr = 0;
                    currLengthLeft = 0;
                    priority = BPPriority.None;

                    // Promotes the queued pulse with its full length; otherwise the state stays
                    // idle at zero.
                    if (nextPriority != BPPriority.None)
                    {
                        curr = next;
                        currLengthLeft = nextLength;
                        priority = nextPriority;

                        nextPriority = BPPriority.None;
                    }
                }
            }
            else
            {
                // Only the first idle pass counts as a change, so later idle passes take the
                // longer sleep below.
                if (curr != 0) changed = true;
                curr = 0;
            }

            lastTime = currTime;
            mutex.ReleaseMutex();

            // Extra wait when nothing changed and no override is set, e.g. a 100 ms gap gives an
            // idle cycle of about 200 ms; a command is still sent on every pass.
            if (!changed && Absolute == -1) Thread.Sleep(Math.Max(100, messageGap));
            double vibrationStrength = curr;
            if (Absolute != -1)
            {
                vibrationStrength = Absolute;
            }
            // Background is used only when neither a pulse nor the override gives a strength.
            if (vibrationStrength == 0)
                vibrationStrength = background / 2D;

            vibrate(vibrationStrength);
            // At least 50 ms between commands, or the devices' gap if that is larger.
            Thread.Sleep(Math.Max(50, messageGap));
        }
    }

    /// <summary>
    /// A pulse replaces the playing one when its priority is strictly higher or nothing is playing;
    /// otherwise it competes for the single queued slot, and a pulse ranked below the queued one is
    /// discarded.
    /// </summary>
    public void Enqueue(double strength, uint length, BPPriority priority = BPPriority.Normal)
    {
        mutex.WaitOne();

        // resolve queue to current if current has less priority
        if (priority > this.priority || currLengthLeft == 0)
        {
            curr = strength;
            currLengthLeft = length;
            this.priority = priority;

            mutex.ReleaseMutex();
            return;
        }

        // always override if new priority
        if (priority >= nextPriority)
        {
            // Strength always takes the newer value, even when the longer queued length is kept.
            next = strength;

            // only increase vibration length, dont shorten it
            if (priority == nextPriority)
            {
                if (length > nextLength)
                {
                    nextLength = length;
                }
            }
            else
            {
                nextLength = length;
            }

            nextPriority = priority;
        }

        mutex.ReleaseMutex();
    }

    public void Update()
    {
        if (!connected) return;

        if (ConfigManager.sBPSongSync.Value)
        {
            // Background is the audio velocity's LeftAim, halved outside kiai and zero while
            // paused.
            clientScheduler.Add(() =>
            {
                double multiplier = 1;
                if (!AudioEngine.KiaiEnabled)
                {
                    multiplier /= 2D;
                }

                if (AudioEngine.Paused)
                {
                    multiplier = 0;
                }

                AudioVelocity velocity = AudioEngine.Velocity;
                background = velocity.LeftAim * multiplier;
            }, false);
        }

        if (client.Devices.Length == 0) return;

        // e.g. devices with gaps of 0 and 100 ms give 100, so threadLoop paces for the slowest
        // device.
        uint gap = client.Devices.Max(d => d.MessageTimingGap);
        if (messageGap == gap) return;

        Logger.Log($"Message gap updated to {gap}ms (from {messageGap}ms)");
        messageGap = (int)gap;
    }

    public void Clear()
    {
        if (!connected) return;

        // This call is not awaited; the state below is reset at once, so the loop's next pass
        // sends zero.
        client.StopAllDevicesAsync();
        background = 0;
        Absolute = -1;
        mutex.WaitOne();
        next = 0;
        nextLength = 0;
        nextPriority = BPPriority.None;
        curr = 0;
        currLengthLeft = 0;
        priority = BPPriority.None;
        mutex.ReleaseMutex();
    }

    internal void HandleHit(IncreaseScoreType type)
    {
        if (!connected) return;
        if (!Player.Loaded) return;
        if (!ConfigManager.sBPHitSync.Value) return;
        bool invert = ConfigManager.sBPPunishMode.Value;

        double multiplier = 1;
        // Combo scaling is the combo divided by a third of the possible hits, at least 0.25, e.g.
        // a combo of 200 with 900 possible hits gives 0.667; past a third it exceeds 1, and
        // vibrate clamps the strength to 1 before the configured multiplier.
        if (!invert)
        {
            multiplier = Math.Max(Player.currentScore.CurrentCombo /
                                  (Player.Instance.Ruleset.TotalHitsPossible / 3D), 0.25);
        }

        // Punish mode reverses the scale so worse judgements pulse harder: 0.125 for 300s, 0.175
        // for mania 200s, 0.25 for 100s, 0.375 for 50s and 1 for misses.
        switch (type)
        {
            //hitcircle
            case IncreaseScoreType.Miss:
            case IncreaseScoreType.MissMania:
            case IncreaseScoreType.MissManiaHoldBreak:
                // Outside punish mode the strength is 0, so VibratePulse drops the miss; in punish
                // mode it is a full-strength 250 ms pulse.
                VibratePulse((invert ? 1 : 0) * multiplier, 250, invert);
                break;

            //taiko
            case IncreaseScoreType.TaikoDrumRoll:
            case IncreaseScoreType.TaikoLargeHitBoth:
            case IncreaseScoreType.TaikoDenDenHit:
            case IncreaseScoreType.TaikoDenDenComplete:
            case IncreaseScoreType.TaikoLargeHitFirst:
            case IncreaseScoreType.TaikoLargeHitSecond:

            //others
            case IncreaseScoreType.SpinnerSpin:
            case IncreaseScoreType.NonScoreModifiers:
            case IncreaseScoreType.BaseHitValuesOnly:
            case IncreaseScoreType.HitValuesOnly:
            case IncreaseScoreType.MissHpOnly:
            case IncreaseScoreType.MissHpOnlyNoCombo:
            case IncreaseScoreType.Ignore:
            case IncreaseScoreType.MuAddition:
            case IncreaseScoreType.KatuAddition:
            case IncreaseScoreType.ComboAddition:
            case IncreaseScoreType.SliderEnd:
                // These types produce no pulse.
                break;

            //spinner
            case IncreaseScoreType.SpinnerSpinPoints:
            case IncreaseScoreType.SpinnerBonus:
                VibratePulse(0.25 * multiplier, 100, invert);
                break;

            //sliders
            case IncreaseScoreType.SliderTick:
            case IncreaseScoreType.SliderRepeat:

            //catch the fruit
            case IncreaseScoreType.FruitTickTiny:
            case IncreaseScoreType.FruitTickTinyMiss:
            case IncreaseScoreType.FruitTick:
                // Slider ticks and repeats fall through to this case.
                VibratePulse(0.1 * multiplier, 75, invert);
                break;

            //mania
            case IncreaseScoreType.ManiaHit200:
                VibratePulse((invert ? 0.175 : 0.9) * multiplier, 100, invert);
                break;

            //hit50
            case IncreaseScoreType.Hit50:
            case IncreaseScoreType.Hit50m:

            case IncreaseScoreType.ManiaHit50:
                VibratePulse((invert ? 0.375 : 0.2) * multiplier, 100, invert);
                break;

            //hit100
            case IncreaseScoreType.Hit100:
            case IncreaseScoreType.Hit100m:
            case IncreaseScoreType.Hit100k:

            case IncreaseScoreType.ManiaHit100:
                VibratePulse((invert ? 0.25 : 0.5) * multiplier, 100, invert);
                break;

            //hit300
            case IncreaseScoreType.Hit300:
            case IncreaseScoreType.Hit300m:
            case IncreaseScoreType.Hit300k:
            case IncreaseScoreType.Hit300g:

            case IncreaseScoreType.ManiaHit300:
            case IncreaseScoreType.ManiaHit300g:
                VibratePulse((invert ? 0.125 : 1) * multiplier, 100, invert);
                break;

            default:
                // Any type not listed throws.
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    public void Dispose()
    {
        if (isDisposed) return;
        // Setting the flag ends threadLoop at its next check.
        isDisposed = true;

        // Shutdown runs on the scheduler, so Dispose returns before the devices are stopped.
        clientScheduler.Add(() =>
        {
            client?.StopScanningAsync().Wait();
            client?.StopAllDevicesAsync().Wait();
            client?.DisconnectAsync().Wait();
            client?.Dispose();
        }, false);
        GC.SuppressFinalize(this);
    }
}
