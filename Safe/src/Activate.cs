using System;
using System.Globalization;
using Microsoft.Win32;

namespace Safe
{
	/// <summary>
	/// Trial period and activation, kept in the registry
	/// (HKEY_CURRENT_USER\Software\easySafe).
	/// </summary>
	public class Activate
	{
		/// <summary>
		/// The key sits under HKEY_CURRENT_USER, so the trial date and the activation code are kept
		/// separately for each Windows user.
		/// </summary>
		private const string REGISTRY_KEY = @"Software\easySafe";
		private const string FIRST_USE = "FirstUse";
		private const string ACTIVATION_CODE = "ActivationCode";
		private const string DATE_FORMAT = "yyyy-MM-dd";

		/// <summary>
		/// Stores today's date on the first start and returns the date of the first start
		/// </summary>
		public static DateTime firstUse()
		{
			// CreateSubKey opens the key, or creates it if it is absent, so on a fresh profile
			// this does not return null.
			RegistryKey key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
			string strFirstUse = key.GetValue(FIRST_USE) as string;
			if (strFirstUse == null)
			{
				// The invariant culture and a fixed pattern let ParseExact below read the value
				// back whatever the regional settings are.
				strFirstUse = DateTime.Today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture);
				key.SetValue(FIRST_USE, strFirstUse);
			}
			key.Close();
			return DateTime.ParseExact(strFirstUse, DATE_FORMAT, CultureInfo.InvariantCulture);
		}

		public static bool isActivated()
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
			string strCode = key.GetValue(ACTIVATION_CODE) as string;
			key.Close();
			// A stored code counts only if it still validates, so writing a code alone never
			// activates.
			return strCode != null && ValidateActivationCode(strCode);
		}

		public static void ActivateEasySafe(string strCode)
		{
			RegistryKey key = Registry.CurrentUser.CreateSubKey(REGISTRY_KEY);
			key.SetValue(ACTIVATION_CODE, strCode);
			key.Close();
		}

		public static bool ValidateActivationCode(string strCode)
		{
			// The vendor's activation scheme is not part of these sources, and no
			// key is made up for it here: every code is refused, the trial stays.
			return false;
		}
	}
}
