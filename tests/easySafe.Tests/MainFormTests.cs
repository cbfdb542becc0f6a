/*
 * Exercises MainForm with two records that share the name "Bank", plus the image button on its
 * own. List navigation wraps at both ends, and deleting after a confirmed prompt removes only the
 * selected record. Closing writes the file, so a reopen finds the remaining record.
 */
using System.Drawing;
using System.Windows.Forms;
using Safe;
using Xunit;
using Record = Safe.Record;

namespace easySafe.Tests
{
    public class MainFormTests : ProgramTest
    {
        private MainForm MainWithTwoBankRecords()
        {
            Settings settings = OpenPwdFile();
            // Same name with different logins, so AddRecord accepts both.
            settings.AddRecord(NewRecord(settings, "Bank", "alice", "1"));
            settings.AddRecord(NewRecord(settings, "Bank", "bob", "2"));
            MainForm main = new MainForm(settings);
            main.Show();
            return main;
        }

        [Fact]
        public void ButtonPaintsBeforeItHasAnImage()
        {
            Ui.Run(() =>
            {
                Form f = new Form();
                ImageButton button = new ImageButton();
                button.Size = new Size(45, 45);
                f.Controls.Add(button);
                f.Show();
                // The ImageButton is painted with no Image set.
                Ui.Painted(button);
            });
        }

        [Fact]
        public void UpAndDownMoveTheSelectionRoundTheList()
        {
            Ui.Run(() =>
            {
                MainForm main = MainWithTwoBankRecords();
                // Expected: the first Down selects 0, Down from the last item wraps to 0, and Up
                // from 0 wraps to the last index, 1.
                Ui.Click(main, "imgBtnDown");
                Assert.Equal(0, main.plcPass.SelectedIndex);
                Ui.Click(main, "imgBtnDown");
                Assert.Equal(1, main.plcPass.SelectedIndex);
                Ui.Click(main, "imgBtnDown");
                Assert.Equal(0, main.plcPass.SelectedIndex);
                Ui.Click(main, "imgBtnUp");
                Assert.Equal(1, main.plcPass.SelectedIndex);
            });
        }

        [Fact]
        public void DeleteAfterYesRemovesTheSelectedRecordOnlyAndCloseSaves()
        {
            Ui.Run(() =>
            {
                MainForm main = MainWithTwoBankRecords();
                // Confirms the delete prompt by clicking its Yes button; the ampersand is stripped
                // from the caption before comparing.
                Ui.OnShown<Form>(box =>
                {
                    foreach (Control c in box.Controls)
                        if (c is Button && c.Text.Replace("&", "") == "Yes")
                            ((Button)c).PerformClick();
                });
                main.plcPass.SelectedIndex = 0;
                // Whatever order the list shows, bob ends up selected, so alice must survive the
                // delete.
                if (((Record)main.plcPass.GetSelectedItem()).Login != "bob")
                    main.plcPass.SelectedIndex = 1;
                Ui.Click(main, "imgBtnDelete");
                Assert.Equal(1, main.plcPass.Count);
                Ui.Click(main, "imgBtnClose");
            });

            // Reopening reads the saved file, so the assertions check what Close wrote.
            OpenPwdFile();
            Assert.NotNull(RecordList.Get("Bank", "alice"));
            Assert.Single(RecordList.List);
        }
    }
}
