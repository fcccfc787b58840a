/*
 * Builds benchmark score entries and posts them to the web host. The constructor starts hardware
 * detection on a background thread, and that thread stores the detection task in _hardwareTask.
 * CreateEntry fills in the score values, waits up to 15 seconds for that task, and attaches the
 * hardware it returns. Submit accepts only entries shaped the way CreateEntry makes them (Id -1,
 * no User) and requires a login. It then sends the credentials, the score fields and the hardware
 * JSON as one multipart form POST.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using GeckoEngine;
using GeckoEngine.Host;
using GeckoEngine.Host.Hardware;
using osu.Configuration;
using osu.Constants;
using osu.GameModes.Benchmarking.Json;
using ILogger = GeckoEngine.Logging.ILogger;

namespace osu.GameModes.Benchmarking;

public class BenchmarkSubmitter
{
    /// <summary>
    /// Relative paths such as the one in Submit are resolved against the configured web host.
    /// </summary>
    private readonly HttpClient _client = new()
    {
        BaseAddress = new Uri(ConfigManager.sWebHost)
    };
    
    /// <summary>
    /// Fixed multipart boundary that separates the form parts; it must not occur inside any part's
    /// content.
    /// </summary>
    private const string boundary = "nyaaaaaaaaaaaaaaaaaaaaaaaaaaaawafl";
    
    public BenchmarkSubmitter()
    {
        // The assignment runs on the background thread, so _hardwareTask stays null until that
        // lambda has run.
        GameBase.RunBackgroundThread(() => _hardwareTask = DetermineHardware());
    }
    
    private Task<BenchmarkHardware>? _hardwareTask;

    private static readonly JsonSerializerOptions _jsonOptions = new()
    {
        WriteIndented = true,
    };
    
    public async Task<BenchmarkScoreEntry> CreateEntry(float smoothness, int framerate, int score)
    {
        var entry = new BenchmarkScoreEntry
        {
            Client = General.ZALLEVAN_BUILD_NAME,
            Framerate = framerate,
            Smoothness = smoothness,
            Score = score,
            Id = -1,
            User = null,
            CreatedAt = DateTimeOffset.Now
        };
        
        // WhenAny completes with whichever task finishes first; if the 15-second delay wins,
        // creation fails, while detection keeps running.
        if (await Task.WhenAny(_hardwareTask!, Task.Delay(TimeSpan.FromSeconds(15))) != _hardwareTask)
            throw new TimeoutException();
        // The task has already completed here, so this does not wait; it rethrows any exception
        // raised during detection.
        entry.Hardware = await _hardwareTask;
        
        return entry;
    }

    private static async Task<BenchmarkHardware> DetermineHardware()
    {
        GameBase.Instance.Logger.LogDebug(GeckoCategory.OsuMain, "Determining hardware info...");
        var sw = Stopwatch.StartNew();

        IHardwareGatherer hwInfo = GameBase.Instance.Host.CreateHardwareInfo();
        await hwInfo.GatherAsync();
        
        sw.Stop();
        GameBase.Instance.Logger.LogInfo(GeckoCategory.OsuMain, "Successfully refreshed hardware info after {0}ms!", sw.ElapsedMilliseconds);
        
        var hw = new BenchmarkHardware
        {
            Renderer = GameBase.Instance.GraphicsBackendInUse,
            CPU = hwInfo.CPU,
            GPU = hwInfo.GPU,
            Cores = hwInfo.Cores,
            Threads = hwInfo.Threads,
            RAM = hwInfo.RamInGigabytes,
            OS = hwInfo.OperatingSystem,
            Motherboard = hwInfo.Motherboard,
            MotherboardManufacturer = hwInfo.MotherboardManufacturer,
        };
        
        GameBase.Instance.Logger.LogDebug(GeckoCategory.OsuMain, "Hardware information: " + JsonSerializer.Serialize(hw, _jsonOptions));

        return hw;
    }

    public async Task Submit(BenchmarkScoreEntry entry)
    {
        if (!GameBase.HasLogin)
            throw new InvalidOperationException("Cannot submit scores while not logged in");

        // CreateEntry always sets Id to -1 and User to null, so any other values mean the entry
        // did not come from it.
        if (entry.Id != -1 || entry.User != null)
            throw new UnauthorizedAccessException("Attempted to submit existing/other users' score");
        
        using var content = new MultipartFormDataContent(boundary);
        content.Add(new StringContent(ConfigManager.sUsername), "u");
        content.Add(new StringContent(ConfigManager.sPassword), "p");
        // Invariant culture keeps the decimal point fixed, so 0.5 is sent as "0.5" and never as
        // "0,5" under a comma locale.
        content.Add(new StringContent(entry.Smoothness.ToString(CultureInfo.InvariantCulture)), "s");
        content.Add(new StringContent(entry.Framerate.ToString(CultureInfo.InvariantCulture)), "f");
        content.Add(new StringContent(entry.Score.ToString(CultureInfo.InvariantCulture)), "r");
        content.Add(new StringContent(entry.Client), "c");
        
        // Hardware goes as a JSON part whose keys come from the JsonPropertyName attributes on
        // BenchmarkHardware.
        content.Add(JsonContent.Create(entry.Hardware), "h");

        using var response = await _client.PostAsync("/web/osu-benchmark.php", content);

        if (!response.IsSuccessStatusCode)
            throw new HttpRequestException($"Response code {response.StatusCode} was invalid (response was {await response.Content.ReadAsStringAsync()})");
    }
}
