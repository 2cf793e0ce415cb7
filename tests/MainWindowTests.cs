using Xunit;

namespace MsOfficeReset.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void WindowShowsItsVersion()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                Assert.Equal("Version 1.0.0", window.lblAppVersion.Text);
            }
        }

        [Fact]
        public void CloseClosesTheWindow()
        {
            using (MainWindow window = new MainWindow())
            {
                window.Show();
                window.cmdClose.PerformClick();
                Assert.True(window.IsDisposed);
            }
        }
    }
}
