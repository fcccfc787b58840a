/*
 * Holds the machine description that DetermineHardware fills from the host's hardware gatherer. It
 * is serialized with lowercase snake-case keys, both for the debug log and for the "h" form part
 * that Submit sends.
 */
using System.Text.Json.Serialization;

namespace osu.GameModes.Benchmarking.Json;

public class BenchmarkHardware
{
    [JsonPropertyName("renderer")]
    public string Renderer { get; set; }

    [JsonPropertyName("cpu")]
    public string CPU { get; set; }

    [JsonPropertyName("gpu")]
    public string GPU { get; set; }

    [JsonPropertyName("cores")]
    public int Cores { get; set; }

    [JsonPropertyName("threads")]
    public int Threads { get; set; }

    /// <summary>
    /// Whole gigabytes, taken from the gatherer's RamInGigabytes.
    /// </summary>
    [JsonPropertyName("ram")]
    public int RAM { get; set; }

    [JsonPropertyName("os")]
    public string OS { get; set; }

    [JsonPropertyName("motherboard")]
    public string Motherboard { get; set; }

    [JsonPropertyName("motherboard_manufacturer")]
    public string MotherboardManufacturer { get; set; }
}
