/*
 * Starts the application: loads configuration and language files from folders beside the
 * executable, runs the first-use step, then initializes settings from the command-line arguments.
 * The main form opens only if that returns true; otherwise the program exits silently, and any
 * exception is shown in a message box before returning.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace easySafe
{
    class SafeMain
    {
        public static void Main(string[] args)
        {
            bool bInitializingOk = false;
            Safe.Settings objSettings = new Safe.Settings();
            try
            {
                // Path is <exe folder>\Language\<LanguageFileName>, taken from the settings object
                // constructed above.
                string strLanguageFile = string.Format("{0}\\{1}\\{2}", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Language", objSettings.LanguageFileName);
                string dir = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string strConfigurationFile = dir + "\\Config\\Config.xml";
                Safe.Configuration.GetApplicationConfiguration(strConfigurationFile);
                Safe.Language.LoadLanguageSettings(strLanguageFile);
                Safe.Activate.firstUse();
                if (objSettings.Initialize(args))
                {
                    // we need to call a function
                    // called System.Windows.Forms.Application.Run()
                    // and pass an object of type: System.Windows.Forms.Form
                    // This will start the main application.
                    bInitializingOk = true;

                }

            }
            catch (Exception e)
            {
                // Falls back to the exception message when no localized failure text is set.
                System.Windows.Forms.MessageBox.Show(Safe.Language.SettingsFailed ?? e.Message, Safe.Configuration.AssemblyName);
                return;
            }

            if (bInitializingOk == true)
            {
                Safe.Settings.showSIPButton(false);
                // Run blocks until the main form closes.
                System.Windows.Forms.Application.Run(new Safe.MainForm(objSettings));
            }
        }
    }
}
