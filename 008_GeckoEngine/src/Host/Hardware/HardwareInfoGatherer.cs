/*
 * Queries the machine's CPU, GPU, memory, OS and motherboard through Hardware.Info and stores
 * summaries in read-only properties. GatherAsync does all the work synchronously before returning
 * an already completed task, so the properties are set by the time it returns. RoundMemoryGb
 * adjusts the measured RAM figure.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Hardware.Info;

namespace GeckoEngine.Host.Hardware;

public class HardwareInfoGatherer : IHardwareGatherer
{
    public string CPU { get; private set; }
    public string GPU { get; private set; }
    public int Cores { get; private set; }
    public int Threads { get; private set; }
    public int RamInGigabytes { get; private set; }
    public string OperatingSystem { get; private set; }
    public string Motherboard { get; private set; }
    public string MotherboardManufacturer { get; private set; }

    public Task GatherAsync()
    {
        HardwareInfo info = new HardwareInfo(TimeSpan.FromSeconds(10));
        info.RefreshCPUList(false, 500, true);
        info.RefreshVideoControllerList();
        info.RefreshMemoryStatus();
        info.RefreshOperatingSystem();
        info.RefreshMotherboardList();

        // Three divisions by 1024 turn bytes into GiB, and the int cast truncates, so 15.9 GiB
        // becomes 15.
        int ramInGb = (int) (info.MemoryStatus.TotalPhysical / 1024 / 1024 / 1024);
        ramInGb = RoundMemoryGb(ramInGb);

        // First throws InvalidOperationException when a list is empty. The GPU is the adapter with
        // the most AdapterRAM, while Cores and Threads are summed over every CPU.
        CPU = info.CpuList.First().Name.Trim();
        GPU = info.VideoControllerList.OrderByDescending(v => v.AdapterRAM).First().VideoProcessor.Trim();
        Cores = (int) info.CpuList.Sum(c => c.NumberOfCores);
        Threads = (int) info.CpuList.Sum(c => c.NumberOfLogicalProcessors);
        RamInGigabytes = ramInGb;
        OperatingSystem = info.OperatingSystem.Name + " " + info.OperatingSystem.VersionString;
        Motherboard = info.MotherboardList.First().Product;
        MotherboardManufacturer = info.MotherboardList.First().Manufacturer;

        return Task.CompletedTask;
    }
    
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private static int RoundMemoryGb(int n)
    {
        if (n < 8) return n;

        int m = n + 1;
        bool isPowerOfTwo = (m & (m - 1)) == 0;

        return isPowerOfTwo ? m : n;
    }
}
