// Stand-in for the Unity engine (UnityEngine): headless; not the engine itself. Input (no device: nothing pressed), KeyCode, SystemInfo.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27,
	}

	public sealed class Input
	{
		/// <summary>Headless: there is no keyboard, so no key is ever held.</summary>
		public static bool GetKey(KeyCode key) { return false; }
	}

	public sealed class SystemInfo
	{
		/// <summary>This machine's operating system, e.g. "Ubuntu 24.04 LTS" or "Microsoft Windows 10.0.19045".</summary>
		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }

		/// <summary>The machine's product name where the system reports one (Linux DMI), else the OS architecture.</summary>
		public static string deviceModel
		{
			get
			{
				try
				{
					string model = File.ReadAllText("/sys/class/dmi/id/product_name").Trim();
					if (model.Length > 0) return model;
				}
				catch (Exception) { }
				return RuntimeInformation.OSArchitecture.ToString();
			}
		}

		/// <summary>A stable id for this machine and user: SHA-1 hex of the machine name and user name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
				return Convert.ToHexString(hash).ToLowerInvariant();
			}
		}
	}
}
