using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Safe;
using Xunit;
using Record = Safe.Record;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace easySafe.Tests
{
    /// <summary>
    /// Each test starts where Program.Main stands before Initialize: shipped texts and
    /// configuration loaded, the trial on its first day, and a password file of its own.
    /// </summary>
    public abstract class ProgramTest : IDisposable
    {
        /// <summary>
        /// A random folder per test, so no two tests share a password file.
        /// </summary>
        protected readonly string strFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        protected readonly string strPwdFile;

        protected ProgramTest()
        {
            Directory.CreateDirectory(strFolder);
            strPwdFile = Path.Combine(strFolder, "easySafe.xml");
            string strDir = Path.GetDirectoryName(typeof(Settings).Assembly.Location);
            Configuration.GetApplicationConfiguration(Path.Combine(strDir, "Config", "Config.xml"));
            Language.LoadLanguageSettings(Path.Combine(strDir, "Language", new Settings().LanguageFileName));
            // Removing FirstUse puts the trial on its first day; the static fields are set again
            // because they outlive each test.
            SetFirstUse(null);
            Settings.iDaysLeftOfTrialPeriod = Settings.DaysLeftOfTrialPeriod();
            Settings.bIsActivated = Activate.isActivated();
        }

        /// <summary>Sets (or, with null, removes) the date of the first use in the registry</summary>
        protected static void SetFirstUse(DateTime? first)
        {
            // CreateSubKey opens the key if it exists; DeleteValue with false does not throw when
            // the value is absent.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\easySafe"))
            {
                if (first.HasValue)
                    key.SetValue("FirstUse", first.Value.ToString("yyyy-MM-dd"));
                else
                    key.DeleteValue("FirstUse", false);
            }
        }

        /// <summary>Opens (or creates) the test's password file under the master password "master"</summary>
        protected Settings OpenPwdFile()
        {
            Settings settings = new Settings();
            Assert.True(settings.Open(strPwdFile, "master"));
            return settings;
        }

        protected static Record NewRecord(Settings settings, string strName, string strLogin, string strPwd)
        {
            Record rec = new Record(settings);
            rec.Name = strName;
            rec.Login = strLogin;
            rec.Password = strPwd;
            return rec;
        }

        public void Dispose()
        {
            // Directory.Delete fails on read-only files, so attributes are reset first.
            foreach (string strFile in Directory.GetFiles(strFolder))
                File.SetAttributes(strFile, FileAttributes.Normal);
            Directory.Delete(strFolder, true);
        }
    }

    static class Ui
    {
        /// <summary>Runs the body on a UI thread of its own, whose timers and forms end with it;
        /// a body still running after the time limit is aborted</summary>
        public static void Run(Action body, int iTimeLimit = 60000)
        {
            Thread thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { failure = failure ?? e; }
                finally
                {
                    // Copied first because disposing a form changes OpenForms during the loop.
                    foreach (Form form in new ArrayList(Application.OpenForms))
                        form.Dispose();
                }
            });
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the test process alive if it hangs.
            thread.IsBackground = true;
            thread.Start();
            if (!thread.Join(iTimeLimit))
            {
                // Thread.Abort is supported only on .NET Framework.
                thread.Abort();
                thread.Join(5000);
                // A timeout replaces any earlier failure.
                failure = new TimeoutException("the UI thread did not end within " + iTimeLimit + " ms");
            }
            // failure is static and cleared before rethrowing, so the next Run starts without it;
            // Capture keeps the original stack trace.
            Exception first = failure;
            failure = null;
            if (first != null)
                ExceptionDispatchInfo.Capture(first).Throw();
        }

        /// <summary>The first failure on the UI thread, an act of OnShown's included</summary>
        private static Exception failure;

        /// <summary>Acts once on each form of type T that is shown, modal ones too; closes it when the act fails</summary>
        public static void OnShown<T>(Action<T> act) where T : Form
        {
            // Forms are tracked by reference, so a new form of the same type is acted on again.
            HashSet<Form> handled = new HashSet<Form>();
            System.Windows.Forms.Timer watcher = new System.Windows.Forms.Timer();
            // The timer ticks on the UI thread and also inside modal dialogs' message loops, which
            // is how modal forms are reached.
            watcher.Interval = 50;
            // The watcher is never stopped, so it keeps acting on forms shown later in the same
            // Run.
            watcher.Tick += delegate
            {
                foreach (Form form in new ArrayList(Application.OpenForms))
                    if (form is T && form.Visible && handled.Add(form))
                    {
                        try { act((T)form); }
                        catch (Exception e) { failure = failure ?? e; form.Close(); }
                    }
            };
            watcher.Start();
        }

        /// <summary>Clicks a control of the form by its name, through its Click event</summary>
        public static void Click(Control parent, string strName)
        {
            // OnClick raises Click on any Control type; a name not found gives a null target and
            // Invoke throws.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(parent.Controls[strName], new object[] { EventArgs.Empty });
        }

        /// <summary>Releases a key on a control, through its KeyUp event</summary>
        public static void KeyUp(Control control, Keys key)
        {
            typeof(Control).GetMethod("OnKeyUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new KeyEventArgs(key) });
        }

        /// <summary>What the control's OnPaint draws</summary>
        public static Bitmap Painted(Control control)
        {
            // A zero client width or height makes the Bitmap constructor throw.
            Bitmap bmp = new Bitmap(control.ClientSize.Width, control.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(bmp))
                typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(control, new object[] { new PaintEventArgs(g, control.ClientRectangle) });
            return bmp;
        }

        /// <summary>
        /// DoEvents lets timers and messages run; the 10 ms sleep avoids a busy loop, so 250 ms is
        /// about 25 passes.
        /// </summary>
        public static void Pump(int iMilliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(iMilliseconds);
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
