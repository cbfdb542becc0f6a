using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
namespace Safe
{
    class Program
    {
        public static void Main(string[] args)
        {
            bool bInitializingOk = false;
            Settings appSettings = new Settings();

            try
            {
                try
                {
                    //Load the settings
                    String strLanguageFile =
                        string.Format(@"{0}\{1}\{2}",
                        Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Language", appSettings.LanguageFileName);

                    String strConfigPath = System.IO.Path.GetDirectoryName(
                                    System.Reflection.Assembly.GetExecutingAssembly().Location);
                    string strConfigurationFile = strConfigPath + @"\Config\Config.xml";

                    Configuration.GetApplicationConfiguration(strConfigurationFile);
                    Language.LoadLanguageSettings(strLanguageFile);

                }
                catch (Exception)
                {
                }
                Activate.firstUse();
                if (appSettings.Initialize(args) == true)
                    bInitializingOk = true;
            }
            catch (Exception)
            {
                MessageBox.Show(Language.SettingsFailed, Configuration.AssemblyName);
            }

            // Run main program
            if (bInitializingOk == true)
            {
                Settings.showSIPButton(false);
                MainForm mainForm = new MainForm(appSettings);
                Application.Run(mainForm);
            }
        }
    }
}
