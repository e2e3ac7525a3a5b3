/*
 * Wraps Microsoft.Win32 registry access: maps a RegistryRootKeys value to its hive, then reads,
 * writes or deletes values and keys below a backslash-separated path. Reads fall back to a
 * default, while writes and deletes throw an exception naming the full key when the key cannot be
 * found.
 */
using System;
using WelviMex.Basic.Properties;
using Microsoft.Win32;

namespace WelviMex.ZenmeLia.Codebook.Application
{
	public class RegistryUtils
	{
		/// <summary>
		/// A root not listed here gives null; ReadValue, DeleteValue and DeleteKey then fail when
		/// they call OpenSubKey on it.
		/// </summary>
		private static RegistryKey GetBaseKey(RegistryRootKeys rootKey)
		{
			RegistryKey registryKey = null;
			switch (rootKey)
			{
			case RegistryRootKeys.HKEY_CLASSES_ROOT:
				registryKey = Registry.ClassesRoot;
				break;
			case RegistryRootKeys.HKEY_CURRENT_CONFIG:
				registryKey = Registry.CurrentConfig;
				break;
			case RegistryRootKeys.HKEY_CURRENT_USER:
				registryKey = Registry.CurrentUser;
				break;
			case RegistryRootKeys.HKEY_LOCAL_MACHINE:
				registryKey = Registry.LocalMachine;
				break;
			case RegistryRootKeys.HKEY_PERFORMANCE_DATA:
				registryKey = Registry.PerformanceData;
				break;
			case RegistryRootKeys.HKEY_USERS:
				registryKey = Registry.Users;
				break;
			}
			return registryKey;
		}

		/// <summary>
		/// Returns defaultValue when the key or the value is missing.
		/// </summary>
		public static object ReadValue(RegistryRootKeys rootKey, string keyPath, string valueName, object defaultValue)
		{
			using RegistryKey registryKey = GetBaseKey(rootKey).OpenSubKey(keyPath);
			object value = defaultValue;
			if (registryKey != null)
			{
				value = registryKey.GetValue(valueName, defaultValue);
			}
			return value;
		}

		/// <summary>
		/// Opens the path one segment at a time, so "Software\A\B" opens Software, then A, then B,
		/// creating each missing one when createIfNotExist is set.
		/// </summary>
		public static void WriteValue(RegistryRootKeys rootKey, string keyPath, string valueName, object value, bool createIfNotExist)
		{	
			RegistryKey registryKey = GetBaseKey(rootKey);
			string[] segments = keyPath.Split('\\');
			RegistryKey subKey = null;
			// Every segment is opened writable; each one is closed once the next is open.
			for (int i = 0; i < segments.Length; i++)
			{
				if (registryKey != null)
				{
					subKey = registryKey.OpenSubKey(segments[i], writable: true);
					// Without createIfNotExist, a missing segment leaves registryKey null; the
					// remaining segments are skipped and the method throws after the loop.
					if (subKey == null && createIfNotExist)
					{
						subKey = registryKey.CreateSubKey(segments[i]);
					}
					// At i == 0 registryKey is the shared hive object, so it stays open.
					if (i > 0)
						registryKey.Dispose();
					registryKey = subKey;
				}
			}
			if (registryKey != null)
			{
				using (registryKey)
					registryKey.SetValue(valueName, value);
				return;
			}
			ThrowKeyNotFound(rootKey, keyPath);
		}

		private static void ThrowKeyNotFound(RegistryRootKeys rootKey, string keyPath)
		{
			throw new Exception(Resources.Error_RegKey_Key + rootKey.ToString() + @"\" + keyPath + Resources.Error_not_found);
		}

		public static void DeleteValue(RegistryRootKeys rootKey, string keyPath, string valueName)
		{
			using RegistryKey registryKey = GetBaseKey(rootKey).OpenSubKey(keyPath, writable: true);
			if (registryKey != null)
			{
				// A missing value is ignored; only a missing key throws.
				registryKey.DeleteValue(valueName, throwOnMissingValue: false);
			}
			else
			{
				ThrowKeyNotFound(rootKey, keyPath);
			}
		}

		/// <summary>
		/// Splits at the last backslash, so "A\B\C" deletes subkey "C" under "A\B"; a path without
		/// a backslash deletes that subkey of the root.
		/// </summary>
		public static void DeleteKey(RegistryRootKeys rootKey, string keyPath)
		{
			int lastSeparator = keyPath.LastIndexOf("\\");
			string name = keyPath.Substring(0, Math.Max(lastSeparator, 0));
			string subkey = keyPath.Substring(lastSeparator + 1, keyPath.Length - lastSeparator - 1);
			using RegistryKey registryKey = GetBaseKey(rootKey).OpenSubKey(name, writable: true);
			if (registryKey != null)
			{
				// DeleteSubKey throws if the subkey is missing or still has child subkeys.
				registryKey.DeleteSubKey(subkey);
			}
			else
			{
				ThrowKeyNotFound(rootKey, keyPath);
			}
		}
    }
}
