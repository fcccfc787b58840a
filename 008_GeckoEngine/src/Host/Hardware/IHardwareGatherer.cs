/*
 * Collects hardware details asynchronously; the properties expose what GatherAsync collected.
 */
namespace GeckoEngine.Host.Hardware;

public interface IHardwareGatherer
{
    Task GatherAsync();
    string CPU { get; }
    string GPU { get; }
    int Cores { get; }
    int Threads { get; }
    int RamInGigabytes { get; }
    string OperatingSystem { get; }
    string Motherboard { get; }
    string MotherboardManufacturer { get; }
}
