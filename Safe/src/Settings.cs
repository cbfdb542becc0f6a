/*
 * Holds the open password file and the key derived from its master password, and runs start-up:
 * screen orientation, trial and activation state, splash, then the master-password loop. Open
 * reads the root element's salt and check value, derives the key, and accepts the password only if
 * the check decrypts back to it; it then parses the records. A missing file is created with a
 * fresh salt. Encrypt and Decrypt share the static key, so SetKey must run before either. A
 * Windows Forms timer shows CountdownFrm after the configured idle seconds, and ResetTimer
 * restarts it.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace Safe
{
	/// <summary>
	/// The password file, its master password and records, the trial state and the inactivity timer.
	/// </summary>
	public class Settings
	{
		#region Consts
		protected const uint SHFS_SHOWSIPBUTTON = 0x0004;
		protected const uint SHFS_HIDESIPBUTTON = 0x0008;
		private const int TRIAL_DAYS = 30;
		private const int SPLASH_INTERVAL = 100;
		private const int SPLASH_MILLISECONDS = 2000;
		private const int KEY_ITERATIONS = 10000;
		private const string ROOT_ELEMENT = "easySafe";
		#endregion

		#region Imports
		[DllImport("aygshell.dll")]
		protected static extern bool SHFullScreen(IntPtr hwndRequester, uint dwState);
		#endregion

		#region variables
		public static int iScreenOrientation;
		public static int iDaysLeftOfTrialPeriod;
		public static bool bIsActivated;
		/// <summary>
		/// Key shared by every static Encrypt and Decrypt call; it stays null until Open has run
		/// SetKey.
		/// </summary>
		private static byte[] abKey;
		/// <summary>
		/// Created by SetTimerSettings; ResetTimer tolerates it being null before then.
		/// </summary>
		private static System.Windows.Forms.Timer tmrInactivity;
		private byte[] abSalt;
		private string strCheck;
		private string strPwdFile;
		private RecordList recordList = new RecordList();
		#endregion

		public string LanguageFileName
		{
			get { return "English.xml"; }
		}

		#region Start
		/// <summary>
		/// Shows the splash, asks the master password and loads the password file:
		/// args[0] when given, else easySafe.xml beside the exe. False when cancelled.
		/// </summary>
		public bool Initialize(string[] args)
		{
			string strFile = args.Length > 0 ? args[0] :
				Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "easySafe.xml");

			Rectangle rectScreen = Screen.PrimaryScreen.Bounds;
			// Example: 240 wide and 320 high gives PORTRAIT, and equal sides give SQUARE. The
			// forms use this value to index their background image arrays.
			if (rectScreen.Height > rectScreen.Width)
				iScreenOrientation = (int)ScreenOrientationEnum.PORTRAIT;
			else if (rectScreen.Height < rectScreen.Width)
				iScreenOrientation = (int)ScreenOrientationEnum.LANDSCAPE;
			else
				iScreenOrientation = (int)ScreenOrientationEnum.SQUARE;

			iDaysLeftOfTrialPeriod = DaysLeftOfTrialPeriod();
			bIsActivated = Activate.isActivated();

			SplashFrm frmSplash = new SplashFrm(SPLASH_INTERVAL);
			frmSplash.Show();
			// Keeps messages flowing for the splash until it reports 2000 ms up, sleeping 100 / 10
			// = 10 ms each round.
			while (frmSplash.GetUpMilliseconds() < SPLASH_MILLISECONDS)
			{
				Application.DoEvents();
				Thread.Sleep(SPLASH_INTERVAL / 10);
			}
			frmSplash.KillMe(this, EventArgs.Empty);

			// Decided once, before the loop. When the file is missing, Open creates it and returns
			// true, so the loop ends on the first OK.
			bool bNewFile = !File.Exists(strFile);
			while (true)
			{
				using (MasterPwdFrm frmMasterPwd = new MasterPwdFrm(bNewFile))
				{
					// Any result other than OK, such as Cancel or Escape, ends start-up with
					// false.
					if (frmMasterPwd.ShowDialog() != DialogResult.OK)
						return false;
					if (Open(strFile, frmMasterPwd.MasterPwd))
						return true;
				}
				MessageBox.Show(Language.WrongPassword, Configuration.AssemblyName);
			}
		}

		/// <summary>
		/// Checks the master password against the password file and loads its records;
		/// a file that doesn't exist yet is created under this master password.
		/// </summary>
		public bool Open(string strFile, string strMasterPwd)
		{
			strPwdFile = strFile;
			// The static list is emptied first, so a reopen doesn't keep records from an earlier
			// Open.
			RecordList.List.Clear();
			if (!File.Exists(strPwdFile))
			{
				// A new file gets a random 16-byte salt. Its check value is the master password
				// encrypted under its own key, and Save writes the file at once.
				abSalt = new byte[16];
				new RNGCryptoServiceProvider().GetBytes(abSalt);
				SetKey(strMasterPwd);
				strCheck = Encrypt(strMasterPwd);
				Save();
				return true;
			}

			XmlTextReader txmlReader = new XmlTextReader(strPwdFile);
			try
			{
				while (txmlReader.Read())
				{
					if (XmlNodeType.Element != txmlReader.NodeType)
						continue;
					// The root element is read before its child records, so the key is set before
					// any Record parses.
					if (txmlReader.Name == ROOT_ELEMENT)
					{
						abSalt = Convert.FromBase64String(txmlReader.GetAttribute("salt"));
						strCheck = txmlReader.GetAttribute("check");
						SetKey(strMasterPwd);
						try
						{
							// A wrong password yields either different text or a
							// CryptographicException from decryption; both refuse the password.
							if (Decrypt(strCheck) != strMasterPwd)
								return false;
						}
						catch (CryptographicException)
						{
							return false;
						}
					}
					else if (txmlReader.Name == "record")
					{
						Record rec = new Record(this);
						if (rec.Parse(txmlReader))
							recordList.Add(rec);
					}
				}
			}
			finally
			{
				txmlReader.Close();
			}
			return true;
		}
		#endregion

		#region Records
		public void Populate(passListControl plc)
		{
			recordList.Populate(plc);
		}

		public bool AddRecord(Record rec)
		{
			// Duplicates are judged by name and login together, so "Bank"/"alice" and "Bank"/"bob"
			// can both be added.
			if (RecordList.Get(rec.Name, rec.Login) != null)
				return false;
			return recordList.Add(rec);
		}

		public void Save()
		{
			// Resetting the attributes to Normal keeps a read-only attribute, set through
			// ChangePwdFileAttributes, from blocking the overwrite.
			if (File.Exists(strPwdFile))
				ChangePwdFileAttributes(FileAttributes.Normal);

			XmlTextWriter txmlWriter = new XmlTextWriter(strPwdFile, Encoding.UTF8);
			txmlWriter.Formatting = Formatting.Indented;
			txmlWriter.WriteStartDocument();
			// Layout: the root element with salt and check attributes, then each record as
			// Record.Write emits it.
			txmlWriter.WriteStartElement(ROOT_ELEMENT);
			txmlWriter.WriteAttributeString("salt", Convert.ToBase64String(abSalt));
			txmlWriter.WriteAttributeString("check", strCheck);
			foreach (Record rec in RecordList.List)
				rec.Write(txmlWriter);
			txmlWriter.WriteEndElement();
			txmlWriter.WriteEndDocument();
			txmlWriter.Close();
		}

		public void ChangePwdFileAttributes(FileAttributes attributes)
		{
			File.SetAttributes(strPwdFile, attributes);
		}
		#endregion

		#region Encryption
		private void SetKey(string strMasterPwd)
		{
			// PBKDF2 with 10000 iterations over the salt gives a 32-byte key, which means AES-256.
			abKey = new Rfc2898DeriveBytes(strMasterPwd, abSalt, KEY_ITERATIONS).GetBytes(32);
		}

		/// <summary>
		/// AES under the key of the master password; a new IV before the cipher text, as Base64.
		/// </summary>
		public static string Encrypt(string strPlain)
		{
			RijndaelManaged rijndael = new RijndaelManaged();
			// Each call uses a new random IV, so equal texts encrypt differently. Example: 3 plain
			// bytes pad to one 16-byte block; 16 IV bytes plus 16 cipher bytes make 32 bytes,
			// which is 44 Base64 characters.
			rijndael.GenerateIV();
			byte[] abPlain = Encoding.UTF8.GetBytes(strPlain);
			byte[] abCipher = rijndael.CreateEncryptor(abKey, rijndael.IV).TransformFinalBlock(abPlain, 0, abPlain.Length);
			byte[] abEncrypted = new byte[rijndael.IV.Length + abCipher.Length];
			rijndael.IV.CopyTo(abEncrypted, 0);
			abCipher.CopyTo(abEncrypted, rijndael.IV.Length);
			return Convert.ToBase64String(abEncrypted);
		}

		public static string Decrypt(string strEncrypted)
		{
			byte[] abEncrypted = Convert.FromBase64String(strEncrypted);
			RijndaelManaged rijndael = new RijndaelManaged();
			// BlockSize is 128 bits, so the first 16 bytes are the IV that Encrypt placed there,
			// and the rest is cipher text.
			byte[] abIV = new byte[rijndael.BlockSize / 8];
			Array.Copy(abEncrypted, abIV, abIV.Length);
			byte[] abPlain = rijndael.CreateDecryptor(abKey, abIV).TransformFinalBlock(abEncrypted, abIV.Length, abEncrypted.Length - abIV.Length);
			return Encoding.UTF8.GetString(abPlain);
		}
		#endregion

		#region Trial
		public static int DaysLeftOfTrialPeriod()
		{
			// Example: a first use 10 days ago gives 30 - 10 = 20, and after 30 days the result
			// drops below zero. firstUse records today on its first call.
			return TRIAL_DAYS - (DateTime.Today - Activate.firstUse()).Days;
		}
		#endregion

		#region Inactivity
		/// <summary>
		/// Shows CountdownFrm after Configuration.InactivityTimeout seconds without a ResetTimer
		/// </summary>
		public void SetTimerSettings()
		{
			tmrInactivity = new System.Windows.Forms.Timer();
			// InactivityTimeout is in seconds; 60 gives 60000 ms.
			tmrInactivity.Interval = Configuration.InactivityTimeout * 1000;
			tmrInactivity.Tick += new EventHandler(tmrInactivity_Tick);
			tmrInactivity.Enabled = true;
		}

		private static void tmrInactivity_Tick(object sender, EventArgs e)
		{
			// Disabled while the countdown is open so that only one is shown; frmCountdown_Closed
			// re-enables it.
			tmrInactivity.Enabled = false;
			CountdownFrm frmCountdown = new CountdownFrm();
			frmCountdown.Closed += new EventHandler(frmCountdown_Closed);
			// not ShowDialog: under Mono, the countdown's Application.Exit would end only its modal loop
			frmCountdown.Show();
		}

		private static void frmCountdown_Closed(object sender, EventArgs e)
		{
			tmrInactivity.Enabled = true;
		}

		public static void ResetTimer()
		{
			// Toggling Enabled restarts the interval from zero. A disabled timer, as during a
			// countdown, stays off.
			if (tmrInactivity != null && tmrInactivity.Enabled)
			{
				tmrInactivity.Enabled = false;
				tmrInactivity.Enabled = true;
			}
		}
		#endregion

		#region SIP
		public static void showSIPButton(bool bShow)
		{
			Form frmActive = Form.ActiveForm;
			// With no active form nothing is changed.
			if (frmActive != null)
				SHFullScreen(frmActive.Handle, bShow ? SHFS_SHOWSIPBUTTON : SHFS_HIDESIPBUTTON);
		}
		#endregion
	}
}
