using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace MsOfficeReset.Tests
{
    // Drives MainWindow against the stand-in running Word or Excel, a file in OFFICE_RUNNING_DIR.
    public class MainWindowTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own random, empty
        /// folder and its own window.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly MainWindow window = new MainWindow();
        private readonly List<string> boxes = new List<string>();

        public MainWindowTests()
        {
            Directory.CreateDirectory(folder);
            // GetObject reads this variable on every call, so from here on each lookup of a
            // running application goes to this test's folder.
            Environment.SetEnvironmentVariable("OFFICE_RUNNING_DIR", folder);
            // Shown non-modally so the test thread keeps control and can click the buttons;
            // ShowDialog would block here until the window closed.
            window.Show();
        }

        public void Dispose()
        {
            window.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The tests rely on the window asking GetObject for the class Word.Application when Word
        /// is chosen.
        /// </summary>
        private string Word => Path.Combine(folder, "Word.Application");

        private void LoadWord(params string[] bars)
        {
            // The version line comes first, then one bar per line in the stub's tab-separated
            // form; LoadWord() with no bars writes only 16.0.
            File.WriteAllLines(Word, new[] { "16.0" }.Concat(bars));
            window.cmboApplication.SelectedItem = "Word";
            window.cmdLoad.PerformClick();
        }

        // Runs the action, answering each message box that opens with the answer and keeping its message.
        private void Answering(DialogResult answer, Action action)
        {
            // A WinForms timer ticks through this thread's message loop, which keeps running
            // inside a modal message box, so a tick can answer the box that is blocking action.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    // ToList copies the forms before the loop, so it does not walk OpenForms while
                    // boxes close. The None filter skips a box already answered but still open, so
                    // no message is recorded twice.
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(form => form != window && form.DialogResult == DialogResult.None).ToList())
                    {
                        // The message is read by reflection from the box form's non-public field
                        // msgbox_text; if that field is absent, GetField gives null and this line
                        // throws.
                        boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                        box.DialogResult = answer;
                    }
                };
                timer.Start();
                // The using block stops the timer once action returns, so only boxes opened during
                // action are answered.
                action();
            }
        }

        [Fact]
        public void WindowShowsItsVersion()
        {
            Assert.Equal("Version 1.0.0", window.lblAppVersion.Text);
        }

        [Fact]
        public void CloseClosesTheWindow()
        {
            window.cmdClose.PerformClick();
            Assert.True(window.IsDisposed);
        }

        [Fact]
        public void ChoosingAnApplicationEnablesLoadAndClearsTheLoadedOne()
        {
            // Load stays disabled until an application is chosen.
            Assert.False(window.cmdLoad.Enabled);
            LoadWord();
            window.cmboApplication.SelectedItem = "Excel";
            Assert.True(window.cmdLoad.Enabled);
            // Choosing Excel after Word clears the Word version and disables Reset and Delete.
            Assert.Equal(string.Empty, window.lblDisplayVersion.Text);
            Assert.False(window.cmdReset.Enabled);
            Assert.False(window.cmdDelete.Enabled);
        }

        [Fact]
        public void LoadShowsTheVersionOfTheChosenApplication()
        {
            // A file with only a version line stands for an Excel that has no command bars.
            File.WriteAllLines(Path.Combine(folder, "Excel.Application"), new[] { "15.0" });
            window.cmboApplication.SelectedItem = "Excel";
            Assert.False(window.cmdReset.Enabled);
            window.cmdLoad.PerformClick();
            Assert.Equal("15.0", window.lblDisplayVersion.Text);
            Assert.True(window.cmdReset.Enabled);
            Assert.True(window.cmdDelete.Enabled);
        }

        [Fact]
        public void LoadSaysWhenTheApplicationIsNotRunning()
        {
            LoadWord();
            // With the file gone, GetObject throws on the next Load, and the window reports it in
            // a box.
            File.Delete(Word);
            Answering(DialogResult.OK, window.cmdLoad.PerformClick);
            Assert.Equal(new[] { "Wordが起動していません。" }, boxes);
            Assert.Equal(string.Empty, window.lblDisplayVersion.Text);
            Assert.False(window.cmdReset.Enabled);
            Assert.False(window.cmdDelete.Enabled);
        }

        [Fact]
        public void ResetResetsTheBuiltInBarsOnly()
        {
            LoadWord("builtin\tStandard\tcustomized", "builtin\tFormatting", "custom\tMine\tcustomized");
            Answering(DialogResult.OK, window.cmdReset.PerformClick);
            // Standard loses its customized flag, Formatting is unchanged, and the custom bar Mine
            // keeps its flag, so only built-in bars are reset.
            Assert.Equal(new[] { "16.0", "builtin\tStandard", "builtin\tFormatting", "custom\tMine\tcustomized" }, File.ReadAllLines(Word));
            Assert.Equal("リセットしました", window.lblStatus.Text);
        }

        [Fact]
        public void DeleteDeletesTheUsersBarsOnly()
        {
            LoadWord("custom\tMine", "builtin\tStandard\tcustomized", "custom\tMacros");
            Answering(DialogResult.OK, window.cmdDelete.PerformClick);
            // Both custom bars, Mine and Macros, are removed, while the built-in Standard keeps
            // even its customized flag.
            Assert.Equal(new[] { "16.0", "builtin\tStandard\tcustomized" }, File.ReadAllLines(Word));
            Assert.Equal("削除しました", window.lblStatus.Text);
        }

        [Fact]
        public void ResetAndDeleteSayWhenTheApplicationHasClosedSinceLoad()
        {
            foreach (Button button in new[] { window.cmdReset, window.cmdDelete })
            {
                // Each pass loads again, because the failed click leaves nothing loaded;
                // boxes.Last is this pass's message.
                LoadWord("builtin\tStandard\tcustomized", "custom\tMine");
                File.Delete(Word);
                Answering(DialogResult.OK, button.PerformClick);
                Assert.Equal("Wordが起動していません。", boxes.Last());
                Assert.Equal(string.Empty, window.lblDisplayVersion.Text);
                Assert.False(window.cmdReset.Enabled);
                Assert.False(window.cmdDelete.Enabled);
            }
        }

        [Fact]
        public void CancelChangesNothing()
        {
            LoadWord("builtin\tStandard\tcustomized", "custom\tMine");
            // Cancel answers the box each click opens, so neither click changes the file or the
            // status.
            Answering(DialogResult.Cancel, () =>
            {
                window.cmdReset.PerformClick();
                window.cmdDelete.PerformClick();
            });
            Assert.Equal(2, boxes.Count);
            Assert.Equal(new[] { "16.0", "builtin\tStandard\tcustomized", "custom\tMine" }, File.ReadAllLines(Word));
            Assert.Equal(string.Empty, window.lblStatus.Text);
        }

        [Fact]
        public void AProtectedBarIsReportedAndTheOthersAreStillChanged()
        {
            LoadWord("builtin\tStandard\tprotected", "builtin\tFormatting\tcustomized", "custom\tLocked\tprotected", "custom\tMine");
            Answering(DialogResult.OK, () =>
            {
                window.cmdReset.PerformClick();
                window.cmdDelete.PerformClick();
            });
            // With OK to every box, boxes[1] and boxes[3] hold the refusals, each coming after the
            // box its click opened first.
            Assert.Equal("ツールバー　「Standard」はリセットできません。", boxes[1]);
            Assert.Equal("ツールバー　「Locked」は削除できません。", boxes[3]);
            // Standard stays protected, Formatting is reset, the custom Locked stays, and Mine is
            // deleted, so a refused bar does not stop the other bars from changing.
            Assert.Equal(new[] { "16.0", "builtin\tStandard\tprotected", "builtin\tFormatting", "custom\tLocked\tprotected" }, File.ReadAllLines(Word));
        }
    }
}
