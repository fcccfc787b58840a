/*
 * Id and name pair for the owner of a benchmark entry.
 */
using System.Text.Json.Serialization;

namespace osu.GameModes.Benchmarking.Json;

public class BenchmarkScoreUser
{
    [JsonPropertyName("id")]
    public int Id { get; set; }
    
    [JsonPropertyName("name")]
    public string Name { get; set; }
}
