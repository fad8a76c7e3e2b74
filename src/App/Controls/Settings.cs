using System;
using Microsoft.Win32;

namespace App.Controls
{
	/// <summary>
	/// Reads and writes persisted user preferences in the registry.
	/// </summary>
	internal static class Settings
	{
		#region Fields

		private static string s_value1, s_value2, s_value3, s_value4, s_value5, s_value6, s_value7, s_value8, s_value9, s_value10, s_value11, s_value12;
		#endregion

		/// <summary>
		/// The registry base key used by this class.
		/// </summary>
		private static readonly RegistryKey s_key = Registry.CurrentUser.OpenSubKey(Strings.mf(5916), true)
			.CreateSubKey(Strings.mf(5658));

		#region Properties

		public static bool DeleteTempFiles
		{
			get
			{
				// Every getter follows the same rule. A missing value gets the default written
				// back. A value of the wrong kind is deleted and replaced by the default.
				// Afterwards the value always has the expected kind.
				bool value = true;
				object regValue = s_key.GetValue(Strings.mf(5683));
				if (regValue == null)
				{
					DeleteTempFiles = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5683)) == RegistryValueKind.DWord)
				{
					// Any positive DWORD counts as true. A DWORD of 0xFFFFFFFF reads back as -1
					// and so counts as false.
					value = (int)regValue > 0;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5683));
					DeleteTempFiles = value;
				}

				return value;
			}

			set
			{
				// Booleans are stored as 1 or 0 and never as any other number.
				s_key.SetValue(Strings.mf(5683), value ?
					1 :
					0,
					RegistryValueKind.DWord);
			}
		}

		public static bool UniqueNamesOnly
		{
			get
			{
				bool value = true;
				object regValue = s_key.GetValue(Strings.mf(5704));
				if (regValue == null)
				{
					UniqueNamesOnly = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5704)) == RegistryValueKind.DWord)
				{
					value = (int)regValue > 0;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5704));
					UniqueNamesOnly = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5704), value ?
					1 :
					0,
					RegistryValueKind.DWord);
			}
		}

		public static DownloadDirModeValue DownloadDirMode
		{
			get
			{
				DownloadDirModeValue value = DownloadDirModeValue.Ask;
				object regValue = s_key.GetValue(Strings.mf(5723));
				if (regValue == null)
				{
					DownloadDirMode = value;
				}
				else
				{
					// The value must be a DWORD that names a defined member. A stored 2 is deleted
					// and reset to Ask.
					if (s_key.GetValueKind(Strings.mf(5723)) == RegistryValueKind.DWord
							&& Enum.IsDefined(typeof(DownloadDirModeValue), regValue))
					{
						value = (DownloadDirModeValue)regValue;
					}
					else
					{
						s_key.DeleteValue(Strings.mf(5723));
						DownloadDirMode = value;
					}
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5723), (int)value, RegistryValueKind.DWord);
			}
		}

		public static string DownloadDirectory
		{
			get
			{
				// The default is an empty string, never null.
				string value = string.Empty;
				object regValue = s_key.GetValue(Strings.mf(5746));
				if (regValue == null)
				{
					DownloadDirectory = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5746)) == RegistryValueKind.String)
				{
					value = (string)regValue;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5746));
					DownloadDirectory = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5746), value, RegistryValueKind.String);
			}
		}

		public static bool UseProxy
		{
			get
			{
				bool value = false;
				object regValue = s_key.GetValue(Strings.mf(5769));
				if (regValue == null)
				{
					UseProxy = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5769)) == RegistryValueKind.DWord)
				{
					value = (int)regValue > 0;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5769));
					UseProxy = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5769), value ?
					1 :
					0,
					RegistryValueKind.DWord);
			}
		}

		public static ProxyModeValue ProxyMode
		{
			get
			{
				ProxyModeValue value = ProxyModeValue.Auto;
				object regValue = s_key.GetValue(Strings.mf(5780));
				if (regValue == null)
				{
					ProxyMode = value;
				}
				else
				{
					if (s_key.GetValueKind(Strings.mf(5780)) == RegistryValueKind.DWord
							&& Enum.IsDefined(typeof(ProxyModeValue), regValue))
					{
						value = (ProxyModeValue)regValue;
					}
					else
					{
						s_key.DeleteValue(Strings.mf(5780));
						ProxyMode = value;
					}
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5780), (int)value, RegistryValueKind.DWord);
			}
		}

		public static string ProxyHost
		{
			get
			{
				string value = string.Empty;
				object regValue = s_key.GetValue(Strings.mf(5799));
				if (regValue == null)
				{
					ProxyHost = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5799)) == RegistryValueKind.String)
				{
					value = (string)regValue;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5799));
					ProxyHost = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5799), value, RegistryValueKind.String);
			}
		}

		public static int ProxyPort
		{
			get
			{
				// The default is 80. Any stored DWORD is accepted without a range check, including
				// 0 or negative numbers.
				int value = 80;
				object regValue = s_key.GetValue(Strings.mf(5824));
				if (regValue == null)
				{
					ProxyPort = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5824)) == RegistryValueKind.DWord)
				{
					value = (int)regValue;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5824));
					ProxyPort = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5824), value, RegistryValueKind.DWord);
			}
		}

		public static bool ExtraOption
		{
			get
			{
				bool value = false;
				object regValue = s_key.GetValue(Strings.mf(5843));
				if (regValue == null)
				{
					ExtraOption = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5843)) == RegistryValueKind.DWord)
				{
					value = (int)regValue > 0;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5843));
					ExtraOption = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5843), value ?
					1 :
					0,
					RegistryValueKind.DWord);
			}
		}

		public static string ListsHost
		{
			get
			{
				string value = string.Empty;
				object regValue = s_key.GetValue(Strings.mf(5862));
				if (regValue == null)
				{
					ListsHost = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5862)) == RegistryValueKind.String)
				{
					value = (string)regValue;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5862));
					ListsHost = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5862), value, RegistryValueKind.String);
			}
		}

		public static string ListsPort
		{
			get
			{
				string value = string.Empty;
				object regValue = s_key.GetValue(Strings.mf(5889));
				if (regValue == null)
				{
					ListsPort = value;
				}
				else if (s_key.GetValueKind(Strings.mf(5889)) == RegistryValueKind.String)
				{
					value = (string)regValue;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(5889));
					ListsPort = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(5889), value, RegistryValueKind.String);
			}
		}

		public static string[] SearchOptions
		{
			get
			{
				// The default is an empty array, never null.
				string[] value = Array.Empty<string>();
				object regValue = s_key.GetValue(Strings.mf(4348));
				if (regValue == null)
				{
					SearchOptions = value;
				}
				else if (s_key.GetValueKind(Strings.mf(4348)) == RegistryValueKind.MultiString)
				{
					value = (string[])regValue;
				}
				else
				{
					s_key.DeleteValue(Strings.mf(4348));
					SearchOptions = value;
				}

				return value;
			}

			set
			{
				s_key.SetValue(Strings.mf(4348), value, RegistryValueKind.MultiString);
			}
		}
		#endregion

		/// <summary>
		/// The values of <see cref="DownloadDirMode"/>.
		/// </summary>
		public enum DownloadDirModeValue : int
		{
			/// <summary>
			/// These numbers are what is stored in the registry. Renumbering the members changes
			/// the meaning of saved settings.
			/// </summary>
			Ask = 0,
			Manual = 1
		}

		/// <summary>
		/// The values of <see cref="ProxyMode"/>.
		/// </summary>
		public enum ProxyModeValue : int
		{
			/// <summary>
			/// These numbers are what is stored in the registry. Renumbering the members changes
			/// the meaning of saved settings.
			/// </summary>
			Auto = 0,
			Manual = 1
		}
	}
}
