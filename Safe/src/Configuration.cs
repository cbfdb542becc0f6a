using System;
using System.Xml;

namespace Safe
{
	/// <summary>
	/// Application settings read from Config/Config.xml.
	/// </summary>
	public class Configuration
	{
		private static string _assemblyName;
		private static string _assemblyImages;
		private static int _inactivityTimeout;

		/// <summary>
		/// Assembly holding the images, and caption of the message boxes
		/// </summary>
		public static string AssemblyName
		{
			get
			{
				return _assemblyName;
			}
			set
			{
				_assemblyName = value;
			}
		}

		/// <summary>
		/// Prefix of the images' resource names
		/// </summary>
		public static string AssemblyImages
		{
			get
			{
				return _assemblyImages;
			}
			set
			{
				_assemblyImages = value;
			}
		}

		/// <summary>
		/// Seconds without activity before CountdownFrm is shown
		/// </summary>
		public static int InactivityTimeout
		{
			get
			{
				return _inactivityTimeout;
			}
			set
			{
				_inactivityTimeout = value;
			}
		}

		public static void GetApplicationConfiguration(string XML_CONFIG_FILE)
		{
			XmlTextReader txmlReader = new XmlTextReader(XML_CONFIG_FILE);
			try
			{
				string sFieldNameValues = "";
				string sFieldValues = "";

				// With no resolver, external DTDs and entities in the file are not fetched.
				txmlReader.XmlResolver = null;
				txmlReader.Normalization = true;

				while (txmlReader.Read())
				{
					// Each text node is assigned to the most recently opened element name. Unknown
					// names are ignored, and a missing element leaves its property unchanged.
					if (XmlNodeType.Element == txmlReader.NodeType)
						sFieldNameValues = txmlReader.Name;
					else if (XmlNodeType.Text == txmlReader.NodeType)
					{
						sFieldValues = txmlReader.Value;

						switch (sFieldNameValues)
						{
							case "AssemblyName": Safe.Configuration.AssemblyName = sFieldValues; break;
							case "AssemblyImages": Safe.Configuration.AssemblyImages = sFieldValues; break;
							// Non-numeric text throws FormatException. The finally still closes
							// the reader, and values read earlier stay set.
							case "InactivityTimeout": Safe.Configuration.InactivityTimeout = Convert.ToInt32(sFieldValues); break;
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
