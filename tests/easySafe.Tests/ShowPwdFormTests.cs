/*
 * Tests ShowPwdForm, which shows a record's decrypted password and edits it through frmNewPwd. The
 * first test opens the form by tapping the main list, checks the shown password, and edits it. It
 * then closes both windows and reopens the file to confirm the new password was saved. The second
 * test builds the form straight from a Record and checks that a rename and reminder settings land
 * on that same object.
 */
using System.Windows.Forms;
using Safe;
using Xunit;
using Record = Safe.Record;

namespace easySafe.Tests
{
    public class ShowPwdFormTests : ProgramTest
    {
        [Fact]
        public void TapShowsDecryptedPwdAndEditChangesTheSavedOne()
        {
            Settings settings = OpenPwdFile();
            Record rec = NewRecord(settings, "Bank", "alice", "old&pwd");
            settings.AddRecord(rec);
            Ui.Run(() =>
            {
                MainForm main = new MainForm(settings);
                main.Show();
                main.plcPass.SelectedIndex = 0;
                ShowPwdForm show = null;
                Ui.OnShown<ShowPwdForm>(f => show = f);
                Ui.OnShown<frmNewPwd>(f =>
                {
                    f.Controls["tbPassword"].Text = f.Controls["tbConfirmPwd"].Text = "new-pwd";
                    Ui.Click(f, "imgBtnOk");
                });
                Ui.Click(main, "plcPass");
                Ui.Pump(200);
                Assert.Equal("old&pwd", show.Controls["lblPwd"].Text);

                Ui.Click(show, "imgBtnEdit");
                Assert.Equal("new-pwd", show.Controls["lblPwd"].Text);
                Ui.Click(show, "imgBtnClose");
                Ui.Click(main, "imgBtnClose");
            });

            // The reopen reads the file again, so the check on the next line proves the edit was
            // written to it.
            OpenPwdFile();
            Assert.Equal("new-pwd", RecordList.Get("Bank", "alice").Password);
        }

        [Fact]
        public void EditThatRenamesKeepsTheReminderSetWithIt()
        {
            Settings settings = OpenPwdFile();
            Record rec = NewRecord(settings, "Bank", "alice", "pwd");
            settings.AddRecord(rec);
            Ui.Run(() =>
            {
                ShowPwdForm show = new ShowPwdForm(rec);
                show.Show();
                Ui.OnShown<frmNewPwd>(f =>
                {
                    f.Controls["tbName"].Text = "Bank2";
                    ((CheckBox)f.Controls["cbRemind"]).Checked = true;
                    ((NumericUpDown)f.Controls["numDays"]).Value = 10;
                    Ui.Click(f, "imgBtnOk");
                });
                Ui.Click(show, "imgBtnEdit");
            });

            // The asserts run on rec itself, so the edit must change the object given to the form,
            // not a copy.
            Assert.Equal("Bank2", rec.Name);
            Assert.Equal(10, rec.ReminderDays);
        }
    }
}
