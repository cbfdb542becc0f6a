/*
 * One stored password entry: a name, a login, a password kept only in encrypted form, and a
 * reminder period with its next due date. Parse and Write map it to and from a record XML element
 * with five matching attributes.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;

namespace Safe
{
	/// <summary>
	/// Summary description for Record.
	/// </summary>
	public class Record
	{
		private const string DATE_FORMAT = "yyyy-MM-dd HH:mm";
		
		/// <summary>
		/// Reading decrypts on every access and returns an empty string when nothing is stored.
		/// Writing stores only the encrypted text.
		/// </summary>
		public string Password
		{
			get
			{
				if (_pwd == null)
					return "";
				return Settings.Decrypt(_pwd);
			}
			set
			{
				_pwd = Settings.Encrypt(value);
			}
			
		}

		/// <summary>
		/// Raw encrypted text, used for loading and saving XML so no decryption happens there.
		/// </summary>
		public string EncryptedPassword
		{
			get{return _pwd;}
			set{_pwd = value;}
		}

		public string Name
		{
			get{return _name;}
			set{_name=value;}
		}

		public string Login
		{
			get{return _login;}
			set{_login=value;}
		}

		public int ReminderDays
		{
			get{return _reminder_days;}
			// Setting the period also restarts the reminder: setting 30 makes NextRemind the
			// current time plus 30 days.
			set
			{
				_reminder_days=value;
				_next_remind = System.DateTime.Now;
				TimeSpan ts = new TimeSpan(_reminder_days, 0, 0, 0);
				_next_remind = _next_remind + ts;
			}
		}

		public DateTime NextRemind
		{
			get{return _next_remind;}
			set{_next_remind=value;}
		}

		/// <summary>
		/// Attribute order matters, because days resets NextRemind. A remind attribute read after
		/// it wins, which is the order Write produces.
		/// </summary>
		public bool Parse (XmlTextReader r)
		{
			// Every recognized attribute adds one, repeats included.
			int iMatch = 0;
			
			if (r.HasAttributes)
			{
				while (r.MoveToNextAttribute())
				{
					switch (r.Name)
					{
						case "name":
							Name = r.Value;
							iMatch++;
							break;
						case "pwd":
							EncryptedPassword = r.Value;
							iMatch++;
							break;
						case "login":
							Login = r.Value;
							iMatch++;
							break;
						case "days":
							ReminderDays = System.Convert.ToInt32(r.Value);
							iMatch++;
							break;
						case "remind":
							try
							{
								// A bad date shows a message but still counts as a match, and
								// NextRemind keeps its earlier value.
								NextRemind = DateTime.ParseExact(r.Value, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
							}
							catch (Exception e)
							{
								MessageBox.Show("NextRemind Error: " + e.Message);
							}
							
							iMatch++;
							break;
					}
				}
			}

			// success if called for each attribute
			return (iMatch == 5);
		}

		public void Write (XmlTextWriter w)
		{
			w.WriteStartElement("record");
			w.WriteAttributeString("name", Name);
			w.WriteAttributeString("pwd", EncryptedPassword);
			w.WriteAttributeString("login", Login);
			w.WriteAttributeString("days", ReminderDays.ToString());
			// Minute-precision, culture-invariant format, the same one Parse expects.
			w.WriteAttributeString("remind", NextRemind.ToString(DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
			w.WriteEndElement();
		}

		public Record(Settings settings)
		{
			this._settings = settings;
		}

		private string _name;
		private string _pwd;
		private string _login;
		private int _reminder_days;
		private DateTime _next_remind;
		private Settings _settings;

		public static int DEFAULT_REMINDER_DAYS = 30;

	}


}
