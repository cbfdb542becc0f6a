/*
 * Starts the program through its assembly entry point with a path to a password file that does not
 * exist yet. Handlers registered before the call answer each form as it appears: the splash, the
 * master password dialog and the main window. Afterwards the test checks the texts and
 * configuration that the start loaded. The second test checks that two different master password
 * entries leave the dialog open with no password.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Safe;
using Xunit;

namespace easySafe.Tests
{
    public class StartTests : ProgramTest
    {
        [Fact]
        public void StartWithNewFileAsksMasterPwdTwiceOpensMainWindowAndCloseSaves()
        {
            Language.MasterPwd = Configuration.AssemblyName = null;
            bool bMainShown = false;
            Color splashPixel = Color.Empty;
            Ui.Run(() =>
            {
                // Painted runs the splash's OnPaint into a bitmap, and one pixel near the corner
                // is sampled.
                Ui.OnShown<SplashFrm>(f => splashPixel = Ui.Painted(f).GetPixel(5, 5));
                Ui.OnShown<MasterPwdFrm>(f =>
                {
                    // The repeat box shows because the file is new.
                    Assert.True(f.Controls["tbRepeatMasterPwd"].Visible);
                    f.Controls["tbMasterPwd"].Text = f.Controls["tbRepeatMasterPwd"].Text = "master";
                    Ui.Click(f, "imgBtnOk");
                });
                Ui.OnShown<MainForm>(f =>
                {
                    bMainShown = true;
                    Ui.Click(f, "imgBtnClose");
                });
                typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new[] { strPwdFile } });
            });

            // A grey pixel has equal channels, so B minus R is 0, which falls outside 0x60 to
            // 0x80.
            Assert.InRange(splashPixel.B - splashPixel.R, 0x60, 0x80); // the blue splash image, not a grey form
            Assert.True(bMainShown);
            Assert.Equal("Enter master password", Language.MasterPwd);
            Assert.Equal("Username", Language.Username);
            Assert.Equal("Delete this record?", Language.DeleteRecord);
            Assert.Equal("easySafe", Configuration.AssemblyName);
            Assert.Equal("Safe.Images.", Configuration.AssemblyImages);
            Assert.Equal(120, Configuration.InactivityTimeout);
            // OpenPwdFile asserts that the file opens under "master", which shows the start
            // created and saved it.
            OpenPwdFile();
        }

        [Fact]
        public void MasterPwdEntriesThatDifferAreNotAccepted()
        {
            Ui.Run(() =>
            {
                MasterPwdFrm f = new MasterPwdFrm(true);
                f.Show();
                f.Controls["tbMasterPwd"].Text = "one";
                f.Controls["tbRepeatMasterPwd"].Text = "two";
                // Closes any other form shown during the click, so that the click can return.
                Ui.OnShown<Form>(box => { if (!(box is MasterPwdFrm)) box.Close(); });
                Ui.Click(f, "imgBtnOk");
                Assert.Equal(DialogResult.None, f.DialogResult);
                Assert.Equal("", f.MasterPwd);
            });
        }
    }
}
