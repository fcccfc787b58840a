/*
 * One benchmark result together with its hardware, using JSON key names. Entries made locally by
 * CreateEntry carry Id -1 and no User. Submit relies on exactly that pair to reject any other
 * entry.
 */
using System;
using System.Text.Json.Serialization;

namespace osu.GameModes.Benchmarking.Json;

public class BenchmarkScoreEntry
{
    [JsonPropertyName("created_at")]
    public DateTimeOffset CreatedAt { get; set; }
    
    [JsonPropertyName("framerate")]
    public int Framerate { get; set; }
    
    /// <summary>
    /// -1 marks an entry built locally; Submit rejects any other value.
    /// </summary>
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("score")]
    public int Score { get; set; }
    
    [JsonPropertyName("smoothness")]
    public float Smoothness { get; set; }
    
    [JsonPropertyName("client")]
    public string Client { get; set; }

    /// <summary>
    /// Null for locally built entries; Submit rejects it when set.
    /// </summary>
    [JsonPropertyName("user")]
    public BenchmarkScoreUser? User { get; set; }

    [JsonPropertyName("hardware")]
    public BenchmarkHardware Hardware { get; set; }
}
