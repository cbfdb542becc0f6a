/*
 * Tests the trial and activation. Once the first use lies 31 days back, New in the main window
 * opens ActivateFrm and not frmNewPwd. The activation keypad is also checked: it writes after a
 * fixed prefix, Delete cannot remove that prefix, input stops at eight digits, and that input
 * leaves the program not activated.
 */
using System;
using System.Linq;
using Safe;
using Xunit;

namespace easySafe.Tests
{
    public class TrialTests : ProgramTest
    {
        [Fact]
        public void TrialOverSendsNewToActivationNotToANewRecord()
        {
            // ProgramTest removed FirstUse, so the trial starts today with all 30 days.
            Assert.Equal(30, Settings.DaysLeftOfTrialPeriod());
            SetFirstUse(DateTime.Today.AddDays(-31));
            Assert.True(Settings.DaysLeftOfTrialPeriod() <= 0);

            Settings settings = new Settings();
            bool bActivateShown = false, bNewShown = false;
            Ui.Run(() =>
            {
                Ui.OnShown<MasterPwdFrm>(f =>
                {
                    f.Controls["tbMasterPwd"].Text = f.Controls["tbRepeatMasterPwd"].Text = "master";
                    Ui.Click(f, "imgBtnOk");
                });
                // Initialize runs after the date change, and the master password handler above
                // answers its prompt for the new file.
                Assert.True(settings.Initialize(new[] { strPwdFile }));
                MainForm main = new MainForm(settings);
                main.Show();
                // Both handlers close their forms so the click can return, and the flags record
                // which one appeared.
                Ui.OnShown<ActivateFrm>(f => { bActivateShown = true; f.Close(); });
                Ui.OnShown<frmNewPwd>(f => { bNewShown = true; f.Close(); });
                Ui.Click(main, "imgBtnNew");
            });

            Assert.True(bActivateShown);
            Assert.False(bNewShown);
        }

        [Fact]
        public void KeypadTypesAfterSafeDeleteStopsThereAndFullCodeIsRefused()
        {
            Ui.Run(() =>
            {
                ActivateFrm f = new ActivateFrm();
                f.Show();
                Ui.Click(f, "imgBtn7");
                Assert.Equal("SAFE-7", f.Controls["tbNumber"].Text);
                Ui.Click(f, "imgBtnDelete");
                // The second Delete finds only the prefix left, which stays as it is.
                Ui.Click(f, "imgBtnDelete");
                Assert.Equal("SAFE-", f.Controls["tbNumber"].Text);

                foreach (string strDigit in "123456789".ToCharArray().Select(c => c.ToString()))
                    Ui.Click(f, "imgBtn" + strDigit);
                // Nine digits were clicked but only eight are kept, so the 9 is dropped.
                Assert.Equal("SAFE-12345678", f.Controls["tbNumber"].Text);
                Assert.True(f.Visible);
                Assert.False(Activate.isActivated());
                Assert.False(Settings.bIsActivated);
            });
        }
    }
}
