/*
 * Holds the user-interface strings as static properties shared by the whole application, filled
 * from an XML language file. LoadLanguageSettings reads the file node by node and remembers the
 * name of the most recent start element. It then assigns the next text node to the property mapped
 * to that name. Every string is null until a load sets it, and elements absent from the file leave
 * their property unchanged, so a later load overwrites only the strings the file contains.
 */
using System;
using System.Xml;

namespace Safe
{
	public class Language
	{
		/// <summary>
		/// LoadLanguageSettings does not assign these three fields; they hold whatever callers
		/// store through their properties.
		/// </summary>
		private static string _AppLanguage; 
		private static string _LanguagePrefix;
		private static string _LanguageFileName; 

		/// <summary>
		/// Backing fields for the translated strings; each has a matching case in
		/// LoadLanguageSettings.
		/// </summary>
		private static string _masterPwd;
		private static string _repeatMasterPwd;
		private static string _recordName;
		private static string _username;
		private static string _password;
		private static string _repeatPwd;
		private static string _characters;
		private static string _reminder;
		private static string _reminderDate;
		private static string _every;
		private static string _days;
		private static string _shutdown;
		private static string _seconds;
		private static string _trialVersion;
		private static string _daysLeft;
		private static string _deleteRecord;
		private static string _recordExists;
		private static string _settingsFailed;
		private static string _wrongPassword;
		private static string _passwordMismatch;

		public static string DeleteRecord
		{
			get
			{
				return _deleteRecord;
			}
			set
			{
				_deleteRecord = value;
			}
		}

		public static string RecordExists
		{
			get
			{
				return _recordExists;
			}
			set
			{
				_recordExists = value;
			}
		}

		public static string SettingsFailed
		{
			get
			{
				return _settingsFailed;
			}
			set
			{
				_settingsFailed = value;
			}
		}

		public static string WrongPassword
		{
			get
			{
				return _wrongPassword;
			}
			set
			{
				_wrongPassword = value;
			}
		}

		public static string PasswordMismatch
		{
			get
			{
				return _passwordMismatch;
			}
			set
			{
				_passwordMismatch = value;
			}
		}

		public static string AppLanguage
		{
			get
			{
				return _AppLanguage;
			}
			set
			{
				_AppLanguage = value;
			}
		}

		public static string LanguagePrefix
		{
			get
			{
				return _LanguagePrefix;
			}
			set
			{
				_LanguagePrefix = value;
			}
		}

		public static string DaysLeft
		{
			get
			{
				return _daysLeft;
			}
			set
			{
				_daysLeft = value;
			}
		}

		public static string TrialVersion
		{
			get
			{
				return _trialVersion;
			}
			set
			{
				_trialVersion = value;
			}
		}

		public static string LanguageFileName
		{
			get
			{
				return _LanguageFileName;
			}
			set
			{
				_LanguageFileName = value;
			}
		}
		
		public static string MasterPwd
		{
			get
			{
				return _masterPwd;
			}
			set
			{
				_masterPwd = value;
			}
		}

		public static string RepeatMasterPwd
		{
			get
			{
				return _repeatMasterPwd;
			}
			set
			{
				_repeatMasterPwd = value;
			}
		}

		public static string RecordName
		{
			get
			{
				return _recordName;
			}
			set
			{
				_recordName = value;
			}
		}

		public static string Username
		{
			get
			{
				return _username;
			}
			set
			{
				_username = value;
			}
		}

		public static string Password
		{
			get
			{
				return _password;
			}
			set
			{
				_password = value;
			}
		}

		public static string RepeatPassword
		{
			get
			{
				return _repeatPwd;
			}
			set
			{
				_repeatPwd = value;
			}
		}

		public static string Characters
		{
			get
			{
				return _characters;
			}
			set
			{
				_characters = value;
			}
		}

		public static string Reminder
		{
			get
			{
				return _reminder;
			}
			set
			{
				_reminder = value;
			}
		}

		public static string ReminderDate
		{
			get
			{
				return _reminderDate;
			}
			set
			{
				_reminderDate = value;
			}
		}

		public static string Every
		{
			get
			{
				return _every;
			}
			set
			{
				_every = value;
			}
		}

		public static string Days
		{
			get
			{
				return _days;
			}
			set
			{
				_days = value;
			}
		}

		public static string Shutdown
		{
			get
			{
				return _shutdown;
			}
			set
			{
				_shutdown = value;
			}
		}

		public static string Seconds
		{
			get
			{
				return _seconds;
			}
			set
			{
				_seconds = value;
			}
		}

		/// <summary>
		/// The reader is closed in finally, but a missing file or malformed XML still throws to the
		/// caller, possibly after some strings have already been replaced.
		/// </summary>
		public static void LoadLanguageSettings(string XML_LANGUAGE_FILE)
		{
			XmlTextReader txmlReader = new XmlTextReader(XML_LANGUAGE_FILE);
			try 
			{	
				string sFieldNameValues = "";      
				string sFieldValues = "";
  
				// A null resolver stops external resources such as DTDs from being fetched;
				// Normalization turns on attribute-value normalization and character checks.
				txmlReader.XmlResolver = null;
				txmlReader.Normalization = true;
        
				while (txmlReader.Read())  
				{
					// Only the latest element name is kept, so a text node is matched to the
					// element that opened most recently. For <Days>days</Days> the text sets Days.
					// Text that follows a nested element's end tag is also matched to that nested
					// element's name.
					if (XmlNodeType.Element == txmlReader.NodeType)
						sFieldNameValues = txmlReader.Name;
					else if (XmlNodeType.Text == txmlReader.NodeType)
					{
						sFieldValues = txmlReader.Value;

						// Names are matched case-sensitively, and a repeated element overwrites
						// its earlier value. Some names differ from their properties:
						// EnterMasterPwd fills MasterPwd, UserName fills Username and RepeatPwd
						// fills RepeatPassword. Unknown names are skipped.
						switch (sFieldNameValues)
						{
							case "EnterMasterPwd": Safe.Language.MasterPwd=sFieldValues; break;
							case "RepeatMasterPwd": Safe.Language.RepeatMasterPwd=sFieldValues; break;
							case "RecordName": Safe.Language.RecordName=sFieldValues; break;
							case "UserName": Safe.Language.Username=sFieldValues; break;
							case "Password": Safe.Language.Password=sFieldValues; break;
							case "RepeatPwd": Safe.Language.RepeatPassword=sFieldValues; break;
							case "Characters": Safe.Language.Characters=sFieldValues; break;
							case "Reminder": Safe.Language.Reminder=sFieldValues; break;
							case "ReminderDate": Safe.Language.ReminderDate=sFieldValues; break;
							case "Every": Safe.Language.Every=sFieldValues; break;
							case "Days": Safe.Language.Days=sFieldValues; break;
							case "Shutdown": Safe.Language.Shutdown=sFieldValues; break;
							case "Seconds": Safe.Language.Seconds=sFieldValues; break;
							case "DaysLeft": Safe.Language.DaysLeft=sFieldValues; break;
							case "TrialVersion": Safe.Language.TrialVersion=sFieldValues; break;
							case "RecordExists": Safe.Language.RecordExists = sFieldValues; break;
							case "SettingsFailed": Safe.Language.SettingsFailed = sFieldValues; break;
							case "WrongPassword": Safe.Language.WrongPassword = sFieldValues; break;
							case "PasswordMismatch": Safe.Language.PasswordMismatch = sFieldValues; break;
							case "DeleteRecord": Safe.Language.DeleteRecord = sFieldValues; break;
							default: break;
						}
					}
				}      
			}
			finally
			{
				txmlReader.Close();
			}	
		}
	}
}
