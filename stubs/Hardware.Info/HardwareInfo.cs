// Stand-in for the Hardware.Info library: reads this machine's real values from the files Linux
// exposes (/proc/cpuinfo, /proc/meminfo, /etc/os-release, /sys/bus/pci, /sys/class/dmi). Where a
// file is missing, the value stays empty or falls back to what the runtime's Environment knows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Hardware.Info
{
    public class CPU
    {
        public string Name { get; set; } = "";
        public uint NumberOfCores { get; set; }
        public uint NumberOfLogicalProcessors { get; set; }
    }

    public class VideoController
    {
        public string VideoProcessor { get; set; } = "";
        public ulong AdapterRAM { get; set; }
    }

    public class MemoryStatus
    {
        public ulong TotalPhysical { get; set; }
    }

    public class OS
    {
        public string Name { get; set; } = "";
        public string VersionString { get; set; } = "";
    }

    public class Motherboard
    {
        public string Manufacturer { get; set; } = "";
        public string Product { get; set; } = "";
    }

    public class HardwareInfo
    {
        /// <summary>The timeout is for WMI queries on Windows; files here answer at once.</summary>
        public HardwareInfo(TimeSpan timeoutInWMI)
        {
        }

        public List<CPU> CpuList { get; private set; } = new List<CPU>();
        public List<VideoController> VideoControllerList { get; private set; } = new List<VideoController>();
        public MemoryStatus MemoryStatus { get; private set; } = new MemoryStatus();
        public OS OperatingSystem { get; private set; } = new OS();
        public List<Motherboard> MotherboardList { get; private set; } = new List<Motherboard>();

        /// <summary>One entry per physical package in /proc/cpuinfo.</summary>
        public void RefreshCPUList(bool includePercentProcessorTime = true, int millisecondsDelayBetweenTwoMeasurements = 500, bool includePerformanceCounters = true)
        {
            var cpus = new Dictionary<string, CPU>();
            foreach (var block in ReadBlocks("/proc/cpuinfo"))
            {
                string id = block.TryGetValue("physical id", out var pid) ? pid : "0";
                if (!cpus.TryGetValue(id, out CPU cpu))
                {
                    cpus[id] = cpu = new CPU { Name = block.TryGetValue("model name", out var name) ? name : "" };
                    if (block.TryGetValue("cpu cores", out var cores))
                        cpu.NumberOfCores = uint.Parse(cores, CultureInfo.InvariantCulture);
                }
                cpu.NumberOfLogicalProcessors++;
            }

            CpuList = cpus.Values.ToList();
            if (CpuList.Count == 0)
                CpuList.Add(new CPU { Name = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER") ?? "", NumberOfCores = (uint)Environment.ProcessorCount, NumberOfLogicalProcessors = (uint)Environment.ProcessorCount });

            foreach (CPU cpu in CpuList.Where(c => c.NumberOfCores == 0))
                cpu.NumberOfCores = cpu.NumberOfLogicalProcessors;
        }

        /// <summary>Display controllers (PCI class 03) and their driver; VRAM where the driver tells it.</summary>
        public void RefreshVideoControllerList()
        {
            VideoControllerList = new List<VideoController>();
            const string pci = "/sys/bus/pci/devices";
            if (!Directory.Exists(pci))
                return;

            foreach (string device in Directory.GetDirectories(pci).OrderBy(d => d))
            {
                if (!ReadText(Path.Combine(device, "class")).StartsWith("0x03"))
                    continue;

                var uevent = ReadText(Path.Combine(device, "uevent")).Split('\n')
                    .Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
                uevent.TryGetValue("DRIVER", out string driver);
                uevent.TryGetValue("PCI_ID", out string pciId);
                ulong.TryParse(ReadText(Path.Combine(device, "mem_info_vram_total")), out ulong vram);

                VideoControllerList.Add(new VideoController { VideoProcessor = $"{driver} {pciId}".Trim(), AdapterRAM = vram });
            }
        }

        public void RefreshMemoryStatus()
        {
            var meminfo = ReadBlocks("/proc/meminfo").FirstOrDefault();
            if (meminfo != null && meminfo.TryGetValue("MemTotal", out var total))
                MemoryStatus = new MemoryStatus { TotalPhysical = ulong.Parse(total.Split(' ')[0], CultureInfo.InvariantCulture) * 1024 };
        }

        public void RefreshOperatingSystem()
        {
            var release = ReadText("/etc/os-release").Split('\n')
                .Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1].Trim('"'));

            OperatingSystem = release.TryGetValue("NAME", out var name)
                ? new OS { Name = name, VersionString = release.TryGetValue("VERSION_ID", out var version) ? version : "" }
                : new OS { Name = Environment.OSVersion.Platform.ToString(), VersionString = Environment.OSVersion.Version.ToString() };
        }

        public void RefreshMotherboardList()
        {
            MotherboardList = new List<Motherboard>
            {
                new Motherboard
                {
                    Manufacturer = ReadText("/sys/class/dmi/id/board_vendor"),
                    Product = ReadText("/sys/class/dmi/id/board_name"),
                }
            };
        }

        private static string ReadText(string path)
        {
            try
            {
                return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>"key : value" lines, in blocks split by blank lines.</summary>
        private static List<Dictionary<string, string>> ReadBlocks(string path)
        {
            var blocks = new List<Dictionary<string, string>>();
            var current = new Dictionary<string, string>();
            foreach (string line in ReadText(path).Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    if (current.Count > 0)
                        blocks.Add(current);
                    current = new Dictionary<string, string>();
                    continue;
                }

                current[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            if (current.Count > 0)
                blocks.Add(current);
            return blocks;
        }
    }
}
