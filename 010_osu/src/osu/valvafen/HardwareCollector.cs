/*
 * Gathers five machine identifiers, one each from the processor, video controller, baseboard and
 * BIOS through WMI, plus the registry MachineGuid, and joins their MD5 strings into one
 * colon-separated identifier. Collect must run before GetHWID. Otherwise every field is still its
 * empty default. Each source fails on its own, so one failure leaves only that field empty.
 */
using System;
using System.Management;
using System.Security.Cryptography;
using Microsoft.Win32;
using osu_common.Helpers;

namespace osu.valvafen
{
	/// <summary>
	/// Collects raw hardware identifiers for HWID generation.
	/// </summary>
	internal static class HardwareCollector
	{
		internal static string CpuId { get; private set; } = string.Empty;
		internal static string GpuId { get; private set; } = string.Empty;
		internal static string MachineGuid { get; private set; } = string.Empty;
		internal static string MotherboardSerial { get; private set; } = string.Empty;
		internal static string BiosSerial { get; private set; } = string.Empty;

		internal static void Collect()
		{
			// Each assignment has its own try, so an exception from one source leaves that
			// property at string.Empty and the others are still collected.
			try { CpuId = collectWmi("Win32_Processor", "ProcessorId", "Name"); } catch { }
			try { GpuId = collectWmi("Win32_VideoController", "DeviceID", "Name"); } catch { }
			try { MachineGuid = collectMachineGuid(); } catch { }
			try { MotherboardSerial = collectWmi("Win32_BaseBoard", "SerialNumber"); } catch { }
			try { BiosSerial = collectWmi("Win32_BIOS", "SerialNumber"); } catch { }
		}

		internal static string GetHWID()
		{
			// Always five MD5 segments joined by four colons, in this order: CPU, GPU,
			// MachineGuid, baseboard, BIOS.
			return CryptoHelper.GetMd5String(CpuId) + ":" +
				   CryptoHelper.GetMd5String(GpuId) + ":" +
				   CryptoHelper.GetMd5String(MachineGuid) + ":" +
				   CryptoHelper.GetMd5String(MotherboardSerial) + ":" +
				   CryptoHelper.GetMd5String(BiosSerial);
		}

		/// <summary>
		/// Returns the first non-null value, trimmed, scanning instances in WMI order and, within
		/// each instance, the properties in the order given. For Win32_Processor, ProcessorId is
		/// used and Name only when ProcessorId is null. Returns string.Empty if nothing is found or
		/// the query throws.
		/// </summary>
		private static string collectWmi(string wmiClass, params string[] properties)
		{
			try
			{
				using (ManagementClass mc = new ManagementClass(wmiClass))
				using (ManagementObjectCollection moc = mc.GetInstances())
				{
					foreach (ManagementObject mo in moc)
					{
						foreach (string prop in properties)
						{
							try
							{
								object val = mo[prop];
								if (val != null)
									return val.ToString().Trim();
							}
							catch { }
						}
					}
				}
			}
			catch { }
			return string.Empty;
		}

		private static string collectMachineGuid()
		{
			try
			{
				// Reads the MachineGuid value under HKLM\SOFTWARE\Microsoft\Cryptography. A
				// missing key or value gives string.Empty.
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
				{
					if (key != null)
					{
						object val = key.GetValue("MachineGuid");
						if (val != null)
							return val.ToString();
					}
				}
			}
			catch { }
			return string.Empty;
		}
	}
}
