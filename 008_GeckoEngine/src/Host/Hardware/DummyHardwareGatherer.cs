/*
 * Supplies hardware details without querying the machine: GatherAsync completes at once and every
 * property returns a fixed value.
 */
using System.Threading.Tasks;

namespace GeckoEngine.Host.Hardware;

public class DummyHardwareGatherer : IHardwareGatherer
{
    public Task GatherAsync()
    {
        return Task.CompletedTask;
    }

    public string CPU { get; } = "Dummy CPU";
    public string GPU { get; } = "Dummy GPU";
    public int Cores { get; } = 1;
    public int Threads { get; } = 1;
    public int RamInGigabytes { get; } = 1;
    public string OperatingSystem { get; } = "Dummy OS";
    public string Motherboard { get; } = "Dummy Motherboard";
    public string MotherboardManufacturer { get; } = "Dummy Manufacturer";
}
