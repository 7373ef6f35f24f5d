/*
 * Reads and writes a serial port name kept in a local-machine registry value, and falls back to
 * COM4 whenever the read fails.
 */
using System;
using Microsoft.Win32;

namespace GpsSettings {
	public static class Settings {
		public static String Comport {
		  get {
				try {
					using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Renlevex\\GPSServer", false))
						return key.GetValue("COMPORT").ToString();
				} catch {
					// Any exception, including a missing key or value, returns this default.
					return "COM4";
				}
			}
			set {
				// The setter has no fallback, so a missing key or a failed write throws to the
				// caller.
				using (RegistryKey key = Registry.LocalMachine.OpenSubKey("Software\\Renlevex\\GPSServer", true))
					key.SetValue("COMPORT", value);
			}
		}
	}
}
