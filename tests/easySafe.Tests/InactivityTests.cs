/*
 * Checks the inactivity countdown with a one-second timeout: it appears once, comes back after
 * being cancelled, and stays away while ResetTimer keeps being called.
 */
using System.Windows.Forms;
using Safe;
using Xunit;

namespace easySafe.Tests
{
    public class InactivityTests : ProgramTest
    {
        /// <summary>
        /// Returns how many times CountdownFrm was shown over iMilliseconds / 250 rounds, each
        /// round optionally followed by ResetTimer.
        /// </summary>
        private int CountdownsWithin(int iMilliseconds, bool bResetting)
        {
            // One second, so the timer's Interval becomes 1000 ms.
            Configuration.InactivityTimeout = 1;
            Settings settings = OpenPwdFile();
            int iCountdowns = 0;
            Ui.Run(() =>
            {
                MainForm main = new MainForm(settings);
                main.Show();
                Ui.OnShown<CountdownFrm>(f =>
                {
                    iCountdowns++;
                    Ui.Click(f, "imgBtnCancel");
                });
                for (int i = 0; i < iMilliseconds / 250; i++)
                {
                    Ui.Pump(250);
                    if (bResetting)
                        Settings.ResetTimer();
                }
                Assert.True(main.Visible);
            });
            return iCountdowns;
        }

        [Fact]
        public void InactivityShowsCountdownWhoseButtonLetsTheProgramGoOn()
        {
            // 1750 / 250 = 7 rounds, and exactly one countdown is expected.
            Assert.Equal(1, CountdownsWithin(1750, false));
        }

        [Fact]
        public void CountdownLeftAloneEndsTheProgramAlsoAfterItsButtonLetItGoOn()
        {
            Configuration.InactivityTimeout = 1;
            Settings settings = OpenPwdFile();
            int iCountdowns = 0;
            Ui.Run(() =>
            {
                Ui.OnShown<CountdownFrm>(f =>
                {
                    // Only the first showing is cancelled and the second gets no click; two
                    // showings are expected in all.
                    if (++iCountdowns == 1)
                        Ui.Click(f, "imgBtnCancel");
                });
                Application.Run(new MainForm(settings));
            }, 20000);
            Assert.Equal(2, iCountdowns);
        }

        [Fact]
        public void ResetTimerBeforeTheTimeoutKeepsTheCountdownAway()
        {
            // 2500 / 250 = 10 rounds with a reset after each, and no countdown is expected.
            Assert.Equal(0, CountdownsWithin(2500, true));
        }
    }
}
