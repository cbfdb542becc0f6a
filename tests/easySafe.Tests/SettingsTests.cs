/*
 * Tests Settings against a fresh password file that ProgramTest gives each test. It adds records
 * both through the main window's New dialog and directly with AddRecord. It refuses a second
 * record with the same name and login, and refuses a wrong master password. The first test reads
 * the saved file as raw text, then reopens it under "master" and reads the records back through
 * RecordList.
 */
using System.IO;
using System.Windows.Forms;
using Safe;
using Xunit;

namespace easySafe.Tests
{
    public class SettingsTests : ProgramTest
    {
        [Fact]
        public void RecordAddedWithNewComesBackEncryptedUnderTheSameMasterPwd()
        {
            Settings settings = OpenPwdFile();
            settings.AddRecord(NewRecord(settings, "Mail", "bob", "bob-secret"));
            Ui.Run(() =>
            {
                MainForm main = new MainForm(settings);
                main.Show();
                Ui.OnShown<frmNewPwd>(f =>
                {
                    f.Controls["tbName"].Text = "Bank";
                    f.Controls["tbLogin"].Text = "alice";
                    f.Controls["tbPassword"].Text = "alice-secret";
                    Ui.KeyUp(f.Controls["tbPassword"], Keys.Return);
                    Assert.True(f.Visible); // Return adds nothing while the passwords differ
                    f.Controls["tbConfirmPwd"].Text = "alice-secret";
                    Ui.Click(f, "imgBtnOk");
                });
                Ui.Click(main, "imgBtnNew");
            });

            string strText = File.ReadAllText(strPwdFile);
            // Both passwords contain "secret", so this one check covers both of them in plain
            // text.
            Assert.DoesNotContain("secret", strText);
            Assert.DoesNotContain("master", strText);
            // After the reopen, RecordList must hold two records: bob, added directly, and alice,
            // added through the dialog.
            OpenPwdFile();
            Assert.Equal(2, RecordList.List.Count);
            Assert.Equal("alice-secret", RecordList.Get("Bank", "alice").Password);
            Assert.Equal("bob-secret", RecordList.Get("Mail", "bob").Password);
        }

        [Fact]
        public void SecondRecordOfSameNameAndLoginIsRefused()
        {
            Settings settings = OpenPwdFile();
            Assert.True(settings.AddRecord(NewRecord(settings, "Bank", "alice", "1")));
            Assert.False(settings.AddRecord(NewRecord(settings, "Bank", "alice", "2")));
            Assert.True(settings.AddRecord(NewRecord(settings, "Bank", "bob", "3")));
        }

        [Fact]
        public void WrongMasterPwdIsRefused()
        {
            OpenPwdFile();
            // "Master" differs from the file's "master" only in case.
            Assert.False(new Settings().Open(strPwdFile, "Master"));
        }
    }
}
